using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Clients.Measures
{
	/// <summary>
	/// The incident report dialog: shows the incident server of the settings, takes the incident's
	/// text and names the log file it attaches. OK posts both to Protocol://IncidentServer:PortNumber/
	/// (form fields "text", "logFileName" and "logFile"); when the server cannot be reached the dialog
	/// says so and stays open.
	/// </summary>
	public class ReportIncident : Form
	{
		private readonly string m_serverUrl;
		private readonly string m_logFilePath;
		private readonly TextBox m_text = new TextBox();

		public ReportIncident(IncidentServerConfig config, string logFilePath, int helpId)
		{
			m_serverUrl = config.Protocol + "://" + config.IncidentServer + ":" + config.PortNumber + "/";
			m_logFilePath = logFilePath;
			Text = "Report SAP Incident";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(420, 260);
			HelpRequested += delegate { HtmlHelpWrapper.Help(this, (uint)helpId); };

			Controls.Add(new Label { Text = "Incident server:", Location = new Point(10, 13), Size = new Size(95, 20) });
			Controls.Add(new TextBox { Text = m_serverUrl, ReadOnly = true, Location = new Point(110, 10), Size = new Size(300, 20) });
			Controls.Add(new Label { Text = "Incident:", Location = new Point(10, 41), Size = new Size(95, 20) });
			m_text.Multiline = true;
			m_text.ScrollBars = ScrollBars.Vertical;
			m_text.Location = new Point(110, 38);
			m_text.Size = new Size(300, 150);
			Controls.Add(m_text);
			Controls.Add(new Label { Text = "Log file:", Location = new Point(10, 199), Size = new Size(95, 20) });
			Controls.Add(new TextBox { Text = logFilePath, ReadOnly = true, Location = new Point(110, 196), Size = new Size(300, 20) });

			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(254, 226) };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(335, 226) };
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
			ActiveControl = m_text;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				try
				{
					Send();
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					e.Cancel = true;
				}
			}
			base.OnFormClosing(e);
		}

		/// <summary>Posts the text and the log file (as far as it is written) to the incident server.</summary>
		private void Send()
		{
			NameValueCollection incident = new NameValueCollection();
			incident.Add("text", m_text.Text);
			if (File.Exists(m_logFilePath))
			{
				// the trace listener keeps appending to the log while it is read
				using (FileStream stream = new FileStream(m_logFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				using (StreamReader reader = new StreamReader(stream))
				{
					incident.Add("logFileName", Path.GetFileName(m_logFilePath));
					incident.Add("logFile", reader.ReadToEnd());
				}
			}
			using (WebClient client = new WebClient())
				client.UploadValues(m_serverUrl, "POST", incident);
		}
	}
}
