/*
 * Dialog that collects a username, a password and a service URL. The public properties read and
 * write the text boxes directly, so a caller fills them before ShowDialog and reads them back
 * after it closes. OK and Cancel set the dialog result, and as the accept and cancel buttons they
 * also respond to Enter and Escape. The password box masks its input.
 */
using System.Resources;
using System.Windows.Forms;

namespace Synergy.Management
{
    public class ServiceConnectionForm : Form
    {
        private System.ComponentModel.IContainer components;
        private Button okButton;
        private Button cancelButton;
        private TextBox urlEdit;
        private Label urlTitle;
        private Label urlLabel;
        private TextBox usernameEdit;
        private TextBox passwordEdit;
        private Label usernameLabel;
        private Label passwordLabel;
        private Label credentialsTitle;

        public string Username
        {
            get { return usernameEdit.Text; }
            set { usernameEdit.Text = value; }
        }

        public string Password
        {
            get { return passwordEdit.Text; }
            set { passwordEdit.Text = value; }
        }

        public string Url
        {
            get { return urlEdit.Text; }
            set { urlEdit.Text = value; }
        }

        public ServiceConnectionForm()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because it replaces the designer's English
            // captions on controls that only exist once that call has run.
            InitialiseLocalisedStrings();
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServiceConnectionForm));
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.urlEdit = new System.Windows.Forms.TextBox();
            this.urlTitle = new System.Windows.Forms.Label();
            this.urlLabel = new System.Windows.Forms.Label();
            this.usernameEdit = new System.Windows.Forms.TextBox();
            this.passwordEdit = new System.Windows.Forms.TextBox();
            this.usernameLabel = new System.Windows.Forms.Label();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.credentialsTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // okButton
            //
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(285, 178);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "&Ok";
            this.okButton.UseVisualStyleBackColor = true;
            //
            // cancelButton
            //
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(366, 178);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "&Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            //
            // urlEdit
            //
            this.urlEdit.Location = new System.Drawing.Point(83, 133);
            this.urlEdit.Name = "urlEdit";
            this.urlEdit.Size = new System.Drawing.Size(358, 20);
            this.urlEdit.TabIndex = 2;
            //
            // urlTitle
            //
            this.urlTitle.AutoSize = true;
            this.urlTitle.ForeColor = System.Drawing.SystemColors.Highlight;
            this.urlTitle.Location = new System.Drawing.Point(35, 117);
            this.urlTitle.Name = "urlTitle";
            this.urlTitle.Size = new System.Drawing.Size(153, 13);
            this.urlTitle.TabIndex = 4;
            this.urlTitle.Text = "Please enter the URL for EMS:";
            //
            // urlLabel
            //
            this.urlLabel.Location = new System.Drawing.Point(12, 134);
            this.urlLabel.Name = "urlLabel";
            this.urlLabel.Size = new System.Drawing.Size(65, 19);
            this.urlLabel.TabIndex = 5;
            this.urlLabel.Text = "URL";
            this.urlLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // usernameEdit
            //
            this.usernameEdit.Location = new System.Drawing.Point(109, 48);
            this.usernameEdit.Name = "usernameEdit";
            this.usernameEdit.Size = new System.Drawing.Size(332, 20);
            this.usernameEdit.TabIndex = 0;
            //
            // passwordEdit
            //
            this.passwordEdit.Location = new System.Drawing.Point(109, 74);
            this.passwordEdit.Name = "passwordEdit";
            this.passwordEdit.Size = new System.Drawing.Size(332, 20);
            this.passwordEdit.TabIndex = 1;
            this.passwordEdit.UseSystemPasswordChar = true;
            //
            // usernameLabel
            //
            this.usernameLabel.Location = new System.Drawing.Point(12, 51);
            this.usernameLabel.Name = "usernameLabel";
            this.usernameLabel.Size = new System.Drawing.Size(91, 17);
            this.usernameLabel.TabIndex = 7;
            this.usernameLabel.Text = "Username";
            this.usernameLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.usernameLabel.UseCompatibleTextRendering = true;
            //
            // passwordLabel
            //
            this.passwordLabel.Location = new System.Drawing.Point(12, 77);
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.Size = new System.Drawing.Size(91, 17);
            this.passwordLabel.TabIndex = 6;
            this.passwordLabel.Text = "Password";
            this.passwordLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            //
            // credentialsTitle
            //
            this.credentialsTitle.AutoSize = true;
            this.credentialsTitle.ForeColor = System.Drawing.SystemColors.Highlight;
            this.credentialsTitle.Location = new System.Drawing.Point(35, 29);
            this.credentialsTitle.Name = "credentialsTitle";
            this.credentialsTitle.Size = new System.Drawing.Size(173, 13);
            this.credentialsTitle.TabIndex = 10;
            this.credentialsTitle.Text = "Please enter your EMS Credentials:";
            //
            // ServiceConnectionForm
            //
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(465, 213);
            this.Controls.Add(this.credentialsTitle);
            this.Controls.Add(this.passwordLabel);
            this.Controls.Add(this.usernameLabel);
            this.Controls.Add(this.passwordEdit);
            this.Controls.Add(this.usernameEdit);
            this.Controls.Add(this.urlLabel);
            this.Controls.Add(this.urlTitle);
            this.Controls.Add(this.urlEdit);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ServiceConnectionForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EMS Connection";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private ResourceManager LocalisationResources { get; set; }

        private void InitialiseLocalisedStrings()
        {
            // Uses the same ManagementStrings resource as the rest of the program; a missing key
            // makes GetString return null, which leaves that caption empty.
            LocalisationResources = new ResourceManager("Synergy.Management.ManagementStrings", typeof(MainForm).Assembly);
            
            Text = LocalisationResources.GetString("FormTitle");
            credentialsTitle.Text = LocalisationResources.GetString("WebCredentialsTitle");
            usernameLabel.Text = LocalisationResources.GetString("WebUsernameLabel");
            passwordLabel.Text = LocalisationResources.GetString("WebPasswordLabel");
            urlTitle.Text = LocalisationResources.GetString("WebUrlTitle");
            urlLabel.Text = LocalisationResources.GetString("WebUrlLabel");
            okButton.Text = LocalisationResources.GetString("OK");
            cancelButton.Text = LocalisationResources.GetString("Cancel");
        }
    }
}
