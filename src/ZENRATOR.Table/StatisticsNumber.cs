using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ZENRATOR.Table
{
	/// <summary>
	/// A learned number: the last <see cref="HistorySize"/> values of a measure (a width, a
	/// distance, a count), their average and standard deviation. Until enough values are known
	/// the start deviation weighs in like one value, so a few examples do not make the model
	/// too strict. Likelihoods are relative to the average: 1 at the average, less further away.
	/// </summary>
	public class StatisticsNumber
	{
		public const int HistorySize = 20;
		const double MinLikelihood = 0.01;
		const double MaxLikelihood = 100.0;
		const char Separator = ';';

		readonly double startDeviation;
		readonly bool startDeviationIsMinimum;
		List<double> history = new List<double>(HistorySize);

		public StatisticsNumber(double startDeviation) : this(startDeviation, false)
		{
		}

		/// <param name="startDeviationIsMinimum">The deviation never falls below the start deviation
		/// (for counts, which often repeat one value).</param>
		public StatisticsNumber(double startDeviation, bool startDeviationIsMinimum)
		{
			this.startDeviation = startDeviation;
			this.startDeviationIsMinimum = startDeviationIsMinimum;
			StdDev = startDeviation;
		}

		public double Average { get; private set; }
		public double StdDev { get; private set; }
		public int Count { get { return history.Count; } }
		public bool Any { get { return history.Count > 0; } }

		/// <summary>
		/// Values above the average cost nothing (such as more whitespace than usual).
		/// </summary>
		public bool NoCostsForLargerValue { get; set; }

		public void Add(double value)
		{
			if (history.Count >= HistorySize)
				history.RemoveAt(0);
			history.Add(value);
		}

		public void RemoveLast()
		{
			if (history.Count > 0)
				history.RemoveAt(history.Count - 1);
		}

		/// <summary>
		/// Computes average and deviation from the values known.
		/// </summary>
		public void Update(TableParams parameters)
		{
			if (history.Count == 0)
			{
				Average = 0;
				StdDev = startDeviation;
				return;
			}
			Average = history.Average();
			double squares = history.Sum(v => (v - Average) * (v - Average));
			// The start deviation counts as one more value.
			double deviation = Math.Sqrt((squares + startDeviation * startDeviation) / history.Count);
			StdDev = startDeviationIsMinimum ? Math.Max(deviation, startDeviation) : deviation;
		}

		/// <summary>
		/// The known value that lies furthest from the average, as its signed difference.
		/// </summary>
		public double GetMaxDeviation()
		{
			double max = 0;
			foreach (double v in history)
				if (Math.Abs(v - Average) > Math.Abs(max))
					max = v - Average;
			return max;
		}

		/// <summary>
		/// Widens the deviation by the start deviation (a model taken over from another layout).
		/// </summary>
		public void IncreaseVariance(TableParams parameters)
		{
			StdDev = Math.Sqrt(StdDev * StdDev + startDeviation * startDeviation);
		}

		/// <summary>
		/// The statistics of the negated values (a distance measured the other way round).
		/// </summary>
		public StatisticsNumber Invert()
		{
			var result = new StatisticsNumber(startDeviation, startDeviationIsMinimum) { NoCostsForLargerValue = NoCostsForLargerValue };
			result.history = history.Select(v => -v).ToList();
			result.Average = -Average;
			result.StdDev = StdDev;
			return result;
		}

		public double GetLikelihood(double value, TableParams parameters)
		{
			if (NoCostsForLargerValue && value > Average)
				return 1.0;
			return GetLikelihood(value, Average, StdDev, parameters);
		}

		/// <summary>
		/// The probability that the value belongs to this model rather than to the anti model,
		/// each weighted by the rows it learned.
		/// </summary>
		public double GetProbability(double value, StatisticsNumber anti, int numTrainedRows, int numTrainedRowsAnti, TableParams parameters)
		{
			return GetProbability(GetLikelihood(value, parameters), anti.GetLikelihood(value, parameters), numTrainedRows, numTrainedRowsAnti);
		}

		/// <summary>
		/// The normal density at the value relative to its top, limited.
		/// </summary>
		public static double GetLikelihood(double value, double average, double stdDev, TableParams parameters)
		{
			double sigma = Math.Max(stdDev, 1.0);
			double z = (value - average) / sigma;
			return LimitLikelihood(Math.Exp(-0.5 * z * z), parameters);
		}

		public static double LimitLikelihood(double likelihood, TableParams parameters)
		{
			return Math.Min(MaxLikelihood, Math.Max(MinLikelihood, likelihood));
		}

		/// <summary>
		/// Bayes' rule with the trained rows as priors (one more each, so an untrained side counts).
		/// </summary>
		public static double GetProbability(double likelihood, double dislikelihood, int numTrainedRows, int numTrainedRowsAnti)
		{
			double pos = likelihood * (numTrainedRows + 1);
			double neg = dislikelihood * (numTrainedRowsAnti + 1);
			return pos + neg > 0 ? pos / (pos + neg) : 0.5;
		}

		public static int GetMedian(List<int> values)
		{
			if (values.Count == 0)
				return 0;
			var sorted = values.OrderBy(v => v).ToList();
			return sorted[sorted.Count / 2];
		}

		public StatisticsNumber Clone(TableParams parameters)
		{
			var clone = new StatisticsNumber(startDeviation, startDeviationIsMinimum) { NoCostsForLargerValue = NoCostsForLargerValue };
			clone.Deserialize(TableModel.CurrentModelVersion, Serialize(), parameters);
			return clone;
		}

		public string Serialize()
		{
			return string.Join(Separator.ToString(), history.Select(v => v.ToString("R", CultureInfo.InvariantCulture)));
		}

		public void Deserialize(int modelVersion, string str, TableParams parameters)
		{
			history = new List<double>(HistorySize);
			if (!string.IsNullOrEmpty(str))
				foreach (string v in str.Split(Separator))
					Add(double.Parse(v, CultureInfo.InvariantCulture));
			Update(parameters);
		}

		public string Dump()
		{
			return string.Format(CultureInfo.InvariantCulture, "avg={0:0.##} dev={1:0.##} n={2}", Average, StdDev, Count);
		}
	}
}
