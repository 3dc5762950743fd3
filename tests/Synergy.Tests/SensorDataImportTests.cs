/*
 * Checks importing logged sensor data from RL8 files. Each test writes a file with Rl8, then
 * Import opens MainForm through ProgramHarness, selects one sensor's row in a group and clicks an
 * import menu item, while queued answers give the file dialog the file and reply to the message
 * boxes. The test holds the monitor of the server's Data object from before the click until a
 * progress dialog has been seen, and releases it from the answer callback on the same thread.
 * Results are read from the rows the server gained since the constructor counted them, and from
 * its Changes log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Synergy.Management;
using Xunit;
using static Synergy.Tests.ProgramHarness;

namespace Synergy.Tests
{
    /// <summary>Tools > Import sensor data (and the grid's context menu) with RL8 files made here.</summary>
    public class SensorDataImportTests : IClassFixture<EmsServiceFixture>, IDisposable
    {
        /// <summary>
        /// Sample i is stamped Start plus 10·i minutes, and the assertions rebuild capture times
        /// from the same sum.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 3, 1, 8, 0, 0);
        private readonly ProgramHarness h;
        /// <summary>
        /// Path.GetTempFileName creates an empty file here; Rl8 overwrites it and Dispose deletes
        /// it.
        /// </summary>
        private readonly string file = Path.GetTempFileName();
        /// <summary>
        /// The class fixture's server outlives each test, so Rows skips the rows that earlier tests
        /// inserted.
        /// </summary>
        private readonly int rowsBefore;
        /// <summary>
        /// Becomes true once a TaskProgressDialog is visible and then stays true, so the monitor is
        /// released only after that point.
        /// </summary>
        private bool progressShown;

        /// <summary>
        /// These settings are written again for each test because the fixture's data is shared:
        /// import is enabled only when the server is not compliant, and sensors 103 and 108 get the
        /// serials the test files carry.
        /// </summary>
        public SensorDataImportTests(EmsServiceFixture service)
        {
            h = new ProgramHarness(service);
            h.Server.Data.IsCompliant = false;
            h.Server.Data.Sensor(103).Serial = "100013";
            h.Server.Data.Sensor(108).Serial = "600016";
            rowsBefore = h.Server.Data.SensorDataRows.Count;
        }

        public void Dispose()
        {
            // Closes the forms before the file is removed.
            h.Dispose();
            File.Delete(file);
        }

        /// <summary>An RL8 file: header (PID, serial, type), then per sample one 14-byte record per channel sharing its time.</summary>
        private string Rl8(int pid, string serial, int type, int samples, int headerLength = 896)
        {
            // The buffer is always 896 bytes, and a smaller headerLength writes only its prefix,
            // which gives a truncated header. PID is a 16-bit value at offset 64, the serial's
            // length byte is at 66 with its ASCII text from 67, and the type is a 16-bit value at
            // 102.
            var header = new byte[896];
            BitConverter.GetBytes((short)pid).CopyTo(header, 64);
            header[66] = (byte)serial.Length;
            Encoding.ASCII.GetBytes(serial).CopyTo(header, 67);
            BitConverter.GetBytes((short)type).CopyTo(header, 102);
            using (var w = new BinaryWriter(File.Create(file)))
            {
                w.Write(header, 0, headerLength);
                // Each record is 1 + 4 + 8 + 1 = 14 bytes and there are four per sample, so 600
                // samples add 600 × 4 × 14 = 33600 bytes after the header.
                for (int i = 0; i < samples; i++)
                {
                    for (int channel = 0; channel < 4; channel++)
                    {
                        w.Write((byte)channel);
                        // The assertions expect 10·channel + i + 0.25 at three decimals, so the
                        // extra 0.004 shows that the import keeps two decimals: channel 1 of
                        // sample 5 is written as 15.254 and read back as 15.25.
                        w.Write(10 * channel + i + 0.254f);
                        // All four channels of a sample share this OLE Automation time, and the
                        // import merges them into one row.
                        w.Write(Start.AddMinutes(10 * i).ToOADate());
                        w.Write((byte)0);
                    }
                }
            }
            return file;
        }

        /// <summary>
        /// Relies on the server appending rows in arrival order.
        /// </summary>
        private List<JObject> Rows(int sensorId) => h.Server.Data.SensorDataRows.Skip(rowsBefore).Where(r => (int)r["SensorID"] == sensorId).ToList();

        /// <summary>
        /// Opens the program, shows the sensor's group, selects its row and clicks the menu item; the file dialog
        /// gets the file, and the message boxes FileImport shows from its worker thread get answers in turn.
        /// Returns their texts once the progress dialog has closed. The service waits until the progress dialog is seen.
        /// </summary>
        private List<string> Import(int sensorId, int groupId, string menuItem, params DialogResult[] answers)
        {
            var form = h.Open();
            Call(form, "SelectDisplayMode", 0);
            Call(form, "SelectSensors", groupId, "group");
            // Selects exactly the given sensor and clears the selection of every other row.
            foreach (DataGridViewRow row in Get<DataGridView>(form, "mainDataGrid").Rows)
            {
                row.Selected = (int)row.Cells["IDColumn"].Value == sensorId;
            }
            var texts = new List<string>();
            var queue = new Queue<DialogResult>(answers);
            // First answer: the file dialog gets the temporary file and OK.
            h.Answer(DialogResult.OK, file);
            // This answer always returns false, so it stays at the head of the queue and sees
            // every modal dialog for the rest of the import; Dispose clears it.
            h.Answer(f =>
            {
                progressShown |= Application.OpenForms.OfType<TaskProgressDialog>().Any(d => d.Visible);
                // Monitor.Exit must run on the thread that entered. The timer tick runs on the
                // test's thread, and the IsEntered check makes the release happen only once.
                if (progressShown && Monitor.IsEntered(h.Server.Data))
                {
                    Monitor.Exit(h.Server.Data);
                }
                // Tag marks a box that has already been answered, so later ticks skip it while its
                // close is still pending.
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(o => o.GetType().Name == "MessageBoxForm" && o.Visible && o.Tag == null);
                if (box != null)
                {
                    box.Tag = texts;
                    texts.Add(Get<string>(box, "msgbox_text"));
                    // Boxes beyond the given answers are cancelled.
                    var result = queue.Count > 0 ? queue.Dequeue() : DialogResult.Cancel;
                    // Posted to the box's own thread, because these boxes come from FileImport's
                    // worker thread.
                    box.BeginInvoke(new Action(() => box.DialogResult = result));
                }
                return false;
            });
            var item = Get<ToolStripMenuItem>(form, menuItem);
            Assert.True(item.Enabled);
            // Taken before the click, so the server's work waits until the answer callback has
            // seen the progress dialog and released the monitor.
            Monitor.Enter(h.Server.Data);
            try
            {
                // Returns only after the import has finished; the assertion below checks that no
                // progress dialog is left open.
                item.PerformClick();
            }
            finally
            {
                // Releases the monitor if the progress dialog never appeared or the click threw,
                // so later tests on the shared Data are not blocked.
                if (Monitor.IsEntered(h.Server.Data))
                {
                    Monitor.Exit(h.Server.Data);
                }
            }
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is TaskProgressDialog);
            return texts;
        }

        [Fact]
        public void ImportIsOfferedOnlyWhenTheServiceIsNotCompliant()
        {
            // Set before opening, so the program starts against a compliant server and both menu
            // entries stay disabled.
            h.Server.Data.IsCompliant = true;
            var form = h.Open();
            Assert.False(Get<ToolStripMenuItem>(form, "importSensorDataToolStripMenuItem").Enabled);
            Assert.False(Get<ToolStripMenuItem>(form, "importSensorDataGridMenuItem").Enabled);
        }

        [Fact]
        public void GoodFileOfAFourChannelSensorIsMergedPerTimestampAndSentInBatches()
        {
            // The 600 samples reach the server as one 500-row insert and one 100-row insert.
            Rl8(13, "100013", 5, 600);
            Assert.Empty(Import(103, 1, "importSensorDataToolStripMenuItem"));
            Assert.True(progressShown);
            var rows = Rows(103);
            Assert.Equal(600, rows.Count);
            Assert.Contains(h.Server.Changes, c => c.StartsWith("InsertSensorData sensor 103: 500 rows"));
            Assert.Contains(h.Server.Changes, c => c.StartsWith("InsertSensorData sensor 103: 100 rows"));
            // Checks the first, a middle and the last sample: for i = 321 the row is stamped Start
            // + 3210 minutes, and channel 2 reads 20 + 321 + 0.25 = 341.25.
            foreach (int i in new[] { 0, 321, 599 })
            {
                Assert.Equal(Start.AddMinutes(10 * i), (DateTime)rows[i]["CaptureTime"]);
                for (int channel = 0; channel < 4; channel++)
                {
                    Assert.Equal(10 * channel + i + 0.25, (double)rows[i]["Channel" + channel], 3);
                }
            }
        }

        [Fact]
        public void APartialRecordAtTheEndIsLeftOut()
        {
            // Five extra bytes are less than one 14-byte record, so they are dropped without a
            // message and the ten whole samples arrive.
            Rl8(13, "100013", 5, 10);
            using (var stream = File.Open(file, FileMode.Append))
            {
                stream.Write(new byte[5], 0, 5);
            }
            Assert.Empty(Import(103, 1, "importSensorDataGridMenuItem"));
            Assert.Equal(10, Rows(103).Count);
        }

        [Theory]
        [InlineData(500, "100013")]
        [InlineData(896, "10A013")]
        public void ShortFileOrBadSerialIsCorruptAndSendsNothing(int headerLength, string serial)
        {
            // A 500-byte header is shorter than 896 bytes, and a serial with a letter fails the
            // check; either way one message box appears and no rows are sent.
            Rl8(13, serial, 5, 0, headerLength);
            Assert.Equal(new[] { "The file is not a valid data file or is damaged." }, Import(103, 1, "importSensorDataGridMenuItem"));
            Assert.Empty(Rows(103));
        }

        [Fact]
        public void TypeNotMatchingTheSensorIsRefused()
        {
            // The file has type 1 and sensor 103 has type 5: the message names both and nothing is
            // sent.
            Rl8(13, "100013", 1, 10);
            Assert.Equal(new[] { "The sensor type in the file (1) does not match the selected sensor's type (5)." },
                Import(103, 1, "importSensorDataGridMenuItem"));
            Assert.Empty(Rows(103));
        }

        [Theory]
        [InlineData(13, "100099", "The serial number in the file (100099)", DialogResult.Cancel, 0)]
        [InlineData(13, "100099", "The serial number in the file (100099)", DialogResult.OK, 10)]
        [InlineData(99, "100013", "The transmitter ID in the file (99)", DialogResult.Cancel, 0)]
        [InlineData(99, "100013", "The transmitter ID in the file (99)", DialogResult.OK, 10)]
        public void OtherSerialOrPidAsksAndSendsOnlyOnOk(int pid, string serial, string question, DialogResult answer, int sent)
        {
            // Single shows that exactly one question is asked; OK sends all ten samples, and
            // Cancel sends none.
            Rl8(pid, serial, 5, 10);
            Assert.StartsWith(question, Import(103, 1, "importSensorDataGridMenuItem", answer).Single());
            Assert.Equal(sent, Rows(103).Count);
        }

        [Fact]
        public void ControlSensorSkipsChannels2And3()
        {
            // Sensor 108's file still holds four channels, yet its rows keep Channel2 and Channel3
            // null; channel 1 of sample 5 is 10 + 5 + 0.25 = 15.25.
            Rl8(16, "600016", 46, 20);
            Assert.Empty(Import(108, 4, "importSensorDataToolStripMenuItem"));
            var rows = Rows(108);
            Assert.Equal(20, rows.Count);
            Assert.All(rows, r => Assert.True(r["Channel2"].Type == JTokenType.Null && r["Channel3"].Type == JTokenType.Null));
            Assert.Equal(15.25, (double)rows[5]["Channel1"], 3);
        }
    }
}
