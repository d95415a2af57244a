/*
 * Holds a panel item's key and display name, both settable here although IPanelItem exposes the
 * key read-only. An explorer bar reference can be handed in through the write-only ExplorerBar
 * property and is kept in a private field.
 */
using Infragistics.Win.UltraWinExplorerBar;

namespace DrabeTix.Ide.ExplorerBar
{
	public class PanelItem : IPanelItem, IUltraExplorerBar
	{
		// IUltraExplorerBar
		private UltraExplorerBar explorerBar;
		string key;
		string name;

		// Réalisation de IPanelItem
		public string Key
		{
			get
			{
				return key;
			}
			set
			{
				key = value;
			}
		}
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public PanelItem( string key, string name )
		{
			this.key = key;
			this.name = name;
		}

		public UltraExplorerBar ExplorerBar
		{
			set
			{
				this.explorerBar = value;
			}
		}
	}
}
