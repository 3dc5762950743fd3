// Stand-in for the EMS Management web service (the server the management tool's
// Synergy.Management.Model classes talk to). It serves on http://127.0.0.1:<port>/:
//   POST /ManagementService/Management/<MethodName>  JSON object of the client method's arguments
//        (keyed by the C# parameter names) -> 200 with the JSON of the return value (void: true),
//        404 for an unknown method or sensor, 400 for bad input;
//   GET  /ManagementService/Management               -> 200 (the connection check);
//   GET  /EMS/ManagementService/Management           -> redirect to the address above (an old address).
// Its data comes from a JSON file (emsdata.json); every change it is sent is kept in memory, so later
// reads return it, and is printed as one line on stdout.
using Hanwell.MK8;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EmsService
{
    public class EmsServer
    {
        private const string RestPath = "/ManagementService/Management";
        private const string OldRestPath = "/EMS/ManagementService/Management";

        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Func<JObject, HttpListenerRequest, object>> methods;
        private Thread thread;

        public EmsServer(int port, string dataFile)
        {
            BaseUrl = string.Format("http://127.0.0.1:{0}/", port);
            Data = EmsData.Load(dataFile);
            listener.Prefixes.Add(BaseUrl);
            methods = new Dictionary<string, Func<JObject, HttpListenerRequest, object>>
            {
                // MainDisplayModel
                ["ListGroups"] = (a, r) => Data.Groups.Select(g => new { g.ID, g.Name }),
                ["ListSites"] = (a, r) => Data.Sites.Select(s => new { s.ID, s.ParentID, s.Name }),
                ["ListSiteGrids"] = (a, r) => Data.Grids.Where(g => g.SiteID == Arg<int>(a, "siteId")).Select(g => new { g.ID, g.Name }),
                ["ListGridSensors"] = (a, r) => SensorRows(Data.Sensors.Where(s => s.GridID == Arg<int>(a, "gridId"))),
                ["ListGroupSensors"] = (a, r) => SensorRows(Data.Sensors.Where(s => s.GroupIDs.Contains(Arg<int>(a, "groupId")))),
                ["SetCalibrationMode"] = SetCalibrationMode,
                ["GetLatestReadings"] = (a, r) =>
                {
                    var s = SensorArg(a);
                    return new { Readings = s.InCalibrationMode ? s.LatestRawReadings : s.LatestReadings, s.InCalibrationMode };
                },
                // SensorPropertiesDisplayModel
                ["ListProperties"] = ListProperties,
                // SynergyTaskModel
                ["GetIsCompliant"] = (a, r) => Data.IsCompliant,
                ["GetServerUTCTime"] = (a, r) => DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
                ["ValidateUser"] = ValidateUser,
                ["GetTaskSensorData"] = (a, r) => TaskSensorData(Data.Sensor(Arg<int>(a, "sensorId"))),
                ["GetAlarmLevels"] = (a, r) => SensorArg(a).AlarmLevels[Arg<int>(a, "channel")],
                ["GetSR2Addresses"] = (a, r) => Data.Sensor(Arg<int>(a, "sensorId"))?.SR2Addresses ?? new string[0],
                ["UpdateHardwareSerialNumber"] = UpdateHardwareSerialNumber,
                ["UpdateHumidityCalibration"] = UpdateDeviceCalibration,
                ["UpdateThermisterCalibration"] = UpdateDeviceCalibration,
                ["UpdatePlatinumCalibration"] = UpdateDeviceCalibration,
                ["UpdateThermocoupleCalibration"] = UpdateDeviceCalibration,
                ["UpdateDeafultCalibration"] = UpdateDeviceCalibration,
                ["UpdateDPCalibration"] = UpdateDeviceCalibration,
                ["InsertSensorData"] = InsertSensorData,
                ["InsertSensorDataAuditEntry"] = InsertSensorDataAuditEntry,
                ["GetCalibrationDescriptionTable"] = (a, r) => Data.CalibrationDescriptions,
                ["GetDefaultCalibrationData"] = (a, r) => Data.DefaultCalibrationData,
                ["GetCalData"] = (a, r) =>
                {
                    var ids = Arg<List<int>>(a, "sensorIds");
                    return Data.Sensors.Where(s => ids.Contains(s.ID)).SelectMany(s => s.CalibrationData);
                },
                ["UpdateCalibrationData"] = UpdateCalibrationData,
                ["UpdateCalibrationAudit"] = UpdateCalibrationAudit,
            };
        }

        public string BaseUrl { get; }

        /// <summary>The address the client is given (Settings.RestUrl).</summary>
        public string RestUrl => BaseUrl + RestPath.Substring(1);

        public EmsData Data { get; }

        /// <summary>One line per stored change, as printed.</summary>
        public List<string> Changes { get; } = new List<string>();

        public void Start()
        {
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    continue;
                }
                try
                {
                    Handle(context.Request, context.Response);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("EmsService: {0}", ex.Message);
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        private void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath.TrimEnd('/');
            if (request.HttpMethod == "GET" && path.Equals(RestPath, StringComparison.OrdinalIgnoreCase))
            {
                Reply(response, 200, "EMS Management service");
                return;
            }
            if (request.HttpMethod == "GET" && path.Equals(OldRestPath, StringComparison.OrdinalIgnoreCase))
            {
                response.Redirect(RestUrl);
                return;
            }
            string method = path.StartsWith(RestPath + "/", StringComparison.OrdinalIgnoreCase) ? path.Substring(RestPath.Length + 1) : null;
            if (request.HttpMethod != "POST" || method == null || !methods.ContainsKey(method))
            {
                Reply(response, 404, "Not found");
                return;
            }

            JToken result;
            try
            {
                string body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                var args = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
                lock (Data)
                {
                    var value = methods[method](args, request);
                    result = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                }
            }
            catch (KeyNotFoundException ex)
            {
                Reply(response, 404, ex.Message);
                return;
            }
            catch (Exception ex)
            {
                Reply(response, 400, ex.Message);
                return;
            }
            response.ContentType = "application/json; charset=utf-8";
            Reply(response, 200, result.ToString(Formatting.None));
        }

        private static void Reply(HttpListenerResponse response, int status, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private static T Arg<T>(JObject args, string name)
        {
            var token = args[name];
            if (token == null)
            {
                throw new ArgumentException("missing argument " + name);
            }
            return token.ToObject<T>();
        }

        private Sensor SensorArg(JObject args, string name = "sensorId")
        {
            int id = Arg<int>(args, name);
            return Data.Sensor(id) ?? throw new KeyNotFoundException("no sensor " + id);
        }

        private void Record(string format, params object[] values)
        {
            string line = string.Format(CultureInfo.InvariantCulture, format, values);
            Changes.Add(line);
            Console.WriteLine(line);
        }

        private static object SensorRows(IEnumerable<Sensor> sensors)
        {
            return sensors.Select(s => new
            {
                s.ID, s.PhysicalID, s.Name, s.Status, s.TypeID, s.Type, s.LatestReadings, s.LatestRawReadings,
                s.InCalibrationMode, s.Serial, s.CalibrationDueDate, s.LoggingInterval
            }).ToList();
        }

        private static object TaskSensorData(Sensor s)
        {
            if (s == null)
            {
                return null;
            }
            return new
            {
                s.ID, s.Name, s.TxID, s.Serial, LogInterval = s.LoggingInterval,
                ChannelType0 = s.ChannelTypes[0], ChannelType1 = s.ChannelTypes[1],
                ChannelType2 = s.ChannelTypes[2], ChannelType3 = s.ChannelTypes[3]
            };
        }

        private object SetCalibrationMode(JObject args, HttpListenerRequest request)
        {
            var sensor = SensorArg(args);
            sensor.InCalibrationMode = Arg<bool>(args, "enable");
            Record("SetCalibrationMode sensor {0} -> {1} (user {2})", sensor.ID, sensor.InCalibrationMode, request.Headers["X-Username"]);
            return true;
        }

        /// <summary>The stored properties, after the ones that follow the sensor's current state.</summary>
        private object ListProperties(JObject args, HttpListenerRequest request)
        {
            var s = SensorArg(args);
            var sensorProperties = new List<Property>
            {
                new Property { Name = "Name", Value = s.Name },
                new Property { Name = "Type", Value = string.Format("{0} ({1})", s.Type, s.TypeID) },
                new Property { Name = "Serial Number", Value = s.Serial },
                new Property { Name = "Transmitter ID", Value = s.TxID.ToString() },
                new Property { Name = "Logging Interval", Value = s.LoggingInterval + " min" },
            };
            var channelProperties = s.ChannelTypes.Select((t, i) => new Property { Name = "Channel " + i, Value = t.ToString() });
            return new
            {
                SensorProperties = sensorProperties.Concat(s.SensorProperties),
                ChannelProperties = channelProperties.Concat(s.ChannelProperties),
                CalibrationProperties = new[] { new Property { Name = "Calibration Due", Value = s.CalibrationDueDate } }
                    .Concat(s.CalibrationProperties)
            };
        }

        /// <summary>The password arrives as the user typed it (the login dialog's text).</summary>
        private object ValidateUser(JObject args, HttpListenerRequest request)
        {
            string name = Arg<string>(args, "user");
            string sensorId = Arg<int>(args, "sensorId").ToString();
            var user = Data.Users.FirstOrDefault(u => u.Username == name && u.Password == Arg<string>(args, "password"));
            if (user == null)
            {
                return false;
            }
            string key = Arg<string>(args, "permissionKey");
            return (user.Permissions.TryGetValue(sensorId, out var keys) && keys.Contains(key))
                || (user.Permissions.TryGetValue("*", out keys) && keys.Contains(key));
        }

        private object UpdateHardwareSerialNumber(JObject args, HttpListenerRequest request)
        {
            var sensor = SensorArg((JObject)args["sensorData"], "ID");
            string old = sensor.Serial;
            sensor.Serial = Arg<string>(args, "serial");
            AddAudit(sensor.ID, "Hardware serial number updated", Arg<string>(args, "user"), Arg<string>(args, "coSign"), old + " -> " + sensor.Serial);
            Record("UpdateHardwareSerialNumber sensor {0}: {1} -> {2}", sensor.ID, old, sensor.Serial);
            return true;
        }

        /// <summary>
        /// One channel's calibration as read from the device: kept as the sensor's calibration
        /// properties "Channel n LABEL" (the configuration) and "Channel n calibrated" (time and user).
        /// </summary>
        private object UpdateDeviceCalibration(JObject args, HttpListenerRequest request)
        {
            var sensor = SensorArg(args);
            int channel = Arg<int>(args, "channel");
            string label = Arg<string>(args, "label");
            string config = Arg<JObject>(args, "config").ToString(Formatting.None);
            string user = Arg<string>(args, "user");
            string when = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            SetProperty(sensor.CalibrationProperties, string.Format("Channel {0} {1}", channel, label), config);
            SetProperty(sensor.CalibrationProperties, string.Format("Channel {0} calibrated", channel), when + " UTC by " + user);
            AddAudit(sensor.ID, string.Format("{0} calibration updated, Sensor Name: {1}, TxID {2}", label, Arg<string>(args, "sensorName"), Arg<int>(args, "txId")),
                user, Arg<string>(args, "coSign"), string.Format("CH{0}: {1}", channel, config));
            Record("Update calibration sensor {0} channel {1} {2}: {3}", sensor.ID, channel, label, config);
            return true;
        }

        private static void SetProperty(List<Property> properties, string name, string value)
        {
            properties.RemoveAll(p => p.Name == name);
            properties.Add(new Property { Name = name, Value = value });
        }

        /// <summary>
        /// Stores the rows; the newest row (if newer than any stored before) becomes the sensor's latest
        /// reading, and its status follows the enabled alarm levels.
        /// </summary>
        private object InsertSensorData(JObject args, HttpListenerRequest request)
        {
            var sensor = SensorArg((JObject)args["sensorData"], "ID");
            var rows = Arg<List<JObject>>(args, "data");
            foreach (var row in rows)
            {
                row["SensorID"] = sensor.ID;
                Data.SensorDataRows.Add(row);
            }
            var latest = Data.SensorDataRows.Where(r => (int)r["SensorID"] == sensor.ID).OrderBy(r => (DateTime)r["CaptureTime"]).LastOrDefault();
            if (latest != null && rows.Contains(latest))
            {
                var values = Enumerable.Range(0, 4).Select(i => (float?)latest["Channel" + i]).ToArray();
                sensor.LatestReadings = string.Join("  ", values.Select((v, i) => Reading(v, sensor.ChannelTypes[i])).Where(t => t != null));
                bool alarming = values.Select((v, i) => v.HasValue && sensor.AlarmLevels[i] != null
                    && ((sensor.AlarmLevels[i].HighEnabled && v > sensor.AlarmLevels[i].High) || (sensor.AlarmLevels[i].LowEnabled && v < sensor.AlarmLevels[i].Low))).Any(a => a);
                sensor.Status = alarming ? AlarmStatus.Alarming : AlarmStatus.Normal;
            }
            Record("InsertSensorData sensor {0}: {1} rows, latest reading {2} ({3})", sensor.ID, rows.Count, sensor.LatestReadings, sensor.Status);
            return true;
        }

        private static string Reading(float? value, ChannelType type)
        {
            if (!value.HasValue || type == ChannelType.Disabled)
            {
                return null;
            }
            string unit;
            switch (type)
            {
                case ChannelType.Humidity: unit = "%RH"; break;
                case ChannelType.Thermister:
                case ChannelType.Platinum:
                case ChannelType.TypeK:
                case ChannelType.TypeT: unit = "°C"; break;
                case ChannelType.LinearAnalog: unit = "A"; break;
                case ChannelType.Lux: unit = "lux"; break;
                case ChannelType.UV: unit = "µW/lm"; break;
                case ChannelType.DifferentialPressure: unit = "Pa"; break;
                default: unit = ""; break;
            }
            return (value.Value.ToString("0.0", CultureInfo.InvariantCulture) + " " + unit).Trim();
        }

        private object InsertSensorDataAuditEntry(JObject args, HttpListenerRequest request)
        {
            var sensor = SensorArg((JObject)args["sensorData"], "ID");
            int total = Arg<int>(args, "total");
            var from = Arg<DateTime?>(args, "from");
            var to = Arg<DateTime?>(args, "to");
            string info = string.Format(CultureInfo.InvariantCulture, "{0} records from {1:s} to {2:s}", total, from, to);
            AddAudit(sensor.ID, "Sensor data merged, Sensor Name: " + sensor.Name, Arg<string>(args, "user"), Arg<string>(args, "coSign"), info);
            Record("InsertSensorDataAuditEntry sensor {0}: {1}", sensor.ID, info);
            return true;
        }

        private void AddAudit(int sensorId, string activity, string user, string coSign, string info)
        {
            Data.AuditEntries.Add(JObject.FromObject(new
            {
                SensorId = sensorId, ActivityName = activity,
                DateTime = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                AuditUser = user, CoSign = coSign, AdditionalInfo = info
            }));
        }

        /// <summary>Replaces the stored value of each sensor, channel and description sent (adds it when new).</summary>
        private object UpdateCalibrationData(JObject args, HttpListenerRequest request)
        {
            foreach (var value in Arg<List<CalibrationValue>>(args, "data"))
            {
                var sensor = Data.Sensor(value.SensorId) ?? throw new KeyNotFoundException("no sensor " + value.SensorId);
                var stored = sensor.CalibrationData.FirstOrDefault(c => c.ChannelNumber == value.ChannelNumber && c.CalibrationDescriptionId == value.CalibrationDescriptionId);
                if (stored == null)
                {
                    stored = new CalibrationValue
                    {
                        SensorId = sensor.ID, SensorName = sensor.Name, SensorProperties = sensor.CalibrationProfile,
                        ChannelNumber = value.ChannelNumber, SensorChannelType = sensor.ChannelTypes[value.ChannelNumber],
                        CalibrationDescriptionId = value.CalibrationDescriptionId,
                        CalibrationDescription = Data.CalibrationDescriptions.First(d => d.CalibrationDescriptionId == value.CalibrationDescriptionId).CalibrationDescription
                    };
                    sensor.CalibrationData.Add(stored);
                }
                stored.Value = value.Value;
                stored.AlternativeValue = value.AlternativeValue;
                Record("UpdateCalibrationData sensor {0} channel {1} {2}: {3}", sensor.ID, stored.ChannelNumber, stored.CalibrationDescription,
                    (object)stored.Value ?? stored.AlternativeValue);
            }
            return true;
        }

        private object UpdateCalibrationAudit(JObject args, HttpListenerRequest request)
        {
            foreach (var entry in Arg<List<JObject>>(args, "audit"))
            {
                Data.AuditEntries.Add(entry);
                Record("UpdateCalibrationAudit {0} by {1}: {2} (was {3})", entry["ActivityName"], entry["AuditUser"], entry["AdditionalInfo"], entry["AdditionalInfoOrig"]);
            }
            return true;
        }
    }
}
