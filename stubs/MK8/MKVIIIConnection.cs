// Stand-in for the MK8 USB device library (see README.md): the USB connection, which lists the
// simulated device (the JSON file HanwellData reads) when its file is there.
using System.Collections.Generic;
using System.Threading.Tasks;
using Hanwell.MK8;
using ZALVERO.ATE.UartConnection;

namespace ZALVERO.ATE.MKVIIIConnection
{
    public class MKVIIIBoardConnection
    {
        public Task<IEnumerable<UsbDevice>> ListDevices()
        {
            return Task.Run(() =>
            {
                var device = DeviceFile.Read();
                IEnumerable<UsbDevice> devices = device == null
                    ? new UsbDevice[0]
                    : new[] { new UsbDevice { SerialNumber = (string)device["SerialNumber"] } };
                return devices;
            });
        }
    }
}

namespace ZALVERO.ATE.UartConnection
{
    public class UsbDevice
    {
        public string SerialNumber { get; set; }
    }
}
