/*
 * Holds the diagnostic results for one document as a settable property bag: the reference record's
 * name and category, the category that was found, a list of relevant features and three counts.
 * The class itself does no computation.
 */
using System.Collections.Generic;

namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// Information about a diagnosed document.
	/// </summary>
	public class DiagnoseInformation
	{
		private string referenceRecordName;
		private int referenceCategory;
		private int foundCategory;
		/// <summary>
		/// The list is created once here and has no setter, so callers fill or clear this same
		/// instance through the getter.
		/// </summary>
		private List<RelevantFeature> relevantFeatures = new List<RelevantFeature>();
		private int featuresCount;
		private int matchedFeaturesCount;
		private int resultsCount;

		public DiagnoseInformation()
		{
		}

		public string ReferenceRecordName
		{
			get { return referenceRecordName; }
			set { referenceRecordName = value; }
		}

		public int ReferenceCategory
		{
			get { return referenceCategory; }
			set { referenceCategory = value; }
		}

		public int FoundCategory
		{
			get { return foundCategory; }
			set { foundCategory = value; }
		}

		public List<RelevantFeature> RelevantFeatures
		{
			get { return relevantFeatures; }
		}

		public int FeaturesCount
		{
			get { return featuresCount; }
			set { featuresCount = value; }
		}

		public int MatchedFeaturesCount
		{
			get { return matchedFeaturesCount; }
			set { matchedFeaturesCount = value; }
		}

		public int ResultsCount
		{
			get { return resultsCount; }
			set { resultsCount = value; }
		}
	}
}
