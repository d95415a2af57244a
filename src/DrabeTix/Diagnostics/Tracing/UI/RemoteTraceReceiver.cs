using System.Collections;
using System.Collections.Generic;

namespace DrabeTix.Diagnostics.Tracing.UI
{
	/// <summary>
	/// Receives the trace messages of remote computers; RemoteTraceInfos holds one
	/// RemoteTraceInfo per computer name.
	/// </summary>
	public class RemoteTraceReceiver
	{
		public Hashtable RemoteTraceInfos = new Hashtable();
	}

	/// <summary>
	/// What is received from one computer.
	/// </summary>
	public class RemoteTraceInfo
	{
		public RemoteTraceReceiver Receiver;
		public string Computer;
		public RemoteTraceSettings Settings = new RemoteTraceSettings();

		public RemoteTraceInfo(RemoteTraceReceiver receiver, string computer)
		{
			Receiver = receiver;
			Computer = computer;
		}
	}

	/// <summary>
	/// Either all applications of a computer, or only the enabled ones of FixedApplications.
	/// </summary>
	public class RemoteTraceSettings
	{
		public bool AllApplications = true;
		public List<ApplicationInfo> FixedApplications = new List<ApplicationInfo>();
	}

	public class ApplicationInfo
	{
		public string Name;
		public bool Enabled;

		public ApplicationInfo(string name, bool enabled)
		{
			Name = name;
			Enabled = enabled;
		}
	}
}
