/*
 * Runs the program's client models directly, with no forms, against an EmsServer started
 * in-process. EmsServiceFixture starts it on a free loopback port with emsdata.json from the
 * output directory, and stops it when the class's tests are done. MainDisplayModel and
 * SensorPropertiesDisplayModel take only the service URL, while SynergyTaskModel also takes
 * credentials. Tests check values read back from the server's data and the text entries its
 * Changes log gains on writes. One server serves every test in the class, so a write made by one
 * test stays visible to the others.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using EmsServer = EmsService.EmsServer;
using Hanwell.MK8;
using Synergy.Management.Model;
using Xunit;

namespace Synergy.Tests
{
    /// <summary>The service stand-in, started in-process on a free port for the client tests.</summary>
    public sealed class EmsServiceFixture : IDisposable
    {
        public EmsServiceFixture()
        {
            // The data file is read from the test output directory.
            Server = new EmsServer(FreePort(), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "emsdata.json"));
            Server.Start();
        }

        public EmsServer Server { get; }

        public static int FreePort()
        {
            // Port 0 lets the system pick an unused port. The listener is stopped before the
            // number is returned, so nothing listens on it until the server binds it; the
            // connection tests use the same call to get an address with no service behind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose() => Server.Stop();
    }

    public class ServiceClientTests : IClassFixture<EmsServiceFixture>
    {
        private readonly EmsServer server;
        /// <summary>
        /// The password is sent as the Base64 of its UTF-8 bytes.
        /// </summary>
        private readonly CredentialsRequest credentials = new CredentialsRequest
        {
            Username = "admin", Password = Convert.ToBase64String(Encoding.UTF8.GetBytes("admin"))
        };

        public ServiceClientTests(EmsServiceFixture fixture)
        {
            server = fixture.Server;
        }

        /// <summary>
        /// Builds a new SynergyTaskModel on each read, with the same credentials and the REST URL.
        /// </summary>
        private SynergyTaskModel Task => new SynergyTaskModel(credentials, server.RestUrl);

        [Fact]
        public void TreeAndGridListsComeFromTheService()
        {
            var model = new MainDisplayModel(server.RestUrl);
            // Counts and names come from emsdata.json: the head office is the root site with no
            // parent, and grid 2 holds one sensor.
            var sites = model.ListSites().ToList();
            Assert.Contains(sites, s => s.ParentID == null && s.Name == "Head Office");
            Assert.Equal(new[] { "Laboratory", "Stores" }, model.ListSiteGrids(sites.Single(s => s.Name == "Ground Floor").ID).Select(g => g.Name));
            Assert.Contains(model.ListGroups(), g => g.Name == "Cold Chain");
            Assert.Equal(61, model.ListGroupSensors(3).Count());
            var stores = model.ListGridSensors(2).Single();
            Assert.Equal(AlarmStatus.Alarming, stores.Status);
            Assert.Contains(new SensorPropertiesDisplayModel(server.RestUrl).ListProperties(stores.ID).ChannelProperties,
                p => p.Name == "Channel 0" && p.Value == "Platinum");
        }

        [Fact]
        public void CalibrationModeRoundTripSwitchesToRawReadings()
        {
            var model = new MainDisplayModel(server.RestUrl);
            bool inCalMode = false;
            // In calibration mode the latest reading is four raw values instead of a formatted
            // one, and the ref flag reports the mode. Switching back restores units and clears the
            // flag in the grid list.
            model.SetCalibrationMode(credentials, 109, true);
            Assert.Equal("2120  715  2190  1990", model.GetLatestReadings(109, ref inCalMode));
            Assert.True(inCalMode);
            model.SetCalibrationMode(credentials, 109, false);
            Assert.StartsWith("212.0 lux", model.GetLatestReadings(109, ref inCalMode));
            Assert.False(model.ListGridSensors(3).Single(s => s.ID == 109).InCalibrationMode);
        }

        [Fact]
        public void TaskDataAndUpdatesAreKept()
        {
            var task = Task;
            Assert.True(task.GetIsCompliant());
            // The server's UTC time comes back as text and must be within one minute of the local
            // clock.
            Assert.InRange((DateTime.UtcNow - DateTime.Parse(task.GetServerUTCTime())).TotalMinutes, -1, 1);
            var data = task.GetTaskSensorData(103);
            Assert.Equal(new[] { ChannelType.Platinum, ChannelType.TypeK, ChannelType.TypeT, ChannelType.Thermister },
                new[] { data.ChannelType0, data.ChannelType1, data.ChannelType2, data.ChannelType3 });
            Assert.Equal(-10f, task.GetAlarmLevels(103, 2).High);
            // Missing data comes back as null rather than as an exception: sensor 101 has no alarm
            // levels for channel 3, and sensor 999 does not exist.
            Assert.Null(task.GetAlarmLevels(101, 3));
            Assert.Null(task.GetTaskSensorData(999));
            Assert.Equal(3, task.GetSR2Addresses(103).Length);

            // These writes stay in the shared server for later tests in this class.
            task.UpdateHardwareSerialNumber(data, "HW999913", "admin", null);
            // A platinum calibration of channel 0 is listed among the calibration properties as
            // "Channel 0 PLATINUM".
            task.UpdatePlatinumCalibration(new PlatinumCalibrationConfig { ChannelNumber = 0 }, "admin", null, data.Name, 103, data.TxID, 0, "PLATINUM");
            Assert.Equal("HW999913", task.GetTaskSensorData(103).Serial);
            Assert.Contains(new SensorPropertiesDisplayModel(server.RestUrl).ListProperties(103).CalibrationProperties,
                p => p.Name == "Channel 0 PLATINUM");
        }

        [Fact]
        public void InsertedSensorDataBecomesTheLatestReadingAndIsAudited()
        {
            var task = Task;
            var sensor = task.GetTaskSensorData(104);
            var from = new DateTime(2026, 1, 1, 10, 0, 0, DateTimeKind.Utc);
            // The later reading comes first in the array, so the latest reading shown is chosen by
            // capture time and not by insertion order.
            Assert.True(task.InsertSensorData(sensor, new[]
            {
                new SensorChannelData(104, sensor.TxID, from.AddMinutes(1), 31.5f, null, null, null),
                new SensorChannelData(104, sensor.TxID, from, 12f, null, null, null)
            }));
            // The audit records the count and the first and last capture times, as the Changes
            // entry shows.
            task.InsertSensorDataAuditEntry(sensor, "admin", null, 2, from, from.AddMinutes(1));

            bool inCalMode = true;
            Assert.Equal("31.5 A", new MainDisplayModel(server.RestUrl).GetLatestReadings(104, ref inCalMode));
            Assert.Equal(AlarmStatus.Alarming, new MainDisplayModel(server.RestUrl).ListGridSensors(4).Single(s => s.ID == 104).Status);
            Assert.Contains("InsertSensorDataAuditEntry sensor 104: 2 records from 2026-01-01T10:00:00 to 2026-01-01T10:01:00", server.Changes);
        }

        [Fact]
        public void CalibrationDataUpdatesAndAuditAreKept()
        {
            var task = Task;
            // Description id 2 is Gain; the offset looked up below is description id 1.
            Assert.Equal("Gain", task.GetCalibrationDescriptionTable().Single(d => d.CalibrationDescriptionId == 2).CalibrationDescription);
            Assert.Contains(task.GetDefaultCalibrationData(), d => d.SensorProperties == "T/RH Transmitter" && d.SensorChannelType == (int)ChannelType.Humidity);
            // Sensor 102's channel 1 offset starts at 0.5 in the data file.
            var offset = task.GetCalData(new List<int> { 102 }).Single(c => c.ChannelNumber == 1 && c.CalibrationDescriptionId == 1);
            Assert.Equal(0.5f, offset.Value);

            offset.Value = 0.7f;
            Assert.True(task.UpdateCalibrationData(new List<SensorChannelCalibrationData> { offset }));
            // AdditionalInfo lists "CH<channel> - <description id>:<value>|" after the change, and
            // AdditionalInfoOrig lists the same before it.
            Assert.True(task.UpdateCalibrationAudit(new List<CalibrationChangeAudit>
            {
                new CalibrationChangeAudit { ActivityName = "Calibration sensor properties updated, Sensor Name: Lab 2 Fridge", AuditUser = "admin", ActivityType = 1, AdditionalInfo = "CH1 - 1:0.7|", AdditionalInfoOrig = "CH1 - 1:0.5|" }
            }));

            // Read back from the server rather than from the changed object.
            Assert.Equal(0.7f, task.GetCalData(new List<int> { 102 }).Single(c => c.ChannelNumber == 1 && c.CalibrationDescriptionId == 1).Value);
            Assert.Contains(server.Changes, c => c.StartsWith("UpdateCalibrationAudit Calibration sensor properties updated, Sensor Name: Lab 2 Fridge by admin"));
        }

        [Fact]
        public void ValidateUserChecksPasswordAndPermissionKey()
        {
            var task = Task;
            // Validation needs the right password and the edit_view permission on the given
            // sensor: engineer has it on 101 but not on 104, and viewer does not have it on 101.
            Assert.True(task.ValidateUser("engineer", "Calib#2024", 101, "edit_view"));
            Assert.False(task.ValidateUser("engineer", "wrong", 101, "edit_view"));
            Assert.False(task.ValidateUser("engineer", "Calib#2024", 104, "edit_view"));
            Assert.False(task.ValidateUser("viewer", "viewer", 101, "edit_view"));
        }

        [Fact]
        public void ConnectionCheckFollowsTheRedirectAndCallsFailOnAnUnreachableService()
        {
            // A path in the older form is rewritten: the check reports UpdatedSuccess and the
            // model's ServiceUrl becomes the REST URL, while the correct URL gives Success.
            var moved = new SynergyTaskModel(credentials, server.BaseUrl + "EMS/ManagementService/Management");
            Assert.Equal(UrlResult.UpdatedSuccess, moved.CheckServiceConnection(null));
            Assert.Equal(server.RestUrl, moved.ServiceUrl);
            Assert.Equal(UrlResult.Success, Task.CheckServiceConnection(null));

            // Nothing listens on this port, and the calls of both models throw WebException
            // instead of returning a value.
            string unreachable = string.Format("http://127.0.0.1:{0}/ManagementService/Management", EmsServiceFixture.FreePort());
            Assert.Throws<WebException>(() => new MainDisplayModel(unreachable).ListGroups());
            Assert.Throws<WebException>(() => new SynergyTaskModel(credentials, unreachable).GetIsCompliant());
        }

        [Fact]
        public void ConnectionCheckOfAnUnreachableServiceGivesAFailureValue()
        {
            string unreachable = string.Format("http://127.0.0.1:{0}/ManagementService/Management", EmsServiceFixture.FreePort());
            // The failure is also shown in a message box; a timer closes it.
            var closer = new Timer { Interval = 300 };
            closer.Tick += (s, e) => { foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) form.Close(); };
            closer.Start();
            // CheckServiceConnection does not throw here; its result is only asserted to be
            // neither success value.
            var result = new SynergyTaskModel(credentials, unreachable).CheckServiceConnection(null);
            // Stopped before other tests open forms.
            closer.Dispose();
            Assert.NotEqual(UrlResult.Success, result);
            Assert.NotEqual(UrlResult.UpdatedSuccess, result);
        }
    }
}
