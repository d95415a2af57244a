using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace CaptureEngines.TiffText
{
	/// <summary>
	/// Represents the image of a TIFF page that optionally contains BD (barcode data) in TIFF tags.
	/// </summary>
	public class TiffBD : IDisposable
	{
		Bitmap pageImage;
		TiffTag bd = new TiffTag();

		/// <summary>
		/// Gets a System.Drawing.Bitmap instance containing the image of the entire page.
		/// </summary>
		public Bitmap PageImage { get { return pageImage; } }
		/// <summary>
		/// Gets the value of PageImage.HorizontalResolution.
		/// </summary>
		public float HorizontalResolution { get { return pageImage.HorizontalResolution; } }

		/// <summary>
		/// Gets the value of PageImage.VerticalResolution.
		/// </summary>
		public float VerticalResolution { get { return pageImage.VerticalResolution; } }

		/// <summary>
		/// Determines whether this instance has valid BD (barcode data).
		/// </summary>
		public bool HasBD { get { return bd.IsValid; } }

		/// <summary>
		/// Releases any resources allocated by this instance.
		/// </summary>
		public void LoadPageImage(string path)
		{
			// Releases the previous image first; the barcode data is then reloaded from the new
			// image's tags.
			Dispose();
			// Image.FromFile keeps the file locked until the bitmap is disposed.
			Bitmap image = Image.FromFile(path) as Bitmap;
			SetPageImage(image);
		}

		/// <summary>
		/// Releases any resources allocated by this instance, and creates the TIFF page image.
		/// The contents of the Tiff text are parsed from the image data within memoryStream.
		/// All image meta data are readable.
		/// </summary>
		/// <param name="imageData">The binary tiff file containing the page image.</param>
		public void SetImageData(byte[] imageData)
		{
			SetImageData(new MemoryStream(imageData));
		}

		/// <summary>
		/// Releases any resources allocated by this instance, and creates the TIFF page image.
		/// The contents of the Tiff text are parsed from the image data within memoryStream.
		/// All image meta data are readable.
		/// </summary>
		/// <param name="memoryStream">A memory stream containing Tiff image data.</param>
		public void SetImageData(MemoryStream memoryStream)
		{
			Dispose();
			// The stream is not disposed here, because GDI+ may still read from it for the
			// lifetime of the bitmap.
			Bitmap image = Image.FromStream(memoryStream) as Bitmap;
			SetPageImage(image);
		}

		/// <summary>
		/// Releases any resources allocated by this instance, and creates the TIFF page image.
		/// Component Text is parsed from the TIFF tags of the given TIFF page image.
		/// </summary>
		/// <param name="pageImage">A Tiff image containing text.</param>
		public void SetPageImage(Bitmap pageImage)
		{
			this.pageImage = pageImage;
			// Tag 33031 holds the barcode data; when it is absent HasBD becomes false.
			bd.SetPropertyItem(pageImage, 33031);
		}

		/// <summary>
		/// Saves the page image as a TIFF file.
		/// </summary>
		/// <param name="path">Path of the file to store the TIFF image in.</param>
		public void SavePageImage(string path)
		{
			if (pageImage == null)
				throw new Exception("No page image set.");

			// Tags are written onto the bitmap before saving so the file carries the current
			// barcode data; when there is none, an existing tag is removed.
			StoreBDInTiffTags(pageImage);
			pageImage.Save(path, System.Drawing.Imaging.ImageFormat.Tiff);
		}

		/// <summary>
		/// Gets the bytes of the TIFF page image file.
		/// </summary>
		/// <returns>Returns the bytes of the TIFF page image file.</returns>
		public Byte[] GetImageData()
		{
			Byte[] result = null;
			if (pageImage == null)
				throw new Exception("No page image set.");

			StoreBDInTiffTags(pageImage);
			using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
			{
				pageImage.Save(ms, System.Drawing.Imaging.ImageFormat.Tiff);
				result = ms.ToArray();
			}
			return result;
		}

		/// <summary>
		/// Stores BD of the given TIFF page image in the image's TIFF tags.
		/// </summary>
		/// <param name="textImage">A Tiff image containing text.</param>
		public void StoreBDInTiffTags(Bitmap textImage)
		{
			bd.PublishOn(textImage);
		}

		/// <summary>
		/// Reads the BD from the TIFF page image's TIFF tags.
		/// </summary>
		public List<byte> GetBDFromTiffTags()
		{
			// Returns an empty list when the page has no barcode data.
			List<byte> bdData = new List<byte>();
			if (HasBD)
			{
				try
				{
					TiffTagReader reader = new TiffTagReader();
					reader.BeginReading(bd);
					while (reader.CanRead)
					{
						byte b = reader.ReadByte();
						bdData.Add(b);
					}
				}
				catch (Exception ex)
				{
					// Only the message of the original exception is kept.
					throw new Exception(string.Format("Can not read BD from TIFF tags: {0}", ex.Message));
				}
			}
			return bdData;
		}

		/// <summary>
		/// Stores BD in the TIFF tags of the page image.
		/// </summary>
		public void PutBDIntoTiffTags(List<byte> bdData)
		{
			// Only replaces the barcode data held in memory; it reaches the bitmap on the next
			// save or GetImageData call.
			TiffTagWriter writer = new TiffTagWriter();

			writer.BeginWriting(TiffType.Byte);
			foreach (byte b in bdData)
			{
				writer.Write(b);
			}
			writer.FinishWriting(bd);
		}

		/// <summary>
		/// Releases any resources allocated by this instance.
		/// </summary>
		public void Dispose()
		{
			if (pageImage != null)
			{
				pageImage.Dispose();
				pageImage = null;
			}
		}

		/// <summary>
		/// Returns a string describing the contents of this instance.
		/// For debugging only.
		/// </summary>
		public override string ToString()
		{
			if (pageImage == null)
				return "TiffBD (empty)";
			else if (HasBD)
				return string.Format("TiffBD {0}x{1} with BD", pageImage.Width, pageImage.Height);
			else
				return string.Format("TiffBD {0}x{1} without BD", pageImage.Width, pageImage.Height);
		}
	}
}
