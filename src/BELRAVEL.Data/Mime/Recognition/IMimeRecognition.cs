using System.Runtime.InteropServices;

namespace BELRAVEL.Data.Mime.Recognition
{
	/// <summary>
	/// Interface for recognizing mime types
	/// </summary>
	[ComVisible(false)]
	public interface IMimeRecognition
	{
		/// <summary>
		/// Find mime type 
		/// </summary>
		/// <param name="bytes">The data to find mime type for</param>
		/// <returns>The mime type</returns>
		IMimeType Find(byte[] bytes);

		/// <summary>
		/// The mimetypes this delegate is using
		/// </summary>
		IMimeType[] MimeTypes
		{
			// These are the types Find can return; Find takes the raw file bytes.
			get;
		}
	}
}
