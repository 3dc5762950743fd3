// Stand-in for SynergySR2.exe, the maker's SR2 setup tool (see README.md): prints the sensor details it was
// given (name, ID, channel types, language, log interval, serial, UTC error) and the SR2 addresses in the
// address file at share=..., writes the same lines to SynergySR2.received.txt beside itself (for tests to read),
// and exits 0.
using System;
using System.IO;
using System.Linq;

namespace SynergySR2
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var arguments = ToolArguments.Parse(args);
            var received = arguments.Select(argument => argument.Key + "=" + argument.Value).ToList();

            var share = arguments["share"];
            received.AddRange((File.Exists(share) ? File.ReadAllLines(share) : new string[0]).Select(address => "address " + address));

            received.ForEach(line => Console.WriteLine("SynergySR2: {0}", line));
            File.WriteAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SynergySR2.received.txt"), received);
            return 0;
        }
    }
}
