using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using Synergy.Management;
using Synergy.Management.Model;
using Xunit;
using static Synergy.Tests.ProgramHarness;

namespace Synergy.Tests
{
    public class CalibrationXlsxTests : IClassFixture<EmsServiceFixture>, IDisposable
    {
        private readonly ProgramHarness h;
        /// <summary>
        /// A GUID-named file per test instance, so tests never read each other's workbooks. Dispose
        /// deletes it, and File.Delete does not throw when a test never created it.
        /// </summary>
        private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");

        public CalibrationXlsxTests(EmsServiceFixture service)
        {
            // A new harness per test on the shared service; Dispose releases it.
            h = new ProgramHarness(service);
            h.Open();
        }

        public void Dispose()
        {
            h.Dispose();
            File.Delete(path);
        }

        /// <summary>Data > Export in this display mode (0 Logical, 1 Physical), the named item ticked.</summary>
        private void Export(int mode, string item)
        {
            Call(h.Form, "SelectDisplayMode", mode);
            // The answer is set up before the menu click that shows the export form. It writes the
            // workbook directly instead of going through a save dialog.
            h.Answer(f =>
            {
                var items = Get<CheckedListBox>(f, "itemList");
                // FindIndex gives -1 for an item name that is not listed, and SetItemChecked then
                // throws, failing the test.
                items.SetItemChecked(items.Items.Cast<GroupItemViewModel>().ToList().FindIndex(g => g.Name == item), true);
                ((ExportCalibrationForm)f).ExportToXlsxFile(path, items.CheckedItems.Cast<GroupItemViewModel>().Select(g => g.ID));
                f.Close();
                return true;
            });
            Click(h.Form, "exportDataToolStripMenuItem_Click");
        }

        /// <summary>Data > Import of the file; a progress dialog is left to close itself.</summary>
        private void Import()
        {
            h.Answer(f =>
            {
                // Only the open-file dialog's window has a FileDialog in its owner field; any
                // other form is accepted only if it is the progress dialog.
                var dialog = Get<FileDialog>(f, "owner");
                if (dialog == null)
                {
                    return f is TaskProgressDialog;
                }
                if (StopThumbnails(dialog))
                {
                    return false;
                }
                // Types the path into the dialog's file name box and presses its Open button, as a
                // user would.
                Get<ComboBox>(dialog, "fileNameComboBox").Text = path;
                Get<Button>(dialog, "openSaveButton").PerformClick();
                return false;
            });
            Click(h.Form, "importDataToolStripMenuItem_Click");
        }

        /// <summary>The sheet's row of a sensor channel (the sensor ID stands on its first row only).</summary>
        private static int Row(ExcelWorksheet ws, int sensorId, int channel)
        {
            // The ID is carried down from the last row that had one. For example, with 101 on row
            // 2 (channel 0) and a blank on row 3 (channel 1), Row(ws, 101, 1) gives 3. Column 7
            // holds the channel, and 0 means no such row.
            int id = 0;
            for (int row = 2; row <= ws.Dimension.End.Row; row++)
            {
                id = ws.Cells[row, 1].Value != null ? Convert.ToInt32(ws.Cells[row, 1].Value) : id;
                if (id == sensorId && Convert.ToInt32(ws.Cells[row, 7].Value) == channel)
                {
                    return row;
                }
            }
            return 0;
        }

        [Theory]
        [InlineData(0, "Calibration Due", new[] { 102, 103, 109, 110 })]
        [InlineData(1, "Laboratory", new[] { 101, 102, 110 })]
        public void ExportWritesTheTickedItemsSensorsInTheImportLayout(int mode, string item, int[] sensorIds)
        {
            Export(mode, item);

            using (var package = new ExcelPackage(new FileInfo(path)))
            {
                var ws = package.Workbook.Worksheets.Single(w => w.Name.StartsWith("Calibration"));
                // Column 1 lists the ticked item's sensors in this order, each on its sensor's
                // first row only.
                Assert.Equal(sensorIds, Enumerable.Range(2, ws.Dimension.End.Row - 1).Where(r => ws.Cells[r, 1].Value != null).Select(r => Convert.ToInt32(ws.Cells[r, 1].Value)));
                var values = sensorIds.SelectMany(id => h.Server.Data.Sensor(id).CalibrationData).ToList();
                // One sheet row per distinct sensor and channel, so a channel's descriptions share
                // a row.
                Assert.Equal(values.Select(v => new { v.SensorId, v.ChannelNumber }).Distinct().Count(), ws.Dimension.End.Row - 1);
                foreach (var value in values)
                {
                    int row = Row(ws, value.SensorId, value.ChannelNumber);
                    // The sensor's name (column 3) and first channel type (column 5) stand on the
                    // row of its first calibration channel.
                    int first = Row(ws, value.SensorId, h.Server.Data.Sensor(value.SensorId).CalibrationData[0].ChannelNumber);
                    // Value columns start at 8, and each is found by its header matching the
                    // calibration description.
                    int column = Enumerable.Range(8, ws.Dimension.End.Column - 7).Single(c => (string)ws.Cells[1, c].Value == value.CalibrationDescription);
                    Assert.Equal(value.SensorName, ws.Cells[first, 3].Value);
                    Assert.Equal((int)h.Server.Data.Sensor(value.SensorId).ChannelTypes[0], Convert.ToInt32(ws.Cells[first, 5].Value));
                    Assert.Equal(value.SensorProperties, ws.Cells[row, 6].Value);
                    // Numeric values are compared as floats; a value without a number is compared
                    // by its alternative text as the cell holds it.
                    Assert.Equal(value.Value.HasValue ? (object)value.Value : value.AlternativeValue,
                        value.Value.HasValue ? (object)Convert.ToSingle(ws.Cells[row, column].Value) : ws.Cells[row, column].Value);
                }
            }
        }

        [Fact]
        public void ImportSendsTheChangedValuesOnlyWithOneAuditRecordPerSensor()
        {
            Export(0, "Laboratories");
            using (var package = new ExcelPackage(new FileInfo(path)))
            {
                var ws = package.Workbook.Worksheets["Calibration"];
                // Two descriptions of sensor 101 channel 1 and one of sensor 103 channel 2 are
                // edited; every other cell keeps its exported value.
                ws.Cells[Row(ws, 101, 1), 11].Value = 76.1;
                ws.Cells[Row(ws, 101, 1), 12].Value = "UKAS-2026-0042";
                ws.Cells[Row(ws, 103, 2), 8].Value = -0.25;
                package.Save();
            }

            Import();

            // Only the three edited cells are sent, in sheet order; unchanged values produce no
            // update.
            Assert.Equal(new[]
            {
                "UpdateCalibrationData sensor 101 channel 1 Reference High: 76.1",
                "UpdateCalibrationData sensor 101 channel 1 Certificate: UKAS-2026-0042",
                "UpdateCalibrationData sensor 103 channel 2 Offset: -0.25"
            }, h.Server.Changes.Where(c => c.StartsWith("UpdateCalibrationData")));
            Assert.Equal("UKAS-2026-0042", h.Server.Data.Sensor(101).CalibrationData.Single(c => c.CalibrationDescriptionId == 5).AlternativeValue);
            // One audit entry per sensor, listing each change as CH<channel> - <description
            // id>:<value>|. Here columns 11, 12 and 8 give ids 4, 5 and 1.
            Assert.Equal(new[] { "CH1 - 4:76.1|CH1 - 5:UKAS-2026-0042|", "CH2 - 1:-0.25|" },
                h.Server.Data.AuditEntries.Select(a => (string)a["AdditionalInfo"]));
            // AdditionalInfoOrig holds the values from before the import, in the same layout.
            Assert.Equal("CH1 - 4:75.3|CH1 - 5:UKAS-2025-0117|", (string)h.Server.Data.AuditEntries[0]["AdditionalInfoOrig"]);
            Assert.Equal("Calibration sensor properties updated, Sensor Name: Lab 1 Incubator", (string)h.Server.Data.AuditEntries[0]["ActivityName"]);
        }

        /// <summary>The stand-in's handlers by method name, for a test to swap one and put it back.</summary>
        private static Dictionary<string, Func<JObject, HttpListenerRequest, object>> Methods(EmsService.EmsServer server) =>
            Get<Dictionary<string, Func<JObject, HttpListenerRequest, object>>>(server, "methods");

        [Fact]
        public void ImportOfAWorkbookWithoutACalibrationSheetSaysSoAndSendsNothing()
        {
            using (var package = new ExcelPackage(new FileInfo(path)))
            {
                package.Workbook.Worksheets.Add("Sheet1").Cells[1, 1].Value = "ID";
                package.Save();
            }
            int changes = h.Server.Changes.Count;
            // The first answer fills in the open-file dialog; the second closes the error message.
            h.Answer(DialogResult.OK, path);
            h.Answer(DialogResult.OK);

            Click(h.Form, "importDataToolStripMenuItem_Click");

            Assert.Equal("Open Calibration Data: The file is not a valid data file or is damaged.", h.Dialogs.Last());
            // The change count is taken before the import, so earlier tests on the shared service
            // do not affect the check.
            Assert.Equal(changes, h.Server.Changes.Count);
        }

        [Fact]
        public void ImportThatCannotReachTheServiceClosesItsProgressAndShowsTheConnectionError()
        {
            Export(0, "Laboratories");
            using (var package = new ExcelPackage(new FileInfo(path)))
            {
                var ws = package.Workbook.Worksheets["Calibration"];
                ws.Cells[Row(ws, 101, 1), 11].Value = 77.7;
                package.Save();
            }
            var methods = Methods(h.Server);
            var update = methods["UpdateCalibrationData"];
            // Every update call now throws, so the import fails while sending.
            methods["UpdateCalibrationData"] = (a, r) => throw new KeyNotFoundException("no such service");
            h.Answer(DialogResult.OK, path);
            // Accepts only a form carrying message text, that is, the error box, and closes it
            // with OK.
            h.Answer(f => Get<string>(f, "msgbox_text") != null && (f.DialogResult = DialogResult.OK) == DialogResult.OK);
            try
            {
                Click(h.Form, "importDataToolStripMenuItem_Click");
                // Messages are pumped until the handler has answered, because the error shows up
                // after the click.
                Assert.True(PumpUntil(() => h.Answered));
            }
            finally
            {
                // Restored even on failure, so later tests on the shared service send updates
                // normally.
                methods["UpdateCalibrationData"] = update;
            }

            Assert.StartsWith("Connection Error: ", h.Dialogs.Last());
        }

        /// <summary>
        /// SynergyImportTask.Update of two chunks of one value each and one audit chunk, with a
        /// service of its own refusing the first chunk once and the message box answered with answer.
        /// </summary>
        private List<TaskReturnCode> UpdateWithTheFirstChunkRefused(EmsService.EmsServer server, DialogResult answer)
        {
            var methods = Methods(server);
            var update = methods["UpdateCalibrationData"];
            int refusals = 1;
            // refusals-- > 0 is true only for the first call (1 > 0, then 0 > 0), so just the
            // first chunk is refused and every later call goes to the original handler.
            methods["UpdateCalibrationData"] = (a, r) => refusals-- > 0 ? false : update(a, r);
            // Two chunks of one value each, for descriptions 1 and 2.
            var chunks = new[] { 1, 2 }.Select(id => new List<SensorChannelCalibrationData>
            {
                new SensorChannelCalibrationData { SensorId = 101, ChannelNumber = 0, CalibrationDescriptionId = id, Value = 0.5f }
            }).ToList();
            var audit = new List<List<CalibrationChangeAudit>> { new List<CalibrationChangeAudit> { new CalibrationChangeAudit { ActivityName = "Import" } } };
            var task = new SynergyImportTask(h.Form.Credentials, server.RestUrl, chunks, audit, null);
            var codes = new List<TaskReturnCode>();
            // Collects each Complete event's return code, so a test can check how many times the
            // task completed.
            task.Complete += (s, e) => codes.Add(e.ReturnCode);
            // The answer for the message box shown when the chunk is refused.
            h.Answer(answer);
            try
            {
                task.Update();
            }
            finally
            {
                methods["UpdateCalibrationData"] = update;
            }
            Assert.True(h.Answered);
            return codes;
        }

        [Fact]
        public void ARefusedChunkIsSentAgainOnRetryAndCompletesOnceButOnCancelNoAuditIsSent()
        {
            // A service of its own, so the audit count starts from fresh data instead of the
            // shared service's.
            using (var service = new EmsServiceFixture())
            {
                // Retry resends the refused chunk, completes exactly once with OK and sends one
                // audit.
                Assert.Equal(TaskReturnCode.OK, UpdateWithTheFirstChunkRefused(service.Server, DialogResult.Retry).Single());
                Assert.Single(service.Server.Data.AuditEntries);

                UpdateWithTheFirstChunkRefused(service.Server, DialogResult.Cancel);
                // After Cancel the audit count is still one, so the cancelled update added no
                // audit entry.
                Assert.Single(service.Server.Data.AuditEntries);
            }
        }

        [Fact]
        public void ImportOfAFileMatchingTheServiceSendsNothingAndShowsNoProgress()
        {
            // Importing the file just exported means every cell already matches the service.
            Export(1, "Laboratory");
            int changes = h.Server.Changes.Count, audits = h.Server.Data.AuditEntries.Count;

            Import();

            Assert.DoesNotContain("Task Progress", h.Dialogs);
            Assert.Equal(changes, h.Server.Changes.Count);
            Assert.Equal(audits, h.Server.Data.AuditEntries.Count);
        }
    }
}
