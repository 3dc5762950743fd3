// Stand-in for the MK8 USB device library (see README.md): conversions between the management
// tool's channel records and the device's values.
using System;
using System.Linq;

namespace Hanwell.MK8
{
    public class HanwellDataHandler
    {
        /// <summary>
        /// The member whose value is nearest; of two equally near, the one declared first.
        /// </summary>
        public T GetNearestEnumValue<T>(int value) where T : struct, Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>().OrderBy(v => Math.Abs(Convert.ToInt64(v) - value)).First();
        }

        public Mk8ChannelTypes ConvertCalibrationChannelsToMk8Channels(ChannelType channelType)
        {
            switch (channelType)
            {
                case ChannelType.Humidity: return Mk8ChannelTypes.Humidity;
                case ChannelType.Thermister: return Mk8ChannelTypes.Thermister;
                case ChannelType.Platinum: return Mk8ChannelTypes.Platinum;
                case ChannelType.TypeK: return Mk8ChannelTypes.TypeK;
                case ChannelType.TypeT: return Mk8ChannelTypes.TypeT;
                case ChannelType.LinearAnalog: return Mk8ChannelTypes.LinearAnalog;
                case ChannelType.Lux: return Mk8ChannelTypes.Lux;
                case ChannelType.UV: return Mk8ChannelTypes.UV;
                case ChannelType.DifferentialPressure: return Mk8ChannelTypes.DifferentialPressure;
                case ChannelType.Disabled: return Mk8ChannelTypes.NotUsed;
                case ChannelType.Digital: return Mk8ChannelTypes.Digital;
                case ChannelType.GeneralSignal: return Mk8ChannelTypes.GeneralSignal;
                case ChannelType.TrippleOverSiliconPID: return Mk8ChannelTypes.TrippleOxygen;
                default: return Mk8ChannelTypes.Other;
            }
        }

        /// <summary>
        /// The raw device value (0..65535) at which the channel reads the high or the low alarm
        /// value: the inverse of the channel's calibration. No high value gives 65535, no low value 0.
        /// </summary>
        public int CalculateRawValue(ChannelCalibrationData calibration, float? high, float? low, bool forHigh)
        {
            var value = forHigh ? high : low;
            if (value == null)
            {
                return forHigh ? ushort.MaxValue : 0;
            }
            var raw = ToRaw(calibration, value.Value);
            return (int)Math.Round(Math.Max(0, Math.Min(ushort.MaxValue, raw)));
        }

        private static double ToRaw(ChannelCalibrationData calibration, double value)
        {
            switch (calibration)
            {
                case ThreePointCalibrationConfig c:
                    // The line between the mid point and the end point on the value's side of it.
                    return (value - c.MidReference) * (c.LowReference - c.MidReference) >= 0
                        ? OnLine(value, c.MidReference, c.MidRaw, c.LowReference, c.LowRaw)
                        : OnLine(value, c.MidReference, c.MidRaw, c.HighReference, c.HighRaw);
                case PlatinumCalibrationConfig c:
                    return c.R0 * (1 + c.A * value + c.B * value * value) * c.RawPerOhm;
                case PrecisionThermocoupleCalibrationConfig c:
                    return (value - c.Offset) / c.Gain;
                case LinearCalibrationConfig c:
                    return (value - c.Offset) / c.Gain;
                case DifferentialPressureCalibrationConfig c:
                    return value / c.Gain + c.ZeroRaw;
                default:
                    return value;
            }
        }

        /// <summary>
        /// The raw value at the reference value on the line through (reference1, raw1) and (reference2, raw2).
        /// </summary>
        private static double OnLine(double value, double reference1, double raw1, double reference2, double raw2)
        {
            return raw1 + (value - reference1) * (raw2 - raw1) / (reference2 - reference1);
        }
    }
}
