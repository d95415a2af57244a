using System;
using System.Collections.Generic;
using System.Linq;

namespace AlraVia.Utility
{
	/// <summary>
	/// <para>Extensions that allow an IEnumerable&lt;T&gt; handled as a collection or list (IList&lt;T&gt;).
	/// The collection implementation implements IList&lt;T&gt; but throws the NotSupportedException for members that
	/// could change the collection.</para>
	/// </summary>
	/// <remarks>Implementation of <see href="AlraVia.Utility.EnumerableCollection{T}">EnumerableCollection&lt;T&gt;</see>
	/// and <see href="AlraVia.Utility.EnumerableList{T}">EnumerableList&lt;T&gt;</see> is inspired by the related implementation
	/// in the <see href="http://code.google.com/p/morelinq/source/browse/MoreLinq/AsEnumerable.cs">MoreLinq project</see>.</remarks>
	public static class EnumerableAsCollectionExtension
	{
		/// <summary>
		/// Returns an instance of the non-generic CommonEnumerable interface that wraps the specified sequence so
		/// that the extension methods for IEnumerable&lt;T&gt; have preference.
		/// </summary>
		/// <typeparam name="T">The type of the sequence to wrap.</typeparam>
		/// <param name="enumerable">The sequence to be wrapped.</param>
		/// <returns>A CommonEnumerable instance that wraps the specified sequence.</returns>
		public static System.Collections.IEnumerable AsCommonEnumerable<T>(this IEnumerable<T> enumerable)
		{
			// Iterator block, so nothing runs until the result is enumerated; a null sequence
			// yields an empty enumeration instead of throwing. Returning the non-generic interface
			// hides IEnumerable<T>, so generic LINQ extensions no longer bind to the result.
			if (enumerable != null) foreach (T item in enumerable)
			{
				yield return item;
			}
		}

		/// <summary>
		/// Returns the specified sequence of elements if its length matches the one specified or a wrapper collection
		/// that provides index based access. The returned collection is read-only, the collection-changing methods will
		/// throw a NotSupportedException.
		/// </summary>
		/// <typeparam name="T">The type of the elements of the collection.</typeparam>
		/// <param name="enumerable">The sequence to return as a list or an IList compatible collection.</param>
		/// <param name="length">The number of items supplied by the specified sequence.</param>
		/// <returns>The specified sequence if its length matches the one specified or a wrapper collection accordingly.</returns>
		public static ICollection<T> AsCollection<T>(this IEnumerable<T> enumerable, int length)
		{
			// A collection is returned as is only when its Count equals length. Otherwise it is
			// wrapped, and the wrapper reports length as Count even if the sequence yields more or
			// fewer items.
			if (!(enumerable is ICollection<T>) || ((ICollection<T>)enumerable).Count != length)
			{
				return new EnumerableCollection<T>(enumerable, length);
			}
			return (ICollection<T>)enumerable;
		}

		/// <summary>
		/// Returns the specified sequence of elements if it is a collection or a wrapper collection that provides index
		/// based access. The returned collection is read-only, the collection-changing methods will throw a
		/// NotSupportedException.
		/// </summary>
		/// <typeparam name="T">The type of the elements of the collection.</typeparam>
		/// <param name="enumerable">The sequence to return as a collection.</param>
		/// <returns>The specified sequence if it is a collection or a wrapper collection accordingly.</returns>
		/// <remarks>This method calls the sequence's Count() method once if its length is unknown.</remarks>
		public static ICollection<T> AsCollection<T>(this IEnumerable<T> enumerable)
		{
			// The sequence is enumerated once here to count it and again whenever the wrapper is
			// enumerated. A lazy source is therefore evaluated at least twice, and it may yield
			// different items each time.
			return enumerable is ICollection<T> ? (ICollection<T>) enumerable :
				new EnumerableCollection<T>(enumerable, enumerable.Count());
		}

		/// <summary>
		/// Returns the specified sequence of elements if its length matches the one specified or a wrapper list that provides
		/// index based access. The returned list is read-only, the list-changing methods will throw a NotSupportedException.
		/// </summary>
		/// <typeparam name="T">The type of the elements of the list.</typeparam>
		/// <param name="enumerable">The sequence to return as a list or an IList compatible list.</param>
		/// <param name="length">The number of items supplied by the specified sequence.</param>
		/// <returns>The specified sequence if its length matches the one specified or a wrapper list accordingly.</returns>
		public static IList<T> AsList<T>(this IEnumerable<T> enumerable, int length)
		{
			// Same rule as AsCollection: a list whose Count differs from length is still wrapped,
			// and the wrapper's Count is length, not the list's real size.
			if (!(enumerable is IList<T>) || ((IList<T>)enumerable).Count != length)
			{
				return new EnumerableList<T>(enumerable, length);
			}
			return (IList<T>)enumerable;
		}

		/// <summary>
		/// Returns the specified sequence of elements if it is a list or a wrapper list that provides index based access.
		/// The returned list is read-only, the list-changing methods will throw a NotSupportedException.
		/// </summary>
		/// <typeparam name="T">The type of the elements of the list.</typeparam>
		/// <param name="enumerable">The sequence to return as a list.</param>
		/// <returns>The specified sequence if it is a list or a wrapper list accordingly.</returns>
		/// <remarks>This method calls the sequence's Count() method once if its length is unknown.</remarks>
		public static IList<T> AsList<T>(this IEnumerable<T> enumerable)
		{
			// Indexing the wrapper calls ElementAt, which walks the sequence from the start on
			// every access. A loop over all indexes therefore costs quadratic time for a non-list
			// source.
			return enumerable is IList<T> ? (IList<T>) enumerable :
				new EnumerableList<T>(enumerable, enumerable.Count());
		}

		/// <summary>
		/// Gets the zero-based, linear search index of an item within a sequence of elements.
		/// </summary>
		/// <typeparam name="T">The type of the elements of the sequence</typeparam>
		/// <param name="enumerable">The sequence of elements to be search within.</param>
		/// <param name="item">The element to search for.</param>
		/// <returns>The zero-based index of the specified element if found within the specified sequence; otherwise -1.</returns>
		/// <remarks>Implementation of IndexOf is inspired by the related LINQToObject implementation.</remarks>
		public static int IndexOf<T>(this IEnumerable<T> enumerable, T item)
		{
			// object.Equals treats two nulls as equal, so searching for null finds the first null
			// element.
			return IndexOf(enumerable, (currentItem) => object.Equals(currentItem, item));
		}

		/// <summary>
		/// Gets the zero-based, linear search index of an item within a sequence of elements.
		/// </summary>
		/// <typeparam name="T">The type of the elements of the sequence</typeparam>
		/// <param name="enumerable">The sequence of elements to be search within.</param>
		/// <param name="predicate">A function to test each element for a condition. The search is stopped at the first element
		/// for which the function returns true.</param>
		/// <returns>The zero-based index of the specified element if found within the specified sequence; otherwise -1.</returns>
		/// <remarks>Implementation of IndexOf is inspired by the related LINQToObject implementation.</remarks>
		public static int IndexOf<T>(this IEnumerable<T> enumerable, Func<T, bool> predicate)
		{
			// The counter lives in a class so the lambda can change it; Any stops at the first
			// match, leaving Value equal to the number of elements skipped before it. For example,
			// a match on the third element gives 2.
			Counter counter = new Counter();
			if (!enumerable.Any((item) => {
				if (predicate(item)) return true;
				counter.Increment();
				return false;
			}))
			{
				return -1;
			}
			return counter.Value;
		}

		/// <summary>
		/// Adds the specified elements to the end of the collection.
		/// </summary>
		/// <typeparam name="T">The type of the elements of the collection.</typeparam>
		/// <param name="collection">The collection to which the specified elements are appended.</param>
		/// <param name="enumerable">The sequence of elements to be appended.</param>
		public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> enumerable)
		{
			// List<T>.AddRange can add a known-size source in one step; any other collection gets
			// one Add per item.
			List<T> list = collection as List<T>;
			if (list != null)
			{
				list.AddRange(enumerable);
			}
			else foreach (T item in enumerable)
			{
				collection.Add(item);
			}
		}

		/// <summary>
		/// Inserts the specified elements into the list at the specified index.
		/// </summary>
		/// <typeparam name="T">The type of the elements of the list.</typeparam>
		/// <param name="collection">The list to which the specified elements are inserted.</param>
		/// <param name="index">The zero-based index to insert the first element of the sequence at.</param>
		/// <param name="enumerable">The sequence of elements to be inserted.</param>
		public static void InsertRange<T>(this IList<T> collection, int index, IEnumerable<T> enumerable)
		{
			List<T> list = collection as List<T>;
			if (list != null)
			{
				list.InsertRange(index, enumerable);
			}
			else foreach (T item in enumerable)
			{
				// index is advanced after each insert so the items keep their order: inserting [a,
				// b] at 1 puts a at 1 and b at 2.
				collection.Insert(index++, item);
			}
		}

		#region Sorting functions inspired by SortableBindingList

		/// <summary>
		/// Keys go through UniversalStringComparer, so string keys sort by the given culture and
		/// case option, and other keys fall back to IComparable. A null culture throws
		/// ArgumentNullException here.
		/// </summary>
		public static IOrderedEnumerable<TSource> OrderBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, bool ignoreCase, bool ascending, System.Globalization.CultureInfo culture)
		{
			IComparer<TKey> comparer = UniversalStringComparer<TKey>.GetInstance(culture, ignoreCase);
			return ascending ? Enumerable.OrderBy(source, keySelector, comparer)
				: Enumerable.OrderByDescending(source, keySelector, comparer);
		}

		public static IOrderedEnumerable<TSource> ThenBy<TSource, TKey>(this IOrderedEnumerable<TSource> source, Func<TSource, TKey> keySelector, bool ignoreCase, bool ascending, System.Globalization.CultureInfo culture)
		{
			IComparer<TKey> comparer = UniversalStringComparer<TKey>.GetInstance(culture, ignoreCase);
			return ascending ? Enumerable.ThenBy(source, keySelector, comparer)
				: Enumerable.ThenByDescending(source, keySelector, comparer);
		}

		#endregion

		private class Counter
		{
			public int Value { get; private set; }
			public void Increment()
			{
				Value++;
			}
		}

		/// <summary>
		/// Read-only wrapper whose Count is the length given to it, not the number of items the
		/// sequence actually yields.
		/// </summary>
		private class EnumerableCollection<T> : ICollection<T>
		{
			public EnumerableCollection(IEnumerable<T> enumerable, int length)
			{
				if (enumerable == null) throw new ArgumentNullException("enumerable");
				Items = enumerable;
				Length = length;
			}

			protected readonly IEnumerable<T> Items;
			protected readonly int Length;

			public IEnumerator<T> GetEnumerator()
			{
				return Items.GetEnumerator();
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator();
			}

			public bool Contains(T item)
			{
				return Items.Contains(item);
			}

			/// <summary>
			/// Copies every item the sequence yields, without checking Length or the array bounds.
			/// An array too short for the real item count throws IndexOutOfRangeException partway
			/// through the copy.
			/// </summary>
			public void CopyTo(T[] array, int arrayIndex)
			{
				int i = arrayIndex;
				foreach (T item in Items)
				{
					array[i++] = item;
				}
			}

			public int Count
			{
				get { return Length; }
			}

			public bool IsReadOnly
			{
				get { return true; }
			}

			public void Add(T item)
			{
				throw new NotSupportedException("Properties are read-only");
			}

			public void Clear()
			{
				throw new NotSupportedException("Properties are read-only");
			}

			public bool Remove(T item)
			{
				throw new NotSupportedException("Properties are read-only");
			}
		}

		/// <summary>
		/// IndexOf and the indexer both enumerate the wrapped sequence from the beginning on each
		/// call.
		/// </summary>
		private class EnumerableList<T> : EnumerableCollection<T>, IList<T>
		{
			public EnumerableList(IEnumerable<T> enumerable, int length)
				: base(enumerable, length)
			{
			}

			public int IndexOf(T item)
			{
				return Items.IndexOf(item);
			}

			public T this[int index]
			{
				// An index past the end of the sequence throws ArgumentOutOfRangeException even
				// when it is below Count.
				get { return Items.ElementAt(index); }
				set { throw new NotSupportedException("Properties are read-only"); }
			}

			public void Insert(int index, T item)
			{
				throw new NotSupportedException("Properties are read-only");
			}

			public void RemoveAt(int index)
			{
				throw new NotSupportedException("Properties are read-only");
			}
		}
	}
}
