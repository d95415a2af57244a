// Stand-in for the image and geometry objects of CGKIMAGINGLib (the COM interop of the native
// image library): an image is a System.Drawing bitmap, read and written as TIFF; its library
// handle is a handle to that bitmap which other stand-ins (the extraction kernel's image work
// item) resolve through GCHandle, as the native code shares one image by its handle.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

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
		private const int CompressionTag = 259;
		private Bitmap bitmap;
		private GCHandle handle;
		private readonly Dictionary<int, int> tiffNumbers = new Dictionary<int, int>();

		public CgkImageClass() {}

		public CgkImageClass(Bitmap bitmap) { this.bitmap = bitmap; }

		/// <summary>The bitmap; null while nothing is loaded.</summary>
		public Bitmap Bitmap { get { return bitmap; } }

		public int Width { get { return bitmap == null ? 0 : bitmap.Width; } }
		public int Height { get { return bitmap == null ? 0 : bitmap.Height; } }
		public double ResolutionX { get { return bitmap == null ? 0 : bitmap.HorizontalResolution; } }
		public double ResolutionY { get { return bitmap == null ? 0 : bitmap.VerticalResolution; } }

		public string PixelType
		{
			get
			{
				if (bitmap == null) return "";
				if (bitmap.PixelFormat == PixelFormat.Format1bppIndexed) return "binary";
				return bitmap.PixelFormat == PixelFormat.Format8bppIndexed ? "gray" : "color";
			}
		}

		public int ImgLibHandle
		{
			get
			{
				if (bitmap == null) return 0;
				if (!handle.IsAllocated) handle = GCHandle.Alloc(bitmap);
				return (int)GCHandle.ToIntPtr(handle);
			}
			set
			{
				var image = (Image)GCHandle.FromIntPtr(new IntPtr(value)).Target;
				SetBitmap(new Bitmap(image));
				if (image.PixelFormat == PixelFormat.Format1bppIndexed) SetBitmap(ToBinary(bitmap));
			}
		}

		public int Load(string fileName, string format)
		{
			using (var stream = new MemoryStream(File.ReadAllBytes(fileName)))
			using (var image = Image.FromStream(stream))
			{
				var copy = new Bitmap(image);
				copy.SetResolution(image.HorizontalResolution, image.VerticalResolution);
				SetBitmap(image.PixelFormat == PixelFormat.Format1bppIndexed ? ToBinary(copy) : copy);
			}
			return 1;
		}

		public int Save(string fileName, string format)
		{
			int compression;
			tiffNumbers.TryGetValue(CompressionTag, out compression);
			var parameters = new EncoderParameters(1);
			parameters.Param[0] = new EncoderParameter(Encoder.Compression,
				(long)(compression == 4 ? EncoderValue.CompressionCCITT4 : compression == 5 ? EncoderValue.CompressionLZW : EncoderValue.CompressionNone));
			ImageCodecInfo tiff = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Tiff.Guid);
			bitmap.Save(fileName, tiff, parameters);
			return 1;
		}

		public object Copy()
		{
			var copy = new CgkImageClass(bitmap == null ? null : CopyOf(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height)));
			foreach (var entry in tiffNumbers) copy.tiffNumbers[entry.Key] = entry.Value;
			return copy;
		}

		/// <summary>Keeps the part of the image inside the geometry.</summary>
		public void ApplyGeometry(CgkGeometry geometry)
		{
			var area = Rectangle.FromLTRB(geometry.get_CornerX(0), geometry.get_CornerY(0), geometry.get_CornerX(2), geometry.get_CornerY(2));
			area.Intersect(new Rectangle(0, 0, bitmap.Width, bitmap.Height));
			SetBitmap(CopyOf(bitmap, area));
		}

		/// <summary>The TIFF field type of a tag; the writer picks the types itself.</summary>
		public void set_TiffType(int tag, int type) {}

		public void set_TiffNumber(int tag, int index, int value) { tiffNumbers[tag] = value; }

		private void SetBitmap(Bitmap value)
		{
			if (handle.IsAllocated) handle.Free();
			bitmap = value;
		}

		private static Bitmap CopyOf(Bitmap source, Rectangle area)
		{
			Bitmap copy = source.Clone(area, source.PixelFormat);
			copy.SetResolution(source.HorizontalResolution, source.VerticalResolution);
			return copy;
		}

		/// <summary>A one bit image of a picture: dark pixels black, the rest white.</summary>
		public static Bitmap ToBinary(Bitmap source)
		{
			var result = new Bitmap(source.Width, source.Height, PixelFormat.Format1bppIndexed);
			result.SetResolution(source.HorizontalResolution, source.VerticalResolution);
			BitmapData data = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
			var row = new byte[data.Stride];
			bool whiteIsOne = result.Palette.Entries[1].GetBrightness() > 0.5f;
			for (int y = 0; y < result.Height; y++)
			{
				Array.Clear(row, 0, row.Length);
				for (int x = 0; x < result.Width; x++)
				{
					bool white = source.GetPixel(x, y).GetBrightness() >= 0.5f;
					if (white == whiteIsOne) row[x >> 3] |= (byte)(0x80 >> (x & 7));
				}
				Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
			}
			result.UnlockBits(data);
			return result;
		}
	}
}
