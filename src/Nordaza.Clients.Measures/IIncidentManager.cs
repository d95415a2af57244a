using System;
using System.Runtime.InteropServices;

namespace Nordaza.Clients.Measures
{
	/// <summary>
	/// Reports an incident to the incident server: the caller sets the registry path of the server
	/// settings, the log file to attach and the help topic, then calls Show.
	/// </summary>
	[ComVisible(true)]
	public interface IIncidentManager
	{
		string LogFilePath { set; }
		string RegistryPath { set; }
		int HelpID { set; }
		void Show();
	}
}
