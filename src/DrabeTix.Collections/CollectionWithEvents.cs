/*
 * Extends CollectionBase so that each completed insert, remove or set raises StateChanged. Items
 * implementing ICollectionItemStateChanged are subscribed when inserted or set and unsubscribed
 * when removed or replaced, so their own state changes are reported with their current index.
 * Exceptions thrown while raising StateChanged are swallowed, so a failing handler neither reaches
 * the caller nor makes CollectionBase undo the change.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace DrabeTix.Collections
{
	public class CollectionWithEvents : CollectionBase
	{
		private CollectionStateChangedEventHandler stateChanged;

		public event CollectionStateChangedEventHandler StateChanged
		{
			// Synchronized locks this instance while the handler list is being changed.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.stateChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.stateChanged -= value;
			}
		}

		protected override void OnInsertComplete(int index, object value)
		{
			try
			{
				ICollectionItemStateChanged itemState = value as ICollectionItemStateChanged;
				if (itemState != null)
				{
					itemState.StateChanged += new EventHandler(this.Item_StateChanged);
				}
				if (stateChanged != null)
				{
					this.stateChanged(this, new CollectionStateChangedEventArgs(CollectionStateChangedAction.Inserted, index, value));
				}
			}
			catch
			{
			}
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			try
			{
				ICollectionItemStateChanged itemState = value as ICollectionItemStateChanged;
				if (itemState != null)
				{
					itemState.StateChanged -= new EventHandler(this.Item_StateChanged);
				}
				if (stateChanged != null)
				{
					this.stateChanged(this, new CollectionStateChangedEventArgs(CollectionStateChangedAction.Removed, index, value));
				}
			}
			catch
			{
			}
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			ICollectionItemStateChanged oldItemState = oldValue as ICollectionItemStateChanged;
			if (oldItemState != null)
			{
				oldItemState.StateChanged -= new EventHandler(this.Item_StateChanged);
			}
			ICollectionItemStateChanged newItemState = newValue as ICollectionItemStateChanged;
			if (newItemState != null)
			{
				newItemState.StateChanged += new EventHandler(this.Item_StateChanged);
			}
			// A set is reported as ItemStateChanged rather than as its own action, at the index of
			// the first element equal to newValue.
			this.Item_StateChanged(newValue, null);
		}

		public void Item_StateChanged(object sender, EventArgs e)
		{
			try
			{
				// IndexOf finds the first equal element, and a sender that is no longer in the
				// list raises nothing.
				int index = this.InnerList.IndexOf(sender);
				if (index < 0)
				{
					return;
				}
				if (stateChanged != null)
				{
					this.stateChanged(this, new CollectionStateChangedEventArgs(CollectionStateChangedAction.ItemStateChanged, index, sender));
				}
			}
			catch
			{
			}
		}
	}
}
