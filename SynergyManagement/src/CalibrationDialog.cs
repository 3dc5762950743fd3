/*
 * Edits one sensor's calibration records through a DataTaskLibrary. On Load it fetches the records
 * and fills a three-column grid, and it closes the dialog if the service cannot be reached. Each
 * row keeps its record in Tag. Save compares each row's trimmed text with the text the record was
 * shown with and sends only the rows that differ, as new records. After a successful save the grid
 * is reloaded. The reload also refreshes the library's CalibrationRecords, which the next save's
 * audit uses as the values being replaced.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Resources;
using System.Windows.Forms;
using Synergy.Management.Model;

namespace Synergy.Management
{
    /// <summary>
    /// Shows a sensor's calibration records, one row per channel and description, and saves the
    /// values the user changes. A number is saved as the value, other text as the alternative value.
    /// </summary>
    public class CalibrationDialog : Form
    {
        private readonly DataTaskLibrary library;
        private readonly DataGridView grid;
        private readonly ResourceManager LocalisationResources =
            new ResourceManager("Synergy.Management.ManagementStrings", typeof(CalibrationDialog).Assembly);

        public CalibrationDialog(DataTaskLibrary library)
        {
            this.library = library;

            Text = "Calibration";
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            Size = new System.Drawing.Size(520, 420);

            grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            grid.Columns.Add("Channel", "Channel");
            grid.Columns.Add("Calibration", "Calibration");
            grid.Columns.Add("Value", "Value");
            // Only the Value column can be edited; Channel and Calibration identify the record.
            grid.Columns["Channel"].ReadOnly = true;
            grid.Columns["Calibration"].ReadOnly = true;

            var saveButton = new Button { Text = "Save" };
            var closeButton = new Button { Text = "Close", DialogResult = DialogResult.Cancel };
            saveButton.Click += SaveButton_Click;
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, AutoSize = true };
            buttons.Controls.Add(closeButton);
            buttons.Controls.Add(saveButton);

            Controls.Add(grid);
            Controls.Add(buttons);
            CancelButton = closeButton;

            Load += (s, e) =>
            {
                // A failed load has already shown the connection error, so the form closes rather
                // than showing an empty grid.
                if (!LoadRecords())
                {
                    Close();
                }
            };
        }

        /// <summary>
        /// Fills the grid from the service; false when the service could not be reached.
        /// </summary>
        private bool LoadRecords()
        {
            try
            {
                library.LoadCalibrationData();
            }
            catch (WebException ex)
            {
                ShowConnectionError(ex);
                return false;
            }

            // Clearing first stops the reload after a save from adding every row a second time.
            grid.Rows.Clear();
            foreach (var record in library.CalibrationRecords)
            {
                int row = grid.Rows.Add(record.ChannelNumber, record.CalibrationDescription, ValueText(record));
                // SaveButton_Click reads this record back to copy its identifying fields and to
                // compare against the text it was shown with.
                grid.Rows[row].Tag = record;
            }
            return true;
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            // Commits a cell that is still being edited, so a value typed without leaving the cell
            // still counts.
            grid.EndEdit();

            var changedRecords = new List<SensorChannelCalibrationData>();
            foreach (DataGridViewRow row in grid.Rows)
            {
                var record = (SensorChannelCalibrationData)row.Tag;
                string text = Convert.ToString(row.Cells["Value"].Value).Trim();
                // Compares with the same text ValueText produced at load, so untouched rows are
                // skipped. For example, a shown 1.5 left alone matches, and so does " 1.5 " after
                // trimming.
                if (text != ValueText(record))
                {
                    float value;
                    // TryParse uses the current culture, as ValueText's ToString does, so a value
                    // this dialog showed parses back. Examples: "2.75" gives Value 2.75 and no
                    // alternative; "n/a" gives no Value and AlternativeValue "n/a"; an emptied
                    // cell leaves both null.
                    bool isFloat = float.TryParse(text, out value);
                    changedRecords.Add(new SensorChannelCalibrationData
                    {
                        SensorId = record.SensorId,
                        SensorName = record.SensorName,
                        SensorProperties = record.SensorProperties,
                        CalibrationDescription = record.CalibrationDescription,
                        CalibrationDescriptionId = record.CalibrationDescriptionId,
                        SensorChannelType = record.SensorChannelType,
                        ChannelNumber = record.ChannelNumber,
                        Value = isFloat ? value : (float?)null,
                        AlternativeValue = isFloat || text.Length == 0 ? null : text
                    });
                }
            }

            // With no changed rows, no service call is made and no message is shown.
            if (changedRecords.Count == 0)
            {
                return;
            }

            try
            {
                if (library.SaveCalibrationData(changedRecords))
                {
                    MessageBox.Show(this, "Calibration saved", Text);
                    // Reloads so that the grid and the library's CalibrationRecords hold the saved
                    // values, which later comparisons and audits use.
                    LoadRecords();
                }
                else
                {
                    MessageBox.Show(this, "Failed to save calibration", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (WebException ex)
            {
                ShowConnectionError(ex);
            }
        }

        private static string ValueText(SensorChannelCalibrationData record)
        {
            // Value takes precedence over AlternativeValue. With neither set, the cell shows empty
            // text.
            return record.Value != null ? record.Value.Value.ToString() : record.AlternativeValue ?? "";
        }

        private void ShowConnectionError(WebException ex)
        {
            MessageBox.Show(this, string.Format(LocalisationResources.GetString("WebConnectionErrorMessage"), ex.Message),
                LocalisationResources.GetString("WebConnectionErrorTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
