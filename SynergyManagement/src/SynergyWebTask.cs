/*
 * Runs an external task executable in the background and reports its console output and its finish
 * to subscribers, with a web-backed layer that checks the user and builds the argument string. A
 * caller attaches DataReceived if it wants output lines, then a subclass's Start calls
 * Start(arguments). The process runs and is waited for on a pool thread. When that wait ends, the
 * subclass's Completed picks the return code and raises Complete through TaskComplete.
 * SynergyWebTask adds a SynergyTaskModel for server calls, the login loop in ValidateUser and the
 * WebConnectionError event.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Web;
using System.Globalization;
using System.Resources;

using Synergy.Management.Model;

namespace Synergy.Management
{
    /// <summary>
    /// Owns one Process for the life of the task; subclasses supply Start to build the arguments
    /// and Completed to turn the process exit into a TaskReturnCode.
    /// </summary>
    public abstract class SynergyTask
    {
        #region Private Members

        protected ResourceManager LocRM;
        /// <summary>
        /// Kept so ValidateUser can prefill the login dialog with this user name.
        /// </summary>
        protected readonly CredentialsRequest Credentials;

        #endregion

        #region Public Events

        /// <summary>
        /// Task Complete Event.
        /// </summary>
        public event EventHandler<TaskCompleteEventArgs> Complete;

        /// <summary>
        /// Data Received Event
        /// </summary>
        public event EventHandler<DataReceivedEventArgs> DataReceived;

        #endregion

        #region Public Properties

        #endregion

        #region Protected Properties

        /// <summary>
        /// Process for the task.
        /// </summary>
        protected Process Process { get; private set; }

        /// <summary>
        /// Task executable path to run.
        /// </summary>
        protected string TaskExecutablePath { get; set; }

        /// <summary>
        /// Task output path.
        /// </summary>
        protected string TaskDataPath { get; set; }

        #endregion

        #region Public Methods
        /// <summary>
        /// Constructor.
        /// </summary>

        public SynergyTask(CredentialsRequest credentials)
        {
            Credentials = credentials;
            LocRM = new ResourceManager("Synergy.Management.ManagementStrings", typeof(SynergyTask).Assembly);
            Process = new Process();
            // Both streams feed the same DataReceived event, so listeners get output and error
            // lines together, raised on the process's reader threads rather than the UI thread.
            Process.OutputDataReceived += Process_OutputDataReceived;
            Process.ErrorDataReceived += Process_ErrorDataReceived;
        }

        /// <summary>
        /// Gets the language name passed to the task executable.
        /// </summary>
        protected string GetArgumentsLanguageString()
        {
            string language = "english";

            // Only Spanish, French and German get their own names; any other culture, such as "it"
            // or "ja", falls back to english.
            switch (CultureInfo.CurrentCulture.TwoLetterISOLanguageName)
            {
                case "es":
                    language = "spanish";
                    break;
                case "fr":
                    language = "french";
                    break;
                case "de":
                    language = "german";
                    break;
            }

            return language;
        }

        /// <summary>
        /// Starts the task by executing the task executable.
        /// </summary>
        public void Start(string arguments)
        {
            // Checked before any setup, so a missing executable throws to the caller and neither
            // Completed nor Complete is raised.
            if (!File.Exists(TaskExecutablePath))
            {
                throw new FileNotFoundException();
            }

            Process.StartInfo.FileName = TaskExecutablePath;
            // With a DataReceived listener, the output and error lines are read as they come.
            if (DataReceived != null)
            {
                // Redirection needs UseShellExecute off, and it is decided at call time, so a
                // listener attached after Start(arguments) receives no lines.
                Process.StartInfo.UseShellExecute = false;
                Process.StartInfo.RedirectStandardOutput = Process.StartInfo.RedirectStandardError = true;
            }

            // A null argument leaves whatever Arguments were set earlier on the shared StartInfo.
            if (arguments != null)
            {
                Process.StartInfo.Arguments = arguments;
            }

            // Run the process in the background and notify on completion.
            Action startAction = new Action(StartAsync);
            // Returns at once; StartAsync runs on a thread-pool thread and AsyncComplete runs
            // after it on a pool thread, so Complete is not raised on the caller's thread.
            startAction.BeginInvoke(new AsyncCallback(AsyncComplete), startAction);
        }

        private void StartAsync()
        {
            Process.Start();
            if (Process.StartInfo.RedirectStandardOutput)
            {
                // Reading begins only after Process.Start, which the asynchronous line readers
                // require.
                Process.BeginOutputReadLine();
                Process.BeginErrorReadLine();
            }
            // Blocks the pool thread until the process exits, including an exit forced by Stop.
            Process.WaitForExit();
        }

        private void AsyncComplete(IAsyncResult result)
        {
            // EndInvoke rethrows what StartAsync threw; only InvalidOperationException is
            // absorbed, so Completed still runs after it, while any other exception leaves this
            // callback before Completed.
            try
            {
                (result.AsyncState as Action).EndInvoke(result);
            }
            catch (InvalidOperationException)
            {
                
            }

            Completed();
        }

        /// <summary>
        /// Task is complete.
        /// </summary>
        /// <param name="returnCode"></param>
        protected void TaskComplete(TaskReturnCode returnCode)
        {
            if (Complete != null)
            {
                Complete.Invoke(this, new TaskCompleteEventArgs(returnCode));
            }
        }

        /// <summary>
        /// Stops the current task by ending the process.
        /// </summary>
        public void Stop()
        {
            // The waiting thread then runs Completed with the ended process's exit code.
            Process.Kill();
        }

        #endregion

        #region Private Methods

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

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Subclasses gather their data, build the arguments and call Start(arguments).
        /// </summary>
        public abstract void Start();

        /// <summary>
        /// Called on the pool thread once the process wait ends; subclasses read Process.ExitCode
        /// here and call TaskComplete.
        /// </summary>
        protected abstract void Completed();

        #endregion
    }

    public abstract class SynergyWebTask : SynergyTask
    {
        #region Public Events

        /// <summary>
        /// WebConnectionError
        /// </summary>
        public event EventHandler<WebConnectionErrorEventArgs> WebConnectionError;

        #endregion

        #region Protected Properties
        /// <summary>
        /// The model.
        /// </summary>
        protected SynergyTaskModel Model { get; set; }

        protected string ArgumentFormat
        {
            get
            {
                var Language = GetArgumentsLanguageString();
                // Each read of this property makes a server call through GetUTCError.
                int UTCError = GetUTCError();
                // Placeholders {0} to {8} are filled later with String.Format, while Language and
                // UTCError are fixed into the text when the property is read; the outer quotes
                // keep the question-mark-separated list as one command-line argument.
                return "\"Name={0}?ID={1}?share={2}?C0={3}?C1={4}?C2={5}?C3={6}?Lang=" + Language + "?LogInterval={7}?SerialNo={8}?UTCError=" + UTCError.ToString() + "\"";
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Minutes by which local UTC is ahead of the server's time, truncated toward zero: local
        /// 10:05:30 and server 10:03:00 give 2.5 minutes, returned as 2, and a server that is ahead
        /// gives a negative value.
        /// </summary>
        private int GetUTCError()
        {
            var d = DateTime.Parse(Model.GetServerUTCTime());
            TimeSpan ts = new TimeSpan(DateTime.UtcNow.Ticks - d.Ticks);
            return (int)ts.TotalMinutes;
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="credentials">Credentials for the web task.</param>
        public SynergyWebTask(CredentialsRequest credentials)
            : base(credentials)
        {
            // Create the model object for the web connection.
            Model = new SynergyTaskModel(credentials, Properties.Settings.Default.RestUrl);
        }

        public bool ValidateUser(int sensorId)
        {
            // When the server reports it is not compliant, no prompt appears and the result is
            // true.
            if (Model.GetIsCompliant())
            {
                bool userValidated = false;
                CDialogUserLogin userLogin = new CDialogUserLogin(LocRM.GetString("ULInstructions"), Credentials.Username);

                // Check for dialog cancel
                do
                {
                    // Loops until the server accepts the name and password for edit_view
                    // permission on this sensor; only Cancel leaves early, and it raises Complete
                    // with UserLoginRequired first, so Complete has already fired when false comes
                    // back.
                    if (userLogin.ShowDialog() == DialogResult.Cancel)
                    {
                        userLogin.Dispose();
                        // Task is invalid.
                        TaskComplete(TaskReturnCode.UserLoginRequired);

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

                userLogin.Dispose();
                return userValidated;
            }
            else
            {
                // The Server Configuration doesn't require user validation.
                return true;
            }

        }

        protected void ConnectionError(string message, Exception ex)
        {
            if (WebConnectionError != null)
            {
                WebConnectionError.Invoke(this, new WebConnectionErrorEventArgs(message, ex));
            }
        }

        #endregion
    }
}
