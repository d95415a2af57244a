using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace Nordaza.Scan.DocumentModel
{
	/// <summary>
	/// Interface for document index
	/// </summary>
	[ComVisible(true)]
	[Guid("286bf88e-61c6-45ef-a283-f607db36c82d")]
#pragma warning disable 0279
	public interface IDocumentIndex : ICloneable
#pragma warning restore 0279
	{
		/// <summary>
		/// Document Index Name
		/// </summary>
		string Index
		{
			// Kept get-only, like every other member here, so COM clients cannot change the index
			// value through this interface.
			get;
		}

		/// <summary>
		/// IsValid
		/// </summary>
		bool IsValid
		{
			get;
		}

		/// <summary>
		/// IsRecognizedByRecognitor
		/// </summary>
		bool IsRecognizedByRecognitor
		{
			// Shares the interface with IsValid, so a COM client can query either flag on the same
			// object.
			get;
		}

		/// <summary>
		/// HandleWrongRecognized
		/// </summary>
		/// <param name="handler"></param>
		/// <returns></returns>
		bool HandleWrongRecognized( IWrongRecognizedIndexHandler handler );

		/// <summary>
		/// RecognizedArea
		/// </summary>
		Rectangle RecognizedArea
		{
			// The area is in System.Drawing terms, so COM clients receive it as a marshalled
			// Rectangle.
			get;
		}
	}
}
