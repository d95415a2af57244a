using DrabeTix.Data.Xml;
using System;

namespace DrabeTix.Art.Engine.Interface
{
	/// <summary>
	/// Represents the interface for class to extract tables from a document.
	/// Every instance should be distruct after use.
	/// </summary>
    public interface ITableAutoCompletion : IDisposable
    {
		/// <summary>
		/// Completes a specific table of a document by filling the datafields of the rows with values.
		/// </summary>
		/// <param name="inDoc">Document containing table.</param>
		/// <param name="compiledDocument">Compiled document. Normally this value is NULL</param>
		/// <param name="tableName">Name of table to extracts.</param>
		/// <returns>DataPool.</returns>
        DataPool CompleteTable(Document inDoc, byte[] compiledDocument, string tableName);

		/// <summary>
		/// Completes a specific table of a document by filling the datafields of the rows with values.
		/// </summary>
		/// <param name="inDoc">Document containing table.</param>
		/// <param name="compiledDocument">Compiled document. Normally this value is NULL</param>
		/// <param name="tableName">Name of table to extracts.</param>
		/// <param name="usePostprocess">Enables or disables the postprocessing of the extracted values.</param>
		/// <returns>DataPool.</returns>
        DataPool CompleteTable(Document inDoc, byte[] compiledDocument, string tableName, bool usePostprocess);

		/// <summary>
		/// Completes all tables of a document by filling the datafields of the rows with values.
		/// </summary>
		/// <param name="inDoc">Document containing tables.</param>
		/// <param name="compiledDocument">Compiled document. Normally this value is NULL</param>
		/// <returns>DataPool.</returns>
        DataPool CompleteAllTables(Document inDoc, byte[] compiledDocument);
    }
}
