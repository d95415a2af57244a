/*
 * Splits a line into word features, each a substring with its start and length. A new word starts
 * at a separator, after each CJK-kind character and wherever the kind of script changes. It relies
 * on UnicodeBlock names, so every character must map to a known block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DrabeTix.SnapMatch.Core
{
	class WordBuilder
	{
		internal static FeatureStart[] SplitLine(string line)
		{
			List<FeatureStart> wordFeatureStarts = new List<FeatureStart>();

			string lastKind = "";

			int first = 0;
			for (int i = 0; i < line.Length; i++)
			{
				char character = line[i];

				UnicodeCategory unicodeCategory = UnicodeCategory.Control;
				
				unicodeCategory = char.GetUnicodeCategory(character);
				string category = unicodeCategory.ToString();

				string unicodeBlock;
				unicodeBlock = UnicodeBlock.GetUniCodeBlock(character);

				// Only control or space characters whose block is named "Basis-Lateinisch" split,
				// and the separator itself is dropped: "ab cd" gives "ab" at 0 and "cd" at 3.
				bool split = 
					(category == "Control" || category == "SpaceSeparator" ) &&
					unicodeBlock == "Basis-Lateinisch";

                if (split == true)
                {
					//  add the word before the separator
                    if (i > first) {
                        AddWordFeature(line, first, i, wordFeatureStarts);
                    }
                    first = i + 1;
					
					// Resetting the kind means the first character after a separator never
					// triggers a kind-change split.
					lastKind = "";
					continue;
                }

				string newKind;
				if (unicodeBlock == "Hiragana") newKind = "Hiragana"; 
				else if (unicodeBlock == "Katakana") newKind = "Katakana"; 
				else if (unicodeBlock.Contains("CJK") || unicodeBlock == "Thailaendisch" || unicodeBlock == "Hangeul-Silbenzeichen")
					newKind = "CJK"; 
				else newKind = "Latin";

				// After a CJK-kind character each character starts a new word, so three CJK-kind
				// characters in a row give three one-character words.
				if (lastKind == "CJK")
				{
					if (first < i)
					{
						AddWordFeature(line, first, i, wordFeatureStarts);
					}
					first = i;
				} 
				
				// A change of kind also splits, so Latin letters followed directly by Hiragana
				// become two words at the boundary.
				if ((newKind != lastKind) && (lastKind != ""))
				{ 
					if (first < i)
					{
						AddWordFeature(line, first, i, wordFeatureStarts);
					}
					first = i;
				} 

				lastKind = newKind;
			}

			//  recover the last Text
			if (first < line.Length)
			{
				// Emits the text after the last split, if any remains.
				AddWordFeature(line, first, line.Length, wordFeatureStarts);
			}

			return wordFeatureStarts.ToArray();
		}

        private static void AddWordFeature(string line, int startPosition, int position, List<FeatureStart> wordFeatureStarts)
        {
            FeatureStart featureStart = new FeatureStart(line.Substring(startPosition, position - startPosition), startPosition, position - startPosition);
            wordFeatureStarts.Add(featureStart);
        }
	}
}
