/*
 * Defines the data shapes exchanged with the service and shown in the forms. Newtonsoft serialises
 * them by property name, so each property name is also the JSON field the service sends or
 * expects. Under Newtonsoft's defaults, enum fields travel as their numeric values, so reordering
 * enum members changes their meaning on the wire.
 */
using System;
using System.Collections.Generic;
using Hanwell.MK8;

namespace Synergy.Management.Model
{
    /// <summary>
    /// The user's service credentials; Password holds the Base64 form of the UTF-8 password.
    /// </summary>
    public class CredentialsRequest
    {
        /// <summary>
        /// When a model passes these credentials, ServiceClient sends both as the X-Username and
        /// X-Password headers.
        /// </summary>
        public string Username { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// This is what SynergyTaskModel.CheckServiceConnection returns; only UpdatedSuccess means that
    /// ServiceUrl was changed.
    /// </summary>
    public enum UrlResult
    {
        Success,
        UpdatedSuccess,
        Failed
    }

    /// <summary>
    /// Used for SensorViewModel.Status. As numbers, Normal is 0, Warning is 1 and Alarming is 2.
    /// </summary>
    public enum AlarmStatus
    {
        Normal,
        Warning,
        Alarming
    }

    /// <summary>
    /// ExportCalibrationForm shows Name (its DisplayMember) and uses each ticked item's ID to look
    /// up the grid or group sensors.
    /// </summary>
    public class GroupItemViewModel
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// ExportCalibrationForm treats a site that no other site names as its ParentID as a leaf, and
    /// lists the grids of such sites.
    /// </summary>
    public class RecursiveGroupItemViewModel
    {
        public int ID { get; set; }
        /// <summary>Null for a root site.</summary>
        public int? ParentID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Returned by the grid and group sensor lists; the calibration export reads only ID.
    /// </summary>
    public class SensorViewModel
    {
        public int ID { get; set; }
        public int PhysicalID { get; set; }
        public string Name { get; set; }
        public AlarmStatus Status { get; set; }
        public int TypeID { get; set; }
        public string Type { get; set; }
        public string LatestReadings { get; set; }
        public string LatestRawReadings { get; set; }
        public bool InCalibrationMode { get; set; }
        public string Serial { get; set; }
        public string CalibrationDueDate { get; set; }
        public int LoggingInterval { get; set; }
    }

    public class SelectedSensorViewModel
    {
        public int ID { get; set; }
        public int TxID { get; set; }
        public string Name { get; set; }
        public int SensorType { get; set; }
        public string SerialNumber { get; set; }
    }

    public class SensorPropertiesViewModel
    {
        public IEnumerable<SensorPropertyViewModel> SensorProperties { get; set; }
        public IEnumerable<SensorPropertyViewModel> ChannelProperties { get; set; }
        public IEnumerable<SensorPropertyViewModel> CalibrationProperties { get; set; }
    }

    public class SensorPropertyViewModel
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class TaskSensorData
    {
        public int ID { get; set; }
        public string Name { get; set; }
        /// <summary>-1 when the sensor has no transmitter ID.</summary>
        public int TxID { get; set; }
        public string Serial { get; set; }
        public int LogInterval { get; set; }
        public ChannelType ChannelType0 { get; set; }
        public ChannelType ChannelType1 { get; set; }
        public ChannelType ChannelType2 { get; set; }
        public ChannelType ChannelType3 { get; set; }
    }

    public class ChannelAlarmLevels
    {
        public float? High { get; set; }
        public float? Low { get; set; }
        public bool HighEnabled { get; set; }
        public bool LowEnabled { get; set; }
    }

    public class SensorChannelData
    {
        public SensorChannelData()
        {
        }

        /// <summary>
        /// Stores the arguments as given; the capture time is not converted.
        /// </summary>
        public SensorChannelData(int sensorId, int txId, DateTime captureUtc, float? c0, float? c1, float? c2, float? c3)
        {
            SensorID = sensorId;
            TxID = txId;
            CaptureTime = captureUtc;
            Channel0 = c0;
            Channel1 = c1;
            Channel2 = c2;
            Channel3 = c3;
        }

        public int SensorID { get; set; }
        public int TxID { get; set; }
        public DateTime CaptureTime { get; set; }
        public float? Channel0 { get; set; }
        public float? Channel1 { get; set; }
        public float? Channel2 { get; set; }
        public float? Channel3 { get; set; }
    }

    /// <summary>
    /// One calibration value of one sensor channel, found again by ChannelNumber and
    /// CalibrationDescriptionId. Value and AlternativeValue are treated as either-or, and a record
    /// with both or neither set is left out of the audit text.
    /// </summary>
    public class SensorChannelCalibrationData
    {
        public int SensorId { get; set; }
        public string SensorName { get; set; }
        public string SensorProperties { get; set; }
        /// <summary>
        /// DataTaskLibrary overwrites this from the description table when the record's
        /// CalibrationDescriptionId is found there.
        /// </summary>
        public string CalibrationDescription { get; set; }
        public int CalibrationDescriptionId { get; set; }
        public int SensorChannelType { get; set; }
        public int ChannelNumber { get; set; }
        /// <summary>
        /// Held as a float, so the export writes it through its round-trip text to keep extra
        /// digits out of the cell.
        /// </summary>
        public float? Value { get; set; }
        public string AlternativeValue { get; set; }
    }

    public class CalibrationDescriptionViewModel
    {
        public int CalibrationDescriptionId { get; set; }
        public string CalibrationDescription { get; set; }
    }

    public class CalibrationChangeAudit
    {
        public string ActivityName { get; set; }
        /// <summary>
        /// Held as text, not a DateTime. SaveCalibrationData fills it with local time as yyyy-MM-dd
        /// HH:mm:ss.
        /// </summary>
        public string DateTime { get; set; }
        public string AuditUser { get; set; }
        public int ActivityType { get; set; }
        /// <summary>
        /// Holds pipe-terminated entries for the new values, such as CH2 - 7:1.5| for channel 2,
        /// description 7 and value 1.5. AdditionalInfoOrig holds the replaced values in the same
        /// form.
        /// </summary>
        public string AdditionalInfo { get; set; }
        public string AdditionalInfoOrig { get; set; }
    }
}
