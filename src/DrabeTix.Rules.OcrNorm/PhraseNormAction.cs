/*
 * Phrase norm action that repeats the base class's nearest-phrase lookup with two extra rules:
 * null or empty input is rejected with the message "Empty String", and a single-character value
 * without an exact match fails instead of being measured. It reaches the base's sorted list and
 * limits through their public members and keeps its own comparer and edit-distance helper.
 */
using System;
using System.Collections.Generic;
using DrabeTix.Data.Xml.Norm;
using System.Xml.Serialization;

namespace DrabeTix.Rules.OcrNorm
{
    /// <summary>
    /// returns the (normalized) Phrase.
    /// </summary>
    [NormActionDescriptor("DrabeTix.Rules.OcrNorm.Design.PhraseNormActionDescriptor,DrabeTix.Rules.OcrNorm")]
    public class PhraseNormAction : PhraseBaseNormAction
    {
        /// <summary>
        /// Same comparer type the base sorts with, which BinarySearch needs to find entries.
        /// </summary>
        private IComparer<PhraseValue> myComparer = new PhraseValueComparer();


        public PhraseNormAction()
            : base()
        {
        }

        public PhraseNormAction(NormalizationBase norm, string name)
            : base(norm, name)
        {
        }

        public override NormResult Normalize(string value)
        {
            // Returns directly, without CheckErrorMessage or the action's own message.
            if (string.IsNullOrEmpty(value))
                return new NormResult(value, "Empty String");

            // Rebuilds the sorted copy if a list change cleared it; otherwise SortedPhraseValues
            // could be null here.
            UpdateSortedPhraseValues();

            int index;
            PhraseValue newPhraseValue = new PhraseValue(value, "");

            // Negative result is the complement of the insertion point.
            index = SortedPhraseValues.BinarySearch(newPhraseValue, myComparer);

            if (index >= 0)
            {
                PhraseValue phraseValue = SortedPhraseValues[index];

                return new NormResult(phraseValue.Value);
            }
            else
            {

                // One character is too short to measure: with AbsSimilarity 1 any single letter
                // would be within one edit of a neighbour.
                if (value.Length <= 1)
                    return CheckErrorMessage(new NormResult(value, ErrorMessage));

                if (SortedPhraseValues.Count > 0)
                {
                    PhraseValue next = null;
                    PhraseValue last = null;
                    // Insertion point: first larger phrase, or Count when none is larger.
                    index = ~index;

                    if (index < SortedPhraseValues.Count)
                    {
                        next = SortedPhraseValues[index];
                        if (index > 0)
                        {
                            last = SortedPhraseValues[index - 1];
                        }
                    }
                    else
                    {
                        // Value sorts after every phrase, so the last is the only neighbour.
                        last = SortedPhraseValues[SortedPhraseValues.Count - 1];
                    }
                    int min = -1;
                    int test;
                    PhraseValue p = null;
                    if (next != null)
                    {
                        test = Levenshtein(value, next.Phrase);
                        if (min < 0 || test < min)
                        {
                            min = test;
                            p = next;
                        }
                    }
                    if (last != null)
                    {
                        test = Levenshtein(value, last.Phrase);
                        // Ties keep the next phrase; only a strictly smaller distance wins.
                        if (min < 0 || test < min)
                        {
                            min = test;
                            p = last;
                        }
                    }
                    // E.g. RelSimilarity 0.7 and a 5-character value allow 1.5, so one edit
                    // passes.
                    if (min <= (1 - RelSimilarity) * value.Length)
                    {
                        return new NormResult(p.Value);
                    }

                    // Absolute limit catches short values the relative rule rejects.
                    if (min <= AbsSimilarity)
                    {
                        return new NormResult(p.Value);
                    }
                }
            }
            // No neighbour close enough, or the list is empty.
            return CheckErrorMessage(new NormResult(value, ErrorMessage));
        }

        /// <summary>
        /// Case-insensitive edit distance like the base's private helper, e.g. "SEK" and "sek" are
        /// 0 apart, "DKK" and "SEK" 2.
        /// </summary>
        private int Levenshtein(string s, string t)
        {
            int n = s.Length;
            int m = t.Length;
            int[,] d = new int[n + 1, m + 1];
            int cost;

            // Step 1
            if (n == 0)
            {
                // Distance to an empty string is the other string's length.
                return m;
            }
            if (m == 0)
            {
                return n;
            }
            // Step 2
            for (int i = 0; i <= n; d[i, 0] = i++) ;

            // First row: j insertions turn an empty prefix into t's first j characters.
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

    }
}
