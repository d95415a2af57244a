/*
 * Defines the exception thrown when a native extraction call reports a failure code, with a helper
 * that builds its message text.
 */
using System.Runtime.Serialization;

namespace BELRAVEL.Data.Provider.Converter.DrabeTix
{
	[System.Serializable]
	public class ExtractionException : System.ApplicationException
	{
		public ExtractionException(string message) : base(message)
		{
		}
		
	    public ExtractionException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		
		/// <summary>
		/// Reads the native library's error text into a 512-character buffer and prefixes it with
		/// the given code.
		/// </summary>
		public static string ErrorMessage(int errorCode)
		{
			var sb = new System.Text.StringBuilder (512);
            Interop.API.dscf_getErrorMessage (sb, sb.Capacity);
			return string.Format ("Extraction Server Error: {0}: {1}", errorCode, sb);
		}
	}
}
