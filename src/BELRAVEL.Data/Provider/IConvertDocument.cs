using System;
using System.Collections;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// Interface for converting mimedata into xmldocument.
	/// </summary>
	public interface IConvertDocument
	{
		/// <summary>
		/// Indicates that the returned variable supports the interface IConvertDocument
		/// </summary>
		bool Available
		{
			// Convert should only be called when this is true.
			get;
		}

		/// <summary>
		/// Converts the mimedata in to an array of IDocument
		/// </summary>
		/// <param name="input">The mimedata to convert</param>
		/// <param name="dic">Properties to use when converting</param>
		/// <returns>An array of IDocument</returns>
		object[] Convert(byte[] input,IDictionary dic);
	}
}
