// Shared by the stand-ins for aeConfig.exe (the maker's WoodWatch configuration tool) and ccConfig.exe (its
// current clamp configuration tool; see README.md): prints the transmitter ID it was given, writes it to
// <ExeName>.received.txt beside itself (for tests to read) and exits 0; without a transmitter ID (a number of 0
// or more) it exits -1, the tool's invalid-arguments code.
using System;
using System.IO;
using System.Reflection;

internal static class TransmitterTool
{
    private static int Main(string[] args)
    {
        var name = Assembly.GetEntryAssembly().GetName().Name;
        var received = string.Join(" ", args);
        Console.WriteLine("{0}: transmitter {1}", name, received);
        File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".received.txt"), received);
        return int.TryParse(received, out int txId) && txId >= 0 ? 0 : -1;
    }
}
