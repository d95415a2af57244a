using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using Nordaza.Clients.Settings;
using Nordaza.Scan.Security;

namespace Nordaza.Scan.App
{
	/// <summary>A small dialog: a column of controls above OK and Cancel.</summary>
	internal class SimpleDialog : Form
	{
		protected readonly FlowLayoutPanel Body = new FlowLayoutPanel();

		protected SimpleDialog(string title)
		{
			Text = title;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(380, 150);
			Body.Dock = DockStyle.Fill;
			Body.FlowDirection = FlowDirection.TopDown;
			Body.Padding = new Padding(8);
			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Height = 36;
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			AcceptButton = ok;
			CancelButton = cancel;
			Controls.Add(Body);
			Controls.Add(buttons);
		}

		protected Control AddRow(string label, Control control)
		{
			Label text = new Label();
			text.Text = label;
			text.AutoSize = true;
			control.Width = 340;
			Body.Controls.Add(text);
			Body.Controls.Add(control);
			return control;
		}
	}

	/// <summary>Makes the configuration of this machine the shared one, or removes the shared one.</summary>
	internal class MakeSharedForm : SimpleDialog
	{
		private readonly RadioButton m_share = new RadioButton();
		private readonly RadioButton m_remove = new RadioButton();

		public MakeSharedForm(UserRights rights, ConfigurationManipulator manipulator) : base("Share Configuration")
		{
			m_share.Text = "Make the current configuration the shared configuration";
			m_share.Checked = true;
			m_remove.Text = "Remove the shared configuration";
			AddRow(string.Empty, m_share);
			AddRow(string.Empty, m_remove);
			FormClosing += delegate(object sender, FormClosingEventArgs e)
			{
				if (DialogResult != DialogResult.OK)
					return;
				try
				{
					if (m_share.Checked)
						manipulator.MakeConfigurationShared();
					else
						manipulator.RemoveSharedConfiguration();
				}
				catch (Exception x)
				{
					MessageBox.Show(this, x.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
					e.Cancel = true;
				}
			};
		}
	}

	/// <summary>The help server the application's help opens (administrators only).</summary>
	internal class HelpConfigForm : SimpleDialog
	{
		private readonly TextBox m_server = new TextBox();

		public HelpConfigForm(UserRights rights) : base("Help Configuration")
		{
			m_server.Text = OnlineHelpUtil.GetPrivateHelpServerFromRegistry();
			m_server.Enabled = rights.IsUserAdministrator(false) || rights.IsUserAdminGroup();
			AddRow("Private help server (empty: the default server):", m_server);
			FormClosing += delegate(object sender, FormClosingEventArgs e)
			{
				if (DialogResult != DialogResult.OK || !m_server.Enabled)
					return;
				string server = m_server.Text.Trim();
				if (server.Length > 0 && !Uri.IsWellFormedUriString(server, UriKind.Absolute))
				{
					MessageBox.Show(this, "The help server must be an absolute address.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					e.Cancel = true;
					return;
				}
				using (RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\GlobalSettings"))
					key.SetValue("S:PrivateHelpServer", server);
				OnlineHelpUtil.ConfigureOnlineHostedHelp(server);
			};
		}
	}

	/// <summary>The user's own options: the unit the measures are shown in.</summary>
	internal class UserSettingsForm : SimpleDialog
	{
		private readonly ComboBox m_measurement = new ComboBox();

		public UserSettingsForm(string helpFilePath) : base("User Options")
		{
			IMeasurementSettings settings = new MeasurementSettings();
			m_measurement.DropDownStyle = ComboBoxStyle.DropDownList;
			m_measurement.Items.AddRange(new object[] { "System setting", "Millimeters", "Inches" });
			m_measurement.SelectedIndex = Math.Max(0, Math.Min(2, settings.Measurement));
			AddRow("Measurement unit:", m_measurement);
			HelpRequested += delegate { Help.ShowHelp(this, helpFilePath); };
			FormClosing += delegate
			{
				if (DialogResult == DialogResult.OK)
					settings.Measurement = m_measurement.SelectedIndex;
			};
		}
	}
}
