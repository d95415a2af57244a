using System.Windows.Forms;

namespace Nordaza.Scan.Extension
{
	/// <summary>
	/// Public delegate für eine generische Methode, um den Handler einer Schnittstelle zu setzen
	/// </summary>
	public delegate void CommandDelegate(IWin32Window parent);

	/// <summary>
	/// Schnittstelle um alle (Menü)-Befehle einer Extension zu beschreiben
	/// </summary>
	public interface IGUICommand
	{
		bool Separator { get; }
		/// <summary>
		/// Main-menu commands with equal UID strings from different extensions are merged into one
		/// top-level entry.
		/// </summary>
		string UID { get; }
		string Name { get; }
		string Description { get; }
		byte[] Icon { get; }
		bool RadioCheck { get; }
		bool Checked { get; }
		bool Enabled { get; }
		/// <summary>
		/// May be null, meaning no sub-commands.
		/// </summary>
		IGUICommand[] SubCommands { get; }

		void Activate(IWin32Window parent);
	}
}
