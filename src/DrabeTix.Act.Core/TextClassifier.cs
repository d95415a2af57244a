/*
 * Scores a list of text features against an inverted index and turns the per-feature contributions
 * into a list of category or document confidences. The private ClassifyText looks up each feature
 * with MatchFeature. For every feature found, AddConfidenceParts adds a normalized, uniqueness-
 * and length-weighted share to each key that holds the feature. The totals are then scaled by how
 * many features matched, optionally transformed, dropped below 0.01, sorted and reversed. The
 * overload taking ocrQuality then scales everything by an OCR factor and may append a poor-quality
 * class. The two string classes apply replace rules to text, and TransformString also records the
 * original position of every transformed character.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DrabeTix.Act.Core
{
	class TextClassifier
	{
		/// <summary>
		/// When true, scores are keyed and named by document instead of category, uniqueness
		/// weighting is skipped and no poor-OCR class is inserted.
		/// </summary>
		internal bool DocumentMatch;
		/// <summary>
		/// When false, per-feature shares are neither squashed, normalized by their sum nor
		/// weighted by uniqueness, and each result is named by its numeric key instead of the
		/// stored name.
		/// </summary>
		internal bool ClassifyMatch = true;
		int ocrQualityThreshold = 50;
		InvertedIndex invertedIndex;
		/// <summary>
		/// Optional table handed to Benchmark.TransformConfidence; null leaves confidences
		/// untouched.
		/// </summary>
		float[] ConfidenceTransformation;
		/// <summary>
		/// Null or empty disables the whole OCR adjustment, including scaling of the other results.
		/// </summary>
		string poorOcrQualityClassName;
		/// <summary>
		/// Null unless diagnosis is wanted; then each feature touching the reference or found
		/// category is recorded as a RelevantFeature.
		/// </summary>
		[NonSerialized]
		DiagnoseInformation diagnoseInformation;
		[NonSerialized]
		int nMatchedFeatures = 0;

		internal TextClassifier(InvertedIndex invertedIndex_, float[] ConfidenceTransformation_, DiagnoseInformation diagnoseInformation_)
		{
			invertedIndex = invertedIndex_;
			this.ConfidenceTransformation = ConfidenceTransformation_;
			this.diagnoseInformation = diagnoseInformation_;
		}

		internal int OcrQualityThreshold
		{
			get { return ocrQualityThreshold; }
			set { ocrQualityThreshold = value; }
		}

		internal string PoorOcrQualityClassName
		{
			get { return poorOcrQualityClassName; }
			set { poorOcrQualityClassName = value; }
		}

		/// <summary>
		/// Scales every confidence by the OCR factor whenever it is below 1 and, if asked, adds the
		/// poor-quality class with the complementary confidence. Example with threshold 50: quality
		/// 45 gives factor 0.525, so a result of 0.8 becomes 0.42 and the poor-quality class gets
		/// 0.475. Quality 75 still gives 0.975, so only quality 100 leaves results unchanged.
		/// </summary>
		internal static void InsertPoorOcrQualityClass(int ocrQualityThreshold, string poorOcrQualityClassName,
			bool insertPoorOcrQualityClass, int ocrQuality,
			List<ClassificationResult> classificationResults)
		{
			if (poorOcrQualityClassName == null)
			{
				return;
			}
			if (poorOcrQualityClassName.Length == 0)
			{
				return;
			}

			double ocrReduceFactor = ComputeOcrReduceFactor(ocrQualityThreshold, ocrQuality);

			if (ocrReduceFactor < 1.0)
			{
				float poorOcrQualityConfidence = 1.0F - (float)ocrReduceFactor;
				foreach (ClassificationResult classificationResult in classificationResults)
				{
					classificationResult.Confidence *= (float)ocrReduceFactor;
				}
				// The added class bypasses the 0.01 filter of ClassifyText, so the list is sorted
				// and reversed again to place it among the others.
				if (insertPoorOcrQualityClass)
				{
					classificationResults.Add(new ClassificationResult(poorOcrQualityClassName, poorOcrQualityConfidence));
					classificationResults.Sort();
					classificationResults.Reverse();
				}
			}
		}

		/// <summary>
		/// Scores first, then applies the OCR factor; the poor-quality class is only inserted when
		/// scoring by category.
		/// </summary>
		internal void ClassifyText(List<FeatureStart> features, int ocrQuality,
			List<ClassificationResult> classificationResults)
		{
			ClassifyText(features, classificationResults);

			InsertPoorOcrQualityClass(ocrQualityThreshold, poorOcrQualityClassName,
				!DocumentMatch, ocrQuality,
				classificationResults);
		}

		/// <summary>
		/// Scores a feature stored in the index, at the given position, as if it had been found in
		/// text; its start is -1 because it has no place in any content.
		/// </summary>
		internal void AddConfidenceParts(
			int index,
			Dictionary<int, ClassificationResult> ClassificationResults,
			int nonEmptyCategoryCount,
			ref int nMatchedFeatures)
		{
			Feature feature = invertedIndex.Features[index];
			AddConfidenceParts(new FeatureStart(feature.Value, -1), feature, ClassificationResults, nonEmptyCategoryCount, ref nMatchedFeatures);
		}

		/// <summary>
		/// Adds one feature's contribution to the running confidences in ClassificationResults,
		/// which persist across calls within one classification. It increments nMatchedFeatures
		/// only when the feature gave a non-zero share to at least one key.
		/// </summary>
		internal void AddConfidenceParts(
			FeatureStart Feature,
			Feature feat,
			Dictionary<int, ClassificationResult> ClassificationResults,
			int nonEmptyCategoryCount,
			ref int nMatchedFeatures)
		{
			// Also keeps ComputeUniqueness from working against an empty category set.
			if (nonEmptyCategoryCount < 1)
			{
				return;
			}

			RelevantFeature aRelevantFeature = null;

			int id;
			// Per key, counts how many active documents hold this feature; rebuilt for every
			// feature.
			Dictionary<int, CurrentFeatureValue> currentFeatureValues = new Dictionary<int, CurrentFeatureValue>();

			foreach (int docId in feat.Documents)
			{
				DocumentReference doc = invertedIndex.Documents[docId];
				if (doc.IsActive)
				{
					id = (DocumentMatch) ? doc.ID : doc.CategoryId;
					if (!currentFeatureValues.ContainsKey(id))
					{
						// A result entry is created once, on the first feature that reaches its
						// key, and carries the name used later.
						if (!ClassificationResults.ContainsKey(id))
						{
							ClassificationResult aClassificationResult = new ClassificationResult();
							aClassificationResult.CategoryName = (DocumentMatch) ? doc.Name : doc.CategoryName;
							ClassificationResults.Add(id, aClassificationResult);
						}
						currentFeatureValues.Add(id, new CurrentFeatureValue());
					}
					currentFeatureValues[id].NumberDocumentsWithCurrentFeature++;
				}
			}

			double uniq;
			if (!DocumentMatch)
			{
				// A feature found in every non-empty category gets weight 0. Example: present in 2
				// of 8 categories gives 1 - ln 2 / ln 8 = 0.667.
				uniq = ComputeUniqueness(currentFeatureValues.Count, nonEmptyCategoryCount);
			}
			else
			{
				uniq = 1;
			}

			// Longer features weigh more: length 3 gives 1 - e^-1 = 0.632 and length 9 gives
			// 0.950.
			double lengthFactor = 1.0 - Math.Exp(-(float)feat.Value.Length / 3.0);
			double sum = 0.0;
			foreach (KeyValuePair<int, CurrentFeatureValue> pair in currentFeatureValues)
			{
				if (!DocumentMatch)
				{
					CategoryReference aCategoryReference = invertedIndex.Categories[pair.Key];
					// The share of the category's documents that contain the feature, scaled by
					// its QualityFactor; 3 of 12 documents with factor 1 gives 0.25.
					double matchResult = (double)pair.Value.NumberDocumentsWithCurrentFeature / (double)aCategoryReference.DocumentCount;
					pair.Value.ProbCurrentFeature = (float)(matchResult * aCategoryReference.QualityFactor);
				}
				else
				{
					// In document mode each document simply counts how often it holds the feature.
					pair.Value.ProbCurrentFeature = (float)pair.Value.NumberDocumentsWithCurrentFeature;
				}
				if (pair.Value.ProbCurrentFeature < 1.0E-10F)
				{
					pair.Value.ProbCurrentFeature = 0f;
				}
				sum += pair.Value.ProbCurrentFeature;
			}

			// If all shares are effectively zero, nothing is added and the feature is not counted
			// as matched.
			if (sum > 1.00000001335143E-10)
			{
				foreach (KeyValuePair<int, CurrentFeatureValue> pair in currentFeatureValues)
				{
					// Raw shares are recorded before any weighting; the diagnose category numbers
					// are compared after subtracting one, and a single RelevantFeature is shared
					// by both roles.
					if (diagnoseInformation != null)
					{
						if (pair.Key == diagnoseInformation.ReferenceCategory - 1)
						{
							if (aRelevantFeature == null)
							{
								diagnoseInformation.RelevantFeatures.Add(aRelevantFeature = new RelevantFeature(Feature.ToString(), feat.Value, Feature.Start));
							}
							aRelevantFeature.ReferencePart = pair.Value.ProbCurrentFeature;
						}
						if (pair.Key == diagnoseInformation.FoundCategory - 1)
						{
							if (aRelevantFeature == null)
							{
								diagnoseInformation.RelevantFeatures.Add(aRelevantFeature = new RelevantFeature(Feature.ToString(), feat.Value, Feature.Start));
							}
							aRelevantFeature.ResultPart = pair.Value.ProbCurrentFeature;
						}
					}
					if (ClassifyMatch)
					{
						if (!DocumentMatch)
						{
							// Squashes lower shares harder: 0.25 becomes 0.25 × 0.5125 = 0.128
							// while 1.0 stays 1.0. The sum used next was taken before this step,
							// so the results need not add up to 1.
							pair.Value.ProbCurrentFeature *= (float)(0.35 + 0.65 * pair.Value.ProbCurrentFeature);
						}
						pair.Value.ProbCurrentFeature /= (float)sum;
						pair.Value.ProbCurrentFeature *= (float)uniq;
					}
					// The length weight applies even when ClassifyMatch is off.
					pair.Value.ProbCurrentFeature *= (float)lengthFactor;

					// Records the fully weighted value next to the raw one for the same feature.
					if (diagnoseInformation != null)
					{
						if (pair.Key == diagnoseInformation.ReferenceCategory - 1)
						{
							if (aRelevantFeature == null)
							{
								diagnoseInformation.RelevantFeatures.Add(aRelevantFeature = new RelevantFeature(Feature.ToString(), feat.Value, Feature.Start));
							}
							aRelevantFeature.ReferenceNormed = pair.Value.ProbCurrentFeature;
						}
						if (pair.Key == diagnoseInformation.FoundCategory - 1)
						{
							if (aRelevantFeature == null)
							{
								diagnoseInformation.RelevantFeatures.Add(aRelevantFeature = new RelevantFeature(Feature.ToString(), feat.Value, Feature.Start));
							}
							aRelevantFeature.ResultNormed = pair.Value.ProbCurrentFeature;
						}
					}
					ClassificationResults[pair.Key].Confidence += pair.Value.ProbCurrentFeature;
				}
				nMatchedFeatures++;
			}
		}

		/// <summary>
		/// Piecewise linear factor. From 0 up to threshold-10 it rises from 0.05 to 0.10, then to
		/// 0.95 at the threshold, then to 1.0 at quality 100. With threshold 50: quality 20 gives
		/// 0.05 + 0.05 × 20 / 40 = 0.075, and quality 45 gives 0.95 - 0.85 × 5 / 10 = 0.525.
		/// </summary>
		static double ComputeOcrReduceFactor(int ocrQualityThreshold, int ocrQuality)
		{
			double ocrReduceFactor;

			if (ocrQuality < ocrQualityThreshold)
			{
				if (ocrQuality < ocrQualityThreshold - 10)
				{
					ocrReduceFactor = 0.05 + 0.05 * ocrQuality / (ocrQualityThreshold - 10);
				}
				else
				{
					ocrReduceFactor = 0.95 - 0.85 * (ocrQualityThreshold - ocrQuality) / 10.0;
				}
			}
			else
			{
				ocrReduceFactor = 0.95 + (1.0 - 0.95) * (ocrQuality - ocrQualityThreshold) / (100.0 - ocrQualityThreshold);
			}

			return ocrReduceFactor;
		}

		/// <summary>
		/// Rebuilds the result list from scratch; it stays empty when there are no non-empty
		/// categories or no active documents.
		/// </summary>
		void ClassifyText(List<FeatureStart> features, List<ClassificationResult> classificationResults)
		{
			classificationResults.Clear();

			Dictionary<int, ClassificationResult> ClassificationResults = new Dictionary<int, ClassificationResult>();
			nMatchedFeatures = 0;
			int nonEmptyCategoryCount = invertedIndex.GetNonEmptyCategoryCount();

			if ((nonEmptyCategoryCount > 0) && (invertedIndex.ActiveDocumentCount > 0))
			{
				foreach (FeatureStart feature in features)
				{
					// Features missing from the index are skipped but still count in
					// features.Count below.
					Feature feat = invertedIndex.MatchFeature(feature.ToString());
					if (feat != null)
					{
						AddConfidenceParts(feature, feat, ClassificationResults, nonEmptyCategoryCount, ref nMatchedFeatures);
					}
				}
			}

			if (nMatchedFeatures > 0)
			{
				// Combines the share of matched features with an average over them: 4 of 16
				// matched gives ln 4 / ln 16 / 4 = 0.125.
				double nMatched = Math.Log(nMatchedFeatures) / Math.Log(features.Count) / nMatchedFeatures;
				foreach (ClassificationResult resArrayList in ClassificationResults.Values)
				{
					resArrayList.Confidence *= (float)nMatched;
				}
			}

			foreach (KeyValuePair<int, ClassificationResult> pair in ClassificationResults)
			{
				ClassificationResult res = new ClassificationResult();
				if (ClassifyMatch)
				{
					res.CategoryName = pair.Value.CategoryName;
				}
				else
				{
					res.CategoryName = pair.Key.ToString(CultureInfo.InvariantCulture);
				}
				res.Confidence = pair.Value.Confidence;
				if (ConfidenceTransformation != null)
				{
					res.Confidence = Benchmark.TransformConfidence(res.Confidence, ConfidenceTransformation);
				}
				// The cutoff is applied after the optional transformation.
				if (res.Confidence >= 0.01)
				{
					classificationResults.Add(res);
				}
			}
			// The final order depends on ClassificationResult's comparison, reversed.
			classificationResults.Sort();
			classificationResults.Reverse();
		}

		/// <summary>
		/// Returns 1 when no category or fewer than two categories exist and 0 when the feature is
		/// in every category. Otherwise it returns 1 - ln k / ln n, so k = 1 gives 1.
		/// </summary>
		static double ComputeUniqueness(long numWithFeature, long numOverall)
		{
			double uniqueness;
			if (numWithFeature < 1)
			{
				uniqueness = 1;
			}
			else if (numOverall < 2)
			{
				uniqueness = 1;
			}
			else if (numWithFeature == numOverall)
			{
				uniqueness = 0;
			}
			else
			{
				uniqueness = 1 - Math.Log(numWithFeature) / Math.Log(numOverall);
				if (uniqueness < 1.0E-10)
				{
					uniqueness = 0;
				}
			}
			return uniqueness;
		}
	}

	/// <summary>
	/// A span of the original content with its text, produced by BackTransform.
	/// </summary>
	struct OriginalFeature
	{
		string aValue;
		int start;
		int length;

		internal string Value
		{
			get { return this.aValue; }
			set { this.aValue = value; }
		}
		internal int Start
		{
			get { return this.start; }
			set { this.start = value; }
		}
		internal int Length
		{
			get { return this.length; }
			set { this.length = value; }
		}
	}

	/// <summary>
	/// Keeps positions in step with transformedContent: entry i holds the original index of
	/// transformed character i. Every length-changing edit must go through ReplaceAt so the two
	/// stay aligned.
	/// </summary>
	class TransformString : ITransformString
	{  // diagnose-Version: enables backtransformation of Positions
		string origContent;
		List<int> positions;
		System.Text.StringBuilder transformedContent;

		public TransformString(string content)
		{
			this.origContent = content;
			transformedContent = new System.Text.StringBuilder(content);

			positions = new List<int>();
			for (int i = 0; i < content.Length; i++)
			{
				positions.Add(i);
			}
		}

		/// <summary>
		/// PREDEFINED edits swap characters one for one, and equal-length literal replacements do
		/// not shift text, so both leave positions valid without extra work.
		/// </summary>
		public void Replace(string oldValue, string newValue)
		{
			if (oldValue.StartsWith("REGEX:"))
			{
				ReplaceRegex(oldValue.Substring("REGEX:".Length), newValue);
				return;
			}

			if (oldValue.StartsWith("PREDEFINED:"))
			{
				TransformStringNoBackTransform.ReplacePredefined(oldValue, this.transformedContent);
				return;
			}

			if (oldValue.Length == newValue.Length)
			{
				transformedContent.Replace(oldValue, newValue);
			}
			else
			{
				Replace_(oldValue, newValue);
			}
		}

		/// <summary>
		/// Re-matches on the current text from i after each edit. A match starting inside text just
		/// written by the previous replacement is skipped by one character. Example: "A--B" with
		/// pattern "-+" and replacement "": the match is at 1 with length 2, ReplaceAt moves i to
		/// -1, adding 2 gives 1, and scanning resumes at "B" in "AB".
		/// </summary>
		void ReplaceRegex(string pattern, string replace)
		{
			System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(pattern);
			int i = 0;
			int processedContentLength = -1;
			while (i <= transformedContent.Length)
			{
				System.Text.RegularExpressions.Match match = re.Match(transformedContent.ToString(), i);

				if (!match.Success)
				{
					break;
				}

				string actResult = match.Result(replace);
				i = match.Index;
				if (i < processedContentLength)
				{   // do not remove more than already once removed
					i++;
				}
				else
				{
					processedContentLength = i + actResult.Length;
					ReplaceAt(ref i, match.Length, actResult);  // replace alleviates following special char expressions like "A^"
					if (match.Length == 0)
					{
						i++;
					}
					i += match.Length;    // continue after match (also possible for match.Length = 0)
				}
			}
		}

		/// <summary>
		/// Overwrites the common prefix in place, then removes or inserts the difference, and ends
		/// with pos moved by the length change. A caller adding the old length thus lands just
		/// after the new text. Removed characters drop their positions. Inserted characters take
		/// the original position of the character that followed, or pos + oldValueLength at the
		/// end. Example: "Ä"→"AE" at 3 overwrites with 'A', inserts 'E' at 4 mapped like the next
		/// character, and leaves pos at 4.
		/// </summary>
		public void ReplaceAt(ref int pos, int oldValueLength, string newValue)
		{
			int minLength = Math.Min(oldValueLength, newValue.Length);

			if (minLength > 0)
			{
				for (int i = 0; i < minLength; i++)
				{
					transformedContent[i + pos] = newValue[i];
				}
			}

			if (oldValueLength > newValue.Length)
			{
				transformedContent.Remove(pos + newValue.Length, oldValueLength - newValue.Length);
				positions.RemoveRange(pos + newValue.Length, oldValueLength - newValue.Length);
			}

			if (oldValueLength < newValue.Length)
			{
				transformedContent.Insert(pos + oldValueLength, newValue.Substring(oldValueLength));
				if (pos + oldValueLength < positions.Count)
				{
					int PositionsValue = positions[pos + oldValueLength];
					for (int i = oldValueLength; i < newValue.Length; i++)
					{
						positions.Insert(pos + oldValueLength, PositionsValue);
					}
				}
				else
				{
					for (int i = oldValueLength; i < newValue.Length; i++)
					{
						positions.Add(pos + oldValueLength);
					}
				}
			}

			pos = pos + (newValue.Length - oldValueLength);
		}

		/// <summary>
		/// Literal scan; after a hit, pos ends just past the inserted text so replacement text is
		/// never rescanned, and an empty oldValue still advances.
		/// </summary>
		private void Replace_(string oldValue, string newValue)
		{
			int pos = 0;
			int len = oldValue.Length;

			while (pos < transformedContent.Length)
			{
				bool isReplaceOK = true;

				for (int i = 0; i < len; i++)
				{
					if (pos + i >= transformedContent.Length)
					{
						isReplaceOK = false;
						break;
					}
					if (oldValue[i] != transformedContent[pos + i])
					{
						isReplaceOK = false;
						break;
					}
				}

				if (isReplaceOK)
				{
					ReplaceAt(ref pos, len, newValue);
					pos = pos + len;
					if (len == 0)
						pos++;
				}
				else
				{
					pos++;
				}
			}
		}

		/// <summary>
		/// Clamps a negative start by shortening the length and clamps the end to the known
		/// positions. The span then runs from the original position of the first character to that
		/// of the last, inclusive. Example: positions [0,1,3,4,6], start 2, length 3 gives Start 3
		/// and Length 6 - 3 + 1 = 4.
		/// </summary>
		public OriginalFeature BackTransform(int start, int length)
		{
			OriginalFeature ExtFeature;
			ExtFeature = new OriginalFeature();
			if (start < 0)
			{
				length += start;
				start = 0;
			}

			ExtFeature.Start = positions[start];
			if (start + length - 1 >= positions.Count)
				length = positions.Count - start;

			ExtFeature.Length = positions[start + length - 1] - ExtFeature.Start + 1;

			if (ExtFeature.Start + ExtFeature.Length > origContent.Length)
			{
				ExtFeature.Length = origContent.Length - 1 - ExtFeature.Start;
			}
			ExtFeature.Value = origContent.Substring(ExtFeature.Start, ExtFeature.Length);
			return ExtFeature;
		}

		public void ToUpper()
		{
			transformedContent = new System.Text.StringBuilder(transformedContent.ToString().ToUpper(CultureInfo.InvariantCulture));
		}

		public override string ToString()
		{
			return transformedContent.ToString();
		}
	}

	/// <summary>
	/// Applies the same rules as TransformString without position tracking, so literal replacements
	/// go straight to StringBuilder.Replace whatever their lengths.
	/// </summary>
	class TransformStringNoBackTransform : ITransformString
	{
		System.Text.StringBuilder transformedContent;

		public TransformStringNoBackTransform(string content)
		{
			transformedContent = new System.Text.StringBuilder(content);
		}

		public void ToUpper()
		{
			transformedContent = new System.Text.StringBuilder(transformedContent.ToString().ToUpper(CultureInfo.InvariantCulture));
		}

		public void Replace(string oldValue, string newValue)
		{
			if (oldValue.StartsWith("REGEX:"))
			{
				ReplaceRegex(oldValue.Substring("REGEX:".Length), newValue);
				return;
			}

			if (oldValue.StartsWith("PREDEFINED:"))
			{
				TransformStringNoBackTransform.ReplacePredefined(oldValue, this.transformedContent);
				return;
			}

			transformedContent.Replace(oldValue, newValue);
		}

		public void ReplaceAt(ref int pos, int oldValueLength, string newValue)
		{
			int minLength = Math.Min(oldValueLength, newValue.Length);

			for (int i = 0; i < minLength; i++)
			{
				transformedContent[pos + i] = newValue[i];
			}

			if (oldValueLength > newValue.Length)
			{
				transformedContent.Remove(pos + minLength, oldValueLength - newValue.Length);
			}

			if (oldValueLength < newValue.Length)
			{
				transformedContent.Insert(pos + minLength, newValue.Substring(minLength));
			}

			pos = pos + (newValue.Length - oldValueLength);
		}

		public OriginalFeature BackTransform(int start, int length)
		{
			throw new NotSupportedException("use BackTransform only with diagnose enabled.");
		}

		public override string ToString()
		{
			return transformedContent.ToString();
		}

		/// <summary>
		/// Only names starting with "PREDEFINED:THAI" do anything; any other predefined name is
		/// ignored.
		/// </summary>
		public static void ReplacePredefined(string pattern, System.Text.StringBuilder transformedContent)
		{
			if (pattern.StartsWith("PREDEFINED:THAI"))
			{
				ReplaceThai(transformedContent);
				return;
			}
		}

		/// <summary>
		/// Edits only one character for another, so the length never changes and TransformString
		/// can use it without touching positions. A few characters in the range above 3584 and
		/// below 3664 are mapped onto shared characters, and the range from 3665 to 3675 is folded
		/// to '๐'.
		/// </summary>
		public static void ReplaceThai(System.Text.StringBuilder transformedContent)
		{
			for (int i = 0; i < transformedContent.Length; i++)
			{
				char ch = transformedContent[i];
				if (ch > 3584 && ch < 3664)
				{  // Thai characters
					switch (ch)
					{
						case 'ึ':
							transformedContent[i] = 'ี';
							break;
						case 'ื':
							transformedContent[i] = 'ี';
							break;
						case '้':
							transformedContent[i] = 'ั';
							break;
						case 'ค':
						case 'ต':
							transformedContent[i] = 'ด';
							break;
						case 'ว':
							transformedContent[i] = 'า';
							break;
					}
				}
				else
				{
					if (ch > 3664 && ch < 3665 + 11)
					{
						transformedContent[i] = '๐';
					}
				}
			}
		}

		/// <summary>
		/// Same scan as TransformString.ReplaceRegex, relying on this class's ReplaceAt.
		/// </summary>
		void ReplaceRegex(string pattern, string replace)
		{
			System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(pattern);
			int i = 0;
			int processedContentLength = -1;
			while (i <= this.transformedContent.Length)
			{
				System.Text.RegularExpressions.Match match = re.Match(this.transformedContent.ToString(), i);

				if (!match.Success)
				{
					break;
				}

				string actResult = match.Result(replace);
				i = match.Index;
				if (i < processedContentLength)
				{  // do not remove more than already once removed
					i++;
				}
				else
				{
					processedContentLength = i + actResult.Length;
					ReplaceAt(ref i, match.Length, actResult);  // replace alleviates following special char expressions like "A^"
					if (match.Length == 0)
					{
						i++;
					}
					i += match.Length;    // continue after match (also possible for match.Length = 0)
				}
			}
		}
	}

}
