/*
 * A WinForms user control for editing logon (user, password, domain) and server (name, port,
 * protocol) settings. The ConfigECR constructor copies a config into the fields, and
 * GetConfigValues copies the edited fields back into a caller-supplied config. The password box
 * always starts empty, whatever the config holds. The port box accepts only numeric and control
 * keys, and a port that still fails to parse is stored as 0.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Nordaza.Scan.Extension.ECR
{
	/// <summary>
	/// Lets the user enter logon and server settings.
	/// </summary>
	public class LoginControlECR : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.GroupBox groupBoxLogonInfo;
		private System.Windows.Forms.Label labelUser;
		private System.Windows.Forms.TextBox textBoxUser;
		private System.Windows.Forms.Label labelPasswd;
		private System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.TextBox textBoxDomain;
		private System.Windows.Forms.Label labelDomain;
		private System.Windows.Forms.GroupBox groupBoxServerInfo;
		private System.Windows.Forms.Label labelPort;
		private System.Windows.Forms.TextBox textBoxPort;
		private System.Windows.Forms.TextBox textBoxServerName;
		private System.Windows.Forms.ComboBox comboBoxProtocol;
		private System.Windows.Forms.Label labelProtocol;
		private System.Windows.Forms.Label labelServer;

		public LoginControlECR() 
		{
			InitializeComponent();
		}

		public LoginControlECR(ConfigECR config): this()
		{
			if (config != null)
			{
				textBoxUser.Text = config.Username;
				textBoxPassword.Text = "";
				textBoxDomain.Text = config.Domain;
				textBoxServerName.Text = config.Server;
				textBoxPort.Text = config.Port.ToString();
				// Selects the first protocol item, then switches to the second only when the
				// stored protocol is "https" in any letter case. The item texts come from
				// resources, so this relies on there being at least two items, in that order.
				comboBoxProtocol.Text = comboBoxProtocol.Items[0].ToString();
				if ((config.Protocol != null) && config.Protocol.ToLower().Equals("https"))
					comboBoxProtocol.Text = comboBoxProtocol.Items[1].ToString();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginControlECR));
			this.groupBoxLogonInfo = new System.Windows.Forms.GroupBox();
			this.textBoxDomain = new System.Windows.Forms.TextBox();
			this.labelDomain = new System.Windows.Forms.Label();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.textBoxUser = new System.Windows.Forms.TextBox();
			this.labelUser = new System.Windows.Forms.Label();
			this.labelPasswd = new System.Windows.Forms.Label();
			this.groupBoxServerInfo = new System.Windows.Forms.GroupBox();
			this.comboBoxProtocol = new System.Windows.Forms.ComboBox();
			this.labelProtocol = new System.Windows.Forms.Label();
			this.labelPort = new System.Windows.Forms.Label();
			this.textBoxPort = new System.Windows.Forms.TextBox();
			this.textBoxServerName = new System.Windows.Forms.TextBox();
			this.labelServer = new System.Windows.Forms.Label();
			this.groupBoxLogonInfo.SuspendLayout();
			this.groupBoxServerInfo.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxLogonInfo
			// 
			resources.ApplyResources(this.groupBoxLogonInfo, "groupBoxLogonInfo");
			this.groupBoxLogonInfo.Controls.Add(this.textBoxDomain);
			this.groupBoxLogonInfo.Controls.Add(this.labelDomain);
			this.groupBoxLogonInfo.Controls.Add(this.textBoxPassword);
			this.groupBoxLogonInfo.Controls.Add(this.textBoxUser);
			this.groupBoxLogonInfo.Controls.Add(this.labelUser);
			this.groupBoxLogonInfo.Controls.Add(this.labelPasswd);
			this.groupBoxLogonInfo.Name = "groupBoxLogonInfo";
			this.groupBoxLogonInfo.TabStop = false;
			// 
			// textBoxDomain
			// 
			resources.ApplyResources(this.textBoxDomain, "textBoxDomain");
			this.textBoxDomain.Name = "textBoxDomain";
			// 
			// labelDomain
			// 
			resources.ApplyResources(this.labelDomain, "labelDomain");
			this.labelDomain.Name = "labelDomain";
			// 
			// textBoxPassword
			// 
			resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
			this.textBoxPassword.Name = "textBoxPassword";
			// 
			// textBoxUser
			// 
			resources.ApplyResources(this.textBoxUser, "textBoxUser");
			this.textBoxUser.Name = "textBoxUser";
			this.textBoxUser.Enter += new System.EventHandler(this.textBoxUser_Enter);
			// 
			// labelUser
			// 
			resources.ApplyResources(this.labelUser, "labelUser");
			this.labelUser.Name = "labelUser";
			// 
			// labelPasswd
			// 
			resources.ApplyResources(this.labelPasswd, "labelPasswd");
			this.labelPasswd.Name = "labelPasswd";
			// 
			// groupBoxServerInfo
			// 
			resources.ApplyResources(this.groupBoxServerInfo, "groupBoxServerInfo");
			this.groupBoxServerInfo.Controls.Add(this.comboBoxProtocol);
			this.groupBoxServerInfo.Controls.Add(this.labelProtocol);
			this.groupBoxServerInfo.Controls.Add(this.labelPort);
			this.groupBoxServerInfo.Controls.Add(this.textBoxPort);
			this.groupBoxServerInfo.Controls.Add(this.textBoxServerName);
			this.groupBoxServerInfo.Controls.Add(this.labelServer);
			this.groupBoxServerInfo.Name = "groupBoxServerInfo";
			this.groupBoxServerInfo.TabStop = false;
			// 
			// comboBoxProtocol
			// 
			this.comboBoxProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxProtocol.FormattingEnabled = true;
			this.comboBoxProtocol.Items.AddRange(new object[] {
            resources.GetString("comboBoxProtocol.Items"),
            resources.GetString("comboBoxProtocol.Items1")});
			resources.ApplyResources(this.comboBoxProtocol, "comboBoxProtocol");
			this.comboBoxProtocol.Name = "comboBoxProtocol";
			// 
			// labelProtocol
			// 
			resources.ApplyResources(this.labelProtocol, "labelProtocol");
			this.labelProtocol.Name = "labelProtocol";
			// 
			// labelPort
			// 
			resources.ApplyResources(this.labelPort, "labelPort");
			this.labelPort.Name = "labelPort";
			// 
			// textBoxPort
			// 
			resources.ApplyResources(this.textBoxPort, "textBoxPort");
			this.textBoxPort.Name = "textBoxPort";
			this.textBoxPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxPort_KeyPress);
			// 
			// textBoxServerName
			// 
			resources.ApplyResources(this.textBoxServerName, "textBoxServerName");
			this.textBoxServerName.Name = "textBoxServerName";
			// 
			// labelServer
			// 
			resources.ApplyResources(this.labelServer, "labelServer");
			this.labelServer.Name = "labelServer";
			// 
			// LoginControlECR
			// 
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.groupBoxLogonInfo);
			this.Controls.Add(this.groupBoxServerInfo);
			this.Name = "LoginControlECR";
			resources.ApplyResources(this, "$this");
			this.groupBoxLogonInfo.ResumeLayout(false);
			this.groupBoxLogonInfo.PerformLayout();
			this.groupBoxServerInfo.ResumeLayout(false);
			this.groupBoxServerInfo.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		public void GetConfigValues(ConfigECR config)
		{
			if (config != null)
			{
				config.Username = textBoxUser.Text;
				config.Password = textBoxPassword.Text;
				config.Domain = textBoxDomain.Text;
				config.Server = textBoxServerName.Text;
				// Int32.Parse throws on empty text, on pasted non-digits or on values beyond Int32
				// range, such as "99999999999". The catch stores 0, which ConfigECR.Port reads
				// back as its default of 8080.
				try
				{
					config.Port = Int32.Parse(textBoxPort.Text);
				}
				catch
				{
					config.Port = 0;
				}
				config.Protocol = comboBoxProtocol.Text;
			}
		}

		private void textBoxPort_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Digits and control keys such as backspace get through, and every other key is
			// swallowed. Pasted text bypasses this check.
			if (!Char.IsNumber(e.KeyChar) && !Char.IsControl(e.KeyChar))
				e.Handled = true;
		}

		private void textBoxUser_Enter(object sender, System.EventArgs e)
		{
			// The handler unsubscribes itself, so the jump to the password box happens only on the
			// first focus. Focus moves only when a user name is already filled in and the password
			// box can take focus.
			this.textBoxUser.Enter -= new System.EventHandler(this.textBoxUser_Enter);

			//Select password field after first time user ...
			if( textBoxUser.Text.Length > 0 )
			{
				if( textBoxPassword.CanFocus )
				{
					textBoxPassword.Focus();
				}
			}
		}
	}
}
