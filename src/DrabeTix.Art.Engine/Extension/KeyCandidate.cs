/*
 * Collects label candidates around a field on a sample page: up to eight words before it, walking
 * backwards, and up to eight after it. Each candidate is tagged Above, Below or Aligned by its
 * vertical position, and FineMatcher also uses GetZoneRelation as its same-line test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrabeTix.Data.Xml;
using System.Drawing;

namespace DrabeTix.Art.Engine.Extension
{
    public class KeyCandidate
    {
        public Word Word { get; set; }
        public CandidateType CandidateType { get; set; }

        public override string ToString()
        {
            return string.Format("{0} {1}", Word.ToString(), CandidateType.ToString());
        }

        /// <summary>
        /// Returns an empty list when the field has no start word index. Candidates before the
        /// field come first, nearest first, followed by those after it. Words on other pages or
        /// shorter than 3 characters are skipped without stopping the walk.
        /// </summary>
        public static List<KeyCandidate> GetKeyCandidatesToField(IField sampleField, List<OcrWord> sampleWords, FieldWordIndizes fieldWordIndizes)
        {
            if (fieldWordIndizes.FieldStartWordIndex < 0)
                return new List<KeyCandidate>();

            int defaultCountOfKeyCandidates = 8;
            List<KeyCandidate> keyCandidates = new List<KeyCandidate>();

            for (int i = fieldWordIndizes.FieldStartWordIndex - 1; i >= 0; i--)
            {
                AddKeyCandidate(sampleWords, i, sampleField, fieldWordIndizes.PageIndex, keyCandidates);
                if (keyCandidates.Count >= defaultCountOfKeyCandidates)
                    break;
            }

            var keyCandidatesAfter = new List<KeyCandidate>();
            for (int i = fieldWordIndizes.FieldEndWordIndex + 1; i < sampleWords.Count; i++)
            {
                AddKeyCandidate(sampleWords, i, sampleField, fieldWordIndizes.PageIndex, keyCandidatesAfter);
                if (keyCandidatesAfter.Count >= defaultCountOfKeyCandidates)
                    break;
            }
            keyCandidates.AddRange(keyCandidatesAfter);
            return keyCandidates;
        }

        private static void AddKeyCandidate(List<OcrWord> sampleWords, int index, IField sampleField, int pageIndex, List<KeyCandidate> keyCandidates)
        {
            if (index < 0)
                return;
            if (index >= sampleWords.Count)
                return;
            Word sampleWord = sampleWords[index];
            if (sampleWord.Location.PageIndex != pageIndex)
                return;
            if (sampleWord.WordValue.Length < 3)
                return;
            keyCandidates.Add(new KeyCandidate { Word = sampleWord, CandidateType = GetZoneRelation(sampleField.Zone, sampleWord.Location.Zone) });
        }

        /// <summary>
        /// Compares vertical extents only. The result is Above when the word ends above the field's
        /// top and Below when it starts under the field's bottom; otherwise it is Aligned. Example:
        /// field top 100 and word bottom 100 give Aligned, because the test is strict.
        /// </summary>
        internal static CandidateType GetZoneRelation(Rectangle fieldZone, Rectangle wordZone)
        {
            if (fieldZone.Top > wordZone.Bottom)
                return CandidateType.Above;
            if (fieldZone.Bottom < wordZone.Top)
                return CandidateType.Below;
            return CandidateType.Aligned;
        }
    }
}
