/*
 * Holds an ordered list of IView objects and raises events before and after each clear, insert and
 * remove, through the CollectionBase hooks.
 */
using System;
using System.Collections;

namespace AlraVia.Cafe.Views
{
	/// <summary>
	/// Summary description for ViewCollection.
	/// </summary>
	public class ViewCollection : System.Collections.CollectionBase
	{
		public ViewCollection()
		{
		}

		public delegate void ClearHandler();
		public event ClearHandler Clearing;
		public event ClearHandler Cleared;
  
		public delegate void InsertHandler(int index, IView view);
		public event InsertHandler Inserting;
		public event InsertHandler Inserted;

		public delegate void RemoveHandler(int index, IView view);
		public event RemoveHandler Removing;
		public event RemoveHandler Removed;

		public ViewCollection(ViewCollection viewCollection)
		{
			// Adds each view in order; the insert events do fire, but nothing can be subscribed to
			// them yet.
			foreach ( IView view in viewCollection )
			{
				this.Add(view);
			}
		}

		public int Add(IView view)
		{
		    return List.Add(view);
		}

        public void Add(IView[] views)
		{
            foreach (IView view in views)
		    {
		        this.Add(view);
		    }
		}

		public bool Contains(IView view)
		{
		    return List.Contains(view);
		}

		public int IndexOf(IView view)
		{
		    return List.IndexOf(view);
		}

        public void Insert(int index, IView view)
		{
		    List.Insert(index, view);
		}

		public void Remove(IView view)
		{
		    // CollectionBase throws ArgumentException when the view is not in the list.
		    List.Remove(view);
		}

		public IView this[int index]
		{
			get { return List[index] as IView; }
		}

		protected override void OnClear() 
		{
			// Clearing fires before the list is emptied and Cleared after it; no per-item Removing
			// events are raised for a clear.
			if (null != Clearing) Clearing();
		}  
  
		protected override void OnClearComplete() 
		{
			if (null != Cleared) Cleared();
		}  
  
		protected override void OnInsert(int index, object value) 
		{
			// The hooks cast to IView, so inserting or removing a non-IView through the untyped
			// IList interface throws InvalidCastException.
			if (null != Inserting) Inserting(index, (IView)value);
		}  
  
		protected override void OnInsertComplete(int index, object value) 
		{
			if (null != Inserted) Inserted(index, (IView)value);
		}  
  
		protected override void OnRemove(int index, object value) 
		{
			if (null != Removing) Removing(index, (IView)value);
		}  
  
		protected override void OnRemoveComplete(int index, object value) 
		{
			if (null != Removed) Removed(index, (IView)value);
		}
	}
}
