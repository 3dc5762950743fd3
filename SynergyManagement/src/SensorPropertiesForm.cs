/*
 * Shows one sensor's properties as a read-only, fully expanded tree. On Load it builds a display
 * model from the RestUrl setting, fetches the properties for the ID given to the constructor, and
 * adds one branch each for sensor, channel and calibration properties.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Synergy.Management.Model;
using Synergy.Management.Properties;

namespace Synergy.Management
{
    public partial class SensorPropertiesForm : Form
    {
        private int SensorID { get; set; }

        private SensorPropertiesDisplayModel Model { get; set; }

        public SensorPropertiesForm(int sensorId)
        {
            InitializeComponent();
            this.SensorID = sensorId;
        }

        private void SensorPropertiesForm_Load(object sender, EventArgs e)
        {
            // The properties are fetched only when the form loads, not in the constructor.
            this.Model = new SensorPropertiesDisplayModel(Settings.Default.RestUrl);
            UpdateDisplay(Model.ListProperties(SensorID));
        }

        private void UpdateDisplay(SensorPropertiesViewModel modelData)
        {
            // Nodes are appended to the tree, so calling this a second time would add another
            // Properties root.
            TreeNode root = propertiesView.Nodes.Add("Properties");
            TreeNode sensorProperties = root.Nodes.Add("Sensor Properties");
            TreeNode channelProperties = root.Nodes.Add("Channel Properties");
            TreeNode calibProperties = root.Nodes.Add("Calibration Properties");

            AddPropertyNodes(ref sensorProperties, modelData.SensorProperties);
            AddPropertyNodes(ref channelProperties, modelData.ChannelProperties);
            AddPropertyNodes(ref calibProperties, modelData.CalibrationProperties);
            propertiesView.ExpandAll();
        }



        /// <summary>
        /// Each property becomes one child node whose text is the name, a colon, two spaces and the
        /// value.
        /// </summary>
        private void AddPropertyNodes(ref TreeNode node, IEnumerable<SensorPropertyViewModel> properties)
        {
            foreach (var prop in properties)
            {
                node.Nodes.Add(string.Format("{0}:  {1}", prop.Name, prop.Value));        
            }
        }
    }
}
