// Stand-in for the EMS Management web service: the service's database, loaded from emsdata.json and
// then kept in memory (changes are not written back to the file).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Hanwell.MK8;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EmsService
{
    /// <summary>Same order as the client's AlarmStatus (sent as numbers).</summary>
    public enum AlarmStatus { Normal, Warning, Alarming }

    public class Item
    {
        public int ID { get; set; }
        public int? ParentID { get; set; }
        public int SiteID { get; set; }
        public string Name { get; set; }
    }

    public class User
    {
        public string Username { get; set; }
        public string Password { get; set; }
        /// <summary>Permission keys per sensor ID; the key "*" applies to every sensor.</summary>
        public Dictionary<string, List<string>> Permissions { get; set; }
    }

    public class Property
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class AlarmLevels
    {
        public float? High { get; set; }
        public float? Low { get; set; }
        public bool HighEnabled { get; set; }
        public bool LowEnabled { get; set; }
    }

    public class CalibrationDescriptionRow
    {
        public int CalibrationDescriptionId { get; set; }
        public string CalibrationDescription { get; set; }
    }

    /// <summary>One calibration value of one sensor channel (or a default one when SensorId is 0).</summary>
    public class CalibrationValue
    {
        public int SensorId { get; set; }
        public string SensorName { get; set; }
        public string SensorProperties { get; set; }
        public string CalibrationDescription { get; set; }
        public int CalibrationDescriptionId { get; set; }
        public ChannelType SensorChannelType { get; set; }
        public int ChannelNumber { get; set; }
        public float? Value { get; set; }
        public string AlternativeValue { get; set; }
    }

    public class Sensor
    {
        public int ID { get; set; }
        public int PhysicalID { get; set; }
        public int TxID { get; set; }
        public string Name { get; set; }
        public int TypeID { get; set; }
        public string Type { get; set; }
        public AlarmStatus Status { get; set; }
        public string Serial { get; set; }
        public string CalibrationDueDate { get; set; }
        public int LoggingInterval { get; set; }
        public int? GridID { get; set; }
        public List<int> GroupIDs { get; set; } = new List<int>();
        public ChannelType[] ChannelTypes { get; set; }
        public bool InCalibrationMode { get; set; }
        public string LatestReadings { get; set; }
        public string LatestRawReadings { get; set; }
        public AlarmLevels[] AlarmLevels { get; set; } = new AlarmLevels[4];
        public string[] SR2Addresses { get; set; } = new string[0];
        public List<Property> SensorProperties { get; set; } = new List<Property>();
        public List<Property> ChannelProperties { get; set; } = new List<Property>();
        public List<Property> CalibrationProperties { get; set; } = new List<Property>();
        /// <summary>The sensor's calibration profile (SensorProperties of its calibration values).</summary>
        public string CalibrationProfile { get; set; }
        public List<CalibrationValue> CalibrationData { get; set; } = new List<CalibrationValue>();
    }

    public class EmsData
    {
        public bool IsCompliant { get; set; }
        public List<User> Users { get; set; }
        public List<Item> Sites { get; set; }
        public List<Item> Grids { get; set; }
        public List<Item> Groups { get; set; }
        public List<CalibrationDescriptionRow> CalibrationDescriptions { get; set; }
        public List<CalibrationValue> DefaultCalibrationData { get; set; }
        public List<Sensor> Sensors { get; set; }

        /// <summary>Everything stored since the start: sensor data rows and audit entries.</summary>
        public List<JObject> SensorDataRows { get; } = new List<JObject>();
        public List<JObject> AuditEntries { get; } = new List<JObject>();

        /// <summary>
        /// Reads the file. "SensorSeries" entries expand into Count sensors copied from their Template,
        /// numbered from FirstID / FirstPhysicalID, named NamePrefix + n and serialled SerialPrefix + ID.
        /// </summary>
        public static EmsData Load(string path)
        {
            var root = JObject.Parse(File.ReadAllText(path));
            var sensors = (JArray)root["Sensors"];
            foreach (var series in root["SensorSeries"] ?? new JArray())
            {
                for (int i = 0; i < (int)series["Count"]; i++)
                {
                    var sensor = (JObject)series["Template"].DeepClone();
                    sensor["ID"] = (int)series["FirstID"] + i;
                    sensor["PhysicalID"] = sensor["TxID"] = (int)series["FirstPhysicalID"] + i;
                    sensor["Name"] = (string)series["NamePrefix"] + (i + 1);
                    sensor["Serial"] = (string)series["SerialPrefix"] + sensor["ID"];
                    sensors.Add(sensor);
                }
            }
            var data = root.ToObject<EmsData>();

            var descriptions = data.CalibrationDescriptions.ToDictionary(d => d.CalibrationDescriptionId, d => d.CalibrationDescription);
            foreach (var value in data.DefaultCalibrationData)
            {
                value.CalibrationDescription = descriptions[value.CalibrationDescriptionId];
            }
            foreach (var sensor in data.Sensors)
            {
                foreach (var value in sensor.CalibrationData)
                {
                    value.SensorId = sensor.ID;
                    value.SensorName = sensor.Name;
                    value.SensorProperties = sensor.CalibrationProfile;
                    value.SensorChannelType = sensor.ChannelTypes[value.ChannelNumber];
                    value.CalibrationDescription = descriptions[value.CalibrationDescriptionId];
                }
            }
            return data;
        }

        public Sensor Sensor(int id)
        {
            return Sensors.FirstOrDefault(s => s.ID == id);
        }
    }
}
