/*
 * Edits the server name and TCP port of a URL in a modal dialog. The constructor parses url,
 * falling back to defaultUrl, and wraps the result in a UrlData object whose properties are
 * data-bound to the text boxes, the check box and the URL label. Each host or port edit rebuilds
 * the Uri and raises Url, so the label follows, and the Url property reads the final value after
 * the dialog closes. A handler on the static UserPreferenceChanged event keeps the font current
 * and is detached on FormClosing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace DrabeTix.Cluster.Gui
{
	public class UrlDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelServerName;
		private System.Windows.Forms.TextBox textBoxServerName;
		private System.Windows.Forms.Label labelPort;
		private System.Windows.Forms.CheckBox checkBoxStandardPort;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.TextBox textBoxPort;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label labelUrl;

		private UrlData urlData;

		public UrlDialog(string titel,string url,string defaultUrl)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			AccessibleDescription = Text;
			Font = SystemFonts.IconTitleFont;

			// Respond to font changes
			Microsoft.Win32.SystemEvents.UserPreferenceChanged += new Microsoft.Win32.UserPreferenceChangedEventHandler( SystemEvents_UserPreferenceChanged );


			Uri uri;
			try
			{
				uri = new System.Uri(url);
			}
			catch
			{
				// If defaultUrl cannot be parsed either, the exception leaves the constructor.
				uri = new System.Uri(defaultUrl);
			}
			urlData = new UrlData(uri);
			textBoxServerName.DataBindings.Add("Text",urlData,"ServerName");
			textBoxPort.DataBindings.Add("Text",urlData,"TcpPort");
			checkBoxStandardPort.DataBindings.Add("Checked",urlData,"UseStandardTcpPort");
			labelUrl.DataBindings.Add("Text",urlData,"Url");
			// Runs after the bindings exist, so the change reaches the bound check box.
			if(urlData.TcpPort == OperationProxy.DefaultLoadManagerTcpPort)
				urlData.UseStandardTcpPort = true;
		}

		private void SystemEvents_UserPreferenceChanged(object sender, Microsoft.Win32.UserPreferenceChangedEventArgs e)
		{
			// System font changed
			if ( e.Category == Microsoft.Win32.UserPreferenceCategory.Window ) 
				Font = SystemFonts.IconTitleFont;

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UrlDialog));
			this.labelServerName = new System.Windows.Forms.Label();
			this.textBoxServerName = new System.Windows.Forms.TextBox();
			this.labelPort = new System.Windows.Forms.Label();
			this.checkBoxStandardPort = new System.Windows.Forms.CheckBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.textBoxPort = new System.Windows.Forms.TextBox();
			this.labelUrl = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// labelServerName
			// 
			resources.ApplyResources(this.labelServerName, "labelServerName");
			this.labelServerName.Name = "labelServerName";
			// 
			// textBoxServerName
			// 
			resources.ApplyResources(this.textBoxServerName, "textBoxServerName");
			this.textBoxServerName.Name = "textBoxServerName";
			// 
			// labelPort
			// 
			resources.ApplyResources(this.labelPort, "labelPort");
			this.labelPort.Name = "labelPort";
			// 
			// checkBoxStandardPort
			// 
			this.checkBoxStandardPort.Checked = true;
			this.checkBoxStandardPort.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.checkBoxStandardPort, "checkBoxStandardPort");
			this.checkBoxStandardPort.Name = "checkBoxStandardPort";
			this.checkBoxStandardPort.CheckedChanged += new System.EventHandler(this.checkBoxStandardPort_CheckedChanged);
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			// 
			// textBoxPort
			// 
			resources.ApplyResources(this.textBoxPort, "textBoxPort");
			this.textBoxPort.Name = "textBoxPort";
			// 
			// labelUrl
			// 
			resources.ApplyResources(this.labelUrl, "labelUrl");
			this.labelUrl.Name = "labelUrl";
			// 
			// UrlDialog
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.labelUrl);
			this.Controls.Add(this.textBoxPort);
			this.Controls.Add(this.textBoxServerName);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.checkBoxStandardPort);
			this.Controls.Add(this.labelPort);
			this.Controls.Add(this.labelServerName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UrlDialog";
			this.ShowIcon = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UrlDialog_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public string Url
		{
			get { return urlData.Url.ToString(); }
		}

		class UrlData : INotifyPropertyChanged
		{
			private string serverName;
			private int tcpPort;
			private bool useStandardTcpPort;
			private Uri url;
			
			public UrlData(Uri url)
			{
				this.url = url;
				ServerName = this.url.Host;
				TcpPort = this.url.Port;
			}

			public event PropertyChangedEventHandler PropertyChanged;
			protected virtual void OnPropertyChanged(string propertyName)
			{
				if(PropertyChanged!=null)
					PropertyChanged(this,new PropertyChangedEventArgs(propertyName));
			}
				
			public string ServerName
			{
				get { return serverName; }
				set 
				{
					if(serverName!=value)
					{
						// Port beibehalten
						if(!string.IsNullOrEmpty(value))
						{
							UpdateUri(value,url.Port);
							// Stores the host as Uri parsed it, so "MyHost" becomes "myhost". If
							// UpdateUri failed, url is unchanged and the old name is kept. The
							// event is raised even for empty input, so bindings reread the
							// unchanged name.
							serverName = url.Host;
						}
						OnPropertyChanged("ServerName");
					}
				}
			}

			public int TcpPort
			{
				get { return tcpPort; }
				set
				{
					if(tcpPort!=value)
					{
						UpdateUri(url.Host,value);
						// An out-of-range port such as 70000 makes the Uri constructor throw
						// inside UpdateUri, so tcpPort keeps the previous port.
						tcpPort = url.Port;
						OnPropertyChanged("TcpPort");
					}
				}
			}

			public bool UseStandardTcpPort
			{
				get { return useStandardTcpPort; }
				set
				{
					if(useStandardTcpPort!=value)
					{
						useStandardTcpPort = value;
						OnPropertyChanged("UseStandardTcpPort");
						// Turning the option off leaves the port as it is.
						if(useStandardTcpPort)
							TcpPort = OperationProxy.DefaultLoadManagerTcpPort;
					}
				}
			}

			public Uri Url
			{
				get { return url; }
				set
				{
					if(url!=value)
					{
						url = value;
						OnPropertyChanged("Url");
					}
				}
			}

			private void UpdateUri(string serverName,int tcpPort)
			{
				try
				{
					// Only the scheme, host, port and path are carried over, so any query or
					// fragment of the URL is dropped. Parse failures are swallowed and leave url
					// unchanged.
					Url = new Uri(string.Format("{0}://{1}:{2}{3}",url.Scheme,serverName,tcpPort.ToString(),url.AbsolutePath));
				}
				catch
				{
				}
			}
		}

		private void checkBoxStandardPort_CheckedChanged(object sender, System.EventArgs e)
		{
			textBoxPort.Enabled = !checkBoxStandardPort.Checked;
		}

		private void UrlDialog_FormClosing(object sender,FormClosingEventArgs e)
		{
			// A new delegate for the same method and instance compares equal, so this detaches the
			// handler; otherwise the static event would keep referring to the closed form.
			Microsoft.Win32.SystemEvents.UserPreferenceChanged -= new Microsoft.Win32.UserPreferenceChangedEventHandler( SystemEvents_UserPreferenceChanged );
			
		}
	}
}
