using System;
using System.Drawing;
using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.Measures;
using Nordaza.Scan.Extension.SAP;

namespace Nordaza.Scan.Extension.SAPExtension
{
	/// <summary>
	/// The SAP session of the scan client, shared by the SAP extension's commands: the settings
	/// (Config), the main window, and the login and incident dialogs. Both dialogs need the SAP
	/// .NET connector registered in the global assembly cache and say so when it is not.
	/// </summary>
	public class SessionManager : IDisposable
	{
		private static SessionManager s_instance;

		public static SessionManager Instance
		{
			get
			{
				lock (typeof(SessionManager))
				{
					if (s_instance == null) s_instance = new SessionManager();
					return s_instance;
				}
			}
		}

		public Config Config { get; set; }

		public IWin32Window Parent { get; set; }

		/// <summary>
		/// The connection of the session's login settings; its destination is null while they are
		/// not filled.
		/// </summary>
		public SapConnection ActiveConnection
		{
			get { return Config == null ? null : new SapConnection(Config); }
		}

		/// <summary>
		/// Whether the SAP .NET connector (sapnco) can be loaded; says so when it cannot.
		/// </summary>
		public bool IsSAPDotNetConnectorInstalled()
		{
			try
			{
				return SapConnection.ConnectorAssembly() != null;
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("SessionManager.IsSAPDotNetConnectorInstalled(): " + e.Message, "2.LOGSEV");
				MessageBox.Show(Parent, Stringtable.SAPNetConnectorRequired, Stringtable.MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
		}

		private bool ConnectorAvailable(IWin32Window parent)
		{
			if (SapNcoValidator.IsSAPConnectorInGAC()) return true;
			MessageBox.Show(parent, Stringtable.SAPNetConnectorNotGACRegistered, Stringtable.MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}

		/// <summary>
		/// Shows the SAP login settings; OK stores them (the password only for this session) and logs on.
		/// </summary>
		public void DisplayLogin(IWin32Window parent)
		{
			if (!ConnectorAvailable(parent)) return;
			using (Form form = new Form())
			{
				form.Text = StringTable.GetString("SapLoginMenuTxt");
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.StartPosition = FormStartPosition.CenterParent;
				string[] labels = { "Application server", "System number", "Client", "Language", "User", "Password" };
				string[] values = { Config.ApplicationServer, Config.SystemNumber, Config.Client, Config.Language, Config.User, "" };
				TextBox[] boxes = new TextBox[labels.Length];
				for (int i = 0; i < labels.Length; i++)
				{
					form.Controls.Add(new Label { Text = labels[i] + ":", Location = new Point(10, 13 + i * 28), Size = new Size(110, 20) });
					boxes[i] = new TextBox { Text = values[i], Location = new Point(125, 10 + i * 28), Size = new Size(170, 20) };
					form.Controls.Add(boxes[i]);
				}
				boxes[5].UseSystemPasswordChar = true;
				Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(139, 180) };
				Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(220, 180) };
				form.Controls.AddRange(new Control[] { ok, cancel });
				form.AcceptButton = ok;
				form.CancelButton = cancel;
				form.ClientSize = new Size(305, 212);
				if (form.ShowDialog(parent) != DialogResult.OK) return;
				Config.ConnectionTypeTraditional = true;
				Config.ApplicationServer = boxes[0].Text;
				Config.SystemNumber = boxes[1].Text;
				Config.Client = boxes[2].Text;
				Config.Language = boxes[3].Text;
				Config.User = boxes[4].Text;
				Config.Password = SecureStringHelper.CreateSecureString(boxes[5].Text.ToCharArray());
				Config.Serialize();
				try
				{
					// Logs on to the system of the settings.
					if (ActiveConnection.Destination != null)
						System.Diagnostics.Trace.WriteLine("SessionManager.DisplayLogin(): logged on to " + Config.ApplicationServer, "4.LOGSEV");
				}
				catch (Exception e)
				{
					System.Diagnostics.Trace.WriteLine("SessionManager.DisplayLogin(): " + e.Message, "2.LOGSEV");
					MessageBox.Show(parent, e.Message, Stringtable.MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

		/// <summary>
		/// The machine node of the extension's settings (the scan application's machine node, its
		/// "Extensions" and the extension's type name), where the incident server is set.
		/// </summary>
		private static readonly string ExtensionMachinePath = "Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\Extensions\\" + typeof(ScanExtentionSAP).FullName;

		/// <summary>
		/// Reports an incident to the SAP incident manager after a login: the incident dialog of
		/// Nordaza.Clients.Measures, with the incident server of the extension's settings and the
		/// client's log file.
		/// </summary>
		public void DisplayReportIncident(IWin32Window parent)
		{
			if (!ConnectorAvailable(parent)) return;
			if (!Config.IsFilled) DisplayLogin(parent);
			IIncidentManager incident = new IncidentManager();
			incident.RegistryPath = ExtensionMachinePath;
			foreach (object listener in System.Diagnostics.Trace.Listeners)
				if (listener is CCTraceListener) incident.LogFilePath = ((CCTraceListener)listener).FileName;
			// the scan client's help, the topic the frame's Help opens
			incident.HelpID = 0x20000;
			incident.Show();
		}

		public void Dispose()
		{
			lock (typeof(SessionManager))
			{
				if (s_instance == this) s_instance = null;
			}
		}
	}
}
