// Stand-in for the MK8 USB device library (see README.md): reads and writes the device. The device
// is simulated by a JSON file, the path in MK8_DEVICE_FILE, else mk8device.json in the current
// directory; a missing file or another serial number gives a result that is not valid.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Hanwell.MK8
{
    public class HanwellResult<T>
    {
        public bool IsValid { get; set; }
        public T Result { get; set; }
    }

    public class HanwellData
    {
        public Task<HanwellResult<SyncData>> GetSyncData(string serial)
        {
            return Task.Run(() =>
            {
                var device = DeviceFile.Read(serial);
                if (device == null)
                {
                    return new HanwellResult<SyncData>();
                }

                var data = device.ToObject<SyncData>(DeviceFile.Serializer);
                for (int i = 0; i < data.DeviceParameters.ChannelSetups.Length; i++)
                {
                    data.DeviceParameters.ChannelSetups[i].ChannelNumber = i;
                }
                return new HanwellResult<SyncData> { IsValid = true, Result = data };
            });
        }

        /// <summary>
        /// Writes every setting of the sync data (DeviceParameters included) to the device.
        /// </summary>
        public Task<HanwellResult<bool>> SetSyncData(string serial, SyncData data)
        {
            return Change(serial, device =>
            {
                foreach (var property in JObject.FromObject(data, DeviceFile.Serializer).Properties())
                {
                    device[property.Name] = property.Value;
                }
            });
        }

        public Task<HanwellResult<bool>> StartLogging(string serial, bool enable)
        {
            return Change(serial, device => device["LoggingEnabled"] = enable);
        }

        /// <summary>
        /// Reads the channel's calibration; the channel's hardware type in the parameters decides its kind.
        /// </summary>
        public Task<HanwellResult<ChannelCalibrationData>> GetCalibration(string serial, int channel, DeviceParameters parameters)
        {
            return Task.Run(() =>
            {
                var device = DeviceFile.Read(serial);
                var record = (device?["Calibrations"] as JArray)?.ElementAtOrDefault(channel) as JObject;
                if (record == null)
                {
                    return new HanwellResult<ChannelCalibrationData>();
                }

                var type = CalibrationType(parameters.ChannelSetups[channel].ChannelHardwareType);
                var calibration = (ChannelCalibrationData)record.ToObject(type, DeviceFile.Serializer);
                calibration.ChannelNumber = channel;
                return new HanwellResult<ChannelCalibrationData> { IsValid = true, Result = calibration };
            });
        }

        /// <summary>
        /// Writes a page of two channel setups with their logging setups; each goes to the channel its
        /// setup names. The command and offset are the device's page address; the page's channels come
        /// from its setups.
        /// </summary>
        public Task<HanwellResult<bool>> SetAlarmValues(string serial, int command, int offset, ChannelPage page)
        {
            return Change(serial, device =>
            {
                var setups = (JArray)device["DeviceParameters"]["ChannelSetups"];
                var loggingSetups = (JArray)device["DeviceParameters"]["ChannelLoggingSetups"];
                setups[page.SetupA.ChannelNumber] = JObject.FromObject(page.SetupA, DeviceFile.Serializer);
                loggingSetups[page.SetupA.ChannelNumber] = JObject.FromObject(page.HostA, DeviceFile.Serializer);
                setups[page.SetupB.ChannelNumber] = JObject.FromObject(page.SetupB, DeviceFile.Serializer);
                loggingSetups[page.SetupB.ChannelNumber] = JObject.FromObject(page.HostB, DeviceFile.Serializer);
            });
        }

        /// <summary>
        /// Reads the device, changes it and writes it back; not valid when there is no such device.
        /// </summary>
        private static Task<HanwellResult<bool>> Change(string serial, Action<JObject> change)
        {
            return Task.Run(() =>
            {
                var device = DeviceFile.Read(serial);
                if (device == null)
                {
                    return new HanwellResult<bool>();
                }

                change(device);
                DeviceFile.Write(device);
                return new HanwellResult<bool> { IsValid = true, Result = true };
            });
        }

        private static Type CalibrationType(Mk8ChannelTypes channelType)
        {
            switch (channelType)
            {
                case Mk8ChannelTypes.Humidity:
                case Mk8ChannelTypes.Thermister:
                    return typeof(ThreePointCalibrationConfig);
                case Mk8ChannelTypes.Platinum:
                    return typeof(PlatinumCalibrationConfig);
                case Mk8ChannelTypes.TypeK:
                case Mk8ChannelTypes.TypeT:
                    return typeof(PrecisionThermocoupleCalibrationConfig);
                case Mk8ChannelTypes.LinearAnalog:
                case Mk8ChannelTypes.GeneralSignal:
                    return typeof(LinearCalibrationConfig);
                case Mk8ChannelTypes.Lux:
                    return typeof(LuxCalibrationConfig);
                case Mk8ChannelTypes.UV:
                    return typeof(UvCalibrationConfig);
                case Mk8ChannelTypes.DifferentialPressure:
                    return typeof(DifferentialPressureCalibrationConfig);
                default:
                    return typeof(ChannelCalibrationData);
            }
        }
    }

    /// <summary>
    /// The JSON file that simulates the device (enums written by name).
    /// </summary>
    internal static class DeviceFile
    {
        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(
            new JsonSerializerSettings { Converters = { new StringEnumConverter() } });

        private static string FilePath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("MK8_DEVICE_FILE");
                return string.IsNullOrEmpty(path) ? "mk8device.json" : path;
            }
        }

        internal static JObject Read()
        {
            if (!File.Exists(FilePath))
            {
                return null;
            }
            return JsonConvert.DeserializeObject<JObject>(File.ReadAllText(FilePath),
                new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
        }

        /// <summary>
        /// The device when it is there and has this serial number, else null.
        /// </summary>
        internal static JObject Read(string serial)
        {
            var device = Read();
            return device != null && (string)device["SerialNumber"] == serial ? device : null;
        }

        internal static void Write(JObject device)
        {
            File.WriteAllText(FilePath, device.ToString());
        }
    }
}
