using System;
using System.Diagnostics;
using System.IO;

namespace Nordaza.Clients.CommonLibrary
{
	/// <summary>
	/// Trace listener of the scan clients: each Trace.WriteLine line gets the time stamp, the user
	/// name and the process id, followed by its category (the "N.LOGSEV" severity), and goes to the
	/// log file "&lt;process name&gt;.log" in the temp folder.
	/// </summary>
	public class CCTraceListener : TraceListener
	{
		private readonly string m_fileName;

		public CCTraceListener()
		{
			Process process = Process.GetCurrentProcess();
			m_fileName = Path.Combine(Path.GetTempPath(), process.ProcessName + ".log");
		}

		public string FileName
		{
			get { return m_fileName; }
		}

		public override void Write(string message)
		{
			WriteLine(message);
		}

		public override void WriteLine(string message)
		{
			WriteLine(message, "");
		}

		public override void WriteLine(string message, string category)
		{
			string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + Environment.UserName + " "
				+ Process.GetCurrentProcess().Id + " " + category + " " + message + Environment.NewLine;
			lock (this)
			{
				File.AppendAllText(m_fileName, line);
			}
		}
	}
}
