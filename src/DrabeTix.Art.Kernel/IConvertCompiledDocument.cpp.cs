using System;
using System.Linq;


namespace DrabeTix.Art.Kernel
{
    /// <summary>
    /// Stateful: Set must be called first, and every later call works on that compiled document.
    /// </summary>
    public interface IConvertCompiledDocument : IDisposable
    {
        /// <summary>
        /// Sets the compiled fulltext. Call this function before calling any of the other functions.
        /// </summary>
        /// <param name="compiledDocument">Compiled document, return type from IBaseMethods::CompileDocument</param>
        void Set(byte[] compiledDocument);

        /// <summary>
        /// Returns the number of pages in the document.
        /// </summary>
        int PageCount { get; }

        /// <summary>
        /// Returns the words contained in the page pagenumber.
        /// </summary>
        /// <param name="page">
        /// Page number to convert.
        /// </param>
        /// <returns>
        /// Converted page.
        /// </returns>
        WordBox[] ConvertPage(int page);

        /// <summary>
        /// Deletes the words contained in the page pagenumber and returns the remaining document.
        /// </summary>
        /// <param name="page">
        /// Page to delete.
        /// </param>
        /// <returns>
        /// Document without page.
        /// </returns>
        byte[] DeletePage(int page);

        /// <summary>
        /// Returns the entire document in Art-format.
        /// </summary>
        /// <returns>
        /// Entire document.
        /// </returns>
        PageBox[] Convert();
    }
}//ns
