/*
 * Synchronises a sensor record held by the application with the device attached over USB. On load
 * the form reads the device's sync data and checks that the device's channel hardware types match
 * the channel types expected for the sensor. Only then does it enable its controls, prefilled from
 * the device. Pressing Synchronise runs device steps in a fixed order: read calibration for each
 * used channel, write alarm limits converted with that calibration, then re-read the sync data,
 * overlay the dialog's choices, write it back and start or stop the logger. Each failure in that
 * sequence shows a message and closes the form with Ignore or Abort as its DialogResult, while
 * success sets OK.
 */
using ZALVERO.ATE.MKVIIIConnection;
using ZALVERO.ATE.UartConnection;
using Synergy.Management.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Hanwell.MK8;
using Synergy.Management.Properties;

namespace Synergy.Management
{
    public partial class SyncDialog : Form
    {
        /// <summary>
        /// In this class the connection is used only to list attached USB devices; every read and
        /// write of settings goes through HanwellData by serial number.
        /// </summary>
        private MKVIIIBoardConnection Connection { get; set; }

        /// <summary>
        /// Replaced by the device's sync data each time it is read, then edited in place. The alarm
        /// pages and the final write both come from it, and Synchronise is enabled only after a
        /// valid, matching read has filled it.
        /// </summary>
        public SyncData CurrentSyncData { get; private set; }

        private TaskSensorData SensorData { get; set; }

        private HanwellData HanwellData { get; set; }

        private HanwellDataHandler HanwellDataHandler { get; set; }
     
        /// <summary>
        /// The list is copied, but its entries are shared with the caller, so clearing limits in
        /// UpdateAlarmValues also changes the caller's objects. Entries are indexed by channel
        /// number, and a null entry leaves that channel's device limits as read.
        /// </summary>
        private List<ChannelAlarmLevels> SensorAlarmLevels { get; set; }

        // ReSharper disable once MemberCanBePrivate.Global
        public Dictionary<int, ChannelCalibrationData> SensorCalibrationRecords { get; private set; }

        private int SensorType { get; set; }

        /// <summary>
        /// Expected channel types for slots 0 to 3, taken from the sensor record and adjusted in
        /// the constructor; CheckChannelMismatch compares them with SyncedSensorChannels.
        /// </summary>
        private ChannelType[] SensorChannels { get; set; }

        /// <summary>
        /// Hardware types of the four channels as reported by the device, filled in GetSyncData
        /// before the channel check.
        /// </summary>
        private Mk8ChannelTypes[] SyncedSensorChannels { get; set; }

        public SyncDialog(TaskSensorData sensorData, List<ChannelAlarmLevels> sensorAlarms, int sensorType)
        {
            InitializeComponent();

            HanwellData = new HanwellData();
            Connection = new MKVIIIBoardConnection();
            CurrentSyncData = new SyncData();
            SensorData = new TaskSensorData();
            HanwellDataHandler = new HanwellDataHandler();
            SensorAlarmLevels = new List<ChannelAlarmLevels>(sensorAlarms);
            SensorCalibrationRecords = new Dictionary<int, ChannelCalibrationData>();
            SensorData = sensorData;
            // ReSharper disable once UseObjectOrCollectionInitializer
            SensorType = sensorType;

            // ReSharper disable once UseObjectOrCollectionInitializer
            SensorChannels = new[]
            {
                sensorData.ChannelType0,
                sensorData.ChannelType1,
                sensorData.ChannelType2,
                sensorData.ChannelType3
            };

            // For these two sensor types the first two slots are compared as GeneralSignal,
            // whatever the sensor record holds.
            if (sensorType == MainForm.GutterWatchSensorType || sensorType == MainForm.Digital16ChannelSensorType)
            {
                SensorChannels[0] = ChannelType.GeneralSignal;
                SensorChannels[1] = ChannelType.GeneralSignal;
            }

            // A TrippleOverSiliconPID on slot 0 with Other on slot 1 is treated as filling both
            // slots, so slot 1 is compared as the same type.
            if (SensorChannels[0] == ChannelType.TrippleOverSiliconPID
                && SensorChannels[1] == ChannelType.Other)
            {
                SensorChannels[1] = ChannelType.TrippleOverSiliconPID;
            }

            timerDeviceRefresh.Start();

            // Each combo box lists every value of its enum; GetSyncData later selects the device's
            // current value, and btnSync_Click casts SelectedItem back to the enum.
            cmbTxInterval.DataSource = Enum.GetValues(typeof (Mk8TransmitInterval));
            cmbAlarmFlashRate.DataSource = Enum.GetValues(typeof (Mk8AlarmFlashRate));
            //labels
            lblSensorName.Text = sensorData.Name;
            // The serial label is also the device key: GetSyncData may overwrite it with the first
            // attached device's serial, and both reads of sync data use its text.
            lblSerialNumber.Text = sensorData.Serial;
            lblIdNumber.Text = sensorData.TxID.ToString();
            

            //Buttons
            btnSync.Image = Resources.VSO_Synchronize_16x;
            btnSync.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnCancel.Image = Resources.Close_16x;
            btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;

           
            // Controls stay disabled until a valid, matching device read enables them.
            EnableDisableDialog(false);
        }

        /// <summary>
        /// The form shows disabled while the device is read; GetSyncData then decides whether to
        /// enable it, prompt for a retry or close.
        /// </summary>
        private async void SyncDialog_Load(object sender, EventArgs e)
        {
            EnableDisableDialog(false);
            await GetSyncData();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Transmit in calibration mode can only be edited while calibration mode is ticked.
        /// GetSyncData also sets it directly, because this event fires only when the state actually
        /// changes.
        /// </summary>
        private void chkboxCalibrationMode_CheckStateChanged(object sender, EventArgs e)
        {
            chkboxTxInCalibrationMode.Enabled = chkboxCalibrationMode.Checked;
        }

        private async void btnSync_Click(object sender, EventArgs e)
        {
            // Disabling first keeps the sequence from being started again while it awaits the
            // device.
            EnableDisableDialog(false);

            // Calibration must be read before alarms are written, because UpdateAlarmValues
            // converts each limit with these records.
            if (await GetCalibrationRecords())
            {
                // UpdateAlarmValues has already shown a message and closed the form on failure, so
                // only a return is needed here.
                if (!await UpdateAlarmValues())
                {
                    return;
                }

                // Sync data is read again rather than reusing the copy from load, and the dialog's
                // settings below are overlaid on this fresh copy before it is written.
                var retGetSync = await HanwellData.GetSyncData(lblSerialNumber.Text);
                if (retGetSync.IsValid)
                {
                    CurrentSyncData = retGetSync.Result;
                    CurrentSyncData.TransmitInterval = (Mk8TransmitInterval) cmbTxInterval.SelectedItem;
                    CurrentSyncData.AlarmIconFlashRate = (Mk8AlarmFlashRate) cmbAlarmFlashRate.SelectedItem;
                    CurrentSyncData.CalibrationMode = chkboxCalibrationMode.Checked;
                    CurrentSyncData.TxInCalibrationMode = chkboxTxInCalibrationMode.Checked;
                    CurrentSyncData.LoggingEnabled = chkboxEnableLogging.Checked;
                    CurrentSyncData.LoggingInterval = SensorData.LogInterval;
                    // A TxID of -1 in the sensor record is sent as 0; any other value is sent
                    // unchanged.
                    CurrentSyncData.TransmitId = SensorData.TxID == -1 ? 0 : SensorData.TxID;

                    var retSetSync = await HanwellData.SetSyncData(CurrentSyncData.SerialNumber, CurrentSyncData);

                    if (retSetSync.IsValid && retSetSync.Result)
                    {
                        //everything went ok in syncdata
                        if (retSetSync.Result)
                        {
                            // StartLogging is called whether logging is ticked or not, passing the
                            // tick state. Its result is examined only when logging was requested;
                            // otherwise the flow goes straight on to the success message.
                            var loggerResult = await HanwellData.StartLogging(CurrentSyncData.SerialNumber,chkboxEnableLogging.Checked);
                            if (chkboxEnableLogging.Checked)
                            {
                                if (loggerResult.IsValid)
                                {
                                    MessageBox.Show("You have set the device to log data internally but if you now power down the device this will stop." + Environment.NewLine +
                                        "Therefore, please ensure that a good battery is fitted before removing the USB lead.");
                                }
                                else
                                {
                                    MessageBox.Show("Failed to Start Logger");
                                    DialogResult = DialogResult.Ignore;
                                    Close();
                                    return;
                                }
                                
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("Failed to Synchronise");
                        DialogResult = DialogResult.Ignore;
                        Close();
                        return;
                    }
                    // Setting DialogResult to OK closes the form when it was shown with
                    // ShowDialog, so no explicit Close follows on success.
                    MessageBox.Show("Sensor successfully synchronised");
                    DialogResult = DialogResult.OK;
                }

                else
                {
                    MessageBox.Show("Failed to Synchronise");
                    DialogResult = DialogResult.Ignore;
                    Close();
                }
            }
            else
            {
                //failed to set all cal records
                MessageBox.Show("Failed to get Calibration");
                DialogResult = DialogResult.Ignore;
                Close();
            }
        }

        private async Task GetSyncData()
        {
            // If any USB device is attached, the first one listed supplies the serial number; with
            // none, the serial from the sensor record stays in the label.
            var availableDevices = await Connection.ListDevices();
            // Reuses the sequence as a list when it already is one, so it is enumerated only once.
            var devices = availableDevices as IList<UsbDevice> ?? availableDevices.ToList();
            if (devices.Count() > 0)
            {
              lblSerialNumber.Text = devices.First().SerialNumber;
            }
            
            var retGetSync = await HanwellData.GetSyncData(lblSerialNumber.Text);

            if (retGetSync.IsValid)
            {
                EnableDisableDialog(true);

                CurrentSyncData = retGetSync.Result;
                // The four device hardware types are collected in slot order so
                // CheckChannelMismatch can compare them index by index with SensorChannels.
                SyncedSensorChannels = new[]
                {
                    CurrentSyncData.DeviceParameters.SystemConfigurationRecords.ChannelHarwareType0,
                    CurrentSyncData.DeviceParameters.SystemConfigurationRecords.ChannelHarwareType1,
                    CurrentSyncData.DeviceParameters.SystemConfigurationRecords.ChannelHarwareType2,
                    CurrentSyncData.DeviceParameters.SystemConfigurationRecords.ChannelHarwareType3,
                };

                // CheckChannelMismatch returns true when the channels match, so this branch is the
                // normal path.
                if (CheckChannelMismatch())
                {
                    // Runs after EnableDisableDialog(true) and overrides it: the interval stays
                    // disabled unless the device configuration carries the TransmitIntervalMin
                    // flag.
                    cmbTxInterval.Enabled = (CurrentSyncData.DeviceParameters.BasicDeviceSetup.Configuration & TransmitConfig.TransmitIntervalMin) == TransmitConfig.TransmitIntervalMin;
                    cmbTxInterval.SelectedItem = HanwellDataHandler.GetNearestEnumValue<Mk8TransmitInterval>((int) CurrentSyncData.TransmitInterval);
                    // Show Alarms is ticked whenever the flash rate read from the device is
                    // non-zero.
                    chkboxShowAlarms.Checked = CurrentSyncData.AlarmIconFlashRate != 0;
                    cmbAlarmFlashRate.SelectedItem = CurrentSyncData.AlarmIconFlashRate;
                    chkboxCalibrationMode.Checked = CurrentSyncData.CalibrationMode;
                    chkboxTxInCalibrationMode.Enabled = CurrentSyncData.CalibrationMode;
                    chkboxTxInCalibrationMode.Checked = CurrentSyncData.TxInCalibrationMode;
                    // Logging can only be edited when the device's system configuration includes
                    // the Logging flag.
                    chkboxEnableLogging.Enabled =
                        (CurrentSyncData.DeviceParameters.SystemConfigurationRecords.Configuration &
                         SystemConfigurationFlags.Logging) == SystemConfigurationFlags.Logging;
                    chkboxEnableLogging.Checked = CurrentSyncData.LoggingEnabled;
                }
                else
                {
                    //channels mismatch
                    EnableDisableDialog(false);
                    MessageBox.Show(
                        "Sensor MisMatch. Connected device does not match the type you are trying to sync with.",
                        "Sensor Mismatch", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    Close();
                }
            }
            else
            {
                // Retry waits two seconds and calls GetSyncData again, which lists devices afresh;
                // each retry adds one nested await, and Cancel closes the form.
                if (
                    MessageBox.Show(
                        "Synchronisation Error. Please make sure device is connected and click retry",
                        "Sync Error", MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand) == DialogResult.Retry)
                {
                    await Task.Delay(2000);
                    await GetSyncData();
                }
                else
                {
                    Close();
                }

              
            }
        }
     
        /// <summary>
        /// Toggles every editable control and both buttons together; callers then re-disable single
        /// controls as the device configuration requires.
        /// </summary>
        private void EnableDisableDialog(bool state)
        {
            cmbTxInterval.Enabled = state;
            chkboxShowAlarms.Enabled = state;
            cmbAlarmFlashRate.Enabled = state;
            chkboxCalibrationMode.Enabled = state;
            chkboxTxInCalibrationMode.Enabled = state;
            chkboxEnableLogging.Enabled = state;
            btnSync.Enabled = state;
            btnCancel.Enabled = state;
        }

        /// <summary>
        /// Returns true only when every active channel matches, and false on the first that does
        /// not; with an ActiveChannelCount of 0 the loop never runs and the result is false.
        /// Example: with 2 active channels, expected types converted to X and TrippleOxygen against
        /// device types X and NotUsed give true, while X and Y against X and Z return false at
        /// index 1.
        /// </summary>
        private bool CheckChannelMismatch()
        {
            var dataOk = false;
            for (int index = 0; index < CurrentSyncData.DeviceParameters.BasicDeviceSetup.ActiveChannelCount; index++)
            {
                // Sensor-record channel types are converted to the device's channel enum before
                // comparison, so both sides use the same type.
                var sensorChannel = HanwellDataHandler.ConvertCalibrationChannelsToMk8Channels(SensorChannels[index]);
                if (sensorChannel == SyncedSensorChannels[index] || (sensorChannel == Mk8ChannelTypes.TrippleOxygen && SyncedSensorChannels[index] == Mk8ChannelTypes.NotUsed) )
                {
                    dataOk = true;
                }
                else
                {
                    //return false if any of the channel types dont match
                    return false;
                }
            }

            return dataOk;
        }
        /// <summary>
        /// Reads calibration, keyed by channel number, for each active channel that is neither
        /// EcoVisible nor NotUsed, and stops at the first failed read. UpdateAlarmValues uses the
        /// same filter, so every channel it converts has a record here once this returns true.
        /// </summary>
        private async Task<bool> GetCalibrationRecords()
        {
            for (int channelNumber = 0; channelNumber < CurrentSyncData.DeviceParameters.BasicDeviceSetup.ActiveChannelCount; channelNumber++)
            {
                if ((CurrentSyncData.DeviceParameters.ChannelSetups[channelNumber].Configuration != ChannelConfiguration.EcoVisible) && CurrentSyncData.DeviceParameters.ChannelSetups[channelNumber].ChannelHardwareType != Mk8ChannelTypes.NotUsed)
                {
                    var retGetCal = await HanwellData.GetCalibration(CurrentSyncData.SerialNumber, channelNumber, CurrentSyncData.DeviceParameters);
                    if (retGetCal.IsValid)
                    {
                        SensorCalibrationRecords.Add(channelNumber,retGetCal.Result);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Converts each active channel's alarm limits to raw device values and sends them page by
        /// page. This must run after GetCalibrationRecords, because it reads the calibration for
        /// each channel it touches. It returns false, with the dialog closed as Abort, when a page
        /// is not accepted.
        /// </summary>
        private async Task<bool> UpdateAlarmValues()
        {
            for (int channelNumber = 0; channelNumber < CurrentSyncData.DeviceParameters.BasicDeviceSetup.ActiveChannelCount; channelNumber++)
            {
                if ((CurrentSyncData.DeviceParameters.ChannelSetups[channelNumber].Configuration != ChannelConfiguration.EcoVisible) && CurrentSyncData.DeviceParameters.ChannelSetups[channelNumber].ChannelHardwareType != Mk8ChannelTypes.NotUsed)
                {
                    // SensorAlarmLevels must hold an entry at each index this filter lets through.
                    var thisChannelOldAlarmValues = SensorAlarmLevels[channelNumber];
                    // With Show Alarms unticked both limits are cleared and disabled before
                    // conversion, so the device receives what CalculateRawValue gives for null
                    // limits and the logging setup receives 0.
                    if (!chkboxShowAlarms.Checked && thisChannelOldAlarmValues != null)
                    {
                        thisChannelOldAlarmValues.High = thisChannelOldAlarmValues.Low = null;
                        thisChannelOldAlarmValues.HighEnabled = thisChannelOldAlarmValues.LowEnabled = false;
                    }
                    if (thisChannelOldAlarmValues != null)
                    {
                        // Both raw limits are computed from the same calibration and both limit
                        // values; the last argument picks the high (true) or low (false) result.
                        // Writes use the record's ChannelNumber as the index.
                        var thisChannelCalibrationData = SensorCalibrationRecords[channelNumber];
                        //update the alarm values. Do as intergers first
                        CurrentSyncData.DeviceParameters.ChannelSetups[thisChannelCalibrationData.ChannelNumber].AlarmHigh = (ushort)HanwellDataHandler.CalculateRawValue(thisChannelCalibrationData, thisChannelOldAlarmValues.High, thisChannelOldAlarmValues.Low,true);
                        // The logging setup keeps the unconverted limit, or 0 when it is null.
                        CurrentSyncData.DeviceParameters.ChannelLoggingSetups[thisChannelCalibrationData.ChannelNumber].HighAlarm = thisChannelOldAlarmValues.High ?? 0;

                        CurrentSyncData.DeviceParameters.ChannelSetups[thisChannelCalibrationData.ChannelNumber].AlarmLow = (ushort)HanwellDataHandler.CalculateRawValue(thisChannelCalibrationData, thisChannelOldAlarmValues.High, thisChannelOldAlarmValues.Low,false);
                        CurrentSyncData.DeviceParameters.ChannelLoggingSetups[thisChannelCalibrationData.ChannelNumber].LowAlarm = thisChannelOldAlarmValues.Low ?? 0;
                    }
                }

                // Channel setups are sent as pages of two, after channels 1 and 3 and after the
                // last active channel. These pages pair channels 0 with 1 and 2 with 3, so with an
                // ActiveChannelCount of 3 the page for channels 2 and 3 is sent after channel 2.
                if (channelNumber % 2 == 1 || channelNumber == CurrentSyncData.DeviceParameters.BasicDeviceSetup.ActiveChannelCount - 1)
                {
                    // Rounds down to the even channel that starts the page: channel 3 gives 2 and
                    // channel 0 gives 0. With an ActiveChannelCount of 1, channel 0 sends a page
                    // holding setups 0 and 1.
                    var firstChannel = channelNumber - channelNumber % 2;
                    var channelPage = new ChannelPage();
                    channelPage.SetupA = CurrentSyncData.DeviceParameters.ChannelSetups[firstChannel];
                    channelPage.SetupB = CurrentSyncData.DeviceParameters.ChannelSetups[firstChannel + 1];
                    channelPage.HostA = CurrentSyncData.DeviceParameters.ChannelLoggingSetups[firstChannel];
                    channelPage.HostB = CurrentSyncData.DeviceParameters.ChannelLoggingSetups[firstChannel + 1];

                    // The page is sent even for channels the filter skipped, carrying their setups
                    // as read from the device.
                    var alarmValuesResult = await HanwellData.SetAlarmValues(CurrentSyncData.SerialNumber, 0x80, 0, channelPage);
                    if (!alarmValuesResult.IsValid)
                    {
                        MessageBox.Show("Failed to set alarm values");
                        DialogResult = DialogResult.Abort;
                        Close();
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
