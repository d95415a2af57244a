using System;

namespace BELRAVEL.Data.Mime.Recognition
{
	/// <summary>
	/// Recognition for Adobe Acrobat formats (PDF).
	/// </summary>
	/// <remarks>
	/// Supported <see cref="IMimeType" />s are:<br />
	/// PDF (Portable Document Format) <see cref="PDFMimeType" />
	/// </remarks>
	public class PDF : BELRAVEL.Data.Mime.Recognition.IMimeRecognition
	{
		/// <summary>
		/// Finds out document types of supported Adobe Acrobat formats.
		/// </summary>
		/// <param name="bytes">Bytes of document.</param>
		/// <returns>Document type or null if not supported.</returns>
		public IMimeType Find(Byte[] bytes)
		{
			// A minimum of five bytes is needed for the "%PDF-" header check below.
			if (bytes.Length < 5) return null;
			Byte b1 = bytes[0], b2 = bytes[1], b3 = bytes[2], b4 = bytes[3], b5 = bytes[4];
			// Only the leading bytes "%PDF-" are tested; the rest of the file is not validated.
			if (b1 == 0x25 && b2 == 0x50 && b3 == 0x44 && b4 == 0x46 && b5 == 0x2D)
				return PDFMimeType;
			return null;
		}
		/// <summary>
		/// List of supported mime types.
		/// </summary>
		public IMimeType[] MimeTypes
		{
			get
			{
				return new IMimeType[] { PDFMimeType };
			}
		}
		/// <summary>
		/// <see cref="IMimeType" /> for PDF documents.
		/// </summary>
		public static IMimeType PDFMimeType
		{
			get
			{
				return new MimeType("application/pdf",
					ResourceString.Load("BELRAVEL.Data.Provider.Mime.MimeRecognition", "Mime.Description.PDF")
					+ " (*.pdf)|*.pdf",
					new String[] { ".pdf" }
				);
			}
		}
	}
}
