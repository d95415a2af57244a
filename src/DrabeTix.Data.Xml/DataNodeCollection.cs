using System;
using System.Xml;
using System.Collections;
using System.Diagnostics;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Provides a data node container.
	/// </summary>
	[DebuggerDisplay("{Count} data nodes.")]
	public abstract class DataNodeCollection: IEnumerable
	{
		#region Methods

		/// <summary>
		/// Adds a new data node to this collection.
		/// If the data node belongs to instance of DataModel, then the collection
		/// of DataSchemaCardinality is used to validate the operation. In case
		/// of failed validation exception is thrown.
		/// </summary>
		/// <param name="element">The data node to be added.</param>
		/// <returns>The index of newly added element.</returns>
		public abstract int Add(IDataNode element);

		/// <summary>
		/// Removes a given data node from this collection.
		/// </summary>
		/// <param name="element">The data node to be removed.</param>
		public abstract void Remove(IDataNode element);

		/// <summary>
		/// Adds a new data node to this collection.
		/// If the data node belongs to instance of DataModel, then the collection
		/// of DataSchemaCardinality is used to validate the operation. In case
		/// of failed validation exception is thrown.
		/// </summary>
		/// <param name="name">The data node name to be added.</param>
		/// <returns>The data node.</returns>
		public virtual IDataNode Add(string name)
		{
			return null; // API shouldn't be callable for derived class.
		}

		/// <summary>
		/// Inserts a new data node at the specified position in this collection.
		/// If the data node belongs to instance of DataModel, then the collection
		/// of DataSchemaCardinality is used to validate the operation. In case
		/// of failed validation exception is thrown.
		/// </summary>
		/// <param name="index">Index where to insert new element.</param>
		/// <param name="name">The data node name to be inserted.</param>
		/// <returns>The data node.</returns>
		public virtual IDataNode Insert(int index, string name)
		{
			return null; // API shouldn't be callable for derived class.
		}

		/// <summary>
		/// Swaps one data node with another on the same place in the collection.
		/// </summary>
		/// <param name="newElement">The element to be inserted.</param>
		/// <param name="oldElement">The element which should be replaced.</param>
		/// <returns>The new element.</returns>
		public virtual IDataNode Replace(IDataNode newElement, IDataNode oldElement)
		{
			// IndexOf returns -1 when oldElement is absent, and RemoveAt(-1) then throws before
			// anything is inserted, so a missing old element leaves the collection unchanged.
			int index = List.IndexOf(oldElement);
			// The removal comes first so that newElement lands at the old position; inserting
			// first would shift oldElement to index + 1.
			List.RemoveAt(index);
			List.Insert(index, newElement);
			return newElement;
		}

		/// <summary>
		/// Copies collection of data nodes to a new array of Object.
		/// </summary>
		/// <returns>Array of Object.</returns>
		public object[] ToArray()
		{
			// The array is sized from Count and filled through the IList indexer, so each slot
			// holds whatever the derived indexer returns for that position.
			var objects = new object[List.Count];
			for (int i = 0; i < List.Count; i++)
			{
				objects[i] = List[i];
			}
			return objects;
		}

		/// <summary>
		/// Copies collection of data nodes to a new array of specified type.
		/// </summary>
		/// <param name="type">Array type.</param>
		/// <returns>Array of specified type.</returns>
		public Array ToArray(Type type)
		{
			// Elements are copied into an ArrayList so that ArrayList.ToArray(Type) can build a
			// typed array; an element that cannot be stored as the given type makes that call
			// throw.
			ArrayList list = new ArrayList(List.Count);
			foreach (object element in List)
			{
				list.Add(element);
			}
			return list.ToArray(type);
		}
		#endregion

		#region Event Delegation

		/// <summary>
		/// This method is called after the element is set to a certain index of collection.
		/// </summary>
		/// <param name="index">Index where the element is set.</param>
		/// <param name="oldElement">Old element value.</param>
		/// <param name="newElement">New element value.</param>
		protected virtual void OnSet(int index, object oldElement, object newElement) { }

		/// <summary>
		/// This method is called after the new element is a added.
		/// </summary>
		/// <param name="index">Insert position.</param>
		/// <param name="element">The element to insert.</param>
		protected virtual void OnInsert(int index, object element) { }

		/// <summary>
		/// This method is called after the collection is cleared.
		/// </summary>
		protected virtual void OnClear() { }

		/// <summary>
		/// This method is called after the element is removed from the collection.
		/// </summary>
		/// <param name="index">The element index.</param>
		/// <param name="element">The element to remove.</param>
		protected virtual void OnRemove(int index, object element) { }

		/// <summary>
		/// Validates an IList.
		/// </summary>
		/// <param name="element">The element to validate.</param>
		/// <exception cref="ArgumentException">Thrown when element validation fails because the element
		/// is invalid.</exception>
		/// <exception cref="ArgumentNullException">Thrown when element validation fails because it's
		/// passed as null.</exception>
		protected virtual void OnValidate(object element)
		{
			// Null is rejected before the type test, so callers get ArgumentNullException rather
			// than ArgumentException for a null element.
			if (element == null)
				throw new ArgumentNullException("element");
			if (!(element is IDataNode))
				throw new ArgumentException("Element is not of type IDataNode.");
		}

		/// <summary>
		/// This method is called after the element is set to a certain index of collection.
		/// </summary>
		/// <param name="index">Index where the element is set.</param>
		/// <param name="oldElement">Old element value.</param>
		/// <param name="newElement">New element value.</param>
		protected virtual void OnSetComplete(int index, object oldElement, object newElement) { }

		/// <summary>
		/// This method is called after the new element is a added.
		/// </summary>
		/// <param name="index">Insert position.</param>
		/// <param name="element">The element to insert.</param>
		protected virtual void OnInsertComplete(int index, object element) { }

		/// <summary>
		/// This method is called after the collection is cleared.
		/// </summary>
		protected virtual void OnClearComplete() { }

		/// <summary>
		/// This method is called after the element is removed from the collection.
		/// </summary>
		/// <param name="index">The element index.</param>
		/// <param name="element">The element to remove.</param>
		protected virtual void OnRemoveComplete(int index, object element) { }
		#endregion

		#region Properties

		/// <summary>
		/// List.
		/// </summary>
		protected IList List
		{
			// This cast only succeeds when the derived class also implements IList; every helper
			// here that goes through List depends on that.
			get { return (IList)this; }
		}

		/// <summary>
		/// Gets a DataModel by the index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>The DataModel.</returns>
		public abstract IDataNode this[int index]
		{
			get;
			set;
		}

		/// <summary>
		/// Gets DataModel by the name.
		/// </summary>
		/// <param name="name">Name of the DataModel.</param>
		/// <returns>The DataModel by name, otherwise null.</returns>
		public abstract IDataNode this[string name]
		{
			get;
			set;
		}

		/// <summary>
		/// Checks is this collection contains a given element.
		/// </summary>
		/// <param name="element">Data node element.</param>
		/// <returns>True is this collections contains a given data node, otherwise false.</returns>
		public abstract bool Contains(IDataNode element);
		/// <summary>
		/// Index of the node in this collection, or -1 when it is not a member.
		/// </summary>
		public abstract int IndexOf(IDataNode element);
		/// <summary>
		/// Index is a position within this collection, not within the parent XML element.
		/// </summary>
		public abstract void Insert(int index, IDataNode element);
		public abstract void RemoveAt(int index);
		public abstract void Clear();
		public abstract int Count { get; }
		public abstract IEnumerator GetEnumerator();
		#endregion
	}
}
