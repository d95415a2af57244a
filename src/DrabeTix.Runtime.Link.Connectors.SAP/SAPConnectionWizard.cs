using System;
using System.Windows.Forms;
using SAP.Middleware.Connector;

namespace DrabeTix.Runtime.Link.Connectors.SAP
{
    /// <summary>
    /// The full configuration of an SAP system for the login control: its name and its connection
    /// string (KEY=value pairs such as ASHOST=host SYSNR=00 CLIENT=100), which becomes a custom server.
    /// </summary>
    public class SAPConnectionWizard : Form
    {
        private readonly TextBox textBox_SystemName = new TextBox();
        private readonly TextBox textBox_ConnectionString = new TextBox();
        private SAPLoginConfiguration configuration = new SAPLoginConfiguration();

        public SAPConnectionWizard()
        {
            Text = Properties.Resources.Connection;
            ClientSize = new System.Drawing.Size(420, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Controls.Add(new Label { Text = "System", Location = new System.Drawing.Point(8, 12), AutoSize = true });
            textBox_SystemName.SetBounds(110, 8, 300, 20);
            Controls.Add(textBox_SystemName);
            Controls.Add(new Label { Text = "Connection", Location = new System.Drawing.Point(8, 42), AutoSize = true });
            textBox_ConnectionString.SetBounds(110, 38, 300, 20);
            Controls.Add(textBox_ConnectionString);
            Button ok = new Button { Text = Properties.Resources.Apply, DialogResult = DialogResult.OK };
            ok.SetBounds(254, 74, 75, 25);
            ok.Click += (sender, e) => Apply();
            Button cancel = new Button { Text = Properties.Resources.Cancel, DialogResult = DialogResult.Cancel };
            cancel.SetBounds(335, 74, 75, 25);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public SAPLoginConfiguration Configuration
        {
            get { return configuration; }
            set
            {
                configuration = value ?? new SAPLoginConfiguration();
                textBox_SystemName.Text = configuration.SystemName;
                textBox_ConnectionString.Text = configuration.config == null ? "" : SAPLogonINI.convertConfigParams(configuration.config);
            }
        }

        private void Apply()
        {
            configuration.SystemName = textBox_SystemName.Text.Trim();
            configuration.config = SAPLogonINI.convertConnectionString(textBox_ConnectionString.Text);
            configuration.LoginSource = LoginSource.ConnectionStringDirect;
        }
    }
}
