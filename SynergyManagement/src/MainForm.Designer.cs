namespace Synergy.Management
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.mainSplitContainer = new System.Windows.Forms.SplitContainer();
            this.gridTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.mainDataGrid = new System.Windows.Forms.DataGridView();
            this.IDColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PhysicalIDColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StatusColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.TypeID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TypeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LatestReadingColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.HardwareSerialColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CalibrationDueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LoggingIntervalColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.InCalModeColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.gridContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.syncSelectedSensorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.calibrateSelectedSensorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadSelectedSensorsDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.setUpSR2ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.calibrationModeEnabledToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importSensorDataGridMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sensorPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gridRefreshButton = new System.Windows.Forms.Button();
            this.gridLabel = new System.Windows.Forms.Label();
            this.gridSensorListPanel = new System.Windows.Forms.TableLayoutPanel();
            this.gridTreeView = new System.Windows.Forms.TreeView();
            this.treeViewImageList = new System.Windows.Forms.ImageList(this.components);
            this.gridTreeViewLabel = new System.Windows.Forms.Label();
            this.treeViewRefreshButton = new System.Windows.Forms.Button();
            this.mainMenuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pageSetupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printPreviewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.eXITToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lastGridToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nextGridToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.sitesPhysicalGroupsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupsLogicalViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.calibrationModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewSensorPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.refreshAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tasksToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.syncSelectedDeviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.calibrateDeviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadSelectedSensorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.setUpSR2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sR2NetworkConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.woodWatchConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.currentClampConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.importSensorDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.managementToolHelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mainStatusStrip = new System.Windows.Forms.StatusStrip();
            this.gridPrintDialog = new System.Windows.Forms.PrintDialog();
            this.gridPrintDocument = new System.Drawing.Printing.PrintDocument();
            this.gridPageSetupDialog = new System.Windows.Forms.PageSetupDialog();
            this.BottomToolStripPanel = new System.Windows.Forms.ToolStripPanel();
            this.TopToolStripPanel = new System.Windows.Forms.ToolStripPanel();
            this.mainToolStrip = new System.Windows.Forms.ToolStrip();
            this.backButton = new System.Windows.Forms.ToolStripSplitButton();
            this.tempToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.forwardButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.logicalDisplayButton = new System.Windows.Forms.ToolStripButton();
            this.physicalDisplayButton = new System.Windows.Forms.ToolStripButton();
            this.calibrationModeButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.pageSetupToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.printToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.HelpToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.RightToolStripPanel = new System.Windows.Forms.ToolStripPanel();
            this.LeftToolStripPanel = new System.Windows.Forms.ToolStripPanel();
            this.ContentPanel = new System.Windows.Forms.ToolStripContentPanel();
            this.gridPrintPreviewDialog = new System.Windows.Forms.PrintPreviewDialog();
            this.refreshTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).BeginInit();
            this.mainSplitContainer.Panel1.SuspendLayout();
            this.mainSplitContainer.Panel2.SuspendLayout();
            this.mainSplitContainer.SuspendLayout();
            this.gridTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainDataGrid)).BeginInit();
            this.gridContextMenu.SuspendLayout();
            this.gridSensorListPanel.SuspendLayout();
            this.mainMenuStrip.SuspendLayout();
            this.mainToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainSplitContainer
            // 
            this.mainSplitContainer.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.mainSplitContainer, "mainSplitContainer");
            this.mainSplitContainer.Name = "mainSplitContainer";
            this.mainSplitContainer.Panel1.Controls.Add(this.gridTableLayoutPanel);
            this.mainSplitContainer.Panel2.Controls.Add(this.gridSensorListPanel);
            // 
            // gridTableLayoutPanel
            // 
            resources.ApplyResources(this.gridTableLayoutPanel, "gridTableLayoutPanel");
            this.gridTableLayoutPanel.Controls.Add(this.mainDataGrid, 1, 1);
            this.gridTableLayoutPanel.Controls.Add(this.gridRefreshButton, 1, 0);
            this.gridTableLayoutPanel.Controls.Add(this.gridLabel, 0, 0);
            this.gridTableLayoutPanel.Name = "gridTableLayoutPanel";
            // 
            // mainDataGrid
            // 
            this.mainDataGrid.AllowUserToAddRows = false;
            this.mainDataGrid.AllowUserToDeleteRows = false;
            this.mainDataGrid.AllowUserToOrderColumns = true;
            this.mainDataGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.mainDataGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mainDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.IDColumn,
            this.PhysicalIDColumn,
            this.NameColumn,
            this.StatusColumn,
            this.TypeID,
            this.TypeColumn,
            this.LatestReadingColumn,
            this.HardwareSerialColumn,
            this.CalibrationDueColumn,
            this.LoggingIntervalColumn,
            this.InCalModeColumn});
            this.gridTableLayoutPanel.SetColumnSpan(this.mainDataGrid, 2);
            this.mainDataGrid.ContextMenuStrip = this.gridContextMenu;
            resources.ApplyResources(this.mainDataGrid, "mainDataGrid");
            this.mainDataGrid.Name = "mainDataGrid";
            this.mainDataGrid.RowHeadersVisible = false;
            this.mainDataGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.mainDataGrid.SelectionChanged += new System.EventHandler(this.mainDataGrid_SelectionChanged);
            // 
            // IDColumn
            // 
            resources.ApplyResources(this.IDColumn, "IDColumn");
            this.IDColumn.Name = "IDColumn";
            this.IDColumn.ReadOnly = true;
            // 
            // PhysicalIDColumn
            // 
            resources.ApplyResources(this.PhysicalIDColumn, "PhysicalIDColumn");
            this.PhysicalIDColumn.Name = "PhysicalIDColumn";
            this.PhysicalIDColumn.ReadOnly = true;
            // 
            // NameColumn
            // 
            resources.ApplyResources(this.NameColumn, "NameColumn");
            this.NameColumn.Name = "NameColumn";
            this.NameColumn.ReadOnly = true;
            // 
            // StatusColumn
            // 
            resources.ApplyResources(this.StatusColumn, "StatusColumn");
            this.StatusColumn.Name = "StatusColumn";
            this.StatusColumn.ReadOnly = true;
            // 
            // TypeID
            // 
            resources.ApplyResources(this.TypeID, "TypeID");
            this.TypeID.Name = "TypeID";
            this.TypeID.ReadOnly = true;
            // 
            // TypeColumn
            // 
            resources.ApplyResources(this.TypeColumn, "TypeColumn");
            this.TypeColumn.Name = "TypeColumn";
            this.TypeColumn.ReadOnly = true;
            // 
            // LatestReadingColumn
            // 
            resources.ApplyResources(this.LatestReadingColumn, "LatestReadingColumn");
            this.LatestReadingColumn.Name = "LatestReadingColumn";
            this.LatestReadingColumn.ReadOnly = true;
            // 
            // HardwareSerialColumn
            // 
            resources.ApplyResources(this.HardwareSerialColumn, "HardwareSerialColumn");
            this.HardwareSerialColumn.Name = "HardwareSerialColumn";
            this.HardwareSerialColumn.ReadOnly = true;
            // 
            // CalibrationDueColumn
            // 
            resources.ApplyResources(this.CalibrationDueColumn, "CalibrationDueColumn");
            this.CalibrationDueColumn.Name = "CalibrationDueColumn";
            this.CalibrationDueColumn.ReadOnly = true;
            // 
            // LoggingIntervalColumn
            // 
            resources.ApplyResources(this.LoggingIntervalColumn, "LoggingIntervalColumn");
            this.LoggingIntervalColumn.Name = "LoggingIntervalColumn";
            this.LoggingIntervalColumn.ReadOnly = true;
            // 
            // InCalModeColumn
            // 
            resources.ApplyResources(this.InCalModeColumn, "InCalModeColumn");
            this.InCalModeColumn.Name = "InCalModeColumn";
            // 
            // gridContextMenu
            // 
            this.gridContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.syncSelectedSensorToolStripMenuItem,
            this.calibrateSelectedSensorToolStripMenuItem,
            this.downloadSelectedSensorsDataToolStripMenuItem,
            this.toolStripSeparator11,
            this.setUpSR2ToolStripMenuItem1,
            this.calibrationModeEnabledToolStripMenuItem,
            this.importSensorDataGridMenuItem,
            this.sensorPropertiesToolStripMenuItem});
            this.gridContextMenu.Name = "gridContextMenu";
            resources.ApplyResources(this.gridContextMenu, "gridContextMenu");
            // 
            // syncSelectedSensorToolStripMenuItem
            // 
            this.syncSelectedSensorToolStripMenuItem.Name = "syncSelectedSensorToolStripMenuItem";
            resources.ApplyResources(this.syncSelectedSensorToolStripMenuItem, "syncSelectedSensorToolStripMenuItem");
            this.syncSelectedSensorToolStripMenuItem.Click += new System.EventHandler(this.syncSelectedSensorToolStripMenuItem_Click);
            // 
            // calibrateSelectedSensorToolStripMenuItem
            // 
            this.calibrateSelectedSensorToolStripMenuItem.Name = "calibrateSelectedSensorToolStripMenuItem";
            resources.ApplyResources(this.calibrateSelectedSensorToolStripMenuItem, "calibrateSelectedSensorToolStripMenuItem");
            this.calibrateSelectedSensorToolStripMenuItem.Click += new System.EventHandler(this.calibrateSelectedSensorToolStripMenuItem_Click);
            // 
            // downloadSelectedSensorsDataToolStripMenuItem
            // 
            this.downloadSelectedSensorsDataToolStripMenuItem.Name = "downloadSelectedSensorsDataToolStripMenuItem";
            resources.ApplyResources(this.downloadSelectedSensorsDataToolStripMenuItem, "downloadSelectedSensorsDataToolStripMenuItem");
            this.downloadSelectedSensorsDataToolStripMenuItem.Click += new System.EventHandler(this.downloadSelectedSensorsDataToolStripMenuItem_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            resources.ApplyResources(this.toolStripSeparator11, "toolStripSeparator11");
            // 
            // setUpSR2ToolStripMenuItem1
            // 
            this.setUpSR2ToolStripMenuItem1.Name = "setUpSR2ToolStripMenuItem1";
            resources.ApplyResources(this.setUpSR2ToolStripMenuItem1, "setUpSR2ToolStripMenuItem1");
            this.setUpSR2ToolStripMenuItem1.Click += new System.EventHandler(this.setUpSR2ToolStripMenuItem1_Click);
            // 
            // calibrationModeEnabledToolStripMenuItem
            // 
            this.calibrationModeEnabledToolStripMenuItem.Checked = true;
            this.calibrationModeEnabledToolStripMenuItem.CheckOnClick = true;
            this.calibrationModeEnabledToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            resources.ApplyResources(this.calibrationModeEnabledToolStripMenuItem, "calibrationModeEnabledToolStripMenuItem");
            this.calibrationModeEnabledToolStripMenuItem.Name = "calibrationModeEnabledToolStripMenuItem";
            this.calibrationModeEnabledToolStripMenuItem.Click += new System.EventHandler(this.calibrationModeEnabledToolStripMenuItem_Click);
            // 
            // importSensorDataGridMenuItem
            // 
            this.importSensorDataGridMenuItem.Name = "importSensorDataGridMenuItem";
            resources.ApplyResources(this.importSensorDataGridMenuItem, "importSensorDataGridMenuItem");
            this.importSensorDataGridMenuItem.Click += new System.EventHandler(this.importSensorDataToolStripMenuItem_Click);
            // 
            // sensorPropertiesToolStripMenuItem
            // 
            this.sensorPropertiesToolStripMenuItem.Name = "sensorPropertiesToolStripMenuItem";
            resources.ApplyResources(this.sensorPropertiesToolStripMenuItem, "sensorPropertiesToolStripMenuItem");
            this.sensorPropertiesToolStripMenuItem.Click += new System.EventHandler(this.sensorPropertiesToolStripMenuItem_Click);
            // 
            // gridRefreshButton
            // 
            this.gridRefreshButton.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.gridRefreshButton, "gridRefreshButton");
            this.gridRefreshButton.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.gridRefreshButton.FlatAppearance.BorderSize = 2;
            this.gridRefreshButton.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.gridRefreshButton.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.gridRefreshButton.Image = global::Synergy.Management.Properties.Resources.Refresh;
            this.gridRefreshButton.Name = "gridRefreshButton";
            this.gridRefreshButton.UseVisualStyleBackColor = false;
            this.gridRefreshButton.Click += new System.EventHandler(this.gridRefreshButton_Click);
            // 
            // gridLabel
            // 
            this.gridLabel.AutoEllipsis = true;
            this.gridLabel.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.gridLabel, "gridLabel");
            this.gridLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gridLabel.Name = "gridLabel";
            this.gridLabel.UseCompatibleTextRendering = true;
            this.gridLabel.Click += new System.EventHandler(this.gridLabel_Click);
            // 
            // gridSensorListPanel
            // 
            resources.ApplyResources(this.gridSensorListPanel, "gridSensorListPanel");
            this.gridSensorListPanel.Controls.Add(this.gridTreeView, 0, 1);
            this.gridSensorListPanel.Controls.Add(this.gridTreeViewLabel, 0, 0);
            this.gridSensorListPanel.Controls.Add(this.treeViewRefreshButton, 1, 0);
            this.gridSensorListPanel.Name = "gridSensorListPanel";
            // 
            // gridTreeView
            // 
            this.gridTreeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.gridSensorListPanel.SetColumnSpan(this.gridTreeView, 2);
            resources.ApplyResources(this.gridTreeView, "gridTreeView");
            this.gridTreeView.HideSelection = false;
            this.gridTreeView.ImageList = this.treeViewImageList;
            this.gridTreeView.Name = "gridTreeView";
            this.gridTreeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.TreeView_NodeMouseClick);
            // 
            // treeViewImageList
            // 
            this.treeViewImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeViewImageList.ImageStream")));
            this.treeViewImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.treeViewImageList.Images.SetKeyName(0, "LogicalGroup.png");
            this.treeViewImageList.Images.SetKeyName(1, "ViewTop.png");
            this.treeViewImageList.Images.SetKeyName(2, "Table.png");
            // 
            // gridTreeViewLabel
            // 
            this.gridTreeViewLabel.AutoEllipsis = true;
            this.gridTreeViewLabel.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.gridTreeViewLabel, "gridTreeViewLabel");
            this.gridTreeViewLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gridTreeViewLabel.Name = "gridTreeViewLabel";
            this.gridTreeViewLabel.UseCompatibleTextRendering = true;
            // 
            // treeViewRefreshButton
            // 
            this.treeViewRefreshButton.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.treeViewRefreshButton, "treeViewRefreshButton");
            this.treeViewRefreshButton.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.treeViewRefreshButton.FlatAppearance.BorderSize = 2;
            this.treeViewRefreshButton.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.treeViewRefreshButton.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.treeViewRefreshButton.Image = global::Synergy.Management.Properties.Resources.Refresh;
            this.treeViewRefreshButton.Name = "treeViewRefreshButton";
            this.treeViewRefreshButton.UseVisualStyleBackColor = false;
            this.treeViewRefreshButton.Click += new System.EventHandler(this.treeViewRefreshButton_Click);
            // 
            // mainMenuStrip
            // 
            resources.ApplyResources(this.mainMenuStrip, "mainMenuStrip");
            this.mainMenuStrip.BackColor = System.Drawing.SystemColors.Control;
            this.mainMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.tasksToolStripMenuItem,
            this.helpToolStripMenuItem,
            this.dataToolStripMenuItem});
            this.mainMenuStrip.Name = "mainMenuStrip";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pageSetupToolStripMenuItem,
            this.printPreviewToolStripMenuItem,
            this.printToolStripMenuItem,
            this.toolStripSeparator6,
            this.eXITToolStripMenuItem,
            this.toolStripSeparator8});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // pageSetupToolStripMenuItem
            // 
            this.pageSetupToolStripMenuItem.Image = global::Synergy.Management.Properties.Resources.PrintSetup;
            this.pageSetupToolStripMenuItem.Name = "pageSetupToolStripMenuItem";
            resources.ApplyResources(this.pageSetupToolStripMenuItem, "pageSetupToolStripMenuItem");
            this.pageSetupToolStripMenuItem.Click += new System.EventHandler(this.pageSetupToolStripMenuItem_Click);
            // 
            // printPreviewToolStripMenuItem
            // 
            this.printPreviewToolStripMenuItem.Name = "printPreviewToolStripMenuItem";
            resources.ApplyResources(this.printPreviewToolStripMenuItem, "printPreviewToolStripMenuItem");
            this.printPreviewToolStripMenuItem.Click += new System.EventHandler(this.printPreviewToolStripMenuItem_Click);
            // 
            // printToolStripMenuItem
            // 
            this.printToolStripMenuItem.Image = global::Synergy.Management.Properties.Resources.Print;
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            resources.ApplyResources(this.printToolStripMenuItem, "printToolStripMenuItem");
            this.printToolStripMenuItem.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // eXITToolStripMenuItem
            // 
            this.eXITToolStripMenuItem.Image = global::Synergy.Management.Properties.Resources.Close;
            this.eXITToolStripMenuItem.Name = "eXITToolStripMenuItem";
            resources.ApplyResources(this.eXITToolStripMenuItem, "eXITToolStripMenuItem");
            this.eXITToolStripMenuItem.Click += new System.EventHandler(this.Exit_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lastGridToolStripMenuItem,
            this.nextGridToolStripMenuItem,
            this.toolStripSeparator5,
            this.sitesPhysicalGroupsToolStripMenuItem,
            this.groupsLogicalViewToolStripMenuItem,
            this.calibrationModeToolStripMenuItem,
            this.viewSensorPropertiesToolStripMenuItem,
            this.toolStripSeparator3,
            this.refreshAllToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            resources.ApplyResources(this.viewToolStripMenuItem, "viewToolStripMenuItem");
            // 
            // lastGridToolStripMenuItem
            // 
            this.lastGridToolStripMenuItem.Image = global::Synergy.Management.Properties.Resources.Previous;
            this.lastGridToolStripMenuItem.Name = "lastGridToolStripMenuItem";
            resources.ApplyResources(this.lastGridToolStripMenuItem, "lastGridToolStripMenuItem");
            this.lastGridToolStripMenuItem.Click += new System.EventHandler(this.lastGridToolStripMenuItem_Click);
            // 
            // nextGridToolStripMenuItem
            // 
            this.nextGridToolStripMenuItem.Image = global::Synergy.Management.Properties.Resources.Next;
            this.nextGridToolStripMenuItem.Name = "nextGridToolStripMenuItem";
            resources.ApplyResources(this.nextGridToolStripMenuItem, "nextGridToolStripMenuItem");
            this.nextGridToolStripMenuItem.Click += new System.EventHandler(this.nextGridToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // sitesPhysicalGroupsToolStripMenuItem
            // 
            this.sitesPhysicalGroupsToolStripMenuItem.CheckOnClick = true;
            this.sitesPhysicalGroupsToolStripMenuItem.Image = global::Synergy.Management.Properties.Resources.PhysicalGroup;
            this.sitesPhysicalGroupsToolStripMenuItem.Name = "sitesPhysicalGroupsToolStripMenuItem";
            resources.ApplyResources(this.sitesPhysicalGroupsToolStripMenuItem, "sitesPhysicalGroupsToolStripMenuItem");
            this.sitesPhysicalGroupsToolStripMenuItem.Click += new System.EventHandler(this.PhysicalDisplay_Click);
            // 
            // groupsLogicalViewToolStripMenuItem
            // 
            this.groupsLogicalViewToolStripMenuItem.CheckOnClick = true;
            this.groupsLogicalViewToolStripMenuItem.Image = global::Synergy.Management.Properties.Resources.LogicalGroup;
            this.groupsLogicalViewToolStripMenuItem.Name = "groupsLogicalViewToolStripMenuItem";
            resources.ApplyResources(this.groupsLogicalViewToolStripMenuItem, "groupsLogicalViewToolStripMenuItem");
            this.groupsLogicalViewToolStripMenuItem.Click += new System.EventHandler(this.LogicalDisplay_Click);
            // 
            // calibrationModeToolStripMenuItem
            // 
            this.calibrationModeToolStripMenuItem.CheckOnClick = true;
            this.calibrationModeToolStripMenuItem.Image = global::Synergy.Management.Properties.Resources.CalibrateMode;
            this.calibrationModeToolStripMenuItem.Name = "calibrationModeToolStripMenuItem";
            resources.ApplyResources(this.calibrationModeToolStripMenuItem, "calibrationModeToolStripMenuItem");
            this.calibrationModeToolStripMenuItem.Click += new System.EventHandler(this.calibrationModeToolStripMenuItem_Click);
            // 
            // viewSensorPropertiesToolStripMenuItem
            // 
            this.viewSensorPropertiesToolStripMenuItem.Name = "viewSensorPropertiesToolStripMenuItem";
            resources.ApplyResources(this.viewSensorPropertiesToolStripMenuItem, "viewSensorPropertiesToolStripMenuItem");
            this.viewSensorPropertiesToolStripMenuItem.Click += new System.EventHandler(this.viewSensorPropertiesToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // refreshAllToolStripMenuItem
            // 
            this.refreshAllToolStripMenuItem.Image = global::Synergy.Management.Properties.Resources.Refresh;
            this.refreshAllToolStripMenuItem.Name = "refreshAllToolStripMenuItem";
            resources.ApplyResources(this.refreshAllToolStripMenuItem, "refreshAllToolStripMenuItem");
            this.refreshAllToolStripMenuItem.Click += new System.EventHandler(this.refreshAllToolStripMenuItem_Click);
            // 
            // tasksToolStripMenuItem
            // 
            this.tasksToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.syncSelectedDeviceToolStripMenuItem,
            this.calibrateDeviceToolStripMenuItem,
            this.downloadSelectedSensorToolStripMenuItem,
            this.toolStripSeparator12,
            this.setUpSR2ToolStripMenuItem,
            this.sR2NetworkConfigurationToolStripMenuItem,
            this.toolStripSeparator13,
            this.woodWatchConfigurationToolStripMenuItem,
            this.currentClampConfigurationToolStripMenuItem,
            this.toolStripSeparator4,
            this.importSensorDataToolStripMenuItem});
            this.tasksToolStripMenuItem.Name = "tasksToolStripMenuItem";
            resources.ApplyResources(this.tasksToolStripMenuItem, "tasksToolStripMenuItem");
            // 
            // syncSelectedDeviceToolStripMenuItem
            // 
            this.syncSelectedDeviceToolStripMenuItem.Name = "syncSelectedDeviceToolStripMenuItem";
            resources.ApplyResources(this.syncSelectedDeviceToolStripMenuItem, "syncSelectedDeviceToolStripMenuItem");
            this.syncSelectedDeviceToolStripMenuItem.Click += new System.EventHandler(this.syncSelectedDeviceToolStripMenuItem_Click);
            // 
            // calibrateDeviceToolStripMenuItem
            // 
            this.calibrateDeviceToolStripMenuItem.Name = "calibrateDeviceToolStripMenuItem";
            resources.ApplyResources(this.calibrateDeviceToolStripMenuItem, "calibrateDeviceToolStripMenuItem");
            this.calibrateDeviceToolStripMenuItem.Click += new System.EventHandler(this.calibrateDeviceToolStripMenuItem_Click);
            // 
            // downloadSelectedSensorToolStripMenuItem
            // 
            this.downloadSelectedSensorToolStripMenuItem.Name = "downloadSelectedSensorToolStripMenuItem";
            resources.ApplyResources(this.downloadSelectedSensorToolStripMenuItem, "downloadSelectedSensorToolStripMenuItem");
            this.downloadSelectedSensorToolStripMenuItem.Click += new System.EventHandler(this.downloadSelectedSensorToolStripMenuItem_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            resources.ApplyResources(this.toolStripSeparator12, "toolStripSeparator12");
            // 
            // setUpSR2ToolStripMenuItem
            // 
            this.setUpSR2ToolStripMenuItem.Name = "setUpSR2ToolStripMenuItem";
            resources.ApplyResources(this.setUpSR2ToolStripMenuItem, "setUpSR2ToolStripMenuItem");
            this.setUpSR2ToolStripMenuItem.Click += new System.EventHandler(this.setUpSR2ToolStripMenuItem_Click);
            // 
            // sR2NetworkConfigurationToolStripMenuItem
            // 
            this.sR2NetworkConfigurationToolStripMenuItem.Name = "sR2NetworkConfigurationToolStripMenuItem";
            resources.ApplyResources(this.sR2NetworkConfigurationToolStripMenuItem, "sR2NetworkConfigurationToolStripMenuItem");
            this.sR2NetworkConfigurationToolStripMenuItem.Click += new System.EventHandler(this.sR2NetworkConfigurationToolStripMenuItem_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            resources.ApplyResources(this.toolStripSeparator13, "toolStripSeparator13");
            // 
            // woodWatchConfigurationToolStripMenuItem
            // 
            resources.ApplyResources(this.woodWatchConfigurationToolStripMenuItem, "woodWatchConfigurationToolStripMenuItem");
            this.woodWatchConfigurationToolStripMenuItem.Name = "woodWatchConfigurationToolStripMenuItem";
            this.woodWatchConfigurationToolStripMenuItem.Click += new System.EventHandler(this.woodWatchConfigurationToolStripMenuItem_Click);
            // 
            // currentClampConfigurationToolStripMenuItem
            // 
            resources.ApplyResources(this.currentClampConfigurationToolStripMenuItem, "currentClampConfigurationToolStripMenuItem");
            this.currentClampConfigurationToolStripMenuItem.Name = "currentClampConfigurationToolStripMenuItem";
            this.currentClampConfigurationToolStripMenuItem.Click += new System.EventHandler(this.currentClampConfigurationToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // importSensorDataToolStripMenuItem
            // 
            this.importSensorDataToolStripMenuItem.Name = "importSensorDataToolStripMenuItem";
            resources.ApplyResources(this.importSensorDataToolStripMenuItem, "importSensorDataToolStripMenuItem");
            this.importSensorDataToolStripMenuItem.Click += new System.EventHandler(this.importSensorDataToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.managementToolHelpToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            // 
            // managementToolHelpToolStripMenuItem
            // 
            this.managementToolHelpToolStripMenuItem.Image = global::Synergy.Management.Properties.Resources.Help;
            this.managementToolHelpToolStripMenuItem.Name = "managementToolHelpToolStripMenuItem";
            resources.ApplyResources(this.managementToolHelpToolStripMenuItem, "managementToolHelpToolStripMenuItem");
            this.managementToolHelpToolStripMenuItem.Click += new System.EventHandler(this.managementToolHelpToolStripMenuItem_Click);
            // 
            // dataToolStripMenuItem
            // 
            this.dataToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.importDataToolStripMenuItem,
            this.exportDataToolStripMenuItem});
            this.dataToolStripMenuItem.Name = "dataToolStripMenuItem";
            resources.ApplyResources(this.dataToolStripMenuItem, "dataToolStripMenuItem");
            // 
            // importDataToolStripMenuItem
            // 
            this.importDataToolStripMenuItem.Name = "importDataToolStripMenuItem";
            resources.ApplyResources(this.importDataToolStripMenuItem, "importDataToolStripMenuItem");
            this.importDataToolStripMenuItem.Click += new System.EventHandler(this.importDataToolStripMenuItem_Click);
            // 
            // exportDataToolStripMenuItem
            // 
            this.exportDataToolStripMenuItem.Name = "exportDataToolStripMenuItem";
            resources.ApplyResources(this.exportDataToolStripMenuItem, "exportDataToolStripMenuItem");
            this.exportDataToolStripMenuItem.Click += new System.EventHandler(this.exportDataToolStripMenuItem_Click);
            // 
            // mainStatusStrip
            // 
            resources.ApplyResources(this.mainStatusStrip, "mainStatusStrip");
            this.mainStatusStrip.Name = "mainStatusStrip";
            // 
            // gridPrintDialog
            // 
            this.gridPrintDialog.Document = this.gridPrintDocument;
            this.gridPrintDialog.UseEXDialog = true;
            // 
            // gridPrintDocument
            // 
            this.gridPrintDocument.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.gridPrintDocument_BeginPrint);
            this.gridPrintDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.gridPrintDocument_PrintPage);
            // 
            // gridPageSetupDialog
            // 
            this.gridPageSetupDialog.Document = this.gridPrintDocument;
            // 
            // BottomToolStripPanel
            // 
            resources.ApplyResources(this.BottomToolStripPanel, "BottomToolStripPanel");
            this.BottomToolStripPanel.Name = "BottomToolStripPanel";
            this.BottomToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.BottomToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            // 
            // TopToolStripPanel
            // 
            resources.ApplyResources(this.TopToolStripPanel, "TopToolStripPanel");
            this.TopToolStripPanel.Name = "TopToolStripPanel";
            this.TopToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.TopToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            // 
            // mainToolStrip
            // 
            this.mainToolStrip.AllowMerge = false;
            resources.ApplyResources(this.mainToolStrip, "mainToolStrip");
            this.mainToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.mainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.backButton,
            this.forwardButton,
            this.toolStripSeparator1,
            this.logicalDisplayButton,
            this.physicalDisplayButton,
            this.calibrationModeButton,
            this.toolStripSeparator2,
            this.pageSetupToolStripButton,
            this.printToolStripButton,
            this.toolStripSeparator7,
            this.HelpToolStripButton});
            this.mainToolStrip.Name = "mainToolStrip";
            this.mainToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.mainToolStrip.Stretch = true;
            // 
            // backButton
            // 
            this.backButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.backButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tempToolStripMenuItem});
            resources.ApplyResources(this.backButton, "backButton");
            this.backButton.Image = global::Synergy.Management.Properties.Resources.Back;
            this.backButton.Name = "backButton";
            this.backButton.ButtonClick += new System.EventHandler(this.backButton_Click);
            // 
            // tempToolStripMenuItem
            // 
            this.tempToolStripMenuItem.Name = "tempToolStripMenuItem";
            resources.ApplyResources(this.tempToolStripMenuItem, "tempToolStripMenuItem");
            // 
            // forwardButton
            // 
            this.forwardButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.forwardButton, "forwardButton");
            this.forwardButton.Image = global::Synergy.Management.Properties.Resources.Forward;
            this.forwardButton.Name = "forwardButton";
            this.forwardButton.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.forwardButton.Click += new System.EventHandler(this.ForwardButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // logicalDisplayButton
            // 
            this.logicalDisplayButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.logicalDisplayButton.Image = global::Synergy.Management.Properties.Resources.LogicalGroup;
            resources.ApplyResources(this.logicalDisplayButton, "logicalDisplayButton");
            this.logicalDisplayButton.Name = "logicalDisplayButton";
            this.logicalDisplayButton.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.logicalDisplayButton.Click += new System.EventHandler(this.LogicalDisplay_Click);
            // 
            // physicalDisplayButton
            // 
            this.physicalDisplayButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.physicalDisplayButton.Image = global::Synergy.Management.Properties.Resources.PhysicalGroup;
            resources.ApplyResources(this.physicalDisplayButton, "physicalDisplayButton");
            this.physicalDisplayButton.Name = "physicalDisplayButton";
            this.physicalDisplayButton.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.physicalDisplayButton.Click += new System.EventHandler(this.PhysicalDisplay_Click);
            // 
            // calibrationModeButton
            // 
            this.calibrationModeButton.CheckOnClick = true;
            this.calibrationModeButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.calibrationModeButton, "calibrationModeButton");
            this.calibrationModeButton.Image = global::Synergy.Management.Properties.Resources.CalibrateMode;
            this.calibrationModeButton.Name = "calibrationModeButton";
            this.calibrationModeButton.Click += new System.EventHandler(this.calibrationModeButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // pageSetupToolStripButton
            // 
            this.pageSetupToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.pageSetupToolStripButton.Image = global::Synergy.Management.Properties.Resources.PrintSetup;
            resources.ApplyResources(this.pageSetupToolStripButton, "pageSetupToolStripButton");
            this.pageSetupToolStripButton.Name = "pageSetupToolStripButton";
            this.pageSetupToolStripButton.Click += new System.EventHandler(this.pageSetupToolStripButton_Click);
            // 
            // printToolStripButton
            // 
            this.printToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.printToolStripButton.Image = global::Synergy.Management.Properties.Resources.Print;
            resources.ApplyResources(this.printToolStripButton, "printToolStripButton");
            this.printToolStripButton.Name = "printToolStripButton";
            this.printToolStripButton.Click += new System.EventHandler(this.printToolStripButton_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // HelpToolStripButton
            // 
            this.HelpToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.HelpToolStripButton.Image = global::Synergy.Management.Properties.Resources.Help;
            resources.ApplyResources(this.HelpToolStripButton, "HelpToolStripButton");
            this.HelpToolStripButton.Name = "HelpToolStripButton";
            this.HelpToolStripButton.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.HelpToolStripButton.Click += new System.EventHandler(this.HelpToolStripButton_Click);
            // 
            // RightToolStripPanel
            // 
            resources.ApplyResources(this.RightToolStripPanel, "RightToolStripPanel");
            this.RightToolStripPanel.Name = "RightToolStripPanel";
            this.RightToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.RightToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            // 
            // LeftToolStripPanel
            // 
            resources.ApplyResources(this.LeftToolStripPanel, "LeftToolStripPanel");
            this.LeftToolStripPanel.Name = "LeftToolStripPanel";
            this.LeftToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.LeftToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            // 
            // ContentPanel
            // 
            resources.ApplyResources(this.ContentPanel, "ContentPanel");
            // 
            // gridPrintPreviewDialog
            // 
            resources.ApplyResources(this.gridPrintPreviewDialog, "gridPrintPreviewDialog");
            this.gridPrintPreviewDialog.Document = this.gridPrintDocument;
            this.gridPrintPreviewDialog.Name = "gridPrintPreviewDialog";
            // 
            // refreshTimer
            // 
            this.refreshTimer.Interval = 30000;
            this.refreshTimer.Tick += new System.EventHandler(this.refreshTimer_Tick);
            // 
            // MainForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.mainSplitContainer);
            this.Controls.Add(this.mainToolStrip);
            this.Controls.Add(this.mainMenuStrip);
            this.Controls.Add(this.mainStatusStrip);
            this.DoubleBuffered = true;
            this.MainMenuStrip = this.mainMenuStrip;
            this.Name = "MainForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.mainSplitContainer.Panel1.ResumeLayout(false);
            this.mainSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).EndInit();
            this.mainSplitContainer.ResumeLayout(false);
            this.gridTableLayoutPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainDataGrid)).EndInit();
            this.gridContextMenu.ResumeLayout(false);
            this.gridSensorListPanel.ResumeLayout(false);
            this.mainMenuStrip.ResumeLayout(false);
            this.mainMenuStrip.PerformLayout();
            this.mainToolStrip.ResumeLayout(false);
            this.mainToolStrip.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.MenuStrip mainMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.StatusStrip mainStatusStrip;
        private System.Windows.Forms.SplitContainer mainSplitContainer;
        private System.Windows.Forms.TableLayoutPanel gridTableLayoutPanel;
        private System.Windows.Forms.Label gridLabel;
        private System.Windows.Forms.DataGridView mainDataGrid;
        private System.Windows.Forms.TableLayoutPanel gridSensorListPanel;
        private System.Windows.Forms.TreeView gridTreeView;
        private System.Windows.Forms.Label gridTreeViewLabel;
        private System.Windows.Forms.ImageList treeViewImageList;
        private System.Windows.Forms.ToolStripMenuItem eXITToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sitesPhysicalGroupsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem groupsLogicalViewToolStripMenuItem;
        private System.Windows.Forms.Button gridRefreshButton;
        private System.Windows.Forms.Button treeViewRefreshButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem refreshAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lastGridToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nextGridToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pageSetupToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.PrintDialog gridPrintDialog;
        private System.Windows.Forms.PageSetupDialog gridPageSetupDialog;
        private System.Drawing.Printing.PrintDocument gridPrintDocument;
        private System.Windows.Forms.ToolStripPanel BottomToolStripPanel;
        private System.Windows.Forms.ToolStripPanel TopToolStripPanel;
        private System.Windows.Forms.ToolStrip mainToolStrip;
        private System.Windows.Forms.ToolStripSplitButton backButton;
        private System.Windows.Forms.ToolStripMenuItem tempToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton forwardButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton logicalDisplayButton;
        private System.Windows.Forms.ToolStripButton physicalDisplayButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton pageSetupToolStripButton;
        private System.Windows.Forms.ToolStripButton printToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripButton HelpToolStripButton;
        private System.Windows.Forms.ToolStripPanel RightToolStripPanel;
        private System.Windows.Forms.ToolStripPanel LeftToolStripPanel;
        private System.Windows.Forms.ToolStripContentPanel ContentPanel;
        private System.Windows.Forms.ToolStripMenuItem printPreviewToolStripMenuItem;
        private System.Windows.Forms.PrintPreviewDialog gridPrintPreviewDialog;
        private System.Windows.Forms.ContextMenuStrip gridContextMenu;
        private System.Windows.Forms.ToolStripMenuItem tasksToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem syncSelectedDeviceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem calibrateDeviceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem downloadSelectedSensorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setUpSR2ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem syncSelectedSensorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem calibrateSelectedSensorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem downloadSelectedSensorsDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setUpSR2ToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem managementToolHelpToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripMenuItem sR2NetworkConfigurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem woodWatchConfigurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem currentClampConfigurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripMenuItem calibrationModeToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton calibrationModeButton;
        private System.Windows.Forms.Timer refreshTimer;
        private System.Windows.Forms.ToolStripMenuItem calibrationModeEnabledToolStripMenuItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn IDColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn PhysicalIDColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn NameColumn;
        private System.Windows.Forms.DataGridViewImageColumn StatusColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn TypeID;
        private System.Windows.Forms.DataGridViewTextBoxColumn TypeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn LatestReadingColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn HardwareSerialColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn CalibrationDueColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn LoggingIntervalColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn InCalModeColumn;
        private System.Windows.Forms.ToolStripMenuItem dataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem importSensorDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importSensorDataGridMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sensorPropertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewSensorPropertiesToolStripMenuItem;
    }
}
