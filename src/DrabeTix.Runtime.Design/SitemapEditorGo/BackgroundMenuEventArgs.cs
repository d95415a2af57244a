/*
 * Event data that hands a ContextMenuStrip to handlers of a background menu event; the strip is
 * set once in the constructor and exposed read-only.
 */
using System;
using System.Windows.Forms;
using Northwoods.Go;

namespace DrabeTix.Runtime.Design.SitemapEditorGo
{
	/// <summary>
	/// Summary description for BackgroundMenuEventArgs.
	/// </summary>
	public class BackgroundMenuEventArgs : EventArgs
	{
		private ContextMenuStrip contextMenuStrip;

		public BackgroundMenuEventArgs(ContextMenuStrip menu)
		{
			contextMenuStrip = menu;
		}

		public ContextMenuStrip ContextMenuStrip
		{
			get
			{
				return contextMenuStrip;
			}
		}
	}
}
