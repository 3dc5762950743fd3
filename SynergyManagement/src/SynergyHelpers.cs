using Hanwell.MK8;
using ZALVERO.ATE.MKVIIIConnection;
using Synergy.Management.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Synergy.Management {
    public class SynergyImportTask : SynergyWebTask {

        public event EventHandler<TaskProgressEventArgs> ProgressChanged;

        /// <summary>
        /// Chunks of Calibration Data to be imported
        /// </summary>
        private List<List<SensorChannelCalibrationData>> UpdateDataChunks { get; set; }

        /// <summary>
        /// Chunks of Audit data to be imported
        /// </summary>
        private List<List<CalibrationChangeAudit>> UpdateAuditChunks { get; set; }

        /// <summary>
        /// Chunks of Calibration data successfully updated
        /// </summary>
        private List<List<SensorChannelCalibrationData>> UpdatedDataChunks { get; set; }

        /// <summary>
        /// Chunks of Audit data successfully updated
        /// </summary>
        private List<List<CalibrationChangeAudit>> UpdatedAuditChunks { get; set; }

        /// <summary>
        /// Save the URL for use when updating
        /// </summary>
        private string URL { get; set; }

        /// <summary>
        /// Flag for checking if all calibration data has been imported
        /// </summary>
        private bool UpdateDataCompleted { get; set; }

        /// <summary>
        /// Flag for checking if all audit data has been imported
        /// </summary>
        private bool UpdatedAuditCompleted { get; set; }

        /// <summary>
        /// This manager uses the same base name as ManagementStrings. No culture is passed to
        /// GetString, so lookups follow the thread's current UI culture.
        /// </summary>
        private System.Resources.ResourceManager LocalisationManager = new System.Resources.ResourceManager("Synergy.Management.ManagementStrings", typeof(MainForm).Assembly);

        /// <summary>
        /// Task Constructor
        /// </summary>
        /// <param name="credentials">User credentials</param>
        /// <param name="url">Web-service URL</param>
        /// <param name="updateDataChunks">Chunks of Calibration data to be updated</param>
        /// <param name="updateAuditChunks">Chunks of Audit data to be updated</param>
        /// <param name="filePath">Path to the TaskExecutable</param>
        public SynergyImportTask(CredentialsRequest credentials, string url, List<List<SensorChannelCalibrationData>> updateDataChunks, List<List<CalibrationChangeAudit>> updateAuditChunks, string filePath)
            : base(credentials) {

            // Save passed parameters
            this.URL = url;
            // The chunk lists are kept by reference, so removing a cancelled audit chunk also
            // changes the caller's list.
            this.UpdateDataChunks = updateDataChunks;
            this.UpdateAuditChunks = updateAuditChunks;
            this.TaskExecutablePath = filePath;

            // Create new lists for transmitted in the update methods
            UpdatedDataChunks = new List<List<SensorChannelCalibrationData>>();
            // These lists hold the same chunk instances as the pending lists. List<T> compares by
            // reference, so Contains matches only the exact chunk object that was sent.
            UpdatedAuditChunks = new List<List<CalibrationChangeAudit>>();

        }

        /// <summary>
        /// Start the import task
        /// </summary>
        public override void Start() {
            // Start the task
            Start(null);
        }

        /// <summary>
        /// Task complete
        /// </summary>
        protected override void Completed() {
            // Check the return code
            if (Process.ExitCode == 0) {
                // Call update methods
                Update();
            } else {
                // Task has failed, complete the task
                TaskComplete(TaskReturnCode.Unknown);
            }

        }

        /// <summary>
        ///  Complete the task
        /// </summary>
        public void Update() {
            
            // Save return code
            var returnCode = TaskReturnCode.OK;

            // Create the web-service model
            var model = new SynergyTaskModel(this.Credentials, this.URL);

            // Send calibration data if not already sent
            if (UpdateDataCompleted == false) {
                foreach (var updateDataChunk in UpdateDataChunks) {
                    // Check if the chunk has been updated
                    if (!UpdatedDataChunks.Contains(updateDataChunk)) {
                        // Send the data
                        if (!model.UpdateCalibrationData(updateDataChunk)) {

                            var result = MessageBox.Show(LocalisationManager.GetString("UpdateCalDataTaskDialog"), LocalisationManager.GetString("UpdateCalDataTaskTitle"), MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
                            if (result == DialogResult.Retry) {
                                UpdateDataCompleted = false;
                                // Retry runs the whole upload again. Chunks already in
                                // UpdatedDataChunks are skipped by the Contains check, so only
                                // unsent chunks are resent. That run completes the task.
                                Update();
                                return;
                            }
                            else if (result == DialogResult.Cancel) {
                                UpdateDataCompleted = false;
                                returnCode = TaskReturnCode.WebConnectionError;
                            }

                        } else {
                            // Add chunk to updated list
                            UpdatedDataChunks.Add(updateDataChunk);
                            // The audit upload below runs only while this flag is true, once
                            // every chunk has been sent.
                            UpdateDataCompleted = UpdatedDataChunks.Count == UpdateDataChunks.Count;
                        }
                    }

                    // Percentage of calibration chunks sent so far. For example, 3 of 4 chunks
                    // gives Math.Round(0.75 * 100) = 75, reported against a total of 100.
                    SetProgress((int)Math.Round(((float)UpdatedDataChunks.Count / UpdateDataChunks.Count) * 100), 100);
                }
            }

            // Send audit data if others are sent and audit data isn't
            if (UpdateDataCompleted == true && UpdatedAuditCompleted == false) {
                // Iterate over a copy, because choosing Cancel removes the current chunk from
                // UpdateAuditChunks inside this loop, and changing the list being enumerated would
                // throw.
                foreach (var updateAuditChunk in UpdateAuditChunks.ToList()) {
                    // Check if the chunk has been updated
                    if (!UpdatedAuditChunks.Contains(updateAuditChunk)) {
                        // Send the data
                        if (!model.UpdateCalibrationAudit(updateAuditChunk)) {

                            var result = MessageBox.Show(LocalisationManager.GetString("UpdateAuditTaskDialog"), LocalisationManager.GetString("UpdateAuditTaskTitle"), MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
                            if (result == DialogResult.Retry) {
                                UpdatedAuditCompleted = false;
                                // Retry restarts Update. Calibration data is skipped here because
                                // UpdateDataCompleted is already true, and audit chunks already
                                // sent are skipped by Contains. That run completes the task.
                                Update();
                                return;
                            }
                            else if (result == DialogResult.Cancel) {
                                UpdatedAuditCompleted = false;
                                returnCode = TaskReturnCode.WebConnectionError;
                                // A cancelled audit chunk is dropped from the pending list, so it
                                // also leaves the progress denominator. For example, 1 sent out of
                                // 3, then one cancelled, reports 1/2 = 50.
                                UpdateAuditChunks.Remove(updateAuditChunk);
                            }

                        } else {
                            // Add chunk to updated list
                            UpdatedAuditChunks.Add(updateAuditChunk);
                            UpdatedAuditCompleted = true;
                        }
                    }

                    // Same percentage for audit chunks, measured against the current, possibly
                    // shrunk, pending count (at least 1, so that all cancelled gives 0).
                    SetProgress((int)Math.Round(((float)UpdatedAuditChunks.Count / Math.Max(UpdateAuditChunks.Count, 1)) * 100), 100);
                }
            }


            // Complete task
            TaskComplete(returnCode);
        }

        /// <summary>
        /// Set the task progress
        /// </summary>
        /// <param name="complete">Units complete</param>
        /// <param name="total">Total units</param>
        private void SetProgress(int complete, int total) {
            // The null check lets progress be reported when no handler is attached.
            if (ProgressChanged != null) {
                ProgressChanged(this, new TaskProgressEventArgs(complete, total));
            }
        }
    }

    public class SynergyMergeTask : SynergyWebTask {

        public event EventHandler<TaskProgressEventArgs> ProgressChanged;

        private int SensorID { get; set; }

        private TaskSensorData CurrentSensorData { get; set; }

        public SynergyMergeTask(CredentialsRequest credentials, int sensorId, string executablePath, string outputPath)
            : base(credentials) {

            this.SensorID = sensorId;
            this.TaskDataPath = outputPath;
            this.TaskExecutablePath = executablePath;
        }

        public override void Start() {
            try {
                // Validate User
                if (ValidateUser(SensorID)) {
                    CurrentSensorData = this.Model.GetTaskSensorData(SensorID);

                    if (CurrentSensorData != null) {

                        // Characters outside the range 0x1F to 0x7F are removed from the sensor
                        // name before it is placed in the external program's arguments. Channel
                        // types are passed as byte values.
                        string loggerConfig = string.Format(CultureInfo.InvariantCulture, ArgumentFormat,
                            Regex.Replace(CurrentSensorData.Name, @"[^\u001F-\u007F]", string.Empty),
                            CurrentSensorData.TxID,
                            TaskDataPath,
                            (byte)CurrentSensorData.ChannelType0,
                            (byte)CurrentSensorData.ChannelType1,
                            (byte)CurrentSensorData.ChannelType2,
                            (byte)CurrentSensorData.ChannelType3,
                            CurrentSensorData.LogInterval,
                            CurrentSensorData.Serial);

                        // Clear download data if it exists
                        if (File.Exists(TaskDataPath)) {
                            // Delete any earlier output first, so a leftover file from a previous
                            // run cannot be merged as if this run had produced it.
                            File.Delete(TaskDataPath);
                        }

                        Start(loggerConfig);
                    } else {
                        TaskComplete(TaskReturnCode.InvalidCommandArguments);
                    }
                } else {
                    TaskComplete(TaskReturnCode.UserLoginRequired);
                }
            } catch (WebException wex) {
                ConnectionError(string.Format("Unable to connect to WebService"), wex);
                TaskComplete(TaskReturnCode.WebConnectionError);
            } catch (IOException cex) {
                // A missing file propagates to the caller. Other IO errors complete the task with
                // the IO error code.
                if (cex is FileNotFoundException) {
                    throw cex;
                }

                TaskComplete(TaskReturnCode.IOError);
            }
        }

        protected override void Completed() {

            // Exit codes from the external program: 0 means the data file is ready to merge, and
            // -1, -2 and -3 map to specific failures. Any other code is Unknown.
            switch (Process.ExitCode) {
                case 0:
                    MergeData();
                    break;
                case -1:
                    TaskComplete(TaskReturnCode.InvalidCommandArguments);
                    break;
                case -2:
                    TaskComplete(TaskReturnCode.DeviceSerialDoesNotMatchRequested);
                    break;
                case -3:
                    TaskComplete(TaskReturnCode.CannotLoadLogger);
                    break;
                default:
                    TaskComplete(TaskReturnCode.Unknown);
                    break;

            }

        }

        private void MergeData()
        {
            // Save return code
            var returnCode = TaskReturnCode.OK;

            if (File.Exists(TaskDataPath)) {
                try {
                    // Read all the data in the file
                    var sensorDataList = new List<SensorChannelData>();
                    var dataLines = File.ReadAllLines(TaskDataPath);
                    int totalLines = dataLines.Count();
                    int index = 0;

                    DateTime? firstCaptureTime = null;
                    DateTime? lastCaptureTime = null;

                    // Loop the lines in the file
                    if (totalLines > 0) {
                        // Set the initial progress
                        this.SetProgress(index, totalLines);

                        foreach (var line in dataLines) {
                            // Extract data from line
                            var lineValues = line.Split(',');
                            // Dots and spaces in the timestamp become colons. For example,
                            // "01/02/2020 12.30.00" becomes "01/02/2020:12:30:00". "+0000" is then
                            // appended so the text parses as UTC.
                            var dateString = lineValues[0].Trim().Replace('.', ':').Replace(",", ":").Replace(" ", ":");
                            // Add data item to list
                            
                            sensorDataList.Add(new SensorChannelData(SensorID, CurrentSensorData.TxID, 
                                DateTime.Parse(dateString + "+0000", CultureInfo.InvariantCulture).ToUniversalTime(), 
                                GetChannelValue(lineValues[1]), GetChannelValue(lineValues[2]), GetChannelValue(lineValues[3]), GetChannelValue(lineValues[4])));
                            index++;

                            // The first capture time comes from the first row parsed, and the last
                            // from the most recent row. Together they give the range written to
                            // the audit entry.
                            if (!firstCaptureTime.HasValue)
                                firstCaptureTime = sensorDataList.FirstOrDefault().CaptureTime;

                            lastCaptureTime = sensorDataList.LastOrDefault().CaptureTime;

                            // Rows are uploaded in batches of 500, and progress is reported after
                            // each batch rather than after each line.
                            if (sensorDataList.Count() >= 500) {
                                // Chunk data and upload to web-service
                                if (!SendMergeData(sensorDataList)) {
                                    // A failed batch ends the merge with WebConnectionError, and
                                    // no audit entry is written. Batches already sent stay
                                    // uploaded.
                                    throw new WebException();
                                }

                                // Clear the list of all read items
                                sensorDataList.Clear();

                                // Update the progress
                                this.SetProgress(index, totalLines);
                            }
                        }

                        // Send the final partial batch of fewer than 500 rows. If the rows divide
                        // exactly into batches, this list is empty and nothing is sent.
                        if (sensorDataList.Count() > 0 && !SendMergeData(sensorDataList)) {
                            throw new WebException();
                        }

                        // Complete the merge
                        CompleteMerge(this.Credentials.Username, null, totalLines, firstCaptureTime, lastCaptureTime);
                    } else {
                        // An empty file produces FileEmpty with no upload and no audit entry.
                        returnCode = TaskReturnCode.FileEmpty;
                    }
                } catch (WebException ex) {
                    ConnectionError("Unable to connect to web-service", ex);
                    returnCode = TaskReturnCode.WebConnectionError;
                }
                catch (IndexOutOfRangeException)
                {
                    // A line with fewer than five comma-separated fields fails on the index and is
                    // reported as an invalid file format.
                    returnCode = TaskReturnCode.FileFormatInvalid;
                }
                catch (FormatException)
                {
                    // So is a timestamp that does not parse.
                    returnCode = TaskReturnCode.FileFormatInvalid;
                }
                catch (IOException)
                {
                    // Any other IO failure while reading is reported with the IO error code, the
                    // same mapping Start uses.
                    returnCode = TaskReturnCode.IOError;
                }
            } else {
                returnCode = TaskReturnCode.FileNotFound;
            }

            // Complete the task
            TaskComplete(returnCode);
        }

        internal void SetProgress(int complete, int total) {
            if (ProgressChanged != null) {
                ProgressChanged(this, new TaskProgressEventArgs(complete, total));
            }
        }

        private bool SendMergeData(IEnumerable<SensorChannelData> data) {
            return Model.InsertSensorData(CurrentSensorData, data);
        }

        /// <summary>
        /// Only the database ID is set on the sensor record passed to InsertSensorData. All other
        /// fields keep their defaults.
        /// </summary>
        internal bool SendMergeData(Int32 sensorDatabaseId, IEnumerable<SensorChannelData> data) {
            TaskSensorData sensorData = new TaskSensorData();
            sensorData.ID = sensorDatabaseId;
            return Model.InsertSensorData(sensorData, data);
        }

        /// <summary>
        /// Written once, after every batch has been sent. The co-sign is always null when called
        /// from MergeData.
        /// </summary>
        private void CompleteMerge(string user, string coSign, int total, DateTime? from, DateTime? to) {
            this.Model.InsertSensorDataAuditEntry(this.CurrentSensorData, user, coSign, total, from, to);
        }

        /// <summary>
        /// Parsing uses the invariant culture with NumberStyles.Any, so a decimal point is always
        /// '.'. An empty or unparsable field becomes null rather than zero.
        /// </summary>
        private float? GetChannelValue(string stringValue) {
            float value = 0f;

            if (float.TryParse(stringValue, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out value)) {
                return value;
            }

            return null;
        }

    }

    public class SynergySimpleTask : SynergyTask {

        public string Arguments { get; set; }

        public SynergySimpleTask(CredentialsRequest credentials, string executablePath)
            : base(credentials) {

            this.TaskDataPath = null;
            this.Arguments = null;
            this.TaskExecutablePath = executablePath;
        }

        public override void Start() {
            Start(this.Arguments);
        }

        protected override void Completed() {
            // The process exit code is cast straight to TaskReturnCode, so the external program's
            // codes must match that enum's values.
            TaskComplete((TaskReturnCode)this.Process.ExitCode);
        }

    }

}
