/*
 * Read-only event data given to item click handlers: the panel key, the item key, and the item's
 * Tag, which is null for items added without one.
 */
using System;

namespace DrabeTix.Ide.ExplorerBar
{
	public class ExplorerEventArgs : EventArgs
	{
		private string item;
		private string panel;
        private object tag;

		public ExplorerEventArgs( string panel, string item, object tag )
		{
			this.panel = panel;
			this.item = item;
            this.tag = tag;
		}

        public object Tag
        {
            get
            {
                return tag;
            }
        }

		public string Panel
		{
			get
			{
				return panel;
			}
		}

		public string Item
		{
			get
			{
				return item;
			}
		}
	}
}
