using System;
using System.Collections.Generic;
using System.Linq;

namespace DrabeTix.Algorithms.MathBase
{
	/// <summary>
	/// One histogram peak: the class it sits in, that class's count, and the points gathered around
	/// it with their y average and variance. Instances compare by the number of gathered points.
	/// </summary>
	public class AccumulationMaximum : IComparable<AccumulationMaximum>
	{
		private int pos; //the history bin number of this accumulation peak
		private int val; //the number of elements in the accumulation vector
		private double yav; //average value and variance of the y coordinates in this class
		private double var;
		private List<int> xvec,yvec; //the vectors containing the x and y coordinates respective the centers 
		private bool isSteepLeft,isFlatLeft; //the next to the left bin is empty, or 1
		private bool isSteepRight, isFlatRight; //the next to the right bin is empty, or 1
		
		public AccumulationMaximum ()
		{
			isSteepLeft = isSteepRight = isFlatLeft = isFlatRight = false;
			pos = 0;
			val = 0;
			yav = 0.0;
			var = 0.0;
			xvec = new List<int>();
			yvec = new List<int>();	
		}

		#region Properties
		public int Count
		{
			get {return xvec.Count;}
		}

		public int Pos
		{
			get { return pos; }
			set { pos = value; }
		}
        public int Val
		{
			get { return val; }
			set { val = value; }
		}

		public double Yav
		{
			get { return yav; }
			set { yav = value; }
		}

		public double Var
		{
			get { return var; }
			set { var = value; }
		}
	
		public List<int> Xvec
		{
			get { return xvec; }
			set { xvec = value; }
		}
	
		public List<int> Yvec
		{
			get { return yvec; }
			set { yvec = value; }
		}

		public bool IsSteepLeft
		{
			get { return isSteepLeft; }
			set { isSteepLeft = value; }
		}


		public bool IsSteepRight
		{
			get { return isSteepRight; }
			set { isSteepRight = value; }
		}


		public bool IsFlatLeft
		{
			get { return isFlatLeft; }
			set { isFlatLeft = value; }
		}


		public bool IsFlatRight
		{
			get { return isFlatRight; }
			set { isFlatRight = value; }
        }
        #endregion

		#region Methods

		/// <summary>
		/// clears all the elements
		/// </summary>
		public void Clear ()
		{
			xvec.Clear();
			yvec.Clear();
			isSteepLeft = isSteepRight = isFlatLeft = isFlatRight = false;
		}

		/// <summary>
		/// clone whole class
		/// </summary>
		public AccumulationMaximum Clone ()
		{
			// MemberwiseClone would share the lists, so they are copied to keep the clone
			// independent.
			AccumulationMaximum ret = (AccumulationMaximum)MemberwiseClone();
			ret.xvec = new List<int>(xvec);
			ret.yvec = new List<int>(yvec);
			return ret;
		}

	
		/// <summary>
		/// This functions merges a new accumulation maximum with an existent one. This makes sense if the class
		/// accumulation analysis shows multiple maxima over different locations on the x axis for a single
		/// apparent object.  This can be caused by aberrations etc.
		/// </summary>
		public void Merge(AccumulationMaximum other)
		{
			bool yCoordAlreadyExists=false;
			for (int i = 0; i < other.Count; i++)
			{
				yCoordAlreadyExists=false;
				for (int j = 0; j < Count; j++)
				{
					// Points are treated as duplicates by x alone. A point from other whose x is
					// already present is skipped even if its y differs.
					if(xvec[j]==other.xvec[i])
					{
						yCoordAlreadyExists=true;
						break;
					}
				}
				if(!yCoordAlreadyExists)
				{
					xvec.Add(other.xvec[i]);
					yvec.Add(other.yvec[i]);
				}
			}
		
			yav = yvec.Average();
			// Uses integer division, so classes 3 and 6 give 4.
			pos = (pos+other.pos)/2;
            val = Math.Max(val, other.val);
			// Yav and Var are recomputed from the merged points, while pos and val come only from
			// the two peaks.
			var = MathFunctions.Variance<int>(yvec, yav);
		}

		/// <summary>
		/// Calculates the confidence value of the hypothesis that the other maximum is
		/// separate from this maximum. The confidence value is computed as
		/// conf = (numElements_other /numElements_this ) * (P(other)/P(this)) 
		/// where the probability P for a certain maximum is calculated by
		/// P = 1/(sigma*sqrt(2*PI)) * exp( -0.5 * ((y_other-y_this)/sigma)^2) 
		/// </summary>
		public double ComputeSeparationConfidence (AccumulationMaximum other)
		{
			double twoPi = Math.Sqrt(2.0 * Math.PI);
			double yDiff = other.yav - yav;
			// Divides by var twice, so var must not be zero. DetermineAverages keeps it at 0.01 or
			// more.
			double argument = -0.5 * yDiff * yDiff / var / var;

			//to prevent an underflow, we limit the argument 
			if(argument<-90.0) argument = -90;

			double probOfOther = Math.Exp(argument) / (twoPi * var);
			double probOfThis = 1.0 / (twoPi * var);

			// The normalising factors cancel, so conf equals exp(argument) times this peak's
			// count.
			double conf = probOfOther/probOfThis*val;
			
			//to prevent a division by zero, we prefilter it
			if(Math.Abs(conf)<10E-6) return 1.0;
			
			// Compares the other peak's count with that value. For equal counts and yDiff equal to
			// var, exp(-0.5) is about 0.61, so the ratio is about 1.65.
			return MathFunctions.FuzzyThresh(other.val/conf,FuzzyType.Large,0.5,1.5);
		
		}

		#region Interface Implementations

		public int CompareTo(AccumulationMaximum other)
		{
			// Orders ascending by gathered points, so after Sort the peak with the most points is
			// last.
			return Count.CompareTo(other.Count);
		}

		public static int CompareY(AccumulationMaximum a, AccumulationMaximum b)
		{
			return a.yav.CompareTo(b.yav);
		}

		#endregion

		#endregion

	}
}
