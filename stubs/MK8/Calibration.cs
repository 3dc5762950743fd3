// Stand-in for the MK8 USB device library (see README.md): the channel types and the per-channel
// calibration records that the device reports and the management tool sends to the service.
// Each calibration turns the channel's raw reading (device counts) into its value;
// HanwellDataHandler.CalculateRawValue inverts it.
namespace Hanwell.MK8
{
    public enum ChannelType : byte
    {
        Humidity, Thermister, Platinum, TypeK, TypeT, LinearAnalog, Lux, UV, DifferentialPressure,
        Disabled, Digital, GeneralSignal, TrippleOverSiliconPID, Other
    }

    /// <summary>
    /// A channel without calibration: its value is its raw reading.
    /// </summary>
    public class ChannelCalibrationData
    {
        public int ChannelNumber { get; set; }
    }

    /// <summary>
    /// Humidity and thermistor channels: three (raw, reference) points, joined by straight lines.
    /// </summary>
    public class ThreePointCalibrationConfig : ChannelCalibrationData
    {
        public float LowRaw { get; set; }
        public float LowReference { get; set; }
        public float MidRaw { get; set; }
        public float MidReference { get; set; }
        public float HighRaw { get; set; }
        public float HighReference { get; set; }
    }

    /// <summary>
    /// Platinum resistance channels: R(T) = R0 (1 + A T + B T^2) ohms, read as RawPerOhm counts per ohm.
    /// </summary>
    public class PlatinumCalibrationConfig : ChannelCalibrationData
    {
        public float R0 { get; set; }
        public float A { get; set; }
        public float B { get; set; }
        public float RawPerOhm { get; set; }
    }

    /// <summary>
    /// Thermocouple channels (type K and T): value = raw * Gain + Offset.
    /// </summary>
    public class PrecisionThermocoupleCalibrationConfig : ChannelCalibrationData
    {
        public float Gain { get; set; }
        public float Offset { get; set; }
    }

    /// <summary>
    /// Linear analogue and general signal channels: value = raw * Gain + Offset.
    /// </summary>
    public class LinearCalibrationConfig : ChannelCalibrationData
    {
        public float Gain { get; set; }
        public float Offset { get; set; }
    }

    public class LuxCalibrationConfig : LinearCalibrationConfig { }
    public class UvCalibrationConfig : LinearCalibrationConfig { }

    /// <summary>
    /// Differential pressure channels: value = (raw - ZeroRaw) * Gain.
    /// </summary>
    public class DifferentialPressureCalibrationConfig : ChannelCalibrationData
    {
        public float ZeroRaw { get; set; }
        public float Gain { get; set; }
    }
}
