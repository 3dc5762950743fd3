/*
 * Shows a login form that asks for a user name and password. Its OK button checks both fields and
 * sets DialogResult only when both are filled in, while Cancel or Escape closes it at once. The
 * caller passes the instruction text and an optional user name, then reads Username and Password,
 * which come straight from the text boxes. All shown strings except the button captions come from
 * the ManagementStrings resources.
 */
using System;
using System.Resources;
using System.Windows.Forms;

namespace Synergy.Management
{
    /// <summary>
    /// Asks for a user name and password, e.g. when the server requires a login for a task. OK
    /// closes the dialog only when both are filled in.
    /// </summary>
    public class CDialogUserLogin : Form
    {
        private readonly TextBox usernameTextBox;
        private readonly TextBox passwordTextBox;
        private readonly ResourceManager LocalisationResources =
            new ResourceManager("Synergy.Management.ManagementStrings", typeof(CDialogUserLogin).Assembly);

        public CDialogUserLogin(string instructions, string username)
        {
            Text = LocalisationResources.GetString("ULUserLogin");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            var layout = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(10), Dock = DockStyle.Fill };
            // A MaximumSize height of 0 limits only the width, so long instructions wrap at 320
            // pixels and the label grows downward.
            var instructionsLabel = new Label { Text = instructions, AutoSize = true, MaximumSize = new System.Drawing.Size(320, 0), Margin = new Padding(3, 3, 3, 10) };
            layout.Controls.Add(instructionsLabel, 0, 0);
            layout.SetColumnSpan(instructionsLabel, 2);

            // A null user name becomes empty text, so the Shown handler then puts the focus in the
            // user name box.
            usernameTextBox = new TextBox { Text = username ?? string.Empty, Width = 200 };
            passwordTextBox = new TextBox { UseSystemPasswordChar = true, Width = 200 };
            layout.Controls.Add(new Label { Text = LocalisationResources.GetString("ULUsername"), AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            layout.Controls.Add(usernameTextBox, 1, 1);
            layout.Controls.Add(new Label { Text = LocalisationResources.GetString("ULPassword"), AutoSize = true, Anchor = AnchorStyles.Left }, 0, 2);
            layout.Controls.Add(passwordTextBox, 1, 2);

            // OK has no DialogResult of its own, so a click or Enter (through AcceptButton) runs
            // OkButton_Click, and only that handler decides whether the dialog closes.
            var okButton = new Button { Text = "OK" };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            okButton.Click += OkButton_Click;
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill, Margin = new Padding(0, 10, 0, 0) };
            // The panel flows right to left, so Cancel, added first, sits at the right edge with
            // OK to its left.
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            layout.Controls.Add(buttons, 0, 3);
            layout.SetColumnSpan(buttons, 2);

            Controls.Add(layout);
            AcceptButton = okButton;
            CancelButton = cancelButton;

            // With a user name given, the password is the field to type in.
            Shown += (s, e) => (string.IsNullOrEmpty(usernameTextBox.Text) ? usernameTextBox : passwordTextBox).Focus();
        }

        public string Username
        {
            get { return usernameTextBox.Text; }
        }

        public string Password
        {
            get { return passwordTextBox.Text; }
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Both fields must be non-empty, and whitespace counts as filled in. On failure the
            // dialog stays open and keeps what was typed.
            if (Username.Length == 0 || Password.Length == 0)
            {
                MessageBox.Show(this, LocalisationResources.GetString("ULNoUserOrPwdWarn"), LocalisationResources.GetString("ULUserLogin"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Setting DialogResult on a dialog that is showing closes it and returns OK to the
            // caller.
            DialogResult = DialogResult.OK;
        }
    }
}
