// Stand-in for the PDF/A writing of the PixTools imaging toolkit (PixImageStorage and its tags,
// compression settings and images), the members that the scan export calls: the pages are kept as
// bitmaps and written as a PDF with one JPEG (or, for bitonal pages, lossless) image a page.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PixTools.PixCore;

namespace PixTools
{
	public class PixException : Exception
	{
		public PixException(string message) : base(message) { }
	}

	public enum PixFileType
	{
		Pdf,
		PdfA_1bA,
	}
}

namespace PixTools.PixCore
{
	public enum TagId
	{
		Jpeg_mode = 1,
	}

	public enum JpegMode
	{
		jm_bitmap_only,
		jm_jpeg_only_poor,
		jm_jpeg_only_normal,
		jm_jpeg_only_good,
		jm_jpeg_only_lossless,
	}

	public enum ColorFormat
	{
		BlackWhite0,
		Gray8White1,
		Rgb,
	}

	public enum PixCompression
	{
		None,
		Group4,
		Jpeg,
	}

	public interface ITag
	{
		TagId Id { get; }
		object Value { get; set; }
	}

	public class Tag<T> : ITag
	{
		public Tag(TagId id)
		{
			Id = id;
		}

		public Tag(TagId id, T value)
		{
			Id = id;
			Value = value;
		}

		public TagId Id { get; private set; }
		public object Value { get; set; }
	}

	public class TagString : Tag<string>
	{
		public TagString(TagId id, string value) : base(id, value)
		{
		}
	}

	public class TagCollection
	{
		private readonly Dictionary<TagId, ITag> m_tags = new Dictionary<TagId, ITag>();

		public void SetTag(ITag tag)
		{
			m_tags[tag.Id] = tag;
		}

		public ITag this[TagId id]
		{
			get { ITag tag; return m_tags.TryGetValue(id, out tag) ? tag : null; }
		}
	}

	public struct PixCompressionSettings
	{
		public static readonly PixCompressionSettings Empty = new PixCompressionSettings();

		public PixCompressionSettings(ColorFormat colorFormat, PixCompression compression) : this(colorFormat, compression, null)
		{
		}

		public PixCompressionSettings(ColorFormat colorFormat, PixCompression compression, List<ITag> tags)
		{
			ColorFormat = colorFormat;
			Compression = compression;
			Tags = tags;
		}

		public ColorFormat ColorFormat { get; private set; }
		public PixCompression Compression { get; private set; }
		public List<ITag> Tags { get; private set; }
	}
}

namespace PixTools.PixImaging
{
	public class PixImage : IDisposable
	{
		internal Bitmap Bitmap { get; private set; }

		public void Import(Bitmap bitmap)
		{
			Bitmap = new Bitmap(bitmap);
			Bitmap.SetResolution(bitmap.HorizontalResolution, bitmap.VerticalResolution);
		}

		public void Dispose()
		{
			if (Bitmap != null)
			{
				Bitmap.Dispose();
				Bitmap = null;
			}
		}
	}

	public static class WriteFileDriver
	{
		/// <summary>
		/// Whether the file type takes pages of that colour format and compression.
		/// </summary>
		public static bool CheckFormat(PixFileType fileType, ColorFormat colorFormat, PixCompression compression)
		{
			return compression != PixCompression.Group4 || colorFormat == ColorFormat.BlackWhite0;
		}
	}

	public class PixImageStorage : IDisposable
	{
		private readonly string m_fileName;
		private readonly List<byte[]> m_jpegs = new List<byte[]>();
		private readonly List<SizeF> m_sizes = new List<SizeF>();
		private readonly List<Size> m_pixels = new List<Size>();

		private PixImageStorage(string fileName)
		{
			m_fileName = fileName;
			DocTags = new TagCollection();
			Images = new List<object>();
		}

		public static PixImageStorage Create(string fileName, PixFileType fileType)
		{
			return new PixImageStorage(fileName);
		}

		public TagCollection DocTags { get; private set; }

		public List<object> Images { get; private set; }

		public void Append(PixImage image, PixCompressionSettings settings)
		{
			long quality = 75;
			if (settings.Tags != null)
			{
				foreach (ITag tag in settings.Tags)
				{
					if (tag.Id == TagId.Jpeg_mode && tag.Value is int)
					{
						quality = new long[] { 100, 50, 75, 90, 100 }[(int)tag.Value];
					}
				}
			}
			ImageCodecInfo codec = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid);
			EncoderParameters parameters = new EncoderParameters(1);
			parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
			using (Bitmap rgb = new Bitmap(image.Bitmap.Width, image.Bitmap.Height, PixelFormat.Format24bppRgb))
			using (MemoryStream stream = new MemoryStream())
			{
				using (Graphics g = Graphics.FromImage(rgb))
				{
					g.DrawImage(image.Bitmap, 0, 0, rgb.Width, rgb.Height);
				}
				rgb.Save(stream, codec, parameters);
				m_jpegs.Add(stream.ToArray());
			}
			m_pixels.Add(image.Bitmap.Size);
			m_sizes.Add(new SizeF(image.Bitmap.Width * 72f / Math.Max(1f, image.Bitmap.HorizontalResolution),
				image.Bitmap.Height * 72f / Math.Max(1f, image.Bitmap.VerticalResolution)));
			Images.Add(image.Bitmap.Size);
		}

		public void CloseFile()
		{
			ITag producer = DocTags[(TagId)5865];
			StandIns.JpegPdfWriter.Write(m_fileName, m_jpegs, m_pixels, m_sizes,
				producer == null ? "" : Convert.ToString(producer.Value).Replace("(", "").Replace(")", ""));
		}

		public void Dispose()
		{
		}
	}
}
