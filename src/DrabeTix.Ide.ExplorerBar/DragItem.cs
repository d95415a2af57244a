/*
 * Holds one object given at construction and returns it through the read-only Object property.
 */
using System;
using Infragistics.Win.UltraWinExplorerBar;

namespace DrabeTix.Ide.ExplorerBar
{
	public class DragItem
	{
		public object obj;
		public DragItem( object obj )
		{
			this.obj = obj;
		}
		public object Object
		{
			get
			{
				return this.obj;
			}
		}
	}
}
