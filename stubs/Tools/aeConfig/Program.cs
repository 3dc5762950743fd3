// Stand-in for aeConfig.exe, the maker's WoodWatch configuration tool (see README.md): prints the transmitter
// ID it was given, writes it to aeConfig.received.txt beside itself (for tests to read) and exits 0; without a
// transmitter ID (a number of 0 or more) it exits -1, the tool's invalid-arguments code.
using System;
using System.IO;

namespace AeConfig
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var received = string.Join(" ", args);
            Console.WriteLine("aeConfig: transmitter {0}", received);
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "aeConfig.received.txt"), received);
            return int.TryParse(received, out int txId) && txId >= 0 ? 0 : -1;
        }
    }
}
