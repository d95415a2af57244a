using System;
using System.Linq;
using DrabeTix.Data.Xml;

namespace DrabeTix.Art.Kernel
{
    /// <summary>
    /// Data structure to maintain an index that maps "words" to a collection of documentIds.
    /// </summary>
    public interface IInvertedIndex : IDisposable
    {
        /// <summary>
        /// Returns the in-memory inverted index.
        /// </summary>
        byte[] Get(ref int outModificationCount);

        /// <summary>
        /// Sets the in-memory inverted index.
        /// </summary>
        /// <param name="invertedIndex">
        /// Inverted index retrived with Get.
        /// </param>
        /// <param name="modificationCount">
        /// Value of modificationCount from the Get function to detect parallel modifications.
        /// </param>
        /// <returns>
        /// True, if successful. False, if inverted index in memory has been modified since the
        /// last get. In this case just call Get to retrieve the newest index.
        /// </returns>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        bool Set(byte[] invertedIndex, int modificationCount);

        /// <summary>
        /// Sets the modification counter directly. Note that Set(Get) equals SetModificationCount(GetModificationCount)
        /// but without checks and overhead.
        /// </summary>
        void SetModificationCount(int modificationCount);

        /// <summary>
        /// Returns the modification counter of the in-memory inverted index.
        /// </summary>
        int GetModificationCount();

        /// <summary>
        /// Clears the entire in-memory inverted index.
        /// </summary>
        void Clear();

        /// <summary>
        ///  Removes a document from the in-memory inverted index.
        /// </summary>
        /// <param name="documentId">
        /// Document to remove.
        /// </param>
        void RemoveDocument(int documentId);

        /// <summary>
        ///  Adds a document to the in-memory inverted index.
        /// </summary>
        /// <param name="doc">
        /// Document to add.
        /// </param>
        /// <param name="compiledDocument">
        /// Compiled document to add (IBaseMethods::CompileDocument(doc)).
        /// </param>
        void AddDocument(Document doc, byte[] compiledDocument);

        /// <summary>
        /// Searches the in-memory inverted index and returns likely sample candidate(s).
        /// </summary>
        /// <param name="doc">Input document with Documenttype and sample state undefined.</param>
        /// <param name="compiledDocument">Compiled document.</param>
        /// <returns>Array of ranked sample candidate(s).</returns>
        SampleCandidate[] FindSampleCandidates(Document doc, byte[] compiledDocument);
    }
}//NS
