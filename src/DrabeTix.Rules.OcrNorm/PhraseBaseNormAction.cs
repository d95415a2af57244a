/*
 * Norm action that maps a value to the replacement of the closest known phrase. Phrases live in a
 * bindable list; a case-insensitively sorted copy is built on first use and dropped whenever the
 * list changes. Normalize binary-searches that copy: an exact case-insensitive match returns its
 * value, otherwise only the two neighbours at the insertion point are compared by case-insensitive
 * edit distance, and the nearer one is accepted if within the relative or absolute limit. Anything
 * else returns the input with the action's error message.
 */
using System;
using System.Collections.Generic;
using DrabeTix.Data.Xml.Norm;
using System.Xml.Serialization;
using System.ComponentModel;

namespace DrabeTix.Rules.OcrNorm
{
    /// <summary>
    /// returns the normalized Phrase. Sufficient to be part of a larger Norm-action
    /// </summary>
    public class PhraseBaseNormAction : NormAction
    {
        /// <summary>
        /// Null means out of date; UpdateSortedPhraseValues rebuilds it.
        /// </summary>
        private List<PhraseValue> sortedPhraseValues;
        private PhraseValues phraseValues;
        /// <summary>
        /// The same comparer sorts and searches; binary search is only correct when they agree.
        /// </summary>
        private IComparer<PhraseValue> myComparer = new PhraseValueComparer();
        /// <summary>
        /// Share of the value's length that must match, e.g. 0.7 allows edits up to 30% of its
        /// length.
        /// </summary>
        private double relSimilarity = 0.7;
        /// <summary>
        /// Edit distance accepted regardless of length.
        /// </summary>
        private int absSimilarity = 1;

        protected PhraseBaseNormAction():base()
        {
            this.PhraseValues = new PhraseValues();
        }

        protected PhraseBaseNormAction(NormalizationBase norm, string name):base(norm, name)
        {
            this.PhraseValues = new PhraseValues();
        }

        [XmlIgnore]
        public List<PhraseValue> SortedPhraseValues
        {
            get
            {
                return sortedPhraseValues; 
            }
        }

        public void UpdateSortedPhraseValues()
        {
            // Still valid; the ListChanged handler nulls it when the phrase list is edited.
            if (sortedPhraseValues != null)
                return;
            // A separate copy, so sorting leaves the bound list's order alone.
            sortedPhraseValues = new List<PhraseValue>(phraseValues);
            sortedPhraseValues.Sort(myComparer);
        }

        public override NormResult Normalize(string value)
        {
            UpdateSortedPhraseValues();

            int index;
            // Probe entry: only Phrase takes part in the comparison.
            PhraseValue newPhraseValue=new PhraseValue(value, "");
            
            // A negative result is the bitwise complement of the insertion point.
            index = sortedPhraseValues.BinarySearch(newPhraseValue, myComparer);

            // Exact match ignoring case, e.g. "kr" finds the entry for "KR".
            if (index >= 0)
            {
                PhraseValue phraseValue = sortedPhraseValues[index];
                
                return new NormResult(phraseValue.Value);
            }
            else
            {
                // An empty list has no neighbours and falls through to the error result.
                if (sortedPhraseValues.Count>0)
                {
                    PhraseValue next=null;
                    PhraseValue last=null;
                    // Insertion point: index of the first larger phrase, or Count if none is
                    // larger.
                    index = ~index;

                    // Inside the list: the next phrase exists, and the previous one too unless the
                    // point is 0.
                    if (index < sortedPhraseValues.Count)
                    {
                        next = sortedPhraseValues[index];
                        if (index > 0)
                        {
                            last = sortedPhraseValues[index - 1];
                        }
                    }
                    else
                    {
                        // The value sorts after every phrase, so only the last one is a candidate.
                        last = sortedPhraseValues[sortedPhraseValues.Count - 1];
                    }
                    // -1 marks that no candidate has been measured yet.
                    int min= -1;
                    int test;
                    PhraseValue p=null;
                    if (next!=null)
                    {
                        test = Levenshtein(value, next.Phrase);
                        if (min<0||test<min)
                        {
                            min=test;
                            p = next;
                        }
                    }
                    if (last!=null)
                    {
                        // On a tie the next phrase stays, since only a strictly smaller distance
                        // replaces it.
                        test = Levenshtein(value, last.Phrase);
                        if (min<0||test<min)
                        {
                            min=test;
                            p = last;
                        }
                    }
                    // Relative rule: with 0.7 and a 10-character value, up to 3 edits pass, since
                    // (1 - 0.7) * 10 = 3.
                    if (min <= (1 - relSimilarity) * value.Length)
                    {
                        return new NormResult(p.Value);
                    }

                    // Absolute rule for short values: a 3-character value allows 0.9 edits by the
                    // relative rule but 1 edit here with the default of 1.
                    if (min <= absSimilarity)
                    {
                        return new NormResult(p.Value);
                    }
                }
            }
            // Reached when no neighbour is close enough or the list is empty.
            return CheckErrorMessage(new NormResult(value, ErrorMessage));
        }

        public PhraseValues PhraseValues
        {
            get { return phraseValues; }
            set
            {
                // Detach from the old list so its changes no longer clear this cache.
                if(phraseValues!=null)
                    phraseValues.ListChanged-=new ListChangedEventHandler(phraseValues_ListChanged);
                phraseValues = value;
                // The new list's edits now reset the sorted copy and raise PhraseValues.
                phraseValues.ListChanged += new ListChangedEventHandler(phraseValues_ListChanged);
            }
        }

        private void phraseValues_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Cleared so the next Normalize rebuilds the sorted copy from the current list.
            sortedPhraseValues = null;
            OnPropertyChanged("PhraseValues");
        }


        public double RelSimilarity
        {
            get { return relSimilarity; }
            set
            {
                // Unchanged values raise no event.
                if (relSimilarity != value)
                {
                    relSimilarity = value;
                    OnPropertyChanged("RelSimilarity");
                }
            }
        }

        public int AbsSimilarity
        {
            get { return absSimilarity; }
            set
            {
                if (absSimilarity != value)
                {
                    absSimilarity = value;
                    OnPropertyChanged("AbsSimilarity");
                }
            }
        }


        /// <summary>
        /// Case-insensitive edit distance where insertion, deletion and substitution each cost 1,
        /// e.g. "KR" and "krs" are 1 apart.
        /// </summary>
        private int Levenshtein(string s, string t)
        {
            int n = s.Length;
            int m = t.Length;
            // Cell [i, j] holds the distance between the first i characters of s and the first j
            // of t.
            int[,] d = new int[n + 1, m + 1];
            int cost;

            // Step 1
            if (n == 0)
            {
                // An empty string is as far from the other as the other is long.
                return m;
            }
            if (m == 0)
            {
                return n;
            }
            // Step 2
            for (int i = 0; i <= n; d[i, 0] = i++) ;

            // Row 0 and column 0 are distances from an empty prefix: j insertions or i deletions.
            for (int j = 0; j <= m; d[0, j] = j++) ;

            // Step 3
            for (int i = 1; i <= n; i++)
            {
                //Step 4

                for (int j = 1; j <= m; j++)
                {
                    // Step 5

                    cost = (t.Substring(j - 1, 1).ToUpper() == s.Substring(i - 1, 1).ToUpper() ? 0 : 1);

                    // Step 6
                    d[i, j] = System.Math.Min(System.Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + cost);
                }
            }
            // Step 7
            return d[n, m];
        }

        public override object Clone()
        {
            // Cast to PhraseNormAction, so the runtime type must be that class or derive from it.
            PhraseNormAction myobj = (PhraseNormAction)(object)base.Clone();
            myobj.AbsSimilarity = this.absSimilarity;
            myobj.RelSimilarity = this.relSimilarity;
            // Deep copy assigned through the property, which subscribes the clone to the new list.
            myobj.PhraseValues = this.PhraseValues.Clone() as PhraseValues;
            return myobj;
        }

    }
}
