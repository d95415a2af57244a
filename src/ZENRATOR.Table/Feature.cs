/*
 * Wraps one scoring feature as a set of delegates over a value type T. CreateFeatureResult
 * extracts a T from a cell, and ComputeCellLikelihood scores that value against a positive column
 * model and stores the score on the result. ComputeCellProbability then combines the value, the
 * stored likelihood and both the positive and negative models, so the three calls must run in that
 * order. The line-level cost and probability delegates are optional.
 */
using System;

namespace ZENRATOR.Table
{
    public class Feature<T> : IFeature
    {
        private readonly FeatureName name;
        private readonly double weight;
        
        private readonly Func<T, ColumnModel, TableParams, double> computeCellLikelihood;
        private readonly Func<T, double, ColumnModel, ColumnModel, TableParams, double> computeCellProbability;
        private readonly Func<TableCell, GeowordStore, TableParams, T> getValue;

        public Feature(FeatureName name, double weight, 
                       Func<TableCell, GeowordStore, TableParams, T> getValue,
                       Func<T, ColumnModel, TableParams, double> computeCellLikelihood,
                       Func<T, double, ColumnModel, ColumnModel, TableParams, double> computeCellProbability,
                       Func<TableLine, double> computeLineCosts = null,
                       Func<TableLine, TableParams, double> computeLineProbability = null)
        {
            this.ComputeLineCosts = computeLineCosts;
            this.ComputeLineProbability = computeLineProbability;

            this.name = name;
            this.weight = weight;
            this.computeCellLikelihood = computeCellLikelihood;
            this.computeCellProbability = computeCellProbability;
            this.getValue = getValue;
        }

        /// <summary>
        /// A feature without a getValue delegate counts as line-level only.
        /// </summary>
        public bool IsCellwise()
        {
            return getValue != null;
        }

        public Func<TableLine, double> ComputeLineCosts { get; set; }

        public Func<TableLine, TableParams, double> ComputeLineProbability { get; set; }

        public double[] Likelihoods { get; set; }
        public double[] Probabilities { get; set; }

        public IFeatureResult CreateFeatureResult(TableCell cell, GeowordStore store, TableParams parameters)
        {
            return new FeatureResult<T>(getValue(cell, store, parameters));
        }

        public FeatureName GetName()
        {
            return name;
        }

        public double GetWeight()
        {
            return weight;
        }

        /// <summary>
        /// The result must come from this feature's CreateFeatureResult: a result of another T
        /// makes the as-cast null, and reading CellValue then throws NullReferenceException.
        /// </summary>
        public void ComputeCellLikelihood(IFeatureResult result, ColumnModel positive, TableParams parameters)
        {
            result.CellLikelihood = computeCellLikelihood((result as FeatureResult<T>).CellValue, positive, parameters);
        }

        public double ComputeCellProbability(IFeatureResult result, ColumnModel positive, ColumnModel negative, TableParams parameters)
        {
            return computeCellProbability((result as FeatureResult<T>).CellValue, result.CellLikelihood, positive, negative, parameters);
        }
    }
}
