/*
 * Event data for a pipeline's context menu that holds the menu and the clicked object.
 * PipelineDescriptor is resolved on each read from a PipelineBox and is null for any other object.
 */
using System;
using System.Windows.Forms;
using DrabeTix.Runtime.Sitemap;
using Northwoods.Go;

namespace DrabeTix.Runtime.Design.SitemapEditorGo
{
	/// <summary>
	/// Summary description for PipelineMenuEventArgs.
	/// </summary>
	public class PipelineMenuEventArgs : EventArgs
	{
		private GoObject goObject;
		private ContextMenu contextMenu;

		public PipelineMenuEventArgs(ContextMenu menu, GoObject goObject)
		{
			this.goObject = goObject;
			contextMenu = menu;
		}

		public ContextMenu ContextMenu
		{
			get
			{
				return contextMenu;
			}
		}

		public IPipelineDescriptor PipelineDescriptor
		{
			get
			{
				if(goObject is PipelineBox)
				{
					return (goObject as PipelineBox).PipelineDescriptor;
				}
				
				return null;
			}
		}
	}
}
