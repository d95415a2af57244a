using System;
using System.Runtime.InteropServices;
using BELRAVEL.Data.Xml.Document;

namespace BELRAVEL.Data.Mime
{
	/// <summary>
	/// Interface for the mime type
	/// </summary>
	[ComVisible(true), Guid("6B35FBB2-015C-476e-8A0A-BAE9A19F713B")]
	public interface IMimeType
	{
		/// <summary>
		/// The name of the mime type
		/// </summary>
		string Name
		{
			get;
		}

		/// <summary>
		/// The filter to use as a filter in open file dialogs.
		/// </summary>
		string DialogFilter
		{
			// The value is used as a filter in open-file dialogs.
			get;
		}

		/// <summary>
		/// The fileextensions to use
		/// </summary>
		string[] Extensions
		{
			get;
		}

		/// <summary>
		/// The default extension for the mime type
		/// </summary>
		string DefaultExtension
		{
			// The default is expected to be one of the entries in Extensions.
			get;
		}

		/// <summary>
		/// Indicates if a specific file uses this mime type
		/// </summary>
		/// <param name="FileName">The name of the file</param>
		/// <returns>True if file uses the mime type otherwise false</returns>
		bool HasFileContentType(string FileName);

		/// <summary>
		/// Indicates that this and the OtherMimeType has the same props.
		/// Sometimes it is necessary to have a non com object and when
		/// it is found it needs to be compared to a IMimeType object.
		/// </summary>
		/// <param name="OtherMimeType">The mime type to compare with.</param>
		/// <returns>True if refering to the same mimetype otherwise false</returns>
		bool Equals(IMimeType OtherMimeType);
	}
}
