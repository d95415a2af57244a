/*
 * Holds the first main-menu command seen for a UID, copying its UID, name and icon and a growable
 * list of its subcommands. Later commands with the same UID add their subcommands through
 * AddCommands. It always reports itself as an enabled non-separator with an empty description, and
 * Activate does nothing.
 */
using System.Windows.Forms;
using System.Collections;

namespace Nordaza.Scan.Extension
{
	/// <summary>
	/// Wird verwendet um mehrere Menükommandos mit gleichem UID zu kombinieren
	/// als Untermenü eines neuen Menükommandos
	/// </summary>
	internal class TopLevelGUICommand : IGUICommand
	{
		private string m_UID;
		private string m_name;
		private byte[] m_icon;

		private ArrayList m_subCommands;

		public TopLevelGUICommand(IGUICommand original)
		{
			m_subCommands = new ArrayList();
			// A null subcommand array starts an empty list, so later merges can still append to
			// it.
			if (original.SubCommands != null) m_subCommands.AddRange(original.SubCommands);
			m_UID = original.UID;
			m_name = original.Name;
			m_icon = original.Icon;
		}

		public void AddCommands(IGUICommand[] newCommands)
		{
			if (newCommands != null) m_subCommands.AddRange(newCommands);
		}

		#region IGUICommand Members
		public bool Separator { get { return false; } }
		public string UID { get { return m_UID; } }
		public string Name { get { return m_name; } }
		public string Description { get { return ""; } }
		public byte[] Icon { get { return m_icon; } }
		public bool RadioCheck { get { return false; } }
		public bool Checked { get { return false; } }
		public bool Enabled { get { return true; } }
		/// <summary>
		/// ToArray builds a new array on each call, so callers cannot change the internal list
		/// through it.
		/// </summary>
		public IGUICommand[] SubCommands { get	{ return m_subCommands.ToArray(typeof(IGUICommand)) as IGUICommand[]; } }
		public void Activate(IWin32Window parent) {}
		#endregion
	}
}
