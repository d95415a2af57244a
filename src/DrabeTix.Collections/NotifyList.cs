/*
 * Wraps a List<T> and raises Changed after every insert, every removal and every replacement by an
 * unequal value. It also forwards PropertyChanged from items implementing INotifyPropertyChanged
 * as ItemChanged, with the item's index and the property name. OnChanged both raises the event and
 * keeps item subscriptions in step: it subscribes on Inserted and unsubscribes on Removed, while
 * the indexers handle subscriptions themselves for Replaced. Apart from the event accessors
 * nothing is locked, and an exception from a handler reaches the caller after the list has already
 * changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DrabeTix.Collections
{
	public class NotifyList<T> : IList<T>, IList
	{
		private List<T> list = new List<T>();

		private EventHandler<ListChangedEventArgs<T>> changed;

		public event EventHandler<ListChangedEventArgs<T>> Changed
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				// Delegate.Combine runs inside the synchronized accessor, which locks this
				// instance, so concurrent subscriptions cannot overwrite each other.
				this.changed = (EventHandler<ListChangedEventArgs<T>>)Delegate.Combine(this.changed, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.changed = (EventHandler<ListChangedEventArgs<T>>)Delegate.Remove(this.changed, value);
			}
		}

		public int IndexOf(T item)
		{
			return this.list.IndexOf(item);
		}

		public void Insert(int index, T item)
		{
			this.list.Insert(index, item);
			// The mutators change the list before raising, so handlers already see the new state.
			this.OnChanged(ListChangedAction.Inserted, index, item, null);
		}

		public void RemoveAt(int index)
		{
			T item = this.list[index];
			this.list.RemoveAt(index);
			this.OnChanged(ListChangedAction.Removed, index, item, null);
		}

		public T this[int index]
		{
			get
			{
				return this.list[index];
			}
			set
			{
				// Assigning a value equal to the current one by object.Equals changes nothing and
				// raises no event.
				if (object.Equals(list[index], value))
				{
					return;
				}
				System.ComponentModel.INotifyPropertyChanged oldNotify = this.list[index] as System.ComponentModel.INotifyPropertyChanged;
				this.list[index] = value;
				if (oldNotify != null)
				{
					oldNotify.PropertyChanged -= notifyItem_PropertyChanged;
				}
				System.ComponentModel.INotifyPropertyChanged newNotify = value as System.ComponentModel.INotifyPropertyChanged;
				if (newNotify != null)
				{
					newNotify.PropertyChanged += notifyItem_PropertyChanged;
				}
				// Replaced carries only the new value; the old one is not passed to handlers.
				this.OnChanged(ListChangedAction.Replaced, index, value, null);
			}
		}

		public void Add(T item)
		{
			this.list.Add(item);
			// Count - 1 is the index List.Add gave to the appended item.
			this.OnChanged(ListChangedAction.Inserted, this.list.Count - 1, item, null);
		}

		public void Clear()
		{
			// Items are removed one at a time from the front, so each one gets a Removed event and
			// is unsubscribed; clearing [a, b, c] raises three events, all at index 0.
			while (this.list.Count > 0)
			{
				T item = this.list[0];
				this.list.RemoveAt(0);
				this.OnChanged(ListChangedAction.Removed, 0, item, null);
			}
		}

		public bool Contains(T item)
		{
			return this.list.Contains(item);
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			this.list.CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get
			{
				return this.list.Count;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public bool Remove(T item)
		{
			// The index is read before removal so the event reports the position the item held;
			// both calls act on the first equal item.
			int index = this.list.IndexOf(item);
			bool ret = this.list.Remove(item);
			if (ret)
			{
				this.OnChanged(ListChangedAction.Removed, index, item, null);
			}
			return ret;
		}

		public IEnumerator<T> GetEnumerator()
		{
			return this.list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return list.GetEnumerator();
		}

		private void OnChanged(ListChangedAction action, int index, T item, string propertyName)
		{
			switch (action)
			{
				case ListChangedAction.Inserted:
					System.ComponentModel.INotifyPropertyChanged notify = item as System.ComponentModel.INotifyPropertyChanged;
					if (notify != null)
					{
						notify.PropertyChanged += notifyItem_PropertyChanged;
					}
					break;
				case ListChangedAction.Removed:
					notify = item as System.ComponentModel.INotifyPropertyChanged;
					if (notify != null)
					{
						notify.PropertyChanged -= notifyItem_PropertyChanged;
					}
					break;

			}
			if (this.changed != null)
			{
				this.changed(this, new ListChangedEventArgs<T>(action, index, item, propertyName));
			}
		}

		private void notifyItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			T item = (T)sender;
			// The index is that of the first element equal to sender; an item held twice is
			// subscribed twice, so it reports each change twice at that first index.
			this.OnChanged(ListChangedAction.ItemChanged, this.list.IndexOf(item), item, e.PropertyName);
		}

		#region IList Members

		public int Add(object value)
		{
			// The non-generic Add of List<T> throws ArgumentException for a value that is not a T,
			// before any event is raised.
			int index = ((IList)this.list).Add(value);
			this.OnChanged(ListChangedAction.Inserted, this.list.Count - 1, (T)value, null);
			return index;
		}

		public bool Contains(object value)
		{
			return ((IList)this.list).Contains(value);
		}

		public int IndexOf(object value)
		{
			return ((IList)this.list).IndexOf(value);
		}

		public void Insert(int index, object value)
		{
			((IList)this.list).Insert(index, value);
			this.OnChanged(ListChangedAction.Inserted, index, (T)value, null);
		}

		public bool IsFixedSize
		{
			get 
			{
				return ((IList)this.list).IsFixedSize;
			}
		}

		public void Remove(object value)
		{
			// Going through RemoveAt raises Removed and unsubscribes the item, which a direct
			// removal on the inner list would not do.
			int index = ((IList)this.list).IndexOf(value);
			if (index >= 0)
			{
				this.RemoveAt(index);
			}
		}

		object IList.this[int index]
		{
			get
			{
				return ((IList)this.list)[index];
			}
			set
			{
				if (object.Equals(this.list[index], value))
				{
					return;
				}
				System.ComponentModel.INotifyPropertyChanged oldNotify = this.list[index] as System.ComponentModel.INotifyPropertyChanged;
				((IList)this.list)[index] = value;
				if (oldNotify != null)
				{
					oldNotify.PropertyChanged -= notifyItem_PropertyChanged;
				}
				System.ComponentModel.INotifyPropertyChanged newNotify = value as System.ComponentModel.INotifyPropertyChanged;
				if (newNotify != null)
				{
					newNotify.PropertyChanged += notifyItem_PropertyChanged;
				}
				this.OnChanged(ListChangedAction.Replaced, index, (T)value, null);
			}
		}
		#endregion

		#region ICollection Members

		public void CopyTo(Array array, int index)
		{
			((ICollection)this.list).CopyTo(array, index);
		}

		public bool IsSynchronized
		{
			get 
			{
				return ((ICollection)this.list).IsSynchronized;
			}

		}

		public object SyncRoot
		{
			get { return ((ICollection)this.list).SyncRoot; }
		}
		#endregion
	}

	/// <summary>
	/// EventArgs for List events
	/// </summary>
	[Serializable]
	public class ListChangedEventArgs<T> : EventArgs
	{
		private ListChangedAction action;
		private int index;
		private T item;
		/// <summary>
		/// Set only for ItemChanged, where it carries the changed property name; null for every
		/// other action.
		/// </summary>
		private string propertyName;

		public ListChangedEventArgs(ListChangedAction action, int index, T item, string propertyName)
		{
			this.action = action;
			this.index = index;
			this.item = item;
			this.propertyName = propertyName;
		}

		public ListChangedAction Action
		{
			get { return this.action; }
		}

		public int Index
		{
			get { return this.index; }
		}

		public T Item
		{
			get { return this.item; }
		}

		public string PropertyName
		{
			get { return this.propertyName; }
		}
	}
}
