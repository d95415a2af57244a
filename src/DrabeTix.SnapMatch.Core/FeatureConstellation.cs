using System;
using System.Collections.Generic;


namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// A helper class to store all combinations of FeatureMatches in order to determine more
	/// start positions to them. This feature combinations will then be stored in a
	/// CellCombination class.
	/// </summary>
	public class FeatureConstellation
	{
		// constructors -----------------------------------------------------------

		/// <summary>
		/// Constructs a new FeatureConstellation referencing to a copy of the 
		/// featureMatches of another featureConstellation. The featurematch must
		/// be added to the <b>copied</b> FeatureConstellation.
		/// </summary>
		public FeatureConstellation(FeatureConstellation featureConstellation, FeatureMatch featureMatch)
		{
			if (featureConstellation != null)
			{
				// The source list is copied so constellations sharing a prefix never alter each
				// other.
				FeatureMatch[] features = new FeatureMatch[featureConstellation.featureMatches.Count + 1];
				featureConstellation.featureMatches.CopyTo(features);
				features[featureConstellation.featureMatches.Count] = featureMatch;
				featureMatches = new List<FeatureMatch>(features);
			}
			else
				featureMatches = new List<FeatureMatch>(new FeatureMatch[] { featureMatch });
		}


		// public properties ------------------------------------------------------

		/// <summary>
		/// List of FeatureMatches that are part of this FeatureConstellation.
		/// </summary>
		public List<FeatureMatch> FeatureMatches
		{
			get { return featureMatches; }
		}

		/// <summary>
		/// Returns a Hashcode that is computed using the features in the member featureMatches.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// The hash depends only on the ordered feature values; Equals is not overridden, so
			// hashed collections still compare by reference.
			string concatenatedFeatures = "";
			foreach (FeatureMatch featureMatch in featureMatches)
				concatenatedFeatures += featureMatch.FeatureValue + " ";
			return concatenatedFeatures.GetHashCode();
		}
		/// <summary>
		/// Compares all start positions of all featurematches with the average position. 
		/// The closer the positions lie to the average position the closer the factor lies
		/// to 1.
		/// This method is here because of performance reasons.
		/// </summary>
		/// <returns></returns>
		public double GetClosePositionfactor()
		{
			if (!computed)
			{
				// A single match gets a fixed factor of 0.95.
				if (featureMatches.Count == 1)
				{
					closePositionFactor = 0.95d;
				}
				else
				{
					double avg = 0;
					int count = 0;
					foreach (FeatureMatch featureMatch in featureMatches)
					{
						foreach (FeatureStart featureStart in featureMatch.FeatureStarts)
						{
							avg += featureStart.Start;
							count++;
						}
					}
					// Divides by zero when no match has a feature start, giving NaN.
					avg /= count;

					double sqrSum = 0;
					foreach (FeatureMatch featureMatch in featureMatches)
					{
						// For each match the start nearest the average counts, so spread matches
						// weigh only their best start.
						double min = 1000000d;
						foreach (FeatureStart featureStart in featureMatch.FeatureStarts)
						{
							if (min > Math.Abs(featureStart.Start - avg))
								min = Math.Abs(featureStart.Start - avg);
						}
						sqrSum += min;
					}
					sqrSum /= featureMatches.Count;

					// The mean absolute deviation is mapped into (0,1], e.g. a mean of 10000 gives
					// exp(-0.1) ≈ 0.905.
					closePositionFactor = Math.Exp(-sqrSum / 100000);
				}

				computed = true;
			}

			return closePositionFactor;
		}


		// public methods ---------------------------------------------------------

		/// <summary>
		/// To display information about the feature constellation for debugging purposes.
		/// </summary>
		public override string ToString()
		{
			return String.Format("{0} matches, {1}", featureMatches.Count,
				computed ? closePositionFactor.ToString() : "not computed");
		}

		// private storage --------------------------------------------------------

		private List<FeatureMatch> featureMatches = new List<FeatureMatch>();

		bool computed;
		double closePositionFactor;
	}
}
