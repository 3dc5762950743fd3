// Shared by the stand-ins for the maker's download and SR2 tools (hanlog32usb.exe, SynergySR2.exe; see README.md):
// splits the one argument the tasks build, "Name=...?ID=...?share=...?C0=...?...?UTCError=...", into its named values.
using System.Collections.Generic;
using System.Linq;

internal static class ToolArguments
{
    public static Dictionary<string, string> Parse(string[] args)
    {
        return string.Join(" ", args).Split('?')
            .Select(part => part.Split(new[] { '=' }, 2))
            .ToDictionary(pair => pair[0], pair => pair.Length > 1 ? pair[1] : string.Empty);
    }
}
