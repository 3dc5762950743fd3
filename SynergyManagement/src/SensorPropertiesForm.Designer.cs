namespace Synergy.Management
{
    partial class SensorPropertiesForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TreeView propertiesView;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SensorPropertiesForm));
            this.propertiesView = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            //
            // propertiesView
            //
            this.propertiesView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertiesView.Location = new System.Drawing.Point(0, 0);
            this.propertiesView.Name = "propertiesView";
            this.propertiesView.Size = new System.Drawing.Size(363, 440);
            this.propertiesView.TabIndex = 0;
            //
            // SensorPropertiesForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(363, 440);
            this.Controls.Add(this.propertiesView);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SensorPropertiesForm";
            this.Text = "Sensor Properties ";
            this.Load += new System.EventHandler(this.SensorPropertiesForm_Load);
            this.ResumeLayout(false);
        }
    }
}
