using System;
using System.Windows.Forms;

namespace Nordaza.Scan.View
{
	/// <summary>
	/// Makes the menu items of the views' context menus (written from its callers in
	/// ViewWindowPage and DetailPageView): text, status bar description, a tag that the click
	/// handler reads, the click handler, and an update handler that sets the item's check each
	/// time the menu that holds it opens.
	/// </summary>
	public static class MenuBuilder
	{
		public static ToolStripMenuItem Item(string text)
		{
			return new ToolStripMenuItem(text);
		}

		public static ToolStripMenuItem Item(string text, EventHandler click, EventHandler update)
		{
			return Item(text, null, null, click, update, false, true);
		}

		public static ToolStripMenuItem Item(string text, string description, EventHandler click, EventHandler update, bool check, bool enabled)
		{
			return Item(text, description, null, click, update, check, enabled);
		}

		public static ToolStripMenuItem Item(string text, string description, object tag, EventHandler click, EventHandler update, bool check, bool enabled)
		{
			ToolStripMenuItem item = new ToolStripMenuItem(text);
			item.ToolTipText = description;
			item.Tag = tag;
			item.Checked = check;
			item.Enabled = enabled;
			if (click != null)
				item.Click += click;
			if (update != null)
			{
				UpdateWhenOpening(item, update);
			}
			return item;
		}

		// The update handler runs with the item as sender whenever the menu that holds it opens.
		private static void UpdateWhenOpening(ToolStripMenuItem item, EventHandler update)
		{
			ToolStrip owner = null;
			System.ComponentModel.CancelEventHandler opening = delegate { update(item, EventArgs.Empty); };
			item.OwnerChanged += delegate
			{
				ToolStripDropDown dropDown = owner as ToolStripDropDown;
				if (dropDown != null) dropDown.Opening -= opening;
				owner = item.Owner;
				dropDown = owner as ToolStripDropDown;
				if (dropDown != null) dropDown.Opening += opening;
			};
		}
	}
}
