using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Synergy.Management.Model;

namespace Synergy.Management
{
    /// <summary>
    /// Loads and saves one sensor's calibration records for CalibrationDialog. The service calls
    /// throw WebException when the service cannot be reached.
    /// </summary>
    public class DataTaskLibrary
    {
        private SynergyTaskModel Model { get; set; }

        private CredentialsRequest Credentials { get; set; }

        private ResourceManager LocalisationResources { get; set; }

        public int SensorId { get; private set; }

        /// <summary>
        /// The records as last loaded, ordered by channel and description.
        /// </summary>
        public List<SensorChannelCalibrationData> CalibrationRecords { get; private set; }

        public DataTaskLibrary(CredentialsRequest credentials, int sensorId)
        {
            Credentials = credentials;
            SensorId = sensorId;
            Model = new SynergyTaskModel(credentials, Properties.Settings.Default.RestUrl);
            LocalisationResources = new ResourceManager("Synergy.Management.ManagementStrings", typeof(DataTaskLibrary).Assembly);
            CalibrationRecords = new List<SensorChannelCalibrationData>();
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
            string user = Credentials.Username;
            if (Model.GetIsCompliant())
            {
                user = Login();
                if (user == null)
                {
                    return false;
                }
            }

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

        /// <summary>
        /// Shows the login dialog until the user validates for the sensor; the user name, or null
        /// when the dialog is cancelled.
        /// </summary>
        private string Login()
        {
            var userLogin = new CDialogUserLogin(LocalisationResources.GetString("ULInstructions"), Credentials.Username);
            while (userLogin.ShowDialog() != DialogResult.Cancel)
            {
                if (Model.ValidateUser(userLogin.Username, userLogin.Password, SensorId, PERMISSIONKEYS.edit_view.ToString()))
                {
                    return userLogin.Username;
                }
                MessageBox.Show(LocalisationResources.GetString("ULIncorrectUsernameOrPassword"), LocalisationResources.GetString("ULUserLogin"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return null;
        }
    }
}
