/*
 * Learns and applies a statistical model of how the rows of one table are laid out on text pages.
 * Example rows are queued with AddRow into positive or negative lists, and TrainTable then trains
 * the Positive and Negative TableHalfModel pair, the line spacing, the column offsets and each
 * column's alignment; the queued lists stay until CleanTempLines. For detection, FindStartLines
 * picks single-word start cells in the column searched first, and FindLineCandidates grows them
 * into full lines through Positive. LineFits then scores each line with the weighted Features
 * array, weighing the positive half against the negative one. Further helpers split rows with
 * shared cells into paired models, fill gaps in found row sequences, and write and read models as
 * separator-joined text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Text;

namespace ZENRATOR.Table
{
	/// <summary>
	/// Each Feature entry owns the same index in every cell's FeatureResults and in the per-feature
	/// cost arrays, so the Features order built in the constructor is what ties training, cell
	/// results and scoring together.
	/// </summary>
	public class TableModel
	{
		/// <summary>
		/// Logging callback taking a message and a level; this class passes 1 for read failures, 2
		/// for skipped or ignored data and 6 for progress details.
		/// </summary>
		protected TraceDelegate trace;

		/// <summary>
		/// Appended to a remainder model's Id to form the Id of its shared-cells partner; Equals
		/// and InvolvesComplexModel recognise the pair by it.
		/// </summary>
		public const string SharedCellsModelSuffix = "$";
		/// <summary>
		/// A serialized Id starting with this prefix has it stripped and is handed to
		/// TableModelGlobal.Deserialize instead of the plain reader.
		/// </summary>
		public const string GlobalPrefix = "G";

		/// <summary>
		/// Builds the feature set, stores cloned column descriptions and creates empty Positive and
		/// Negative half models; PageBreak becomes True when any column lies on the following page,
		/// otherwise False.
		/// </summary>
		public TableModel(ColumnDescription[] columnDescriptions, TableParams parameters, TraceDelegate trace)
		{
			this.trace = trace;
			// Line-spacing statistic, seeded with the vertical start deviation and later fed one
			// median distance per TrainLineDistances call.
			LineDistance = new StatisticsNumber(parameters.StartDeviationVectorVer, false);
			TempLinesPositive = new List<TableLine>();
			TempLinesNegative = new List<TableLine>();
			Id = Guid.NewGuid().ToString();
			// Fourteen features computed per cell through a value getter, a likelihood against the
			// positive column model and a probability of positive versus negative, then the
			// line-wise Vector feature. Vector has a fixed weight of 1 and no cell delegates; its
			// line cost is the inverse of the pair-wise vector likelihood, or 0 for a line of one
			// cell.
			Features = new IFeature[] {
				new Feature<int>(FeatureName.BoxHeight, parameters.BoxHeightWeight, GetValue_BoxHeight, ComputeLikelihood_BoxHeight, ComputeProbability_BoxHeight),
				new Feature<int>(FeatureName.BoxWidth, parameters.BoxWidthWeight, GetValue_BoxWidth, ComputeLikelihood_BoxWidth, ComputeProbability_BoxWidth),
				new Feature<string>(FeatureName.Key, parameters.KeyWeight, GetValue_Key, ComputeLikelihood_Key, ComputeProbability_Key),
				new Feature<string>(FeatureName.Key2, parameters.Key2Weight, GetValue_Key2, ComputeLikelihood_Key2, ComputeProbability_Key2),
				new Feature<int>(FeatureName.NumChars, parameters.NumCharsWeight, GetValue_NumChars, ComputeLikelihood_NumChars, ComputeProbability_NumChars),
				new Feature<int>(FeatureName.NumGeowords, parameters.NumGeowordsWeight, GetValue_NumGeowords, ComputeLikelihood_NumGeowords, ComputeProbability_NumGeowords),
				new Feature<int>(FeatureName.NumLines, parameters.NumLinesWeight, GetValue_NumLines, ComputeLikelihood_NumLines, ComputeProbability_NumLines),
				new Feature<int>(FeatureName.NumShortlines, parameters.NumShortlinesWeight, GetValue_NumShortlines, ComputeLikelihood_NumShortlines, ComputeProbability_NumShortlines),
				new Feature<string>(FeatureName.Syntax, parameters.SyntaxWeight, GetValue_Syntax, ComputeLikelihood_Syntax, ComputeProbability_Syntax),
				new Feature<double>(FeatureName.SyntaxSimple, parameters.SyntaxSimpleWeight, GetValue_SyntaxSimple, ComputeLikelihood_SyntaxSimple, ComputeProbability_SyntaxSimple),
				new Feature<double>(FeatureName.WhiteLeft, parameters.WhiteLeftWeight, GetValue_WhiteLeft, ComputeLikelihood_WhiteLeft, ComputeProbability_WhiteLeft),
				new Feature<double>(FeatureName.WhiteAbove, parameters.WhiteAboveWeight, GetValue_WhiteAbove, ComputeLikelihood_WhiteAbove, ComputeProbability_WhiteAbove),
				new Feature<double>(FeatureName.WhiteRight, parameters.WhiteRightWeight, GetValue_WhiteRight, ComputeLikelihood_WhiteRight, ComputeProbability_WhiteRight),
				new Feature<double>(FeatureName.WhiteBelow, parameters.WhiteBelowWeight, GetValue_WhiteBelow, ComputeLikelihood_WhiteBelow, ComputeProbability_WhiteBelow),
				new Feature<double>(FeatureName.Vector, 1, null, null, null, t => (t.Cells.Length > 1) ? 1 / ComputeLineLikelihood_Vector(t, parameters) : 0, ComputeLineProbability_Vector),
			};
			// Must run before the half models are created, since both are built from the stored
			// ColumnDescriptions.
			SetColumnDescriptions(columnDescriptions, parameters);
			Positive = new TableHalfModel(ColumnDescriptions, parameters);
			Negative = new TableHalfModel(ColumnDescriptions, parameters);
			PageBreak = PageBreak.False;
			foreach (ColumnDescription col in ColumnDescriptions)
			{
				if (col.OnFollowingPage)
				{
					this.PageBreak = PageBreak.True;
					break;
				}
			}
		}

		public TableModel(ColumnDescription[] columnDescriptions, TableParams parameters, PageBreak pageBreak, TraceDelegate trace)
			: this(columnDescriptions, parameters, trace)
		{
			// Overrides the PageBreak derived from the columns; Deserialize uses this to restore
			// the stored value.
			this.PageBreak = pageBreak;
		}

		//////////////////////////////////////////////////////////////////////
		// Member Properties

		public static int CurrentModelVersion { get { return 11; } }

		/// <summary>
		/// Descriptions for each column.
		/// Warning: DO NOT CHANGE THESE VALUES, CREATE NEW COLUMNDESCRIPTION INSTEAD
		/// </summary>
		public ColumnDescription[] ColumnDescriptions { get; private set; }

		public IFeature[] Features { get; private set; }

		public string Id { get; internal set; }

		internal StatisticsNumber LineDistance { get; private set; }

		/// <summary>
		/// Reports 0 when no descriptions are set; NumActiveColumns below counts only columns whose
		/// Active flag is set.
		/// </summary>
		public int NumColumns { get { return (ColumnDescriptions == null) ? 0 : ColumnDescriptions.Length; } }

		public int NumActiveColumns { get { return (ColumnDescriptions == null) ? 0 : ColumnDescriptions.Count(x => x.Active); } }

		public int NumSuccessfulRows { get; set; }

		/// <summary>
		/// Successful rows plus the rows trained into each half model; LineFits passes this total
		/// to TableLineCosts.TooHigh.
		/// </summary>
		public int NumAllTrainedRows { get { return this.NumSuccessfulRows + this.Positive.NumTrainedRows + this.Negative.NumTrainedRows; } }

		public PageBreak PageBreak { get; private set; }

		/// <summary>
		/// Assumption: rejecting everything is not correct
		/// </summary>
		public bool Unusable { get { return !Positive.Usable; } }

		public TableHalfModel Positive { get; private set; }

		public TableHalfModel Negative { get; private set; }

		/// <summary>
		/// Confirmed lines queued by AddRow, Merge or AddComplexModels; TrainTable trains from them
		/// and they remain until CleanTempLines.
		/// </summary>
		public List<TableLine> TempLinesPositive { get; set; }

		public List<TableLine> TempLinesNegative { get; private set; }

		//////////////////////////////////////////////////////////////////////
		// Methods

		/// <summary>
		/// Returns 1 if fits, 0 if probably not, -1 if sure not
		/// </summary>
		internal int LineFits(TableLine line, TableParams parameters)
		{
			// line already confirmed?
			if (line.Confirmed)
			{
				// Confirmed lines return at once, so their Costs are not recomputed here.
				return 1;
			}

			// check costs
			line.Costs = ComputeCostsForLine(line, false, parameters);
			// The same costs object is annotated below with the probability against the negative
			// model.
			TableLineCosts costs = (TableLineCosts)line.Costs;

			// check synthetic weights of other model
			if (Negative.NumTrainedRows > 0)
			{
				// Weighted mean over all features of the probability that the line belongs to the
				// positive rather than the negative half. Example: weights 2 and 1 with
				// probabilities 0.3 and 0.9 give (0.6 + 0.9) / 3 = 0.5, which is not below 0.5, so
				// the line goes on to the cost checks.
				double sum = 0;
				double weightSum = 0;
				for (int i = 0; i < this.Features.Length; ++i)
				{
					weightSum += this.Features[i].GetWeight();
					double value;
					// Cell-wise features take the geometric mean over the line's present cells;
					// the Vector feature scores the whole line itself.
					if (this.Features[i].IsCellwise())
					{
						value = ComputeLineProbability(line, i, parameters);
					}
					else
					{
						value = this.Features[i].ComputeLineProbability(line, parameters);
					}
					sum += value * this.Features[i].GetWeight();
				}
				sum /= weightSum;
				costs.ProbabilityAgainstAntimodel = sum;
				// Below 0.5 the negative model wins: under TotalRejectThreshold the line surely
				// does not fit (-1), otherwise it probably does not (0).
				if (sum < 0.5)
				{
					if (sum < parameters.TotalRejectThreshold)
					{
						return -1;
					}
					else
					{
						return 0;
					}
				}
			}
			else
			{
				// Without negative training rows nothing argues against the line, so it gets full
				// probability.
				costs.ProbabilityAgainstAntimodel = 1;
			}

			// check absolute costs
			if (costs.TooHigh(parameters, NumAllTrainedRows))
			{
				// Absolute costs are judged against the total count of trained rows, positive and
				// negative included.
				return 0;
			}

			// check cell features
			if (line.Cells.Any(x => x != null && x.IsNormalizable == false))
			{
				// Any present cell whose IsNormalizable is false makes the line only a probable
				// misfit.
				return 0;
			}

			// okay
			return 1;
		}

		public void InitExpansions()
		{
			foreach (ColumnDescription col in ColumnDescriptions)
			{
				col.InitExpansions();
			}
		}

		/// <summary>
		/// Splits queued confirmed lines whose cells partly coincide into a pair of new models: the
		/// remainder model gets each such line reduced to the non-shared columns, and the shared
		/// model, whose Id is the remainder Id plus the suffix, gets one line reduced to the shared
		/// columns. Lines that share nothing stay in this model; every line in a sharing pair
		/// leaves TempLinesPositive. Both outputs stay null when no pair is found.
		/// </summary>
		public void AddComplexModels(TableParams parameters, out TableModel complexModelRemainder, out TableModel complexModelShared)
		{
			complexModelRemainder = null;
			complexModelShared = null;

			// Example: lines A, B, C where B and C each share the same columns S with A. Pair (A,
			// B) creates the models, adds A and B reduced to the remainder and A reduced to S to
			// the shared model; pair (A, C) then adds C. B, C and finally A leave this list.
			for (int i = 0; i < this.TempLinesPositive.Count; )
			{
				bool foundSharedCells = false;
				// j advances only when nothing is shared, because RemoveAt(j) already moves the
				// next line into slot j.
				for (int j = i + 1; j < this.TempLinesPositive.Count; )
				{
					// find shared cells 
					// (the first line's matches are all the same thanks to TableAlgorithm.RemoveOverlappingLines)
					ColumnDescription[] shared = this.TempLinesPositive[i].GetSharedCells(this.TempLinesPositive[j], parameters);
					// A sharing pair needs at least one shared column but fewer than all of them.
					if (shared.Length != 0 && shared.Length < this.ColumnDescriptions.Length)
					{
						// their variety must be unique among all
						if (complexModelShared == null || ColumnDescription.Equals(shared, complexModelShared.ColumnDescriptions))
						{
							// all remaining
							ColumnDescription[] remainder = this.ColumnDescriptions.Where(x => !shared.Any(y => y.Name == x.Name)).ToArray();

							// The first sharing pair fixes the shared column set; every later pair
							// must produce the same set.
							if (complexModelShared == null)
							{
								// remainder model 
								complexModelRemainder = new TableModel(remainder, parameters, this.trace) { Id = Guid.NewGuid().ToString() };
								// shared model
								complexModelShared = new TableModel(shared, parameters, this.trace) { Id = complexModelRemainder.Id + TableModel.SharedCellsModelSuffix };
							}
							// Line i goes into the remainder only with its first sharing partner,
							// so it is not added twice.
							if (!foundSharedCells)
							{
								// remainder line
								complexModelRemainder.TempLinesPositive.Add(this.TempLinesPositive[i].Reduce(remainder));
							}
							complexModelRemainder.TempLinesPositive.Add(this.TempLinesPositive[j].Reduce(remainder));
							// shared line
							if (complexModelShared.TempLinesPositive.Count == 0)
							{
								// The shared model keeps only the first shared part it receives.
								complexModelShared.TempLinesPositive.Add(this.TempLinesPositive[i].Reduce(shared));
							}
						}
						else
						{
							// A pair with a different shared set is still removed from this model
							// below, but reaches neither new model.
							this.trace("Different varieties of complex table lines -> skip learning some lines", 2);
						}

						this.TempLinesPositive.RemoveAt(j);
						foundSharedCells = true;
					}
					else
					{
						j++;
					}
				}

				if (foundSharedCells)
				{
					// Line i leaves only after its inner loop, since every j was compared against
					// it; otherwise i advances.
					this.TempLinesPositive.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
		}

		/// <summary>
		/// Confirmed lines train the positive half in TrainTable, all others the negative half.
		/// </summary>
		public void AddRow(TableLine line)
		{
			if (line.Confirmed)
			{
				this.TempLinesPositive.Add(line);
			}
			else
			{
				this.TempLinesNegative.Add(line);
			}
		}

		/// <summary>
		/// Throws ArgumentOutOfRangeException when the name contains any of six reserved
		/// characters; '◆' and '■' are the separators that Serialize and SerializeModels join text
		/// with.
		/// </summary>
		private void CheckColumnNameIsLegal(string columnName)
		{
			CheckColumnNameDoesNotContainCharacter(columnName, '■');
			CheckColumnNameDoesNotContainCharacter(columnName, '◆');
			CheckColumnNameDoesNotContainCharacter(columnName, '◇');
			CheckColumnNameDoesNotContainCharacter(columnName, '●');
			CheckColumnNameDoesNotContainCharacter(columnName, '‡');
			CheckColumnNameDoesNotContainCharacter(columnName, '▫');
		}

		private void CheckColumnNameDoesNotContainCharacter(string columnName, char c)
		{
			if (columnName.Contains(c))
			{
				throw new ArgumentOutOfRangeException("'" + c + "' not allowed in column name");
			}
		}

		public void CleanTempLines()
		{
			this.TempLinesPositive.Clear();
			this.TempLinesNegative.Clear();
		}

		/// <summary>
		/// Sorts the passed list in place and returns the element at Count / 2, the upper middle
		/// for even counts: [20, 12, 14, 10] becomes [10, 12, 14, 20] and returns 14. An empty list
		/// throws.
		/// </summary>
		private T GetMedian<T>(List<T> list)
		{
			list.Sort();
			return list[list.Count / 2];
		}

		/// <summary>
		/// Builds one cost per feature: cell-wise features through GetLineCosts, line-wise ones
		/// through their own line cost, except that unfinished lines get cost 0 for line-wise
		/// features.
		/// </summary>
		internal TableLineCosts ComputeCostsForLine(TableLine line, bool lineUnfinished, TableParams parameters)
		{
			double[] featureCosts = new double[this.Features.Length];
			for (int i = 0; i < Features.Length; ++i)
			{
				if (Features[i].IsCellwise())
				{
					featureCosts[i] = GetLineCosts(line, i, lineUnfinished, parameters);
				}
				else if (lineUnfinished)
				{
					featureCosts[i] = 0;
				}
				else
				{
					featureCosts[i] = Features[i].ComputeLineCosts(line);
				}
			}
			return new TableLineCosts(featureCosts, this.Features);
		}

		public bool Equals(TableModel comp)
		{
			if (Id.EndsWith(SharedCellsModelSuffix) != comp.Id.EndsWith(SharedCellsModelSuffix))
			{
				return false;
			}
			if (this.ColumnDescriptions.Length != comp.ColumnDescriptions.Length)
			{
				return false;
			}
			for (int i = 0; i < this.ColumnDescriptions.Length; ++i)
			{
				if (!this.ColumnDescriptions[i].Equals(comp.ColumnDescriptions[i]))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Turns one feature's cell likelihoods into a cost that grows as they fall. Each column
		/// contributes ScaleValue(likelihood); null cells, columns beyond the line's cells and, for
		/// unfinished lines, the first column contribute 1. The cost is the inverse geometric mean,
		/// times CellCutFactor2 per cut cell. Example with 3 columns and cells [likelihood 3,
		/// null]: values [0.75, 1, 1], mean about 0.909, cost about 1.1. A likelihood of 0 makes
		/// the mean 0 and the cost infinite.
		/// </summary>
		internal double GetLineCosts(TableLine line, int feature, bool lineUnfinished, TableParams parameters)
		{
			double[] list = new double[this.ColumnDescriptions.Length];
			int pos = 0;
			if (lineUnfinished)
			{
				list[0] = 1;
				pos = 1;
			}
			for (; pos < line.Cells.Length; ++pos)
			{
				if (line.Cells[pos] == null)
				{
					list[pos] = 1;
				}
				else
				{
					list[pos] = ScaleValue(line.Cells[pos].FeatureResults[feature].CellLikelihood);
				}
			}
			for (pos = line.Cells.Length; pos < this.ColumnDescriptions.Length; ++pos)
			{
				list[pos] = 1;
			}

			double score = 1 / GeometricalMeans(list);
			foreach (TableCell cell in line.Cells)
			{
				if (cell != null && cell.IsCut)
				{
					score *= parameters.CellCutFactor2;
				}
			}
			return score;
		}

		/// <summary>
		/// Geometric mean, over non-null cells, of the feature's cell probability, each cell judged
		/// against the positive and negative column models at its own position.
		/// </summary>
		internal double ComputeLineProbability(TableLine line, int feature, TableParams parameters)
		{
			List<double> list = new List<double>(line.Cells.Length);
			for (int pos = 0; pos < line.Cells.Length; ++pos)
			{
				if (line.Cells[pos] != null)
				{
					list.Add(Features[feature].ComputeCellProbability(
						line.Cells[pos].FeatureResults[feature],
						Positive.ColumnModels[pos],
						Negative.ColumnModels[pos],
						parameters)
					);
				}
			}
			return GeometricalMeans(list.ToArray());
		}

		/// <summary>
		/// Value getters handed to the Features: each pulls one raw measure from a cell, either
		/// zone size, a left key, the text itself, or a measure ColumnModel derives from the text
		/// or from the whitespace around the zone in the store.
		/// </summary>
		public int GetValue_BoxHeight(TableCell cell, GeowordStore store, TableParams parameters)
		{
			return cell.Zone.Height;
		}

		public int GetValue_BoxWidth(TableCell cell, GeowordStore store, TableParams parameters)
		{
			return cell.Zone.Width;
		}

		public int GetValue_NumChars(TableCell cell, GeowordStore store, TableParams parameters)
		{
			return ColumnModel.GetNumChars(cell.Value);
		}

		public int GetValue_NumGeowords(TableCell cell, GeowordStore store, TableParams parameters)
		{
			return ColumnModel.GetNumGeowords(cell.Value);
		}

		public int GetValue_NumLines(TableCell cell, GeowordStore store, TableParams parameters)
		{
			return ColumnModel.GetNumLines(cell.Value);
		}

		public int GetValue_NumShortlines(TableCell cell, GeowordStore store, TableParams parameters)
		{
			return ColumnModel.GetNumShortlines(cell.Value);
		}

		public string GetValue_Key(TableCell cell, GeowordStore store, TableParams parameters)
		{
			return cell.LeftKey;
		}

		public string GetValue_Key2(TableCell cell, GeowordStore store, TableParams parameters)
		{
			return cell.LeftKey2;
		}

		public string GetValue_Syntax(TableCell cell, GeowordStore store, TableParams parameters)
		{
			return cell.Value;
		}

		public double GetValue_SyntaxSimple(TableCell cell, GeowordStore store, TableParams parameters)
		{
			return ColumnModel.GetDigitPercentage(cell.Value);
		}

		public double GetValue_WhiteLeft(TableCell cell, GeowordStore store, TableParams parameters)
		{
			return ColumnModel.GetWhiteLeft(cell.Zone, store, parameters);
		}

		public double GetValue_WhiteAbove(TableCell cell, GeowordStore store, TableParams parameters)
		{
			return ColumnModel.GetWhiteAbove(cell.Zone, store, parameters);
		}

		public double GetValue_WhiteRight(TableCell cell, GeowordStore store, TableParams parameters)
		{
			return ColumnModel.GetWhiteRight(cell.Zone, store, parameters);
		}

		public double GetValue_WhiteBelow(TableCell cell, GeowordStore store, TableParams parameters)
		{
			return ColumnModel.GetWhiteBelow(cell.Zone, store, parameters);
		}

		/// <summary>
		/// Likelihood delegates: each scores a cell value against the matching statistic, key table
		/// or syntax table of the positive column model only.
		/// </summary>
		private double ComputeLikelihood_BoxHeight(int height, ColumnModel positive, TableParams parameters)
		{
			return positive.Height.GetLikelihood(height, parameters);
		}

		private double ComputeLikelihood_BoxWidth(int width, ColumnModel positive, TableParams parameters)
		{
			return positive.Width.GetLikelihood(width, parameters);
		}

		private double ComputeLikelihood_Key(string str, ColumnModel positive, TableParams parameters)
		{
			return positive.GetKeyLikelihood(str, parameters);
		}

		private double ComputeLikelihood_Key2(string str, ColumnModel positive, TableParams parameters)
		{
			return positive.GetKey2Likelihood(str, parameters);
		}

		private double ComputeLikelihood_NumChars(int cnt, ColumnModel positive, TableParams parameters)
		{
			return positive.NumChars.GetLikelihood(cnt, parameters);
		}

		private double ComputeLikelihood_NumGeowords(int cnt, ColumnModel positive, TableParams parameters)
		{
			return positive.NumGeowords.GetLikelihood(cnt, parameters);
		}

		private double ComputeLikelihood_NumLines(int cnt, ColumnModel positive, TableParams parameters)
		{
			return positive.NumLines.GetLikelihood(cnt, parameters);
		}

		private double ComputeLikelihood_NumShortlines(int cnt, ColumnModel positive, TableParams parameters)
		{
			return positive.NumShortlines.GetLikelihood(cnt, parameters);
		}

		private double ComputeLikelihood_Syntax(string str, ColumnModel positive, TableParams parameters)
		{
			return positive.GetSyntaxLikelihood(str, parameters);
		}

		private double ComputeLikelihood_SyntaxSimple(double digitPercentage, ColumnModel positive, TableParams parameters)
		{
			return positive.DigitPercentage.GetLikelihood(digitPercentage, parameters);
		}

		private double ComputeLikelihood_WhiteLeft(double whitespace, ColumnModel positive, TableParams parameters)
		{
			return positive.WhiteLeft.GetLikelihood(whitespace, parameters);
		}

		private double ComputeLikelihood_WhiteAbove(double whitespace, ColumnModel positive, TableParams parameters)
		{
			return positive.WhiteAbove.GetLikelihood(whitespace, parameters);
		}

		private double ComputeLikelihood_WhiteRight(double whitespace, ColumnModel positive, TableParams parameters)
		{
			return positive.WhiteRight.GetLikelihood(whitespace, parameters);
		}

		private double ComputeLikelihood_WhiteBelow(double whitespace, ColumnModel positive, TableParams parameters)
		{
			return positive.WhiteBelow.GetLikelihood(whitespace, parameters);
		}

		/// <summary>
		/// Probability delegates: height and width ask the positive statistic directly, passing the
		/// negative statistic and both training row counts; the others score the same value against
		/// the negative column model and combine both likelihoods with the row counts through
		/// StatisticsNumber.GetProbability.
		/// </summary>
		private double ComputeProbability_BoxHeight(int height, double likelihood, ColumnModel positive, ColumnModel negative, TableParams parameters)
		{
			return positive.Height.GetProbability(height, negative.Height, this.Positive.NumTrainedRows, this.Negative.NumTrainedRows, parameters);
		}

		private double ComputeProbability_BoxWidth(int width, double likelihood, ColumnModel positive, ColumnModel negative, TableParams parameters)
		{
			return positive.Width.GetProbability(width, negative.Width, this.Positive.NumTrainedRows, this.Negative.NumTrainedRows, parameters);
		}

		private double ComputeProbability_Key(string str, double likelihood, ColumnModel positive, ColumnModel negative, TableParams parameters)
		{
			double dislik = negative.GetKeyLikelihood(str, parameters);
			return StatisticsNumber.GetProbability(likelihood, dislik, this.Positive.NumTrainedRows, this.Negative.NumTrainedRows);
		}

		private double ComputeProbability_Key2(string str, double likelihood, ColumnModel positive, ColumnModel negative, TableParams parameters)
		{
			double dislik = negative.GetKey2Likelihood(str, parameters);
			return StatisticsNumber.GetProbability(likelihood, dislik, this.Positive.NumTrainedRows, this.Negative.NumTrainedRows);
		}

		private double ComputeProbability_NumChars(int cnt, double likelihood, ColumnModel positive, ColumnModel negative, TableParams parameters)
		{
			double dislik = negative.NumChars.GetLikelihood(cnt, parameters);
			return StatisticsNumber.GetProbability(likelihood, dislik, this.Positive.NumTrainedRows, this.Negative.NumTrainedRows);
		}

		private double ComputeProbability_NumGeowords(int cnt, double likelihood, ColumnModel positive, ColumnModel negative, TableParams parameters)
		{
			double dislik = negative.NumGeowords.GetLikelihood(cnt, parameters);
			return StatisticsNumber.GetProbability(likelihood, dislik, this.Positive.NumTrainedRows, this.Negative.NumTrainedRows);
		}

		private double ComputeProbability_NumLines(int cnt, double likelihood, ColumnModel positive, ColumnModel negative, TableParams parameters)
		{
			double dislik = negative.NumLines.GetLikelihood(cnt, parameters);
			return StatisticsNumber.GetProbability(likelihood, dislik, this.Positive.NumTrainedRows, this.Negative.NumTrainedRows);
		}

		private double ComputeProbability_NumShortlines(int cnt, double likelihood, ColumnModel positive, ColumnModel negative, TableParams parameters)
		{
			double dislik = negative.NumShortlines.GetLikelihood(cnt, parameters);
			return StatisticsNumber.GetProbability(likelihood, dislik, this.Positive.NumTrainedRows, this.Negative.NumTrainedRows);
		}

		private double ComputeProbability_Syntax(string str, double likelihood, ColumnModel positive, ColumnModel negative, TableParams parameters)
		{
			double dislik = negative.GetSyntaxLikelihood(str, parameters);
			return StatisticsNumber.GetProbability(likelihood, dislik, this.Positive.NumTrainedRows, this.Negative.NumTrainedRows);
		}

		private double ComputeProbability_SyntaxSimple(double digitPercentage, double likelihood, ColumnModel positive, ColumnModel negative, TableParams parameters)
		{
			double dislik = negative.DigitPercentage.GetLikelihood(digitPercentage, parameters);
			return StatisticsNumber.GetProbability(likelihood, dislik, this.Positive.NumTrainedRows, this.Negative.NumTrainedRows);
		}

		private double ComputeProbability_WhiteLeft(double whitespace, double likelihood, ColumnModel positive, ColumnModel negative, TableParams parameters)
		{
			double dislik = negative.WhiteLeft.GetLikelihood(whitespace, parameters);
			return StatisticsNumber.GetProbability(likelihood, dislik, this.Positive.NumTrainedRows, this.Negative.NumTrainedRows);
		}

		private double ComputeProbability_WhiteAbove(double whitespace, double likelihood, ColumnModel positive, ColumnModel negative, TableParams parameters)
		{
			double dislik = negative.WhiteAbove.GetLikelihood(whitespace, parameters);
			return StatisticsNumber.GetProbability(likelihood, dislik, this.Positive.NumTrainedRows, this.Negative.NumTrainedRows);
		}

		private double ComputeProbability_WhiteRight(double whitespace, double likelihood, ColumnModel positive, ColumnModel negative, TableParams parameters)
		{
			double dislik = negative.WhiteRight.GetLikelihood(whitespace, parameters);
			return StatisticsNumber.GetProbability(likelihood, dislik, this.Positive.NumTrainedRows, this.Negative.NumTrainedRows);
		}

		private double ComputeProbability_WhiteBelow(double whitespace, double likelihood, ColumnModel positive, ColumnModel negative, TableParams parameters)
		{
			double dislik = negative.WhiteBelow.GetLikelihood(whitespace, parameters);
			return StatisticsNumber.GetProbability(likelihood, dislik, this.Positive.NumTrainedRows, this.Negative.NumTrainedRows);
		}

		/// <summary>
		/// Scores how well every pair of present cells matches the trained relative placement
		/// between their columns, using the positive half's vectors and each column's alignment;
		/// scaled pair likelihoods are combined by geometric mean.
		/// </summary>
		private double ComputeLineLikelihood_Vector(TableLine line, TableParams parameters)
		{
			// Capacity for all n(n-1)/2 pairs, e.g. 4 cells give 6 pairs.
			List<double> list = new List<double>((line.NumCells * line.NumCells - line.NumCells) / 2);
			for (int pos1 = 0; pos1 < line.NumCells; ++pos1)
			{
				if (line.Cells[pos1] != null)
				{
					for (int pos2 = pos1 + 1; pos2 < line.NumCells; ++pos2)
					{
						if (line.Cells[pos2] != null)
						{
							int curVectorIndex = Positive.GetVectorIndex(pos1, pos2);
							Rectangle predictor = line.Cells[pos1].Zone;
							// With PageBreak.True0 a cell of a following-page column is predicted
							// from an empty rectangle instead of the earlier cell's zone.
							if (PageBreak == PageBreak.True0 && ColumnDescriptions[pos2].OnFollowingPage)
							{
								predictor = Rectangle.Empty;
							}
							double lik = Positive.Vectors[curVectorIndex].ComputeModelLikelihood(predictor, line.Cells[pos2].Zone, ColumnDescriptions[pos1].Alignment, ColumnDescriptions[pos2].Alignment, parameters);
							list.Add(ScaleValue(lik));
						}
					}
				}
			}
			return GeometricalMeans(list.ToArray());
		}

		internal double ComputeLineProbability_Vector(TableLine line, TableParams parameters)
		{
			if (line.Cells.Length < 2)
			{
				// Fewer than two cells have no pair to judge, so the result is the neutral 0.5.
				return 0.5;
			}
			List<double> list = new List<double>((line.NumCells * line.NumCells - line.NumCells) / 2);
			for (int pos1 = 0; pos1 < line.NumCells; ++pos1)
			{
				if (line.Cells[pos1] != null)
				{
					for (int pos2 = pos1 + 1; pos2 < line.NumCells; ++pos2)
					{
						if (line.Cells[pos2] != null)
						{
							// determine vector
							int curVectorIndex = this.Positive.GetVectorIndex(pos1, pos2);
							Rectangle predictor = line.Cells[pos1].Zone;
							if (PageBreak == PageBreak.True0 && ColumnDescriptions[pos2].OnFollowingPage)
							{
								predictor = Rectangle.Empty;
							}

							// Unlike the likelihood, this weighs the negative half's vector for
							// the same pair and both row counts, and the value is added unscaled.
							double prob = Positive.Vectors[curVectorIndex].ComputeModelProbability(predictor, line.Cells[pos2].Zone, ColumnDescriptions[pos1].Alignment, ColumnDescriptions[pos2].Alignment, Negative.Vectors[curVectorIndex], Positive.NumTrainedRows, Negative.NumTrainedRows, parameters);
							list.Add(prob);
						}
					}
				}
			}
			return GeometricalMeans(list.ToArray());
		}

		/// <summary>
		/// Returns the nth root of the product through the mean of logarithms: [2, 8] gives exp((ln
		/// 2 + ln 8) / 2) = 4. Any value of 0 or below returns 0 at once; an empty array divides 0
		/// by 0 and yields NaN.
		/// </summary>
		public static double GeometricalMeans(double[] values)
		{
			// make sum
			double sum = 0;
			foreach (double val in values)
			{
				if (val <= 0)
				{
					return 0;
				}

				sum += Math.Log(val);
			}
			sum /= values.Length;

			// root of the result, exp is the opposite to log
			return Math.Exp(sum);
		}

		/// <summary>
		/// Picks left or right alignment for every column by trying all 2^n combinations and
		/// keeping the smallest sum of standard deviations: per column, of its left or right edges,
		/// and per column pair, of the matching left or right distance in the trained positive
		/// vectors. Each right edge in a term multiplies it by LeftAlignmentBias. Runs only with
		/// columns and queued lines, and reads trained vectors, so TrainTable calls it last.
		/// </summary>
		private void DecideAlignments(TableParams parameters)
		{
			if (this.NumColumns != 0 && this.TempLinesPositive.Any())
			{
				bool[] bestCombination = null;
				double bestValue = double.MaxValue;

				// first only compute stddev of columns

				// compute column properties
				StatisticsNumber[] horOffsetsLeft = new StatisticsNumber[this.NumColumns];
				StatisticsNumber[] horOffsetsRight = new StatisticsNumber[this.NumColumns];
				int minPageNumber = this.TempLinesPositive.Min(x => x.PageNumber); // normalize when text detection did not start at 'page number zero'
				for (int i = 0; i < this.NumColumns; ++i)
				{
					horOffsetsLeft[i] = new StatisticsNumber(0);
					horOffsetsRight[i] = new StatisticsNumber(0);

					// Every queued line on that page must hold a cell in each column, since each
					// cell's zone is read.
					foreach (TableLine line in this.TempLinesPositive.Where(x => x.PageNumber == minPageNumber))
					{
						horOffsetsLeft[i].Add(line.Cells[i].Zone.Left);
						horOffsetsRight[i].Add(line.Cells[i].Zone.Right);
					}
					horOffsetsLeft[i].Update(parameters);
					horOffsetsRight[i].Update(parameters);
				}

				// try all combinations of alignments
				foreach (bool[] combination in TableModel.AlignmentCombinations(this.NumColumns))
				{
					double value = 0;

					// penalize non-left columns
					if (combination.Any(x => x == true))
					{
						value = 0.0001; // do not prefer left alignment when everything else is equal, but if right alignment is better, it is better
					}
					for (int i = 0; i < this.NumColumns; ++i)
					{
						if (combination[i])
						{
							value += horOffsetsRight[i].StdDev * parameters.LeftAlignmentBias;
						}
						else
						{
							value += horOffsetsLeft[i].StdDev;
						}
					}
					// vector properties
					for (int i = 0; i < this.NumColumns; ++i)
					{
						for (int j = i + 1; j < this.NumColumns; ++j)
						{
							Vector vec = this.Positive.Vectors[this.Positive.GetVectorIndex(i, j)];

							if (combination[i])
							{
								if (combination[j])
								{
									value += vec.DistHorRR.StdDev * parameters.LeftAlignmentBias * parameters.LeftAlignmentBias;
								}
								else
								{
									value += vec.DistHorRL.StdDev * parameters.LeftAlignmentBias;
								}
							}
							else
							{
								if (combination[j])
								{
									value += vec.DistHorLR.StdDev * parameters.LeftAlignmentBias;
								}
								else
								{
									value += vec.DistHorLL.StdDev;
								}
							}
						}
					}

					// better than anything before?
					if (value < bestValue)
					{
						// Strict less-than keeps the earliest combination on ties; combination 0,
						// all left, is tried first.
						bestValue = value;
						bestCombination = combination;
					}
				}

				// set values
				for (int i = 0; i < bestCombination.Length; ++i)
				{
					// true maps to Right and false to Left, written into this model's own
					// descriptions.
					Alignment align = bestCombination[i] ? Alignment.Right : Alignment.Left;
					this.ColumnDescriptions[i].Alignment = align;
					trace("Column " + this.ColumnDescriptions[i].Name + ": Assuming alignment " + align.ToString(), 6);
				}
			}
		}

		/// <summary>
		/// Writes a readable summary: row counts, each column's name, page flag and alignment, then
		/// both half models through their own Dump.
		/// </summary>
		public void Dump(StreamWriter sw, FulltextContainer pages)
		{
			sw.WriteLine("Model begin: {0}", this.Id);
			sw.WriteLine("\tSuccessfulRows: {0}", this.NumSuccessfulRows);
			sw.WriteLine("\tTrainedRowsPositive: {0}", this.Positive.NumTrainedRows);
			sw.WriteLine("\tTrainedRowsNegative: {0}", this.Negative.NumTrainedRows);

			for (int i = 0; i < this.ColumnDescriptions.Length; ++i)
			{
				sw.WriteLine("\tColumn '{0}', onFollowingPage '{1}', alignment '{2}'", ColumnDescriptions[i].Name, ColumnDescriptions[i].OnFollowingPage, ColumnDescriptions[i].Alignment);
			}

			sw.WriteLine("\tPositive");
			this.Positive.Dump(sw, pages);
			sw.WriteLine("\tNegative");
			this.Negative.Dump(sw, pages);
		}

		/// <summary>
		/// Fills unusually large gaps between accepted lines with the best-placed dubious line.
		/// Gaps are visited from the middle outward; a gap qualifies when adding it pushes
		/// lineDist's maximum deviation to MaxLineDistDeviation or beyond and it exceeds the
		/// average. The dubious line nearest the gap's midpoint is inserted only if its two new
		/// distances keep the deviation under the limit. Both lists are changed in place.
		/// </summary>
		internal void TryToFillInSomeDubiousLines(List<TableLine> lines, List<TableLine> dubiousLines, TableParams parameters)
		{
			// where to search
			var investigated = new bool[lines.Count - 1].ToList();

			// median of line distances, but this often fails
			int medianDistance = StatisticsNumber.GetMedian(GetLineDistances(lines).ToList());
			// lineDist starts from one sample, the median spacing between successive lines on the
			// same page.
			StatisticsNumber lineDist = new StatisticsNumber(0);
			lineDist.Add(medianDistance);

			// Runs until the dubious lines are used up or every gap has been visited; GetClosest
			// takes the dubious lines it considers out of the list.
			while (dubiousLines.Any())
			{
				// find a gap to fill
				var index = GetNextIndex(investigated);
				if (index == -1)
				{
					return;
				}
				// look at the gap
				int topOfGap = lines[index].Top;
				// The gap spans from the top of line index to the top of the line after it.
				int bottomOfGap = lines[index + 1].Top;
				int gap = bottomOfGap - topOfGap;

				// gap deviates from the line distances
				lineDist.Add(gap);
				lineDist.Update(parameters);
				// A gap that fits the spacing stays in lineDist and is skipped.
				if (Math.Abs(lineDist.GetMaxDeviation()) < parameters.MaxLineDistDeviation)
				{
					continue;
				}

				// and is larger than usual
				if (gap <= lineDist.Average)
				{
					// A gap no larger than the average also stays in lineDist; only an oversized
					// gap is removed again before the search.
					continue;
				}

				// remove gap
				lineDist.RemoveLast();

				// try to find something in it
				int desiredTop = (topOfGap + bottomOfGap) / 2;
				// Candidates must lie below the bottom of line index and above the next line's
				// top; the one closest to the midpoint is returned.
				var fitting = this.GetClosest(dubiousLines, lines[index].Bottom, bottomOfGap, desiredTop, parameters);
				if (fitting == null)
				{
					continue;
				}

				// check line distances
				int dist1 = fitting.Top - topOfGap;
				int dist2 = bottomOfGap - fitting.Top;
				// The candidate must start strictly between the two tops.
				if (dist1 <= 0 || dist2 <= 0)
				{
					continue;
				}
				lineDist.Add(dist1);
				lineDist.Add(dist2);
				lineDist.Update(parameters);
				// Both trial distances are removed again when they break the spacing.
				if (Math.Abs(lineDist.GetMaxDeviation()) >= parameters.MaxLineDistDeviation)
				{
					lineDist.RemoveLast();
					lineDist.RemoveLast();
					continue;
				}

				// it works
				lines.Insert(index + 1, fitting);
				// The filled gap splits into two: its entry shifts to index + 1 and a new true
				// goes in at index, so neither half is visited again.
				investigated.Insert(index, true);
			}
		}

		/// <summary>
		/// Returns the next unvisited gap, marking it visited, in an order that spirals out from
		/// the middle, or -1 when none is left. With 5 entries the order is 2, 1, 3, 0, 4; with 4
		/// entries it is 1, 2, 0, 3.
		/// </summary>
		private static int GetNextIndex(List<bool> investigated)
		{
			int multi = 1;
			int sign = investigated.Count % 2 == 0 ? 1 : -1;
			int center = (investigated.Count - 1) / 2;
			while (center >= 0)
			{
				if (!investigated[center])
				{
					investigated[center] = true;
					return center;
				}

				center += sign * multi;
				sign *= -1;
				multi++;
			}
			return -1;
		}

		/// <summary>
		/// Moves every line lying fully between topOfGap and bottomOfGap out of the passed list,
		/// removes overlaps among them with this model, and returns the one whose Top is closest to
		/// desiredTop, or null. Lines taken out but not chosen are not put back. Nothing is moved
		/// when desiredTop is not strictly inside the gap.
		/// </summary>
		private TableLine GetClosest(List<TableLine> lines, int topOfGap, int bottomOfGap, int desiredTop, TableParams parameters)
		{
			TableLine best = null;
			if (desiredTop > topOfGap && desiredTop < bottomOfGap)
			{
				// These are the ones in between
				var dubious = new List<TableLine>(lines.Count);
				for (int i = 0; i < lines.Count; )
				{
					if (lines[i].Top >= topOfGap && lines[i].Bottom <= bottomOfGap)
					{
						dubious.Add(lines[i]);
						lines.RemoveAt(i);
					}
					else
					{
						i++;
					}
				}

				// Consider them all
				dubious = TableAlgorithm.RemoveOverlappingLines(dubious, new TableModel[] { this }, parameters);
				int bestDist = int.MaxValue;
				// Strict less-than keeps the first of equally close lines.
				for (int i = 0; i < dubious.Count; ++i)
				{
					int dist = Math.Abs(dubious[i].Top - desiredTop);
					if (dist < bestDist)
					{
						best = dubious[i];
						bestDist = dist;
					}
				}
			}
			return best;
		}

		/// <summary>
		/// Grows each start line into a full line through the positive half model and returns the
		/// distinct results in start-line order.
		/// </summary>
		public List<TableLine> FindLineCandidates(TableLine[] startLines, GeowordStore store, GeowordStore storeNextPage, bool considerContext, TableParams parameters)
		{
			List<TableLine> constructedLines = new List<TableLine>();
			for (int i = 0; i < startLines.Length; ++i)
			{
				// Only start lines without a creator or created by this model are grown.
				if (startLines[i].CreatorModelId != null && startLines[i].CreatorModelId != this.Id)
				{
					// cannot assume subsequent lines do not belong to model
					continue;
				}

				// Confirmed start lines are taken as they are, without construction or the
				// duplicate check.
				if (startLines[i].Confirmed) // complexmodel
				{
					constructedLines.Add(startLines[i]);
					continue;
				}

				// potential context limits
				int topLimit = int.MinValue;
				int bottomLimit = int.MaxValue;
				// Limits from neighbouring start lines apply only when context is wanted and the
				// next start line is on the same page, so the last start line is never limited.
				if (considerContext && i < startLines.Length - 1)
				{
					if (startLines[i].PageNumber == startLines[i + 1].PageNumber)
					{
						GetLimits(startLines, i, parameters, out topLimit, out bottomLimit);
					}
				}

				TableLine cand = ConstructLine(startLines[i], topLimit, bottomLimit, store, storeNextPage, parameters);
				// A start line without any present cell gives null; a result equal to one already
				// found is dropped.
				if (cand != null && LineIsNew(cand, constructedLines))
				{
					if (considerContext)
					{
						// Expansions use bottomLimit from the context limits.
						AddExpansions(store, storeNextPage, cand, bottomLimit, parameters);
					}
					constructedLines.Add(cand);
				}
			}
			return constructedLines;
		}

		/// <summary>
		/// Gives each cell an enlarged alternative in cell.Expanded: rightward up to just before
		/// the next cell, downward to bottomLimit, each only where the column's learned ExpandRight
		/// or ExpandBottom decision says so.
		/// </summary>
		private static void AddExpansions(GeowordStore storeThisPage, GeowordStore storeNextPage, TableLine line, int bottomLimit, TableParams parameters)
		{
			for (int j = 0; j < line.Cells.Length; ++j)
			{
				TableCell cell = line.Cells[j];
				if (cell == null)
				{
					continue;
				}
				// Cells of following-page columns read from the next page's store; without that
				// store they are left as they are.
				GeowordStore store = cell.ColumnDescription.OnFollowingPage ? storeNextPage : storeThisPage;
				if (store == null)
				{
					continue;
				}

				// decide expansion direction
				int rightLimit = int.MaxValue;
				if (j < line.Cells.Length - 1)
				{
					TableCell cellRight = line.Cells[j + 1];
					// A right limit exists only when the right neighbour is present and on the
					// same page as this cell.
					if (cellRight != null && cell.OnFollowingPage == cellRight.OnFollowingPage)
					{
						rightLimit = cellRight.Zone.Left - 1;
					}
				}
				bool expandRight = rightLimit != int.MaxValue && cell.ColumnDescription.ExpandRight.Decide;
				bool expandBottom = bottomLimit != int.MaxValue && cell.ColumnDescription.ExpandBottom.Decide;

				// expand
				if (expandRight || expandBottom)
				{
					TableCell expandedCell = store.ConstructExpandedCell(cell, expandRight ? rightLimit : cell.Zone.Right, expandBottom ? bottomLimit : cell.Zone.Bottom, parameters);
					// The expansion is kept only when it differs from the cell and is not marked
					// as non-normalizable.
					if (!expandedCell.Equals(cell) && expandedCell.IsNormalizable != false)
					{
						cell.Expanded = expandedCell;
					}
				}
			}
		}

		/// <summary>
		/// Clears, in place, the cells of inactive columns in every queued confirmed line.
		/// </summary>
		public void DeleteResultsOfInactiveColumns()
		{
			foreach (TableLine line in this.TempLinesPositive)
			{
				for (int i = 0; i < this.ColumnDescriptions.Length; ++i)
				{
					if (!this.ColumnDescriptions[i].Active)
					{
						line.Cells[i] = null;
					}
				}
			}
		}

		/// <summary>
		/// Spreads a line holding only active-column cells back over all columns, leaving inactive
		/// slots null: actives [true, false, true] and cells [a, b] give [a, null, b]. The line
		/// must hold at least as many cells as there are active columns.
		/// </summary>
		public TableLine InflateLine(TableLine line)
		{
			TableCell[] cells = new TableCell[this.NumColumns];
			int pos = 0;
			for (int i = 0; i < this.NumColumns; ++i)
			{
				if (this.ColumnDescriptions[i].Active)
				{
					cells[i] = line.Cells[pos];
					pos++;
				}
			}
			var inflated = new TableLine(cells, line.PageNumber, line.CreatorModelId);
			return inflated;
		}

		/// <summary>
		/// Vertical bounds for growing line i from its neighbours on the same page: the previous
		/// line's bottom minus CellTolerance above, the next line's top plus CellTolerance below,
		/// each only when the lines do not overlap. Example: previous bottom 200, next top 260,
		/// tolerance 3 give 197 and 263. Any PageBreak other than False leaves both unbounded.
		/// </summary>
		public void GetLimits(TableLine[] lines, int i, TableParams parameters, out int topLimit, out int bottomLimit)
		{
			topLimit = int.MinValue;
			bottomLimit = int.MaxValue;
			if (PageBreak == PageBreak.False)
			{
				if (i > 0)
				{
					if (lines[i - 1].PageNumber == lines[i].PageNumber)
					{
						if (lines[i - 1].Bottom < lines[i].Top)
						{
							topLimit = lines[i - 1].Bottom - parameters.CellTolerance;
						}
					}
				}
				if (i < lines.Length - 1)
				{
					if (lines[i + 1].PageNumber == lines[i].PageNumber)
					{
						if (lines[i + 1].Top > lines[i].Bottom)
						{
							bottomLimit = lines[i + 1].Top + parameters.CellTolerance;
						}
					}
				}
			}
		}

		/// <summary>
		/// Starts lines in the column with SearchOrder 0: TakeWhile counts the columns before it,
		/// so orders [2, 0, 1] give index 1. Each start cell becomes a new TableLine built with the
		/// cell, the store's page, that column index and the column count.
		/// </summary>
		public TableLine[] FindStartLines(TableParams parameters, GeowordStore store, int topLimit)
		{
			int firstActive = this.ColumnDescriptions.TakeWhile(c => c.SearchOrder != 0).Count();
			TableCell[] startCells = this.FindStartCells(this.ColumnDescriptions[firstActive], firstActive, topLimit, store, parameters);
			TableLine[] lines = new TableLine[startCells.Length];
			for (int i = 0; i < startCells.Length; ++i)
			{
				lines[i] = new TableLine(startCells[i], store.PageNumber, firstActive, this.ColumnDescriptions.Length);
			}
			return lines;
		}

		/// <summary>
		/// Find cells matching the start column
		/// </summary>
		private TableCell[] FindStartCells(ColumnDescription col, int colIndex, int topLimit, GeowordStore store, TableParams parameters)
		{
			// Makes a one-word cell for every word at or below topLimit whose horizontal position
			// fits the column, plus an optional second cell per word built from the column's
			// average size; second cells are appended only when no cell with the same zone is
			// already in the list.
			List<TableCell> cells = new List<TableCell>(store.Geowords.Length);
			List<TableCell> secondCells = new List<TableCell>(store.Geowords.Length);
			foreach (Geoword word in store.Geowords)
			{
				if (word.Zone.Top < topLimit)
				{
					continue;
				}

				// fit left and right stat properties
				// only for the first start column
				double leftStat = Math.Abs(col.HorOffsetL.Average - word.Zone.Left);
				double rightStat = Math.Abs(col.HorOffsetR.Average - word.Zone.Right);
				// A word passes when either edge, after subtracting DefaultHorOffset, lies within
				// MaxHorOffsetStddeviations standard deviations of the learned average. Example:
				// average left 50, word left 58, DefaultHorOffset 5, factor 2, deviation 2: 8 - 5
				// = 3 is at most 4, so the word is kept.
				if (!(leftStat - parameters.DefaultHorOffset <= parameters.MaxHorOffsetStddeviations * col.HorOffsetL.StdDev
					|| rightStat - parameters.DefaultHorOffset <= parameters.MaxHorOffsetStddeviations * col.HorOffsetR.StdDev))
				{
					continue;
				}

				// left keys
				store.DetermineLeftKeys(word, out string leftKey, out string leftKey2);

				// assume start column contains one word
				TableCell cell = new TableCell(word, col, leftKey, leftKey2);
				cell.Normalize(new Geoword[] { word });
				if (cell == null)
				{
					continue;
				}
				cells.Add(cell);

				// maybe second start cells?
				TableCell secondCell = ConstructSecondStartCell(word, colIndex, col, store, parameters);
				if (secondCell != null)
				{
					// A second cell with the same zone as the word's own cell adds nothing and is
					// dropped.
					if (secondCell.Zone != cell.Zone)
					{
						secondCells.Add(secondCell);
					}
				}
			}

			// also add second cells where they are not already in the list
			foreach (TableCell second in secondCells)
			{
				bool totallyNew = true;
				for (int i = cells.Count - 1; i >= 0; --i)
				{
					if (cells[i].Zone == second.Zone)
					{
						totallyNew = false;
						break;
					}
				}
				if (totallyNew)
				{
					cells.Add(second);
				}
			}

			return cells.ToArray();
		}

		/// <summary>
		/// Determines the order of searching for columns.
		/// Sets the "SearchOrder" property of every column model
		/// </summary>
		public void DetermineSearchOrder(TableParams parameters)
		{
			// Works on a copy so Positive.ColumnModels keeps its column order.
			var list = new List<ColumnModel>(this.Positive.ColumnModels);
			// list must not be empty
			if (!list.Any())
			{
				return;
			}

			// first choose the ColumnModel with the smallest horOffsets (at least left or right)
			// if there is none, choose the first one for best backwards adaptation
			list.Sort(new ColumnModelComparerBySearchOrder(parameters));
			// When the top-ranked column has an average left offset of 0, the original column
			// order is restored, making column 0 the start column.
			if (list[0].Description.HorOffsetL.Average == 0)
			{
				list = new List<ColumnModel>(this.Positive.ColumnModels);
			}

			// now store the search order in the corresponding ColumnDescription
			for (int i = 0; i < list.Count; ++i)
			{
				list[i].Description.SearchOrder = i;
			}

			// if the last one is unknown, it should be a description
			ColumnModel last = list[this.Positive.ColumnModels.Length - 1];
			if (last.Description.Type == TableItemType.Generic)
			{
				last.Description.Type = TableItemType.Description;
			}
		}

		/// <summary>
		/// With more than two columns, deactivates the column searched last and activates all
		/// others; with two or fewer, activates every column.
		/// </summary>
		public void DeactivateLastColumn()
		{
			for (int i = 0; i < this.ColumnDescriptions.Length; ++i)
			{
				if (this.ColumnDescriptions.Length > 2 && this.ColumnDescriptions[i].SearchOrder == this.ColumnDescriptions.Length - 1)
				{
					this.ColumnDescriptions[i].Active = false;
				}
				else
				{
					this.ColumnDescriptions[i].Active = true;
				}
			}
		}

		public void SetAllColumnsActive()
		{
			foreach (ColumnDescription col in this.ColumnDescriptions)
			{
				col.Active = true;
			}
		}

		/// <summary>
		/// Flips every column's Active flag, so calling it twice restores the previous state.
		/// </summary>
		public void ToggleColumnActive()
		{
			foreach (ColumnDescription col in this.ColumnDescriptions)
			{
				col.Active = !col.Active;
			}
		}

		/// <summary>
		/// Compares the active columns of both models pair by pair in order, skipping inactive
		/// ones. Only a mismatching pair gives false; once one model runs out, active columns left
		/// in the other are not compared, so [A, B] coincides with [A, B, C].
		/// </summary>
		public bool CoincidesWith(TableModel comp)
		{
			int pos1 = 0;
			int pos2 = 0;
			while (pos1 < this.ColumnDescriptions.Length && pos2 < comp.ColumnDescriptions.Length)
			{
				if (!this.ColumnDescriptions[pos1].Active)
				{
					pos1++;
					continue;
				}
				if (!comp.ColumnDescriptions[pos2].Active)
				{
					pos2++;
					continue;
				}

				if (!this.ColumnDescriptions[pos1].Equals(comp.ColumnDescriptions[pos2]))
				{
					return false;
				}
				pos1++;
				pos2++;
			}
			return true;
		}

		/// <summary>
		/// Construct a new line by expanding a start (while)line
		/// </summary>
		private TableLine ConstructLine(TableLine startLine, int topLimit, int bottomLimit, GeowordStore store, GeowordStore storeNextPage, TableParams parameters)
		{
			// Construction goes through the positive half model with this model, both limits and
			// both stores; a start line with no present cell gives null.
			if (startLine.Cells.Any(x => x != null))
			{
				return this.Positive.ConstructLine(store, storeNextPage, startLine.Cells, this, topLimit, bottomLimit, parameters);
			}
			return null;
		}

		/// <summary>
		/// Try to find a "second start cell" in columnDescription[startCol] at the word [startWord]
		/// </summary>
		private TableCell ConstructSecondStartCell(Geoword startWord, int startCol, ColumnDescription startColDescription, GeowordStore store, TableParams parameters)
		{
			ColumnModel colModel = this.Positive.ColumnModels[startCol];
			int height = (int)colModel.Height.Average;
			// The expected box has the column's average size and is centred vertically on the
			// word: top 100, height 10 and average height 30 give top 90.
			int top = startWord.Zone.Top + (int)((startWord.Zone.Height - colModel.Height.Average) / 2);
			int width = (int)(colModel.Width.Average);
			// When the alignment casts to 0 the box shares the word's left edge; otherwise it
			// shares the right edge, starting at word left plus word width minus average width.
			Rectangle rect = new Rectangle(
				((int)startColDescription.Alignment == 0) ? startWord.Zone.Left : startWord.Zone.Left + (startWord.Zone.Width - (int)colModel.Width.Average),
				top,
				width,
				height
			);

			// A fresh vector trained on this single word-to-box pair feeds PredictCell, which
			// yields the inner and outer search rectangles and the allowed distances that GetCell
			// uses.
			Vector vec = new Vector(parameters.StartDeviationVectorHor, parameters.StartDeviationVectorVer);
			vec.Train(startWord.Zone, rect);
			vec.FinishTrain(parameters);
			Rectangle innerCalc, outerCalc;
			double allowedDistPlus, allowedDistMinus, allowedDistTotal;
			this.Positive.PredictCell(startWord.Zone, vec, startColDescription.Alignment, startCol, parameters,
				out innerCalc, out outerCalc, out allowedDistPlus, out allowedDistMinus, out allowedDistTotal);

			return store.GetCell(innerCalc, outerCalc, allowedDistPlus, allowedDistMinus, allowedDistTotal, new Rectangle[0], colModel, store, parameters);
		}

		/// <summary>
		/// Learns alignments from candidate lines without touching this model's statistics: a
		/// temporary model over the active columns is trained on them, and TrainTable ends with
		/// DecideAlignments; only the resulting Alignment values are copied back, matched by column
		/// name.
		/// </summary>
		public void EstimateAlignments(TableLine[] lineCandidates, FulltextContainer pages, TableParams parameters)
		{
			ColumnDescription[] activeColumns = this.ColumnDescriptions.Where(x => x.Active).ToArray();
			if (activeColumns.Any())
			{
				// new training model
				TableModel trainingModel = new TableModel(activeColumns, parameters, this.trace);

				// new product lines
				foreach (TableLine line in lineCandidates)
				{
					TableLine reduced = line.Reduce(activeColumns);
					// Marked confirmed so AddRow queues the line as positive.
					reduced.Confirmed = true;
					trainingModel.AddRow(reduced);
				}

				// train
				trainingModel.TrainTable(pages, parameters);

				// reset alignments for columns
				foreach (ColumnDescription tempDescr in trainingModel.ColumnDescriptions)
				{
					// has to be one
					var oldDescr = this.ColumnDescriptions.Where(x => x.Name == tempDescr.Name).Single();
					oldDescr.Alignment = tempDescr.Alignment;
				}
			}
		}

		/// <summary>
		/// Completes both halves, the line spacing and every column; TrainTable calls it after the
		/// lines and global properties are trained.
		/// </summary>
		internal void FinishTrain(TableParams parameters)
		{
			this.Positive.FinishTrain(parameters);
			this.Negative.FinishTrain(parameters);
			LineDistance.Update(parameters);
			foreach (ColumnDescription col in this.ColumnDescriptions)
			{
				col.FinishTrain(parameters);
			}
		}

		/// <summary>
		/// True only when the line holds exactly one cell per column and each cell's description
		/// equals the column at its position; a model without columns fits nothing.
		/// </summary>
		public bool Fits(TableLine cand)
		{
			if (this.NumColumns == 0)
			{
				return false;
			}
			if (this.NumColumns != cand.Cells.Length)
			{
				return false;
			}
			for (int i = 0; i < this.NumColumns; ++i)
			{
				if (!this.ColumnDescriptions[i].Equals(cand.Cells[i].ColumnDescription))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Same test as Fits, but against the active columns only, in order, for lines that hold
		/// just active-column cells.
		/// </summary>
		public bool Fits_OnlyActiveColumns(TableLine cand)
		{
			if (this.NumActiveColumns == 0)
			{
				return false;
			}
			if (this.NumActiveColumns != cand.Cells.Length)
			{
				return false;
			}
			int pos = 0;
			foreach (ColumnDescription col in this.ColumnDescriptions)
			{
				if (col.Active)
				{
					if (!col.Equals(cand.Cells[pos].ColumnDescription))
					{
						return false;
					}
					pos++;
				}
			}
			return true;
		}

		/// <summary>
		/// Checks that the line's cells interleave this model's columns and the shared model's
		/// columns, each in its own order, with no cell left over; a cell is matched to this model
		/// first when both could take it. Example: this [A, C], shared [B], line [A, B, C]: A goes
		/// to this, B to shared, C to this, giving true.
		/// </summary>
		public bool Fits(TableModel shared, TableLine cand)
		{
			if (cand.Cells.Length == 0)
			{
				return false;
			}

			if (this.NumColumns + shared.NumColumns != cand.Cells.Length)
			{
				return false;
			}

			int posThis = 0;
			int posShared = 0;
			for (int i = 0; i < cand.Cells.Length; ++i)
			{
				if (posThis < this.ColumnDescriptions.Length && this.ColumnDescriptions[posThis].Equals(cand.Cells[i].ColumnDescription))
				{
					posThis++;
				}
				else if (posShared < shared.ColumnDescriptions.Length && shared.ColumnDescriptions[posShared].Equals(cand.Cells[i].ColumnDescription))
				{
					posShared++;
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Fills a result only for cell-wise features and computes its likelihood against the
		/// positive column model at columnIndex; line-wise slots stay null.
		/// </summary>
		public void InitCellFeatureResults(TableCell cell, int columnIndex, GeowordStore store, TableParams parameters)
		{
			cell.FeatureResults = new IFeatureResult[this.Features.Length];
			for (int j = 0; j < this.Features.Length; ++j)
			{
				if (Features[j].IsCellwise())
				{
					cell.FeatureResults[j] = Features[j].CreateFeatureResult(cell, store, parameters);
					Features[j].ComputeCellLikelihood(cell.FeatureResults[j], this.Positive.ColumnModels[columnIndex], parameters);
				}
			}
		}

		/// <returns>false if no configured columns found</returns>
		public bool ApplyConfiguration(ColumnDescription[] configuredColumns)
		{
			// Copies Type and Cut from each configured column onto this model's column of the same
			// name, and for a TableModelGlobal onto its column models too. Names without a match
			// are ignored; a name matching more than once makes SingleOrDefault throw.
			bool success = false;
			foreach (ColumnDescription conf in configuredColumns)
			{
				ColumnDescription found = ColumnDescriptions.Where(x => x.Name == conf.Name).SingleOrDefault();
				if (found != null)
				{
					found.Type = conf.Type;
					found.Cut = conf.Cut;
					success = true;
				}

				// additionally for complex models
				if (this is TableModelGlobal)
				{
					ColumnModelGlobal cmg = ((TableModelGlobal)this).ColumnModels.Where(x => x.Description.Name == conf.Name).SingleOrDefault();
					if (cmg != null)
					{
						cmg.Description.Type = conf.Type;
						cmg.Description.Cut = conf.Cut;
						success = true;
					}
				}
			}
			return success;
		}

		/// <summary>
		/// Linear scan comparing by TableLine.Equals.
		/// </summary>
		public static bool LineIsNew(TableLine newLine, IEnumerable<TableLine> lines)
		{
			foreach (TableLine cand in lines)
			{
				if (newLine.Equals(cand))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Appends the other model's queued lines only; its trained statistics are not merged.
		/// </summary>
		public void Merge(TableModel model)
		{
			this.TempLinesPositive.AddRange(model.TempLinesPositive);
			this.TempLinesNegative.AddRange(model.TempLinesNegative);
		}

		/// <summary>
		/// Trims unconfirmed lines at both ends of a list ordered by Top whose spacing to the
		/// neighbour exceeds round(average + OutlierFactorTAC × deviation) of the trained spacing.
		/// Example: average 20, deviation 2, factor 3 give 26; tops [10, 50, 70, 90] lose the
		/// unconfirmed 10 since 40 &gt; 26, then 20 stops the trimming. A confirmed line or normal
		/// spacing stops each end. Without spacing data the list comes back unchanged.
		/// </summary>
		public List<TableLine> RemoveLineOutliers(List<TableLine> lines, TableParams parameters)
		{
			if (this.LineDistance.Any)
			{
				int tentativeLimit = (int)System.Math.Round(LineDistance.Average + parameters.OutlierFactorTAC * LineDistance.StdDev);
				for (int i = 1; i < lines.Count; )
				{
					if (lines[i].Top - lines[i - 1].Top > tentativeLimit)
					{
						if (!lines[i - 1].Confirmed)
						{
							// trained anti-model may not contain these lines
							lines.RemoveAt(i - 1);
							// i stays 1, so the new first pair is checked.
							continue;
						}
					}
					break;
				}
				for (int i = lines.Count - 2; i >= 0; --i)
				{
					if (lines[i + 1].Top - lines[i].Top > tentativeLimit)
					{
						if (!lines[i + 1].Confirmed)
						{
							// trained anti-model may not contain these lines
							lines.RemoveAt(i + 1);
							// continue decrements i, which again points at the pair ending in the
							// new last line.
							continue;
						}
					}
					break;
				}
			}
			return lines;
		}

		/// <summary>
		/// converts [0,inf) to [0,1)
		/// </summary>
		private double ScaleValue(double d)
		{
			// Example: 0 gives 0, 1 gives 0.5, 3 gives 0.75.
			return d / (d + 1);
		}


		/// <summary>
		/// Splits the lines into clusters and keeps only the lines of the best-ranked cluster; an
		/// empty list is returned as it is.
		/// </summary>
		public List<TableLine> SelectBestCluster(TableParams parameters, List<TableLine> lines)
		{
			if (lines.Any())
			{
				//Select Best Cluster of Lines
				List<TableLineCluster> clusters = new List<TableLineCluster>();

				// Nothing in this loop removes lines, so it relies on each TableLineCluster
				// construction taking its lines out of the list.
				while (lines.Any())
				{
					// create a new cluster
					TableLineCluster newCluster = new TableLineCluster(lines, parameters, Features);

					clusters.Add(newCluster);
				}
				// sort the clusters by weight
				clusters.Sort(new TableLineClusterComparer());
				// choose the cluster with the highest weight
				lines = clusters[0].Lines;
				trace("Selected best cluster, now " + lines?.Count + " rows", 6);
			}
			return lines;
		}

		/// <summary>
		/// Confirmed lines train the positive half, the others the negative half.
		/// </summary>
		private void TrainAllLines(FulltextContainer pages, TableParams parameters)
		{
			// train real lines
			foreach (TableLine line in this.TempLinesPositive)
			{
				this.TrainLine(line, false, pages, parameters);
			}
			// train anti lines
			foreach (TableLine line in this.TempLinesNegative)
			{
				this.TrainLine(line, true, pages, parameters);
			}
		}

		/// <summary>
		/// Learns per column whether expanding a cell keeps its text: for each confirmed line the
		/// cell is expanded down to the next line's limit and, with a same-page right neighbour, to
		/// just before it, and each test records whether the Value stayed the same. Expansion
		/// statistics are updated at the end; nothing is trained unless PageBreak is False.
		/// </summary>
		public void TrainExpansions(FulltextContainer pages, TableParams parameters)
		{
			if (this.PageBreak == PageBreak.False)
			{
				for (int i = 0; i < this.TempLinesPositive.Count; ++i)
				{
					TableLine line = this.TempLinesPositive[i];
					if (!line.Confirmed)
					{
						continue;
					}

					// Limits come from the neighbouring queued lines, so their order matters.
					GetLimits(this.TempLinesPositive.ToArray(), i, parameters, out int topLimit, out int bottomLimit);

					for (int j = 0; j < line.Cells.Length; ++j)
					{
						TableCell cell = line.Cells[j];
						// The column is looked up by equal description; Single throws unless
						// exactly one column matches.
						ColumnDescription colDesc = ColumnDescriptions.Where(x => x.Equals(cell.ColumnDescription)).Single();
						if (!colDesc.Active)
						{
							continue;
						}

						// train expansion bottom
						int pageNumber = colDesc.OnFollowingPage ? line.PageNumber + 1 : line.PageNumber;
						// Cells of following-page columns are expanded on the next page's store.
						GeowordStore store = pages.GetNthPage(pageNumber);
						bool train = (store.ConstructExpandedCell(cell, cell.Zone.Right, bottomLimit, parameters).Value == cell.Value);
						colDesc.ExpandBottom.Add(train);

						// train expansion right
						if (j < line.Cells.Length - 1)
						{
							TableCell right = line.Cells[j + 1];
							if (right != null && cell.OnFollowingPage == right.OnFollowingPage)
							{
								int rightLimit = right.Zone.Left - 1;
								// The right test also expands downward when the bottom test kept
								// the text.
								bool trainRight = (store.ConstructExpandedCell(cell, rightLimit, train ? bottomLimit : cell.Zone.Bottom, parameters).Value == cell.Value);
								colDesc.ExpandRight.Add(trainRight);
							}
						}
					}
				}
				foreach (ColumnDescription col in this.ColumnDescriptions)
				{
					col.ExpandBottom.Update();
					col.ExpandRight.Update();
				}
			}
		}

		/// <summary>
		/// Trains each column's horizontal offsets and the line spacing from the queued confirmed
		/// lines.
		/// </summary>
		internal void TrainGlobalProperties()
		{
			TrainHorOffset();
			TrainLineDistances(this.TempLinesPositive);
		}

		/// <summary>
		/// Each queued line needs a non-null cell at every position it holds.
		/// </summary>
		private void TrainHorOffset()
		{
			foreach (TableLine line in this.TempLinesPositive)
			{
				for (int i = 0; i < line.Cells.Length; ++i)
				{
					this.ColumnDescriptions[i].TrainHorOffset(line.Cells[i].Zone);
				}
			}
		}


		/// <summary>
		/// Yields the Top difference of each pair of successive lines on the same page: tops [100,
		/// 120, 145] on one page and [30] on the next give 20 and 25.
		/// </summary>
		public static IEnumerable<int> GetLineDistances(List<TableLine> lines)
		{
			for (int i = 1; i < lines.Count; ++i)
			{
				if (lines[i].PageNumber != lines[i - 1].PageNumber)
				{
					continue;
				}
				int dist = lines[i].Top - lines[i - 1].Top;
				yield return dist;
			}
		}

		/// <summary>
		/// Adds one sample per call, the upper median of the distances: [20, 25] adds 25. With
		/// fewer than two lines on one page nothing is added.
		/// </summary>
		internal void TrainLineDistances(List<TableLine> lines)
		{
			List<int> deltas = GetLineDistances(lines).ToList();
			if (deltas.Count > 0)
			{
				int med = GetMedian(deltas);
				this.LineDistance.Add(med);
			}
		}

		/// <summary>
		/// Full training run over the queued lines; the order matters, since FinishTrain completes
		/// the statistics that DecideAlignments then reads from the positive vectors.
		/// </summary>
		public virtual void TrainTable(FulltextContainer pages, TableParams parameters)
		{
			// sort in case of expansion
			this.TempLinesPositive.Sort(new TableLineComparerByVerPos());
			this.TempLinesNegative.Sort(new TableLineComparerByVerPos());

			// train cell properties and anti-lines
			TrainAllLines(pages, parameters);

			// complete training
			TrainGlobalProperties();
			FinishTrain(parameters);

			DecideAlignments(parameters);
		}

		/// <summary>
		/// Throws when the model has no columns; the half model is told whether PageBreak is True0.
		/// </summary>
		internal void TrainLine(TableLine line, bool anti, FulltextContainer pages, TableParams parameters)
		{
			if (this.NumColumns == 0)
			{
				throw new InvalidOperationException("Call TableModel:Init first");
			}
			if (anti)
			{
				this.Negative.TrainLine(line, this.PageBreak == PageBreak.True0, pages, parameters);
			}
			else
			{
				this.Positive.TrainLine(line, this.PageBreak == PageBreak.True0, pages, parameters);
			}
		}

		/// <summary>
		/// True for a shared-cells model, or for a remainder model whose shared partner is in the
		/// given list.
		/// </summary>
		public bool InvolvesComplexModel(IEnumerable<TableModel> tableModels)
		{
			return this.Id.EndsWith(TableModel.SharedCellsModelSuffix)
				|| tableModels.Any(x => x.Id == this.Id + TableModel.SharedCellsModelSuffix);
		}

		public override string ToString()
		{
			return $"{Id}, {ColumnDescriptions.Length} cols";
		}

		#region Serialization

		/// <summary>
		/// Writes Id, page break as int, successful row count, each column, line spacing, then the
		/// positive and negative halves, joined with '◆'; this is the version 10 and later layout
		/// that Deserialize reads back.
		/// </summary>
		public virtual string Serialize()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(this.Id);
			sb.Append('◆');
			sb.Append((int)this.PageBreak);
			sb.Append('◆');
			sb.Append(this.NumSuccessfulRows);
			sb.Append('◆');
			foreach (var col in this.ColumnDescriptions)
			{
				sb.Append(col.Serialize());
				sb.Append('◆');
			}
			sb.Append(this.LineDistance.Serialize());
			sb.Append('◆');
			sb.Append(this.Positive.Serialize());
			sb.Append('◆');
			sb.Append(this.Negative.Serialize());

			return sb.ToString();
		}

		/// <summary>
		/// Reads one model written by Serialize or by the TableModelGlobal equivalent; versions
		/// newer than CurrentModelVersion and data without columns throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static TableModel Deserialize(int modelVersion, string str, TableParams parameters, TraceDelegate trace)
		{
			if (modelVersion > CurrentModelVersion)
			{
				throw new ArgumentOutOfRangeException("Cannot deserialize to TableModel because model version is too recent: " + modelVersion);
			}

			string[] segms = str.Split('◆');
			if (!segms.Any())
			{
				throw new ArgumentOutOfRangeException("Cannot deserialize to TableModel because of insufficient data: " + str);
			}
			string modelId = segms[0];
			segms = segms.Skip(1).ToArray();

			TableModel tableModel = null;
			// A GlobalPrefix on the Id routes to TableModelGlobal with the prefix removed.
			if (modelId.StartsWith(TableModel.GlobalPrefix))
			{
				modelId = modelId.Substring(TableModel.GlobalPrefix.Length);
				tableModel = TableModelGlobal.Deserialize(modelVersion, modelId, segms, parameters, trace);
			}
			else
			{
				tableModel = Deserialize(modelVersion, modelId, segms, parameters, trace);
			}
			if (tableModel == null)
			{
				throw new ArgumentOutOfRangeException("Cannot deserialize to TableModel: " + str);
			}
			return tableModel;
		}

		/// <summary>
		/// The segments after the Id hold the non-column items plus one per column, so the column
		/// count comes from how many non-column items the version wrote: 5 from version 10 (page
		/// break, row count, spacing, two halves), 9 in version 9 (plus four offsets), 8 in version
		/// 8 (no row count), 6 in versions 6 and 7 (two offsets) and 5 before 6 (no page break).
		/// Example: version 11 with 8 segments gives 3 columns.
		/// </summary>
		private static TableModel Deserialize(int modelVersion, string modelId, string[] segms, TableParams parameters, TraceDelegate trace)
		{
			int itemsBeforeColumns = 5;
			if (modelVersion < 10)
			{
				itemsBeforeColumns = 9;
				if (modelVersion < 9)
				{
					itemsBeforeColumns = 8;
					if (modelVersion < 8)
					{
						itemsBeforeColumns = 6;
						if (modelVersion < 6)
						{
							itemsBeforeColumns = 5;
						}
					}
				}
			}
			// Without at least one column segment no model can be built; null makes the caller
			// throw.
			if (segms.Length <= itemsBeforeColumns)
			{
				return null;
			}

			int pos = 0;
			PageBreak pageBreak = PageBreak.False;
			if (modelVersion >= 6)
			{
				pageBreak = (PageBreak)int.Parse(segms[pos++]);
			}
			int numSuccessfulRows = 0;
			if (modelVersion >= 9)
			{
				numSuccessfulRows = int.Parse(segms[pos++]);
			}
			// columns first
			int numberOfColumns = segms.Length - itemsBeforeColumns;
			ColumnDescription[] columnDescriptions = new ColumnDescription[numberOfColumns];
			for (int i = 0; i < numberOfColumns; ++i)
			{
				columnDescriptions[i] = ColumnDescription.Deserialize(modelVersion, segms[pos++], parameters);
			}

			// stat properties were deleted from table header. Load them into first and last column
			if (modelVersion < 10)
			{
				columnDescriptions[0].HorOffsetL.Deserialize(modelVersion, segms[pos++], parameters);
				columnDescriptions[0].HorOffsetR.Deserialize(modelVersion, segms[pos++], parameters);
				if (modelVersion >= 8)
				{
					columnDescriptions[numberOfColumns - 1].HorOffsetL.Deserialize(modelVersion, segms[pos++], parameters);
					columnDescriptions[numberOfColumns - 1].HorOffsetR.Deserialize(modelVersion, segms[pos++], parameters);
				}
			}

			// The constructor stores clones of the read descriptions and builds empty halves,
			// which the lines below replace.
			TableModel tableModel = new TableModel(columnDescriptions, parameters, pageBreak, trace) { Id = modelId, NumSuccessfulRows = numSuccessfulRows };

			tableModel.LineDistance.Deserialize(modelVersion, segms[pos++], parameters);
			// The halves are read against the model's stored descriptions, not the array read
			// above.
			tableModel.Positive = TableHalfModel.Deserialize(modelVersion, segms[pos++], tableModel.ColumnDescriptions, parameters);
			tableModel.Negative = TableHalfModel.Deserialize(modelVersion, segms[pos++], tableModel.ColumnDescriptions, parameters);

			// shortcut for versions with missing row size counting
			if (modelVersion < 9)
			{
				tableModel.NumSuccessfulRows = tableModel.Positive.NumTrainedRows + tableModel.Negative.NumTrainedRows;
			}
			
			//shortcut for old version of serialization
			if (modelVersion == 1)
			{
				tableModel.Negative.NumTrainedRows = 1;
			}

			return tableModel;
		}
		#endregion

		/// <summary>
		/// Keeps the result of Clone(parameters) for each description in a new array rather than
		/// the caller's array.
		/// </summary>
		protected void SetColumnDescriptions(ColumnDescription[] columnDescriptions, TableParams parameters)
		{
			this.ColumnDescriptions = new ColumnDescription[columnDescriptions.Length];
			for (int i = 0; i < columnDescriptions.Length; ++i)
			{
				this.ColumnDescriptions[i] = columnDescriptions[i].Clone(parameters);
			}
		}

		/// <summary>
		/// Output is the current version number followed by each serialized model, each preceded by
		/// '■', as in "11■model1■model2".
		/// </summary>
		public static string SerializeModels(IEnumerable<TableModel> tableModels)
		{
			string modelVersionStr = TableModel.CurrentModelVersion.ToString();
			StringBuilder sb = new StringBuilder();
			sb.Append(modelVersionStr);
			foreach (var tableModel in tableModels)
			{
				sb.Append('■');
				sb.Append(tableModel.Serialize());
			}
			return sb.ToString();
		}

		/// <summary>
		/// Requires at least one configured column; models whose columns match none of the
		/// configured names are dropped with a trace message.
		/// </summary>
		public static TableModel[] DeserializeModels(string str, ColumnDescription[] configuredColumns, TableParams parameters, TraceDelegate trace)
		{
			if (configuredColumns.Length == 0)
			{
				throw new ArgumentOutOfRangeException("No table columns configured");
			}
			List<TableModel> tableModels = DeserializeModels(str, parameters, trace);
			for (int i = 0; i < tableModels.Count; )
			{
				if (tableModels[i].ApplyConfiguration(configuredColumns))
				{
					i++;
				}
				else
				{
					tableModels.RemoveAt(i);
					trace("Ignored table model since it is incompatible with configuredColumns", 2);
				}
			}
			return tableModels.ToArray();
		}

		/// <summary>
		/// Returns an empty list for null or empty input. An unreadable version is traced and left
		/// at 0, and each model that fails to deserialize is traced and skipped, so the remaining
		/// models are still returned.
		/// </summary>
		public static List<TableModel> DeserializeModels(string str, TableParams parameters, TraceDelegate trace)
		{
			List<TableModel> tableModels = new List<TableModel>();
			if (!string.IsNullOrEmpty(str))
			{
				string[] splitList = str.Split('■');
				int version = 0;
				try
				{
					version = int.Parse(splitList[0]);
				}
				catch (Exception ex)
				{
					// model too old?
					trace("Could not read model version. " + ex.Message + " : " + str, 1);
				}
				for (int i = 1; i < splitList.Length; ++i)
				{
					try
					{
						var tableModel = TableModel.Deserialize(version, splitList[i], parameters, trace);
						tableModels.Add(tableModel);
					}
					catch (Exception ex)
					{
						trace("Could not deserialize model. " + ex.Message + " : " + str, 1);
					}
				}
			}
			return tableModels;
		}

		/// <summary>
		/// Yields all 2^n true/false patterns, bit i of the counter giving column i: for 2 columns
		/// [F, F], [T, F], [F, T], [T, T]. Combination 0 is all false.
		/// </summary>
		internal static IEnumerable<bool[]> AlignmentCombinations(int numColumns)
		{
			int maxI = 1 << numColumns; // 2^numColumns
			for (int combination = 0; combination < maxI; ++combination)
			{
				bool[] bools = new bool[numColumns];
				int comb = combination;
				int cur = 1;
				for (int i = 0; i < numColumns; ++i)
				{
					bools[i] = (comb & cur) > 0;
					cur <<= 1;
				}
				yield return bools;
			}
		}
	}
}
