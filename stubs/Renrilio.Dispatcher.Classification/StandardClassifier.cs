// Stand-in for the classification engine's runtime classifier: it scores a page against each
// template by its grey-level thumbnail and reports every template that scores at least the
// template classifier's lower threshold.
using System;
using System.Collections.Generic;
using Renrilio.Dispatcher.DesignTime.Classification.Standard;
using Renrilio.Torravo.DocumentExtraction.Classification;

namespace Renrilio.Dispatcher.Runtime.Classification.Standard
{
	public class StandardTemplateClassifier
	{
		internal StandardTemplateClassifier(StandardTemplate template, double lowerThreshold, double upperThreshold, bool allRotations)
		{
			Template = template;
			LowerThreshold = lowerThreshold;
			UpperThreshold = upperThreshold;
			AllRotations = allRotations;
		}

		public StandardTemplate Template { get; private set; }

		public double LowerThreshold { get; private set; }

		public double UpperThreshold { get; private set; }

		public bool AllRotations { get; private set; }

		/// <summary>
		/// 1 minus the mean grey-level difference, sharpened so that unlike pages fall below 0.5.
		/// </summary>
		public double Score(ClassificationImage image)
		{
			double difference = 0;
			for (int i = 0; i < image.GreyLevels.Length; i++)
			{
				difference += Math.Abs(image.GreyLevels[i] - Template.GreyLevels[i]);
			}
			difference /= image.GreyLevels.Length;
			return Math.Max(0.0, 1.0 - 4.0 * difference);
		}
	}

	public static class TemplateClassifierBuilder
	{
		public static StandardTemplateClassifier BuildStandardTemplateClassifier(StandardTemplate template, double lowerThreshold, double upperThreshold, bool allRotations)
		{
			return new StandardTemplateClassifier(template, lowerThreshold, upperThreshold, allRotations);
		}
	}

	public class StandardClassificationResult
	{
		public StandardClassificationResult()
		{
			ResultItems = new List<ClassificationResultItem>();
		}

		public List<ClassificationResultItem> ResultItems { get; private set; }
	}

	public class StandardClassifier
	{
		readonly List<StandardTemplateClassifier> templateClassifiers = new List<StandardTemplateClassifier>();

		public bool HasTemplateClassifier()
		{
			return templateClassifiers.Count > 0;
		}

		public void AddTemplateClassifier(StandardTemplateClassifier templateClassifier)
		{
			templateClassifiers.Add(templateClassifier);
		}

		public StandardClassificationResult Classify(PageToClassify page)
		{
			var result = new StandardClassificationResult();
			foreach (StandardTemplateClassifier templateClassifier in templateClassifiers)
			{
				double score = templateClassifier.Score(page.Image);
				if (score >= templateClassifier.LowerThreshold)
				{
					result.ResultItems.Add(new ClassificationResultItem(templateClassifier.Template.PageDefinitionId, score));
				}
			}
			return result;
		}
	}
}
