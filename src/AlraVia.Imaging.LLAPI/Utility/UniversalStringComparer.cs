using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace AlraVia.Utility
{
	#region UniversalStringComparer implementation

	/// <summary>
	/// A comparer that compares string instances, those are object instances that have a method GetString() returning a string
	/// or custom types that implement IComparable/IComparable&lt;T&gt;.
	/// </summary>
	/// <typeparam name="T">A type of object that contains a string representation or a custom type.</typeparam>
    public class UniversalStringComparer<T> : IComparer, IEqualityComparer, IComparer<T>, IEqualityComparer<T>
    {
		/// <summary>
		/// Gets a function that extracts the actual comparand value from the compared values.
		/// </summary>
		public Func<T, object> ComparandSelector { get; private set; }

		/// <summary>
		/// Gets the culture info used to compare strings.
		/// </summary>
		public CultureInfo Culture { get; private set; }

		/// <summary>
		/// Gets the compare options used to compare strings.
		/// </summary>
		public CompareOptions Options { get; private set; }

		/// <summary>
		/// Creates a new string comparer with the specified culture info and ignore case flag.
		/// </summary>
		/// <param name="comparandSelector">A function that extracts the actual comparand value from the compared values.</param>
		/// <param name="culture">A CultureInfo instance to use for comparing strings.</param>
		/// <param name="options">The compare options to use to compare strings.</param>
		protected UniversalStringComparer(Func<T, object> comparandSelector, CultureInfo culture, CompareOptions options)
		{
			if (comparandSelector == null) throw new ArgumentNullException("comparandSelector");
			if (culture == null) throw new ArgumentNullException("culture");
			this.ComparandSelector = comparandSelector;
			this.Culture = culture;
			this.Options = options;
		}

		/// <summary>
		/// Creates a new UniversalStringComparer instance with the specified culture info and ignore case flag.
		/// </summary>
		/// <param name="culture">A CultureInfo instance to use for comparing strings.</param>
		/// <param name="ignoreCase">If true the comparison ignores casing, otherwise a case sensitive comparison is performed.</param>
		/// <returns>A UniversalStringComparer instance.</returns>
		public static UniversalStringComparer<T> GetInstance(CultureInfo culture, bool ignoreCase)
		{
			return GetInstance((obj) => obj, culture, ignoreCase);
		}

		/// <summary>
		/// Creates a new UniversalStringComparer instance with the specified culture info and ignore case flag.
		/// </summary>
		/// <param name="culture">A CultureInfo instance to use for comparing strings.</param>
		/// <param name="options">The compare options to use to compare strings.</param>
		/// <returns>A UniversalStringComparer instance.</returns>
		public static UniversalStringComparer<T> GetInstance(CultureInfo culture, CompareOptions options)
		{
			return GetInstance((obj) => obj, culture, options);
		}

		/// <summary>
		/// Creates a new UniversalStringComparer instance with the specified culture info and ignore case flag.
		/// </summary>
		/// <param name="comparandSelector">A function that extracts the actual comparand value from the compared values.</param>
		/// <param name="culture">A CultureInfo instance to use for comparing strings.</param>
		/// <param name="ignoreCase">If true the comparison ignores casing, otherwise a case sensitive comparison is performed.</param>
		public static UniversalStringComparer<T> GetInstance(Func<T, object> comparandSelector, CultureInfo culture, bool ignoreCase)
		{
			return new UniversalStringComparer<T>(comparandSelector, culture, ignoreCase ? CompareOptions.IgnoreCase : CompareOptions.None);
		}

		/// <summary>
		/// Creates a new UniversalStringComparer instance with the specified culture info and ignore case flag.
		/// </summary>
		/// <param name="comparandSelector">A function that extracts the actual comparand value from the compared values.</param>
		/// <param name="culture">A CultureInfo instance to use for comparing strings.</param>
		/// <param name="options">The compare options to use to compare strings.</param>
		public static UniversalStringComparer<T> GetInstance(Func<T, object> comparandSelector, CultureInfo culture, CompareOptions options)
		{
			return new UniversalStringComparer<T>(comparandSelector, culture, options);
		}

		#region IComparer member

		/// <summary>
		/// Compares two items and returns a value indicating whether one is less than, equal to, or greater than the other.
		/// If both objects are strings, they are compared using the culture and compare options of this comparer,
		/// otherwise the IComparable or IComparable&lt;T&gt; interface of the first object is used.
		/// </summary>
		/// <param name="left">An instance that should compared with the second instance.</param>
		/// <param name="right">An instance that should be compared with the first instance.</param>
		int IComparer.Compare(object left, object right)
		{
			// Reference equality covers two nulls as well as the same instance, so both cases
			// return 0. A null on one side then sorts first.
			if (left == right) return 0;
			if (left == null) return -1;
			if (right == null) return 1;

			string leftString = left as string;
			if (leftString != null)
			{
				string rightString = right as string;
				// Culture-aware compare is used only when both sides are strings. A string
				// compared with a non-string falls through to IComparable, where string.CompareTo
				// throws ArgumentException.
				if (rightString != null) return CompareStrings(leftString, rightString);
			}

			IComparable leftComparable = left as IComparable;
			if (leftComparable == null)
			{
				IComparable<T> leftTypedComparable = left as IComparable<T>;
				if (leftTypedComparable == null) throw new ArgumentException("The left argument does not implement interfaces IComparable or IComparable<T>.");
				// A right value that is not a T makes left count as greater, so mixed types still
				// get an order instead of an exception.
				return (right is T) ? leftTypedComparable.CompareTo((T) right) : 1;
			}
			return leftComparable.CompareTo(right);
		}

		/// <summary>
		/// Compares two instances and returns a value indicating whether they are equal. If both arguments
		/// are strings the comparison uses the culture and compare options of this comparer,
		/// otherwise the method Object.Equals is invoked.
		/// </summary>
		/// <param name="left">An instance that should compared with the second instance.</param>
		/// <param name="right">An instance that should be compared with the first instance.</param>
		bool IEqualityComparer.Equals(object left, object right)
		{
			if (left == right) return true;
			if (left == null || right == null) return false;

			string leftString = left as string;
			if (leftString != null)
			{
				string rightString = right as string;
				if (rightString != null) return AreStringsEqual(leftString, rightString);
			}
			// Equality must stay consistent with GetStringHashCode: strings that compare equal
			// under the options need the same hash.
			return left.Equals(right);
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <param name="obj">The instance for which a hash code is to be returned.</param>
		/// <returns>A hash code for the current instance.</returns>
		int IEqualityComparer.GetHashCode(object obj)
		{
			// Null is rejected here, although Equals accepts null. Dictionaries do not pass null
			// keys, so this is only reached through direct calls.
			if (obj == null) throw new ArgumentNullException("obj");

			string str = obj as string;
			return str == null ? obj.GetHashCode() : GetStringHashCode(str);
		}

		#endregion

        #region IComparer<T>, IEqualityComparer<T> members

		int IComparer<T>.Compare(T left, T right)
		{
			// ComparandSelector maps each T to the value actually compared; the default selector
			// compares the item itself.
			return ((IComparer) this).Compare(ComparandSelector(left), ComparandSelector(right));
		}

		bool IEqualityComparer<T>.Equals(T left, T right)
		{
			return ((IEqualityComparer) this).Equals(ComparandSelector(left), ComparandSelector(right));
		}

		int IEqualityComparer<T>.GetHashCode(T obj)
		{
			return ((IEqualityComparer) this).GetHashCode(ComparandSelector(obj));
		}

        #endregion

        #region internal string comparison functions

		private int CompareStrings(string left, string right)
		{
			return string.Compare(left, right, Culture, Options);
		}

		private bool AreStringsEqual(string left, string right)
		{
			return CompareStrings(left, right) == 0;
		}

		private int GetStringHashCode(string value)
		{
			// When case is ignored, the hash is taken from the upper-cased culture form so that
			// "abc" and "ABC" hash the same. Other options, such as IgnoreNonSpace, are not
			// reflected, so strings that compare equal under them can hash differently.
			return (this.Options & (CompareOptions.IgnoreCase | CompareOptions.OrdinalIgnoreCase)) == 0 ? value.GetHashCode() : value.ToUpper(Culture).GetHashCode();
		}

		#endregion

		#region cached instances

		private static UniversalStringComparer<T> m_invariantCulture;
		private static UniversalStringComparer<T> m_invariantCultureIgnoreCase;
		private static UniversalStringComparer<T> m_ordinal;
		private static UniversalStringComparer<T> m_ordinalIgnoreCase;

		/// <summary>
		/// A general purpose string comparer that compares strings using the invariant culture.
		/// </summary>
		public static UniversalStringComparer<T> InvariantCulture
		{
			// Lazily created without locking. Concurrent first calls may each build an instance,
			// which is harmless because the instances are equivalent.
			get { return m_invariantCulture ?? (m_invariantCulture = GetInstance(CultureInfo.InvariantCulture, CompareOptions.None)); }
		}

		/// <summary>
		/// A general purpose string comparer that compares strings using the invariant culture and ignores case.
		/// </summary>
		public static UniversalStringComparer<T> InvariantCultureIgnoreCase
		{
			get { return m_invariantCultureIgnoreCase ?? (m_invariantCultureIgnoreCase = GetInstance(CultureInfo.InvariantCulture, CompareOptions.IgnoreCase)); }
		}
		
		/// <summary>
		/// A general purpose string comparer that performs ordinal comparison using the invariant culture.
		/// </summary>
		public static UniversalStringComparer<T> Ordinal
		{
			get { return m_ordinal ?? (m_ordinal = GetInstance(CultureInfo.InvariantCulture, CompareOptions.Ordinal)); }
		}

		/// <summary>
		/// A general purpose string comparer that performs ordinal comparison using the invariant culture and ignores case.
		/// </summary>
		public static UniversalStringComparer<T> OrdinalIgnoreCase
		{
			get { return m_ordinalIgnoreCase ?? (m_ordinalIgnoreCase = GetInstance(CultureInfo.InvariantCulture, CompareOptions.OrdinalIgnoreCase)); }
		}
		#endregion
    }

	#endregion
}
