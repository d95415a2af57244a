using DrabeTix.Data.Xml;
using System;
using System.Collections.Generic;

namespace DrabeTix.Art.Engine.Interface
{
    /// <summary>
    /// Represents an inverted index.
    /// Used when the register-by-sample feature is switched off.
    /// </summary>
    public interface IInvertedIndex : IDisposable
    {
        /// <summary>
        /// Adds new document to the inverted index.
        /// </summary>
        /// <param name="doc">Document to add.</param>
        /// <param name="compiledDocument">Compiled document to add. Normally this value is NULL</param>
        void AddDocument(Document doc, byte[] compiledDocument);

        /// <summary>
        /// Clears the inverted index.
        /// </summary>
        void Clear();

        /// <summary>
        /// Finds sample candidates using the inverted index.
        /// </summary>
        /// <param name="doc">Document.</param>
        /// <param name="compiledDocument">Compiled document. Normally this value is NULL</param>
        /// <returns>List of sample candidates.</returns>
        List<ISampleCandidate> FindSampleCandidates(Document doc, byte[] compiledDocument);

        /// <summary>
        /// Gets the inverted index in binary form.
        /// No modifications on this data must be done.
        /// </summary>
        /// <param name="outModificationCount">Current modification count.</param>
        /// <returns>Binary data of the inverted index.</returns>
        byte[] Get(ref int outModificationCount);

        /// <summary>
        /// Removes a document from the inverted index.
        /// </summary>
        /// <param name="documentId">Identifier of the document to remove.</param>
        void RemoveDocument(int documentId);

        /// <summary>
        /// Sets a new inverted index.
        /// This activity MUST be protected from system crashes immediately. (War for ESD storage)
        /// </summary>
        /// <returns>True if modification count is ok, else false.</returns>
        bool Set(byte[] invertedIndex, int modificationCount);

        /// <summary>
        /// Gets or sets the modification count.
        /// </summary>
        int ModificationCount { get; set; }
    }
}
