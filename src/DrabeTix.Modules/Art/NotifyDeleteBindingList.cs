using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DrabeTix.Modules.Art
{
	/// <summary>
	/// Written from its callers (the repository editor and its sample viewer): a binding list that
	/// tells before an item leaves it (ItemRemoving, with the item's index still valid) and lets its
	/// owner ask the viewers to redraw the current item (UpdateCurrent).
	/// </summary>
	public class NotifyDeleteBindingList<T> : BindingList<T>
	{
		public event ListChangedEventHandler ItemRemoving;
		public event EventHandler UpdateCurrent;

		public NotifyDeleteBindingList(IList<T> list)
			: base(list)
		{
		}

		protected override void RemoveItem(int index)
		{
			ListChangedEventHandler handler = ItemRemoving;
			if (handler != null)
			{
				handler(this, new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
			}
			base.RemoveItem(index);
		}

		public void RaiseUpdateCurrent()
		{
			EventHandler handler = UpdateCurrent;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		public void RaiseListChanged()
		{
			ResetBindings();
		}
	}
}
