// Stand-in for the product's native imaging library that BELRAVEL.Imaging calls (no registry
// serves it). Handles are GC handles to managed objects; pages are read and written with
// System.Drawing (TIFF, JPEG, PNG, BMP), transforms map four corners and a right-angle rotation
// onto a new page, and views draw a page on a window's device context.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
namespace BELRAVEL.Imaging.Interop
{
	using Win32 = BELRAVEL.Interop.Win32;

	public enum ImgFileError
	{
		ImgFile_OK = 0, ImgFile_E_Alloc, ImgFile_E_Implement, ImgFile_E_Register, ImgFile_E_Illegal, ImgFile_E_Open,
		ImgFile_E_Format, ImgFile_E_Read, ImgFile_E_Write, ImgFile_E_Mode, ImgFile_E_Buffer, ImgFile_E_DoubleBuffer,
		ImgFile_E_AlreadyOpen, ImgFile_E_NoHandle, ImgFile_E_NoImageData, ImgFile_E_ImgData, ImgFile_E_KeySize,
		ImgFile_E_TagType, ImgFile_E_TagValue, ImgFile_E_Unknown
	}

	public enum ImgDataError
	{
		ImgData_OK = 0, ImgData_E_Alloc, ImgData_E_Implement, ImgData_E_Register, ImgData_E_Illegal, ImgData_E_Section,
		ImgData_E_NoPalette, ImgData_E_Range, ImgData_E_Decompression, ImgData_E_Compression, ImgData_E_NotInitialized,
		ImgData_E_NoHandle, ImgData_E_Unknown
	}

	/// <summary>Error codes of the file calls, in the numbering of ImgFileError.</summary>
	public enum Errors
	{
		IMG_ERROR_SUCCESS = ImgFileError.ImgFile_OK,
		IMG_ERROR_ARGEN = ImgFileError.ImgFile_E_Illegal,
		IMG_ERROR_READ_FAIL = ImgFileError.ImgFile_E_Read,
		IMG_ERROR_INVALID_FILE = ImgFileError.ImgFile_E_Format,
		IMG_FILE_HANDLE_INVALID = ImgFileError.ImgFile_E_NoHandle
	}

	public enum ImageboxRetType { IMGBOX_FILE_RETURN_SUCCESS = 1, IMGBOX_FILE_RETURN_ERROR = 0 }

	public enum TiffTags { TIFFTAG_COMPRESSION = 259 }

	public enum Compression { COMPRESSION_NONE = 1, COMPRESSION_CCITTFAX3 = 3, COMPRESSION_CCITTFAX4 = 4, COMPRESSION_LZW = 5, COMPRESSION_JPEG = 7 }

	[StructLayout(LayoutKind.Sequential)]
	public struct ImgDataInfo
	{
		public int Width;
		public int Height;
		public int BitsPerPixel;
		public int ResolutionX;
		public int ResolutionY;
		public int Preference;
	}

	/// <summary>A file's bytes: the address, then the length.</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct ImgFileBuffer
	{
		public IntPtr Buffer;
		public uint Length;
	}

	/// <summary>Transform parameters: four source corners (top-left, top-right, bottom-right, bottom-left), target size, depth and a rotation in degrees.</summary>
	public struct ImgTrafoPar
	{
		public int CornerCount;
		public PointF Corner0, Corner1, Corner2, Corner3;
		public int FitWidth;
		public int FitHeight;
		public int BitsPerPixel;
		public int RotAngle;
	}

	public class Img
	{
		/// <summary>The native library needs no set-up here; callers create an instance before the first call.</summary>
		public Img()
		{
		}

		private class Data
		{
			public Bitmap Bitmap;
			public int BitsPerPixel;
			public int Error;
		}

		private class FileState
		{
			public string Name;
			public bool Write;
			public bool Memory;
			public string ContentType;
			public List<Data> Pages = new List<Data>();
			public int Index;
			public short Compression = (short)Interop.Compression.COMPRESSION_LZW;
			public byte[] Output;
			public IntPtr OutputMemory;
			public int Error;
		}

		private static IntPtr Link(object o) => GCHandle.ToIntPtr(GCHandle.Alloc(o));
		private static T Get<T>(IntPtr h) where T : class => h == IntPtr.Zero ? null : GCHandle.FromIntPtr(h).Target as T;
		private static void Free(IntPtr h) { if (h != IntPtr.Zero) GCHandle.FromIntPtr(h).Free(); }

		#region Data

		public static IntPtr ImgDataCreate() => Link(new Data());

		public static void ImgDataUnlink(IntPtr data)
		{
			Get<Data>(data)?.Bitmap?.Dispose();
			Free(data);
		}

		public static int ImgDataGetLastError(IntPtr data) => Get<Data>(data)?.Error ?? (int)ImgDataError.ImgData_E_NoHandle;

		public static int ImgDataGetInfo(IntPtr data, ref ImgDataInfo info)
		{
			Data d = Get<Data>(data);
			if (d == null || d.Bitmap == null)
			{
				if (d != null) d.Error = (int)ImgDataError.ImgData_E_NotInitialized;
				return 0;
			}
			info.Width = d.Bitmap.Width;
			info.Height = d.Bitmap.Height;
			info.BitsPerPixel = d.BitsPerPixel;
			info.ResolutionX = (int)Math.Round(d.Bitmap.HorizontalResolution);
			info.ResolutionY = (int)Math.Round(d.Bitmap.VerticalResolution);
			return 1;
		}

		#endregion

		#region Transform

		public static void ImgTrafoReset(out ImgTrafoPar par)
		{
			par = new ImgTrafoPar();
		}

		public static void ImgTrafoSetCorner(ref ImgTrafoPar par, int index, float x, float y)
		{
			PointF p = new PointF(x, y);
			switch (index)
			{
				case 0: par.Corner0 = p; break;
				case 1: par.Corner1 = p; break;
				case 2: par.Corner2 = p; break;
				case 3: par.Corner3 = p; break;
				default: return;
			}
			par.CornerCount = Math.Max(par.CornerCount, index + 1);
		}

		/// <summary>
		/// Writes into target the source region between the corners (the whole page without corners),
		/// scaled to FitWidth x FitHeight when set, then turned by RotAngle (a multiple of 90, clockwise).
		/// </summary>
		public static int ImgDataTransform(IntPtr target, IntPtr source, ref ImgTrafoPar par)
		{
			Data src = Get<Data>(source), dst = Get<Data>(target);
			if (src == null || dst == null)
				return 0;
			if (src.Bitmap == null)
			{
				src.Error = (int)ImgDataError.ImgData_E_NotInitialized;
				return 0;
			}
			PointF c0 = new PointF(0, 0), c1 = new PointF(src.Bitmap.Width - 1, 0), c3 = new PointF(0, src.Bitmap.Height - 1);
			if (par.CornerCount >= 4)
			{
				c0 = par.Corner0; c1 = par.Corner1; c3 = par.Corner3;
			}
			float regionWidth = (float)Math.Sqrt(Math.Pow(c1.X - c0.X, 2) + Math.Pow(c1.Y - c0.Y, 2)) + 1;
			float regionHeight = (float)Math.Sqrt(Math.Pow(c3.X - c0.X, 2) + Math.Pow(c3.Y - c0.Y, 2)) + 1;
			int width = par.FitWidth > 0 ? par.FitWidth : (int)Math.Round(regionWidth);
			int height = par.FitHeight > 0 ? par.FitHeight : (int)Math.Round(regionHeight);
			Bitmap result = new Bitmap(Math.Max(1, width), Math.Max(1, height), PixelFormat.Format32bppArgb);
			result.SetResolution(src.Bitmap.HorizontalResolution * width / regionWidth, src.Bitmap.VerticalResolution * height / regionHeight);
			// Maps target pixels onto source pixels: target (0,0) is c0, (width,0) lies one pixel past c1,
			// (0,height) one pixel past c3; the corners are inclusive pixel indices.
			float kx = regionWidth > 1 ? regionWidth / (regionWidth - 1) : 1, ky = regionHeight > 1 ? regionHeight / (regionHeight - 1) : 1;
			using (Matrix toSource = new Matrix(
				(c1.X - c0.X) * kx / width, (c1.Y - c0.Y) * kx / width,
				(c3.X - c0.X) * ky / height, (c3.Y - c0.Y) * ky / height,
				c0.X, c0.Y))
			using (Graphics g = Graphics.FromImage(result))
			{
				g.Clear(Color.White);
				toSource.Invert();
				g.Transform = toSource;
				g.InterpolationMode = InterpolationMode.HighQualityBicubic;
				g.PixelOffsetMode = PixelOffsetMode.Half;
				g.DrawImage(src.Bitmap, new Rectangle(0, 0, src.Bitmap.Width, src.Bitmap.Height));
			}
			switch (((par.RotAngle % 360) + 360) % 360)
			{
				case 90: result.RotateFlip(RotateFlipType.Rotate90FlipNone); break;
				case 180: result.RotateFlip(RotateFlipType.Rotate180FlipNone); break;
				case 270: result.RotateFlip(RotateFlipType.Rotate270FlipNone); break;
			}
			dst.Bitmap?.Dispose();
			dst.Bitmap = result;
			dst.BitsPerPixel = par.BitsPerPixel > 0 ? par.BitsPerPixel : src.BitsPerPixel;
			dst.Error = 0;
			return 1;
		}

		#endregion

		#region Files

		/// <summary>Opens a file: mode "r" reads, "w" writes; "m" keeps the bytes in memory instead of the named file.</summary>
		public static IntPtr ImgFileOpen(string name, string mode, string contentType)
		{
			FileState f = new FileState { Name = name, Write = mode.Contains("w"), Memory = mode.Contains("m"), ContentType = contentType };
			if (!f.Write && !f.Memory)
			{
				if (!File.Exists(name))
					f.Error = (int)ImgFileError.ImgFile_E_Open;
				else
					f.Error = ReadPages(f, File.ReadAllBytes(name));
			}
			return Link(f);
		}

		public static int ImgFileGetLastError(IntPtr file) => Get<FileState>(file)?.Error ?? (int)ImgFileError.ImgFile_E_NoHandle;

		public static int ImgFileSetBuffer(IntPtr file, IntPtr fileBuffer)
		{
			FileState f = Get<FileState>(file);
			if (f == null)
				return 0;
			ImgFileBuffer buffer = Marshal.PtrToStructure<ImgFileBuffer>(fileBuffer);
			byte[] bytes = new byte[buffer.Length];
			Marshal.Copy(buffer.Buffer, bytes, 0, bytes.Length);
			f.Error = ReadPages(f, bytes);
			return f.Error == 0 ? 1 : 0;
		}

		private static int ReadPages(FileState f, byte[] bytes)
		{
			try
			{
				using (System.Drawing.Image all = System.Drawing.Image.FromStream(new MemoryStream(bytes)))
				{
					int count = all.FrameDimensionsList.Contains(FrameDimension.Page.Guid) ? all.GetFrameCount(FrameDimension.Page) : 1;
					for (int i = 0; i < count; i++)
					{
						if (count > 1)
							all.SelectActiveFrame(FrameDimension.Page, i);
						Bitmap page = new Bitmap(all.Width, all.Height, PixelFormat.Format32bppArgb);
						page.SetResolution(all.HorizontalResolution, all.VerticalResolution);
						using (Graphics g = Graphics.FromImage(page))
							g.DrawImage(all, 0, 0, all.Width, all.Height);
						f.Pages.Add(new Data { Bitmap = page, BitsPerPixel = System.Drawing.Image.GetPixelFormatSize(all.PixelFormat) });
					}
				}
				return 0;
			}
			catch (ArgumentException)
			{
				return (int)ImgFileError.ImgFile_E_Format;
			}
		}

		public static int ImgFileGetImageCount(IntPtr file) => Get<FileState>(file)?.Pages.Count ?? 0;

		public static int ImgFileSeek(IntPtr file, int index)
		{
			FileState f = Get<FileState>(file);
			if (f == null || index < 0 || index >= f.Pages.Count)
			{
				if (f != null) f.Error = (int)ImgFileError.ImgFile_E_Illegal;
				return 0;
			}
			f.Index = index;
			return 1;
		}

		/// <summary>Copies the current page into the data handle.</summary>
		public static int ImgFileRead(IntPtr file, IntPtr data)
		{
			FileState f = Get<FileState>(file);
			Data d = Get<Data>(data);
			if (f == null || d == null || f.Index >= f.Pages.Count)
			{
				if (f != null) f.Error = (int)ImgFileError.ImgFile_E_Read;
				return (int)ImageboxRetType.IMGBOX_FILE_RETURN_ERROR;
			}
			Data page = f.Pages[f.Index];
			d.Bitmap?.Dispose();
			d.Bitmap = (Bitmap)page.Bitmap.Clone();
			d.BitsPerPixel = page.BitsPerPixel;
			return (int)ImageboxRetType.IMGBOX_FILE_RETURN_SUCCESS;
		}

		/// <summary>Appends the page of the data handle to a file opened for writing.</summary>
		public static int ImgFileWrite(IntPtr file, IntPtr data)
		{
			FileState f = Get<FileState>(file);
			Data d = Get<Data>(data);
			if (f == null || d == null || d.Bitmap == null || !f.Write)
			{
				if (f != null) f.Error = (int)ImgFileError.ImgFile_E_Mode;
				return 0;
			}
			f.Pages.Add(new Data { Bitmap = (Bitmap)d.Bitmap.Clone(), BitsPerPixel = d.BitsPerPixel });
			f.Output = null;
			return 1;
		}

		public static int TiffGetShort(IntPtr file, int tag, ref short value)
		{
			FileState f = Get<FileState>(file);
			if (f == null || tag != (int)TiffTags.TIFFTAG_COMPRESSION)
				return 0;
			value = f.Compression;
			return 1;
		}

		public static int TiffSetShort(IntPtr file, int tag, short value)
		{
			FileState f = Get<FileState>(file);
			if (f == null || tag != (int)TiffTags.TIFFTAG_COMPRESSION)
				return 0;
			f.Compression = value;
			return 1;
		}

		/// <summary>Encodes the written pages and hands out their bytes; they stay valid until the file is closed.</summary>
		public static int ImgFileGetBuffer(IntPtr file, ref ImgFileBuffer buffer)
		{
			FileState f = Get<FileState>(file);
			if (f == null || !f.Write || f.Pages.Count == 0)
			{
				if (f != null) f.Error = (int)ImgFileError.ImgFile_E_Buffer;
				return 0;
			}
			byte[] bytes = Encode(f);
			if (f.OutputMemory != IntPtr.Zero)
				Marshal.FreeHGlobal(f.OutputMemory);
			f.OutputMemory = Marshal.AllocHGlobal(Math.Max(1, bytes.Length));
			Marshal.Copy(bytes, 0, f.OutputMemory, bytes.Length);
			buffer.Buffer = f.OutputMemory;
			buffer.Length = (uint)bytes.Length;
			return 1;
		}

		private static byte[] Encode(FileState f)
		{
			if (f.Output != null)
				return f.Output;
			MemoryStream stream = new MemoryStream();
			string type = (f.ContentType ?? "TIFF").ToUpperInvariant();
			if (type.Contains("TIF"))
				WriteTiff(stream, f.Pages);
			else
			{
				ImageFormat format = type.Contains("JP") ? ImageFormat.Jpeg : type.Contains("PNG") ? ImageFormat.Png : ImageFormat.Bmp;
				f.Pages[0].Bitmap.Save(stream, format);
			}
			f.Output = stream.ToArray();
			return f.Output;
		}

		/// <summary>
		/// Writes the pages as a baseline TIFF, one uncompressed RGB strip per page (GDI+ on this
		/// platform cannot add pages to a TIFF); the compression tag set on the file is not applied.
		/// </summary>
		private static void WriteTiff(Stream stream, List<Data> pages)
		{
			BinaryWriter w = new BinaryWriter(stream);
			w.Write((byte)'I'); w.Write((byte)'I'); w.Write((short)42);
			long nextLink = stream.Position;
			w.Write(0);
			foreach (Data page in pages)
			{
				Bitmap bmp = page.Bitmap;
				int width = bmp.Width, height = bmp.Height;
				long pixels = stream.Position;
				BitmapData bits = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
				byte[] row = new byte[width * 3];
				byte[] rgb = new byte[width * 3];
				for (int y = 0; y < height; y++)
				{
					Marshal.Copy(bits.Scan0 + y * bits.Stride, row, 0, row.Length);
					for (int x = 0; x < width; x++)
					{
						rgb[x * 3] = row[x * 3 + 2];
						rgb[x * 3 + 1] = row[x * 3 + 1];
						rgb[x * 3 + 2] = row[x * 3];
					}
					w.Write(rgb);
				}
				bmp.UnlockBits(bits);
				if ((stream.Position & 1) != 0) w.Write((byte)0);
				long extra = stream.Position;
				w.Write((short)8); w.Write((short)8); w.Write((short)8); w.Write((short)0);
				w.Write((int)Math.Round(bmp.HorizontalResolution * 100)); w.Write(100);
				w.Write((int)Math.Round(bmp.VerticalResolution * 100)); w.Write(100);
				long ifd = stream.Position;
				stream.Position = nextLink;
				w.Write((int)ifd);
				stream.Position = ifd;
				int[][] entries =
				{
					new[] { 256, 4, 1, width }, new[] { 257, 4, 1, height }, new[] { 258, 3, 3, (int)extra },
					new[] { 259, 3, 1, 1 }, new[] { 262, 3, 1, 2 }, new[] { 273, 4, 1, (int)pixels },
					new[] { 277, 3, 1, 3 }, new[] { 278, 4, 1, height }, new[] { 279, 4, 1, width * height * 3 },
					new[] { 282, 5, 1, (int)extra + 8 }, new[] { 283, 5, 1, (int)extra + 16 }, new[] { 296, 3, 1, 2 }
				};
				w.Write((short)entries.Length);
				foreach (int[] e in entries)
				{
					w.Write((short)e[0]); w.Write((short)e[1]); w.Write(e[2]);
					if (e[1] == 3 && e[2] == 1) { w.Write((short)e[3]); w.Write((short)0); }
					else w.Write(e[3]);
				}
				nextLink = stream.Position;
				w.Write(0);
			}
			w.Flush();
			stream.Position = stream.Length;
		}

		/// <summary>Closes the file; a named file opened for writing gets its pages written first.</summary>
		public static int ImgFileClose(IntPtr file)
		{
			FileState f = Get<FileState>(file);
			if (f == null)
				return 0;
			if (f.Write && !f.Memory && !string.IsNullOrEmpty(f.Name) && f.Pages.Count > 0)
				File.WriteAllBytes(f.Name, Encode(f));
			ImgFileUnlink(file);
			return 1;
		}

		public static void ImgFileUnlink(IntPtr file)
		{
			FileState f = Get<FileState>(file);
			if (f == null)
				return;
			foreach (Data page in f.Pages)
				page.Bitmap?.Dispose();
			if (f.OutputMemory != IntPtr.Zero)
				Marshal.FreeHGlobal(f.OutputMemory);
			Free(file);
		}

		#endregion

		#region Views

		public static IntPtr ImgViewCreate(IntPtr data)
		{
			Data d = Get<Data>(data);
			return Link(new Data { Bitmap = d?.Bitmap == null ? null : (Bitmap)d.Bitmap.Clone(), BitsPerPixel = d?.BitsPerPixel ?? 0 });
		}

		/// <summary>Draws the view's page into the invalid rectangle of the device context.</summary>
		public static int ImgViewToWindows(IntPtr view, IntPtr window, IntPtr dc, ref Win32.RECT invalid)
		{
			Data d = Get<Data>(view);
			if (d?.Bitmap == null)
				return 0;
			Rectangle clip = Rectangle.FromLTRB(invalid.left, invalid.top, invalid.right, invalid.bottom);
			clip.Intersect(new Rectangle(0, 0, d.Bitmap.Width, d.Bitmap.Height));
			using (Graphics g = Graphics.FromHdc(dc))
			{
				Point origin = Win32.GetViewportOrigin(dc);
				g.TranslateTransform(origin.X, origin.Y);
				g.DrawImage(d.Bitmap, clip, clip, GraphicsUnit.Pixel);
			}
			return 1;
		}

		public static void ImgViewUnlink(IntPtr view) => ImgDataUnlink(view);

		#endregion
	}
}
