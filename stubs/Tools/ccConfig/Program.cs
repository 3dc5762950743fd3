// Stand-in for ccConfig.exe, the maker's current clamp configuration tool (see README.md): prints the
// transmitter ID it was given and exits 0.
using System;

namespace CcConfig
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            Console.WriteLine("ccConfig: transmitter {0}", string.Join(" ", args));
            return 0;
        }
    }
}
