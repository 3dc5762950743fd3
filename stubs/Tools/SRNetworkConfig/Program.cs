// Stand-in for SRNetworkConfig.exe, the maker's SR2 network configuration tool (see README.md): prints the
// arguments it was given, writes them to SRNetworkConfig.received.txt beside itself (for tests to read) and
// exits 0.
using System;
using System.IO;

namespace SRNetworkConfig
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var received = string.Join(" ", args);
            Console.WriteLine("SRNetworkConfig: arguments '{0}'", received);
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SRNetworkConfig.received.txt"), received);
            return 0;
        }
    }
}
