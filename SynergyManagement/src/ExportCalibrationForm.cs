using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using OfficeOpenXml;
using Synergy.Management.Model;
using Synergy.Management.Properties;

namespace Synergy.Management
{
    /// <summary>
    /// Lists the groups (display mode "Logical") or the sites' grids ("Physical"); Export writes the
    /// calibration data of the ticked items' sensors to an .xlsx laid out as MainForm.ImportFromXlsxFile
    /// reads it.
    /// </summary>
    public class ExportCalibrationForm : Form
    {
        private readonly ResourceManager LocalisationResources = new ResourceManager("Synergy.Management.ManagementStrings", typeof(ExportCalibrationForm).Assembly);
        private readonly MainDisplayModel Model;
        private readonly CredentialsRequest Credentials;
        private readonly bool Physical;
        private CheckedListBox itemList;
        private Button exportButton;

        public ExportCalibrationForm(MainDisplayModel model, CredentialsRequest credentials, string displayMode)
        {
            Model = model;
            Credentials = credentials;
            Physical = displayMode == "Physical";

            itemList = new CheckedListBox();
            itemList.Dock = DockStyle.Fill;
            itemList.CheckOnClick = true;
            itemList.DisplayMember = "Name";
            exportButton = new Button();
            exportButton.Dock = DockStyle.Bottom;
            exportButton.Text = LocalisationResources.GetString("ExportCalButton");
            exportButton.Click += exportButton_Click;
            Controls.Add(itemList);
            Controls.Add(exportButton);
            Text = LocalisationResources.GetString("ExportCalFormTitle");
            StartPosition = FormStartPosition.CenterParent;

            if (Physical)
            {
                // As in the main tree, only sites without child sites hold grids.
                var sites = Model.ListSites().ToList();
                foreach (var site in sites.Where(s => !sites.Any(c => c.ParentID == s.ID)))
                {
                    itemList.Items.AddRange(Model.ListSiteGrids(site.ID).ToArray());
                }
            }
            else
            {
                itemList.Items.AddRange(Model.ListGroups().ToArray());
            }
        }

        private void exportButton_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Title = LocalisationResources.GetString("OpenXlsxTitle");
            dialog.Filter = LocalisationResources.GetString("OpenXlsxDialog");

            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                ExportToXlsxFile(dialog.FileName, itemList.CheckedItems.Cast<GroupItemViewModel>().Select(g => g.ID));
                Close();
            }
        }

        /// <summary>
        /// Writes one worksheet "Calibration": row 1 the headers, then one row per sensor channel with
        /// the sensor ID (column 1), name (3) and channel type (5) on a sensor's first row only, the
        /// sensor properties (6) and channel number (7) on every row, and from column 8 one column per
        /// calibration description holding the value as a number or the alternative value as text.
        /// </summary>
        public void ExportToXlsxFile(string filePath, IEnumerable<int> itemIds)
        {
            var taskModel = new SynergyTaskModel(Credentials, Settings.Default.RestUrl);
            var descriptions = taskModel.GetCalibrationDescriptionTable().OrderBy(o => o.CalibrationDescriptionId).ToList();
            var sensorIds = itemIds.SelectMany(id => Physical ? Model.ListGridSensors(id) : Model.ListGroupSensors(id))
                .Select(s => s.ID).Distinct().ToList();
            var calibrations = taskModel.GetCalData(sensorIds);

            using (ExcelPackage xlPackage = new ExcelPackage())
            {
                var ws = xlPackage.Workbook.Worksheets.Add("Calibration");
                ws.Cells[1, 1].Value = "Sensor ID";
                ws.Cells[1, 3].Value = "Sensor Name";
                ws.Cells[1, 5].Value = "Channel Type";
                ws.Cells[1, 6].Value = "Sensor Properties";
                ws.Cells[1, 7].Value = "Channel";
                for (int j = 0; j < descriptions.Count; j++)
                {
                    ws.Cells[1, 8 + j].Value = descriptions[j].CalibrationDescription;
                }

                int row = 2;
                foreach (var sensor in calibrations.GroupBy(c => c.SensorId))
                {
                    var first = sensor.First();
                    ws.Cells[row, 1].Value = first.SensorId;
                    ws.Cells[row, 3].Value = first.SensorName;
                    ws.Cells[row, 5].Value = first.SensorChannelType;

                    foreach (var channel in sensor.GroupBy(c => new { c.ChannelNumber, c.SensorProperties }))
                    {
                        ws.Cells[row, 6].Value = channel.Key.SensorProperties;
                        ws.Cells[row, 7].Value = channel.Key.ChannelNumber;
                        foreach (var item in channel)
                        {
                            int column = 8 + descriptions.FindIndex(d => d.CalibrationDescriptionId == item.CalibrationDescriptionId);
                            // The float goes in through its shortest round-trip text, so the cell
                            // shows 0.1 rather than 0.100000001490116 and reads back as the same float.
                            ws.Cells[row, column].Value = item.Value.HasValue
                                ? (object)double.Parse(item.Value.Value.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)
                                : item.AlternativeValue;
                        }
                        row++;
                    }
                }

                xlPackage.SaveAs(new FileInfo(filePath));
            }
        }
    }
}
