/*
 * Drives MainForm's download, SR2 and configuration menu handlers against tool programs kept
 * beside the test assembly, each of which leaves a "<tool>.received.txt" file with what it was
 * given. xUnit makes a new instance per test, so the constructor points the saved tool settings at
 * those programs, deletes old received files and makes a private temp folder for the data and
 * device files. Dispose puts every touched setting, the working folder and the environment
 * variable back. The EMS service fixture is shared by the whole class, so a test that edits its
 * sensors restores them in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Synergy.Management;
using Synergy.Management.Properties;
using Xunit;
using static Synergy.Tests.ProgramHarness;

namespace Synergy.Tests
{
    /// <summary>
    /// Download (merge), SR2 setup, SR2 network, WoodWatch and current clamp configuration through MainForm, with the
    /// tool stand-ins beside the tests (their paths set in the saved settings, restored afterwards).
    /// </summary>
    public class ExternalToolTests : IClassFixture<EmsServiceFixture>, IDisposable
    {
        /// <summary>
        /// These are the settings the tests overwrite. Field initializers run before the
        /// constructor body, so saved holds their values from before this test.
        /// </summary>
        private static readonly string[] PathSettings = { "MergeToolPath", "MergeDataPath", "SR2ToolPath", "SR2DataPath",
            "SR2NetworkToolPath", "WoodWatchToolPath", "CurrentClampToolPath" };
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        private readonly Dictionary<string, object> saved = PathSettings.ToDictionary(name => name, name => Settings.Default[name]);
        /// <summary>
        /// A new folder per test keeps tests from sharing data files, and Dispose deletes it with
        /// its contents.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ExternalToolTests" + Guid.NewGuid().ToString("N"))).FullName;
        private readonly string cwd = Environment.CurrentDirectory;
        private readonly ProgramHarness h;
        /// <summary>
        /// Set by Select, so every test that uses Run or Row calls Select first.
        /// </summary>
        private MainForm form;

        public ExternalToolTests(EmsServiceFixture service)
        {
            h = new ProgramHarness(service);
            // Each entry reads "Setting=tool". The setting gets the tool's .exe beside the tests,
            // and the tool's old received file is removed so assertions read only what this test's
            // run wrote.
            foreach (var tool in new[] { "MergeToolPath=hanlog32usb", "SR2ToolPath=SynergySR2", "SR2NetworkToolPath=SRNetworkConfig",
                "WoodWatchToolPath=aeConfig", "CurrentClampToolPath=ccConfig" }.Select(t => t.Split('=')))
            {
                Settings.Default[tool[0]] = Path.Combine(Bin, tool[1] + ".exe");
                File.Delete(Received(tool[1]));
            }
            Settings.Default["MergeDataPath"] = Touch("data.csv");
            Settings.Default["SR2DataPath"] = Touch("SR2.txt");
            // Names the JSON device file the download tool reads. Device and the download theory
            // write that file.
            Environment.SetEnvironmentVariable("MK8_DEVICE_FILE", Path.Combine(dir, "mk8device.json"));
        }

        public void Dispose()
        {
            h.Dispose();
            Environment.CurrentDirectory = cwd;
            Environment.SetEnvironmentVariable("MK8_DEVICE_FILE", null);
            foreach (var setting in saved)
            {
                Settings.Default[setting.Key] = setting.Value;
            }
            // Saving after the restore leaves the stored settings as they were before the test,
            // even if the program saved the test paths in the meantime.
            Settings.Default.Save();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void DownloadUploadsTheRecordsInBatchesWithProgressAndOneAuditEntry()
        {
            var start = new DateTime(2024, 3, 1);
            // Writes 1202 records ten minutes apart (minutes 0 to 12010), then one more at minute
            // 12020, 8 days 8 hours 20 minutes after the start. That last record's different
            // values must become the latest reading.
            Device("HW100011", Enumerable.Range(0, 1202).Select(i => Record(start.AddMinutes(10 * i), "20.5,45.1,null,null"))
                .Concat(new[] { Record(start.AddMinutes(12020), "18.2,41,null,null") }));
            var progress = new List<string>();
            // Answers are used in queue order: the login box first, then the progress dialog and
            // any message box after it.
            Select(1, "Laboratories", 101);
            AnswerLogin();
            AnswerWhileProgress(progress);

            Run("downloadSelectedSensorToolStripMenuItem_Click");

            // With batches of 500, 1203 records go up as 500, 500 and 203, and the first two
            // batches report these running totals.
            Assert.Contains("500 of 1203 records sent", progress);
            Assert.Contains("1000 of 1203 records sent", progress);
            Assert.Equal(1203, h.Server.Data.SensorDataRows.Count(r => (int)r["SensorID"] == 101));
            // One audit entry covers the whole download and gives the count and the first and last
            // record times.
            Assert.Equal("1203 records from 2024-03-01T00:00:00 to 2024-03-09T08:20:00",
                h.Server.Data.AuditEntries.Single(a => (int)a["SensorId"] == 101)["AdditionalInfo"]);
            Assert.Equal("18.2 °C  41.0 %RH", Row(101).Cells["LatestReadingColumn"].Value);
            Assert.DoesNotContain(h.Dialogs, d => d.StartsWith("Task Failed"));
        }

        [Theory]
        [InlineData("", "-18 (FileEmpty)")]
        [InlineData("{ \"Time\": \"2024-03-01T00:00:00\", \"Values\": [20.5, 45.1, null, null] }, { \"Time\": \"2024-03-01T00:10:00\", \"Values\": [20.5] }", "-4 (FileFormatInvalid)")]
        public void DownloadOfAnEmptyFileOrOfALineWithTooFewFieldsFailsWithoutUpload(string records, string code)
        {
            // The first case has no records. The second has a record with one value where the
            // first record has four.
            File.WriteAllText(Path.Combine(dir, "mk8device.json"), "{ \"SerialNumber\": \"HW100013\", \"LoggedRecords\": [" + records + "] }");
            Select(1, "Laboratories", 103);
            AnswerLogin();
            AnswerWhileProgress(new List<string>());

            Run("downloadSelectedSensorToolStripMenuItem_Click");

            // The failure box carries the tool's exit code and its name, and nothing reaches the
            // service for sensor 103.
            Assert.Contains(h.Dialogs, d => d == "Task Failed: The task failed with return code " + code + ".");
            Assert.DoesNotContain(h.Server.Data.SensorDataRows, r => (int)r["SensorID"] == 103);
            Assert.DoesNotContain(h.Server.Data.AuditEntries, a => (int)a["SensorId"] == 103);
        }

        [Fact]
        public void MissingDownloadToolAsksForItAndRunsTheChosenFile()
        {
            // With no saved path and the working folder set to a folder without the tool, the tool
            // is not found, so the handler asks for it.
            Settings.Default["MergeToolPath"] = "";
            Environment.CurrentDirectory = dir;
            Device("HW100012", new[] { Record(new DateTime(2024, 4, 1), "6.5,40,null,null") });
            Select(1, "Laboratories", 102);
            // Queued in the order the handler needs them: login, Yes to look for the program, the
            // file picked in the open dialog, a second login, then the progress dialog.
            AnswerLogin();
            h.Answer(DialogResult.Yes);
            h.Answer(DialogResult.OK, Path.Combine(Bin, "hanlog32usb.exe"));
            AnswerLogin();
            AnswerWhileProgress(new List<string>());

            Run("downloadSelectedSensorToolStripMenuItem_Click");

            Assert.Contains(h.Dialogs, d => d.StartsWith("Program Not Found: The program for EMS Sensor Download could not be found."));
            // The picked path is kept on the form, so the download then runs that file.
            Assert.Equal(Path.Combine(Bin, "hanlog32usb.exe"), Get<string>(form, "MergeExecutablePath"));
            Assert.Equal(1, h.Server.Data.SensorDataRows.Count(r => (int)r["SensorID"] == 102));
        }

        [Fact]
        public void SR2SetupWritesTheAddressesAndPassesTheSensorsArguments()
        {
            var sensor = h.Server.Data.Sensor(101);
            var name = sensor.Name;
            // This name has non-ASCII characters, and the expected Name= line below shows they are
            // dropped from the argument.
            sensor.Name = "Läb 1 Incubator °C";
            try
            {
                Select(1, "Laboratories", 101);
                Run("setUpSR2ToolStripMenuItem_Click");
            }
            finally
            {
                // Restored because the service data is shared by every test in this class.
                sensor.Name = name;
            }

            // The data file gets the sensor's two addresses. The tool's received file lists the
            // sensor's settings, then the same addresses.
            Assert.Equal(new[] { "0x0B11", "0x0B12" }, File.ReadAllLines(Path.Combine(dir, "SR2.txt")));
            Assert.Equal(new[] { "Name=Lb 1 Incubator C", "ID=11", "share=" + Path.Combine(dir, "SR2.txt"), "C0=1", "C1=0", "C2=9", "C3=9",
                "Lang=english", "LogInterval=15", "SerialNo=HW100011", "UTCError=0", "address 0x0B11", "address 0x0B12" },
                File.ReadAllLines(Received("SynergySR2")));
        }

        [Fact]
        public void SR2NetworkConfigurationRunsItsTool()
        {
            Select(1, "Laboratories", 101);
            Run("sR2NetworkConfigurationToolStripMenuItem_Click");
            // The received file exists, so the tool ran, and it holds nothing.
            Assert.Equal("", File.ReadAllText(Received("SRNetworkConfig")));
            Assert.DoesNotContain(h.Dialogs, d => d.StartsWith("Task Failed"));
        }

        [Fact]
        public void ATaskRaisesItsToolsOutputAndStopEndsItsProcess()
        {
            var lines = new List<string>();
            var codes = new List<TaskReturnCode>();
            // These tasks are built directly, without a form. /bin/sleep means this test needs a
            // Unix-like system.
            var tool = new SynergySimpleTask(null, Path.Combine(Bin, "SRNetworkConfig.exe")) { Arguments = "network" };
            var sleep = new SynergySimpleTask(null, "/bin/sleep") { Arguments = "60" };
            // The events can arrive off the test thread, so both lists are locked.
            tool.DataReceived += (s, e) => { lock (lines) lines.Add(e.Data); };
            tool.Complete += (s, e) => { lock (codes) codes.Add(e.ReturnCode); };
            sleep.Complete += (s, e) => { lock (codes) codes.Add(e.ReturnCode); };

            tool.Start();
            // Waits for the tool's Complete before starting sleep, so codes[1] can only come from
            // sleep.
            Assert.True(PumpUntil(() => codes.Count == 1, 30000));
            Assert.Contains("SRNetworkConfig: arguments 'network'", lines);

            sleep.Start();
            // Stop is called only once the process exists, so there is a running process for it to
            // end.
            Assert.True(PumpUntil(() => HasStarted(sleep)));
            sleep.Stop();
            Assert.True(PumpUntil(() => codes.Count == 2, 10000));
            // sleep would run for 60 seconds on its own. Ending it early gives a return code other
            // than OK.
            Assert.NotEqual(TaskReturnCode.OK, codes[1]);
        }

        /// <summary>
        /// Reads the task's private Process. Process.Id throws InvalidOperationException while no
        /// process is associated, which counts here as not started.
        /// </summary>
        private static bool HasStarted(SynergyTask task)
        {
            try
            {
                return Get<System.Diagnostics.Process>(task, "Process").Id > 0;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        [Theory]
        [InlineData(105, "woodWatchConfigurationToolStripMenuItem_Click", "aeConfig", "15")]
        [InlineData(105, "syncSelectedSensorToolStripMenuItem_Click", "aeConfig", "15")]
        [InlineData(104, "currentClampConfigurationToolStripMenuItem_Click", "ccConfig", "14")]
        [InlineData(104, "syncSelectedDeviceToolStripMenuItem_Click", "ccConfig", "14")]
        public void WoodWatchAndCurrentClampToolsGetTheTransmitterId(int sensorId, string handler, string tool, string txId)
        {
            // The transmitter id each tool receives is the sensor's PhysicalID: 15 for 105 (the
            // value the test below restores) and 14 for 104. The sync items start the same tools
            // as the configuration items.
            Select(4, "Facilities", sensorId);
            Run(handler);
            Assert.Equal(txId, File.ReadAllText(Received(tool)));
            Assert.DoesNotContain(h.Dialogs, d => d.StartsWith("Task Failed"));
        }

        [Fact]
        public void AToolsNonZeroExitShowsTheTaskFailedMessage()
        {
            var sensor = h.Server.Data.Sensor(105);
            // A PhysicalID of -1 is handed to aeConfig as its transmitter id.
            sensor.PhysicalID = -1;
            try
            {
                Select(4, "Facilities", 105);
                // Queues the OK for the failure box.
                h.Answer(DialogResult.OK);
                Run("woodWatchConfigurationToolStripMenuItem_Click");
            }
            finally
            {
                // Restores the PhysicalID the theory above expects for sensor 105.
                sensor.PhysicalID = 15;
            }

            Assert.Equal("-1", File.ReadAllText(Received("aeConfig")));
            // The exit code -1 arrives under Mono as 255 (8-bit exit codes), under .NET as -1.
            Assert.StartsWith("Task Failed: The task failed with return code ", h.Dialogs.Last());
        }

        private string Touch(string name)
        {
            var path = Path.Combine(dir, name);
            File.WriteAllText(path, "");
            return path;
        }

        private static string Received(string tool) => Path.Combine(Bin, tool + ".received.txt");

        /// <summary>
        /// The "s" format gives the sortable yyyy-MM-ddTHH:mm:ss time the audit text above also
        /// uses. Doubled braces are literal braces in string.Format.
        /// </summary>
        private static string Record(DateTime time, string values) =>
            string.Format("{{ \"Time\": \"{0:s}\", \"Values\": [{1}] }}", time, values);

        /// <summary>
        /// Overwrites the device file with one serial number and the given records joined as a JSON
        /// array.
        /// </summary>
        private void Device(string serial, IEnumerable<string> records) =>
            File.WriteAllText(Path.Combine(dir, "mk8device.json"),
                "{ \"SerialNumber\": \"" + serial + "\", \"LoggedRecords\": [" + string.Join(",", records) + "] }");

        /// <summary>Opens the program, shows the logical group and selects the sensor's row.</summary>
        private void Select(int groupId, string groupName, int sensorId)
        {
            form = h.Open();
            Click(form, "LogicalDisplay_Click");
            Call(form, "SelectSensors", groupId, groupName);
            var grid = Get<DataGridView>(form, "mainDataGrid");
            // Cleared first so only the chosen row is selected when the handler reads the
            // selection.
            grid.ClearSelection();
            Row(sensorId).Selected = true;
        }

        /// <summary>
        /// Single throws unless exactly one row shows that id, so a missing sensor fails the test
        /// here.
        /// </summary>
        private DataGridViewRow Row(int sensorId) =>
            Get<DataGridView>(form, "mainDataGrid").Rows.Cast<DataGridViewRow>().Single(r => (int)r.Cells["IDColumn"].Value == sensorId);

        /// <summary>Calls the handler and pumps until the task has ended and the window is enabled again.</summary>
        private void Run(string handler)
        {
            Call(form, handler, form, EventArgs.Empty);
            // The handler may start a task and return at once. The wait ends only when no task is
            // current and the form is enabled again.
            Assert.True(PumpUntil(() => form.Enabled && Get<object>(form, "CurrentTask") == null));
        }

        /// <summary>
        /// Types the password and closes the login form with OK. Returning true reports the form as
        /// answered.
        /// </summary>
        private void AnswerLogin() => h.Answer(f =>
        {
            Get<TextBox>(f, "passwordTextBox").Text = "admin";
            f.DialogResult = DialogResult.OK;
            return true;
        });

        /// <summary>Leaves the progress dialog to the task (recording its progress lines), then answers a message box.</summary>
        private void AnswerWhileProgress(List<string> progress) => h.Answer(f =>
        {
            if (f is TaskProgressDialog)
            {
                var label = Get<Label>(f, "taskProgressLabel");
                // The callback runs more than once for the same dialog. The Tag marks the label,
                // so the TextChanged handler is attached only once and no progress line is
                // recorded twice.
                if (label.Tag == null)
                {
                    label.Tag = progress;
                    label.TextChanged += (s, e) => progress.Add(label.Text);
                }
                // Returning false leaves the progress dialog open for the task, and this answer
                // still handles the message box that follows.
                return false;
            }
            f.DialogResult = DialogResult.OK;
            return true;
        });
    }
}
