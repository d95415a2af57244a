using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using AlraVia.Utility;

namespace AlraVia.Imaging.LLAPI.Base
{
    /// <summary>
    /// Provides comparer with moderate default globalization support for arbitrary LLValues.
    /// </summary>
    [Serializable]
    public class LLValueComparer<T> where T : LLValue
    {
        #region Factory
        /// <summary>
        /// Values are compared through ToObject; a null LLValue becomes a null object so the
        /// comparer can order it.
        /// </summary>
        public static UniversalStringComparer<T> GetInstance(CultureInfo culture, bool ignoreCase)
		{
            return UniversalStringComparer<T>.GetInstance(value => null == value ? null : value.ToObject(), culture, ignoreCase);
        }

        public static UniversalStringComparer<T> GetInstance(CultureInfo culture, CompareOptions options)
        {
            return UniversalStringComparer<T>.GetInstance(value => null == value ? null : value.ToObject(), culture, options);
        }
        #endregion
        #region Predefined Comparers
        /// <summary>
        /// The cached comparers are created lazily without locking, so two threads may build
        /// separate instances; either is usable.
        /// </summary>
        static private UniversalStringComparer<T> m_invariantCulture;
        /// <summary>
        /// Compares two objects using <see cref="CultureInfo.InvariantCulture"/> 
        /// and <see cref="CompareOptions.None"/>.
        /// </summary>
        public static UniversalStringComparer<T> InvariantCulture
        {
            get { return m_invariantCulture ?? (m_invariantCulture = GetInstance(CultureInfo.InvariantCulture, CompareOptions.None)); }
        }

        static private UniversalStringComparer<T> m_invariantCultureIgnoreCase;
        /// <summary>
        /// Compares two objects using <see cref="CultureInfo.InvariantCulture"/> 
        /// and <see cref="CompareOptions.IgnoreCase"/>.
        /// </summary>
        public static UniversalStringComparer<T> InvariantCultureIgnoreCase
        {
            get { return m_invariantCultureIgnoreCase ?? (m_invariantCultureIgnoreCase = GetInstance(CultureInfo.InvariantCulture, CompareOptions.IgnoreCase)); }
        }

        static private UniversalStringComparer<T> m_ordinal;
        /// <summary>
        /// Compares two objects using <see cref="CultureInfo.InvariantCulture"/> 
        /// and <see cref="CompareOptions.Ordinal"/>.
        /// </summary>
        public static UniversalStringComparer<T> Ordinal
        {
            // Ordinal compares by character code, so the culture passed alongside it has no effect
            // on the result.
            get { return m_ordinal ?? (m_ordinal = GetInstance(CultureInfo.InvariantCulture, CompareOptions.Ordinal)); }
        }

        static private UniversalStringComparer<T> m_ordinalIgnoreCase;
        /// <summary>
        /// Compares two objects using <see cref="CultureInfo.InvariantCulture"/> 
        /// and <see cref="CompareOptions.OrdinalIgnoreCase"/>.
        /// </summary>
        public static UniversalStringComparer<T> OrdinalIgnoreCase
        {
            get { return m_ordinalIgnoreCase ?? (m_ordinalIgnoreCase = GetInstance(CultureInfo.InvariantCulture, CompareOptions.OrdinalIgnoreCase)); }
        }
        #endregion
    }
}
