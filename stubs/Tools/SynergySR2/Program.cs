// Stand-in for SynergySR2.exe, the maker's SR2 setup tool (see README.md): prints the sensor details it was
// given (name, ID, channel types, language, log interval, serial, UTC error) and the SR2 addresses in the
// address file at share=..., and exits 0.
using System;
using System.IO;

namespace SynergySR2
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var arguments = ToolArguments.Parse(args);
            foreach (var argument in arguments)
            {
                Console.WriteLine("SynergySR2: {0}={1}", argument.Key, argument.Value);
            }

            var share = arguments["share"];
            foreach (var address in File.Exists(share) ? File.ReadAllLines(share) : new string[0])
            {
                Console.WriteLine("SynergySR2: address {0}", address);
            }

            return 0;
        }
    }
}
