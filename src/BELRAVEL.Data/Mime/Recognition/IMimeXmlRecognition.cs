using System.Runtime.InteropServices;
using System.Xml;

namespace BELRAVEL.Data.Mime.Recognition
{
	/// <summary>
	/// Interface for recognizing mime types
	/// </summary>
	[ComVisible(false)]
	public interface IMimeXmlRecognition
	{
		/// <summary>
		/// Get mime type
		/// </summary>
		/// <param name="document">The data to find mime type for</param>
        /// <param name="root">The root of the document</param>
		/// <returns>The mime type</returns>
		IMimeType GetMimeType(byte[] document, XmlTextReader root);

		/// <summary>
		/// The mimetypes this delegate is using
		/// </summary>
		IMimeType[] MimeTypes
		{
			// GetMimeType receives both the raw bytes and a reader positioned for the XML root, so
			// recognition can use either one.
			get;
		}
	}
}
