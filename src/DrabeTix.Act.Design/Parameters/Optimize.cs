using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DrabeTix.Act.Core;
using DrabeTix.Act.Engine;

namespace DrabeTix.Act.Design.Parameters
{
	/// <summary>
	/// Searches the engine settings for the cheapest classification: each try is one classifier
	/// mode, page count and tuning, with global or class specific thresholds. The leave-one-out
	/// results of a setting are computed once by an engine trained with it; the first try is the
	/// module's settings as they are, scored with their own thresholds on the results the analysis
	/// handed in.
	/// </summary>
	internal class Optimize
	{
		private ParameterSerializer cancelParameters;
		private IList<DocumentResult> cancelDocumentResults;
		private List<OptimizeTry> optimizeTries = new List<OptimizeTry>();
		private Dictionary<string, List<DocumentResult>> results = new Dictionary<string, List<DocumentResult>>();
		private int bestTryIndex = -1;

		public float CostFactor { get; set; }
		public int MaximalUsedPages { get; set; }
		public ClassifierMode[] ClassifierModesToTest { get; set; }
		public bool TryTuned { get; set; }
		public bool TryPoorOcrQualityThresholds { get; set; }
		public string PoorOcrQualityClassName { get; set; }
		public IProgressDialog ProgressDialog { get; set; }

		public List<OptimizeTry> OptimzeTries
		{
			get { return optimizeTries; }
		}

		/// <summary>The cheapest computed try whose thresholds may be set, or -1.</summary>
		public int BestTryIndex
		{
			get { return bestTryIndex; }
		}

		public void SetCancelParameterAndClassifiers(ParameterSerializer parameters, IList<DocumentResult> documentResults)
		{
			cancelParameters = parameters;
			cancelDocumentResults = documentResults;
			results.Clear();
			results[Key(parameters)] = new List<DocumentResult>(documentResults);
		}

		public void CreateOptimizeTries(ParameterSerializer parameters)
		{
			optimizeTries.Clear();
			bestTryIndex = -1;
			OptimizeTry asIs = new OptimizeTry(Copy(parameters), this);
			asIs.ThresholdsFixed = true;
			optimizeTries.Add(asIs);
			foreach (ClassifierMode classifierMode in ClassifierModesToTest)
			{
				for (int pages = 1; pages <= MaximalUsedPages; pages++)
				{
					foreach (bool tuned in TryTuned ? new[] { false, true } : new[] { parameters.Tuned })
					{
						foreach (bool classSpecific in new[] { false, true })
						{
							ParameterSerializer tryParameters = Copy(parameters);
							tryParameters.ClassifierMode = classifierMode;
							tryParameters.StopReadingAfterPage = pages;
							tryParameters.Tuned = tuned;
							OptimizeTry optimizeTry = new OptimizeTry(tryParameters, this);
							optimizeTry.ClassSpecificThresholds = classSpecific;
							optimizeTries.Add(optimizeTry);
						}
					}
				}
			}
		}

		/// <summary>The number of settings whose results are still to be computed.</summary>
		public int GetAnalysisToComputeCount()
		{
			HashSet<string> keys = new HashSet<string>();
			foreach (OptimizeTry optimizeTry in optimizeTries)
			{
				string key = Key(optimizeTry.ParameterSerialzer);
				if (!results.ContainsKey(key))
					keys.Add(key);
			}
			return keys.Count;
		}

		public void ComputeMinimalCosts(int index)
		{
			optimizeTries[index].ComputeMinimalCosts();
			FindBestTry();
		}

		/// <summary>Scores the computed tries again, for a changed cost factor.</summary>
		public void UpdateTries()
		{
			foreach (OptimizeTry optimizeTry in optimizeTries)
			{
				if (optimizeTry.Computed)
					optimizeTry.ComputeMinimalCosts();
			}
			FindBestTry();
		}

		public IList<DocumentResult> GetResults(OptimizeTry optimizeTry)
		{
			string key = Key(optimizeTry.ParameterSerialzer);
			List<DocumentResult> documentResults;
			if (!results.TryGetValue(key, out documentResults))
			{
				ActEngine engine = ActEngine.CreateEngine();
				engine.SetProgressDialog(ProgressDialog);
				engine.SetParameters(optimizeTry.ParameterSerialzer, new ParameterEventArgs());
				documentResults = new List<DocumentResult>(engine.Analysis.AnalyzeClassifier(AnalyzeMode.Samples));
				results.Add(key, documentResults);
			}
			return new List<DocumentResult>(documentResults);
		}

		private void FindBestTry()
		{
			bestTryIndex = -1;
			for (int i = 0; i < optimizeTries.Count; i++)
			{
				OptimizeTry optimizeTry = optimizeTries[i];
				if (optimizeTry.Computed && !optimizeTry.ThresholdsFixed &&
					(bestTryIndex < 0 || optimizeTry.MinimalCosts < optimizeTries[bestTryIndex].MinimalCosts))
					bestTryIndex = i;
			}
		}

		private static string Key(ParameterSerializer parameters)
		{
			return parameters.ClassifierMode + " " + parameters.StopReadingAfterPage + " " + parameters.Tuned;
		}

		/// <summary>
		/// A copy of the settings; its classifier cache is a file of its own beside the module's,
		/// so a try never replaces the module's classifier.
		/// </summary>
		private static ParameterSerializer Copy(ParameterSerializer parameters)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(ParameterSerializer));
			StringWriter writer = new StringWriter();
			serializer.Serialize(writer, parameters);
			ParameterSerializer copy = (ParameterSerializer)serializer.Deserialize(new StringReader(writer.ToString()));
			copy.ClassificationType = parameters.ClassificationType;
			if (!string.IsNullOrEmpty(parameters.CacheFileName))
				copy.CacheFileName = Path.ChangeExtension(parameters.CacheFileName, "optimize.bin");
			return copy;
		}
	}
}
