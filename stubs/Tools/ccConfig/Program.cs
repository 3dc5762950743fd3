// Stand-in for ccConfig.exe, the maker's current clamp configuration tool (see README.md): prints the
// transmitter ID it was given, writes it to ccConfig.received.txt beside itself (for tests to read) and exits 0;
// without a transmitter ID (a number of 0 or more) it exits -1, the tool's invalid-arguments code.
using System;
using System.IO;

namespace CcConfig
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var received = string.Join(" ", args);
            Console.WriteLine("ccConfig: transmitter {0}", received);
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ccConfig.received.txt"), received);
            return int.TryParse(received, out int txId) && txId >= 0 ? 0 : -1;
        }
    }
}
