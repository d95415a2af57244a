/*
 * Turns text into an ordered list of unique features, each with the offset where it first appears,
 * built from joined short words, character n-grams or whole words as the flags select. Each mode
 * splits the text, uppercases the pieces with the invariant culture and moves a running offset by
 * each piece length plus one for its separator. A feature is inserted only when the binary search
 * misses, at the complemented result, so the list stays ordered and keeps the first offset.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DrabeTix.Act.Core
{
	[Serializable]
    internal class FeatureGenerator
	{
		private bool useConcenatedFeatures = false;
		private bool useNGrammFeatures = true;
		private int nGramLength = 10;

        internal FeatureGenerator()
		{
		}

		internal bool UseNGrammFeatures
		{
			get { return useNGrammFeatures; }
			set { useNGrammFeatures = value; }
		}

		internal int NGramLength
		{
			get { return nGramLength; }
			set { nGramLength = value; }
		}



		internal bool UseConcenatedFeatures
		{
			get { return useConcenatedFeatures; }
			set { useConcenatedFeatures = value; }
		}

		internal List<FeatureStart> GetFeatures(string content)
		{
			// Concatenated features take precedence over n-grams, and words are used only when
			// both flags are off.
			if (UseConcenatedFeatures)
			{
				return GetConcenatedFeatures(content);
			}
			else if (UseNGrammFeatures)
			{
				return GetNGrammFeatures(content);
			}
			else
			{
				return GetWordFeatures(content);
			}
		}

		private List<FeatureStart> GetNGrammFeatures(string content)
		{
			List<FeatureStart> features = new List<FeatureStart>();
			// Spaces are not separators here, so each piece is a whole line and its n-grams run
			// across word boundaries.
			char[] splitChars = "\t\n\r".ToCharArray();

			string[] words = content.Split(splitChars);
			int start = 0;
			string word;
			foreach (string originalWord in words)
			{
				word = originalWord.ToUpper(CultureInfo.InvariantCulture);

				if (NGramLength >= 0)
				{
					InsertNGrams(word, features, NGramLength, start);
				}
				else
				{
					// A negative length asks for every length from 3 up to one less than its
					// magnitude, so -6 gives lengths 3, 4 and 5.
					for (int i = 3; i < -NGramLength; i++)
					{
						InsertNGrams(word, features, i, start);
					}
				}
				start += originalWord.Length + 1;
			}
			return features;
		}

		private static void InsertNGrams(string feature, List<FeatureStart> features, int _nGramLength, int start)
		{

			if (feature.Length >= _nGramLength)
			{
				string feat;
				// Yields Length + 3 - n grams with a space padding each end; for "ABCD" and n = 3
				// these are " AB", "ABC", "BCD" and "CD ".
				for (int i = 0; i < (feature.Length + 3) - _nGramLength; i++)
				{
					if (i == 0)
					{
						feat = " " + feature.Substring(0, _nGramLength - 1);
					}
					else if (i == (feature.Length + 3) - _nGramLength - 1)
					{
						feat = feature.Substring(i - 1, _nGramLength - 1) + " ";
					}
					else
					{
						feat = feature.Substring(i - 1, _nGramLength);
					}

					if (!ConsistsMainlyOfSpecialChars(feat))
					{
						FeatureStart feature2 = new FeatureStart(feat);
						int pos = SearchFunctions<FeatureStart>.BinarySearch(features, feature2);
						if (pos < 0)
						{
							pos = ~pos;
							// This is the gram's offset in content; the leading padded gram gives
							// start - 1, which is clamped to 0.
							int newStart = start + i - 1;
							if (newStart < 0)
							{
								newStart = 0;
							}
							features.Insert(pos, new FeatureStart(feat, newStart));
						}
					}
				}
			}
		}


		private static List<FeatureStart> GetWordFeatures(string content)
		{
			List<FeatureStart> features = new List<FeatureStart>();
			char[] splitChars = "\t\n\r ".ToCharArray();

			string[] words = content.Split(splitChars);
			int start = 0;
			string word;
			foreach (string originalWord in words)
			{
				word = originalWord.ToUpper(CultureInfo.InvariantCulture);
				if (word.Length > 2)
				{
					FeatureStart feature = new FeatureStart(word, start);
					int pos = SearchFunctions<FeatureStart>.BinarySearch(features, feature);
					if (pos < 0)
					{
						pos = ~pos;
						features.Insert(pos, feature);
					}
				}
				start += originalWord.Length + 1;
			}
			return features;
		}

		private static List<FeatureStart> GetConcenatedFeatures(string content)
		{
			List<FeatureStart> features = new List<FeatureStart>();
			char[] splitChars = "\t\a\n\r".ToCharArray();

			string[] lines = content.Split(splitChars);
			char[] splitChars2 = " ".ToCharArray();

			int start = 0;
			int start2 = 0;
			List<FeatureStart> lineFeatures;
			string word;

			foreach (string oneline in lines)
			{
				lineFeatures = new List<FeatureStart>();
				string[] words = oneline.Split(splitChars2);

				foreach (string originalWord in words)
				{
					word = originalWord.ToUpper(CultureInfo.InvariantCulture);

					if (word.Length > 1)
					{
						lineFeatures.Add(new FeatureStart(word, start));
					}
					// Adding one per word also covers the line separator, since the last word of
					// each line counts one character past its end.
					start += originalWord.Length + 1;
				}
				ConcatFeatures(lineFeatures);
				InsertFeatures(features, lineFeatures);
				start2++;
			}

			return features;
		}

		private static void ConcatFeatures(List<FeatureStart> features)
		{
			FeatureStart newFeature, feature;

			List<FeatureStart> newFeatures = new List<FeatureStart>();
			for (int i = 0; i < features.Count; i++)
			{

				feature = features[i];
				newFeature = new FeatureStart(feature.Value, feature.Start);

				// Joins word i with up to three following words, keeping each join shorter than 6
				// characters; for AB, CD, EFG it adds "ABCD" and "CDEFG", while "ABCDEFG" ends the
				// loop.
				for (int j = 1; j < 4; j++)
				{
					if ((i + j) < features.Count)
					{
						newFeature.Value += features[i + j].Value;

						if (newFeature.Value.Length < 6)
						{
							newFeatures.Add(newFeature);
							newFeature = new FeatureStart(newFeature.Value, newFeature.Start);
						}
						else break;

					}
					else break;
				}

				// This length is under 3 only when no join was made and the word itself has 2
				// characters, since every kept word has at least 2.
				if (newFeature.Value.Length < 3)
				{
					features.RemoveAt(i);
				}
			}
			InsertFeatures(features, newFeatures);
		}

		private static void InsertFeatures(List<FeatureStart> features, List<FeatureStart> newFeatures)
		{
			foreach (FeatureStart newFeature in newFeatures)
			{
				int pos = SearchFunctions<FeatureStart>.BinarySearch(features, newFeature);
				if (pos < 0)
				{
					pos = ~pos;
					features.Insert(pos, newFeature);
				}
			}
		}

		private static bool ConsistsMainlyOfSpecialChars(string str)
		{
			if (str.Length == 0)
			{
				return false;
			}

			long specCount = 0;
			foreach (char ch in str)
			{
				if (ch == '.' || ch == ',' || ch == '<' || ch == '>' || ch == '?' || ch == ':')
				{
					specCount++;
				}
			}

			// True when more than 40 percent are these punctuation marks; a 10-character gram
			// needs 5 of them.
			if (specCount > (str.Length * 0.4))
			{
				return true;
			}
			else
			{
				return false;
			}
		}


	}
}
