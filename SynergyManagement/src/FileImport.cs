/*
 * Imports a sensor's recorded data from an RL 8 file and sends it to the server in batches while a
 * modal progress dialog is shown. ImportData lets the user pick the file, remembers its folder and
 * wires the merge task's progress and completion events to the dialog. Showing the dialog starts
 * ImportRlData on a new thread. ImportRlData checks the header's serial number, sensor type and
 * PID against the selected sensor, then walks the 14-byte records after the 896-byte header and
 * merges records that share a time stamp into one sample. The UI thread and the worker share
 * synergyMergeTask and progressDialog, and the worker's finally block closes the dialog.
 */
using Delphi;
using Synergy.Management.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Synergy.Management.Properties;

namespace Synergy.Management
{
    internal class FileImport : IDisposable
    {
        /// <summary>
        /// Every caption and message shown by this class is read from the ManagementStrings
        /// resource through this manager.
        /// </summary>
        private readonly ResourceManager locRm = new ResourceManager("Synergy.Management.ManagementStrings", typeof(FileImport).Assembly);

        /// <summary>
        /// Every channel value is rounded to this many decimals before it is stored, so 12.3456
        /// becomes 12.35.
        /// </summary>
        private const int DecimlPlaces = 2;

        // Size of RL 8 file header
        private const int RlHeaderLen = 896;

        // Position of PID in RL 8 header
        private const int RlPidPos = 64;

        // Position of serial number in RL 8 header
        private const int RlSerialNoPos = 66;

        // Position of sensor type in RL 8 header
        private const int RlSensorTypePos = 102;

        // Length of structured data with times from RL 8 header
        private const int RlDataPointLen = 14;

        // The byte offset of the data within the datapoint
        private const int RlDpValueOffset = 1;

        // The byte offset of the time stamp within the datapoint
        private const int RlDpTimeStampOffset = 5;

        /// <summary>
        /// ImportData creates this for each import; the worker sends batches through it, and its
        /// events drive the progress dialog.
        /// </summary>
        private SynergyMergeTask synergyMergeTask;
        /// <summary>
        /// ImportData shows this modally, and it is closed either by the worker through
        /// CloseProgressDialog or by Dispose.
        /// </summary>
        private TaskProgressDialog progressDialog;
        private bool disposedValue;

        /// <summary>
        /// The finalizer passes false, so it only marks the object as disposed and never touches
        /// the dialog.
        /// </summary>
        ~FileImport()
        {
            Dispose(false);
        }

        /// <summary>
        /// The chosen folder is saved so the next import starts there. The worker starts once the
        /// modal dialog is shown, and its finally block closes the dialog.
        /// </summary>
        internal void ImportData(CredentialsRequest credentials, SelectedSensorViewModel sensor, Form parent)
        {
            var dialog = new OpenFileDialog();
            // The file dialog opens in the last import folder if one was saved, and otherwise in
            // the user's Personal folder.
            if (!string.IsNullOrWhiteSpace(Settings.Default.FileImportPath))
            {
                dialog.InitialDirectory = Settings.Default.FileImportPath;
            }
            else
            {
                dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            dialog.Title = locRm.GetString("ImpTitle");
            dialog.DefaultExt = Settings.Default.FileImportExtension;
            dialog.Filter = "RL / Hanlog32 (*.rl8)|*.rl8|All files (*.*)|*.*";
            dialog.CheckFileExists = dialog.CheckPathExists = true;

            if (dialog.ShowDialog() != DialogResult.OK)
                return;
            // Only the parent folder of the chosen file is kept, and settings are saved only when
            // that folder differs from the stored one.
            var folder = Directory.GetParent(dialog.FileName);
            if (folder.ToString() != Settings.Default.FileImportPath)
            {
                Settings.Default.FileImportPath = folder.ToString();
                Settings.Default.Save();
            }

            progressDialog = new TaskProgressDialog();
            synergyMergeTask = new SynergyMergeTask(credentials, sensor.ID, null, null);
            // Starting the worker from Shown means the dialog already exists and is visible before
            // the worker can close it. The lambda captures the file dialog, which is how the
            // chosen file name reaches the thread.
            progressDialog.Shown += (s, e) => new Thread(() => {ImportRlData(dialog.FileName, sensor); }).Start();

            if (progressDialog != null && !progressDialog.IsDisposed)
            {
                // The dialog's bar is updated from the merge task's own progress figures rather
                // than from the worker directly.
                synergyMergeTask.ProgressChanged += (s, e) =>
                {
                    progressDialog.SetProgress(e.Complete, e.Total);
                };

                synergyMergeTask.Complete += (s, e) =>
                {
                    progressDialog.TaskComplete();
                };

                // This call blocks the UI thread until the worker's finally block closes the
                // dialog.
                progressDialog.ShowDialog(parent);
            }
        }

        private void ImportRlData(string fileName, SelectedSensorViewModel sensor)
        {
            try
            {
                // The whole file is read into memory. A file shorter than the header, or one whose
                // serial number fails RlSerialNo, is rejected as corrupt.
                var fileData = File.ReadAllBytes(fileName);
                string serialNumber;
                if (fileData.Length < FileImport.RlHeaderLen || !RlSerialNo(fileData, out serialNumber))
                {
                    MessageBox.Show(locRm.GetString("RlImpCorruptFile"), locRm.GetString("RlImpTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Types from 101 to 199 are reduced by 100 before the comparison, so 146 compares
                // as 46, while 100 and 200 stay as they are. The mismatch message still shows the
                // unadjusted sensor type.
                var sensorType = sensor.SensorType > 100 && sensor.SensorType < 200 ? sensor.SensorType - 100 : sensor.SensorType;
                if (!CompareSensorTypes(sensorType, RlSensorType(fileData)))
                {
                    MessageBox.Show(string.Format(locRm.GetString("ImpTypeMissmatch"), RlSensorType(fileData), sensor.SensorType), locRm.GetString("RlImpTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Check that we have serial number and it's not 0 and that file serial number matches sensor.
                if (sensor.SerialNumber != "0" && serialNumber != sensor.SerialNumber)
                {
                    // Pressing OK imports the file despite the mismatch; any other answer abandons
                    // the import.
                    if (MessageBox.Show(string.Format(locRm.GetString("ImpSnMissmatch"), serialNumber, sensor.SerialNumber, Environment.NewLine), locRm.GetString("RlImpTitle"), MessageBoxButtons.OKCancel, MessageBoxIcon.Error) != DialogResult.OK)
                    {
                        return;
                    }
                }

                int pid;
                // When the sensor's TxID is below 1, the file's PID is never read. Otherwise a
                // differing PID asks the user whether to continue.
                if (sensor.TxID < 1)
                {
                    // ignore the pid, which has defaulted to zero so it won't save
                    pid = sensor.TxID;
                }
                else
                {
                    pid = RlPid(fileData);
                    if (pid != sensor.TxID)
                    {
                        if (MessageBox.Show(string.Format(locRm.GetString("ImpIdMissmatchWarning"), pid, sensor.TxID, Environment.NewLine), locRm.GetString("RlImpTitle"), MessageBoxButtons.OKCancel, MessageBoxIcon.Error) != DialogResult.OK)
                        {
                            return;
                        }
                    }
                }

                try
                {
                    // Records start right after the header. The progress counter counts raw
                    // records so that it can be measured against totalRecords.
                    var pos = FileImport.RlHeaderLen;
                    var dataList = new List<SensorChannelData>();
                    var progress = 0;
                    // For example, a 1,036-byte file gives (1036 - 896) / 14 = 10 records. Integer
                    // division drops a trailing partial record, and so do both loops.
                    var totalRecords = (fileData.Length - FileImport.RlHeaderLen) / FileImport.RlDataPointLen; // Each header is 896 bytes long, and is followed by 14 byte records of data.
                    // Each pass of this loop builds one sample from one or more consecutive
                    // records.
                    while (pos + FileImport.RlDataPointLen <= fileData.Length)
                    {
                        // Only the first record of a group is checked for the end flag. A group
                        // whose first record carries the flag is still read, but it is not added
                        // to the upload.
                        var endOfSeries = ((fileData[pos] & 128) == 128); // Series End flag
                        var sensorData = new SensorChannelData();
                        sensorData.SensorID = sensor.ID;
                        sensorData.TxID = sensor.TxID;
                        sensorData.CaptureTime = fileData.fromTDateTime(pos + FileImport.RlDpTimeStampOffset);

                        // Control sensors in RL8 come in at 2 records per sample (as it has a second output channel on the strip chart), so need to be skipped to keep the counters in step
                        do
                        {
                            // The low four bits of a record's first byte select the channel. For
                            // example, records at 896 and 910 with series 0 and 1 and equal time
                            // stamps fill Channel0 and Channel1 of one sample and raise progress
                            // by 2.
                            switch (RlSeriesNo(fileData[pos]))
                            {
                                case 0:
                                    // Main channel 0
                                    sensorData.Channel0 = (float)Math.Round(fileData.FromSingle(pos + FileImport.RlDpValueOffset), FileImport.DecimlPlaces);
                                    break;

                                case 1:
                                    // Main channel 1
                                    sensorData.Channel1 = (float)Math.Round(fileData.FromSingle(pos + FileImport.RlDpValueOffset), FileImport.DecimlPlaces);
                                    break;

                                case 2:
                                    // Main channel 2
                                    if (!ControlSensor(fileData))
                                    {
                                        sensorData.Channel2 = (float)Math.Round(fileData.FromSingle(pos + FileImport.RlDpValueOffset), FileImport.DecimlPlaces);
                                    }

                                    break;

                                case 3:
                                    // Main channel 3
                                    if (!ControlSensor(fileData))
                                    {
                                        sensorData.Channel3 = (float)Math.Round(fileData.FromSingle(pos + FileImport.RlDpValueOffset), FileImport.DecimlPlaces);
                                    }

                                    break;

                                // A series number from 4 to 15 stops the whole import. Batches
                                // already sent stay sent, and the finally block still closes the
                                // dialog.
                                default:
                                    MessageBox.Show(locRm.GetString("RlImpCorruptFile"), locRm.GetString("RlImpTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return;
                            }

                            // The inner loop keeps going while another full record follows with
                            // the same time stamp as the current sample.
                            progress++;
                            pos += FileImport.RlDataPointLen;
                        }
                        while (pos + FileImport.RlDataPointLen <= fileData.Length && sensorData.CaptureTime == fileData.fromTDateTime(pos + FileImport.RlDpTimeStampOffset));

                        if (!endOfSeries)
                        {
                            dataList.Add(sensorData);
                            // Samples are sent 500 at a time. If SendMergeData returns false, that
                            // is turned into a WebException, so the connection error is shown and
                            // the import stops.
                            if (dataList.Count() >= 500)
                            {
                                if (!synergyMergeTask.SendMergeData(sensor.ID, dataList))
                                {
                                    throw new WebException();
                                }

                                dataList.Clear();
                                // Progress is reported only after each successful send, not after
                                // each record.
                                SetProgress(progress, totalRecords);
                            }
                        }
                    }

                    // send remainder of lines
                    if (dataList.Count() > 0)
                    {
                        // The final batch holds from 1 to 499 samples; when nothing is left over,
                        // nothing is sent.
                        if (!synergyMergeTask.SendMergeData(sensor.ID, dataList))
                        {
                            throw new WebException();
                        }

                        SetProgress(progress, totalRecords);
                    }
                }
                catch (WebException)
                {
                    MessageBox.Show(locRm.GetString("ConnectError"), locRm.GetString("RlImpTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            finally
            {
                // This runs on every exit path, including early returns and exceptions, so the
                // modal ShowDialog in ImportData can return.
                CloseProgressDialog();
            }
        }

        private bool ControlSensor(byte[] data)
        {
            // Reads the sensor type from the file header. Only the exact value 46 counts here, so
            // 146 does not.
            return RlSensorType(data) == 46;
        }

        /// <summary>
        /// Types from 101 to 199 are first reduced by 100, and then 11 and 46 are treated as
        /// matching each other. For example, 111 and 46 match, and 12 and 112 match through the
        /// reduction.
        /// </summary>
        private bool CompareSensorTypes(int sensorType1, int sensorType2)
        {
            if (sensorType1 > 100 && sensorType1 < 200)
            {
                sensorType1 -= 100;
            }

            if (sensorType2 > 100 && sensorType2 < 200)
            {
                sensorType2 -= 100;
            }

            if (sensorType1 == 11 || sensorType1 == 46)
            {
                return (sensorType2 == 11 || sensorType2 == 46);
            }
            else
            {
                return sensorType1 == sensorType2;
            }
        }

        private void SetProgress(int complete, int total)
        {
            synergyMergeTask.SetProgress(complete, total);
        }

        private void CloseProgressDialog()
        {
            // The worker thread calls this method, so the call is passed to the dialog's UI thread
            // and runs again there.
            if (progressDialog.InvokeRequired)
            {
                progressDialog.Invoke(new Action(CloseProgressDialog));
            }
            else
            {
                if (progressDialog != null && !progressDialog.IsDisposed) { progressDialog.Close(); }
            }
        }

        private bool RlSerialNo(byte[] header, out string serialNumber)
        {
            // The byte at offset 66 holds the serial number's length, and the characters start at
            // offset 67. A length byte of 9 therefore needs at least 76 bytes.
            if (header.Length < RlSerialNoPos + header[RlSerialNoPos] + 1)
            {
                serialNumber = string.Empty;
                return false;
            }

            serialNumber = System.Text.Encoding.ASCII.GetString(header, RlSerialNoPos + 1, header[RlSerialNoPos]);

            int ignore;
            // A serial number shorter than 10 characters must be plain digits that fit in an int,
            // so an empty string, a sign or a space makes it fail.
            if (serialNumber.Length < 10)
            {
                return int.TryParse(serialNumber, NumberStyles.None, CultureInfo.InvariantCulture, out ignore);
            }

            // A serial number of 10 or more characters needs a dash at index 4 and digits on both
            // sides, as in 1234-56789. Any text after a second dash is not checked.
            if (serialNumber[4] != '-')
            {
                return false;
            }

            var parts = serialNumber.Split('-');

            return int.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out ignore) && int.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out ignore);
        }

        private int RlSeriesNo(byte byt)
        {
            // Keeps the low four bits, giving a value from 0 to 15; the high bit is the
            // end-of-series flag, which is read separately.
            return byt & 0x0F;
        }

        private int RlPid(byte[] header)
        {
            // Reads a 16-bit value at offset 64 in the machine's byte order and reduces it modulo
            // 255, so 300 gives 45.
            return BitConverter.ToInt16(header, RlPidPos) % 255;
        }

        private int RlSensorType(byte[] header)
        {
            return BitConverter.ToInt16(header, RlSensorTypePos);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag stops the work from running twice. Only an explicit Dispose closes the
            // dialog, and the field is cleared after it is closed.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // dispose managed state (managed objects).
                    if (progressDialog != null)
                    {
                        progressDialog.Close();
                        progressDialog = null;
                    }
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
