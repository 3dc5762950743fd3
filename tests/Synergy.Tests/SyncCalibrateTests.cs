/*
 * Drives Tasks > Sync and Tasks > Calibrate through MainForm, with the device simulated by a JSON
 * file named in MK8_DEVICE_FILE. Device writes that file from the sample, and Open shows the group
 * and selects one sensor. Each test then queues answers for SyncDialog, the login dialogs,
 * CalibrationDialog and the message boxes before calling a menu handler by reflection, which
 * returns once those dialogs have closed. Assertions read back the device file, the server's data,
 * its Changes log (cleared in Open, so only this test's writes count), and the dialog texts the
 * harness recorded.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Synergy.Management;
using Xunit;
using static Synergy.Tests.ProgramHarness;

namespace Synergy.Tests
{
    /// <summary>
    /// Tasks > Sync and Tasks > Calibrate (and the grid's context menu) on sensor 101
    /// (Thermister, Humidity), with MK8_DEVICE_FILE pointing at a copy of the sample device.
    /// </summary>
    [Collection("MK8 device")]
    public class SyncCalibrateTests : IClassFixture<EmsServiceFixture>, IDisposable
    {
        private readonly ProgramHarness h;
        /// <summary>
        /// A fresh file name for each test. The file exists only after Device writes it, and the
        /// calibration tests never write it.
        /// </summary>
        private readonly string device = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

        public SyncCalibrateTests(EmsServiceFixture service)
        {
            h = new ProgramHarness(service);
            // Set before any menu is clicked; Dispose clears it.
            Environment.SetEnvironmentVariable("MK8_DEVICE_FILE", device);
        }

        public void Dispose()
        {
            // Forms are closed first. AutoInstall, turned off in Open, is turned back on for later
            // tests, and File.Delete does nothing when the file is already gone, as after the
            // no-device case.
            h.Dispose();
            WindowsFormsSynchronizationContext.AutoInstall = true;
            Environment.SetEnvironmentVariable("MK8_DEVICE_FILE", null);
            File.Delete(device);
        }

        /// <summary>
        /// Brings SyncDialog's awaits back to this test's thread, as Application.Run's context does.
        /// Mono's WindowsFormsSynchronizationContext posts to the first thread that made a control
        /// (xunit may run later tests on another), and each new control installs one unless
        /// AutoInstall is off.
        /// </summary>
        private sealed class FormContext : SynchronizationContext
        {
            /// <summary>
            /// BeginInvoke on this control queues work to the thread that created the form's
            /// handle, which is the test's thread.
            /// </summary>
            private readonly Control control;

            public FormContext(Control control) => this.control = control;

            /// <summary>
            /// Continuations run when that thread pumps messages, for example inside a dialog's
            /// modal loop or in PumpUntil.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => control.BeginInvoke(d, state);

            /// <summary>
            /// Holds no state beyond the control, so the same instance serves as its own copy.
            /// </summary>
            public override SynchronizationContext CreateCopy() => this;
        }

        /// <summary>
        /// Writes the sample device, its channels 0 and 1 swapped when matching, or both general
        /// signal (as SyncDialog expects of sensor types 300 and 301).
        /// </summary>
        private void Device(bool matching, bool generalSignal = false)
        {
            // The sample is read from the test output directory; without matching it is written
            // unchanged and does not fit sensor 101.
            var d = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mk8device.sample.json")));
            if (matching)
            {
                // The ChannelHarwareType keys are used as the sample spells them.
                var records = d["DeviceParameters"]["SystemConfigurationRecords"];
                records["ChannelHarwareType0"] = "Thermister";
                records["ChannelHarwareType1"] = "Humidity";
                // Swapping the first two entries of both lists moves each channel's setup together
                // with its calibration.
                foreach (var list in new[] { (JArray)d["DeviceParameters"]["ChannelSetups"], (JArray)d["Calibrations"] })
                {
                    var first = list[0];
                    list[0] = list[1];
                    list[1] = first;
                }
            }
            // The condition is part of the loop test, so nothing runs unless generalSignal is set;
            // the Calibrations are left as they are.
            for (int i = 0; generalSignal && i < 2; i++)
            {
                d["DeviceParameters"]["SystemConfigurationRecords"]["ChannelHarwareType" + i] = "GeneralSignal";
                d["DeviceParameters"]["ChannelSetups"][i]["ChannelHardwareType"] = "GeneralSignal";
            }
            File.WriteAllText(device, d.ToString());
        }

        /// <summary>Opens the program on the group with the sensor selected (Laboratories, 101).</summary>
        private MainForm Open(bool compliant, int group = 1, string name = "Laboratories", int sensor = 101)
        {
            var form = h.Open();
            // Done after h.Open, once the form exists: with AutoInstall off, controls made later
            // leave FormContext in place.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            SynchronizationContext.SetSynchronizationContext(new FormContext(form));
            // A compliant server makes sync and calibrate ask for a login first.
            h.Server.Data.IsCompliant = compliant;
            // The fixture's server is shared, so only the changes made after this point are
            // counted.
            h.Server.Changes.Clear();
            Call(form, "SelectDisplayMode", 0);
            Call(form, "SelectSensors", group, name);
            var grid = Get<DataGridView>(form, "mainDataGrid");
            grid.ClearSelection();
            // Matches the sensor by the value of the first cell and selects only that row.
            grid.Rows.Cast<DataGridViewRow>().First(r => (int)r.Cells[0].Value == sensor).Selected = true;
            return form;
        }

        /// <summary>Answers the next dialog of type T (another dialog on top waits).</summary>
        private void Answer<T>(Action<T> answer) where T : Form => h.Answer(f =>
        {
            // Returns false while another dialog is on top, so the answer stays queued until a T
            // is the top modal form.
            if (!(f is T dialog))
            {
                return false;
            }
            answer(dialog);
            return true;
        });

        /// <summary>Answers the next message box.</summary>
        private void AnswerMessage(DialogResult result) => h.Answer(f =>
        {
            // Only message boxes carry msgbox_text, so other dialogs are left waiting.
            if (Get<string>(f, "msgbox_text") == null)
            {
                return false;
            }
            f.DialogResult = result;
            return true;
        });

        private void AnswerLogin(string user, string password) => Answer<CDialogUserLogin>(f =>
        {
            // The entries are filled in and then confirmed through the form's AcceptButton.
            Get<TextBox>(f, "usernameTextBox").Text = user;
            Get<TextBox>(f, "passwordTextBox").Text = password;
            ((Button)f.AcceptButton).PerformClick();
        });

        /// <summary>Clicks Synchronise once the device has been read, then OK on the result.</summary>
        private void AnswerSync()
        {
            // Waits until btnSync is enabled. Invoke gives null for a void handler, so the whole
            // expression becomes true, and the answer is dequeued, only after the click has run.
            h.Answer(f => f is SyncDialog && Get<Button>(f, "btnSync").Enabled && Click(f, "btnSync_Click") == null);
            AnswerMessage(DialogResult.OK);
        }

        /// <summary>107 is a 16-channel digital sensor (type 301): its Digital channels send no calibration.</summary>
        [Theory]
        [InlineData(101, 1, "Laboratories", 11, 15, 3)]
        [InlineData(107, 4, "Facilities", 120, 1, 1)]
        public void SyncOfAMatchingDeviceWritesItsSettingsAndTheServerGetsSerialAndCalibration(int sensor, int group, string name, int txId, int interval, int changes)
        {
            // For 101 the server gets three changes, with entries 1 and 2 being the two channels'
            // calibrations; for 107 it gets one.
            Device(true, sensor == 107);
            var form = Open(false, group, name, sensor);
            AnswerSync();
            Click(form, "syncSelectedDeviceToolStripMenuItem_Click");

            Assert.True(h.Answered);
            // The success box has an empty caption, hence the leading ": " in the recorded text.
            Assert.Equal(": Sensor successfully synchronised", h.Dialogs.Last());
            var d = JObject.Parse(File.ReadAllText(device));
            Assert.Equal(txId, (int)d["TransmitId"]);
            Assert.Equal(interval, (int)d["LoggingInterval"]);
            // The serial read from the device is stored on the server for the synced sensor.
            Assert.Equal("MK8-10001", h.Server.Data.Sensor(sensor).Serial);
            Assert.Equal(changes, h.Server.Changes.Count);
            if (sensor == 107)
            {
                return;
            }
            // 25/15 °C through the thermistor's calibration, 60/30 %RH through the humidity's.
            var setups = d["DeviceParameters"]["ChannelSetups"];
            // The thermistor's higher alarm gives the smaller raw value (28333 is below 31667), so
            // its raw scale runs opposite to temperature, while humidity's runs the same way.
            Assert.Equal(new[] { 28333, 31667, 3500, 2000 }, new[] { setups[0]["AlarmHigh"], setups[0]["AlarmLow"], setups[1]["AlarmHigh"], setups[1]["AlarmLow"] }.Select(t => (int)t));
            Assert.StartsWith("Update calibration sensor 101 channel 0 THERMISTOR: {\"LowRaw\":40000.0", h.Server.Changes[1]);
            Assert.StartsWith("Update calibration sensor 101 channel 1 HUMIDITY: {\"LowRaw\":1000.0", h.Server.Changes[2]);
        }

        [Fact]
        public void SyncOfAOneChannelDeviceSendsThatChannelsAlarmPage()
        {
            Device(true);
            var d = JObject.Parse(File.ReadAllText(device));
            // With one active channel, channel 0's alarm page still gets the same raw values as in
            // the two-channel sync.
            d["DeviceParameters"]["BasicDeviceSetup"]["ActiveChannelCount"] = 1;
            File.WriteAllText(device, d.ToString());
            var form = Open(false);
            AnswerSync();
            Click(form, "syncSelectedDeviceToolStripMenuItem_Click");

            Assert.Equal(": Sensor successfully synchronised", h.Dialogs.Last());
            var setup = JObject.Parse(File.ReadAllText(device))["DeviceParameters"]["ChannelSetups"][0];
            Assert.Equal(new[] { 28333, 31667 }, new[] { (int)setup["AlarmHigh"], (int)setup["AlarmLow"] });
        }

        [Fact]
        public void ADeviceWhoseChannelsDoNotMatchOrNoDeviceWritesNothing()
        {
            // Uses the context menu's handler. The message box is answered OK, and the device file
            // must stay exactly the same.
            Device(false);
            string before = File.ReadAllText(device);
            var form = Open(false);
            AnswerMessage(DialogResult.OK);
            Click(form, "syncSelectedSensorToolStripMenuItem_Click");
            Assert.Equal("Sensor Mismatch: Sensor MisMatch. Connected device does not match the type you are trying to sync with.", h.Dialogs.Last());
            Assert.Equal(before, File.ReadAllText(device));

            // With no device file the handler reports a sync error instead, and Cancel answers
            // that box.
            File.Delete(device);
            AnswerMessage(DialogResult.Cancel);
            Click(form, "syncSelectedSensorToolStripMenuItem_Click");
            Assert.StartsWith("Sync Error: Synchronisation Error.", h.Dialogs.Last());

            Assert.True(h.Answered);
            // Neither failure sent anything to the server, and no device file was created.
            Assert.Empty(h.Server.Changes);
            Assert.False(File.Exists(device));
        }

        [Fact]
        public void SyncWithLoginRequiredAsksAgainAfterAWrongPasswordAndRecordsTheUser()
        {
            // The first login fails and its message is answered; the second login, with the right
            // password, lets the sync go on.
            Device(true);
            var form = Open(true);
            AnswerLogin("engineer", "wrong");
            AnswerMessage(DialogResult.OK);
            AnswerLogin("engineer", "Calib#2024");
            AnswerSync();
            Click(form, "syncSelectedDeviceToolStripMenuItem_Click");

            Assert.True(h.Answered);
            Assert.Contains(h.Dialogs, d => d.Contains("The user name or password is incorrect"));
            Assert.Equal("MK8-10001", h.Server.Data.Sensor(101).Serial);
            // The calibration properties record who calibrated, here the user who logged in.
            Assert.EndsWith("by engineer", h.Server.Data.Sensor(101).CalibrationProperties.First(p => p.Name == "Channel 1 calibrated").Value);
        }

        /// <summary>
        /// Answers the calibration dialog once it shows its records: keeps their values, then sets
        /// row's value and saves (Save shows its message box after this answer), or closes it.
        /// </summary>
        private void AnswerCalibration(string[][] values, int row = -1, string value = null) => h.Answer(f =>
        {
            // Waits for a CalibrationDialog whose grid has rows. The type test comes first, so the
            // grid is not read for other forms.
            var grid = f.Controls.OfType<DataGridView>().FirstOrDefault();
            if (!(f is CalibrationDialog) || grid.RowCount == 0)
            {
                return false;
            }
            // values[0] hands the values the dialog showed back to the caller.
            values[0] = grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells["Value"].Value)).ToArray();
            // With no row given, the dialog is only read and then cancelled.
            if (row < 0)
            {
                f.DialogResult = DialogResult.Cancel;
                return true;
            }
            grid.Rows[row].Cells["Value"].Value = value;
            var save = f.Controls.OfType<FlowLayoutPanel>().First().Controls.OfType<Button>().First(b => b.Text == "Save");
            // Posted rather than clicked at once. Save opens a modal message box, and clicking
            // inside this tick would run that box's loop before the answer returns true. The
            // answer would then stay at the head of the queue and the box would be left waiting.
            f.BeginInvoke(new Action(save.PerformClick));
            return true;
        });

        [Fact]
        public void CalibrateSavesAChangedValueThatIsReadBackFromTheServer()
        {
            var form = Open(false);
            var values = new string[1][];
            // Row 1 is channel 0's Gain (description 2), changed from 1 to 1.05; the saved box
            // then gets OK and the dialog is closed.
            AnswerCalibration(values, 1, "1.05");
            AnswerMessage(DialogResult.OK);
            Answer<CalibrationDialog>(f => f.Close());
            Click(form, "calibrateDeviceToolStripMenuItem_Click");

            Assert.True(h.Answered);
            // These are the values the dialog showed before the change, in grid order.
            Assert.Equal(new[] { "0.1", "1", "-0.8", "1.02", "11.3", "75.3", "UKAS-2025-0117" }, values[0]);
            // The calibration dialog is recorded again after the box closes, so the box's text is
            // second to last.
            Assert.Equal("Calibration: Calibration saved", h.Dialogs[h.Dialogs.Count - 2]);
            Assert.Equal(new[]
            {
                "UpdateCalibrationData sensor 101 channel 0 Gain: 1.05",
                "UpdateCalibrationAudit Calibration sensor properties updated, Sensor Name: Lab 1 Incubator by admin: CH0 - 2:1.05| (was CH0 - 2:1|)"
            }, h.Server.Changes);

            // Reopened from the grid's context menu and then cancelled, the dialog shows the value
            // read back from the server.
            AnswerCalibration(values);
            Click(form, "calibrateSelectedSensorToolStripMenuItem_Click");
            Assert.Equal("1.05", values[0][1]);
        }

        [Fact]
        public void ACancelledLoginFailsSyncAndCalibrateAndWritesNothing()
        {
            Device(true);
            var form = Open(true);
            // Closing the login dialog counts as a failed validation, and the box that follows has
            // an empty caption.
            Answer<CDialogUserLogin>(f => f.Close());
            AnswerMessage(DialogResult.OK);
            Click(form, "syncSelectedDeviceToolStripMenuItem_Click");
            Assert.Equal(": Failed to Validate User", h.Dialogs.Last());

            // Row 6 is edited and saved, but the closed login stops the save.
            AnswerCalibration(new string[1][], 6, "UKAS-2026-0001");
            Answer<CDialogUserLogin>(f => f.Close());
            AnswerMessage(DialogResult.OK);
            Answer<CalibrationDialog>(f => f.Close());
            Click(form, "calibrateDeviceToolStripMenuItem_Click");
            Assert.Equal("Calibration: Failed to save calibration", h.Dialogs[h.Dialogs.Count - 2]);

            Assert.True(h.Answered);
            // Neither cancelled login let anything reach the server.
            Assert.Empty(h.Server.Changes);
        }
    }
}
