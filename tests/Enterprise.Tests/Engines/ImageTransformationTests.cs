using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using DrabeTix.Data.ImgTransformation;
using RecoStar;
using Xunit;

namespace Enterprise.Tests
{
	public class ImageTransformationTests
	{
		[Fact]
		public void ImageTransformationTurnsTheInputIntoTheRotatedOutputImage()
		{
			string dir = TestFiles.NewFolder();
			string input = Path.Combine(dir, "in.png"), output = Path.Combine(dir, "out.tif");
			using (Bitmap image = new Bitmap(40, 20))
			{
				using (Graphics g = Graphics.FromImage(image))
				{
					g.Clear(Color.White);
					g.FillRectangle(Brushes.Black, 0, 0, 10, 20);
				}
				image.Save(input, System.Drawing.Imaging.ImageFormat.Png);
			}
			// The engine's output image is the input turned by 90 degrees: its pixel (x, y) is the input's (y, 20 - x).
			PImageWorkItem scanned = new PImageWorkItem(40, 20, 300);
			PImageWorkItem turned = new PImageWorkItem(20, 40, 300, new Matrix(0, -1, 1, 0, 0, 20));

			ImageTransformation trafo = new ImageTransformation(ImageTransformation.CreateImageTransformation(scanned, turned));
			Assert.Equal(20, trafo.TargetWidth);
			Assert.Equal(40, trafo.TargetHeight);
			trafo.TransformImage(input, output, "tif");

			using (Bitmap result = new Bitmap(output))
			{
				Assert.True(result.Height > result.Width);
				Assert.Equal(Color.Black.ToArgb(), result.GetPixel(10, 2).ToArgb());
				Assert.Equal(Color.White.ToArgb(), result.GetPixel(10, 30).ToArgb());
			}
		}
	}
}
