// Stand-in for the image and geometry objects of CGKIMAGINGLib (the COM interop of the native
// image library): an image is a System.Drawing bitmap (32 bit; a binary image holds only black and
// white and is marked binary), read and written as TIFF; its library
// handle numbers the bitmap in the process's handle table (the application domain's data
// "ImgLib.Handle.<n>"), where other stand-ins (the extraction kernel's image work item) find it, as
// the native code shares one image by its handle. A binary
// image is written and read as an uncompressed baseline TIFF by its own code (GDI+ on this
// platform neither writes nor reads one bit TIFFs).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace CGKIMAGINGLib
{
	public interface CgkImage
	{
		int Width { get; }
		int Height { get; }
		double ResolutionX { get; }
		double ResolutionY { get; }
		/// <summary>"binary" for one bit a pixel, "gray" for 8 bit grey, else "color".</summary>
		string PixelType { get; }
		int ImgLibHandle { get; set; }
		/// <summary>Loads a file; nonzero on success.</summary>
		int Load(string fileName, string format);
		int Save(string fileName, string format);
		object Copy();
		void ApplyGeometry(CgkGeometry geometry);
		void set_TiffType(int tag, int type);
		void set_TiffNumber(int tag, int index, int value);
	}

	public interface CgkGeometry
	{
		int Valid { get; }
		int get_CornerX(int index);
		int get_CornerY(int index);
	}

	/// <summary>A rectangle given by two corners; corners 0..3 run clockwise from the top left.</summary>
	public class CgkGeometryClass : CgkGeometry
	{
		private readonly Rectangle area;

		public CgkGeometryClass(Rectangle area) { this.area = area; }

		public int Valid { get { return area.Width > 0 && area.Height > 0 ? 1 : 0; } }
		public int get_CornerX(int index) { return index == 1 || index == 2 ? area.Right : area.Left; }
		public int get_CornerY(int index) { return index >= 2 ? area.Bottom : area.Top; }
	}

	public class CgkImageClass : CgkImage
	{
		private Bitmap bitmap;
		private bool binary;
		private static int lastHandle;
		private int handle;
		private readonly Dictionary<int, int> tiffNumbers = new Dictionary<int, int>();

		public CgkImageClass() {}

		public CgkImageClass(Bitmap bitmap, bool binary)
		{
			this.bitmap = binary ? ToBinary(bitmap) : bitmap;
			this.binary = binary;
		}

		/// <summary>The bitmap; null while nothing is loaded.</summary>
		public Bitmap Bitmap { get { return bitmap; } }

		public int Width { get { return bitmap == null ? 0 : bitmap.Width; } }
		public int Height { get { return bitmap == null ? 0 : bitmap.Height; } }
		public double ResolutionX { get { return bitmap == null ? 0 : bitmap.HorizontalResolution; } }
		public double ResolutionY { get { return bitmap == null ? 0 : bitmap.VerticalResolution; } }

		public string PixelType { get { return bitmap == null ? "" : binary ? "binary" : "color"; } }

		public int ImgLibHandle
		{
			get
			{
				if (bitmap == null) return 0;
				if (handle == 0)
				{
					handle = System.Threading.Interlocked.Increment(ref lastHandle);
					AppDomain.CurrentDomain.SetData(HandleName(handle), bitmap);
				}
				return handle;
			}
			set
			{
				var image = (Image)AppDomain.CurrentDomain.GetData(HandleName(value));
				if (image == null) throw new ArgumentException("No image has the handle " + value + ".");
				SetBitmap(CopyOf(image, new Rectangle(0, 0, image.Width, image.Height)), binary);
			}
		}

		public int Load(string fileName, string format)
		{
			byte[] bytes = File.ReadAllBytes(fileName);
			Bitmap image = ReadBinaryTiff(bytes);
			if (image != null)
			{
				SetBitmap(image, true);
				return 1;
			}
			using (var stream = new MemoryStream(bytes))
			using (var read = Image.FromStream(stream))
				SetBitmap(CopyOf(read, new Rectangle(0, 0, read.Width, read.Height)), read.PixelFormat == PixelFormat.Format1bppIndexed);
			return 1;
		}

		/// <summary>Writes the image as TIFF; a binary image as an uncompressed one bit TIFF of its own
		/// writer: the compression asked for with set_TiffNumber is kept but not applied.</summary>
		public int Save(string fileName, string format)
		{
			if (!binary)
			{
				bitmap.Save(fileName, ImageFormat.Tiff);
				return 1;
			}
			using (var writer = new BinaryWriter(File.Create(fileName)))
				WriteBinaryTiff(writer, bitmap);
			return 1;
		}

		public object Copy()
		{
			var copy = new CgkImageClass();
			if (bitmap != null) copy.SetBitmap(CopyOf(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height)), binary);
			foreach (var entry in tiffNumbers) copy.tiffNumbers[entry.Key] = entry.Value;
			return copy;
		}

		/// <summary>Keeps the part of the image inside the geometry.</summary>
		public void ApplyGeometry(CgkGeometry geometry)
		{
			var area = Rectangle.FromLTRB(geometry.get_CornerX(0), geometry.get_CornerY(0), geometry.get_CornerX(2), geometry.get_CornerY(2));
			area.Intersect(new Rectangle(0, 0, bitmap.Width, bitmap.Height));
			SetBitmap(CopyOf(bitmap, area), binary);
		}

		/// <summary>The TIFF field type of a tag; the writer picks the types itself.</summary>
		public void set_TiffType(int tag, int type) {}

		public void set_TiffNumber(int tag, int index, int value) { tiffNumbers[tag] = value; }

		private void SetBitmap(Bitmap value, bool isBinary)
		{
			if (handle != 0) AppDomain.CurrentDomain.SetData(HandleName(handle), null);
			handle = 0;
			bitmap = isBinary ? ToBinary(value) : value;
			binary = isBinary;
		}

		private static string HandleName(int number) { return "ImgLib.Handle." + number; }

		/// <summary>A 32 bit copy of a part of an image, with its resolution.</summary>
		private static Bitmap CopyOf(Image source, Rectangle area)
		{
			var copy = new Bitmap(area.Width, area.Height, PixelFormat.Format32bppArgb);
			copy.SetResolution(source.HorizontalResolution, source.VerticalResolution);
			using (Graphics graphics = Graphics.FromImage(copy))
				graphics.DrawImage(source, new Rectangle(0, 0, area.Width, area.Height), area, GraphicsUnit.Pixel);
			return copy;
		}

		/// <summary>Dark pixels black, the rest white.</summary>
		private static Bitmap ToBinary(Bitmap source)
		{
			for (int y = 0; y < source.Height; y++)
				for (int x = 0; x < source.Width; x++)
					source.SetPixel(x, y, IsWhite(source.GetPixel(x, y)) ? Color.White : Color.Black);
			return source;
		}

		private static bool IsWhite(Color color) { return color.A < 128 || color.GetBrightness() >= 0.5f; }

		/// <summary>Reads an uncompressed one bit TIFF (GDI+ on this platform reads none); null for
		/// any other file.</summary>
		private static Bitmap ReadBinaryTiff(byte[] bytes)
		{
			if (bytes.Length < 8 || bytes[0] != 0x49 || bytes[1] != 0x49 || bytes[2] != 42) return null;
			Func<int, int> u16 = at => bytes[at] | bytes[at + 1] << 8;
			Func<int, int> u32 = at => u16(at) | u16(at + 2) << 16;
			var tags = new Dictionary<int, int>();
			int ifd = u32(4);
			for (int i = 0, count = u16(ifd); i < count; i++)
			{
				int at = ifd + 2 + i * 12;
				tags[u16(at)] = u16(at + 2) == 3 ? u16(at + 8) : u32(at + 8);
			}
			int value;
			if (!tags.TryGetValue(258, out value) || value != 1 || (tags.TryGetValue(259, out value) && value != 1)) return null;
			int width = tags[256], height = tags[257], rowBytes = (width + 7) / 8, pixels = tags[273];
			if (tags.TryGetValue(278, out value) && value < height) return null;
			bool oneIsBlack = !tags.TryGetValue(262, out value) || value == 0;
			var result = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			if (tags.TryGetValue(282, out value)) result.SetResolution((float)u32(value) / u32(value + 4), (float)u32(tags[283]) / u32(tags[283] + 4));
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					bool one = (bytes[pixels + y * rowBytes + (x >> 3)] & (0x80 >> (x & 7))) != 0;
					result.SetPixel(x, y, one == oneIsBlack ? Color.Black : Color.White);
				}
			return result;
		}

		/// <summary>A baseline TIFF: one uncompressed strip, one bit a pixel, zero is white.</summary>
		private static void WriteBinaryTiff(BinaryWriter writer, Bitmap image)
		{
			int rowBytes = (image.Width + 7) / 8;
			var pixels = new byte[rowBytes * image.Height];
			for (int y = 0; y < image.Height; y++)
				for (int x = 0; x < image.Width; x++)
					if (!IsWhite(image.GetPixel(x, y))) pixels[y * rowBytes + (x >> 3)] |= (byte)(0x80 >> (x & 7));
			const int entries = 11, ifdOffset = 8, resolutionOffset = ifdOffset + 2 + entries * 12 + 4, pixelOffset = resolutionOffset + 16;
			writer.Write(new byte[] { 0x49, 0x49, 42, 0 });
			writer.Write(ifdOffset);
			writer.Write((short)entries);
			Action<int, int, int> entry = (tag, type, value) => { writer.Write((short)tag); writer.Write((short)type); writer.Write(1); writer.Write(value); };
			entry(256, 4, image.Width);
			entry(257, 4, image.Height);
			entry(258, 3, 1);
			entry(259, 3, 1);
			entry(262, 3, 0);
			entry(273, 4, pixelOffset);
			entry(278, 4, image.Height);
			entry(279, 4, pixels.Length);
			entry(282, 5, resolutionOffset);
			entry(283, 5, resolutionOffset + 8);
			entry(296, 3, 2);
			writer.Write(0);
			writer.Write((int)Math.Round(image.HorizontalResolution)); writer.Write(1);
			writer.Write((int)Math.Round(image.VerticalResolution)); writer.Write(1);
			writer.Write(pixels);
		}
	}
}
