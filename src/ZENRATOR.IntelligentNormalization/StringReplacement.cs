/*
 * Keeps learned source-to-destination string mappings in a list sorted by source and finds them
 * with a binary search. Learn inserts a new mapping at its sorted position or adds the destination
 * to the existing one, then prunes through Cleanup once the total destination count reaches the
 * cap. Normalize returns null for an unknown source and otherwise the mapping's own result.
 * Serialize writes a version number and then each mapping after a big separator, and Deserialize
 * skips that first field. Binary search needs source order, so every change to the list must
 * restore it.
 */
using System.Collections.Generic;
using System.Text;
using System;
using System.Linq;

namespace ZENRATOR.IntelligentNormalization
{
    public class StringReplacement
    {
        /// <summary>
        /// Caps the summed destination count across all mappings, not the number of mappings.
        /// </summary>
        private const int maxNumReplacements = 500;
        public const char SeparatorBig = '◆';
        public const char SeparatorMedium = '●';
        public const char SeparatorFine = '‡';

        private List<ReplacementMapping> mappings = new List<ReplacementMapping>();

        public StringReplacement()
        {
        }

        public int NumReplacements => mappings.Sum(x => x.NumDestinations);

        private void Cleanup()
        {
            foreach (var mapping in mappings)
            {
                mapping.Cleanup();
            }

            // remove mappings with no usage anymore
            for (int i = 0; i < mappings.Count;)
            {
                if (mappings[i].NumAllTrained == 0)
                {
                    mappings.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }

            // by most used
            mappings.Sort(new ReplacementMappingComparerByUsage());

            // remove bottom half
            mappings.RemoveRange((mappings.Count + 1) / 2, mappings.Count / 2);

            // Restores the source order that BinarySearch in Learn and Normalize relies on.
            mappings.Sort(new ReplacementMappingComparerBySource());
        }

        public void Learn(string raw, string dest)
        {
            var mapping = new ReplacementMapping(raw, dest);

            var existingTargetIndex = mappings.BinarySearch(mapping, new ReplacementMappingComparerBySource());
            if (existingTargetIndex < 0)
            {
                // A miss returns the bitwise complement of the insertion point; for example, -3
                // inserts at index 2 and keeps the list sorted.
                mappings.Insert(~existingTargetIndex, mapping);
            }
            else
            {
                // The probe mapping built above is discarded here; only the destination is added
                // to the stored mapping.
                mappings[existingTargetIndex].LearnReplacement(dest);
            }

            if (NumReplacements >= maxNumReplacements)
            {
                Cleanup();
            }
        }

        public string Normalize(string raw)
        {
            // The probe carries only the source, which is all the comparer looks at.
            var mapping = new ReplacementMapping(raw);

            var existingTargetIndex = mappings.BinarySearch(mapping, new ReplacementMappingComparerBySource());
            if (existingTargetIndex < 0)
            {
                // not found
                return null;
            }
            else
            {
                var existingMapping = mappings[existingTargetIndex];
                return existingMapping.Normalize();
            }
        }

        public static StringReplacement Deserialize(string modelStr)
        {
            StringReplacement stringReplacement = new StringReplacement();
            if (string.IsNullOrEmpty(modelStr))
            {
                return stringReplacement;
            }

            var splits = modelStr.Split(SeparatorBig);
            if (splits.Length < 1)
            {
                throw new ArgumentOutOfRangeException("Cannot deserialize StringReplacement: " + modelStr);
            }

            // The first split is the version field and is skipped, so "1◆a◆b" yields two mappings.
            var mappings = new ReplacementMapping[splits.Length - 1];
            for (int i = 1; i < splits.Length; i++)
            {
                mappings[i - 1] = ReplacementMapping.Deserialize(splits[i]);
            }
            stringReplacement.mappings = new List<ReplacementMapping>(mappings);

            return stringReplacement;
        }

        public string Serialize()
        {
            // Written as the first field; Deserialize does not read it.
            var version = 1;
            var result = new StringBuilder();
            result.Append(version);
            foreach (var mapping in mappings)
            {
                result.Append(SeparatorBig);
                result.Append(mapping.Serialize());
            }

            return result.ToString();
        }
    }
}
