// Stand-in for the classification engine's design-time templates: a template is the mean
// grey-level thumbnail of a reference page and its sample pages.
using System;
using System.Collections.Generic;
using Renrilio.Dispatcher.Runtime.Classification;
using Renrilio.Torravo.DocumentExtraction.Core;

namespace Renrilio.Dispatcher.DesignTime.Classification.Standard
{
	public class StandardTemplate
	{
		public StandardTemplate(int pageDefinitionId, string referenceImagePath, double[] greyLevels)
		{
			PageDefinitionId = pageDefinitionId;
			ReferenceImagePath = referenceImagePath;
			GreyLevels = greyLevels;
		}

		public int PageDefinitionId { get; private set; }

		public string ReferenceImagePath { get; private set; }

		public double[] GreyLevels { get; private set; }

		public void SetImage(string referenceImagePath)
		{
			ReferenceImagePath = referenceImagePath;
		}

		public void SaveTo(BinaryDataWriter writer)
		{
			writer.Write(GreyLevels.Length);
			foreach (double level in GreyLevels)
			{
				writer.Write(level);
			}
		}

		public static StandardTemplate FromReader(BinaryDataReader reader, int pageDefinitionId)
		{
			var levels = new double[reader.ReadInt32()];
			for (int i = 0; i < levels.Length; i++)
			{
				levels[i] = reader.ReadDouble();
			}
			return new StandardTemplate(pageDefinitionId, null, levels);
		}
	}

	public class StandardTemplateBuilder
	{
		public StandardTemplateBuilder()
		{
			NextTemplateId = 1;
		}

		/// <summary>
		/// The id that the next created template gets; each CreateTemplate moves it on by one.
		/// </summary>
		public int NextTemplateId { get; set; }

		public StandardTemplate CreateTemplate(string referenceImagePath, string[] sampleImagePaths)
		{
			var paths = new List<string> { referenceImagePath };
			paths.AddRange(sampleImagePaths);
			var mean = new double[ClassificationImage.Thumb * ClassificationImage.Thumb];
			foreach (string path in paths)
			{
				double[] levels = ClassificationImage.ReadGreyLevels(path);
				for (int i = 0; i < mean.Length; i++)
				{
					mean[i] += levels[i] / paths.Count;
				}
			}
			return new StandardTemplate(NextTemplateId++, referenceImagePath, mean);
		}
	}
}
