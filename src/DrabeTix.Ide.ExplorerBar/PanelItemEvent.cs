/*
 * Record that binds a panel key and an item key to the click handler ExplorerBar.OnItemClick
 * invokes.
 */
namespace DrabeTix.Ide.ExplorerBar
{
	internal class PanelItemEvent
	{
		public string Panel;
		public string Item;
		public ExplorerEventHandler Handler;

		public PanelItemEvent( string panel, string item, ExplorerEventHandler handler )
		{
			Panel = panel;
			Item = item;
			Handler = handler;
		}
	}
}
