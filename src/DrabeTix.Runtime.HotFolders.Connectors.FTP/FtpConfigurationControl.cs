/*
 * Shows and edits the settings of an FTP connector in a Windows Forms control. The constructor
 * fills the encoding combo box with every system encoding except UTF-8, which the Unicode radio
 * button covers, sorts them by display text, and remembers where Windows-1252 ended up. The
 * Configuration setter copies a FtpConnectorConfigurations object into the controls and keeps a
 * reference to it. The getter writes the control values back into that same object. The test
 * button builds a temporary FtpClient from the current control values, logs in and changes to the
 * remote folder, then reports either success or the exception message.
 */
using System;
using System.Collections.Generic;			
using System.Windows.Forms;
using System.Text;
using DrabeTix.Runtime.HotFolders.Connectors.FTP.Properties;





namespace DrabeTix.Runtime.HotFolders.Connectors.FTP
{
	/// <summary>
	/// Kapselt die GUI fr den FTP Connector.
	/// </summary>
	public class FtpConfigurationControl : System.Windows.Forms.UserControl, IConfigurationControl
	{
		/// <summary>
		/// Wraps an EncodingInfo so the combo box shows it as "DisplayName (Name)" and List.Sort
		/// orders entries by that same text.
		/// </summary>
		private class EncodingInfoWrapper : IComparable
		{
			private EncodingInfo encodingInfo;
			
			public EncodingInfoWrapper(EncodingInfo encodingInfo)
			{
				this.encodingInfo = encodingInfo;
			}
			
			public EncodingInfo EncodingInfo
			{
				get
				{
					return encodingInfo;
				}
			}
			
			public override string ToString()
			{
				return string.Format("{0} ({1})", encodingInfo.DisplayName,  encodingInfo.Name);
			}
			
			#region IComparable Members

			public int CompareTo(object obj)
			{
				// Compares the two display texts with culture-aware string comparison; obj must be
				// another EncodingInfoWrapper or the cast throws.
				return ToString().CompareTo(((EncodingInfoWrapper)obj).ToString());
			}

			#endregion
		}
		
		/// <summary>
		/// Combo box index of the Windows-1252 entry, selected whenever the custom radio button is
		/// switched on. If no entry has that code page, it stays 0, the first sorted entry.
		/// </summary>
		private int indexDefaultCustomEncoding;
		
		/// <summary>
		/// The object last passed to the Configuration setter. The getter updates and returns this
		/// same instance, so the setter must run before the getter.
		/// </summary>
		private FtpConnectorConfigurations config;
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelUserName;
		private System.Windows.Forms.TextBox textBoxUsername;
		private System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.Label labelPassword;
		private System.Windows.Forms.TextBox textBoxServer;
		private System.Windows.Forms.Label labelServer;
		private System.Windows.Forms.TextBox textBoxRemoteFolder;
		private System.Windows.Forms.Label labelRemoteFolder;
		private System.Windows.Forms.Button buttonTest;
		private System.Windows.Forms.TextBox textServerPort;
		private System.Windows.Forms.Label lblServerPort;
		private System.Windows.Forms.CheckBox cbSecure;
		private System.Windows.Forms.ComboBox comboBoxServerEncoding;
		private System.Windows.Forms.GroupBox groupBoxServerEncoding;
		private System.Windows.Forms.RadioButton radioButtonCustomEncoding;
		private System.Windows.Forms.RadioButton radioButtonUnicode;


		public FtpConfigurationControl()
		{
			// Dieser Aufruf ist fr den Windows Form-Designer erforderlich.
			InitializeComponent();
			
			EncodingInfo[] codes = Encoding.GetEncodings();
			List<EncodingInfoWrapper> list = new List<EncodingInfoWrapper>();
			foreach (EncodingInfo info in codes)
			{
				// Leaving UTF-8 out of the combo box makes the Unicode radio button the only way
				// to pick it, so the getter's two branches never overlap.
				if (info.CodePage == Encoding.UTF8.CodePage)
				{
					// Processing is done by a radiobutton.
					continue;
				}
				list.Add(new EncodingInfoWrapper(info));
			}
			list.Sort();
			foreach (EncodingInfoWrapper info in list)
			{
				comboBoxServerEncoding.Items.Add(info);
				// The match is by code page, not by name. The index is Count - 1 because the item
				// was just appended.
				if (info.EncodingInfo.GetEncoding().CodePage == Encoding.GetEncoding("Windows-1252").CodePage)
				{
					indexDefaultCustomEncoding = comboBoxServerEncoding.Items.Count - 1;
				}
			}
			comboBoxServerEncoding.Enabled = false;
			
		}
		
		public static string ConnectorTypeDisplayName
		{
			get
			{
				return Resources.FTPDisplayName;
			}
		}

		/// <summary>
		/// Gibt die Konfiguration des FTP Connectors als <type>FtpConnectorConfigurations</type>
		/// zurck. Die zurckgegebenen Informationen sind identisch zu den in der GUI abgefragten.
		/// Wird der Setter mit <paramref name="value"/> auf <type>FtpConnectorConfigurations</type> gesetzt, 
		/// wird die GUI entsprechend dem in <paramref name="value"/> angegebenen Wert aktualisiert.
		/// 
		/// </summary>
		public IConnectorConfiguration Configuration
		{
			get
			{
				config.UserName = textBoxUsername.Text;
				config.SetEncryptedPassword(textBoxPassword.Text);
				config.Folder = textBoxRemoteFolder.Text;
				config.HostName = textBoxServer.Text;
				config.Secure = cbSecure.Checked;
				// Falls back to the FtpClient default when the text is not an integer, e.g. "abc"
				// or an empty box. Any parsed int, even 0 or negative, is kept as is.
				int port = FtpClient.DEFAULT_SERVER_PORT;
				try
				{
					port = int.Parse(this.textServerPort.Text);
				}
				catch (Exception)
				{ 
					// Use the default port if port number is not a number.
				}
				config.ServerPort = port;
				if (radioButtonUnicode.Checked)
				{
					config.ServerEncodingCodePage = Encoding.UTF8.CodePage;
				}
				else
				{
					config.ServerEncodingCodePage = ((EncodingInfoWrapper)comboBoxServerEncoding.SelectedItem).EncodingInfo.GetEncoding().CodePage;
				}
				return config;
			}
			set
			{
				config = (FtpConnectorConfigurations)value;
				//Auf die GUI bertragen
				textBoxUsername.Text = config.UserName;
				// GetDecryptedPassword yields an empty string when the stored value is empty or
				// cannot be decrypted, so the box is then blank.
				textBoxPassword.Text = config.GetDecryptedPassword();
				textBoxServer.Text = config.HostName;
				textBoxRemoteFolder.Text = config.Folder;
				textServerPort.Text = config.ServerPort.ToString();
				cbSecure.Checked = config.Secure;
				if (config.ServerEncodingCodePage == Encoding.UTF8.CodePage)
				{
					this.radioButtonUnicode.Checked = true;
					this.radioButtonCustomEncoding.Checked = false;
					this.comboBoxServerEncoding.Enabled = false;
					this.comboBoxServerEncoding.SelectedIndex = -1;
				}
				else
				{
					this.radioButtonUnicode.Checked = false;
					// Checking this fires radioButtonCustomEncoding_CheckedChanged, which selects
					// the Windows-1252 default. The next lines then clear that choice and search
					// for the stored code page, so this order lets the stored value win.
					this.radioButtonCustomEncoding.Checked = true;
					this.comboBoxServerEncoding.Enabled = true;
					this.comboBoxServerEncoding.SelectedIndex = -1;
					// There is no break, so the last entry with a matching code page is selected.
					// If none matches, SelectedIndex stays -1.
					for (int index = 0; index < this.comboBoxServerEncoding.Items.Count; index++)
					{
						if (((EncodingInfoWrapper)this.comboBoxServerEncoding.Items[index]).EncodingInfo.GetEncoding().CodePage == config.ServerEncodingCodePage)
						{
							this.comboBoxServerEncoding.SelectedIndex = index;
						}
					}
				}
			}
		}

		/// <summary>
		/// Versucht eine Verbindung zum FTP-Server aufzubauen. Bei Erfolg wird die
		/// Bestanetigungsdialog angezeigt, ansonsten eine Fehlermeldung. 
		/// </summary>
		/// <param name="sender">Sender des Ereignisses.</param>
		/// <param name="e">Das Ereignis.</param>
		private void btnTest_Click(object sender, System.EventArgs e)
		{
			try
			{
				trylogin();
			}
			catch(Exception x)
			{
				MessageBox.Show(this, x.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		/// <summary>
		/// Versucht eine Verbindung zum FTP Server aufzubauen. Bei Erfolg wird die 
		/// Besttigungsmeldung angezeigt, ansonsten die Fehlermeldung.
		/// </summary>
		private void trylogin()
		{
			FtpClient connection = null;
			try
			{
				// Uses the unsaved control values rather than config, so settings can be tried
				// before they are stored. The port text goes through FtpClient.ParsePort here, not
				// through the getter's int.Parse fallback.
				connection = new FtpClient(textBoxServer.Text, FtpClient.ParsePort(this.textServerPort.Text), textBoxUsername.Text, textBoxPassword.Text, cbSecure.Checked, (radioButtonUnicode.Checked ? Encoding.UTF8 : ((EncodingInfoWrapper)comboBoxServerEncoding.SelectedItem).EncodingInfo.GetEncoding()));
				connection.Login();
				connection.ChangeDir(textBoxRemoteFolder.Text);
				connection.Close();
				// Reached only if Login, ChangeDir and Close all returned without throwing.
				MessageBox.Show(this, Resources.OKAusrufezeichen, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			finally
			{
				// Closes on every path, including after a failed Login or ChangeDir. Exceptions
				// from this close are dropped, so the original one still reaches btnTest_Click and
				// is shown there.
				try
				{
					if(connection != null)
					{
						connection.Close();
					}
				}
				catch{}
			}
		}

		private void radioButtonCustomEncoding_CheckedChanged(object sender, EventArgs e)
		{
			if (this.radioButtonCustomEncoding.Checked)
			{
				// Turning custom on always resets the choice to the Windows-1252 default. Turning
				// it off clears and disables the combo box, leaving UTF-8 to the Unicode button.
				this.comboBoxServerEncoding.SelectedIndex = indexDefaultCustomEncoding;
				this.comboBoxServerEncoding.Enabled = true;
			}
			else
			{
				this.comboBoxServerEncoding.SelectedIndex = -1;
				this.comboBoxServerEncoding.Enabled = false;
			}
		}


		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode fr die Designeruntersttzung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor gendert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FtpConfigurationControl));
			this.labelUserName = new System.Windows.Forms.Label();
			this.textBoxUsername = new System.Windows.Forms.TextBox();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.labelPassword = new System.Windows.Forms.Label();
			this.textBoxServer = new System.Windows.Forms.TextBox();
			this.labelServer = new System.Windows.Forms.Label();
			this.textBoxRemoteFolder = new System.Windows.Forms.TextBox();
			this.labelRemoteFolder = new System.Windows.Forms.Label();
			this.buttonTest = new System.Windows.Forms.Button();
			this.textServerPort = new System.Windows.Forms.TextBox();
			this.lblServerPort = new System.Windows.Forms.Label();
			this.cbSecure = new System.Windows.Forms.CheckBox();
			this.comboBoxServerEncoding = new System.Windows.Forms.ComboBox();
			this.groupBoxServerEncoding = new System.Windows.Forms.GroupBox();
			this.radioButtonCustomEncoding = new System.Windows.Forms.RadioButton();
			this.radioButtonUnicode = new System.Windows.Forms.RadioButton();
			this.groupBoxServerEncoding.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelUserName
			// 
			resources.ApplyResources(this.labelUserName, "labelUserName");
			this.labelUserName.Name = "labelUserName";
			// 
			// textBoxUsername
			// 
			resources.ApplyResources(this.textBoxUsername, "textBoxUsername");
			this.textBoxUsername.Name = "textBoxUsername";
			// 
			// textBoxPassword
			// 
			resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
			this.textBoxPassword.Name = "textBoxPassword";
			// 
			// labelPassword
			// 
			resources.ApplyResources(this.labelPassword, "labelPassword");
			this.labelPassword.Name = "labelPassword";
			// 
			// textBoxServer
			// 
			resources.ApplyResources(this.textBoxServer, "textBoxServer");
			this.textBoxServer.Name = "textBoxServer";
			// 
			// labelServer
			// 
			resources.ApplyResources(this.labelServer, "labelServer");
			this.labelServer.Name = "labelServer";
			// 
			// textBoxRemoteFolder
			// 
			resources.ApplyResources(this.textBoxRemoteFolder, "textBoxRemoteFolder");
			this.textBoxRemoteFolder.Name = "textBoxRemoteFolder";
			// 
			// labelRemoteFolder
			// 
			resources.ApplyResources(this.labelRemoteFolder, "labelRemoteFolder");
			this.labelRemoteFolder.Name = "labelRemoteFolder";
			// 
			// buttonTest
			// 
			resources.ApplyResources(this.buttonTest, "buttonTest");
			this.buttonTest.Name = "buttonTest";
			this.buttonTest.UseVisualStyleBackColor = true;
			this.buttonTest.Click += new System.EventHandler(this.btnTest_Click);
			// 
			// textServerPort
			// 
			resources.ApplyResources(this.textServerPort, "textServerPort");
			this.textServerPort.Name = "textServerPort";
			// 
			// lblServerPort
			// 
			resources.ApplyResources(this.lblServerPort, "lblServerPort");
			this.lblServerPort.Name = "lblServerPort";
			// 
			// cbSecure
			// 
			resources.ApplyResources(this.cbSecure, "cbSecure");
			this.cbSecure.Name = "cbSecure";
			this.cbSecure.UseVisualStyleBackColor = true;
			// 
			// comboBoxServerEncoding
			// 
			resources.ApplyResources(this.comboBoxServerEncoding, "comboBoxServerEncoding");
			this.comboBoxServerEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxServerEncoding.FormattingEnabled = true;
			this.comboBoxServerEncoding.Name = "comboBoxServerEncoding";
			// 
			// groupBoxServerEncoding
			// 
			resources.ApplyResources(this.groupBoxServerEncoding, "groupBoxServerEncoding");
			this.groupBoxServerEncoding.Controls.Add(this.radioButtonCustomEncoding);
			this.groupBoxServerEncoding.Controls.Add(this.radioButtonUnicode);
			this.groupBoxServerEncoding.Controls.Add(this.comboBoxServerEncoding);
			this.groupBoxServerEncoding.Name = "groupBoxServerEncoding";
			this.groupBoxServerEncoding.TabStop = false;
			// 
			// radioButtonCustomEncoding
			// 
			resources.ApplyResources(this.radioButtonCustomEncoding, "radioButtonCustomEncoding");
			this.radioButtonCustomEncoding.Name = "radioButtonCustomEncoding";
			this.radioButtonCustomEncoding.UseVisualStyleBackColor = true;
			this.radioButtonCustomEncoding.CheckedChanged += new System.EventHandler(this.radioButtonCustomEncoding_CheckedChanged);
			// 
			// radioButtonUnicode
			// 
			resources.ApplyResources(this.radioButtonUnicode, "radioButtonUnicode");
			this.radioButtonUnicode.Checked = true;
			this.radioButtonUnicode.Name = "radioButtonUnicode";
			this.radioButtonUnicode.TabStop = true;
			this.radioButtonUnicode.UseVisualStyleBackColor = true;
			// 
			// FtpConfigurationControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxServerEncoding);
			this.Controls.Add(this.cbSecure);
			this.Controls.Add(this.textServerPort);
			this.Controls.Add(this.lblServerPort);
			this.Controls.Add(this.buttonTest);
			this.Controls.Add(this.textBoxRemoteFolder);
			this.Controls.Add(this.labelRemoteFolder);
			this.Controls.Add(this.textBoxServer);
			this.Controls.Add(this.labelServer);
			this.Controls.Add(this.textBoxPassword);
			this.Controls.Add(this.labelPassword);
			this.Controls.Add(this.textBoxUsername);
			this.Controls.Add(this.labelUserName);
			this.Name = "FtpConfigurationControl";
			this.groupBoxServerEncoding.ResumeLayout(false);
			this.groupBoxServerEncoding.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
