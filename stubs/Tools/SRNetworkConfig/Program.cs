// Stand-in for SRNetworkConfig.exe, the maker's SR2 network configuration tool (see README.md): prints the
// arguments it was given and exits 0.
using System;

namespace SRNetworkConfig
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            Console.WriteLine("SRNetworkConfig: arguments '{0}'", string.Join(" ", args));
            return 0;
        }
    }
}
