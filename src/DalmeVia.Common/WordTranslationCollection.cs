/*
 * Keeps an ordered list of WordTranslation entries, with lookups by ISO code that can be narrowed
 * by culture. NotationCount tracks the length of the largest notation list. Add raises it as
 * entries arrive. calcMaxNotationCount recomputes it from scratch, which is needed after Notations
 * lists change outside Add.
 */
using System;
using System.Collections.Generic;

namespace DalmeVia.Common
{
    public class WordTranslationCollection
    {
        public WordTranslationCollection()
        {
            Collection = new List<WordTranslation>();
        }

        public String Name
        {
            get;
            set;
        }

        public void Add(WordTranslation ec)
        {
            Collection.Add(ec);
            // Entries with null Notations are still added but leave NotationCount unchanged; the
            // count only ever grows here.
            if (ec.Notations != null && ec.Notations.Count > this.NotationCount)
            {
                NotationCount = ec.Notations.Count;
            }
        }

        /// <summary>
        /// Case-sensitive comparison, unlike the string indexer below. Duplicates are allowed, and
        /// the first match ends the search.
        /// </summary>
        public Boolean Contains(String ISO)
        {
            Boolean b = false;

            foreach (WordTranslation wt in Collection)
            {
                if (wt.ISO == ISO)
                {
                    b = true;
                    break;
                }
            }

            return b;
        }

        public Boolean Contains(String ISO, String culture)
        {
            Boolean b = false;

            foreach (WordTranslation wt in Collection)
            {
                // A null or empty culture falls back to matching on ISO alone; otherwise ISO and
                // Lang must both match exactly.
                if (string.IsNullOrEmpty(culture))
                {
                    if (wt.ISO == ISO)
                    {
                        b = true;
                        break;
                    }
                }
                else
                {
                    if (wt.ISO == ISO && culture == wt.Lang)
                    {
                        b = true;
                        break;
                    }
                }
            }

            return b;
        }

        /// <summary>
        /// Returns the first entry whose ISO equals iso exactly, or null if none does.
        /// </summary>
        public WordTranslation GetWordTranslation(String iso)
        {
            WordTranslation wt = null;

            foreach (WordTranslation w in this.Collection)
            {
                if (w.ISO == iso)
                {
                    wt = w;
                    break;
                }
            }

            return wt;
        }

        public WordTranslation this[String iso]
        {
            get
            {
                WordTranslation wt = null;
                // Case-insensitive: both sides go through ToLower, so "DE" finds an entry with ISO
                // "de". A null iso or a null entry ISO throws NullReferenceException.
                String val = iso.ToLower();
                foreach (WordTranslation w in Collection)
                {
                    if (w.ISO.ToLower() == val)
                    {
                        wt = w;
                        break;
                    }
                }

                return wt;
            }
        }

        public WordTranslation this[int i]
        {
            get
            {
                // Throws ArgumentOutOfRangeException outside 0 to Count − 1.
                return Collection[i];
            }
        }

        public int Count
        {
            get
            {
                return Collection.Count;
            }
        }

        public void calcMaxNotationCount()
        {
            // Resets to 0 first, so an empty collection yields 0. Unlike Add, an entry with null
            // Notations throws here.
            NotationCount = 0;
            foreach (WordTranslation wt in Collection)
            {
                if (wt.Notations.Count > NotationCount)
                {
                    NotationCount = wt.Notations.Count;
                }
            }
        }

        public int NotationCount
	    {
		    get;
            private set;
	    }


        public void SortNotations()
        {
            foreach (WordTranslation wt in Collection)
            {
                wt.SortNotations();
            }
        }

        public List<WordTranslation> Collection
        {
            get;
            private set;
        }
    }

}
