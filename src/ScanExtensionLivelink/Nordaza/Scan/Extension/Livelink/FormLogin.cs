using System;
using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.Extension.Livelink
{
	/// <summary>
	/// The logon dialog of the session manager: the login settings in a LoginControl. OK logs on
	/// with the values entered; a failed logon ends the dialog with Abort, so the session manager
	/// shows it again.
	/// </summary>
	public class FormLogin : Form
	{
		private readonly Config m_Config;
		private readonly LoginControl m_LoginControl = new LoginControl();

		public FormLogin(Config config)
		{
			m_Config = config;
			Text = StringTable.GetString("Logon");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			m_LoginControl.Dock = DockStyle.Fill;
			m_LoginControl.SetConfig(config);

			Button ok = new Button { Text = "OK", Anchor = AnchorStyles.Right };
			Button cancel = new Button { Text = StringTable.GetString("Cancel"), DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right };
			ok.Click += new EventHandler(OnOk);
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			ClientSize = new System.Drawing.Size(m_LoginControl.Width, m_LoginControl.Height + buttons.Height);
			Controls.Add(m_LoginControl);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		private void OnOk(object sender, EventArgs e)
		{
			m_LoginControl.GetConfigValues(m_Config);
			DialogResult = SessionManager.Instance.Connect(m_Config, this) != null ? DialogResult.OK : DialogResult.Abort;
		}
	}

	/// <summary>
	/// The logon dialog of the REST implementation; it asks for the same settings.
	/// </summary>
	public class RestFormLogin : FormLogin
	{
		public RestFormLogin(Config config)
			: base(config)
		{
		}
	}
}
