using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DrabeTix.ImageClassification;
using Xunit;

namespace Enterprise.Tests
{
	public class ImageClassificationTests
	{
		/// <summary>
		/// A white page with one black bar: across the top for invoices, down the left for letters.
		/// </summary>
		static string Page(string folder, string name, bool barOnTop, int thickness)
		{
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, name + ".tif");
			using (var bitmap = new Bitmap(160, 224))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				g.FillRectangle(Brushes.Black, barOnTop ? new Rectangle(0, 0, 160, thickness) : new Rectangle(0, 0, thickness, 224));
				bitmap.Save(path, ImageFormat.Tiff);
			}
			return path;
		}

		[Fact]
		public void TrainedTreeClassifiesAPageIntoItsCategory()
		{
			string tree = TestFiles.NewFolder();
			Page(Path.Combine(tree, "Invoice"), "inv1", true, 40);
			Page(Path.Combine(tree, "Invoice"), "inv2", true, 48);
			Page(Path.Combine(tree, "Letter"), "let1", false, 30);
			Page(Path.Combine(tree, "Letter"), "let2", false, 36);
			string page = Page(TestFiles.NewFolder(), "new", true, 44);

			var classifier = new ImageClassifier();
			Assert.Throws<ImageClassifierException>(() => classifier.Classify(page));
			classifier.Initialize(tree);
			classifier.TrainTree();
			ImageClassificationResult result = classifier.Classify(page);

			Assert.Equal(2, classifier.TemplateCount);
			Assert.True(result.Ok);
			Assert.Equal("Invoice", result.Hits[0].Category);
			// Filtered to letters only, the invoice page finds no template that is like it.
			Assert.False(classifier.Classify(page, "Letter").Ok);
		}
	}
}
