/*
 * Shows a fixed progress window with how many items are done, the percentage and an estimated time
 * left. SetProgress and TaskComplete may be called from any thread and marshal to the UI thread
 * with Invoke. The clock for the estimate starts at the first SetProgress call and is kept in
 * Start.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Synergy.Management
{
    public class TaskProgressDialog : System.Windows.Forms.Form
    {
        #region Private Members
        private Label taskDetailLabel;
        private Label taskProgressLabel;
        private Label pleaseWaitLabel;
        private ProgressBar progressBar;

        /// <summary>
        /// Null until the first progress report, so the estimate measures from then and not from
        /// when the dialog opened.
        /// </summary>
        private DateTime? Start { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Default constructor.
        /// </summary>
        public TaskProgressDialog()
        {
            InitializeComponent();

            // Set defaults.
            Start = null;
            
            // Assign localized values.
            this.Text = Management.ManagementStrings.ProgressTitle;
            // Shows 0 and a zero time before any progress arrives.
            taskDetailLabel.Text = String.Format(ManagementStrings.ProgressMergingTitle, 0, "00:00:00");
            taskProgressLabel.Text = string.Format(ManagementStrings.ProgressMerging, "0", "0");
            pleaseWaitLabel.Text = ManagementStrings.ProgressWait;

        }

        /// <summary>
        /// Expects total above zero and complete at most total, which keeps the bar inside its 0 to
        /// 1000 range; one step is 0.1 percent, so 3 of 8 gives 37.5 percent and a bar value of
        /// 375.
        /// </summary>
        public void SetProgress(int complete, int total)
        {
            if (this.InvokeRequired)
            {
                // Skips the update once the form is disposed, so a report that arrives after
                // closing does nothing.
                if (!this.IsDisposed)
                {
                    this.Invoke(new Action<int, int>(SetProgress), complete, total);
                }
            }
            else
            {
                // Get average time.
                var averageTime = GetAverageRemainingTime(complete, total);

                // Get current progress
                var percentComplete = ((float)complete / total) * 100;

                // Set the progress bar.
                this.progressBar.Value = (int)(percentComplete * 10);
                
                // Write the details.
                this.taskProgressLabel.Text = string.Format(Management.ManagementStrings.ProgressMerging, complete, total);
                // The percentage is shown to one decimal place and the remaining time in
                // TimeSpan's hh:mm:ss form.
                this.taskDetailLabel.Text = string.Format(Management.ManagementStrings.ProgressMergingTitle, Math.Round(percentComplete,1), averageTime.ToString());
            }
        }

        private TimeSpan GetAverageRemainingTime(int complete, int total)
        {
            if (!Start.HasValue)
            {
                Start = DateTime.UtcNow;
            }
            TimeSpan elapsed = TimeSpan.FromTicks(DateTime.UtcNow.Ticks - (Start ?? DateTime.UtcNow).Ticks);
            // Average time per finished item times the items left: 40 seconds for 4 of 10 gives 10
            // seconds each and 60 seconds remaining; with nothing finished yet, the estimate is
            // zero.
            if (complete > 0)
            {
                // Round the remaining time to the nearest second.
                TimeSpan remaining = TimeSpan.FromMilliseconds(elapsed.TotalMilliseconds / complete * (total - complete));
                // Rounds to whole seconds; Math.Round sends halves to the even number, so 2.5
                // seconds becomes 2 and 3.5 becomes 4.
                remaining = new TimeSpan(((long)Math.Round(((1.0 * remaining.Ticks) / TimeSpan.TicksPerSecond)) * TimeSpan.TicksPerSecond));
                
                return remaining;
            }
            else
            {
                return TimeSpan.FromTicks(0);
            }
        }


        public void TaskComplete()
        {
            if (this.InvokeRequired)
            {
                // Invoke waits for the UI thread to close the form, so the calling thread blocks
                // until the close is done.
                this.Invoke(new Action(this.TaskComplete));
            }
            else
            {
                this.Close();
            }
        }

        #endregion

        #region Windows Form Designer generated code


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.taskDetailLabel = new System.Windows.Forms.Label();
            this.taskProgressLabel = new System.Windows.Forms.Label();
            this.pleaseWaitLabel = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // taskDetailLabel
            // 
            this.taskDetailLabel.AutoSize = true;
            this.taskDetailLabel.Location = new System.Drawing.Point(20, 17);
            this.taskDetailLabel.Name = "taskDetailLabel";
            this.taskDetailLabel.Size = new System.Drawing.Size(73, 13);
            this.taskDetailLabel.TabIndex = 0;
            this.taskDetailLabel.Text = "?Doing task ?";
            // 
            // taskProgressLabel
            // 
            this.taskProgressLabel.AutoSize = true;
            this.taskProgressLabel.Location = new System.Drawing.Point(20, 58);
            this.taskProgressLabel.Name = "taskProgressLabel";
            this.taskProgressLabel.Size = new System.Drawing.Size(94, 13);
            this.taskProgressLabel.TabIndex = 1;
            this.taskProgressLabel.Text = "?Doing n of n task";
            // 
            // pleaseWaitLabel
            // 
            this.pleaseWaitLabel.AutoSize = true;
            this.pleaseWaitLabel.Location = new System.Drawing.Point(20, 128);
            this.pleaseWaitLabel.Name = "pleaseWaitLabel";
            this.pleaseWaitLabel.Size = new System.Drawing.Size(79, 13);
            this.pleaseWaitLabel.TabIndex = 2;
            this.pleaseWaitLabel.Text = "?Please Wait...";
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(23, 74);
            this.progressBar.Maximum = 1000;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(456, 23);
            this.progressBar.TabIndex = 3;
            // 
            // TaskProgressDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(502, 150);
            this.ControlBox = false;
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.pleaseWaitLabel);
            this.Controls.Add(this.taskProgressLabel);
            this.Controls.Add(this.taskDetailLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "TaskProgressDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "?Task Progress";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
