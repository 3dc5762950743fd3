/*
 * Opens MainForm through ProgramHarness and drives its tree views, grid, history, refresh,
 * calibration, printing, properties, help and exit handlers, reading results back from private
 * controls. Each test builds its own EmsServiceFixture, so tests change sensors and sites freely
 * and Dispose discards the whole service. The constructor saves grid 1, "Laboratory", in display
 * mode 1 as the last shown grid, which Open shows first. Tests that need another grid or mode
 * change these settings before Open. Dialogs are answered from a queue filled before the action
 * that shows them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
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
    /// Connection, the logical and physical views, history, refresh, calibration mode, printing, sensor
    /// properties, help and exit through MainForm, each against fresh stand-in data.
    /// </summary>
    public class MainWindowTests : IDisposable
    {
        private readonly EmsServiceFixture service = new EmsServiceFixture();
        private readonly ProgramHarness h;

        public MainWindowTests()
        {
            h = new ProgramHarness(service);
            Settings.Default.SelectedID = 1;
            Settings.Default.SelectedName = "Laboratory";
            Settings.Default.SelectedDisplayMode = 1;
        }

        public void Dispose()
        {
            h.Dispose();
            service.Dispose();
        }

        private DataGridView Grid => Get<DataGridView>(h.Form, "mainDataGrid");

        private int[] ShownIds => Grid.Rows.Cast<DataGridViewRow>().Select(r => (int)r.Cells["IDColumn"].Value).ToArray();

        /// <summary>
        /// Searches every level of the tree. First throws when no node has that text, so each call
        /// is also an assertion.
        /// </summary>
        private TreeNode Node(string text) => All(Get<TreeView>(h.Form, "gridTreeView").Nodes).First(n => n.Text == text);

        private static System.Collections.Generic.IEnumerable<TreeNode> All(TreeNodeCollection nodes) =>
            nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));

        /// <summary>
        /// Calls the click handler directly with a single left click on the node.
        /// </summary>
        private void ClickNode(string text) =>
            Call(h.Form, "TreeView_NodeMouseClick", null, new TreeNodeMouseClickEventArgs(Node(text), MouseButtons.Left, 1, 0, 0));

        /// <summary>
        /// Selects exactly the listed ids and deselects every other row.
        /// </summary>
        private void SelectRows(params int[] ids)
        {
            foreach (DataGridViewRow row in Grid.Rows)
            {
                row.Selected = ids.Contains((int)row.Cells["IDColumn"].Value);
            }
        }

        [Fact]
        public void ConnectWithGoodUrlOpensTheSavedGridAndSavesUrlAndUser()
        {
            var form = h.Open("engineer", "Calib#2024");
            Assert.True(form.Visible);
            // Only the connection dialog was shown.
            Assert.Single(h.Dialogs);
            Assert.Equal(service.Server.RestUrl, Settings.Default.RestUrl);
            Assert.Equal("engineer", Settings.Default.DBUser);
            Assert.Equal(new[] { 101, 102, 110 }, ShownIds);
            Assert.Equal("Grid: Laboratory", Get<Label>(form, "gridLabel").Text.Trim());
        }

        [Fact]
        public void WrongUrlShowsTheErrorAndAsksAgain()
        {
            // The loopback address with port 1 gives a failed connection. The queued OK closes the
            // error box, and Open answers the second connection dialog with the good URL, which
            // makes three dialogs.
            h.AnswerConnect("admin", "admin", "http://127.0.0.1:1/");
            h.Answer(DialogResult.OK);
            h.Open();
            Assert.Equal(3, h.Dialogs.Count);
            Assert.StartsWith("Connection Error: Could not connect", h.Dialogs[1]);
            // The bad URL was never saved.
            Assert.Equal(service.Server.RestUrl, Settings.Default.RestUrl);
        }

        [Fact]
        public void WrongUrlThenCancelExitsWithoutOpeningAGrid()
        {
            h.AnswerConnect("admin", "admin", "http://127.0.0.1:1/");
            h.Answer(DialogResult.OK);
            // Cancel on the second connection dialog closes the form, and Model stays null because
            // no connection was made.
            h.Answer(DialogResult.Cancel);
            var form = new MainForm();
            form.Show();
            Assert.True(PumpUntil(() => form.IsDisposed || !form.Visible));
            Assert.Null(Get<object>(form, "Model"));
        }

        [Fact]
        public void LogicalTreeListsGroupsAndAGroupFillsTheGridWithoutHighGutterAndDigitalSensors()
        {
            h.Open();
            Click(h.Form, "LogicalDisplay_Click");
            Assert.Equal(new[] { "Laboratories", "Calibration Due", "Cold Chain", "Facilities" },
                Get<TreeView>(h.Form, "gridTreeView").Nodes.Cast<TreeNode>().Select(n => n.Text));
            ClickNode("Facilities");
            // 106 is a GutterWatch (300) at PhysicalID 300; 107 a 16-channel digital (301) at 120.
            Assert.Equal(new[] { 104, 105, 107, 108 }, ShownIds);
            Assert.Equal("Group: Facilities", Get<Label>(h.Form, "gridLabel").Text.Trim());
        }

        [Theory]
        [InlineData(301, 255, true)]
        [InlineData(301, 256, false)]
        [InlineData(300, 256, false)]
        [InlineData(46, 256, true)]
        public void OnlyGutterAndDigitalSensorsAbove255AreLeftOut(int type, int physicalId, bool shown)
        {
            var sensor = service.Server.Data.Sensor(107);
            sensor.TypeID = type;
            sensor.PhysicalID = physicalId;
            Settings.Default.SelectedID = 3;
            h.Open();
            Assert.Equal(shown, ShownIds.Contains(107));
        }

        [Fact]
        public void PhysicalTreeHoldsGridsUnderLeafSitesAndAGridFillsTheGrid()
        {
            // Mode 0 opens in the physical view.
            Settings.Default.SelectedDisplayMode = 0;
            h.Open();
            Click(h.Form, "PhysicalDisplay_Click");
            var ground = Node("Ground Floor");
            Assert.Equal(new[] { "Laboratory", "Stores" }, ground.Nodes.Cast<TreeNode>().Select(n => n.Text));
            // Grid nodes carry a Tag and site nodes none, so the assertion below shows Building A,
            // which is not a leaf site, holds no grids.
            Assert.Equal("G2", ground.Nodes[1].Tag);
            Assert.Empty(Node("Building A").Nodes.Cast<TreeNode>().Where(n => n.Tag != null));
            ClickNode("Stores");
            Assert.Equal(new[] { 103 }, ShownIds);
            // The status cell holds an image, which is compared with Resources.Red by size.
            Assert.Equal(Resources.Red.Size, ((Image)Grid.Rows[0].Cells["StatusColumn"].Value).Size);
            ClickNode("Plant Room");
            Assert.Equal(new[] { 104, 105 }, ShownIds);
        }

        [Fact]
        public void BackForwardAndTheBackDropDownMoveBetweenShownGrids()
        {
            h.Open();
            // Leaves a history of Laboratory, Stores and Gallery.
            Call(h.Form, "SelectSensors", 2, "Stores");
            Call(h.Form, "SelectSensors", 3, "Gallery");
            Click(h.Form, "backButton_Click");
            Assert.Equal(new[] { 103 }, ShownIds);
            Assert.True(Get<ToolStripButton>(h.Form, "forwardButton").Enabled);
            // Moving forward reaches Gallery, the last entry, so there is no next grid.
            Click(h.Form, "nextGridToolStripMenuItem_Click");
            Assert.Equal(new[] { 107, 108, 109 }, ShownIds);
            Assert.False(Get<ToolStripMenuItem>(h.Form, "nextGridToolStripMenuItem").Enabled);
            // The drop-down lists the grids picked after opening and checks the current one.
            // Clicking an item jumps straight to that grid.
            var items = Get<ToolStripSplitButton>(h.Form, "backButton").DropDownItems.Cast<ToolStripMenuItem>().ToList();
            Assert.Equal(new[] { "Stores", "Gallery" }, items.Select(i => i.Text));
            Assert.True(items[1].Checked);
            items[0].PerformClick();
            Assert.Equal(new[] { 103 }, ShownIds);
        }

        [Fact]
        public void RefreshReloadsTreeGridAndTheTimerReloadsReadings()
        {
            h.Open();
            service.Server.Data.Sensor(101).Name = "Renamed";
            // Exactly one of the two names is renamed. Node throws if the tree refresh did not
            // bring the new name, so NotNull below cannot fail by itself.
            service.Server.Data.Sites.First(s => s.Name == "Stores" || s.Name == "Building B").Name = "Building C";
            Click(h.Form, "gridRefreshButton_Click");
            Assert.Equal("Renamed", Grid.Rows[0].Cells["NameColumn"].Value);
            Click(h.Form, "treeViewRefreshButton_Click");
            Assert.NotNull(Node("Building C"));
            service.Server.Data.Sensor(110).LatestReadings = "99.9 Pa";
            Click(h.Form, "refreshAllToolStripMenuItem_Click");
            Assert.Equal("99.9 Pa", Grid.Rows[2].Cells["LatestReadingColumn"].Value);
            service.Server.Data.Sensor(101).LatestReadings = "30.0 °C";
            // The timer tick reloads in the background, so the test pumps until the new reading
            // appears.
            Click(h.Form, "refreshTimer_Tick");
            Assert.True(PumpUntil(() => "30.0 °C".Equals(Grid.Rows[0].Cells["LatestReadingColumn"].Value)));
            // A fetch that fails (110 is gone from the service) ends that refresh only: the
            // timer's callback takes the failed call without throwing (on its pool thread, a throw
            // ends the program).
            service.Server.Data.Sensors.Remove(service.Server.Data.Sensor(110));
            // Runs UpdateRowValues the way the timer does, on a pool thread, for row 2 (sensor
            // 110). The delegate is passed as the async state that RefreshDataComplete receives
            // with the result.
            var update = (Action<Dictionary<int, int>>)Delegate.CreateDelegate(typeof(Action<Dictionary<int, int>>), h.Form, "UpdateRowValues");
            var result = update.BeginInvoke(new Dictionary<int, int> { [2] = 110 }, null, update);
            Assert.True(PumpUntil(() => result.IsCompleted));
            Call(h.Form, "RefreshDataComplete", result);
            // After the failed fetch the timer is running again at 30000.
            Assert.Equal(30000, Get<Timer>(h.Form, "refreshTimer").Interval);
            Assert.True(Get<Timer>(h.Form, "refreshTimer").Enabled);
        }

        [Fact]
        public void CalibrationModeFollowsTheMajorityAndShowsRawReadingsInPurple()
        {
            h.Open();
            // 102 is in calibration mode: 1 of 2 is a tie, which counts as off, so both go on.
            SelectRows(101, 102);
            Click(h.Form, "calibrationModeButton_Click");
            Assert.True(service.Server.Data.Sensor(101).InCalibrationMode && service.Server.Data.Sensor(102).InCalibrationMode);
            var cell = Grid.Rows[0].Cells["LatestReadingColumn"];
            Assert.Equal(service.Server.Data.Sensor(101).LatestRawReadings, cell.Value);
            Assert.Equal(Color.FromArgb(221, 123, 255), cell.Style.BackColor);
            // 2 of 3 on is a majority, so all three go off.
            SelectRows(101, 102, 110);
            // Two of these three are on, so the button shows checked before the click below turns
            // them off.
            Assert.True(Get<ToolStripButton>(h.Form, "calibrationModeButton").Checked);
            Click(h.Form, "calibrationModeToolStripMenuItem_Click");
            Assert.False(service.Server.Data.Sensors.Any(s => s.InCalibrationMode && s.GridID == 1));
            Assert.Equal(service.Server.Data.Sensor(101).LatestReadings, cell.Value);
            Assert.Equal(Color.White, cell.Style.BackColor);
        }

        /// <summary>File > Print Preview: the number of pages it shows, once it shows them.</summary>
        private int Preview()
        {
            // The callback is polled while the preview is open. It returns false until the preview
            // has laid out its pages, then closes the preview with Cancel.
            int pages = 0;
            h.Answer(f =>
            {
                pages = Get<System.Drawing.Printing.PreviewPageInfo[]>(Get<PrintPreviewControl>(f, "print_preview"), "page_infos")?.Length ?? 0;
                if (pages > 0)
                {
                    f.DialogResult = DialogResult.Cancel;
                }
                return pages > 0;
            });
            Click(h.Form, "printPreviewToolStripMenuItem_Click");
            return pages;
        }

        [Fact]
        public void PrintPreviewPagesColdChainsSixtyOneSensors()
        {
            Settings.Default.SelectedID = 3;
            Settings.Default.SelectedDisplayMode = 0;
            h.Open();
            // 61 rows fill two preview pages, while the Laboratory grid's three rows fit on the
            // one page in the next test.
            Assert.Equal(61, Grid.RowCount);
            Assert.Equal(2, Preview());
        }

        /// <summary>A preview first, in the same window; then another grid is printed under its own name.</summary>
        [Fact]
        public void PageSetupPreviewAndPrintWriteTheShownGridsPagesToThePdfPrinter()
        {
            h.Open();
            Assert.Equal(1, Preview());
            Call(h.Form, "SelectSensors", 3, "Gallery");
            // Answers the page setup dialog by choosing landscape and pressing its OK button.
            h.Answer(f =>
            {
                var setup = (PageSetupDialog)Get<CommonDialog>(f, "owner");
                Get<RadioButton>(setup, "radio_landscape").Checked = true;
                Get<Button>(setup, "button_ok").PerformClick();
                return true;
            });
            Click(h.Form, "pageSetupToolStripMenuItem_Click");
            Assert.True(Get<System.Drawing.Printing.PrintDocument>(h.Form, "gridPrintDocument").DefaultPageSettings.Landscape);
            // The print lands as a new file in the PDF folder under the user profile, so the test
            // counts files first and waits for one more. The queued OK accepts the print dialog.
            var pdf = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            Directory.CreateDirectory(pdf);
            var before = Directory.GetFiles(pdf).Length;
            h.Answer(DialogResult.OK);
            Click(h.Form, "printToolStripButton_Click");
            Assert.True(PumpUntil(() => Directory.GetFiles(pdf).Length > before, 30000));
            // The subtitle names the grid shown at print time, not the Laboratory grid that was
            // previewed.
            Assert.Equal("Grid: Gallery", Get<string>(Get<object>(Get<object>(h.Form, "GridPrinter"), "GridPrinter"), "SubTitle"));
        }

        [Fact]
        public void SensorPropertiesMenuItemsOpenTheSelectedSensorsProperties()
        {
            h.Open();
            SelectRows(110);
            Get<ToolStripMenuItem>(h.Form, "sensorPropertiesToolStripMenuItem").PerformClick();
            var properties = Application.OpenForms.OfType<SensorPropertiesForm>().Single();
            // The properties tree of sensor 110 includes the text DP800018.
            Assert.Contains(All(Get<TreeView>(properties, "propertiesView").Nodes),
                n => n.Text.Contains("DP800018"));
            properties.Dispose();
            Get<ToolStripMenuItem>(h.Form, "viewSensorPropertiesToolStripMenuItem").PerformClick();
            // The first window was disposed, so exactly one open window shows that the second item
            // opened a new one.
            Assert.Single(Application.OpenForms.OfType<SensorPropertiesForm>());
        }

        [Fact]
        public void HelpOpensTheChmInTheHelpViewer()
        {
            h.Open();
            var log = Path.GetTempFileName();
            var viewer = log + ".sh";
            // A shell script that writes its arguments to the log file is made executable and
            // named as the help viewer, so the test can read which file Help asked for.
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$@\" > " + log + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + viewer).WaitForExit();
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
            Click(h.Form, "HelpToolStripButton_Click");
            Assert.True(PumpUntil(() => File.ReadAllText(log).Contains("EMSRemoteManagementTool.chm")));
        }

        [Fact]
        public void ExitSavesTheShownGrid()
        {
            h.Open();
            Call(h.Form, "SelectSensors", 4, "Facilities");
            // Changed in memory so the stored value can only be 4 if Exit writes the shown grid.
            // Reload then reads the stored settings back.
            Settings.Default.SelectedID = 1;
            Click(h.Form, "Exit_Click");
            Assert.True(PumpUntil(() => h.Form.IsDisposed || !h.Form.Visible));
            Settings.Default.Reload();
            Assert.Equal(4, Settings.Default.SelectedID);
            Assert.Equal("Facilities", Settings.Default.SelectedName);
            Assert.Equal(1, Settings.Default.SelectedDisplayMode);
        }

        [Fact]
        public void CancelOnTheConnectionDialogExitsWithoutSaving()
        {
            // Cancel on the first connection dialog closes the form before any grid is chosen, so
            // the display item stays null.
            h.Answer(DialogResult.Cancel);
            var form = new MainForm();
            form.Show();
            Assert.True(PumpUntil(() => form.IsDisposed || !form.Visible));
            Assert.Null(Get<object>(form, "CurrentDisplayItem"));
        }
    }
}
