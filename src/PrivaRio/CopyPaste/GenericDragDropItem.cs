/*
 * Gathers the controllers behind a drag source, whether that is one list view item, every selected
 * list view item or one tree node, and exposes them by index.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using AlraVia.Cafe.Controllers;

namespace AlraVia.Cafe.CopyPaste
{
	/// <summary>
	/// Represents the Source of an Drag&amp;Drop Operation.
	/// </summary>
	public class GenericDragDropItem
	{
		public ICollection Controllers
		{
			get
			{
				return this.controllers;
			}
		}
		private ArrayList controllers = new ArrayList(0);

		public GenericDragDropItem(Views.CafeListViewItem cafeListViewItem)
		{
			controllers.Add(cafeListViewItem.Controller);
		}

        public GenericDragDropItem(ListView.SelectedListViewItemCollection selectedItems)
		{
			// Every selected item must be a CafeListViewItem; any other item makes the foreach
			// cast throw InvalidCastException.
			foreach (Views.CafeListViewItem item in selectedItems)
			{
				controllers.Add(item.Controller);
			}
		}

		public GenericDragDropItem(Views.CafeTreeNode cafeTreeNode)
		{
			controllers.Add(cafeTreeNode.Controller);
		}

		public IController GetControllerAt(int index)
		{
			// An out-of-range index, or an entry that is not an IController, gives null.
			if(index >= 0 && index < this.controllers.Count)
			{
				return this.controllers[index]  as IController;
			}

			return null;
		}

		public int Count
		{
			get
			{
				return this.controllers.Count;
			}
		}

		public Type GetTypeOfItems
		{
			get
			{
				// Only the first controller is inspected, and an empty collection makes this index
				// throw.
				return this.controllers[0].GetType();
			}
		}
	}
}
