namespace Synergy.Management.Model
{
    /// <summary>
    /// The sensor, channel and calibration properties of one sensor, read from the service at restUrl.
    /// </summary>
    public class SensorPropertiesDisplayModel
    {
        private readonly string restUrl;

        public SensorPropertiesDisplayModel(string restUrl)
        {
            this.restUrl = restUrl;
        }

        public SensorPropertiesViewModel ListProperties(int sensorId) =>
            ServiceClient.Post<SensorPropertiesViewModel>(restUrl, nameof(ListProperties), null, new { sensorId });
    }
}
