/*
 * Reads the main window's lists from the service. Each method posts its arguments without
 * credentials to the service method of the same name and returns the deserialised reply.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace Synergy.Management.Model
{
    /// <summary>
    /// The tree and grid lists of the main window, read from the service at restUrl.
    /// </summary>
    public class MainDisplayModel
    {
        private readonly string restUrl;

        public MainDisplayModel(string restUrl)
        {
            this.restUrl = restUrl;
        }

        /// <summary>
        /// CallerMemberName makes the C# method name the service path. For example,
        /// ListSiteGrids(5) posts {"siteId":5} to {restUrl}/ListSiteGrids, so renaming a method or
        /// a parameter changes the call.
        /// </summary>
        public IEnumerable<GroupItemViewModel> ListGroups() => Post<GroupItemViewModel[]>(new { });

        public IEnumerable<RecursiveGroupItemViewModel> ListSites() => Post<RecursiveGroupItemViewModel[]>(new { });

        public IEnumerable<GroupItemViewModel> ListSiteGrids(int siteId) => Post<GroupItemViewModel[]>(new { siteId });

        public IEnumerable<SensorViewModel> ListGridSensors(int gridId) => Post<SensorViewModel[]>(new { gridId });

        public IEnumerable<SensorViewModel> ListGroupSensors(int groupId) => Post<SensorViewModel[]>(new { groupId });

        /// <summary>
        /// Unlike the list calls, this one sends credentials, so it calls ServiceClient directly
        /// and spells the method name out.
        /// </summary>
        public void SetCalibrationMode(CredentialsRequest credentials, int sensorId, bool enable) =>
            ServiceClient.Post<bool>(restUrl, nameof(SetCalibrationMode), credentials, new { sensorId, enable });

        public string GetLatestReadings(int sensorId, ref bool inCalMode)
        {
            // The reply's InCalibrationMode flag is passed back through inCalMode, and its
            // Readings text is returned.
            var reply = Post<JObject>(new { sensorId });
            inCalMode = (bool)reply["InCalibrationMode"];
            return (string)reply["Readings"];
        }

        private T Post<T>(object arguments, [CallerMemberName] string method = null) =>
            ServiceClient.Post<T>(restUrl, method, null, arguments);
    }
}
