using System;

namespace ZENRATOR.Table
{
    /// <summary>
    /// Supplies the word store for page n.
    /// </summary>
    public delegate GeowordStore GetNthPageDelegate(int n);
    /// <summary>
    /// Receives a trace message together with its level.
    /// </summary>
    public delegate void TraceDelegate(string msg, int level);

    /// <summary>
    /// Interface of a (table identification or table recognition) Feature
    /// a Feature consists of:
    ///     - a Cell weight determination and
    ///     - a Cell Lineweight determination
    /// </summary>
    public interface IFeature
    {
        /// <summary>
        /// Cost of a whole table line under this feature.
        /// </summary>
        Func<TableLine, double> ComputeLineCosts { get; set; }
        Func<TableLine, TableParams, double> ComputeLineProbability { get; set; }

        /// <summary>
        /// creates a new instance of an IFeatureResult
        /// </summary>
        IFeatureResult CreateFeatureResult(TableCell cell, GeowordStore store, TableParams parameters);

        /// <summary>
        /// Identifies the feature, matching a FeatureName value.
        /// </summary>
        FeatureName GetName();
        /// <summary>
        /// Weight of this feature when feature scores are combined.
        /// </summary>
        double GetWeight();

        /// <summary>
        /// this takes the result object and computes the Cell Likelihood.
        /// </summary>
        void ComputeCellLikelihood(IFeatureResult result, ColumnModel positive, TableParams parameters);

        /// <summary>
        /// this takes the result object and computes the Cell Probability.
        /// </summary>
        double ComputeCellProbability(IFeatureResult result, ColumnModel positive, ColumnModel negative, TableParams parameters);

        /// <summary>
        /// True when the feature is evaluated per cell rather than per line.
        /// </summary>
        bool IsCellwise();
    }

    /// <summary>
    /// Per-cell result of one feature; CellLikelihood is filled in by ComputeCellLikelihood.
    /// </summary>
    public interface IFeatureResult
    {
        double CellLikelihood { get; set; }
    }

    /// <summary>
    /// adds comparision to the result structure
    /// </summary>
    public interface ITableLineCosts
    {
        int CompareTo(ITableLineCosts comp);

        /// <summary>
        /// Comparison variant that also takes the table parameters.
        /// </summary>
        int CompareSecureTo(ITableLineCosts comp, TableParams parameters);
    }
}
