using System;

namespace DalmeVia.Common
{
    /// <summary>
    /// One notation of a word translation (a currency symbol, a unit, a phrase), with the ISO code
    /// it translates to and the culture it is limited to (null for all). The default order is the
    /// notation text.
    /// </summary>
    [Serializable]
    public class ExtendedNotation : IComparable<ExtendedNotation>
    {
        public ExtendedNotation()
        {
        }

        public ExtendedNotation(string notation, string culture)
        {
            Notation = notation;
            Culture = culture;
        }

        public string Notation { get; set; }
        public string ISO { get; set; }
        public string Culture { get; set; }

        public int CompareTo(ExtendedNotation other)
        {
            return string.Compare(Notation, other.Notation, StringComparison.Ordinal);
        }

        public override string ToString()
        {
            return Notation;
        }
    }
}
