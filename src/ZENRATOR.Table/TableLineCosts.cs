using System;

namespace ZENRATOR.Table
{
	/// <summary>
	/// Represents the costs of a table line.
	/// </summary>
	public class TableLineCosts : ITableLineCosts
	{
		private IFeature[] features;

		#region Constructors

		/// <summary>
		/// Constructor which creates a default instance of this class. The collection of features are passed as parameters
		/// </summary>
		public TableLineCosts(IFeature[] features)
		{
			this.features = features;
			FeatureCosts = new double[features.Length];
            // Redundant with the zero-initialised array, but harmless.
            for (int i = 0; i < FeatureCosts.Length; i++)
			{
				FeatureCosts[i] = 0.0;
			}
		}

		//*********************************************************************

		/// <summary>
		/// Constructor which creates an instance of this class.
		/// </summary>
		/// <param name="featureCosts"></param>
		/// <param name="features">The collection of features used for estimating the costs</param>
		public TableLineCosts(double[] featureCosts, IFeature[] features)
		{
			// The array is kept by reference, so Add and Divide also change the caller's array.
			FeatureCosts = featureCosts;
			this.features = features;
			ComputeCostsTotal();
		}

		#endregion

		//*********************************************************************

		#region Public Properties

        /// <summary>
        /// Specifies the array of costs to the features
        /// </summary>
        public double[] FeatureCosts { get; private set; }

		//*********************************************************************

		/// <summary>
		/// Specifies the total costs of a table line.
		/// </summary>
		public double CostsTotal { get; private set; }

		//*********************************************************************

		/// <summary>
		/// Specifies, wheter the table line will appear or will not appear in the model antimodel.
		/// </summary>
		public double ProbabilityAgainstAntimodel { get; set; }

		//*********************************************************************

		#endregion

		//*********************************************************************

		#region Public Methods

		/// <summary>
		/// Adds the feature costs components of a table line to this ones.
		/// </summary>
		/// <param name="add">Specifies the costs whose costs components will be added to this ones.</param>
		public void Add(TableLineCosts add)
		{
            for (int i = 0; i < this.FeatureCosts.Length; i++)
			{
				// The added instance must have at least as many components as this one.
				this.FeatureCosts[i] += add.FeatureCosts[i];
			}
		}

		//*********************************************************************

		/// <summary>
		/// Compares the costs of this one with the costs of a specified
		/// other costs.
		/// </summary>
		/// <param name="comp">Specifies the costs to compare with.</param>
		/// <returns>A value less than, equal to, or greater than zero, when this one
		/// has lower, the same, or higher costs as comp.</returns>
		public int CompareTo(ITableLineCosts comp)
		{
			TableLineCosts comp2 = (TableLineCosts)comp;
			int cmp = this.CostsTotal.CompareTo(comp2.CostsTotal);
            for (int i = 0; cmp == 0 && i < this.FeatureCosts.Length; i++)
			{
				// Equal totals are ordered by the first differing component.
				cmp = this.FeatureCosts[i].CompareTo(comp2.FeatureCosts[i]);
			}
			return cmp;
		}

		//*********************************************************************
		/// <summary>
		/// Compares the costs of this one with the costs of a specified
		/// other costs. If the costs are more than a certain factor off, either 1 or
		/// -1 is returned. Otherwise 0.
		/// </summary>
		/// <param name="comp">Specifies the costs to compare with.</param>
		/// <returns>-1 when this is lower than comp*factor, 0 when equal, 1 when greater than comp/factor</returns>
		public int CompareSecureTo(ITableLineCosts comp, TableParams parameters)
		{
			TableLineCosts comp2 = (TableLineCosts)comp;
			// Arguments are swapped: a higher ProbabilityAgainstAntimodel ranks first, and only on
			// a tie are totals compared.
			int cmp = comp2.ProbabilityAgainstAntimodel.CompareTo(ProbabilityAgainstAntimodel);
			if (cmp == 0)
			{
				// With factor 1.5 and this at 10, the result is -1 when comp is above 15, 1 when
				// comp is below 6.67, and 0 otherwise.
				if (CostsTotal * parameters.TableLineCompareSecureFactor < comp2.CostsTotal)
					cmp = -1;
				else if (CostsTotal > comp2.CostsTotal * parameters.TableLineCompareSecureFactor)
					cmp = 1;
				else
					cmp = 0;
			}
			return cmp;
		}
		//*********************************************************************

		/// <summary>
		/// Computes the costs of the costs average.
		/// </summary>
		public void ComputeCostsTotal()
		{
			CostsTotal = 0.0;
			double sum = 0.0;

			for (int i=0; i< FeatureCosts.Length; i++)
			{
				// Weighted mean of square roots; for example, components 4 and 9 with weights 1
				// and 3 give (2*1 + 3*3)/4 = 2.75. With no features or zero total weight it
				// divides by zero.
				CostsTotal += Math.Sqrt(FeatureCosts[i]) * features[i].GetWeight();
				sum += features[i].GetWeight();
			}

			CostsTotal /= sum;
		}

		//*********************************************************************

		/// <summary>
		/// Divides the costs components of the costs to a given
		/// divisor.
		/// </summary>
		/// <param name="divisor">Specifies the divisor.</param>
		public void Divide(double divisor)
		{
			for (int i = 0; i < this.FeatureCosts.Length; i++)
			{
				this.FeatureCosts[i] /= divisor;
			}
		}

		//*********************************************************************

		public double GetComponent(FeatureName name)
		{
			for (int i=0; i< this.features.Length; i++)
			{
				if (this.features[i].GetName() == name)
				{
					return this.FeatureCosts[i];
				}
			}

			// This overload puts the message text in the parameter name argument, and the name in
			// the message argument.
			throw new ArgumentOutOfRangeException("Feature {0} not found", name.ToString());
		}


		/// <summary>
		/// Decides whether the costs are too high.
		/// </summary>
		/// <param name="numTrainedRows">Specifies the number of training rows used to compute the average costs.</param>
		/// <remarks>
		/// In the non trained case, we sum costs for every column, so the maxCosts have to be adjusted.
		/// </remarks>
		/// <returns>True, if the costs are considered as too high, false otherwise.</returns>
		public bool TooHigh(TableParams parameters, double numTrainedRows)
		{
			// The limit grows with the square root of the row count; for example, a limit of 2
			// with 4 rows gives 4.
			double adjustedMaxCosts = parameters.LineMaxCosts * Math.Sqrt(numTrainedRows);
			return this.CostsTotal > adjustedMaxCosts;
		}
		//*********************************************************************

		#endregion
	}

	//*************************************************************************

	public class TableLineCostsGlobal : ITableLineCosts
	{
		#region Constructors

		public TableLineCostsGlobal(int depthSum, int badCells)
		{
			this.BadCells = badCells;
			this.DepthSum = depthSum;
		}

		#endregion

		//*********************************************************************

		#region Public Properties

		public int BadCells { get; private set; }
		public int DepthSum { get; private set; }

		#endregion

		//*********************************************************************

		#region Public Methods

		public int CompareTo(ITableLineCosts comp)
		{
			TableLineCostsGlobal comp2 = (TableLineCostsGlobal)comp;
			// Fewer bad cells always wins; DepthSum only breaks ties.
			int cmp = this.BadCells.CompareTo(comp2.BadCells);
			if (cmp == 0)
			{
				cmp = this.DepthSum.CompareTo(comp2.DepthSum);
			}
			return cmp;
		}

		//*********************************************************************

		/// <summary>
		/// Compares the costs of this one with the costs of a specified
		/// other costs. If the costs are more than a certain factor off, either 1 or
		/// -1 is returned. Otherwise 0.
		/// </summary>
		/// <param name="comp">Specifies the costs to compare with.</param>
		/// <returns>-1 when this is lower than comp*factor, 0 when equal, 1 when greater than comp/factor</returns>
		public int CompareSecureTo(ITableLineCosts comp, TableParams parameters)
		{
			// Ignores the parameters; no tolerance factor applies to this cost type.
			return CompareTo(comp);
		}
        
		//*********************************************************************

		public override string ToString()
		{
			return this.DepthSum.ToString();
		}
		
		#endregion
	}

	//*************************************************************************

	public class TableLineCostsTopDown : ITableLineCosts
	{
		#region Constructors

		public TableLineCostsTopDown(int depthSum)
		{
			this.DepthSum = depthSum;
		}

		#endregion

		//*********************************************************************

		#region Public Properties

		public int DepthSum { get; private set; }

		#endregion

		//*********************************************************************

		#region Public Methods

		public int CompareTo(ITableLineCosts comp)
		{
			TableLineCostsTopDown comp2 = (TableLineCostsTopDown)comp;
			// The other cost must also be a TableLineCostsTopDown, otherwise the cast throws.
			return this.DepthSum.CompareTo(comp2.DepthSum);
		}

		//*********************************************************************

		/// <summary>
		/// Compares the costs of this one with the costs of a specified
		/// other costs. If the costs are more than a certain factor off, either 1 or
		/// -1 is returned. Otherwise 0.
		/// </summary>
		/// <param name="comp">Specifies the costs to compare with.</param>
		/// <returns>-1 when this is lower than comp*factor, 0 when equal, 1 when greater than comp/factor</returns>
		public int CompareSecureTo(ITableLineCosts comp, TableParams parameters)
		{
			return CompareTo(comp);
		} 
		//*********************************************************************

		public override string ToString()
		{
			return this.DepthSum.ToString();
		}

		#endregion
	}
}
