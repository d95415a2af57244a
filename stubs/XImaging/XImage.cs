// Stand-in for XImaging.XImage, the image object of the scan client's native imaging library:
// here a System.Drawing bitmap with its encoded bytes.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace XImaging
{
	public enum XIMG_COLOR_MODEL
	{
		XIMG_CM_UNKNOWN = 0,
		XIMG_CM_BW = 1,
		XIMG_CM_GRAY = 2,
		XIMG_CM_RGB = 3,
	}

	/// <summary>
	/// Thrown by the imaging calls when an image cannot be read or written.
	/// </summary>
	public class ImagingException : Exception
	{
		public ImagingException(string message) : base(message) { }
		public ImagingException(string message, Exception inner) : base(message, inner) { }
	}

	public class XImage : IDisposable
	{
		public enum XIMG_FORMAT
		{
			XIMG_FORMAT_AUTODETECT = 0,
			XIMG_FORMAT_TIFF = 1,
			XIMG_FORMAT_JPEG = 2,
			XIMG_FORMAT_BMP = 3,
			XIMG_FORMAT_PNG = 4,
		}

		private Bitmap m_bitmap;
		private byte[] m_data;

		internal XImage(Bitmap bitmap, bool own)
		{
			m_bitmap = bitmap;
		}

		public XImage(Bitmap bitmap)
		{
			m_bitmap = new Bitmap(bitmap);
			m_bitmap.SetResolution(bitmap.HorizontalResolution, bitmap.VerticalResolution);
		}

		public XImage(byte[] data) : this(data, null)
		{
		}

		public XImage(byte[] data, string format)
		{
			Load(data);
		}

		public XImage(Stream stream, int format)
		{
			MemoryStream copy = new MemoryStream();
			stream.CopyTo(copy);
			Load(copy.ToArray());
		}

		public XImage(string fileName)
		{
			Load(File.ReadAllBytes(fileName));
		}

		public XImage(int size, string fileName)
		{
			Load(File.ReadAllBytes(fileName));
		}

		/// <summary>
		/// A native image block: an Int32 length followed by the encoded image bytes.
		/// </summary>
		public XImage(IntPtr imageData) : this(imageData, Marshal.ReadInt32(imageData), 4)
		{
		}

		public XImage(IntPtr imageData, int size) : this(imageData, size, 0)
		{
		}

		private XImage(IntPtr imageData, int size, int offset)
		{
			byte[] data = new byte[size];
			Marshal.Copy(imageData + offset, data, 0, size);
			Load(data);
		}

		private void Load(byte[] data)
		{
			try
			{
				m_data = data;
				using (Bitmap read = new Bitmap(new MemoryStream(data)))
				{
					m_bitmap = new Bitmap(read);
					m_bitmap.SetResolution(read.HorizontalResolution, read.VerticalResolution);
					m_bitsPerSample = BitsOf(read.PixelFormat);
				}
			}
			catch (ArgumentException e)
			{
				throw new ImagingException("The data hold no image that can be read.", e);
			}
		}

		private int m_bitsPerSample = -1;

		private static int BitsOf(PixelFormat format)
		{
			switch (format)
			{
				case PixelFormat.Format1bppIndexed: return 1;
				case PixelFormat.Format8bppIndexed: return 8;
				default: return 24;
			}
		}

		public Bitmap Bitmap
		{
			get { return m_bitmap; }
		}

		public Bitmap ToBitmap()
		{
			Bitmap bitmap = new Bitmap(m_bitmap);
			bitmap.SetResolution(m_bitmap.HorizontalResolution, m_bitmap.VerticalResolution);
			return bitmap;
		}

		public int Width { get { return m_bitmap.Width; } }
		public int Height { get { return m_bitmap.Height; } }
		public Size Size { get { return m_bitmap.Size; } }
		public int HorizontalResolution { get { return (int)Math.Round(m_bitmap.HorizontalResolution); } }
		public int VerticalResolution { get { return (int)Math.Round(m_bitmap.VerticalResolution); } }

		public int BitsPerSample
		{
			get { return m_bitsPerSample > 0 ? m_bitsPerSample : BitsOf(m_bitmap.PixelFormat); }
		}

		public XIMG_COLOR_MODEL ColorModel
		{
			get
			{
				switch (BitsPerSample)
				{
					case 1: return XIMG_COLOR_MODEL.XIMG_CM_BW;
					case 8: return XIMG_COLOR_MODEL.XIMG_CM_GRAY;
					default: return XIMG_COLOR_MODEL.XIMG_CM_RGB;
				}
			}
		}

		/// <summary>
		/// The image as its library keeps it: the bytes it was read from, else PNG.
		/// </summary>
		public byte[] InternalData
		{
			get
			{
				if (m_data == null)
				{
					using (MemoryStream stream = new MemoryStream())
					{
						m_bitmap.Save(stream, ImageFormat.Png);
						m_data = stream.ToArray();
					}
				}
				return m_data;
			}
		}

		/// <summary>
		/// The image encoded as the format says.
		/// </summary>
		public byte[] Save(EncodeFormat format)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				format.Write(m_bitmap, stream);
				return stream.ToArray();
			}
		}

		/// <summary>
		/// Writes the image to the file as the format says; returns the file's size.
		/// </summary>
		public long Save(string fileName, EncodeFormat format)
		{
			byte[] data = Save(format);
			File.WriteAllBytes(fileName, data);
			return data.Length;
		}

		public void SetResolution(int dpiX, int dpiY)
		{
			m_bitmap.SetResolution(dpiX, dpiY);
		}

		/// <summary>The size of the image's data in bytes.</summary>
		public long Length
		{
			get { return InternalData.Length; }
		}

		/// <summary>Writes the image to the stream as the format says.</summary>
		public void Save(Stream stream, EncodeFormat format)
		{
			format.Write(m_bitmap, stream);
		}

		/// <summary>The part of the image inside the rectangle, in pixels, at the same resolution.</summary>
		public XImage Clone(Rectangle area)
		{
			Bitmap part = m_bitmap.Clone(Rectangle.Intersect(area, new Rectangle(Point.Empty, m_bitmap.Size)), m_bitmap.PixelFormat);
			part.SetResolution(m_bitmap.HorizontalResolution, m_bitmap.VerticalResolution);
			return new XImage(part, true);
		}

		public string BuildMessage(string text)
		{
			return string.Format("{0}: {1}x{2}, {3} bits", text, Width, Height, BitsPerSample);
		}

		public void Dispose()
		{
			if (m_bitmap != null)
			{
				m_bitmap.Dispose();
				m_bitmap = null;
			}
		}
	}

	/// <summary>
	/// The base of the encoders: how an image is written to a file.
	/// </summary>
	public abstract class EncodeFormat : IDisposable
	{
		internal void Write(Bitmap bitmap, Stream stream)
		{
			ImageCodecInfo codec = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == FileFormat.Guid);
			EncoderParameters parameters = Parameters(bitmap);
			if (codec == null || parameters == null)
			{
				bitmap.Save(stream, FileFormat);
			}
			else
			{
				bitmap.Save(stream, codec, parameters);
			}
		}

		internal abstract ImageFormat FileFormat { get; }

		internal virtual EncoderParameters Parameters(Bitmap bitmap)
		{
			return null;
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// The TIFF encoder settings of the imaging library.
	/// </summary>
	public class EncodeTiff : EncodeFormat
	{
		public enum Compression
		{
			TIFF_COMPRESSION_NONE = 1,
			CCITT_T4 = 3,
			CCITT_T6 = 4,
			G4 = 4,
			TIFF_COMPRESSION_LZW = 5,
			Jpeg = 7,
			/// <summary>CCITT G4 for bilevel pages, LZW for the others.</summary>
			Flexible = 0,
		}

		public EncodeTiff() : this(Compression.TIFF_COMPRESSION_LZW)
		{
		}

		public EncodeTiff(Compression compression) : this(compression, 10)
		{
		}

		public EncodeTiff(Compression compression, int colorCompression)
		{
			TiffCompression = compression;
			ColorCompression = colorCompression;
		}

		public Compression TiffCompression { get; set; }
		public int ColorCompression { get; set; }

		/// <summary>
		/// Where the compression does not fit the image (CCITT for more than one bit), LZW is used.
		/// </summary>
		public bool UseMoreSuitableCompression { get; set; }

		internal override ImageFormat FileFormat
		{
			get { return ImageFormat.Tiff; }
		}

		internal override EncoderParameters Parameters(Bitmap bitmap)
		{
			EncoderValue value;
			switch (TiffCompression)
			{
				case Compression.TIFF_COMPRESSION_NONE: value = EncoderValue.CompressionNone; break;
				case Compression.CCITT_T4: value = EncoderValue.CompressionCCITT3; break;
				case Compression.CCITT_T6: value = EncoderValue.CompressionCCITT4; break;
				case Compression.Flexible: value = EncoderValue.CompressionCCITT4; break;
				default: value = EncoderValue.CompressionLZW; break;
			}
			if ((value == EncoderValue.CompressionCCITT3 || value == EncoderValue.CompressionCCITT4)
				&& bitmap.PixelFormat != PixelFormat.Format1bppIndexed)
			{
				value = EncoderValue.CompressionLZW;
			}
			EncoderParameters parameters = new EncoderParameters(1);
			parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long)value);
			return parameters;
		}
	}

	/// <summary>
	/// The JPEG encoder settings of the imaging library; the level is 1 (best) to 5, or a
	/// compression step of 0 to 100.
	/// </summary>
	public class EncodeJpeg : EncodeFormat
	{
		public EncodeJpeg() : this(2)
		{
		}

		public EncodeJpeg(int level)
		{
			Level = level;
		}

		public int Level { get; set; }

		public int Quality
		{
			get { return Level > 5 ? Math.Max(10, 100 - Level) : Math.Max(10, 100 - (Level - 1) * 20); }
		}

		internal override ImageFormat FileFormat
		{
			get { return ImageFormat.Jpeg; }
		}

		internal override EncoderParameters Parameters(Bitmap bitmap)
		{
			EncoderParameters parameters = new EncoderParameters(1);
			parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)Quality);
			return parameters;
		}
	}

	/// <summary>
	/// The JPEG 2000 encoder of the imaging library; System.Drawing has no JPEG 2000 codec, so the
	/// image is written as PNG (lossless) here.
	/// </summary>
	public class EncodeJpeg2000 : EncodeFormat
	{
		public int CompressionRate { get; set; }

		internal override ImageFormat FileFormat
		{
			get { return ImageFormat.Png; }
		}
	}

	public class EncodePng : EncodeFormat
	{
		internal override ImageFormat FileFormat
		{
			get { return ImageFormat.Png; }
		}
	}

	/// <summary>
	/// Scales an image by a factor across and a factor down; Average blends the source pixels.
	/// </summary>
	public class Zoom
	{
		public enum ZoomInterpolation
		{
			None,
			Average,
		}

		private readonly double m_horz;
		private readonly double m_vert;
		private readonly ZoomInterpolation m_interpolation;

		public Zoom(double horzRatio, double vertRatio, ZoomInterpolation interpolation)
		{
			m_horz = horzRatio;
			m_vert = vertRatio;
			m_interpolation = interpolation;
		}

		public XImage Process(XImage image)
		{
			Bitmap source = image.Bitmap;
			int width = Math.Max(1, (int)Math.Round(source.Width * m_horz));
			int height = Math.Max(1, (int)Math.Round(source.Height * m_vert));
			Bitmap result = new Bitmap(width, height, PixelFormat.Format24bppRgb);
			result.SetResolution(source.HorizontalResolution, source.VerticalResolution);
			using (Graphics graphics = Graphics.FromImage(result))
			{
				graphics.InterpolationMode = m_interpolation == ZoomInterpolation.Average
					? System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear
					: System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
				graphics.DrawImage(source, 0, 0, width, height);
			}
			return new XImage(result, true);
		}
	}

	/// <summary>
	/// Converts images to 1 (black and white), 8 (gray) or 24 (colour) bits per sample.
	/// </summary>
	public class ColorDepthConvertor
	{
		private readonly int m_bpp;

		public ColorDepthConvertor(int bpp)
		{
			m_bpp = bpp;
		}

		public XImage Process(XImage image)
		{
			Bitmap source = image.Bitmap;
			Bitmap target;
			if (m_bpp == 1 || m_bpp == 8)
			{
				PixelFormat format = m_bpp == 1 ? PixelFormat.Format1bppIndexed : PixelFormat.Format8bppIndexed;
				target = new Bitmap(source.Width, source.Height, format);
				if (m_bpp == 8)
				{
					ColorPalette palette = target.Palette;
					for (int i = 0; i < 256; i++)
					{
						palette.Entries[i] = Color.FromArgb(i, i, i);
					}
					target.Palette = palette;
				}
				BitmapData data = target.LockBits(new Rectangle(0, 0, source.Width, source.Height), ImageLockMode.WriteOnly, format);
				byte[] row = new byte[data.Stride];
				for (int y = 0; y < source.Height; y++)
				{
					Array.Clear(row, 0, row.Length);
					for (int x = 0; x < source.Width; x++)
					{
						Color c = source.GetPixel(x, y);
						int gray = (c.R * 299 + c.G * 587 + c.B * 114) / 1000;
						if (m_bpp == 8)
						{
							row[x] = (byte)gray;
						}
						else if (gray >= 128)
						{
							row[x >> 3] |= (byte)(0x80 >> (x & 7));
						}
					}
					Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
				}
				target.UnlockBits(data);
			}
			else
			{
				target = new Bitmap(source.Width, source.Height, PixelFormat.Format24bppRgb);
				using (Graphics g = Graphics.FromImage(target))
				{
					g.DrawImage(source, 0, 0, source.Width, source.Height);
				}
			}
			target.SetResolution(source.HorizontalResolution, source.VerticalResolution);
			return new XImage(target, true);
		}
	}

	/// <summary>
	/// A multi-page TIFF file made of single-page TIFF files.
	/// </summary>
	public class MPTiff : IDisposable
	{
		private readonly string m_fileName;
		private readonly System.Collections.Generic.List<string> m_pages = new System.Collections.Generic.List<string>();

		public MPTiff(string fileName, uint pageCount, int flags)
		{
			m_fileName = fileName;
		}

		public void Add(string pageFile)
		{
			m_pages.Add(pageFile);
		}

		/// <summary>
		/// Writes the file, one uncompressed RGB page (IFD) for each page file; returns its size.
		/// </summary>
		public long Close()
		{
			using (FileStream file = File.Create(m_fileName))
			using (BinaryWriter writer = new BinaryWriter(file))
			{
				writer.Write(new byte[] { (byte)'I', (byte)'I', 42, 0 });
				long nextIfdLink = file.Position;
				writer.Write(0);
				foreach (string page in m_pages)
				{
					using (Bitmap bitmap = new Bitmap(new MemoryStream(File.ReadAllBytes(page))))
					{
						int width = bitmap.Width, height = bitmap.Height;
						long pixels = file.Position;
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								Color c = bitmap.GetPixel(x, y);
								writer.Write(c.R); writer.Write(c.G); writer.Write(c.B);
							}
						}
						long bits = file.Position;
						writer.Write((short)8); writer.Write((short)8); writer.Write((short)8);
						long resolution = file.Position;
						writer.Write((int)Math.Round(bitmap.HorizontalResolution)); writer.Write(1);
						writer.Write((int)Math.Round(bitmap.VerticalResolution)); writer.Write(1);
						long ifd = file.Position;
						file.Position = nextIfdLink;
						writer.Write((int)ifd);
						file.Position = ifd;
						// tag, type (3 short, 4 long, 5 rational), count, value
						int[,] entries = {
							{ 256, 4, 1, width }, { 257, 4, 1, height }, { 258, 3, 3, (int)bits }, { 259, 3, 1, 1 },
							{ 262, 3, 1, 2 }, { 273, 4, 1, (int)pixels }, { 277, 3, 1, 3 }, { 278, 4, 1, height },
							{ 279, 4, 1, width * height * 3 }, { 282, 5, 1, (int)resolution }, { 283, 5, 1, (int)resolution + 8 }, { 296, 3, 1, 2 } };
						writer.Write((short)entries.GetLength(0));
						for (int i = 0; i < entries.GetLength(0); i++)
						{
							writer.Write((short)entries[i, 0]); writer.Write((short)entries[i, 1]); writer.Write(entries[i, 2]);
							if (entries[i, 1] == 3 && entries[i, 2] == 1) { writer.Write((short)entries[i, 3]); writer.Write((short)0); }
							else writer.Write(entries[i, 3]);
						}
						nextIfdLink = file.Position;
						writer.Write(0);
					}
				}
				writer.Flush();
				return file.Length;
			}
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// A PDF file with one JPEG image a page.
	/// </summary>
	public class Pdf : IDisposable
	{
		private readonly string m_fileName;
		private readonly System.Collections.Generic.List<XImage> m_pages = new System.Collections.Generic.List<XImage>();

		public Pdf(string fileName, uint pageCount)
		{
			m_fileName = fileName;
			JpegQuality = 75;
		}

		public int JpegQuality { get; set; }

		public void Add(XImage image)
		{
			m_pages.Add(image);
		}

		/// <summary>
		/// Writes the file; returns its size.
		/// </summary>
		public long Close()
		{
			System.Collections.Generic.List<byte[]> jpegs = new System.Collections.Generic.List<byte[]>();
			System.Collections.Generic.List<Size> pixels = new System.Collections.Generic.List<Size>();
			System.Collections.Generic.List<SizeF> pageSizes = new System.Collections.Generic.List<SizeF>();
			foreach (XImage image in m_pages)
			{
				jpegs.Add(image.Save(new EncodeJpeg(100 - JpegQuality)));
				pixels.Add(new Size(image.Width, image.Height));
				pageSizes.Add(new SizeF(image.Width * 72f / Math.Max(1, image.HorizontalResolution), image.Height * 72f / Math.Max(1, image.VerticalResolution)));
			}
			return StandIns.JpegPdfWriter.Write(m_fileName, jpegs, pixels, pageSizes, null);
		}

		public void Dispose()
		{
		}
	}
}

namespace XImaging
{
	/// <summary>
	/// The colour models of XImage.ColorModel by their plain names.
	/// </summary>
	public static class ColorModel
	{
		public const XIMG_COLOR_MODEL Unknown = XIMG_COLOR_MODEL.XIMG_CM_UNKNOWN;
		public const XIMG_COLOR_MODEL Bitonal = XIMG_COLOR_MODEL.XIMG_CM_BW;
		public const XIMG_COLOR_MODEL Greyscale = XIMG_COLOR_MODEL.XIMG_CM_GRAY;
		public const XIMG_COLOR_MODEL Rgb = XIMG_COLOR_MODEL.XIMG_CM_RGB;
	}
}
