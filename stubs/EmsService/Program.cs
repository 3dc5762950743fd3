// Stand-in for the EMS Management web service: a console program that serves the management tool's
// requests on http://127.0.0.1:<port>/ from the data in emsdata.json (see EmsServer.cs).
using System;
using System.IO;
using System.Threading;

namespace EmsService
{
    internal static class Program
    {
        /// <summary>
        /// Usage: EmsService.exe port [data file]; the data file defaults to emsdata.json beside the exe.
        /// </summary>
        private static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("Usage: EmsService.exe port [data file]");
                return 2;
            }
            string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "emsdata.json");

            var server = new EmsServer(port, dataFile);
            server.Start();
            Console.WriteLine("EMS Management stand-in serving {0} (data {1})", server.RestUrl, dataFile);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
