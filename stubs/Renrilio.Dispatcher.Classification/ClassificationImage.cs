// Stand-in for the classification engine's page image and its image reader. A page is kept as a
// Thumb x Thumb grid of grey levels (0 black .. 1 white), the mean over each cell of the page.
using System;
using System.Drawing;

namespace Renrilio.Dispatcher.Runtime.Classification
{
	public class ClassificationImage
	{
		public const int Thumb = 32;

		public ClassificationImage(string path, double[] greyLevels)
		{
			Path = path;
			GreyLevels = greyLevels;
		}

		public string Path { get; private set; }

		public double[] GreyLevels { get; private set; }

		internal static double[] ReadGreyLevels(string path)
		{
			var levels = new double[Thumb * Thumb];
			var counts = new int[Thumb * Thumb];
			using (var bitmap = new Bitmap(path))
			{
				for (int y = 0; y < bitmap.Height; y++)
				{
					int row = y * Thumb / bitmap.Height;
					for (int x = 0; x < bitmap.Width; x++)
					{
						Color c = bitmap.GetPixel(x, y);
						int cell = row * Thumb + x * Thumb / bitmap.Width;
						levels[cell] += (0.299 * c.R + 0.587 * c.G + 0.114 * c.B) / 255.0;
						counts[cell]++;
					}
				}
			}
			for (int i = 0; i < levels.Length; i++)
			{
				levels[i] = counts[i] == 0 ? 1.0 : levels[i] / counts[i];
			}
			return levels;
		}
	}

	public class ClassificationResultItem
	{
		public ClassificationResultItem(int pageDefinitionId, double preClassificationScore)
		{
			PageDefinitionId = pageDefinitionId;
			PreClassificationScore = preClassificationScore;
		}

		public int PageDefinitionId { get; private set; }

		/// <summary>
		/// 1 for identical pages, falling with the mean grey-level difference.
		/// </summary>
		public double PreClassificationScore { get; private set; }
	}
}

namespace Renrilio.Dispatcher.Imaging
{
	using Renrilio.Dispatcher.Runtime.Classification;

	public class ClassificationImageReader
	{
		public ClassificationImage ReadImage(string path)
		{
			return new ClassificationImage(path, ClassificationImage.ReadGreyLevels(path));
		}
	}

	public static class DispatcherImageIO
	{
		public static readonly ClassificationImageReader Reader = new ClassificationImageReader();
	}
}
