/*
 * Wraps each task call as one POST through ServiceClient to {ServiceUrl}/{method name}, sending
 * the model's credentials as headers on every call. The call methods serialise their parameters
 * into one JSON object whose field names are the parameter names. Service failures reach callers
 * as WebException from ServiceClient. CheckServiceConnection is the exception: it probes
 * ServiceUrl and reports errors itself. When the service answers from a redirected address,
 * CheckServiceConnection moves ServiceUrl there, so calls made afterwards go straight to that
 * address.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Hanwell.MK8;

namespace Synergy.Management.Model
{
    /// <summary>
    /// The service calls of the tasks (sync, calibrate, merge, SR2, import); every request
    /// carries the credentials the model was built with.
    /// </summary>
    public class SynergyTaskModel
    {
        private readonly CredentialsRequest credentials;

        public SynergyTaskModel(CredentialsRequest credentials, string url)
        {
            this.credentials = credentials;
            ServiceUrl = url;
        }

        /// <summary>
        /// The service address; CheckServiceConnection moves it to the address the service
        /// redirected to.
        /// </summary>
        public string ServiceUrl { get; private set; }

        /// <summary>
        /// Success when the service answers at ServiceUrl, UpdatedSuccess when it answered from
        /// another address (ServiceUrl then holds it); otherwise the reason is shown on owner and
        /// the result is Failed.
        /// </summary>
        public UrlResult CheckServiceConnection(IWin32Window owner)
        {
            try
            {
                // This is a plain GET of the service address. WebRequest follows redirects by
                // default, so ResponseUri shows the address that finally answered.
                var request = WebRequest.Create(ServiceUrl);
                using (var response = request.GetResponse())
                {
                    // When the address is the same, there is nothing to update. Otherwise, for
                    // example when an http address was redirected to https, the new address is
                    // kept.
                    if (response.ResponseUri == request.RequestUri)
                        return UrlResult.Success;
                    ServiceUrl = response.ResponseUri.AbsoluteUri;
                    return UrlResult.UpdatedSuccess;
                }
            }
            catch (Exception ex)
            {
                // Any exception is shown here instead of thrown, whether an invalid address from
                // Create or an error status from GetResponse, so callers only check the result.
                MessageBox.Show(owner, string.Format(ManagementStrings.WebConnectionErrorMessage, ex.Message),
                    ManagementStrings.WebConnectionErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return UrlResult.Failed;
            }
        }

        /// <summary>
        /// Each call's path is its C# name through CallerMemberName, and the anonymous object's
        /// property names become the JSON fields. Renaming a method or a parameter therefore
        /// changes what the service receives.
        /// </summary>
        public bool GetIsCompliant() => Post<bool>(new { });

        public string GetServerUTCTime() => Post<string>(new { });

        /// <summary>
        /// Checks the user and password passed in, not the model's own credentials, for the given
        /// sensor and permission key, and returns the service's answer.
        /// </summary>
        public bool ValidateUser(string user, string password, int sensorId, string permissionKey) =>
            Post<bool>(new { user, password, sensorId, permissionKey });

        public TaskSensorData GetTaskSensorData(int sensorId) => Post<TaskSensorData>(new { sensorId });

        public ChannelAlarmLevels GetAlarmLevels(int sensorId, int channel) => Post<ChannelAlarmLevels>(new { sensorId, channel });

        /// <summary>
        /// Void calls still read the reply as bool and then drop it, so the caller only sees a
        /// failure as a WebException.
        /// </summary>
        public void UpdateHardwareSerialNumber(TaskSensorData sensorData, string serial, string user, string coSign) =>
            Post<bool>(new { sensorData, serial, user, coSign });

        public void UpdateHumidityCalibration(ThreePointCalibrationConfig config, string user, string coSign, string sensorName, int sensorId, int txId, int channel, string label) =>
            Post<bool>(new { config, user, coSign, sensorName, sensorId, txId, channel, label });

        public void UpdateThermisterCalibration(ThreePointCalibrationConfig config, string user, string coSign, string sensorName, int sensorId, int txId, int channel, string label) =>
            Post<bool>(new { config, user, coSign, sensorName, sensorId, txId, channel, label });

        public void UpdatePlatinumCalibration(PlatinumCalibrationConfig config, string user, string coSign, string sensorName, int sensorId, int txId, int channel, string label) =>
            Post<bool>(new { config, user, coSign, sensorName, sensorId, txId, channel, label });

        public void UpdateThermocoupleCalibration(PrecisionThermocoupleCalibrationConfig config, string user, string coSign, string sensorName, int sensorId, int txId, int channel, string label) =>
            Post<bool>(new { config, user, coSign, sensorName, sensorId, txId, channel, label });

        /// <summary>Linear, lux and UV calibrations (the name is spelled as the service has it).</summary>
        public void UpdateDeafultCalibration(ChannelCalibrationData config, string user, string coSign, string sensorName, int sensorId, int txId, int channel, string label) =>
            Post<bool>(new { config, user, coSign, sensorName, sensorId, txId, channel, label });

        public void UpdateDPCalibration(DifferentialPressureCalibrationConfig config, string user, string coSign, string sensorName, int sensorId, int txId, int channel, string label) =>
            Post<bool>(new { config, user, coSign, sensorName, sensorId, txId, channel, label });

        public string[] GetSR2Addresses(int sensorId) => Post<string[]>(new { sensorId });

        public bool InsertSensorData(TaskSensorData sensorData, IEnumerable<SensorChannelData> data) => Post<bool>(new { sensorData, data });

        public void InsertSensorDataAuditEntry(TaskSensorData sensorData, string user, string coSign, int total, DateTime? from, DateTime? to) =>
            Post<bool>(new { sensorData, user, coSign, total, from, to });

        public IEnumerable<CalibrationDescriptionViewModel> GetCalibrationDescriptionTable() => Post<CalibrationDescriptionViewModel[]>(new { });

        public List<SensorChannelCalibrationData> GetDefaultCalibrationData() => Post<List<SensorChannelCalibrationData>>(new { });

        /// <summary>
        /// The sensor IDs go as one list, {"sensorIds":[...]}, and the reply holds the records of
        /// all those sensors together; ExportCalibrationForm groups them by SensorId.
        /// </summary>
        public IEnumerable<SensorChannelCalibrationData> GetCalData(List<int> sensorIds) => Post<SensorChannelCalibrationData[]>(new { sensorIds });

        /// <summary>
        /// Returns the service's bool. DataTaskLibrary writes the audit entry only when this is
        /// true.
        /// </summary>
        public bool UpdateCalibrationData(List<SensorChannelCalibrationData> data) => Post<bool>(new { data });

        public bool UpdateCalibrationAudit(List<CalibrationChangeAudit> audit) => Post<bool>(new { audit });

        /// <summary>
        /// ServiceUrl is read on every call, so an address changed by CheckServiceConnection
        /// applies to all later calls.
        /// </summary>
        private T Post<T>(object arguments, [CallerMemberName] string method = null) =>
            ServiceClient.Post<T>(ServiceUrl, method, credentials, arguments);
    }
}
