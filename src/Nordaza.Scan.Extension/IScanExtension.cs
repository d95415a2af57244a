using System;
using System.Windows.Forms;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.Security;

namespace Nordaza.Scan.Extension
{
	/// <summary>
	/// Event für ProfilesÄnderung
	/// </summary>
	public delegate void ProfileChanged(object sender, string profileUID);

	/// <summary>
	/// Schnittstelle für Scan.NET
	/// </summary>
	public interface IScanApplication
	{
		/// <summary>
		/// Profil getting und setting
		/// </summary>
		string InputProfileUID { get; set; }
		/// <summary>
		/// Extensions created by ExtensionManager's constructor are initialized with a null
		/// application, so they have no instance to subscribe to at that point.
		/// </summary>
		event ProfileChanged InputProfileChange;
		/// <summary>
		/// Profil getting und setting
		/// </summary>
		string ReleaseProfileUID { get; set; }
		event ProfileChanged ReleaseProfileChange;

		Nordaza.Scan.Security.IUserRights UserRights { get; }
	}

	/// <summary>
	/// Implementation einer Extension
	/// </summary>
	public interface IScanExtension : IDisposable
	{
		/// <summary>
		/// Gets the list of tools menu Commands implemented by this extension
		/// </summary>
		IGUICommand[] ToolsMenuCommands { get; }
		/// <summary>
		/// Gets the list of toplevel menu Commands implemented by this extension
		/// </summary>
		IGUICommand[] MainMenuCommands { get; }
		/// <summary>
		/// Initialize the object
		/// </summary>
		/// <param name="application">Implements the application interface</param>
		/// <param name="rootNodeHklmHklm">The root configuration node for this extension</param>
		/// <param name="rootNodeHkcuHklm">The root configuration node for this extension</param>
		/// <param name="rootNodeHkcuHkcu">The root configuration node for this extension</param>
		/// <param name="parent">The parent WIN32-Window</param>
		void Initialize(IScanApplication application, IConfigNode rootNodeHklmHklm, IConfigNode rootNodeHkcuHklm, IConfigNode rootNodeHkcuHkcu, IWin32Window parent);
	}
}
