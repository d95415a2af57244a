using System;
using System.Collections.Generic;
using System.Linq;

namespace DrabeTix.Algorithms.MathBase
{
	/// <summary>
	/// Peaks of one analysis run. Index 0 and 1 are treated as the two leading peaks.
	/// </summary>
	public class AccumulationMaxima :  List<AccumulationMaximum>
	{
		public AccumulationMaxima() 
		{
		}

		#region Methods

		/// <summary>
		/// This function resorts those maxima that have the same size - in this case, according to
		/// their number of collected elements - because else we would preferentially find 
		/// those elements, which are sorted into the y0 or yn class. 
		/// </summary>
		public void ReSort ()
		{
			if(Count>1)
			{
				// A single pass of neighbour swaps. Each call moves an element back by at most one
				// position, so runs of three or more equal Val are not fully ordered.
				for (int i = 1; i < Count; i++)
				{
					if(this[i].Val==this[i-1].Val && this[i].Count>this[i-1].Count)
					{
						AccumulationMaximum tempMax = this[i];
						this[i]=this[i-1];
						this[i-1]=tempMax;
					}
				}
			}
		}

		/// <summary>
		/// This function normalizes the variances stored in the accumulation maxima to 1
		/// in order to make them comparable with other statistical data that have been normed to 1.
		/// </summary>
		/// <param name="normFactor"> the y interval inside which the maxima have been found </param>
		public void NormVariances (double normFactor)
		{
			foreach(AccumulationMaximum maximum in this)
			{
				maximum.Var/=normFactor;
			}
		}

		/// <summary>
		/// The flags ...steep... and ...flat... indicate whether a maximum is connected with a strong -
		/// more than twice the height of the class - or minimum or maximum at a neighbouring position - this is
		/// important fo the analysis of more than one maximum in the accumulation vector. 
		/// </summary>
		/// <param name="coordColls"> collections of x coordinates that have been created in DetermineAccumulationClasses </param>
		public void Validate (CoordCollections coordColls)
		{
			// Each Pos must lie in 0..maxPos-1. End classes count as steep on their outer side,
			// which also keeps prev and next in range.
			int maxPos = coordColls.Count;
			
			foreach(AccumulationMaximum maximum in this)
			{
				int ndx = maximum.Pos;
				int prev = ndx - 1;
				int next = ndx + 1;
				// Steep means at least twice the neighbour's count (Val 6 against 3), and flat
				// means exactly equal. This method only sets flags and never clears them.
				if(ndx==0 || maximum.Val >= 2 * coordColls[prev].Count) 
					maximum.IsSteepLeft=true;
				else  if(maximum.Val == coordColls[prev].Count) maximum.IsFlatLeft=true;
				if(ndx == maxPos-1 || maximum.Val >= 2 * coordColls[next].Count) 
					maximum.IsSteepRight=true;
				else  if(maximum.Val == coordColls[next].Count) maximum.IsFlatRight=true;
			}
		}
	
		/// <summary>
		/// This function checks for a too small variety in the elements of the accumulation vector...
		/// E.g. if there is only one maximum or another one exists, but has too less classes with at least this number
		/// we say, that we have color information that appears just once or appears only in a small area of the image
		/// or has a too small distribution over color space - we do not divide such an accumulation vector into several
		/// classes.  
		/// </summary>
		/// <returns>true if the variety is too small</returns>
		public bool BadDistribution (int numCoord)
		{
			// With three or more peaks, the result is bad when the first is at most twice the
			// third. With one or two peaks, it is bad when their gathered points cover under 60%
			// or 70% of numCoord, for example one peak holding 55 of 100 points.
			return ((Count > 2 && this[0].Val <= 2 * this[2].Val) || (Count == 1 && this[0].Count < numCoord * 0.6)
					|| (Count == 2 && (this[0].Count + this[1].Count) < numCoord * 0.7));
		}


		/// <summary>
		/// This functions checks whether there are two maxima which are separated by a minimum. This is no support
		/// for dividing the accumulation vector !?!?......
		/// </summary>
		/// <returns>true if the first two elements of this vector are separated by a minimum</returns>
		public bool TwoSeparatedMaxima ()
		{
			if(Count<2) return false;

			AccumulationMaximum mL,mR;
			mL = this[0];
			mR = this[1];
			// Cases one and two need steep flanks facing each other. Case three needs a dominant
			// first peak within the combined spread. Case four needs peaks two classes apart with
			// similar height and close averages.
			double ydiff = Math.Abs(mL.Yav - mR.Yav);
			
			return 			
				((mL.Pos > mR.Pos && mL.IsSteepLeft && mR.IsSteepRight)||
				 (mL.Pos<=mR.Pos && mL.IsSteepRight && mR.IsSteepLeft) ||
				 (mL.Count > 3*mR.Count && (ydiff < mL.Var + mR.Var || (mR.Count == 1 && ydiff < 1.5*mL.Var))) ||
				 Math.Abs(mL.Pos - mR.Pos) == 2 && mL.Val < 2 * mR.Val && ydiff < mL.Var + mR.Var);
		}

		#endregion Methods
	}
}
