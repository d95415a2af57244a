/*
 * Event data for a component's context menu that holds the menu, the clicked diagram object and an
 * Enabled flag starting as true. Component is worked out on each read: the node's
 * ComponentDescriptor for a ComponentNode, otherwise null.
 */
using System;
using System.Windows.Forms;
using Northwoods.Go;

namespace DrabeTix.Runtime.Design.SitemapEditorGo
{
	/// <summary>
	/// Summary description for PipelineComponentMenuEventArgs.
	/// </summary>
	public class PipelineComponentMenuEventArgs : EventArgs
	{
		private GoObject goObject;
		private bool enabled;
		private ContextMenu contextMenu;

		public PipelineComponentMenuEventArgs(ContextMenu menu, GoObject goObject)
		{
			this.goObject = goObject;
			enabled = true;
			contextMenu = menu;
		}

		public DrabeTix.Runtime.Sitemap.IComponentDescriptor Component
		{
			get
			{
				DrabeTix.Runtime.Sitemap.IComponentDescriptor cd = null;

				if(goObject is ComponentNode)
				{
					cd = (goObject as ComponentNode).ComponentDescriptor;
				}

				return cd;
			}
		}

		public ContextMenu ContextMenu
		{
			get
			{
				return contextMenu;
			}
		}

		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}
	}
}
