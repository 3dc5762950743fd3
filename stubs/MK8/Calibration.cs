// Stand-in for the MK8 USB device library (see README.md): the channel types and the per-channel
// calibration records that the device reports and the management tool sends to the service.
namespace Hanwell.MK8
{
    public enum ChannelType : byte
    {
        Humidity, Thermister, Platinum, TypeK, TypeT, LinearAnalog, Lux, UV, DifferentialPressure,
        Disabled, Digital, GeneralSignal, TrippleOverSiliconPID, Other
    }

    public class ChannelCalibrationData
    {
        public int ChannelNumber { get; set; }
    }

    public class ThreePointCalibrationConfig : ChannelCalibrationData { }
    public class PlatinumCalibrationConfig : ChannelCalibrationData { }
    public class PrecisionThermocoupleCalibrationConfig : ChannelCalibrationData { }
    public class LinearCalibrationConfig : ChannelCalibrationData { }
    public class LuxCalibrationConfig : ChannelCalibrationData { }
    public class UvCalibrationConfig : ChannelCalibrationData { }
    public class DifferentialPressureCalibrationConfig : ChannelCalibrationData { }
}
