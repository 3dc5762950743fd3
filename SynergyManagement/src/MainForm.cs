/*
 * Shows sensors in a grid for the group or grid chosen in a side tree, and launches the per-sensor
 * tools. On load it asks for connection details, retries until the service check passes, then
 * restores the last viewed item from settings. The tree shows either flat groups (logical) or
 * sites with grids under the leaf sites (physical). Clicking a tagged node appends an entry to a
 * back/forward history, and RefreshGridView rebuilds the rows for the current entry. A timer
 * refreshes the latest readings on a pool thread and marshals each cell write back to the UI
 * thread. Menu and toolbar commands act on the first selected row; task-based ones disable the
 * form until the task reports completion.
 */
using Synergy.Management.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Security;
using OfficeOpenXml ;
using System.Threading.Tasks;
using Synergy.Management.Properties;


namespace Synergy.Management
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Stored in settings as a byte and cast back on load, so the numeric values 0 and 1 are
        /// the persisted form.
        /// </summary>
        private enum DisplayMode : byte { Logical = 0, Physical = 1 }

        /// <summary>
        /// One history entry. ID is a grid ID when Display is Physical and a group ID when it is
        /// Logical, because RefreshGridView picks ListGridSensors or ListGroupSensors from the
        /// form's mode.
        /// </summary>
        private class DisplaySelectItem
        {
            public int ID { get; private set; }
            public string Name { get; private set; }
            public DisplayMode Display { get; set; }

            public DisplaySelectItem(int id, string name, DisplayMode displayMode)
            {
                ID = id;
                Name = name;
                Display = displayMode;
            }
        }

        /// <summary>
        /// SyncSelectedSensor and SelectionChanged compare a sensor's type ID against these two
        /// constants, to send it to a configuration tool instead of the sync task.
        /// </summary>
        private const int WoodWatchSensorType = 42;
        private const int CurrentClampSensorType = 39;
        /// <summary>
        /// Rows of these two types are kept by RefreshGridView only when PhysicalID is 255 or less;
        /// every other type is shown whatever its PhysicalID.
        /// </summary>
        internal const int GutterWatchSensorType = 300;
        internal const int Digital16ChannelSensorType = 301;

        /// <summary>
        /// Set by InitialiseLocalisedStrings in the constructor. RefreshGridView, the task dialogs
        /// and the import read from it afterwards, so it must be set before any of them run.
        /// </summary>
        private System.Resources.ResourceManager LocalisationResources { get; set; }

        /// <summary>
        /// Replaces the designer-applied texts with strings from the ManagementStrings resource
        /// set. GetString returns null for a missing key, which leaves that control with empty
        /// text.
        /// </summary>
        private void InitialiseLocalisedStrings()
        {
            // Resource lookups follow the current UI culture and fall back to the neutral
            // resources in this assembly.
            LocalisationResources = new System.Resources.ResourceManager("Synergy.Management.ManagementStrings", typeof(MainForm).Assembly);

            this.Text = LocalisationResources.GetString("FormTitle");
            this.fileToolStripMenuItem.Text = LocalisationResources.GetString("FileMenu");
            this.pageSetupToolStripButton.Text = LocalisationResources.GetString("PageSetupMenu");
            this.printPreviewToolStripMenuItem.Text = LocalisationResources.GetString("PrintPreviewMenu");
            this.printToolStripMenuItem.Text = LocalisationResources.GetString("PrintMenu");
            this.eXITToolStripMenuItem.Text = LocalisationResources.GetString("ExitMenu");
            this.viewToolStripMenuItem.Text = LocalisationResources.GetString("ViewMenu");
            this.lastGridToolStripMenuItem.Text = LocalisationResources.GetString("LastGridMenu");
            this.nextGridToolStripMenuItem.Text = LocalisationResources.GetString("NextGridMenu");
            this.sitesPhysicalGroupsToolStripMenuItem.Text = LocalisationResources.GetString("SitesMenu");
            this.groupsLogicalViewToolStripMenuItem.Text = LocalisationResources.GetString("GroupsMenu");
            this.refreshAllToolStripMenuItem.Text = LocalisationResources.GetString("RefreshAllMenu");
            this.tasksToolStripMenuItem.Text = LocalisationResources.GetString("ToolsMenu");
            this.syncSelectedDeviceToolStripMenuItem.Text = LocalisationResources.GetString("SyncMenu");
            this.calibrateDeviceToolStripMenuItem.Text = LocalisationResources.GetString("CalibrateMenu");
            this.downloadSelectedSensorToolStripMenuItem.Text = LocalisationResources.GetString("MergeMenu");
            this.setUpSR2ToolStripMenuItem.Text = LocalisationResources.GetString("SR2ConfigMenu");
            this.sR2NetworkConfigurationToolStripMenuItem.Text = LocalisationResources.GetString("SR2NetworkMenu");
            this.woodWatchConfigurationToolStripMenuItem.Text = LocalisationResources.GetString("WoodWatchConfigMenu");
            this.currentClampConfigurationToolStripMenuItem.Text = LocalisationResources.GetString("CurrentClampConfigMenu");
            this.helpToolStripMenuItem.Text = LocalisationResources.GetString("HelpMenu");
            this.calibrationModeToolStripMenuItem.Text = LocalisationResources.GetString("CalibrationModeMenu");
            this.calibrationModeButton.Text = LocalisationResources.GetString("CalibrationModeMenu");
            this.dataToolStripMenuItem.Text = LocalisationResources.GetString("DataMenu");
            this.importDataToolStripMenuItem.Text = LocalisationResources.GetString("ImportCalDataMenu");
            this.exportDataToolStripMenuItem.Text = LocalisationResources.GetString("ExportCalDataMenu");
            this.importSensorDataToolStripMenuItem.Text = LocalisationResources.GetString("ImportSensorDataMenu");
            this.syncSelectedSensorToolStripMenuItem.Text = LocalisationResources.GetString("SyncMenu");
            this.calibrateSelectedSensorToolStripMenuItem.Text = LocalisationResources.GetString("CalibrateMenu");
            this.downloadSelectedSensorsDataToolStripMenuItem.Text = LocalisationResources.GetString("MergeMenu");
            this.setUpSR2ToolStripMenuItem1.Text = LocalisationResources.GetString("SR2ConfigMenu");
            this.importSensorDataGridMenuItem.Text = LocalisationResources.GetString("ImportSensorDataMenu");
            this.gridLabel.Text = LocalisationResources.GetString("DefaultGridLabel");

            // Columns are looked up by the Name values set in the designer; renaming a column
            // there makes this lookup return null and the assignment throw. PhysicalIDColumn takes
            // the "IDColumn" string, and IDColumn itself gets no header text here.
            this.mainDataGrid.Columns["PhysicalIDColumn"].HeaderText = LocalisationResources.GetString("IDColumn");
            this.mainDataGrid.Columns["NameColumn"].HeaderText = LocalisationResources.GetString("NameColumn");
            this.mainDataGrid.Columns["StatusColumn"].HeaderText = LocalisationResources.GetString("StatusColumn");
            this.mainDataGrid.Columns["TypeColumn"].HeaderText = LocalisationResources.GetString("TypeColumn");
            this.mainDataGrid.Columns["LatestReadingColumn"].HeaderText = LocalisationResources.GetString("LatestReadingsColumn");
            this.mainDataGrid.Columns["HardwareSerialColumn"].HeaderText = LocalisationResources.GetString("SerialColumn");
            this.mainDataGrid.Columns["CalibrationDueColumn"].HeaderText = LocalisationResources.GetString("CalibrationDueColumn");
            this.gridTreeViewLabel.Text = LocalisationResources.GetString("TreeViewLabel");
            this.backButton.Text = LocalisationResources.GetString("BackButton");
            this.forwardButton.Text = LocalisationResources.GetString("ForwardButton");
            this.logicalDisplayButton.Text = LocalisationResources.GetString("LogicalGroupsButton");
            this.physicalDisplayButton.Text = LocalisationResources.GetString("PhysicalGroupsButton");
            this.pageSetupToolStripButton.Text = LocalisationResources.GetString("PageSetupButton");
            this.printToolStripButton.Text = LocalisationResources.GetString("PrintButton");
            this.HelpToolStripButton.Text = LocalisationResources.GetString("HelpButton");
        }

        /// <summary>
        /// Filled by ShowConnectionDialogue and passed to every model call and task. It stays null
        /// if the dialog is cancelled.
        /// </summary>
        public CredentialsRequest Credentials { get; set; }

        /// <summary>
        /// Created in MainForm_Load only after the connection check succeeds, with the possibly
        /// updated RestUrl.
        /// </summary>
        private MainDisplayModel Model { get; set; }
        /// <summary>
        /// Back/forward history, oldest first, capped at 25 entries by SelectSensors.
        /// </summary>
        private LinkedList<DisplaySelectItem> DisplaySelectList { get; set; }
        /// <summary>
        /// Points at the entry whose sensors are shown. On load it is a detached node holding the
        /// saved selection, so Previous and Next are null until the first tree click adds a real
        /// entry to DisplaySelectList.
        /// </summary>
        private LinkedListNode<DisplaySelectItem> CurrentDisplayItem { get; set; }
        /// <summary>
        /// Starts as Logical, the enum default. This is why MainForm_Load forces a reload instead
        /// of relying on the change check.
        /// </summary>
        private DisplayMode Display { get; set; }

        /// <summary>
        /// Rebuilt at the start of every print or preview, so each print job sees the grid and
        /// label as they are at that moment.
        /// </summary>
        private SynergyGridPrinter GridPrinter { get; set; }
        /// <summary>
        /// At most one task is tracked. StartTask sets it and CurrentTask_Complete clears it and
        /// unhooks its events.
        /// </summary>
        private SynergyTask CurrentTask { get; set; }
        /// <summary>
        /// These paths are resolved in InitialisePaths and written back to settings on close. The
        /// merge and SR2 executable paths can also be replaced at run time through ResetTaskPath.
        /// </summary>
        private string SyncExecutablePath { get; set; }
        private string SyncDataPath { get; set; }
        private string CalibrateExecutablePath { get; set; }
        private string CalibrateDataPath { get; set; }
        private string MergeExecutablePath { get; set; }
        private string MergeDataPath { get; set; }
        private string SR2ExecutablePath { get; set; }
        private string SR2DataPath { get; set; }
        private string SR2NetworkExecutablePath { get; set; }
        private string WoodWatchExecutablePath { get; set; }
        private string CurrentClampExecutablePath { get; set; }

        /// <summary>
        /// Background of the latest-reading cell for sensors in calibration mode; other rows use
        /// white.
        /// </summary>
        private Color CalibrationColour = Color.FromArgb(221, 123, 255);


        /// <summary>
        /// InitializeComponent must run first, because InitialiseLocalisedStrings writes to the
        /// controls it creates.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            InitialiseLocalisedStrings();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Paths are resolved first so the data directories exist before any task can run.
            InitialisePaths();

            // CheckURLSettings returns false only after the user cancels the connection dialog, in
            // which case Application.Exit has already been called.
            if (CheckURLSettings())
            {
                Model = new MainDisplayModel(Settings.Default.RestUrl);
                DisplaySelectList = new LinkedList<DisplaySelectItem>();
                // The saved ID, name and mode become the current entry without being added to the
                // history list.
                CurrentDisplayItem = new LinkedListNode<DisplaySelectItem>(new DisplaySelectItem(
                    Settings.Default.SelectedID, Settings.Default.SelectedName, (DisplayMode)Settings.Default.SelectedDisplayMode));
                // onlyIfChanged is false so the tree loads even when the saved mode equals the
                // default Logical value held in Display.
                SelectDisplayMode((DisplayMode)Settings.Default.SelectedDisplayMode, false);
                RefreshGridView();

                var modelObj = new SynergyTaskModel(Credentials, Properties.Settings.Default.RestUrl);

                // Both import-sensor-data items, in the Tasks menu and in the grid's context menu,
                // are enabled only when the service reports the system as not compliant.
                this.importSensorDataToolStripMenuItem.Enabled = this.importSensorDataGridMenuItem.Enabled = !modelObj.GetIsCompliant();
            }

            refreshTimer.Enabled = true;
        }

        /// <summary>
        /// Shows the connection dialog, then checks the service. A failed check recurses and shows
        /// the dialog again, so the user is asked until the check succeeds or the dialog is
        /// cancelled. Each retry adds one stack frame.
        /// </summary>
        private bool CheckURLSettings()
        {
            if (ShowConnectionDialogue())
            {
                if (!CheckServiceConnection())
                {
                    return CheckURLSettings();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any result other than the two handled cases returns false, which sends CheckURLSettings
        /// back to the dialog.
        /// </summary>
        private bool CheckServiceConnection()
        {
            SynergyTaskModel controller = new SynergyTaskModel(Credentials, Settings.Default.RestUrl);
            UrlResult result = controller.CheckServiceConnection(this);

            switch (result)
            {
                case UrlResult.Success:
                    return true;
                // The controller settled on a different service URL, so it is saved and
                // MainForm_Load then builds the model with it.
                case UrlResult.UpdatedSuccess:
                    Settings.Default.RestUrl = controller.ServiceUrl;
                    Settings.Default.Save();
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Prefills the dialog with the last site URL and user name. On OK it builds Credentials
        /// and stores the entered URL and user for next time.
        /// </summary>
        private bool ShowConnectionDialogue()
        {
            ServiceConnectionForm connectionDialogue = new ServiceConnectionForm();
            connectionDialogue.Url = Settings.Default.SynergyUrl;
            connectionDialogue.Username = Settings.Default.DBUser;

            if (connectionDialogue.ShowDialog(this) == DialogResult.OK)
            {

                Credentials = new CredentialsRequest();
                Credentials.Username = connectionDialogue.Username;
                // The password is sent on as the Base64 encoding of its UTF-8 bytes, not as the
                // raw string.
                Credentials.Password = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(connectionDialogue.Password));

                Settings.Default.DBUser = connectionDialogue.Username;
                Settings.Default.SynergyUrl = connectionDialogue.Url;
                // Trailing backslashes, slashes and spaces are trimmed before joining with a
                // single slash. A site URL ending in "/ " and a RestPath of "api" therefore give
                // "<site>/api" with no doubled separator.
                Settings.Default.RestUrl = string.Format("{0}/{1}",
                    connectionDialogue.Url.TrimEnd('\\', '/', ' '), Settings.Default.RestPath);
                Settings.Default.Save();
                return true;
            }
            // Cancelling asks the application to exit and reports failure to the caller.
            Application.Exit();
            return false;
        }

        /// <summary>
        /// Each configured path is used only if it names an existing file. Otherwise a bare
        /// executable name, or a file under the user's application-data folder, is used instead.
        /// </summary>
        private void InitialisePaths()
        {
            var applicationDataDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            SyncExecutablePath = GetPath("SynergyUSBSync.exe", Settings.Default.SyncToolPath);
            MergeExecutablePath = GetPath("hanlog32usb.exe", Settings.Default.MergeToolPath);
            CalibrateExecutablePath = GetPath("SynergyUSBCal.exe", Settings.Default.CalibrateToolPath);
            SR2ExecutablePath = GetPath("SynergySR2.exe", Settings.Default.SR2ToolPath);
            SR2NetworkExecutablePath = GetPath("SRNetworkConfig.exe", Settings.Default.SR2NetworkToolPath);
            WoodWatchExecutablePath = GetPath("aeConfig.exe", Settings.Default.WoodWatchToolPath);
            CurrentClampExecutablePath = GetPath("ccConfig.exe", Settings.Default.CurrentClampToolPath);

            // GetPath tests File.Exists on data files too. A configured data path whose file has
            // not been written yet falls back to the default, for example
            // ...\Synergy\RemoteTransferData\response.xml.
            SyncDataPath = GetPath(
                applicationDataDir + @"\Synergy\RemoteTransferData\response.xml", Settings.Default.SyncDataPath);
            CalibrateDataPath = GetPath(
                applicationDataDir + @"\Synergy\RemoteTransferData\calibration.xml", Settings.Default.CalibrateDataPath);
            MergeDataPath = GetPath(
                applicationDataDir + @"\Synergy\RemoteTransferData\data.csv", Settings.Default.MergeDataPath);
            SR2DataPath = GetPath(
                applicationDataDir + @"\Synergy\RemoteTransferData\SR2.txt", Settings.Default.SR2DataPath);

            // Creates the parent folder of each data file so the tools have somewhere to write
            // their output.
            CheckDirectoryExists(SyncDataPath);
            CheckDirectoryExists(CalibrateDataPath);
            CheckDirectoryExists(MergeDataPath);
            CheckDirectoryExists(SR2DataPath);
        }

        /// <summary>
        /// Majority vote over the selected rows; a null check-box value counts as off. With 3
        /// selected and 2 on, 2 &gt; 3/2 = 1 gives true. With 4 selected and 2 on, 2 &gt; 2 is
        /// false, so a tie counts as not set.
        /// </summary>
        private bool IsCalibrationModeSet()
        {
            int count = mainDataGrid.SelectedRows.Count;
            if (count > 0)
            {
                int calMode = 0;
                foreach (DataGridViewRow selected in mainDataGrid.SelectedRows)
                {
                    calMode += ((bool?)selected.Cells[InCalModeColumn.Name].Value).GetValueOrDefault() ? 1 : 0;
                }
                return calMode > (count / 2);
            }
            return false;
        }

        /// <summary>
        /// Sets every selected sensor to the opposite of the majority state, so a mixed selection
        /// ends up uniform. The service calls run one by one on the UI thread.
        /// </summary>
        private void ToggleCalibrationMode()
        {
            bool enable = !IsCalibrationModeSet();

            // Maps row index to sensor ID so UpdateRowValues can re-read those rows and confirm
            // each row still holds the same sensor.
            Dictionary<int, int> rowMap = new Dictionary<int, int>();

            foreach (DataGridViewRow selected in mainDataGrid.SelectedRows)
            {
                var id = (int)selected.Cells[IDColumn.Name].Value;
                Model.SetCalibrationMode(Credentials, id, enable);
                rowMap.Add(selected.Index, id);
            }

            if (rowMap.Count > 0)
            {
                UpdateRowValues(rowMap);
            }
        }

        /// <summary>
        /// Takes a file path and creates its parent directory, including any missing intermediate
        /// folders.
        /// </summary>
        private void CheckDirectoryExists(string path)
        {
            if (!Directory.Exists(Path.GetDirectoryName(path)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            }
        }

        /// <summary>
        /// A null, empty or non-existent propertyValue yields defaultPath.
        /// </summary>
        private string GetPath(string defaultPath, string propertyValue)
        {
            if (propertyValue != null && propertyValue.Length >= 1 && File.Exists(propertyValue))
            {
                return propertyValue;
            }
            return defaultPath;
        }

        /// <summary>
        /// Toolbar and menu entry point: reloads the tree only when the mode actually changes.
        /// </summary>
        private void SelectDisplayMode(DisplayMode displayMode)
        {
            SelectDisplayMode(displayMode, true);
        }

        /// <summary>
        /// Clears and reloads the tree for the requested mode. It then enables only the controls
        /// that switch to the other mode; RefreshTreeView reads the mode back from
        /// logicalDisplayButton.Enabled.
        /// </summary>
        private void SelectDisplayMode(DisplayMode displayMode, bool onlyIfChanged)
        {
            if (!onlyIfChanged || (onlyIfChanged && displayMode != Display))
            {
                gridTreeView.Nodes.Clear();
                Display = displayMode;
                switch (Display)
                {
                    case DisplayMode.Logical:
                        LoadGroups();
                        break;
                    case DisplayMode.Physical:
                        LoadSites();
                        break;
                }

                // In Logical mode the logical button and menu item are disabled and the physical
                // ones enabled, and the reverse in Physical mode.
                groupsLogicalViewToolStripMenuItem.Enabled = Display == DisplayMode.Physical;
                logicalDisplayButton.Enabled = Display == DisplayMode.Physical;
                sitesPhysicalGroupsToolStripMenuItem.Enabled = Display == DisplayMode.Logical;
                physicalDisplayButton.Enabled = Display == DisplayMode.Logical;
            }
        }

        /// <summary>
        /// Groups form a flat list at the tree root with image 0. A null result leaves the tree
        /// empty.
        /// </summary>
        private void LoadGroups()
        {
            var treeNodes = Model.ListGroups();
            if (treeNodes != null)
            {
                PopulateGroupTreeNodes(treeNodes);
            }
        }

        /// <summary>
        /// Two passes: the site hierarchy with image 1, then grid nodes under the sites that have
        /// no child sites.
        /// </summary>
        private void LoadSites()
        {
            var treeNodes = Model.ListSites();
            if (treeNodes != null)
            {
                PopulateRecursiveTreeNodes(treeNodes.AsQueryable(), null, 1);
                PopulateGridTreeNodes(treeNodes.AsQueryable());
            }
        }

        /// <summary>
        /// Depth-first build. Roots are items whose ParentID is null, and each node's key is its ID
        /// as text. Children are attached by finding the parent's key anywhere in the tree. Every
        /// level filters the whole collection, and each parent node found gets its own copy of the
        /// children.
        /// </summary>
        private void PopulateRecursiveTreeNodes(IQueryable<RecursiveGroupItemViewModel> collection, int? parentId, int imageIndex)
        {
            foreach (var item in collection.Where(n => n.ParentID == parentId))
            {
                if (!parentId.HasValue)
                {
                    // Site nodes get a key but no Tag, so TreeView_NodeMouseClick ignores clicks
                    // on them.
                    gridTreeView.Nodes.Add(item.ID.ToString(), item.Name, imageIndex, imageIndex);
                    PopulateRecursiveTreeNodes(collection, item.ID, imageIndex);
                }
                else
                {
                    foreach (TreeNode parentNode in gridTreeView.Nodes.Find(parentId.Value.ToString(), true))
                    {
                        parentNode.Nodes.Add(item.ID.ToString(), item.Name, imageIndex, imageIndex);
                        PopulateRecursiveTreeNodes(collection, item.ID, imageIndex);
                    }
                }
            }
        }

        /// <summary>
        /// An item is a leaf when no other item names it as parent. Only leaves get grid nodes, at
        /// one ListSiteGrids service call per leaf.
        /// </summary>
        private void PopulateGridTreeNodes(IQueryable<RecursiveGroupItemViewModel> parentItems)
        {
            foreach (var parent in parentItems)
            {
                if (!parentItems.Any(p => p.ParentID == parent.ID))
                {
                    var groups = Model.ListSiteGrids(parent.ID);

                    // The search finds site nodes by key. Grid nodes carry no key, so they never
                    // match.
                    foreach (TreeNode parentNode in gridTreeView.Nodes.Find(parent.ID.ToString(), true))
                    {
                        foreach (GroupItemViewModel group in groups)
                        {
                            TreeNode node = new TreeNode();
                            node.Text = group.Name;
                            node.SelectedImageIndex = 2;
                            node.ImageIndex = 2;
                            // Grid nodes are tagged "G" plus the ID, the same form as group nodes,
                            // so one click handler serves both modes.
                            node.Tag = string.Format("G{0}", group.ID);
                            parentNode.Nodes.Add(node);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Group 17, for example, gets Tag "G17", which TreeView_NodeMouseClick parses back to 17.
        /// </summary>
        private void PopulateGroupTreeNodes(IEnumerable<GroupItemViewModel> groups)
        {
            foreach (var group in groups)
            {
                var treeNode = new TreeNode();
                treeNode.Text = group.Name;
                treeNode.SelectedImageIndex = 0;
                treeNode.ImageIndex = 0;
                treeNode.Tag = string.Format("G{0}", group.ID);

                gridTreeView.Nodes.Add(treeNode);
            }
        }

        private void RefreshTreeView()
        {
            var selectedNode = this.gridTreeView.SelectedNode;
            gridTreeView.Nodes.Clear();

            // A disabled logical button means Logical mode is active (see SelectDisplayMode), so
            // groups are reloaded; otherwise sites are.
            if (!this.logicalDisplayButton.Enabled)
            { this.LoadGroups(); }
            else
            { this.LoadSites(); }

            this.gridTreeView.SelectedNode = selectedNode;
        }

        /// <summary>
        /// Rebuilds every row for the current entry. It keeps which sensors were selected and the
        /// first visible row, refills the grid, reselects by sensor ID, restores the scroll
        /// position and sets the header label.
        /// </summary>
        private void RefreshGridView()
        {
            List<int> selectedIds = new List<int>();

            // Read before the rows are cleared; it is -1 when the grid has no rows.
            var rowIndex = mainDataGrid.FirstDisplayedScrollingRowIndex;

            // The ID is a grid ID in Physical mode and a group ID in Logical mode. A null result
            // leaves the grid empty.
            IEnumerable<SensorViewModel> sensors = Display == DisplayMode.Physical ?
                Model.ListGridSensors(CurrentDisplayItem.Value.ID) : Model.ListGroupSensors(CurrentDisplayItem.Value.ID);

            // Back and forward controls track whether the current entry has neighbours in the
            // history list.
            backButton.Enabled = CurrentDisplayItem.Previous != null;
            forwardButton.Enabled = CurrentDisplayItem.Next != null;
            lastGridToolStripMenuItem.Enabled = CurrentDisplayItem.Previous != null;
            nextGridToolStripMenuItem.Enabled = CurrentDisplayItem.Next != null;

            // Collected before Rows.Clear, which discards the selection.
            foreach (DataGridViewRow selected in mainDataGrid.SelectedRows)
            {
                selectedIds.Add((int)selected.Cells[IDColumn.Name].Value);
            }

            mainDataGrid.Rows.Clear();

            if (sensors != null)
            {
                foreach (var sensor in sensors)
                {
                    // A sensor of type 300 or 301 with PhysicalID 256 is skipped, while the same
                    // type with PhysicalID 255 is shown. All other types pass regardless of
                    // PhysicalID.
                    if ((sensor.TypeID != GutterWatchSensorType && sensor.TypeID != Digital16ChannelSensorType) || (sensor.PhysicalID <= 255))
                    {
                        // Any status other than Alarming or Warning shows green.
                        var status = Properties.Resources.Green;
                        switch (sensor.Status)
                        {
                            case AlarmStatus.Alarming:
                                status = Properties.Resources.Red;
                                break;
                            case AlarmStatus.Warning:
                                status = Properties.Resources.Amber;
                                break;
                        }
                        // Order must match the designer's column order, eleven values from
                        // IDColumn to InCalModeColumn. In calibration mode the raw readings are
                        // shown in place of the normal ones.
                        var rowValues = new object[]
                        {
                        sensor.ID,
                        sensor.PhysicalID,
                        sensor.Name,
                        status,
                        sensor.TypeID,
                        sensor.Type,
                        sensor.InCalibrationMode ? sensor.LatestRawReadings : sensor.LatestReadings,
                        sensor.Serial,
                        sensor.CalibrationDueDate,
                        sensor.LoggingInterval,
                        sensor.InCalibrationMode
                        };

                        // The row gets its cells before it is added: Mono raises SelectionChanged
                        // while adding, and the handler reads the new row's cells.
                        var row = new DataGridViewRow();
                        row.CreateCells(mainDataGrid, rowValues);
                        var index = mainDataGrid.Rows.Add(row);
                        // The colour is set on the added row, found through the index that
                        // Rows.Add returns.
                        mainDataGrid.Rows[index].Cells[LatestReadingColumn.Name].Style.BackColor
                            = sensor.InCalibrationMode ? CalibrationColour : Color.White;
                    }
                }

                // Reselects by sensor ID rather than by position, so the same sensors stay
                // selected if rows move.
                foreach (DataGridViewRow selected in mainDataGrid.Rows)
                {
                    selected.Selected = selectedIds.Contains((int)selected.Cells[IDColumn.Name].Value);
                }

                // Row 0 needs no scrolling. An index beyond the new row count is skipped because
                // setting it would throw.
                if (rowIndex > 0 && rowIndex < mainDataGrid.RowCount)
                {
                    mainDataGrid.FirstDisplayedScrollingRowIndex = rowIndex;
                }

                if (Display == DisplayMode.Physical)
                {
                    gridLabel.Image = Resources.Table;
                    // The localised format string takes the entry's name as {0}.
                    gridLabel.Text = string.Format(LocalisationResources.GetString("PhysicalGridLabel"), CurrentDisplayItem.Value.Name);
                }
                else
                {
                    gridLabel.Image = Resources.LogicalGroup;
                    gridLabel.Text = string.Format(LocalisationResources.GetString("LogicalGridLabel"), CurrentDisplayItem.Value.Name);
                }
            }

            // Runs whether or not sensors came back. With a null result the empty grid still gets
            // the label for the current entry.
            foreach (DataGridViewRow selected in mainDataGrid.Rows)
            {
                selected.Selected = selectedIds.Contains((int)selected.Cells[IDColumn.Name].Value);
            }

            if (rowIndex > 0 && rowIndex < mainDataGrid.RowCount)
            {
                mainDataGrid.FirstDisplayedScrollingRowIndex = rowIndex;
            }

            if (Display == DisplayMode.Physical)
            {
                gridLabel.Image = Resources.Table;
                gridLabel.Text = string.Format(LocalisationResources.GetString("PhysicalGridLabel"), CurrentDisplayItem.Value.Name);
            }
            else
            {
                gridLabel.Image = Resources.LogicalGroup;
                gridLabel.Text = string.Format(LocalisationResources.GetString("LogicalGridLabel"), CurrentDisplayItem.Value.Name);
            }
        }

        /// <summary>
        /// The row-to-sensor snapshot is taken on the UI thread, where the timer fires.
        /// UpdateRowValues then runs on a thread-pool thread through the delegate's BeginInvoke.
        /// </summary>
        private void RefreshGridViewDataAsync()
        {
            Dictionary<int, int> rowMap = new Dictionary<int, int>();
            for (int i = 0; i < mainDataGrid.Rows.Count; i++)
            {
                int id = (int)mainDataGrid.Rows[i].Cells[IDColumn.Name].Value;
                rowMap.Add(i, id);
            }

            var updateAction = new Action<Dictionary<int, int>>(UpdateRowValues);
            // The delegate itself is passed as the async state so RefreshDataComplete can call
            // EndInvoke on it.
            updateAction.BeginInvoke(rowMap, new AsyncCallback(RefreshDataComplete), updateAction);
        }

        /// <summary>
        /// One GetLatestReadings call per row, in sequence. The model reports the calibration state
        /// through the ref argument. This runs on the pool thread from the timer and on the UI
        /// thread from ToggleCalibrationMode.
        /// </summary>
        private void UpdateRowValues(Dictionary<int, int> rowMap)
        {
            foreach (var row in rowMap)
            {
                bool inCalMode = false;
                var readings = Model.GetLatestReadings(row.Value, ref inCalMode);
                UpdateRowValue(row.Value, row.Key, readings, inCalMode);
            }
        }

        /// <summary>
        /// Invoke is synchronous, so the worker waits while the UI thread applies each value. The
        /// guard drops values for rows that moved or vanished since the snapshot. If row 3 held
        /// sensor 12 at snapshot time but the grid was rebuilt with sensor 15 there, the value is
        /// discarded.
        /// </summary>
        private void UpdateRowValue(int sensorId, int row, string value, bool inCalibrationMode)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<int, int, string, bool>(UpdateRowValue), new object[] { sensorId, row, value, inCalibrationMode });
            }
            else if (mainDataGrid.RowCount > row && (int)mainDataGrid.Rows[row].Cells[IDColumn.Name].Value == sensorId)
            {
                mainDataGrid.Rows[row].Cells[InCalModeColumn.Name].Value = inCalibrationMode;
                var cell = mainDataGrid.Rows[row].Cells[LatestReadingColumn.Name];
                cell.Value = value;
                cell.Style.BackColor = inCalibrationMode ? CalibrationColour : Color.White;
            }
        }

        /// <summary>
        /// EndInvoke completes the asynchronous call, and an exception thrown inside
        /// UpdateRowValues is rethrown here on the pool thread. A failed fetch ends this refresh;
        /// the next tick tries again.
        /// </summary>
        private void RefreshDataComplete(IAsyncResult result)
        {
            // Only WebException is absorbed; any other exception from UpdateRowValues leaves this
            // callback.
            try
            {
                (result.AsyncState as Action<Dictionary<int, int>>).EndInvoke(result);
            }
            catch (System.Net.WebException)
            {
            }
        }

        /// <summary>
        /// Appends a new entry at the end of the list, even when the current entry is earlier in
        /// the history, so entries after it are kept. The form's current mode is recorded with it.
        /// </summary>
        private void SelectSensors(int id, string name)
        {
            CurrentDisplayItem = new LinkedListNode<DisplaySelectItem>(new DisplaySelectItem(
                id, name, Display));
            DisplaySelectList.AddLast(CurrentDisplayItem);

            // The 26th entry pushes out the oldest, keeping 25.
            if (DisplaySelectList.Count > 25)
            {
                DisplaySelectList.RemoveFirst();
            }
            RefreshBackButtonDropDown();
            // The entry's mode matches the current mode, so the tree is not reloaded here.
            SelectDisplayMode(CurrentDisplayItem.Value.Display);
            RefreshGridView();
        }

        /// <summary>
        /// Moves the pointer only; the list itself is unchanged. On the detached start-up node
        /// Previous is null and nothing happens.
        /// </summary>
        private void SelectLastDisplayItem()
        {
            if (CurrentDisplayItem.Previous != null)
            {
                CurrentDisplayItem = CurrentDisplayItem.Previous;
                SelectDisplayMode(CurrentDisplayItem.Value.Display);
                RefreshGridView();
            }
        }

        private void SelectNextDisplayItem()
        {
            if (CurrentDisplayItem.Next != null)
            {
                CurrentDisplayItem = CurrentDisplayItem.Next;
                SelectDisplayMode(CurrentDisplayItem.Value.Display);
                RefreshGridView();
            }
        }

        /// <summary>
        /// Does nothing when the connection step never ran, so a cancelled start-up saves neither
        /// the selection nor the paths.
        /// </summary>
        private void SaveCurrentSettings()
        {
            if (CurrentDisplayItem != null)
            {
                Settings.Default.SelectedID = CurrentDisplayItem.Value.ID;
                Settings.Default.SelectedName = CurrentDisplayItem.Value.Name;
                Settings.Default.SelectedDisplayMode = (byte)CurrentDisplayItem.Value.Display;
                Settings.Default.SyncDataPath = SyncDataPath;
                Settings.Default.CalibrateDataPath = CalibrateDataPath;
                Settings.Default.SyncToolPath = SyncExecutablePath;
                Settings.Default.CalibrateToolPath = CalibrateExecutablePath;
                Settings.Default.MergeToolPath = MergeExecutablePath;
                Settings.Default.MergeDataPath = MergeDataPath;
                Settings.Default.SR2ToolPath = SR2ExecutablePath;
                Settings.Default.SR2DataPath = SR2DataPath;
                Settings.Default.SR2NetworkToolPath = SR2NetworkExecutablePath;
                Settings.Default.WoodWatchToolPath = WoodWatchExecutablePath;
                Settings.Default.CurrentClampToolPath = CurrentClampExecutablePath;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// One menu item per history entry, oldest first, with the node in Tag for toolItem_Click.
        /// </summary>
        private void RefreshBackButtonDropDown()
        {
            ClearBackButtonItems();

            var node = DisplaySelectList.First;
            while (node != null)
            {
                ToolStripMenuItem menuItem = new ToolStripMenuItem();
                menuItem.Text = node.Value.Name;
                menuItem.Tag = node;
                // Matching is by ID alone, so any entry sharing the current ID is checked and gets
                // no click handler.
                if (node.Value.ID == CurrentDisplayItem.Value.ID)
                {
                    menuItem.Checked = true;
                }
                else
                {
                    menuItem.Click += new EventHandler(toolItem_Click);
                }
                backButton.DropDownItems.Add(menuItem);

                node = node.Next;
            }
        }

        /// <summary>
        /// Removing a new delegate for the same method and target detaches the earlier
        /// subscription, so each item is unhooked before the items are dropped.
        /// </summary>
        private void ClearBackButtonItems()
        {
            foreach (var item in backButton.DropDownItems)
            {
                (item as ToolStripMenuItem).Click -= new EventHandler(toolItem_Click);
            }
            backButton.DropDownItems.Clear();
        }

        /// <summary>
        /// Opens a modeless properties window for the first entry of SelectedRows only. Nothing
        /// happens with no selection.
        /// </summary>
        private void ShowProperties()
        {
            var selectedSensors = GetGridSelectedSensors();
            if (selectedSensors.Count() > 0)
            {
                SensorPropertiesForm frm = new SensorPropertiesForm(selectedSensors.ElementAt(0).ID);
                frm.Show(this);
            }
        }

        /// <summary>
        /// Reads the selected rows' cells back into view models with direct casts, so the cell
        /// types must match the values added in RefreshGridView. TxID is the physical ID and the
        /// serial is trimmed.
        /// </summary>
        private IEnumerable<SelectedSensorViewModel> GetGridSelectedSensors()
        {
            var selected = new List<SelectedSensorViewModel>();
            foreach (DataGridViewRow row in mainDataGrid.SelectedRows)
            {
                SelectedSensorViewModel model = new SelectedSensorViewModel();
                model.ID = (int)row.Cells[IDColumn.Name].Value;
                model.TxID = (int)row.Cells[PhysicalIDColumn.Name].Value;
                model.Name = (string)row.Cells[NameColumn.Name].Value;
                model.SensorType = (int)row.Cells[TypeID.Name].Value;
                model.SerialNumber = ((string)row.Cells[HardwareSerialColumn.Name].Value).Trim();
                selected.Add(model);
            }

            return selected;
        }

        private void ShowHelp()
        {
            Help.ShowHelp(this, "EMSRemoteManagementTool.chm");
        }

        private void SR2NetworkConfig()
        {
            // Needs no sensor, so it runs without any selection and with no arguments.
            var task = new SynergySimpleTask(Credentials, SR2NetworkExecutablePath);

            StartTask(task);
        }

        private void WoodwatchConfig(int txId)
        {
            var task = new SynergySimpleTask(Credentials, WoodWatchExecutablePath);
            // The argument is a leading space followed by the physical ID, formatted with the
            // invariant culture; TxID 7 gives " 7".
            task.Arguments = string.Format(CultureInfo.InvariantCulture, " {0}", txId);

            StartTask(task);
        }

        private void CurrentClampConfig(int txId)
        {
            var task = new SynergySimpleTask(Credentials, CurrentClampExecutablePath);
            task.Arguments = string.Format(CultureInfo.InvariantCulture, " {0}", txId);

            StartTask(task);
        }

        /// <summary>
        /// Routes the first selected sensor by type. Current-clamp and WoodWatch types go to their
        /// configuration tools; every other type goes to the sync task. The form is brought forward
        /// in all cases.
        /// </summary>
        private void SyncSelectedSensor()
        {
            var selectedSensors = GetGridSelectedSensors();
            if (selectedSensors.Count() > 0)
            {
                var selectedSensor = selectedSensors.ElementAt(0);
                switch (selectedSensor.SensorType)
                {
                    case CurrentClampSensorType:
                        CurrentClampConfig(selectedSensor.TxID);
                        break;
                    case WoodWatchSensorType:
                        WoodwatchConfig(selectedSensor.TxID);
                        break;
                    default:
                        StartSync(selectedSensor.ID, selectedSensor.TxID, selectedSensor.SensorType);
                        break;
                }
            }
            this.Focus();
            this.BringToFront();
        }

        /// <summary>
        /// Starts the task directly, not through StartTask, so the form stays enabled and
        /// CurrentTask_Complete is not attached.
        /// </summary>
        private void StartSync(int sensorId, int txId, int sensorType)
        {
            var task = new SynergySyncTask(Credentials, sensorId, txId, sensorType);

            task.Start();
        }

        private void CalibrateSelectedSensor()
        {
            var selectedSensors = GetGridSelectedSensors();
            if (selectedSensors.Count() > 0)
            {
                var selectedSensor = selectedSensors.ElementAt(0);

                StartCalibrate(selectedSensor.ID);
            }
        }

        /// <summary>
        /// Modal: the main form is blocked until the calibration dialog closes, and no grid refresh
        /// follows.
        /// </summary>
        private void StartCalibrate(int sensorId)
        {
            CalibrationDialog dialog = new CalibrationDialog(new DataTaskLibrary(Credentials, sensorId));
            dialog.ShowDialog();
        }

        private void MergeSelectedSensor()
        {
            var selectedSensors = GetGridSelectedSensors();
            if (selectedSensors.Count() > 0)
            {
                var selectedSensor = selectedSensors.ElementAt(0);

                StartMerge(selectedSensor.ID);
            }
        }

        /// <summary>
        /// Creates the progress dialog first so the task's event handlers can update and close it.
        /// StartTask disables the form before starting the task.
        /// </summary>
        private void StartMerge(int sensorId)
        {
            try
            {
                var progressDialog = new TaskProgressDialog();

                var task = new SynergyMergeTask(Credentials, sensorId, MergeExecutablePath, MergeDataPath);
                task.ProgressChanged += (s, e) =>
                                            {
                                                progressDialog.SetProgress(e.Complete, e.Total);
                                            };
                task.Complete += (s, e) => {
                                                progressDialog.TaskComplete();
                                                };
                StartTask(task);

                // ShowDialog is skipped for a dialog already disposed by the time Start returns.
                if (!progressDialog.IsDisposed)
                {
                    progressDialog.ShowDialog(this);
                }
            }
            catch (FileNotFoundException)
            {
                string newPath;
                if (ResetTaskPath(out newPath, "EMS Sensor Download"))
                {
                    MergeExecutablePath = newPath;
                    StartMerge(sensorId);// and try again
                }
            }
        }

        private void SetUpSelectedSR2()
        {
            var selectedSensors = GetGridSelectedSensors();
            if (selectedSensors.Count() > 0)
            {
                var selectedSensor = selectedSensors.ElementAt(0);

                StartSR2Setup(selectedSensor.ID);
            }
        }

        /// <summary>
        /// Same pattern as StartMerge: a missing SR2 executable leads to a file prompt and a
        /// recursive retry with the chosen path.
        /// </summary>
        private void StartSR2Setup(int sensorId)
        {
            try
            {
                StartTask(new SynergySR2Task(Credentials, sensorId, SR2ExecutablePath, SR2DataPath));
            }
            catch (FileNotFoundException)
            {
                string newPath;
                if (ResetTaskPath(out newPath, "EMS SR2 Setup"))
                {
                    SR2ExecutablePath = newPath;
                    StartSR2Setup(sensorId);// and try again
                }
            }
        }

        /// <summary>
        /// Subscribes before Start so a task that completes at once is still handled. The form is
        /// disabled until CurrentTask_Complete re-enables it, which blocks a second task.
        /// </summary>
        private void StartTask(SynergyTask task)
        {
            this.CurrentTask = task;
            this.CurrentTask.Complete += new EventHandler<TaskCompleteEventArgs>(CurrentTask_Complete);
            if (this.CurrentTask is SynergyWebTask)
            {
                (this.CurrentTask as SynergyWebTask).WebConnectionError += new EventHandler<WebConnectionErrorEventArgs>(MainForm_WebConnectionError);
            }
            this.Enabled = false;
            this.CurrentTask.Start();
        }

        /// <summary>
        /// Asks whether to locate the executable, then offers an .exe picker. path is empty
        /// whenever false is returned.
        /// </summary>
        private bool ResetTaskPath(out string path, string taskName)
        {
            path = "";
            if (MessageBox.Show(this, string.Format(LocalisationResources.GetString("MissingExecutableMessage"), taskName),
                LocalisationResources.GetString("MissingExecutableTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Hand)
                    == System.Windows.Forms.DialogResult.Yes)
            {
                var dialog = new OpenFileDialog();
                dialog.Filter = "Executable|*.exe";
                dialog.CheckFileExists = true;

                if (dialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    path = dialog.FileName;
                    return true;
                }
            }

            // Re-enables the form on every failure path, because StartTask disabled it before the
            // task threw. On success the retry's StartTask disables it again.
            this.Enabled = true;
            return false;
        }

        /// <summary>
        /// Task events may arrive on another thread, so the handler re-enters itself on the UI
        /// thread. There it unhooks and clears the task, reports any return code other than OK,
        /// re-enables the form and reloads the grid.
        /// </summary>
        private void CurrentTask_Complete(object sender, TaskCompleteEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<object, TaskCompleteEventArgs>(CurrentTask_Complete), new object[] { sender, e });
            }
            else
            {
                if (this.CurrentTask != null)
                {
                    this.CurrentTask.Complete -= CurrentTask_Complete;
                    if (this.CurrentTask is SynergyWebTask)
                    {
                        (this.CurrentTask as SynergyWebTask).WebConnectionError -= MainForm_WebConnectionError;
                    }
                    this.CurrentTask = null;
                }

                if (e.ReturnCode != TaskReturnCode.OK)
                {
                    // The failure message format takes the numeric code as {0} and its enum name
                    // as {1}.
                    MessageBox.Show(this, string.Format(LocalisationResources.GetString("TaskFailedMessage"), (int)e.ReturnCode, e.ReturnCode.ToString()),
                        LocalisationResources.GetString("TaskFailedTitle"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }

                this.Enabled = true;
                RefreshGridView();
                this.Focus();
                this.BringToFront();
            }
        }

        /// <summary>
        /// Also called from the import continuation on a pool thread, hence the InvokeRequired
        /// check. The inner exception's message is appended when present.
        /// </summary>
        private void MainForm_WebConnectionError(object sender, WebConnectionErrorEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<object, WebConnectionErrorEventArgs>(MainForm_WebConnectionError), new object[] { sender, e });
            }
            else
            {
                string title = LocalisationResources.GetString("WebConnectionErrorTitle");
                string message = string.Format(LocalisationResources.GetString("WebConnectionErrorMessage"), e.Message);
                if (e.InnerException != null)
                {
                    message += string.Format(LocalisationResources.GetString("WebConnectionErrorDetail"), e.InnerException.Message);
                }
                MessageBox.Show(this, message, title, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void EndCurrentTask()
        {
            if (CurrentTask != null)
            {
                CurrentTask.Stop();
            }
        }

        // Methods to control the printing of grids
        private void Print()
        {
            // The dialog's Document is gridPrintDocument (set in the designer), so the chosen
            // printer applies to that document. BeginPrint then builds a fresh GridPrinter.
            if (gridPrintDialog.ShowDialog(this) == DialogResult.OK)
            {
                // Mono's print preview and print dialog leave their controllers on the document.
                gridPrintDocument.PrintController = new StandardPrintController();
                gridPrintDocument.Print();
            }
        }

        /// <summary>
        /// The dialog edits the default page settings of gridPrintDocument, which later print and
        /// preview jobs use.
        /// </summary>
        private void PageSetup()
        {
            gridPageSetupDialog.ShowDialog(this);
        }

        private void BeginPrint()
        {
            // Created at each start so the subtitle names the grid shown now.
            GridPrinter = new SynergyGridPrinter("Selmetra Sensors", gridLabel.Text.Trim(), mainDataGrid, gridPrintDocument);
            // Must run before the first PrintPage call, which draws from GridPrinter.
            GridPrinter.SetupPage();
        }

        private void PrintPreview()
        {
            // Not a status dialog's controller, so Mono's preview puts its own on the document.
            gridPrintDocument.PrintController = new StandardPrintController();
            gridPrintPreviewDialog.ShowDialog(this);
        }

        /// <summary>
        /// PrintPage's return value becomes HasMorePages, so true asks for another page.
        /// </summary>
        private bool PrintGridImage(DataGridView grid, ref PrintPageEventArgs e)
        {
            return GridPrinter.PrintPage(e.Graphics);
        }

        // Event handlers
        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            // The Windows Forms timer ticks on the UI thread, every 30 seconds as set in the
            // designer, so the row snapshot is taken there safely.
            RefreshGridViewDataAsync();
        }

        private void TreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Accepts only nodes whose Tag is "G" followed by a number, that is group and grid
            // nodes; site nodes have a null Tag. "G17" yields 17, and the node text becomes the
            // history entry's name.
            if (e.Node.Tag != null && (e.Node.Tag as string)[0] == 'G' && int.TryParse((e.Node.Tag as string).Substring(1), NumberStyles.Any, CultureInfo.InvariantCulture, out var id))
            {
                SelectSensors(id, e.Node.Text);
            }
        }

        /// <summary>
        /// Jumps straight to the chosen history node; the list is not modified.
        /// </summary>
        private void toolItem_Click(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem)
            {
                ToolStripMenuItem menuItem = (ToolStripMenuItem)sender;
                if (menuItem.Tag is LinkedListNode<DisplaySelectItem>)
                {
                    var node = (LinkedListNode<DisplaySelectItem>)menuItem.Tag;
                    CurrentDisplayItem = node;
                    SelectDisplayMode(CurrentDisplayItem.Value.Display);
                    RefreshGridView();
                }
            }
        }

        private void Exit_Click(object sender, EventArgs e)
        {
            // Application.Exit raises FormClosing on open forms, so settings are still saved.
            Application.Exit();
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Persists the current entry and tool paths whenever the form closes.
            SaveCurrentSettings();
        }

        /// <summary>
        /// Shared by the toolbar button and the View menu item. Only the tree changes; the grid
        /// keeps showing the current entry.
        /// </summary>
        private void PhysicalDisplay_Click(object sender, EventArgs e)
        {
            SelectDisplayMode(DisplayMode.Physical);
        }

        private void LogicalDisplay_Click(object sender, EventArgs e)
        {
            SelectDisplayMode(DisplayMode.Logical);
        }

        private void treeViewRefreshButton_Click(object sender, EventArgs e)
        {
            RefreshTreeView();
        }

        private void gridRefreshButton_Click(object sender, EventArgs e)
        {
            RefreshGridView();
        }

        private void backButton_Click(object sender, EventArgs e)
        {
            SelectLastDisplayItem();
        }

        private void ForwardButton_Click(object sender, EventArgs e)
        {
            SelectNextDisplayItem();
        }

        private void lastGridToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SelectLastDisplayItem();
        }

        private void nextGridToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SelectNextDisplayItem();
        }

        /// <summary>
        /// Reloads the tree in the current mode, then the grid for the current entry.
        /// </summary>
        private void refreshAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RefreshTreeView();
            RefreshGridView();
        }

        private void gridPrintDocument_BeginPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            BeginPrint();
        }

        private void gridPrintDocument_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // PrintDocument keeps raising PrintPage while this stays true.
            e.HasMorePages = PrintGridImage(this.mainDataGrid, ref e);
        }

        private void pageSetupToolStripButton_Click(object sender, EventArgs e)
        {
            PageSetup();
        }

        private void pageSetupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PageSetup();
        }

        private void printToolStripButton_Click(object sender, EventArgs e)
        {
            Print();
        }

        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Print();
        }

        private void printPreviewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PrintPreview();
        }

        /// <summary>
        /// Tasks menu and grid context menu run the same command on the first selected sensor.
        /// </summary>
        private void syncSelectedDeviceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SyncSelectedSensor();
        }

        private void syncSelectedSensorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SyncSelectedSensor();
        }

        private void calibrateDeviceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CalibrateSelectedSensor();
        }

        private void calibrateSelectedSensorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CalibrateSelectedSensor();
        }

        private void downloadSelectedSensorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MergeSelectedSensor();
        }

        private void downloadSelectedSensorsDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MergeSelectedSensor();
        }

        private void setUpSR2ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetUpSelectedSR2();
        }

        private void setUpSR2ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            SetUpSelectedSR2();
        }

        private void managementToolHelpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }

        private void HelpToolStripButton_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }

        private void sensorPropertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowProperties();
        }

        private void viewSensorPropertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowProperties();
        }

        private void sR2NetworkConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SR2NetworkConfig();
        }

        private void woodWatchConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The item is enabled only when the first selected sensor has this type, and the click
            // checks the type again before launching.
            var selectedSensors = GetGridSelectedSensors();
            if (selectedSensors.Count() > 0)
            {
                var selectedSensor = selectedSensors.ElementAt(0);

                if (selectedSensor.SensorType == WoodWatchSensorType)
                {
                    WoodwatchConfig(selectedSensor.TxID);
                    this.Focus();
                    this.BringToFront();
                }
            }
        }

        private void currentClampConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same guard as the WoodWatch item, for the current-clamp type.
            var selectedSensors = GetGridSelectedSensors();
            if (selectedSensors.Count() > 0)
            {
                var selectedSensor = selectedSensors.ElementAt(0);

                if (selectedSensor.SensorType == CurrentClampSensorType)
                {
                    CurrentClampConfig(selectedSensor.TxID);
                    this.Focus();
                    this.BringToFront();
                }
            }
        }

        /// <summary>
        /// All three calibration controls toggle using the same majority rule.
        /// </summary>
        private void calibrationModeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToggleCalibrationMode();
        }

        private void calibrationModeButton_Click(object sender, EventArgs e)
        {
            ToggleCalibrationMode();
        }

        private void calibrationModeEnabledToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToggleCalibrationMode();
        }

        private void mainDataGrid_SelectionChanged(object sender, EventArgs e)
        {
            // With rows selected, both calibration controls show the majority state. The two
            // configuration items follow the first selected sensor's type. With nothing selected,
            // all six controls are disabled and unchecked.
            if (mainDataGrid.SelectedRows.Count > 0)
            {
                var result = IsCalibrationModeSet();
                calibrationModeButton.Enabled = true;
                calibrationModeButton.Checked = result;
                calibrationModeEnabledToolStripMenuItem.Enabled = true;
                calibrationModeEnabledToolStripMenuItem.Checked = result;

                var selectedSensor = GetGridSelectedSensors().FirstOrDefault();

                woodWatchConfigurationToolStripMenuItem.Enabled = (selectedSensor != null ? selectedSensor.SensorType == WoodWatchSensorType : false);
                currentClampConfigurationToolStripMenuItem.Enabled = (selectedSensor != null ? selectedSensor.SensorType == CurrentClampSensorType : false);
            }
            else
            {
                calibrationModeButton.Enabled = false;
                calibrationModeButton.Checked = false;
                calibrationModeEnabledToolStripMenuItem.Enabled = false;
                calibrationModeEnabledToolStripMenuItem.Checked = false;
                woodWatchConfigurationToolStripMenuItem.Enabled = false;
                currentClampConfigurationToolStripMenuItem.Enabled = false;
            }
        }

        private void exportDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The mode is passed by enum name, "Logical" or "Physical".
            ExportCalibrationForm exportFrm = new ExportCalibrationForm(this.Model, this.Credentials, this.Display.ToString());
            exportFrm.ShowDialog();
        }

        private void importDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();

            // Loads the description table as an ID-to-text dictionary sorted by ID, plus the
            // default calibration rows, then compares the chosen workbook against them.
            // ToDictionary throws on a repeated description ID.
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    var taskModel = new SynergyTaskModel(Credentials, Settings.Default.RestUrl);
                    string filePath = Path.GetFullPath(dialog.FileName);
                    Dictionary<int, string> sensorCalibrationTypes = taskModel.GetCalibrationDescriptionTable().OrderBy(o => o.CalibrationDescriptionId).ToDictionary(x => x.CalibrationDescriptionId, x => x.CalibrationDescription);
                    List<SensorChannelCalibrationData> defaultCalibrationData = taskModel.GetDefaultCalibrationData();
                    ImportFromXlsxFile(filePath, sensorCalibrationTypes, defaultCalibrationData, taskModel);
                }
                catch (SecurityException)
                {
                    System.Windows.Forms.MessageBox.Show
                    (LocalisationResources.GetString("SecurityExceptionMessage"),
                    LocalisationResources.GetString("SecurityExceptionCaption"),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Information
                    );
                }
            }
        }

        /// <summary>
        /// Expects the first sheet whose name starts with "Calibration". Row 1 holds headers;
        /// columns 1, 3 and 5 give sensor ID, name and channel type on a sensor's first row;
        /// columns 6 and 7 give properties and channel number on every row; values start at column
        /// 8. Each value is compared with the server's data, and only changed values that also have
        /// a default-calibration match are sent for update, together with per-sensor audit entries.
        /// </summary>
        private void ImportFromXlsxFile(string filePath, Dictionary<int, string> sensorCalibrationColumns, List<SensorChannelCalibrationData> defaultCalibrationData, SynergyTaskModel taskModel)
        {

            using (ExcelPackage xlPackage = new ExcelPackage(new FileInfo(filePath)))
            {
                List<SensorChannelCalibrationData> allCalibrations = new List<SensorChannelCalibrationData>();
                Dictionary<int, string> importCalibrationTypes = new Dictionary<int, string>();
                List<SensorChannelCalibrationData> changedCalibrations = new List<SensorChannelCalibrationData>();
                List<SensorChannelCalibrationData> changedCalibrationsOrig = new List<SensorChannelCalibrationData>();
                // get the first calibration worksheet in the workbook
                var ws = xlPackage.Workbook.Worksheets
                                        .Where(w => w.Name.StartsWith("Calibration"))
                                        .FirstOrDefault();
                // No matching worksheet: the user sees an error and nothing is imported.
                if (ws == null)
                {
                    MessageBox.Show(this, LocalisationResources.GetString("RlImpCorruptFile"), LocalisationResources.GetString("OpenXlsxTitle"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Dimension is the used range. With data starting at row 1, totalRows is also the
                // last row number the loops below reach.
                int minRow = ws.Dimension.Start.Row;     //get start row
                int totalRows = ws.Dimension.End.Row - minRow + 1;     //get total rows
                int minColumn = ws.Dimension.Start.Column;   //get start column
                int totalCols = ws.Dimension.End.Column - minColumn + 1;

                List<SensorChannelCalibrationData> sensorsUpdate = new List<SensorChannelCalibrationData>();
                List<CalibrationChangeAudit> changeAuditData = new List<CalibrationChangeAudit>();

                string sAuditText = "Calibration sensor properties updated, Sensor Name: {0}";
                string sAuditInlineText = "CH{0} - {1}:{2}|";

                //Import headers
                for (int j = 7; j <= totalCols; j++)
                {

                    // Headers that match a known calibration description are recorded with their
                    // ID; unrecognised headers are skipped.
                    if (sensorCalibrationColumns.ContainsValue(ws.Cells[1, j].Value.ToString()))
                    {
                        var item = sensorCalibrationColumns.FirstOrDefault(x => x.Value == ws.Cells[1, j].Value.ToString());
                        importCalibrationTypes.Add(item.Key, item.Value);
                    }


                }
                //Import calibrations
                for (int i = 2; i <= totalRows; i++)
                {
                    // Calibration values are read from column 8 onward, with row 1 giving each
                    // column's description. The last column read is 7 plus the number of
                    // recognised header columns.
                    for (int j = 8; j <= importCalibrationTypes.Count + 7; j++)
                    {
                        // Parses with the current culture. Non-numeric text goes to
                        // AlternativeValue, and an empty cell leaves both Value and
                        // AlternativeValue null.
                        float tempFloat = 0;
                        bool isFloat = ws.Cells[i, j].Value != null ? float.TryParse(ws.Cells[i, j].Value.ToString(), out tempFloat) : false;
                        int k = 0;
                        int sensorIdUpw = 0;
                        string senortNameUpd = "";
                        int chTypeUpd = 0;

                        SensorChannelCalibrationData scd = new SensorChannelCalibrationData();
                        // A row with no sensor ID belongs to the nearest row above that has one.
                        // If the ID is on row 5 and rows 6 and 7 are blank in column 1, row 7
                        // looks at 7, 6, then 5.
                        while (sensorIdUpw == 0)
                        {
                            if (ws.Cells[i + k, 1].Value != null)
                            {
                                sensorIdUpw = int.Parse(ws.Cells[i + k, 1].Value.ToString());
                                senortNameUpd = ws.Cells[i + k, 3].Value.ToString();
                                chTypeUpd = int.Parse(ws.Cells[i + k, 5].Value.ToString());
                            }
                            else
                            {
                                k--;
                            }


                        }
                        scd.SensorId = sensorIdUpw;
                        scd.SensorName = senortNameUpd;
                        scd.SensorProperties = ws.Cells[i, 6].Value.ToString();
                        scd.CalibrationDescription = ws.Cells[1, j].Value.ToString();
                        // The description ID is found by matching this column's header text
                        // against the recognised headers.
                        scd.CalibrationDescriptionId = importCalibrationTypes.FirstOrDefault(x => x.Value == ws.Cells[1, j].Value.ToString()).Key;
                        scd.SensorChannelType = chTypeUpd;
                        scd.ChannelNumber = int.Parse(ws.Cells[i, 7].Value.ToString());
                        scd.Value = isFloat == false ? (float?)null : float.Parse(ws.Cells[i, j].Value.ToString());
                        scd.AlternativeValue = isFloat == false ? ws.Cells[i, j].Value != null ? ws.Cells[i, j].Value.ToString() : null : null;
                        allCalibrations.Add(scd);


                    }



                }
                //Find difference in only changed values
                var changedSensors = allCalibrations.Select(s => s.SensorId).ToList();
                var allSensors = taskModel.GetCalData(changedSensors);

                foreach (var item in allCalibrations)
                {
                    // With no default data, nothing is marked as changed and no update or audit is
                    // produced.
                    if (defaultCalibrationData != null)
                    {
                        // Counts default entries for the same properties, description and channel
                        // type. This tells whether the description applies to that kind of sensor
                        // channel.
                        var matchingValues = defaultCalibrationData.Where(w => w.SensorProperties == item.SensorProperties && w.CalibrationDescriptionId == item.CalibrationDescriptionId && w.SensorChannelType == item.SensorChannelType).Count();
                        // The server record for the same sensor, channel, properties and
                        // description whose numeric or text value differs from the imported one.
                        // Null means unchanged or not on the server.
                        var changedServerRecord = allSensors.Where(w => w.SensorId == item.SensorId && w.ChannelNumber == item.ChannelNumber
                            && w.SensorProperties == item.SensorProperties && w.CalibrationDescriptionId == item.CalibrationDescriptionId
                             && (w.AlternativeValue != item.AlternativeValue || w.Value != item.Value)).FirstOrDefault();
                        if (changedServerRecord != null)
                        {
                            changedCalibrations.Add(changedServerRecord);
                            changedCalibrationsOrig.Add(item);
                        }

                        var changedServerValues = allSensors.Where(w => w.SensorId == item.SensorId && w.ChannelNumber == item.ChannelNumber
      && w.SensorProperties == item.SensorProperties && w.CalibrationDescriptionId == item.CalibrationDescriptionId
       && (w.AlternativeValue != item.AlternativeValue || w.Value != item.Value)).Count();
                        // A value is sent only when it both applies by default and differs from
                        // the server.
                        if (matchingValues >= 1 && changedServerValues >= 1)
                        {
                            sensorsUpdate.Add(item);
                        }
                    }
                }

                // Group by sensor ID
                var sensors = changedCalibrations.Select(s => s.SensorId).Distinct().ToArray();
                for (var i = 0; i < sensors.Count(); i++)
                {
                    var sensor = changedCalibrations.Where(s => s.SensorId == sensors[i]).ToList();

                    var sensorOrig = changedCalibrationsOrig.Where(s => s.SensorId == sensors[i]).ToList();
                    var changedValues = "";
                    var changedValuesOrig = "";


                    if (sensorOrig.Count == sensor.Count)
                    {
                        for (var j = 0; j < sensorOrig.Count; j++)
                        {
                            // changedValuesOrig collects the server's current values and
                            // changedValues the imported ones. With format "CH{0} - {1}:{2}|",
                            // channel 2, description 5 and value 1.5 give "CH2 - 5:1.5|". Entries
                            // with both fields null or both set add nothing.
                            if (sensor[j].AlternativeValue != null && sensor[j].Value == null)
                            {
                                changedValuesOrig += string.Format(sAuditInlineText, sensor[j].ChannelNumber, sensor[j].CalibrationDescriptionId, sensor[j].AlternativeValue);

                            }
                            else if (sensor[j].AlternativeValue == null && sensor[j].Value != null)
                            {
                                changedValuesOrig += string.Format(sAuditInlineText, sensor[j].ChannelNumber, sensor[j].CalibrationDescriptionId, sensor[j].Value);

                            }
                            if (sensorOrig[j].AlternativeValue != null && sensorOrig[j].Value == null)
                            {
                                changedValues += string.Format(sAuditInlineText, sensorOrig[j].ChannelNumber, sensorOrig[j].CalibrationDescriptionId, sensorOrig[j].AlternativeValue);

                            }
                            else if (sensorOrig[j].AlternativeValue == null && sensorOrig[j].Value != null)
                            {
                                changedValues += string.Format(sAuditInlineText, sensorOrig[j].ChannelNumber, sensorOrig[j].CalibrationDescriptionId, sensorOrig[j].Value);

                            }



                        }
                        string tempAuditText = string.Format(sAuditText, sensorOrig.Select(s => s.SensorName).FirstOrDefault());
                        // One audit entry per changed sensor, timestamped in local time and
                        // attributed to the signed-in user name.
                        changeAuditData.Add(new CalibrationChangeAudit { ActivityName = tempAuditText, DateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), AuditUser = this.Credentials.Username, ActivityType = 1, AdditionalInfo = changedValues, AdditionalInfoOrig = changedValuesOrig});
                    }

                }

                // When no value qualifies, the method ends without any message.
                if (sensorsUpdate.Count > 0)
                {
                    // Updates are passed to ChunkBy with a size of 50 and audit entries with a
                    // size of 10, and both results go to the import task.
                    var chunks = sensorsUpdate.ChunkBy<SensorChannelCalibrationData>(50);
                    var auditchunks = changeAuditData.ChunkBy<CalibrationChangeAudit>(10);

                    var progressDialog = new TaskProgressDialog();

                    // The task reports progress and completion through the events below, which
                    // drive the progress dialog.
                    var importTask = new SynergyImportTask(Credentials, Settings.Default.RestUrl, chunks, auditchunks, filePath);
                    importTask.ProgressChanged += (s, e) =>
                    {
                        progressDialog.SetProgress(e.Complete, e.Total);
                    };
                    importTask.Complete += (s, e) =>
                    {
                        progressDialog.TaskComplete();
                    };

                    // Update runs on a pool thread, started once the modal progress dialog below is
                    // shown (a fast update would close it before it opens), so the dialog can keep
                    // processing messages. ShowDialog returns once the dialog closes.
                    var task = new System.Threading.Tasks.Task(
                                  () =>
                                  {
                                      importTask.Update();
                                  }
                                 );
                    progressDialog.Shown += (s, e) => task.Start();
                    // An update that fails to reach the service closes the dialog and shows the error.
                    task.ContinueWith(t =>
                    {
                        // Closes the dialog first so ShowDialog returns and the form is usable
                        // again. The message then shows the first inner exception of the failed
                        // task.
                        progressDialog.TaskComplete();
                        MainForm_WebConnectionError(this, new WebConnectionErrorEventArgs("Unable to connect to web-service", t.Exception.InnerException));
                    }, TaskContinuationOptions.OnlyOnFaulted);

                    // ShowDialog blocks until TaskComplete closes the dialog, from either the
                    // completion event or the fault continuation.
                    if (!progressDialog.IsDisposed)
                    {
                        progressDialog.ShowDialog(this);
                    }
                }
            }

        }

        private void importSensorDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ImportSensorData();
        }

        /// <summary>
        /// Hands the first selected sensor to FileImport with this form as owner; nothing happens
        /// with no selection.
        /// </summary>
        private void ImportSensorData()
        {
            var selectedSensors = GetGridSelectedSensors();
            if (selectedSensors.Count() > 0)
            {
                var importSensor = new FileImport();
                importSensor.ImportData(Credentials,selectedSensors.First(), this);
            }

        }

        /// <summary>
        /// Wired to the label's Click event in the designer; it does nothing.
        /// </summary>
        private void gridLabel_Click(object sender, EventArgs e)
        {

        }
    }
}
