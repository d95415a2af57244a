/*
 * Declares completion of one named table or of all tables in a document, each returning a
 * DataPool.
 */
using System;
using DrabeTix.Data.Xml;

namespace DrabeTix.Art.Kernel
{
    public interface ITableAutoCompletion : IDisposable
    {
        DataPool CompleteTable(Document inDoc, byte[] compiledDocument, string tableName);
        DataPool CompleteAllTables(Document inDoc, byte[] compiledDocument);
    }
}//ns
