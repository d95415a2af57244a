using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrabeTix.Runtime.HotFolders
{
    /// <summary>
    /// The dialog that edits a connector instance: its name and sitemap, and in the connector type's
    /// own configuration control the rest. OK writes into the configuration that SetData was given.
    /// </summary>
    public class ConfigurationForm : Form
    {
        private readonly TextBox textBoxName = new TextBox();
        private readonly TextBox textBoxSiteMap = new TextBox();
        private readonly Panel panelConnector = new Panel();
        private IConnectorConfiguration config;
        private IConfigurationControl connectorControl;
        private bool fixedSiteMap;

        public ConfigurationForm()
        {
            Text = "Source";
            ClientSize = new Size(520, 460);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;

            Label labelName = new Label() { Text = "Name:", Location = new Point(8, 12), AutoSize = true };
            textBoxName.SetBounds(90, 8, 420, 20);
            Label labelSiteMap = new Label() { Text = "Sitemap:", Location = new Point(8, 40), AutoSize = true };
            textBoxSiteMap.SetBounds(90, 36, 420, 20);
            panelConnector.SetBounds(8, 66, 504, 350);
            panelConnector.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            Button buttonOk = new Button() { Text = "OK", Location = new Point(350, 426), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            buttonOk.Click += buttonOk_Click;
            Button buttonCancel = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(435, 426), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            Controls.AddRange(new Control[] { labelName, textBoxName, labelSiteMap, textBoxSiteMap, panelConnector, buttonOk, buttonCancel });
        }

        /// <summary>The sitemap is shown but cannot be changed.</summary>
        public bool FixedSiteMap
        {
            get { return fixedSiteMap; }
            set
            {
                fixedSiteMap = value;
                textBoxSiteMap.ReadOnly = value;
            }
        }

        /// <summary>
        /// Shows the configuration in the configuration control of its connector type.
        /// </summary>
        public void SetData(IConnectorConfiguration config, ConnectorTypeInfo type)
        {
            this.config = config;
            Text = type.DisplayName + " - " + config.InstanceName;
            textBoxName.Text = config.InstanceName;
            textBoxSiteMap.Text = config.SiteMap;
            Control control = (Control)Activator.CreateInstance(Type.GetType(type.ConfigurationControlType, true));
            control.Dock = DockStyle.Fill;
            panelConnector.Controls.Add(control);
            connectorControl = (IConfigurationControl)control;
            connectorControl.Configuration = config;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                // the control writes its fields into the configuration it was given
                connectorControl.Configuration.ToString();
                config.InstanceName = textBoxName.Text;
                if (!fixedSiteMap)
                {
                    config.SiteMap = textBoxSiteMap.Text;
                }
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                ErrorHandler.ShowError(this, ex);
            }
        }
    }
}
