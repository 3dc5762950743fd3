namespace Synergy.Management
{
    partial class SyncDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SyncDialog));
            this.btnSync = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblTransmitIntervalTitle = new System.Windows.Forms.Label();
            this.lblShowAlarmsTitle = new System.Windows.Forms.Label();
            this.lblAlarmFlashRateTitle = new System.Windows.Forms.Label();
            this.lblCalibrationModeTitle = new System.Windows.Forms.Label();
            this.lblTxInCalibrationModeTitle = new System.Windows.Forms.Label();
            this.lblEnableLoggingTitle = new System.Windows.Forms.Label();
            this.chkboxEnableLogging = new System.Windows.Forms.CheckBox();
            this.chkboxTxInCalibrationMode = new System.Windows.Forms.CheckBox();
            this.chkboxCalibrationMode = new System.Windows.Forms.CheckBox();
            this.chkboxShowAlarms = new System.Windows.Forms.CheckBox();
            this.cmbAlarmFlashRate = new System.Windows.Forms.ComboBox();
            this.cmbTxInterval = new System.Windows.Forms.ComboBox();
            this.timerDeviceRefresh = new System.Windows.Forms.Timer(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.lblSensorNameTitle = new System.Windows.Forms.Label();
            this.lblSerialNumberTitle = new System.Windows.Forms.Label();
            this.lblIdNumberTitle = new System.Windows.Forms.Label();
            this.lblSensorName = new System.Windows.Forms.Label();
            this.lblIdNumber = new System.Windows.Forms.Label();
            this.lblSerialNumber = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSync
            // 
            this.btnSync.Location = new System.Drawing.Point(211, 348);
            this.btnSync.Name = "btnSync";
            this.btnSync.Size = new System.Drawing.Size(121, 23);
            this.btnSync.TabIndex = 0;
            this.btnSync.Text = "Synchronise";
            this.btnSync.UseVisualStyleBackColor = true;
            this.btnSync.Click += new System.EventHandler(this.btnSync_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(338, 348);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblTransmitIntervalTitle
            // 
            this.lblTransmitIntervalTitle.AutoSize = true;
            this.lblTransmitIntervalTitle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTransmitIntervalTitle.Location = new System.Drawing.Point(78, 89);
            this.lblTransmitIntervalTitle.Name = "lblTransmitIntervalTitle";
            this.lblTransmitIntervalTitle.Size = new System.Drawing.Size(85, 13);
            this.lblTransmitIntervalTitle.TabIndex = 8;
            this.lblTransmitIntervalTitle.Text = "Transmit Interval";
            // 
            // lblShowAlarmsTitle
            // 
            this.lblShowAlarmsTitle.AutoSize = true;
            this.lblShowAlarmsTitle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblShowAlarmsTitle.Location = new System.Drawing.Point(61, 20);
            this.lblShowAlarmsTitle.Name = "lblShowAlarmsTitle";
            this.lblShowAlarmsTitle.Size = new System.Drawing.Size(104, 13);
            this.lblShowAlarmsTitle.TabIndex = 9;
            this.lblShowAlarmsTitle.Text = "Sensor Show Alarms";
            // 
            // lblAlarmFlashRateTitle
            // 
            this.lblAlarmFlashRateTitle.AutoSize = true;
            this.lblAlarmFlashRateTitle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblAlarmFlashRateTitle.Location = new System.Drawing.Point(78, 52);
            this.lblAlarmFlashRateTitle.Name = "lblAlarmFlashRateTitle";
            this.lblAlarmFlashRateTitle.Size = new System.Drawing.Size(87, 13);
            this.lblAlarmFlashRateTitle.TabIndex = 10;
            this.lblAlarmFlashRateTitle.Text = "Alarm Flash Rate";
            // 
            // lblCalibrationModeTitle
            // 
            this.lblCalibrationModeTitle.AutoSize = true;
            this.lblCalibrationModeTitle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblCalibrationModeTitle.Location = new System.Drawing.Point(79, 18);
            this.lblCalibrationModeTitle.Name = "lblCalibrationModeTitle";
            this.lblCalibrationModeTitle.Size = new System.Drawing.Size(86, 13);
            this.lblCalibrationModeTitle.TabIndex = 11;
            this.lblCalibrationModeTitle.Text = "Calibration Mode";
            // 
            // lblTxInCalibrationModeTitle
            // 
            this.lblTxInCalibrationModeTitle.AutoSize = true;
            this.lblTxInCalibrationModeTitle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTxInCalibrationModeTitle.Location = new System.Drawing.Point(25, 39);
            this.lblTxInCalibrationModeTitle.Name = "lblTxInCalibrationModeTitle";
            this.lblTxInCalibrationModeTitle.Size = new System.Drawing.Size(140, 13);
            this.lblTxInCalibrationModeTitle.TabIndex = 12;
            this.lblTxInCalibrationModeTitle.Text = "Transmit in Calibration Mode";
            // 
            // lblEnableLoggingTitle
            // 
            this.lblEnableLoggingTitle.AutoSize = true;
            this.lblEnableLoggingTitle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblEnableLoggingTitle.Location = new System.Drawing.Point(83, 117);
            this.lblEnableLoggingTitle.Name = "lblEnableLoggingTitle";
            this.lblEnableLoggingTitle.Size = new System.Drawing.Size(81, 13);
            this.lblEnableLoggingTitle.TabIndex = 13;
            this.lblEnableLoggingTitle.Text = "Enable Logging";
            // 
            // chkboxEnableLogging
            // 
            this.chkboxEnableLogging.AutoSize = true;
            this.chkboxEnableLogging.Location = new System.Drawing.Point(173, 117);
            this.chkboxEnableLogging.Name = "chkboxEnableLogging";
            this.chkboxEnableLogging.Size = new System.Drawing.Size(15, 14);
            this.chkboxEnableLogging.TabIndex = 14;
            this.chkboxEnableLogging.UseVisualStyleBackColor = true;
            // 
            // chkboxTxInCalibrationMode
            // 
            this.chkboxTxInCalibrationMode.AutoSize = true;
            this.chkboxTxInCalibrationMode.Location = new System.Drawing.Point(171, 39);
            this.chkboxTxInCalibrationMode.Name = "chkboxTxInCalibrationMode";
            this.chkboxTxInCalibrationMode.Size = new System.Drawing.Size(15, 14);
            this.chkboxTxInCalibrationMode.TabIndex = 15;
            this.chkboxTxInCalibrationMode.UseVisualStyleBackColor = true;
            // 
            // chkboxCalibrationMode
            // 
            this.chkboxCalibrationMode.AutoSize = true;
            this.chkboxCalibrationMode.Location = new System.Drawing.Point(171, 19);
            this.chkboxCalibrationMode.Name = "chkboxCalibrationMode";
            this.chkboxCalibrationMode.Size = new System.Drawing.Size(15, 14);
            this.chkboxCalibrationMode.TabIndex = 16;
            this.chkboxCalibrationMode.UseVisualStyleBackColor = true;
            this.chkboxCalibrationMode.CheckStateChanged += new System.EventHandler(this.chkboxCalibrationMode_CheckStateChanged);
            // 
            // chkboxShowAlarms
            // 
            this.chkboxShowAlarms.AutoSize = true;
            this.chkboxShowAlarms.Location = new System.Drawing.Point(171, 19);
            this.chkboxShowAlarms.Name = "chkboxShowAlarms";
            this.chkboxShowAlarms.Size = new System.Drawing.Size(15, 14);
            this.chkboxShowAlarms.TabIndex = 17;
            this.chkboxShowAlarms.UseVisualStyleBackColor = true;
            // 
            // cmbAlarmFlashRate
            // 
            this.cmbAlarmFlashRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAlarmFlashRate.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.cmbAlarmFlashRate.FormattingEnabled = true;
            this.cmbAlarmFlashRate.ItemHeight = 16;
            this.cmbAlarmFlashRate.Location = new System.Drawing.Point(171, 47);
            this.cmbAlarmFlashRate.Name = "cmbAlarmFlashRate";
            this.cmbAlarmFlashRate.Size = new System.Drawing.Size(154, 24);
            this.cmbAlarmFlashRate.TabIndex = 18;
            // 
            // cmbTxInterval
            // 
            this.cmbTxInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTxInterval.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.cmbTxInterval.FormattingEnabled = true;
            this.cmbTxInterval.Location = new System.Drawing.Point(171, 84);
            this.cmbTxInterval.Name = "cmbTxInterval";
            this.cmbTxInterval.Size = new System.Drawing.Size(154, 24);
            this.cmbTxInterval.TabIndex = 19;
            // 
            // timerDeviceRefresh
            // 
            this.timerDeviceRefresh.Interval = 2500;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cmbAlarmFlashRate);
            this.groupBox1.Controls.Add(this.lblShowAlarmsTitle);
            this.groupBox1.Controls.Add(this.lblAlarmFlashRateTitle);
            this.groupBox1.Controls.Add(this.chkboxShowAlarms);
            this.groupBox1.ForeColor = System.Drawing.SystemColors.Highlight;
            this.groupBox1.Location = new System.Drawing.Point(27, 244);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(398, 86);
            this.groupBox1.TabIndex = 21;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Alarm";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.lblCalibrationModeTitle);
            this.groupBox2.Controls.Add(this.lblTxInCalibrationModeTitle);
            this.groupBox2.Controls.Add(this.chkboxTxInCalibrationMode);
            this.groupBox2.Controls.Add(this.chkboxCalibrationMode);
            this.groupBox2.ForeColor = System.Drawing.SystemColors.Highlight;
            this.groupBox2.Location = new System.Drawing.Point(27, 174);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(398, 64);
            this.groupBox2.TabIndex = 22;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Calibration";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.lblSensorNameTitle);
            this.groupBox3.Controls.Add(this.lblSerialNumberTitle);
            this.groupBox3.Controls.Add(this.lblIdNumberTitle);
            this.groupBox3.Controls.Add(this.lblSensorName);
            this.groupBox3.Controls.Add(this.lblIdNumber);
            this.groupBox3.Controls.Add(this.lblSerialNumber);
            this.groupBox3.Controls.Add(this.cmbTxInterval);
            this.groupBox3.Controls.Add(this.lblTransmitIntervalTitle);
            this.groupBox3.Controls.Add(this.lblEnableLoggingTitle);
            this.groupBox3.Controls.Add(this.chkboxEnableLogging);
            this.groupBox3.ForeColor = System.Drawing.SystemColors.Highlight;
            this.groupBox3.Location = new System.Drawing.Point(27, 19);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(398, 149);
            this.groupBox3.TabIndex = 23;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "General";
            // 
            // lblSensorNameTitle
            // 
            this.lblSensorNameTitle.AutoSize = true;
            this.lblSensorNameTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lblSensorNameTitle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblSensorNameTitle.Location = new System.Drawing.Point(90, 15);
            this.lblSensorNameTitle.Name = "lblSensorNameTitle";
            this.lblSensorNameTitle.Size = new System.Drawing.Size(74, 13);
            this.lblSensorNameTitle.TabIndex = 20;
            this.lblSensorNameTitle.Text = "Sensor Name:";
            // 
            // lblSerialNumberTitle
            // 
            this.lblSerialNumberTitle.AutoSize = true;
            this.lblSerialNumberTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lblSerialNumberTitle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblSerialNumberTitle.Location = new System.Drawing.Point(88, 39);
            this.lblSerialNumberTitle.Name = "lblSerialNumberTitle";
            this.lblSerialNumberTitle.Size = new System.Drawing.Size(76, 13);
            this.lblSerialNumberTitle.TabIndex = 21;
            this.lblSerialNumberTitle.Text = "Serial Number:";
            // 
            // lblIdNumberTitle
            // 
            this.lblIdNumberTitle.AutoSize = true;
            this.lblIdNumberTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lblIdNumberTitle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblIdNumberTitle.Location = new System.Drawing.Point(103, 63);
            this.lblIdNumberTitle.Name = "lblIdNumberTitle";
            this.lblIdNumberTitle.Size = new System.Drawing.Size(61, 13);
            this.lblIdNumberTitle.TabIndex = 22;
            this.lblIdNumberTitle.Text = "ID Number:";
            // 
            // lblSensorName
            // 
            this.lblSensorName.AutoSize = true;
            this.lblSensorName.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblSensorName.Location = new System.Drawing.Point(170, 16);
            this.lblSensorName.Name = "lblSensorName";
            this.lblSensorName.Size = new System.Drawing.Size(66, 13);
            this.lblSensorName.TabIndex = 23;
            this.lblSensorName.Text = "sensorName";
            // 
            // lblIdNumber
            // 
            this.lblIdNumber.AutoSize = true;
            this.lblIdNumber.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblIdNumber.Location = new System.Drawing.Point(170, 63);
            this.lblIdNumber.Name = "lblIdNumber";
            this.lblIdNumber.Size = new System.Drawing.Size(52, 13);
            this.lblIdNumber.TabIndex = 25;
            this.lblIdNumber.Text = "idNumber";
            // 
            // lblSerialNumber
            // 
            this.lblSerialNumber.AutoSize = true;
            this.lblSerialNumber.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblSerialNumber.Location = new System.Drawing.Point(170, 39);
            this.lblSerialNumber.Name = "lblSerialNumber";
            this.lblSerialNumber.Size = new System.Drawing.Size(68, 13);
            this.lblSerialNumber.TabIndex = 24;
            this.lblSerialNumber.Text = "serialNumber";
            // 
            // SyncDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(453, 400);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSync);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SyncDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Synchronise";
            this.Load += new System.EventHandler(this.SyncDialog_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button btnSync;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblTransmitIntervalTitle;
        private System.Windows.Forms.Label lblShowAlarmsTitle;
        private System.Windows.Forms.Label lblAlarmFlashRateTitle;
        private System.Windows.Forms.Label lblCalibrationModeTitle;
        private System.Windows.Forms.Label lblTxInCalibrationModeTitle;
        private System.Windows.Forms.Label lblEnableLoggingTitle;
        private System.Windows.Forms.CheckBox chkboxEnableLogging;
        private System.Windows.Forms.CheckBox chkboxTxInCalibrationMode;
        private System.Windows.Forms.CheckBox chkboxCalibrationMode;
        private System.Windows.Forms.CheckBox chkboxShowAlarms;
        private System.Windows.Forms.ComboBox cmbAlarmFlashRate;
        private System.Windows.Forms.ComboBox cmbTxInterval;
        private System.Windows.Forms.Timer timerDeviceRefresh;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label lblSensorNameTitle;
        private System.Windows.Forms.Label lblSerialNumberTitle;
        private System.Windows.Forms.Label lblIdNumberTitle;
        private System.Windows.Forms.Label lblSensorName;
        private System.Windows.Forms.Label lblIdNumber;
        private System.Windows.Forms.Label lblSerialNumber;
    }
}
