// Stand-in for RecoStar's PImageWorkItem, the OCR engine's image work item (the engine is
// native code that no registry serves). It holds the pixel size and resolution of an image and
// the affine mapping from its pixels to the source image it was made from (identity for a
// scanned source; a rotation or scaling for an image the engine's imaging made of it), and the
// image itself with its TIFF tags, whose embedded electronic text (eText) the stand-in engine reads.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using CaptureEngines.TiffText;

namespace RecoStar
{
	public class PImageWorkItem : PWorkItem, System.IDisposable
	{
		readonly Matrix toSource;

		/// <summary>The image, with its TIFF tags; null for an item made from its size only.</summary>
		internal Bitmap Image { get; private set; }

		public PImageWorkItem(Bitmap image)
			: this(image.Width, image.Height, image.HorizontalResolution)
		{
			Image = image;
		}

		public MemoryStream SaveToMemoryStream(string format)
		{
			var stream = new MemoryStream();
			Bitmap image = Image ?? new Bitmap(PixelWidth, PixelHeight);
			image.Save(stream, format == "TIFF" ? ImageFormat.Tiff : ImageFormat.Png);
			stream.Position = 0;
			return stream;
		}

		/// <summary>Does the image carry electronic text in its TIFF tags?</summary>
		public bool HasEText()
		{
			return ReadEText().Characters.Count > 0;
		}

		internal TiffText ReadEText()
		{
			TiffText text = new TiffText();
			text.Clear();
			// Only a TIFF page (one with the image width tag, 256) carries text tags.
			if (Image != null && System.Array.IndexOf(Image.PropertyIdList, 256) >= 0)
			{
				TiffPage page = new TiffPage();
				page.SetPageImage(Image);
				text = page.GetTextFromTiffTags();
			}
			return text;
		}

		public override PWorkItem CloneManagedOnly()
		{
			return new PImageWorkItem(PixelWidth, PixelHeight, ResolutionX, toSource.Clone()) { Image = Image };
		}

		public PImageWorkItem(int pixelWidth, int pixelHeight, double resolutionX)
			: this(pixelWidth, pixelHeight, resolutionX, new Matrix())
		{
		}

		/// <param name="toSource">Maps a pixel of this image to the source image's coordinates.</param>
		public PImageWorkItem(int pixelWidth, int pixelHeight, double resolutionX, Matrix toSource)
		{
			PixelWidth = pixelWidth;
			PixelHeight = pixelHeight;
			ResolutionX = resolutionX;
			this.toSource = toSource;
		}

		/// <summary>The file the image was loaded from, if any.</summary>
		public string FileName { get; private set; }
		public Size PixelSize { get { return new Size(PixelWidth, PixelHeight); } }
		public int PixelWidth { get; private set; }
		public int PixelHeight { get; private set; }
		public double ResolutionX { get; private set; }
		public double ResolutionY { get { return Image != null ? Image.VerticalResolution : ResolutionX; } }
		public int BitsPerPixel { get { return Image != null ? System.Drawing.Image.GetPixelFormatSize(Image.PixelFormat) : 1; } }
		public bool IsValid { get { return PixelWidth > 0 && PixelHeight > 0; } }

		public static PImageWorkItem LoadFromMemoryStream(MemoryStream stream)
		{
			return new PImageWorkItem(new Bitmap(stream));
		}

		public static PImageWorkItem LoadFromFile(string path)
		{
			return LoadFromFile(path, string.Empty);
		}

		/// <param name="format">The file's format; empty lets the file tell it.</param>
		public static PImageWorkItem LoadFromFile(string path, string format)
		{
			using (var stream = new MemoryStream(File.ReadAllBytes(path)))
			{
				PImageWorkItem image = LoadFromMemoryStream(stream);
				image.FileName = path;
				return image;
			}
		}

		public bool SaveToFile(string path, string format)
		{
			using (MemoryStream stream = SaveToMemoryStream(format))
				File.WriteAllBytes(path, stream.ToArray());
			return true;
		}

		/// <summary>Drops the electronic text tags, keeping the image.</summary>
		public void RemoveEText()
		{
			if (Image != null)
				Image = new Bitmap(Image);
		}

		/// <summary>The image drawn into this image's frame (both mapped through their common source).</summary>
		public PImageWorkItem Transform(PImageWorkItem image)
		{
			var result = new Bitmap(PixelWidth, PixelHeight);
			result.SetResolution((float)ResolutionX, (float)ResolutionY);
			using (Graphics g = Graphics.FromImage(result))
			using (Matrix m = image.toSource.Clone())
			using (Matrix toImage = toSource.Clone())
			{
				toImage.Invert();
				m.Multiply(toImage, MatrixOrder.Append);
				g.Clear(Color.White);
				g.Transform = m;
				if (image.Image != null)
					g.DrawImage(image.Image, 0, 0, image.PixelWidth, image.PixelHeight);
			}
			return new PImageWorkItem(PixelWidth, PixelHeight, ResolutionX, toSource.Clone()) { Image = result };
		}

		/// <summary>Items share their image with their clones; the collector frees it.</summary>
		public void Dispose()
		{
		}

		/// <summary>A pixel of this image in source coordinates.</summary>
		public PointF TransformToSource(PointF imagePoint)
		{
			PointF[] p = { imagePoint };
			toSource.TransformPoints(p);
			return p[0];
		}

		/// <summary>A point in source coordinates as a pixel of this image.</summary>
		public PointF TransformToImage(PointF sourcePoint)
		{
			PointF[] p = { sourcePoint };
			using (Matrix toImage = toSource.Clone())
			{
				toImage.Invert();
				toImage.TransformPoints(p);
			}
			return p[0];
		}
	}
}
