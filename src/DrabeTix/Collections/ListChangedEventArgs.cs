using System;

namespace DrabeTix.Collections
{
	/// <summary>
	/// List changed arg
	/// </summary>
	[Serializable]
	public class ListChangedEventArgs<T> : EventArgs
	{
		/// <summary>
		/// Serializable only if T is; PropertyName is null except for ItemChanged.
		/// </summary>
		ListChangedAction action;
		int index;
		T item;
		String propertyName;

		/// <summary>
		/// Initializes a new instance of the <see cref="ListChangedEventArgs&lt;T&gt;"/> class.
		/// </summary>
		public ListChangedEventArgs(ListChangedAction action, int index, T item, string propertyName)
		{
			this.action = action;
			this.index = index;
			this.item = item;
			this.propertyName = propertyName;
		}

		public ListChangedAction Action { get { return action; } }

		public int Index { get { return index; } }

		public T Item { get { return item; } }

		public String PropertyName { get { return propertyName; } }
	}
}
