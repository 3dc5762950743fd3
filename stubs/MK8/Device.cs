// Stand-in for the MK8 USB device library (see README.md): the device's settings as the
// management tool reads and writes them (SyncData), and the enums they use.
using System;
using Newtonsoft.Json;

namespace Hanwell.MK8
{
    public enum Mk8ChannelTypes : byte
    {
        NotUsed, TrippleOxygen, Humidity, Thermister, Platinum, TypeK, TypeT, LinearAnalog, Lux, UV,
        DifferentialPressure, Digital, GeneralSignal, Other
    }

    /// <summary>
    /// Values are the interval's magnitude.
    /// </summary>
    public enum Mk8TransmitInterval
    {
        Interval1 = 1, Interval2 = 2, Interval5 = 5, Interval10 = 10, Interval15 = 15, Interval30 = 30, Interval60 = 60
    }

    /// <summary>
    /// Off (0) shows no alarm icon.
    /// </summary>
    public enum Mk8AlarmFlashRate
    {
        Off = 0, Slow = 1, Medium = 2, Fast = 3
    }

    [Flags]
    public enum TransmitConfig
    {
        None = 0, TransmitIntervalMin = 1
    }

    [Flags]
    public enum SystemConfigurationFlags
    {
        None = 0, Logging = 1
    }

    public enum ChannelConfiguration
    {
        Normal, EcoVisible
    }

    public class SyncData
    {
        public string SerialNumber { get; set; }
        public Mk8TransmitInterval TransmitInterval { get; set; }
        public Mk8AlarmFlashRate AlarmIconFlashRate { get; set; }
        public bool CalibrationMode { get; set; }
        public bool TxInCalibrationMode { get; set; }
        public bool LoggingEnabled { get; set; }
        public int LoggingInterval { get; set; }
        public int TransmitId { get; set; }
        public DeviceParameters DeviceParameters { get; set; }
    }

    public class DeviceParameters
    {
        public SystemConfigurationRecords SystemConfigurationRecords { get; set; }
        public BasicDeviceSetup BasicDeviceSetup { get; set; }
        public ChannelSetup[] ChannelSetups { get; set; }
        public ChannelLoggingSetup[] ChannelLoggingSetups { get; set; }
    }

    public class SystemConfigurationRecords
    {
        public Mk8ChannelTypes ChannelHarwareType0 { get; set; }
        public Mk8ChannelTypes ChannelHarwareType1 { get; set; }
        public Mk8ChannelTypes ChannelHarwareType2 { get; set; }
        public Mk8ChannelTypes ChannelHarwareType3 { get; set; }
        public SystemConfigurationFlags Configuration { get; set; }
    }

    public class BasicDeviceSetup
    {
        public TransmitConfig Configuration { get; set; }
        public int ActiveChannelCount { get; set; }
    }

    /// <summary>
    /// A channel's setup; AlarmHigh and AlarmLow are raw device values.
    /// </summary>
    public class ChannelSetup
    {
        /// <summary>
        /// The channel this setup belongs to (its index in ChannelSetups, set when the device is read);
        /// a ChannelPage is written to the channels its setups name.
        /// </summary>
        [JsonIgnore]
        public int ChannelNumber { get; set; }
        public ChannelConfiguration Configuration { get; set; }
        public Mk8ChannelTypes ChannelHardwareType { get; set; }
        public ushort AlarmHigh { get; set; }
        public ushort AlarmLow { get; set; }
    }

    /// <summary>
    /// A channel's alarm limits in channel units, as the device's logger keeps them.
    /// </summary>
    public class ChannelLoggingSetup
    {
        public float HighAlarm { get; set; }
        public float LowAlarm { get; set; }
    }

    /// <summary>
    /// One page of channel setups: SetupA/HostA for the first channel of a pair, SetupB/HostB for the second.
    /// </summary>
    public class ChannelPage
    {
        public ChannelSetup SetupA { get; set; }
        public ChannelSetup SetupB { get; set; }
        public ChannelLoggingSetup HostA { get; set; }
        public ChannelLoggingSetup HostB { get; set; }
    }
}
