using System.IO;
using System.Xml;
using BELRAVEL.Data.Xml.Document;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// Interface for a text raw factory.
	/// </summary>
	public interface ITextRawFactory
	{
		/// <summary>
		/// Create ITextRaw with a memory stream as input.
		/// </summary>
		/// <param name="xmlDocument">The memory stream to create the textraw object from.</param>
		/// <returns>Returns an ITextRaw otherwise null.</returns>
		ITextRaw Create(MemoryStream xmlDocument);

		/// <summary>
		/// Create ITextRaw with a xml document as input.
		/// </summary>
		/// <param name="xmlDocument">The xml document to create the textraw object from.</param>
		/// <returns>Returns an ITextRaw otherwise null.</returns>
		ITextRaw Create(XmlDocument xmlDocument);

		/// <summary>
		/// Create ITextRaw with a file to load xml document from.
		/// </summary>
		/// <param name="file">The filename of the file to load as input.</param>
		/// <returns>Returns an ITextRaw otherwise null.</returns>
		ITextRaw Create(string file);

		/// <summary>
		/// Create ITextRaw with a xml document as input.
		/// </summary>
		/// <param name="xml">The xml data to create the textraw object from.</param>
		/// <returns>Returns an ITextRaw otherwise null.</returns>
		ITextRaw CreateXml(string xml);
	}
}
