using System.Windows.Forms;

namespace Nordaza.Scan.Extension
{
	/// <summary>
	/// Stellt ein einfaches, anpassbares Command dar, in dem die Werterückgabe per Member
	/// Variablen und virtuellen Funktionen gesteuert werden kann.
	/// </summary>
	public class SimpleGUICommand : IGUICommand
	{
		private string m_UID;
		/// <summary>
		/// A null name turns the command into a separator. The default constructor therefore yields
		/// a separator, while an empty string does not.
		/// </summary>
		private string m_name;
		private string m_description;
		private byte[] m_icon;

		/// <summary>
		/// May be null. TopLevelGUICommand treats null as having no sub-commands.
		/// </summary>
		private IGUICommand[] m_subCommands;
		private CommandDelegate m_onActivate;

		/// <summary>
		/// Default ctor
		/// </summary>
		public SimpleGUICommand() : this(null, null, null, null, null)
		{}

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="UID">UID für dieses Kommando.</param>
		/// <param name="name">Kommandotext.</param>
		/// <param name="description">Hinweistext.</param>
		/// <param name="onActivate">Event Handler, der das Standardevent der Schnittstelle implementiert.</param>
		public SimpleGUICommand(string UID, string name, string description, CommandDelegate onActivate) 
			: this(UID, name, description, null, null, onActivate)
		{}
		/// <summary>
		/// ct
		/// </summary>
		/// <param name="UID">UID UID für dieses Kommando.</param>
		/// <param name="name">Kommandotext.</param>
		/// <param name="subCommands">Als Submenü zu dieses Kommando.</param>
		public SimpleGUICommand(string UID, string name, IGUICommand[] subCommands) : this(UID, name, "", null, subCommands, null)
		{}
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="UID">UID für dieses Kommando.</param>
		/// <param name="name">Kommandotext.</param>
		/// <param name="description">Hinweistext.</param>
		/// <param name="icon">16x16 Icon für dieses Kommando.</param>
		/// <param name="onActivate">Event Handler, der das Standardevent der Schnittstelle implementiert.</param>
		public SimpleGUICommand(string UID, string name, string description, byte[] icon, CommandDelegate onActivate) 
			: this(UID, name, description, icon, null, onActivate)
		{}
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="UID">UID für dieses Kommando.</param>
		/// <param name="name">Kommandotext.</param>
		/// <param name="description">Hinweistext.</param>
		/// <param name="icon">16x16 Icon für dieses Kommando.</param>
		/// <param name="subCommands">Als Submenü zu dieses Kommando.</param>
		/// <param name="onActivate">Event Handler, der das Standardevent der Schnittstelle implementiert.</param>
		public SimpleGUICommand(string UID, string name, string description, byte[] icon, IGUICommand[] subCommands, CommandDelegate onActivate)
		{
			// Values are stored unchecked. The arrays are kept by reference, so later changes made
			// by the caller show through Icon and SubCommands.
			m_UID = UID;
			m_name = name;
			m_description = description;
			m_icon = icon;
			m_subCommands = subCommands;
			m_onActivate = onActivate;
		}

		#region IGUICommand implementations
		bool IGUICommand.Separator { get { return m_name == null; } }
 
		string IGUICommand.UID { get { return m_UID; } }
 
		string IGUICommand.Name { get { return m_name; } }
 
		string IGUICommand.Description { get { return m_description; } }
 
		byte[] IGUICommand.Icon { get { return m_icon; } }
 
		/// <summary>
		/// These members are explicit, not virtual, so a derived class can only change them by
		/// re-implementing IGUICommand.
		/// </summary>
		bool IGUICommand.RadioCheck { get { return false; } }
 
		bool IGUICommand.Checked { get { return false; } }
 
		bool IGUICommand.Enabled { get { return true; } }
 
		IGUICommand[] IGUICommand.SubCommands { get { return m_subCommands; } }
 
		void IGUICommand.Activate(IWin32Window parent)
		{
			// Derived classes customize activation by overriding SimpleCommandActivate, since this
			// member is explicit.
			SimpleCommandActivate(parent);
		}
		#endregion

		#region protected Methods
		/// <summary>
		/// Kann in Ableitungen Überschrieben werden, um eine spezielle Aktion
		/// auszuführen.<br>
		/// Die Basisimplementierung ruft das Eventhandler
		/// </summary>
		/// <param name="parent">Parentfenster für Dialoge</param>
		protected virtual void SimpleCommandActivate(IWin32Window parent)
		{
			// Without a handler, activation does nothing.
			if (m_onActivate != null) m_onActivate(parent);
		}
		#endregion
	}
}
