/*
 * Holds one language's translation entry: flags, an ISO code, a language name and a list of
 * notations that can be sorted and searched.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DalmeVia.Common
{
    public class WordTranslation
    {
        private string lang;

        public WordTranslation()
	    {
            Used = false;
            inDS = false;
            ReadOnly = false;
            ISO = "";
            this.lang = "";
            // Notations starts as null, so SortNotations and ContainsNotation throw
            // NullReferenceException until a list is assigned.
            Notations = null;
	    }

        public bool Used { get;set; }

        public bool inDS { get; set; }


        public bool ReadOnly { get; set; }

        public String ISO { get; set; }

        public String Lang
        {
            get
            {
                return lang;
            }
            set
            {
                lang = value;
            }
        }

        public List<ExtendedNotation> Notations { get; set; }

        public void SortNotations()
        {
            Notations.Sort();
        }

        /// <summary>
        /// Exact, case-sensitive match on each notation's Notation text; returns at the first hit.
        /// </summary>
        public bool ContainsNotation(String knot)
        {
            foreach (ExtendedNotation xn in Notations)
            {
                if (xn.Notation == knot)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
