using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Hanwell.MK8;
using ZALVERO.ATE.MKVIIIConnection;
using Xunit;

namespace Synergy.Tests
{
    public class HanwellDataHandlerTests
    {
        private readonly HanwellDataHandler handler = new HanwellDataHandler();

        [Fact]
        public void RawAlarmValueIsTheInverseOfTheChannelCalibration()
        {
            var humidity = new ThreePointCalibrationConfig { LowRaw = 1000, LowReference = 10, MidRaw = 3000, MidReference = 50, HighRaw = 5000, HighReference = 90 };
            Assert.Equal(4000, handler.CalculateRawValue(humidity, 70f, 30f, true));
            Assert.Equal(2000, handler.CalculateRawValue(humidity, 70f, 30f, false));
            // A thermistor's raw value falls as its temperature rises.
            var thermistor = new ThreePointCalibrationConfig { LowRaw = 40000, LowReference = -10, MidRaw = 30000, MidReference = 20, HighRaw = 20000, HighReference = 50 };
            Assert.Equal(25000, handler.CalculateRawValue(thermistor, 35f, 5f, true));
            Assert.Equal(35000, handler.CalculateRawValue(thermistor, 35f, 5f, false));
            Assert.Equal(1500, handler.CalculateRawValue(new LinearCalibrationConfig { Gain = 0.01f, Offset = -5 }, 10f, null, true));
            Assert.Equal(32668, handler.CalculateRawValue(new DifferentialPressureCalibrationConfig { ZeroRaw = 32768, Gain = 0.5f }, null, -50f, false));
            // 100 ohm at 0 °C, 138.5055 ohm at 100 °C, 100 counts per ohm.
            Assert.Equal(13851, handler.CalculateRawValue(new PlatinumCalibrationConfig { R0 = 100, A = 3.9083e-3f, B = -5.775e-7f, RawPerOhm = 100 }, 100f, 0f, true));
        }

        [Fact]
        public void NoAlarmValueOrOneOutOfRangeGivesAnEndOfTheRawRange()
        {
            var linear = new LinearCalibrationConfig { Gain = 0.01f };
            Assert.Equal(65535, handler.CalculateRawValue(linear, null, 1f, true));
            Assert.Equal(0, handler.CalculateRawValue(linear, 1f, null, false));
            Assert.Equal(0, handler.CalculateRawValue(linear, 1f, -3f, false));
            Assert.Equal(65535, handler.CalculateRawValue(linear, 1000f, 0f, true));
        }

        [Theory]
        [InlineData(7, Mk8TransmitInterval.Interval5)]
        [InlineData(8, Mk8TransmitInterval.Interval10)]
        [InlineData(45, Mk8TransmitInterval.Interval30)]
        [InlineData(500, Mk8TransmitInterval.Interval60)]
        [InlineData(0, Mk8TransmitInterval.Interval1)]
        public void NearestEnumValueTakesTheFirstOfTwoEquallyNear(int value, Mk8TransmitInterval expected)
        {
            Assert.Equal(expected, handler.GetNearestEnumValue<Mk8TransmitInterval>(value));
        }
    }

    /// <summary>
    /// Tests that point MK8_DEVICE_FILE at a copy of stubs/MK8/mk8device.sample.json.
    /// </summary>
    [Collection("MK8 device")]
    public class HanwellDataTests : IDisposable
    {
        private const string Serial = "MK8-10001";
        private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        private readonly HanwellData device = new HanwellData();

        public HanwellDataTests()
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mk8device.sample.json"), path);
            Environment.SetEnvironmentVariable("MK8_DEVICE_FILE", path);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("MK8_DEVICE_FILE", null);
            File.Delete(path);
        }

        [Fact]
        public async Task WhatIsWrittenToTheDeviceIsReadBack()
        {
            var data = (await device.GetSyncData(Serial)).Result;
            data.TransmitInterval = Mk8TransmitInterval.Interval15;
            data.TransmitId = 42;
            data.DeviceParameters.ChannelSetups[0].AlarmHigh = 4000;
            Assert.True((await device.SetSyncData(Serial, data)).Result);

            var setups = data.DeviceParameters.ChannelSetups;
            setups[1].AlarmLow = 35000;
            var page = new ChannelPage { SetupA = setups[0], SetupB = setups[1], HostA = new ChannelLoggingSetup { HighAlarm = 70 }, HostB = new ChannelLoggingSetup { LowAlarm = 5 } };
            Assert.True((await device.SetAlarmValues(Serial, 0x80, 0, page)).IsValid);
            Assert.True((await device.StartLogging(Serial, true)).IsValid);

            var back = (await device.GetSyncData(Serial)).Result;
            Assert.Equal(Mk8TransmitInterval.Interval15, back.TransmitInterval);
            Assert.Equal(42, back.TransmitId);
            Assert.True(back.LoggingEnabled);
            Assert.Equal(new[] { 4000, 65535, 65535, 65535 }, back.DeviceParameters.ChannelSetups.Select(s => (int)s.AlarmHigh));
            Assert.Equal(new[] { 0, 35000, 0, 0 }, back.DeviceParameters.ChannelSetups.Select(s => (int)s.AlarmLow));
            Assert.Equal(70f, back.DeviceParameters.ChannelLoggingSetups[0].HighAlarm);
            Assert.Equal(5f, back.DeviceParameters.ChannelLoggingSetups[1].LowAlarm);
            Assert.Contains("\"Time\": \"2020-02-01T12:30:00\"", File.ReadAllText(path));
        }

        [Fact]
        public async Task CalibrationIsReadAsTheKindOfTheChannelsHardware()
        {
            var parameters = (await device.GetSyncData(Serial)).Result.DeviceParameters;
            var thermistor = Assert.IsType<ThreePointCalibrationConfig>((await device.GetCalibration(Serial, 1, parameters)).Result);
            Assert.Equal(1, thermistor.ChannelNumber);
            Assert.Equal(30000, thermistor.MidRaw);
            Assert.False((await device.GetCalibration(Serial, 2, parameters)).IsValid);
        }

        [Fact]
        public async Task AnotherSerialOrNoDeviceFileIsNotValid()
        {
            Assert.Equal(new[] { Serial }, (await new MKVIIIBoardConnection().ListDevices()).Select(d => d.SerialNumber));
            Assert.False((await device.GetSyncData("MK8-99999")).IsValid);
            File.Delete(path);
            Assert.Empty(await new MKVIIIBoardConnection().ListDevices());
            Assert.False((await device.GetSyncData(Serial)).IsValid);
        }
    }
}
