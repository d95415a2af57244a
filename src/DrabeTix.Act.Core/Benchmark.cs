/*
 * Turns classified documents with known true categories into evaluation statistics.
 * GetCategoryConfusions counts each reference/result category pair. GetRejectSubstitutionThreshold
 * sorts results by prime confidence and, for a fixed ladder of reject fractions, reports three
 * values: the reject rate, the rate of wrong results still accepted, and the confidence threshold
 * between them. LinearizeThresholdArray smooths such thresholds into a rising array, which
 * TransformConfidence uses to rescale a raw confidence to 0..1.
 */
namespace DrabeTix.Act.Core {
	using System;
	using System.Collections.Generic;

	using System.Collections.ObjectModel;
	
	/// <summary>
	/// The benchmark class is used en Training to construct 
	/// statistic properties for later decision making.
	/// </summary>
	public sealed class Benchmark {
		
		private Benchmark(){}
		
		// Benchmark utilities related to the correlation
		// of real results and expected results (ground thruth)
		public static ReadOnlyCollection<CategoryConfusion> GetCategoryConfusions(
			List<DocumentResult> documentResults
		) {
			if(documentResults == null){
				throw new ArgumentNullException("documentResults");
			}

			// retList stays sorted by reference category, then result category, while it is built,
			// so BinarySearch finds either an existing pair or its insertion point.
			var retList = new List<CategoryConfusion>();
			foreach(DocumentResult dr in documentResults){
				CategoryConfusion cc = new CategoryConfusion();

				// Result category can be null for no results
				cc.ResultCategory = "<nothing>";
				if( dr.HasResults ) {
					cc.ResultCategory = dr.PrimeResult.CategoryName;
				}
				
				// Reference category always exists
				cc.ReferenceCategory = dr.CategoryName;
			
				// Look for an existing confusion
				int i = retList.BinarySearch( cc );

				// On a hit the stored object is counted instead of the new one, so each pair
				// appears once; on a miss, ~i is the insertion point that keeps the order.
				if( i >= 0 ) {
					cc = (CategoryConfusion)retList[i];
				}
				else {
					i = ~i;
					retList.Insert( i, cc );
				}
				cc.Count++;
			}

			// sort by confusion count
			retList.Sort(new CategoryConfusionCountComparer());

			// The list now holds misclassified pairs first, by descending count, and correct pairs
			// last; e.g. A to B 5, A to C 3, A to A 10 come in that order.
			return new ReadOnlyCollection<CategoryConfusion>(retList);
		}

		/// <summary>
		/// thresholdArray is required, since its length sets the anchor count, and it must not
		/// exceed the 21 gain entries. The other two arrays may be null or must have at least that
		/// length. The caller's list is sorted in place.
		/// </summary>
		public static void GetRejectSubstitutionThreshold(
			List<DocumentResult> documentResults,
			float[] rejectArray,
			float[] substitutionArray,
			float[] thresholdArray
		) {
		/*	Computes for a list of documentResults an array of rejectRates and substitutionRates
			as well as best thresholds for anchor points on reject:
			
			[0]		0.0%
			[1]		1.0%
			[2]		2.0%
			[3]		3.9%	*
			[4]		6.1%	*
			[5]		8.7%	*
			...
			[20]	100%
		*/
			int interpolateToIndex = thresholdArray.Length - 1; // The last anchor index is given by the size of the threshold array.

			if(documentResults == null){
				throw new ArgumentNullException("documentResults");
			}

			// Each entry is the fraction of documents rejected at that anchor; e.g. 1000 documents
			// at anchor 1 reject (int)(1000 × 0.009624866) = 9.
			float[] gainMatrix =  new float[]{ // corresponds to anchor points in reject and substitution
				0f, // ==     0.0%,     0.0%
				0.009624866f, // == 0.0000086,     0.9%,     1.0%
				0.020382036f, // == 0.0000049,     2.0%,     2.0%
				0.03244253f, // == 0.0000028,     3.9%,     3.0%
				0.046008956f, // == 0.0000029,     6.2%,     4.0%
				0.06132241f, // == 0.0000032,     8.8%,     5.0%
				0.07867104f, // == 0.0000035,    11.8%,     6.0%
				0.098400846f, // == 0.0000037,    15.2%,     7.0%
				0.120929316f, // == 0.0000038,    19.0%,     8.0%
				0.14676271f, // == 0.0000039,    23.4%,     9.0%
				0.17651819f, // == 0.0000041,    28.6%,    10.0%
				0.21095213f, // == 0.0000045,    34.6%,    11.0%
				0.25099695f, // == 0.0000053,    41.5%,    12.0%
				0.29780865f, // == 0.0000068,    49.6%,    13.0%
				0.35282943f, // == 0.0000094,    59.2%,    14.0%
				0.41787013f, // == 0.0000138,    70.4%,    15.0%
				0.49521947f, // == 0.0000208,    83.0%,    16.0%
				0.5877906f, // == 0.0000320,    96.9%,    17.0%
				0.69931835f, // == 0.0000337,   113.4%,    18.0%
				0.83462745f, // == 0.0000339,   134.2%,    19.0%
				1f // anchor 19               19=    20.0%   infinity
			};

			// Sorts ascending by prime confidence, with result-less documents counting as 0, so
			// the first reject entries are always the least confident ones.
			documentResults.Sort();

			int m = 0;
			foreach(DocumentResult dr in documentResults){
				if(dr.Correct == true){
					m++;
				}
			}

			for(int i = 0; i <= interpolateToIndex; ++i ) {

				int reject = (int)((float)documentResults.Count * gainMatrix[i]);
				
				// Substitutions are non-correct documents that survive rejection; a null Correct
				// counts as not correct, as it does for m.
				int substitution = documentResults.Count - m;
				for(int j = 0; j < reject; ++j){
					if(documentResults[j].Correct != true){
						substitution--;
					}
				}

				// All resultCounts < 0 are rejects, even if the results could be correct
				// Rejects can't be substituted
				float threshold = 1f;  // infinity
				// The threshold is the confidence of the first accepted document: 0 if that
				// document has no result, 1 if all documents are rejected. An empty list yields
				// NaN rates.
				if( reject < documentResults.Count ) {
					if(documentResults[reject].HasResults){
						threshold = documentResults[reject].PrimeResult.Confidence;
					} else {
						threshold = 0;
					}
				} else {
					// threshold remains infinite
				}

				if(rejectArray != null){
					rejectArray[i] = (float)reject / (float)documentResults.Count;
				}
				if(substitutionArray != null){
					substitutionArray[i] = (float)substitution / (float)documentResults.Count;
				}
				if(thresholdArray != null){
					thresholdArray[i] = threshold;
				}
			}
		}

		/// <summary>
		/// Replaces each run of entries that are not above their left anchor with a straight line
		/// up to the next larger entry; e.g. [0, 0.5, 0.5, 0.8] becomes [0, 0.5, 0.65, 0.8] before
		/// the division by 1.02.
		/// </summary>
		public static void LinearizeThresholdArray(
			float[] thresholds
		) {
			int r = thresholds.Length - 1;
			
			for( int i = 0; i < r; i++ ) {
				// locate left anchor
				int j = i + 1;
				j = i + 1;
				for( ; j <= r; j++ ) {
					if( thresholds[i] < thresholds[j] ) {
						break;
					}
				}
				if( j > (i + 1) ) {
					// we found a segment
					if( j > r ) {
						// No larger entry follows, so the run ends at the last value, which is
						// lifted 2 percent to keep it rising; the division at the end brings it
						// back, e.g. [0.2, 1, 1] ends as roughly [0.196, 0.98, 1.0].
						j = r;
						// it is possible that the last threshold is about 1.00
						// in this case there would be no resolution for correct/wrong
						// decission heuristics
						// We solve this problem by ajusting the input data
						// by 2 percent, so a threshold of 1.00 will map onto 1.02,
						// and a new threshold of 1.00 will be calculated
						thresholds[j] *= 1.02f;
						// we do not HAVE to, but it may be a good idea to ajust the 
						// last test confidence damper accordingly...
					}
					for( int k = i + 1; k < j; k++ ) {
						thresholds[k] = 
							((float)(k-i))/((float)(j-i)) * 
							(thresholds[j] - thresholds[i]) + thresholds[i];
					}
				}
			}
			// now devide by static damper 102%
			for( int i = 0; i <= r; i++ ) {
				thresholds[i] /= 1.02f;
			}
		}

		/// <summary>
		/// Maps confidence piecewise linearly so that thresholds[k] becomes k / r, and needs at
		/// least two thresholds. E.g. with [0, 0.2, 0.5, 1.0] and 0.35, the search stops at i = 2
		/// and gives (1 + 0.15 / 0.3) / 3 = 0.5.
		/// </summary>
		public static float TransformConfidence(
			float confidence,
			float[] thresholds 
		) {
			if(thresholds == null){
				throw new System.ArgumentNullException("thresholds");
			}
		
			int r = thresholds.Length - 1;

			int i = 1;
			// perform sequential search to locate 
			// lowes index of thresholds element > t1
			for( i = 1; i < r; i++ ) {
				if( confidence < thresholds[i] ) {
					break;
				}
			}
			if( confidence < thresholds[i] ) {
				if( confidence >= thresholds[i-1] ) {
					// linear interpolation between thresholds
					confidence = 
						i-1 + (confidence - thresholds[i - 1])/(thresholds[i] - thresholds[i - 1]);
					// this must lie in (0..1)
					confidence = confidence / r;
				} else {
					// Only reached with i = 1, when confidence is below thresholds[0], giving 0.
					confidence = 
						((float)(i-1))/((float)r);
				}
			} else {
				confidence = 1;	// must be 1 here
			}

			return confidence;
		}
   }	
}
