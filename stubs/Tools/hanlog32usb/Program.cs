// Stand-in for hanlog32usb.exe, the maker's tool that downloads a logger's records over USB (see README.md).
// It takes the logged records of the simulated MK8 device (the device file: MK8_DEVICE_FILE, else mk8device.json
// in the current folder) whose serial is the SerialNo argument, writes them to the share=... path one line each
// as "timestamp,c0,c1,c2,c3" (ISO timestamps, empty for a channel without a value) and exits 0; with no such
// device it exits -2 (the serial does not match the one requested).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Hanlog32Usb
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var arguments = ToolArguments.Parse(args);
            var deviceFile = Environment.GetEnvironmentVariable("MK8_DEVICE_FILE") ?? "mk8device.json";
            var device = File.Exists(deviceFile) ? JsonConvert.DeserializeObject<Device>(File.ReadAllText(deviceFile)) : null;

            if (device == null || device.SerialNumber != arguments["SerialNo"])
            {
                Console.WriteLine("hanlog32usb: no device with serial {0}", arguments["SerialNo"]);
                return -2;
            }

            File.WriteAllLines(arguments["share"], device.LoggedRecords.Select(record =>
                record.Time.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) + "," +
                string.Join(",", record.Values.Select(value => value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : string.Empty))));
            Console.WriteLine("hanlog32usb: {0} records of {1} written to {2}", device.LoggedRecords.Count, device.SerialNumber, arguments["share"]);
            return 0;
        }
    }

    internal class Device
    {
        public string SerialNumber { get; set; }

        public List<LoggedRecord> LoggedRecords { get; set; }
    }

    internal class LoggedRecord
    {
        public DateTime Time { get; set; }

        public float?[] Values { get; set; }
    }
}
