using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace DrabeTix.Collections
{
	/// <summary>
	/// An unsynchronized generic list that raises Changed on insert, remove or replace and relays
	/// PropertyChanged from its items.
	/// </summary>
	public class NotifyList<T> : IList<T>, IList
	{
		#region FIELDS
		/// <summary>Actual internal list of items</summary>
		private List<T> list = new List<T>();
		#endregion

		#region EVENTS
		/// <summary>
		/// Event triggered whenever a change occurs to the list.
		/// This can occur when items are added or removed, or <i>any</i>
		/// property on any of the items is changed.
		/// </summary>
		public event EventHandler<ListChangedEventArgs<T>> Changed;
		#endregion

		#region List<T> Basic Members

		public int IndexOf(T item) { return list.IndexOf(item); }
		public void Insert(int index, T item)
		{
			list.Insert(index, item);
			// Inserted items implementing INotifyPropertyChanged are subscribed in OnChanged.
			OnChanged(ListChangedAction.Inserted, index, item, null);
		}

		public void RemoveAt(int index)
		{
			T item = list[index];
			list.RemoveAt(index);
			OnChanged(ListChangedAction.Removed, index, item, null);
		}

		public T this[int index]
		{
			get { return list[index]; }
			set
			{
				// Do nothing if same item is referenced.
				if (Equals(list[index], value)) return;

				// The replaced item is unsubscribed here and OnChanged subscribes the new one.
				INotifyPropertyChanged oldNPC = list[index] as INotifyPropertyChanged;
				list[index] = value;
				if (oldNPC != null)
					oldNPC.PropertyChanged -= notifyItem_PropertyChanged;
				OnChanged(ListChangedAction.Replaced, index, value, null);
			}
		}

		/// <summary>
		/// Add new item to the List (to end).
		/// </summary>
		public void Add(T item)
		{
			list.Add(item);
			OnChanged(ListChangedAction.Inserted, (list.Count - 1), item, null);
			// NOTE: this will wire up the notification events
		}

		/// <summary>
		/// Clear the list (remove all items)
		/// </summary>
		public void Clear()
		{
			// Removes from the front one by one so each item raises Removed and is unsubscribed;
			// every raised index is 0.
			while (list.Count > 0)
			{
				T item = list[0];
				list.RemoveAt(0);
				OnChanged(ListChangedAction.Removed, 0, item, null); // NOTE: this will remove the notification events
			}
		}

		public bool Contains(T item) { return list.Contains(item); }

		/// <summary>
		/// Copy the List to a given array
		/// </summary>
		public void CopyTo(T[] array, int arrayIndex) { list.CopyTo(array, arrayIndex); }

		/// <summary>
		/// Get 'count' of the objects in the list
		/// </summary>
		public int Count { get { return list.Count; } }

		/// <summary>
		/// Get whether the list is read-only
		/// </summary>
		public bool IsReadOnly { get { return false; } }

		/// <summary>
		/// Remove an item from the list
		/// </summary>
		public bool Remove(T item)
		{
			// Let's searche the index of our item
			int itemIndex = list.IndexOf(item);
			// We remove our item
			bool bRes = list.Remove(item);

			if (bRes)
			{
				// The index is taken before removal; Remove drops the first match, which is the
				// same item IndexOf found.
				OnChanged(ListChangedAction.Removed, itemIndex, item, null);
				// NOTE: this will remove the notification events
			}

			return bRes;
		}

		public IEnumerator<T> GetEnumerator()
		{
			return list.GetEnumerator() as IEnumerator<T>;
		}


		IEnumerator IEnumerable.GetEnumerator()
		{
			return list.GetEnumerator();
		}
		#endregion List<T> Basic Members

		#region Changes notification
		private void OnChanged(ListChangedAction action, int index, T item, string propertyName)
		{
			// Let's test if we can have a deal with ListChangedAction::ItemChanged
			INotifyPropertyChanged currentNPC = item as INotifyPropertyChanged;

			switch (action)
			{
				case ListChangedAction.Inserted:
				case ListChangedAction.Replaced:
					if (currentNPC != null)
						currentNPC.PropertyChanged += notifyItem_PropertyChanged;
					break;
				case ListChangedAction.Removed:
					if (currentNPC != null)
						currentNPC.PropertyChanged -= notifyItem_PropertyChanged;
					break;
			}

			if (Changed != null)
				Changed(this, new ListChangedEventArgs<T>(action, index, item, propertyName));
		}

		private void notifyItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			T item = (T)sender;
			// IndexOf finds the first equal item, so with duplicates the index reported can be
			// that of another copy.
			OnChanged(ListChangedAction.ItemChanged, list.IndexOf(item), item, e.PropertyName);
		}
		#endregion

		#region IList Stuff
		public int Add(object value)
		{
			int index = ((IList)list).Add(value);
			// The cast throws after the item has already been added if value is not a T.
			OnChanged(ListChangedAction.Inserted, (list.Count - 1), (T)value, null);
			return index;
		}

		public bool Contains(object value) { return ((IList)list).Contains(value); }

		public int IndexOf(object value) { return ((IList)list).IndexOf(value); }

		public void Insert(int index, object value)
		{
			((IList)list).Insert(index, value);
			OnChanged(ListChangedAction.Inserted, index, (T)value, null);
		}

		public bool IsFixedSize { get { return ((IList)list).IsFixedSize; } }

		public void Remove(object value)
		{
			int index = ((IList)list).IndexOf(value);
			if (index >= 0)
				RemoveAt(index);
		}

		object IList.this[int index]
		{
			get { return ((IList)list)[index]; }
			set
			{
				// Do nothing if same item is referenced.
				if (Equals(list[index], value)) return;

				INotifyPropertyChanged oldNPC = list[index] as INotifyPropertyChanged;
				((IList)list)[index] = value;
				if (oldNPC != null)
					oldNPC.PropertyChanged -= notifyItem_PropertyChanged;
				OnChanged(ListChangedAction.Replaced, index, (T)value, null);
			}
		}

		public void CopyTo(Array array, int index) { ((ICollection)list).CopyTo(array, index); }

		public bool IsSynchronized { get { return ((ICollection)list).IsSynchronized; } }

		public object SyncRoot { get { return ((ICollection)list).SyncRoot; } }

		#endregion IList Stuff
	}
}
