/*
 * Orders XmlNode elements by the length of their From attribute, longest first, and breaks ties
 * with string CompareTo; the attribute is required.
 */
using System.Xml;
using System.Collections.Generic;

namespace DalmeVia.Common
{
    public class XmlNodeComparer : IComparer<XmlNode>
    {
        public int Compare(XmlNode a, XmlNode b)
        {
            string fromA = a.Attributes["From"].Value;
            string fromB = b.Attributes["From"].Value;
            // The operands are swapped to sort in descending order, so "abc" (3) comes before "ab"
            // (2).
            int result = fromB.Length.CompareTo(fromA.Length);
            if (result == 0)
            {
                result = fromA.CompareTo(fromB);
            }
            return result;
        }
    }
}
