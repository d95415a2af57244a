using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using AlraVia.Imaging.LLAPI.Base;
using System.IO;

namespace AlraVia.Imaging.LLAPI
{
	/// <summary>
	/// LLValue encapsulating an LLValue List as content value. The indexer accesses the single values of the List. 
	/// </summary>
	[Serializable]
	public class LLList : LLCollectionBase, IList<LLValue>, ICollection, IEnumerable<LLValue>, IEnumerable
	{
		/// <summary>
		/// A LLList class instance that is flagged as not set.
		/// Useful when working with typed array values.
		/// </summary>
		public new static LLList NotSet
		{
			// Not-set singleton, created lazily without locking; hides the base NotSet.
			get
			{
				// The null collection gives an instance with no backing list, so list members
				// would fail on it.
				return m_notSet ?? (m_notSet = new LLList(null));
			}
		}

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		public LLList()
			: base(new List<LLValue>())
		{
		}

		/// <summary>
		/// Initializes a new instance with specified capacity.
		/// </summary>
		/// <param name="capacity">Capacity</param>
		public LLList(int capacity)
			: base(new List<LLValue>(capacity))
		{
		}

		/// <summary>
		/// Initializes a new instance from enumerable type.
		/// </summary>
		/// <param name="list">Object that contains only LLValue items</param>
		/// <param name="throwIfNotKnown">Determines if the collection shall throw an exception if an item is not derived from <see cref="LLValue"/> or if the item shall be converted using the base <see cref="LLValue.CreateLivelinkObject(Object,Boolean)"/> method.</param>
		public LLList(IEnumerable list, bool throwIfNotKnown)
			: this()
		{
		    // Each item is converted through CreateLivelinkObject; with throwIfNotKnown false,
		    // unknown types are converted rather than rejected.
		    IEnumerator iter = list.GetEnumerator();
		    while (iter.MoveNext())
				InternalList.Add(LLValue.CreateLivelinkObject(iter.Current, throwIfNotKnown));
		}

		protected LLList(IList<LLValue> collection)
			: base((ICollection)collection)
		{
		}
		/// <summary>
        /// Recursively create a serializable object from this on the types
        /// LLFieldSet, LLAssoc, LLRecArray, LLList, LLInteger, LLBoolean, LLString, LLDate,LLDouble and LLLong.
        /// </summary>
        /// <returns>Generic object containing the names, types, and values. <see cref="LLValue.ToObject"/></returns>
        public override Object ToObject()
        {
            // Null entries stay null in the result, keeping positions aligned with the list.
            return InternalList.Select(value => value?.ToObject()).ToList();
        }

		protected override void SerializeHeader(TextWriter writer)
		{
			writer.Write(LIST_OPEN_CHAR);
		}

		protected override void SerializeItem(TextWriter writer, IEnumerator iter, SerializationParameters serializationParameters)
		{
			// The iterator comes from the generic GetEnumerator below, so the cast to
			// IEnumerator<LLValue> holds.
			SerializeItemValue(writer, ((IEnumerator<LLValue>)iter).Current, serializationParameters);
		}
	
		protected override char EndChar => LIST_CLOSE_CHAR;

		protected override void DeserializeHeader(PeekableBinaryReader streamReader, DeserializationParameters deserializationParameters)
		{
			// LLList doesn't typed arrays. The opening char is simply another token.
			streamReader.ReadChar();
		}

		protected override void DeserializeItem(PeekableBinaryReader streamReader,DeserializationParameters deserializationParameters)
		{
			// Items may be of any type, including null results, and are stored in read order.
			var item = CreateLivelinkObject(streamReader, deserializationParameters);
			InternalList.Add(item);
		}

		/// <summary>
		/// Determines the index of a specific item in the IList.
		/// </summary>
		public virtual int IndexOf(LLValue item)
		{
			// Uses the items' equality, so the result depends on how LLValue compares.
			return InternalList.IndexOf(item);
		}
		/// <summary>
		/// Inserts an item to the Ilist at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which item should be inserted.</param><param name="item">The object to insert into the IList.</param><exception cref="T:System.ArgumentOutOfRangeException"><paramref name="index"/> is not a valid index in the <see cref="IList"/>.</exception><exception cref="T:System.NotSupportedException">The <see cref="IList"/> is read-only.</exception>
		public virtual void Insert(int index, LLValue item)
		{
			// Inserting at Count appends; beyond that throws.
			InternalList.Insert(index,item);
		}
		/// <summary>
		/// Removes the <see cref="IList"/> item at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the item to remove.</param><exception cref="T:System.ArgumentOutOfRangeException"><paramref name="index"/> is not a valid index in the <see cref="IList"/>.</exception><exception cref="T:System.NotSupportedException">The <see cref="IList"/> is read-only.</exception>
		public virtual void RemoveAt(int index)
		{
			InternalList.RemoveAt(index);
		}
		/// <summary>
		/// Gets or sets the element at the specified index.
		/// </summary>
		/// <returns>
		/// The element at the specified index.
		/// </returns>
		/// <param name="index">The zero-based index of the element to get or set.</param><exception cref="T:System.ArgumentOutOfRangeException"><paramref name="index"/> is not a valid index in the <see cref="IList"/>.</exception><exception cref="T:System.NotSupportedException">The property is set and the <see cref="IList"/> is read-only.</exception>
		public virtual LLValue this[int index]
		{
			get
			{
				return InternalList[index];
			}
			set
			{
				InternalList[index] = value;
			}
		}

		/// <summary>
		/// Adds an item to the <see cref="IList"/>.
		/// </summary>
		/// <param name="item">The object to add to the <see cref="IList"/>.</param>
		/// <exception cref="T:System.NotSupportedException">The <see cref="IList"/> is read-only.</exception>
		public virtual void Add(LLValue item)
		{
			InternalList.Add(item);
		}
		/// <summary>
		/// Removes all items from the <see cref="IList"/>.
		/// </summary>
		/// <exception cref="T:System.NotSupportedException">The <see cref="IList"/> is read-only. </exception>
		public virtual void Clear()
		{
			InternalList.Clear();
		}
		/// <summary>
		/// Determines whether the <see cref="IList"/> contains a specific value.
		/// </summary>
		/// <returns>
		/// true if the <see cref="T:System.Object"/> is found in the <see cref="IList"/>; otherwise, false.
		/// </returns>
		/// <param name="item">The object to locate in the <see cref="IList"/>.</param>
		public virtual bool Contains(LLValue item)
		{
			return InternalList.Contains(item);
		}
		/// <summary>
		/// Copies the elements of the <see cref="ICollection"/> to an <see cref="Array"/>, starting at a particular <see cref="Array"/> index.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the elements copied from <see cref="ICollection"/>. The <see cref="Array"/> must have zero-based indexing. </param><param name="arrayIndex">The zero-based index in <paramref name="array"/> at which copying begins.</param><exception cref="T:System.ArgumentNullException"><paramref name="array"/> is null.</exception><exception cref="T:System.ArgumentOutOfRangeException"><paramref name="arrayIndex"/> is less than zero.</exception><exception cref="T:System.ArgumentException">The number of elements in the source <see cref="ICollection"/> is greater than the available space from <paramref name="arrayIndex"/> to the end of the destination <paramref name="array"/>.</exception><exception cref="T:System.ArgumentException"><see cref="ICollection"/> is multidimensional.</exception><exception cref="T:System.InvalidCastException">The type of the source <see cref="ICollection"/> cannot be cast automatically to the type of the destination <paramref name="array"/>.</exception>
		public virtual void CopyTo(LLValue[] array, int arrayIndex)
		{
			InternalList.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Copies the elements of the <see cref="T:System.Collections.ICollection"/> to an <see cref="T:System.Array"/>, starting at a particular <see cref="T:System.Array"/> index.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="T:System.Array"/> that is the destination of the elements copied from <see cref="T:System.Collections.ICollection"/>. The <see cref="T:System.Array"/> must have zero-based indexing.</param><param name="index">The zero-based index in <paramref name="array"/> at which copying begins.</param><exception cref="T:System.ArgumentNullException"><paramref name="array"/> is null.</exception><exception cref="T:System.ArgumentOutOfRangeException"><paramref name="index"/> is less than zero.</exception><exception cref="T:System.ArgumentException"><paramref name="array"/> is multidimensional.</exception><exception cref="T:System.ArgumentException">The number of elements in the source <see cref="ICollection"/> is greater than the available space from <paramref name="index"/> to the end of the destination <paramref name="array"/>.</exception><exception cref="T:System.InvalidCastException">The type of the source <see cref="ICollection"/> cannot be cast automatically to the type of the destination <paramref name="array"/>.</exception>
		public virtual void CopyTo(Array array, int index)
		{
			((ICollection)InternalList).CopyTo(array, index);
		}

		/// <summary>
		/// Gets the number of elements contained in the <see cref="ICollection"/>.
		/// </summary>
		/// <returns>
		/// The number of elements contained in the <see cref="ICollection"/>.
		/// </returns>
		public virtual int Count
		{
			// Throws on a not-set instance because the backing list is null.
			get {return InternalList.Count; }
		}

		/// <summary>
		/// Gets an object that can be used to synchronize access to the <see cref="ICollection"/>.
		/// </summary>
		/// <returns>
		/// An object that can be used to synchronize access to the <see cref="ICollection"/>.
		/// </returns>
		public virtual object SyncRoot => this;

		/// <summary>
		/// Gets a value indicating whether access to the <see cref="ICollection"/> is synchronized (thread safe).
		/// </summary>
		/// <returns>
		/// true if access to the <see cref="ICollection"/> is synchronized (thread safe); otherwise, false.
		/// </returns>
		public virtual bool IsSynchronized => false;

		/// <summary>
		/// Gets a value indicating whether the <see cref="IList"/> is read-only.
		/// </summary>
		/// <returns>
		/// true if the <see cref="IList"/> is read-only; otherwise, false.
		/// </returns>
		public virtual bool IsReadOnly => false;

		/// <summary>
		/// Removes the first occurrence of a specific object from the <see cref="ICollection"/>.
		/// </summary>
		/// <returns>
		/// true if item was successfully removed from the <see cref="ICollection"/>; otherwise, false. This method also returns false if item is not found in the original <see cref="ICollection"/>.
		/// </returns>
		/// <param name="item">The object to remove from the <see cref="ICollection"/>.</param>
		public virtual bool Remove(LLValue item)
		{
			return InternalList.Remove(item);
		}
		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
		/// </returns>
		public virtual IEnumerator<LLValue> GetEnumerator()
		{
			return InternalList.GetEnumerator();
		}

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
		/// </returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Null for the not-set instance; all members using it throw in that case.
		/// </summary>
		protected IList<LLValue> InternalList => (IList<LLValue>) m_value;

		/// <summary>
		/// Identifies the LLList type character.
		/// </summary>
		public const char TYPE_CHAR = LIST_OPEN_CHAR;

		/// <summary>
		/// Array opening character
		/// </summary>
		private const char LIST_OPEN_CHAR = '{';

		/// <summary>
		/// Array closing character
		/// </summary>
		private const char LIST_CLOSE_CHAR = '}';
		
		/// <summary>
		/// Not-set singleton field.
		/// </summary>
		private static LLList m_notSet;
	}
}
