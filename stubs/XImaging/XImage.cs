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
					m_data = Encode(ImageFormat.Png, null);
				}
				return m_data;
			}
		}

		public byte[] Save(EncodeTiff encoder)
		{
			return Encode(ImageFormat.Tiff, null);
		}

		public byte[] Save(EncodeJpeg encoder)
		{
			EncoderParameters parameters = new EncoderParameters(1);
			parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)encoder.Quality);
			return Encode(ImageFormat.Jpeg, parameters);
		}

		private byte[] Encode(ImageFormat format, EncoderParameters parameters)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				if (parameters == null)
				{
					m_bitmap.Save(stream, format);
				}
				else
				{
					ImageCodecInfo codec = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == format.Guid);
					m_bitmap.Save(stream, codec, parameters);
				}
				return stream.ToArray();
			}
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
	/// The TIFF encoder settings of the imaging library.
	/// </summary>
	public class EncodeTiff
	{
		public enum Compression
		{
			TIFF_COMPRESSION_NONE = 1,
			CCITT_T4 = 3,
			CCITT_T6 = 4,
			TIFF_COMPRESSION_LZW = 5,
		}

		public EncodeTiff(Compression compression)
		{
			TiffCompression = compression;
		}

		public Compression TiffCompression { get; set; }
	}

	/// <summary>
	/// The JPEG encoder settings of the imaging library; the level is 1 (best) to 5.
	/// </summary>
	public class EncodeJpeg
	{
		public EncodeJpeg(int level)
		{
			Level = level;
		}

		public int Level { get; set; }

		public int Quality
		{
			get { return Math.Max(10, 100 - (Level - 1) * 20); }
		}
	}
}
