/*
 * Sorts results ascending by a signed confidence: the prime confidence, made negative when Correct
 * is false, or 0 when there are no results. E.g. wrong 0.9, wrong 0.2, no result and correct 0.3
 * map to −0.9, −0.2, 0 and 0.3 and sort in that order; a null Correct counts as positive.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DrabeTix.Act.Core {
	public class DocumentResultCorrectConfidenceComparer : IComparer<DocumentResult> {
		#region IComparer Members

		public int Compare(DocumentResult x, DocumentResult y) {
			
			if( x == null ) {
				throw new ArgumentException("x is not a DocumentResult");
			}
			if( y == null ) {
				throw new ArgumentException("y is not a DocumentResult");
			}

			DocumentResult dx = (DocumentResult)x;
			DocumentResult dy = (DocumentResult)y;
			
			float confidenceY = 0;
			float confidenceX = 0;
			
			if(y.ResultCount > 0){
				confidenceY = y.PrimeResult.Confidence;

				if(y.Correct == false){
					confidenceY = -confidenceY;
				}
			}

			if(x.ResultCount > 0){
				confidenceX = x.PrimeResult.Confidence;

				if(x.Correct == false){
					confidenceX = -confidenceX;
				}
			}

			return confidenceX.CompareTo(confidenceY);	// ascending
		}

		#endregion

	}
}
