/*
 * A page selection, given either as counts of first and last pages to use, where int.MaxValue
 * means no limit, or as an explicit page enumeration. The count constructor normalizes: a negative
 * count becomes int.MaxValue, and both counts zero becomes all pages. And and Or combine two
 * selections by taking the minimum or maximum of each count, then normalize again.
 */
using System;
using System.Xml.Serialization;
namespace ProjectBaseIEE
{
    public class UsedPages
    {

        /// <summary>
        /// The default is all pages.
        /// </summary>
        public UsedPages() : this(false) { }
        
        
        /// <summary>
        /// empty = true skips Normalize, so both counts stay 0, unlike new UsedPages(0, 0), which
        /// becomes all pages.
        /// </summary>
        public UsedPages(bool empty)
        {
            if (empty)
            {
                NumFirstPages = NumLastPages = 0;
            }
            else
            {
                NumFirstPages = int.MaxValue;
                NumLastPages = int.MaxValue;
            }
            
        }
        public UsedPages(int numFirstPages, int numLastPages, bool startFromEnd = false)
        {
            NumFirstPages = numFirstPages;
            NumLastPages = numLastPages;
            Normalize();
            StartFromEnd = startFromEnd;
        }

        /// <summary>
        /// Only Enumeration is set; both counts stay at 0, StartFromEnd stays false, and nothing is
        /// normalized.
        /// </summary>
        public UsedPages(int[] enumeration)
        {
            Enumeration = enumeration;
        }
        /// <summary>
        /// (-1, 3) becomes (int.MaxValue, 3); (0, 0) becomes (int.MaxValue, int.MaxValue); (1, 0)
        /// stays as it is.
        /// </summary>
        private void Normalize()
        {
            if (NumFirstPages < 0) NumFirstPages = int.MaxValue;
            if (NumLastPages < 0) NumLastPages = int.MaxValue;
            AvoidSettingBothToZero();
        }

        private void AvoidSettingBothToZero()
        {
            if (NumFirstPages == 0 && NumLastPages == 0)
            {
                NumFirstPages = NumLastPages = int.MaxValue;
            }
        }

        public static UsedPages All()
        {
            return new UsedPages(int.MaxValue, int.MaxValue, false);
        }
        /// <summary>
        /// The first page only: 1 first and 0 last, which normalization keeps because only one
        /// count is zero.
        /// </summary>
        public static UsedPages RequiredMinimum()
        {
            return new UsedPages(1, 0, false);
        }

        [XmlIgnore]
        public int[] Enumeration {get;private set;}

        [XmlIgnore]
        public int NumFirstPages { get; private set; }

        [XmlIgnore]
        public int NumLastPages { get; private set; }

        [XmlIgnore]
        public bool StartFromEnd { get; private set; }

        /// <summary>
        /// other must not be null. (1, 0) And (0, 5) gives (0, 0), which Normalize widens to all
        /// pages. StartFromEnd and Enumeration are left unchanged.
        /// </summary>
        public void And(UsedPages other)
        {
            NumFirstPages = Math.Min(NumFirstPages, other.NumFirstPages);
            NumLastPages = Math.Min(NumLastPages, other.NumLastPages);
            Normalize();
        }

        /// <summary>
        /// (1, 0) Or (3, 2) gives (3, 2); no limit on either side wins, because int.MaxValue is the
        /// largest value.
        /// </summary>
        public void Or(UsedPages other)
        {
            NumFirstPages = Math.Max(NumFirstPages, other.NumFirstPages);
            NumLastPages = Math.Max(NumLastPages, other.NumLastPages);
            Normalize();
        }

        /// <summary>
        /// The parameterless constructor first sets both counts to int.MaxValue, and the
        /// initializer then overwrites them. The Enumeration array is shared by reference with the
        /// copy.
        /// </summary>
        public UsedPages Clone()
        {
            return new UsedPages
            {
                NumFirstPages = this.NumFirstPages,
                NumLastPages = this.NumLastPages,
                StartFromEnd = this.StartFromEnd,
                Enumeration = Enumeration
            };
        }
    }
}
