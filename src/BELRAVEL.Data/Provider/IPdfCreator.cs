using System;
using System.Runtime.InteropServices;
using BELRAVEL.Data.Mime;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// Interface for a pdfcreator
	/// </summary>
	[ComVisible(true), Guid("DD76DEC2-07EA-4FF5-9F61-F9230C4CA18F")]
    public interface IPdfCreator
	{
		/// <summary>
		/// The filename which have been converted.
		/// </summary>
		string OriginalFileName
		{
			// This is the source file name, not the name of the PDF output.
			get;
		}

		/// <summary>
		/// Save buffer to file from PDF.
		/// </summary>
		/// <param name="fileName">The filename to save buffer to.
		/// The file has to be an PDF otherwise nothign will be stored in the file.
		/// </param>
		void Save(string fileName);

		/// <summary>
		/// Return the PDF as a byte array
		/// </summary>
		byte[] Pdf
		{
			// Check HasData before reading this or calling Save.
			get;
		}

		/// <summary>
		/// Indicated if data is available.
		/// </summary>
		bool HasData
		{
			// Term releases the buffer, so Pdf and Save are only meaningful while this is true.
			get;
		}

		/// <summary>
		/// Release memory.
		/// </summary>
		[ComVisible(false)]
		void Term();
	}
}
