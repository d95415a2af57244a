using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.DocumentModel
{
	/// <summary>
	/// Interface for document index
	/// </summary>
	[ComVisible(true)]
	[Guid("9e008909-6e1c-4ca2-9129-0501699cd7e6")]
	public interface IDocumentIndexFactory
	{
		/// <summary>
		/// Return Index as COM Interface
		/// </summary>
		/// <param name="indexText"></param>
		/// <returns></returns>
		IDocumentIndex IndexCOM( string indexText );

		/// <param name="top">Top</param>
		/// <param name="bottom">Bottom</param>
		/// <param name="left">Left</param>
		/// <param name="right">Right</param>
		/// <returns></returns>
		/// <param name="indexText">IndexText</param>
		IDocumentIndex IndexWithAreaCOM( string indexText, int top,
			int bottom, int left, int right );

		/// <summary>
		/// Return Index as COM Interface
		/// </summary>
		IDocumentIndex IndexNotRecognizedCOM
		{
			// Getter-only properties here return indexes for the three cases that
			// IWrongRecognizedIndexHandler reports, one per handler method.
			get;
		}

		/// <summary>
		/// Return Index as COM Interface
		/// </summary>
		IDocumentIndex IndexBadChecksumCOM
		{
			get;
		}

		/// <summary>
		/// Return Index as COM Interface
		/// </summary>
		IDocumentIndex IndexRegularExpresionCOM
		{
			get;
		}
	}
}
