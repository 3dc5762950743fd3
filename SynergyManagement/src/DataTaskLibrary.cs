using System;
using System.Collections.Generic;
using System.Linq;
using Synergy.Management.Model;

namespace Synergy.Management
{
    /// <summary>
    /// Loads and saves one sensor's calibration records for CalibrationDialog. The service calls
    /// throw WebException when the service cannot be reached.
    /// </summary>
    public class DataTaskLibrary : SynergyWebConnection
    {
        private CredentialsRequest Credentials { get; set; }

        private int SensorId { get; set; }

        /// <summary>
        /// The records as last loaded, ordered by channel and description.
        /// </summary>
        public List<SensorChannelCalibrationData> CalibrationRecords { get; private set; }

        public DataTaskLibrary(CredentialsRequest credentials, int sensorId)
            : base(credentials)
        {
            Credentials = credentials;
            SensorId = sensorId;
        }

        /// <summary>
        /// Reads the sensor's records; each is named from the calibration description table.
        /// </summary>
        public void LoadCalibrationData()
        {
            var descriptions = Model.GetCalibrationDescriptionTable().ToDictionary(d => d.CalibrationDescriptionId, d => d.CalibrationDescription);
            CalibrationRecords = Model.GetCalData(new List<int> { SensorId })
                .OrderBy(r => r.ChannelNumber).ThenBy(r => r.CalibrationDescriptionId).ToList();
            foreach (var record in CalibrationRecords)
            {
                string description;
                if (descriptions.TryGetValue(record.CalibrationDescriptionId, out description))
                {
                    record.CalibrationDescription = description;
                }
            }
        }

        /// <summary>
        /// Sends the changed records (the same channel and description as a loaded record, a new
        /// value) with one audit entry, after a login when the server requires one. False when the
        /// login was cancelled or the service refused the data.
        /// </summary>
        public bool SaveCalibrationData(List<SensorChannelCalibrationData> changedRecords)
        {
            if (!ValidateUser(SensorId))
            {
                return false;
            }
            string user = sUsername ?? Credentials.Username;

            if (!Model.UpdateCalibrationData(changedRecords))
            {
                return false;
            }

            // The audit entry lists the new values and the values they replaced, as the import
            // of calibration data writes it.
            string changedValues = "";
            string changedValuesOrig = "";
            foreach (var record in changedRecords)
            {
                var original = CalibrationRecords.First(r => r.ChannelNumber == record.ChannelNumber && r.CalibrationDescriptionId == record.CalibrationDescriptionId);
                changedValues += AuditEntry(record);
                changedValuesOrig += AuditEntry(original);
            }
            var audit = new CalibrationChangeAudit
            {
                ActivityName = string.Format("Calibration sensor properties updated, Sensor Name: {0}", changedRecords.Select(r => r.SensorName).FirstOrDefault()),
                DateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                AuditUser = user,
                ActivityType = 1,
                AdditionalInfo = changedValues,
                AdditionalInfoOrig = changedValuesOrig
            };
            return Model.UpdateCalibrationAudit(new List<CalibrationChangeAudit> { audit });
        }

        /// <summary>
        /// "CH{channel} - {description ID}:{value}|" for a record holding either a value or an
        /// alternative value; nothing otherwise.
        /// </summary>
        private static string AuditEntry(SensorChannelCalibrationData record)
        {
            if (record.AlternativeValue != null && record.Value == null)
            {
                return string.Format("CH{0} - {1}:{2}|", record.ChannelNumber, record.CalibrationDescriptionId, record.AlternativeValue);
            }
            if (record.AlternativeValue == null && record.Value != null)
            {
                return string.Format("CH{0} - {1}:{2}|", record.ChannelNumber, record.CalibrationDescriptionId, record.Value);
            }
            return "";
        }
    }
}
