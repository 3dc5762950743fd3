// Stand-in for aeConfig.exe, the maker's WoodWatch configuration tool (see README.md): prints the transmitter
// ID it was given and exits 0.
using System;

namespace AeConfig
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            Console.WriteLine("aeConfig: transmitter {0}", string.Join(" ", args));
            return 0;
        }
    }
}
