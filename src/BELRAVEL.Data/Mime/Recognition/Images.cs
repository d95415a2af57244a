using System;

namespace BELRAVEL.Data.Mime.Recognition
{
	/// <summary>
	/// Recognition for some image formats.
	/// </summary>
	/// <remarks>
	/// Supported <see cref="IMimeType" />s are:<br />
	/// TIFF (Tagged Image File Format) <see cref="TiffMimeType" /><br />
	/// JPEG (Joint Photographic Experts Group) <see cref="JpegMimeType" />
	/// </remarks>
	public class Images : BELRAVEL.Data.Mime.Recognition.IMimeRecognition
	{
		/// <summary>
		/// Finds out document types of supported image formats.
		/// </summary>
		/// <param name="bytes">Bytes of document.</param>
		/// <returns>Document type or null if not supported.</returns>
		public IMimeType Find(Byte[] bytes)
		{
			// Inputs shorter than four bytes cannot carry either signature; this also keeps the
			// indexing below in range.
			if (bytes.Length < 4)
				return null;
			Byte b1 = bytes[0], b2 = bytes[1], b3 = bytes[2], b4 = bytes[3];
			// TIFF has two byte-order variants, little-endian "II*\0" and big-endian "MM\0*", and
			// both are accepted.
			if ((b1 == 0x49 && b2 == 0x49 && b3 == 0x2A && b4 == 0x00) ||
				(b1 == 0x4D && b2 == 0x4D && b3 == 0x00 && b4 == 0x2A))
				return TiffMimeType;
			// JPEG headers ending in 0xE0 (JFIF) or 0xE1 (EXIF) are matched, so JPEG files with another
			// marker in the fourth byte return null here.
			if (b1 == 0xFF && b2 == 0xD8 && b3 == 0xFF && (b4 == 0xE0 || b4 == 0xE1))
				return JpegMimeType;
			return null;
		}
		/// <summary>
		/// List of supported mime types.
		/// </summary>
		public IMimeType[] MimeTypes
		{
			get
			{
				// New instances are built on each access; equality by name keeps them
				// interchangeable.
				return new IMimeType[] { TiffMimeType, JpegMimeType };
			}
		}
		/// <summary>
		/// <see cref="IMimeType" /> for TIFF image.
		/// </summary>
		public static IMimeType TiffMimeType
		{
			get
			{
				return new MimeType("image/tiff",
					ResourceString.Load("BELRAVEL.Data.Provider.Mime.MimeRecognition", "Mime.Description.Tiff")
					+ " (*.tif;*.tiff)|*.tif;*.tiff",
					new String[] { ".tif", ".tiff" }
				);
			}
		}
		/// <summary>
		/// <see cref="IMimeType" /> for JPEG image.
		/// </summary>
		public static IMimeType JpegMimeType
		{
			get
			{
				return new MimeType("image/jpeg",
					ResourceString.Load("BELRAVEL.Data.Provider.Mime.MimeRecognition", "Mime.Description.Jpeg")
					+ " (*.jpg;*.jpeg)|*.jpg;*.jpeg",
					new String[] { ".jpg", ".jpeg" }
				);
			}
		}
	}
}
