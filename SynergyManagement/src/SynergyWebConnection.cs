using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Resources;

using Synergy.Management.Model;
using System.Windows.Forms;
using Hanwell.MK8;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Synergy.Management
{

    /// <summary>
    /// Base for tasks that call the web service directly rather than through an executable.
    /// ValidateUser records the validated user name in sUsername for the updates that follow.
    /// </summary>
    public abstract class SynergyWebConnection
    {
        #region Public Properties

        /// <summary>
        /// The model to get and update data.
        /// </summary>
        protected SynergyTaskModel Model { get; set; }

        protected string sUsername;

        protected string sCoSignUsername;

        #endregion
        #region Public Events

        /// <summary>
        /// Process data received.
        /// </summary>
        public event EventHandler<DataReceivedEventArgs> DataReceived;

        /// <summary>
        /// Task complete.
        /// </summary>
        public event EventHandler<TaskCompleteEventArgs> Complete;

        /// <summary>
        /// WebConnectionError
        /// </summary>
        public event EventHandler<WebConnectionErrorEventArgs> WebConnectionError;

        #endregion

        #region Protected Properties

        /// <summary>
        /// Process for the task.
        /// </summary>
        protected Process Process { get; private set; }

        #endregion
        protected ResourceManager LocRM;

        #region Public Methods

        /// <summary>
        /// Default constructor.
        /// </summary>

        public SynergyWebConnection(CredentialsRequest credentials)
        {
            /// create the model object.
            Model = new SynergyTaskModel(credentials, Properties.Settings.Default.RestUrl);

            // Create the resource manager.
            LocRM = new ResourceManager("Synergy.Management.ManagementStrings", typeof(SynergyTask).Assembly);

            // Create process object.
            Process = new Process();

            // Set event handlers.
            Process.OutputDataReceived += Process_OutputDataReceived;
            Process.ErrorDataReceived += Process_ErrorDataReceived;
        }

        /// <summary>
        /// Data received from the process events.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Process_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (DataReceived != null)
            {
                DataReceived.Invoke(this, e);
            }
        }

        private void Process_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (DataReceived != null)
            {
                DataReceived.Invoke(this, e);
            }
        }

        /// <summary>
        /// Same calculation as in SynergyWebTask: the minutes the local UTC clock is ahead of the
        /// server, truncated toward zero.
        /// </summary>
        private int GetUTCError()
        {
            var d = DateTime.Parse(Model.GetServerUTCTime());
            TimeSpan ts = new TimeSpan(DateTime.UtcNow.Ticks - d.Ticks);
            return (int)ts.TotalMinutes;
        }

        public bool ValidateUser(int sensorId)
        {
            // Cleared first so a name from an earlier validation is never reused. The dialog
            // therefore opens with no user name filled in.
            sUsername = null;
            if (Model.GetIsCompliant())
            {
                bool userValidated = false;
                CDialogUserLogin userLogin = new CDialogUserLogin(LocRM.GetString("ULInstructions"),sUsername);

                // Check for dialog cancel
                do
                {
                    // Unlike SynergyWebTask, cancel returns false without raising Complete.
                    if (userLogin.ShowDialog() == DialogResult.Cancel)
                    {
                        userLogin.Dispose();
                        // Return.
                        return false;
                    }

                    // Validate user
                    userValidated = Model.ValidateUser(userLogin.Username, userLogin.Password, sensorId, PERMISSIONKEYS.edit_view.ToString());

                    // If login fail, notify.
                    if (!userValidated)
                    {
                        MessageBox.Show(LocRM.GetString("ULIncorrectUsernameOrPassword"),
                            LocRM.GetString("ULUserLogin"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }
                } while (!userValidated);

                // Set only after a successful validation. When the server configuration doesn't
                // require validation, sUsername stays null and is passed on to the updates as
                // null.
                sUsername = userLogin.Username;

                userLogin.Dispose();
                return userValidated;
            }
            else
            {
                // The Server Configuration doesn't require user validation.
                return true;
            }

        }
        #endregion
        protected void ConnectionError(string message, Exception ex)
        {
            if (WebConnectionError != null)
            {
                WebConnectionError.Invoke(this, new WebConnectionErrorEventArgs(message, ex));
            }
        }

        protected void TaskComplete(TaskReturnCode returnCode)
        {
            if (Complete != null)
            {
                Complete.Invoke(this, new TaskCompleteEventArgs(returnCode));
            }
        }
    }
    /// <summary>
    /// Syncs a sensor's serial number and per-channel calibration from SyncDialog back to the web
    /// service.
    /// </summary>
    public class SynergySyncTask : SynergyWebConnection
    {
        #region Private Properties
        private int SensorID { get; set; }
        private int TxID { get; set; }
        private int SensorType { get; set; }
        private bool IsExtendedDigital { get; set; }
        private List<ChannelAlarmLevels> CurrentSensorAlarmData { get; set; }
        private TaskSensorData CurrentSensorData { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="credentials">credentials for the web task.</param>
        /// <param name="sensorId">Sensor id in the database.</param>
        /// <param name="txId">Transmitter id for the sensor.</param>
        /// <param name="sensorType">Sensor type.</param>
        public SynergySyncTask(CredentialsRequest credentials, int sensorId, int txId, int sensorType)
            : base(credentials)
        {
            // Set Private Members
            SensorID = sensorId;
            TxID = txId;
            SensorType = sensorType;
            // Created once here; each Start clears it and fills it again.
            CurrentSensorAlarmData = new List<ChannelAlarmLevels>();
            CurrentSensorData = new TaskSensorData();
        }

        public void Start()
        {
            // Only WebException is caught here; any other failure, including one from
            // UpdateChannelData, propagates to the caller.
            try
            {
                // If validation fails, a message is shown. If the sensor data comes back null, the
                // task ends without raising Complete or an error.
                if (ValidateUser(SensorID))
                {

                    // Get task sensor data.
                    CurrentSensorData = Model.GetTaskSensorData(SensorID);

                    // Verify Sensor Data.
                    if (CurrentSensorData != null)
                    {
                        // Load Alarm Data
                        CurrentSensorAlarmData.Clear();
                        for (int i = 0; i < 4; i++)
                        {
                            // Covers channels 0 to 3, so entry i holds the alarm levels for
                            // channel i.
                            CurrentSensorAlarmData.Add(Model.GetAlarmLevels(CurrentSensorData.ID, i));
                        }

                        //Launch Sync Dialog
                        var dialog = new SyncDialog(CurrentSensorData, CurrentSensorAlarmData, SensorType);
                        // Nothing is written to the server unless the dialog returns OK.
                        dialog.ShowDialog();
                        // if the return code is OK, Update the system.
                        if (dialog.DialogResult == DialogResult.OK)
                        {
                            // Close the Dialog.
                            dialog.Close();
                            // Update serial number.
                            Model.UpdateHardwareSerialNumber(CurrentSensorData, dialog.CurrentSyncData.SerialNumber, sUsername, sCoSignUsername);
                            // Update the calibration for each channel.
                            foreach (var channel in dialog.SensorCalibrationRecords)
                            {
                                // The serial number has already been written by this point. A
                                // WebException partway through leaves it and any earlier channels
                                // updated. Keys outside 0 to 3 are skipped.
                                switch (channel.Key)
                                {
                                    case 0:
                                        UpdateChannelData(CurrentSensorData.ChannelType0, channel.Key, channel.Value);
                                        break;
                                    case 1:
                                        UpdateChannelData(CurrentSensorData.ChannelType1, channel.Key, channel.Value);
                                        break;
                                    case 2:
                                        UpdateChannelData(CurrentSensorData.ChannelType2, channel.Key, channel.Value);
                                        break;
                                    case 3:
                                        UpdateChannelData(CurrentSensorData.ChannelType3, channel.Key, channel.Value);
                                        break;
                                }
                                

                            }



                        }
                        dialog.Dispose();
                    }
                }
                else
                {
                    MessageBox.Show("Failed to Validate User");
                }
            }
            catch (WebException ex)
            {
                ConnectionError("Unable to connect to WebService", ex);
            }
        }

        /// <summary>
        /// The record's concrete type must match the channel type, or the cast throws
        /// InvalidCastException. Disabled and Digital channels write nothing; any other unlisted
        /// type throws ArgumentOutOfRangeException.
        /// </summary>
        private void UpdateChannelData(ChannelType channelType, int channelNumber, ChannelCalibrationData channel)
        {
            switch (channelType)
            {
                case ChannelType.Humidity:
                    Model.UpdateHumidityCalibration((ThreePointCalibrationConfig)channel,
                                sUsername, sCoSignUsername, CurrentSensorData.Name,
                                SensorID, TxID, channelNumber, "HUMIDITY");

                    break;
                case ChannelType.Thermister:
                    Model.UpdateThermisterCalibration((ThreePointCalibrationConfig)channel,
                                sUsername, sCoSignUsername, CurrentSensorData.Name,
                                SensorID, TxID, channelNumber, "THERMISTOR");
                    break;
                case ChannelType.Platinum:
                    Model.UpdatePlatinumCalibration((PlatinumCalibrationConfig)channel,
                                sUsername, sCoSignUsername, CurrentSensorData.Name,
                                SensorID, TxID, channelNumber, "PLATINUM");
                    break;
                case ChannelType.TypeK:
                // Type K and Type T share one update call; only the label sent differs.
                case ChannelType.TypeT:
                    Model.UpdateThermocoupleCalibration((PrecisionThermocoupleCalibrationConfig)channel,
                                sUsername, sCoSignUsername, CurrentSensorData.Name,
                                SensorID, TxID, channelNumber, channelType == ChannelType.TypeT ? "TYPET" : "TYPEK");
                    break;
                case ChannelType.LinearAnalog:
                    Model.UpdateDeafultCalibration((LinearCalibrationConfig)channel,
                                sUsername, sCoSignUsername, CurrentSensorData.Name,
                                SensorID, TxID, channelNumber, "LINEAR");
                    break;
                case ChannelType.Lux:
                    Model.UpdateDeafultCalibration((LuxCalibrationConfig)channel,
                                sUsername, sCoSignUsername, CurrentSensorData.Name,
                                SensorID, TxID, channelNumber, "LUX");
                    break;
                case ChannelType.UV:
                    Model.UpdateDeafultCalibration((UvCalibrationConfig)channel,
                                sUsername, sCoSignUsername, CurrentSensorData.Name,
                                SensorID, TxID, channelNumber, "UV");
                    break;
                case ChannelType.DifferentialPressure:
                    Model.UpdateDPCalibration((DifferentialPressureCalibrationConfig)channel,
                                sUsername, sCoSignUsername, CurrentSensorData.Name,
                                SensorID, TxID, channelNumber, "DP");
                    break;
                case ChannelType.Disabled:
                case ChannelType.Digital:
                    // No calibration needed.
                    break;
                default:
                    throw new ArgumentOutOfRangeException("channelType");
            }

        }
        #endregion

    }
    /// <summary>
    /// Runs the external configuration tool for one sensor: it writes the sensor's addresses to
    /// TaskDataPath, then starts the executable with the sensor details as arguments.
    /// </summary>
    public class SynergySR2Task : SynergyWebTask
    {
        #region Private Properties

        /// <summary>
        /// Sensor ID for update.
        /// </summary>
        private int SensorID { get; set; }

        private TaskSensorData CurrentSensorData { get; set; }
        #endregion


        #region Public Methods

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="credentials">Credentials for the web connection.</param>
        /// <param name="sensorId">Sensor Id for the connected device.</param>
        /// <param name="executablePath">Path to the program execute.</param>
        /// <param name="outputPath">Path for output data.</param>
        public SynergySR2Task(CredentialsRequest credentials, int sensorId, string executablePath, string outputPath)
            : base(credentials)
        {
            // Set Private Members
            SensorID = sensorId;
            TaskDataPath = outputPath;
            TaskExecutablePath = executablePath;
        }



        /// <summary>
        /// Starts the task and waits for the process to exit to return the excution result.
        /// </summary>
        public override void Start()
        {
            // The address file is written before the sensor data is fetched. Reading
            // ArgumentFormat also calls the server, so a WebException from it is caught here too.
            // When the sensor data is null, no process starts and Complete is never raised. A
            // missing executable throws FileNotFoundException past this handler.
            try
            {
                // Step 1: Write the Addresses to Text file for Sr2Tool.
                WriteDeviceAddressFile();

                // Step 2: Get the sensor info needed for execution.
                CurrentSensorData = Model.GetTaskSensorData(SensorID);

                // Step 3: Verify Data.
                if (CurrentSensorData != null)
                {
                    // Step 4: Execute task.
                    // InvariantCulture keeps numbers free of culture-specific formatting. The
                    // regex removes every character outside U+001F to U+007F, so non-ASCII letters
                    // and the control characters below U+001F both go; "Fridge Ü2" becomes "Fridge
                    // 2".
                    string arguments = String.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        ArgumentFormat,
                        // Strip non-ASCII characters from SR name  
                        Regex.Replace(CurrentSensorData.Name, "[^\u001F-\u007F]", string.Empty),
                        CurrentSensorData.TxID,
                        TaskDataPath,
                        (int)CurrentSensorData.ChannelType0,
                        (int)CurrentSensorData.ChannelType1,
                        (int)CurrentSensorData.ChannelType2,
                        (int)CurrentSensorData.ChannelType3,
                        CurrentSensorData.LogInterval,
                        CurrentSensorData.Serial);

                    Start(arguments);
                    
                }
            }
            catch (WebException ex)
            {
                // Both events fire: WebConnectionError with the exception, then Complete with
                // WebConnectionError.
                ConnectionError("Unable to connect to WebService", ex);
               
                // Notify completion.
                TaskComplete(TaskReturnCode.WebConnectionError);
            }
        }

        /// <summary>
        /// Writes the device addresses to a file for SR2 task.
        /// </summary>
        private void WriteDeviceAddressFile()
        {
            string[] addresses = Model.GetSR2Addresses(SensorID);

            // With no addresses, nothing is written, and any existing file at TaskDataPath is left
            // as it is.
            if (addresses.Length > 0)
            {
                File.WriteAllLines(TaskDataPath, addresses);
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// The completed method is used to notify the outside world of the completion of the task.
        /// </summary>
        protected override void Completed()
        {
            // Any nonzero exit code is reported as Unknown; there is no finer mapping.
            if (Process.ExitCode == 0)
            {
                // Notify completion.
                TaskComplete(TaskReturnCode.OK);
            }
            else
            {
                // Notify completion.
                TaskComplete(TaskReturnCode.Unknown);
            }
        }

        #endregion
    }










    #region Event Args


    /// <summary>
    /// Task complete event args.
    /// provides an event for when the task is complete.
    /// </summary>
    public class TaskCompleteEventArgs : EventArgs
    {
        public TaskReturnCode ReturnCode { get; set; }

        public TaskCompleteEventArgs() { }
        public TaskCompleteEventArgs(TaskReturnCode returnCode)
        {
            ReturnCode = returnCode;
        }
    }
    /// <summary>
    /// Provides an event for when the task progresses.
    /// </summary>
    public class TaskProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Total amount of syncs
        /// </summary>
        public int Total { get; private set; }
        /// <summary>
        /// Total synced
        /// </summary>       
        public int Complete { get; private set; }

        public TaskProgressEventArgs()
        {
            // set defaults.
            Total = 0;
            Complete = 0;
        }
        /// <summary>
        /// Arguments come in the order complete, then total, the reverse of the property
        /// declarations.
        /// </summary>
        public TaskProgressEventArgs(int complete, int total)
        {
            this.Total = total;
            this.Complete = complete;
        }
    }

    /// <summary>
    /// Web Connection Error Event Args
    /// </summary>
    public class WebConnectionErrorEventArgs : EventArgs
    {
        public string Message { get; private set; }
        public Exception InnerException { get; private set; }

        public WebConnectionErrorEventArgs(string msg, Exception ex)
        {
            Message = msg;
            InnerException = ex;
        }
    }

    #endregion
}
