using System;

namespace ZENRATOR.Table
{
	/// <summary>
	/// The settings of table learning and extraction. Lengths are in pixels of the page image
	/// (the geowords' coordinates); deviations are the starting standard deviations that a
	/// column's statistics use before they have learned enough examples.
	/// </summary>
	public class TableParams
	{
		/// <summary>
		/// The extraction algorithms; Traditional|TopDown runs both and votes.
		/// </summary>
		[Flags]
		public enum AlgorithmEnum
		{
			Traditional = 1,
			TopDown = 2,
			Global = 4,

			// No algorithm, as the Bob table operator tests for it.
			nothing = 0
		}

		public AlgorithmEnum Algorithm { get; set; } = AlgorithmEnum.Traditional;

		/// <summary>
		/// A copy of these settings that runs the given algorithms.
		/// </summary>
		public TableParams Clone(AlgorithmEnum algorithm)
		{
			var clone = (TableParams)MemberwiseClone();
			clone.Algorithm = algorithm;
			return clone;
		}

		// Feature weights of a column model's cell probability.
		public double BoxHeightWeight { get; set; } = 1.0;
		public double BoxWidthWeight { get; set; } = 1.0;
		public double KeyWeight { get; set; } = 1.0;
		public double Key2Weight { get; set; } = 0.5;
		public double NumCharsWeight { get; set; } = 1.0;
		public double NumGeowordsWeight { get; set; } = 1.0;
		public double NumLinesWeight { get; set; } = 1.0;
		public double NumShortlinesWeight { get; set; } = 0.5;
		public double SyntaxWeight { get; set; } = 2.0;
		public double SyntaxSimpleWeight { get; set; } = 1.0;
		public double WhiteLeftWeight { get; set; } = 0.5;
		public double WhiteAboveWeight { get; set; } = 0.5;
		public double WhiteRightWeight { get; set; } = 0.5;
		public double WhiteBelowWeight { get; set; } = 0.5;

		// Starting standard deviations of the learned statistics.
		public double StartDeviationVectorHor { get; set; } = 20;
		public double StartDeviationVectorVer { get; set; } = 10;
		public double StartDeviationWhitespace { get; set; } = 30;
		public double StartDeviationSyntax { get; set; } = 0.2;
		public double StartDeviationHeight { get; set; } = 10;
		public double StartDeviationWidth { get; set; } = 40;
		public double StartDeviationNumChars { get; set; } = 5;
		public double StartDeviationNumGeowords { get; set; } = 1;
		public double StartDeviationNumLines { get; set; } = 0.5;
		public double StartDeviationNumShortlines { get; set; } = 0.5;

		// Geometry of cells, words and whitespace.
		public int CellTolerance { get; set; } = 5;
		public double CellCutFactor { get; set; } = 2.0;
		public double CellCutFactor2 { get; set; } = 0.5;
		public double MaxExpansion { get; set; } = 1.5;
		public double GeowordCompareParam { get; set; } = 0.5;
		public int GeowordLimit { get; set; } = 10;
		public int GeowordPossiblyMultilineLimit { get; set; } = 60;
		public int WhitespaceMax { get; set; } = 300;
		public int GridSize { get; set; } = 50;
		public int PageZoneMargin { get; set; } = 10;
		public int LineClusterTolerance { get; set; } = 10;
		public double LeftAlignmentBias { get; set; } = 0.9;
		public double DescriptionExpandFactor { get; set; } = 1.0;
		public double ExpandZoneByStddeviations { get; set; } = 2.0;
		public double VectorUsabilityLimit { get; set; } = 50;

		// Keywords left of a cell.
		public int NumKeywordClasses { get; set; } = 10;
		public int KeywordStep { get; set; } = 1;

		// Lines and their costs.
		public double LineMaxCosts { get; set; } = 100;
		public double TableLineCompareSecureFactor { get; set; } = 1.5;
		public double TotalRejectThreshold { get; set; } = 0.1;
		public double MaxLineDistDeviation { get; set; } = 20;
		public double DefaultHorOffset { get; set; } = 5;
		public double MaxHorOffsetStddeviations { get; set; } = 3;
		public double OutlierFactor { get; set; } = 3;
		public double OutlierFactorTAC { get; set; } = 2;
		public int NumTrainedRowsMaxSize { get; set; } = 1000;
		public double ColumnModelComparerDPWeight { get; set; } = 1.0;
		public double ColumnModelComparerSizeWeight { get; set; } = 1.0;

		// The top-down algorithm (whitespace between columns and lines).
		public int KeepNBest { get; set; } = 50;
		public int TopDownMaxRecursions { get; set; } = 5;
		public int TopDownMinGap { get; set; } = 5;
		public double TopDownMinVerOverlap { get; set; } = 0.5;
		public double TopDownMinHorOverlap { get; set; } = 0.5;
		public double TopDownFooterTolerance { get; set; } = 3;
		public double TopDownAdjacencyHorizontalTolerance { get; set; } = 3;
		public double TopDownPreferHorizontalGap { get; set; } = 2;
		public int TopDownBonusForSimilarGap { get; set; } = 10;

		// The layout-independent (global) algorithm.
		public int CrossLayoutMaxNumStartLines { get; set; } = 10;
		public int CrossLayoutMaxExamplesPerColumn { get; set; } = 10;
		public int CrossLayoutSpecifityTakeCells { get; set; } = 100;
	}
}
