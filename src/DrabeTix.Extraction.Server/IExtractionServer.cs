using System;

namespace DrabeTix.Extraction.Server
{
    /// <summary>
    /// Provides access to a DrabeTix extraction server.
    /// </summary>
    public interface IExtractionServer : IDisposable
    {
        /// <summary>
        /// Gets and sets the project data file to use for extraction.<br/>
        /// Project includes all necessary information of the user defined content model.
        /// </summary>
        string Project { get; set; }

        /// <summary>
        /// Sets the extraction directive.
        /// </summary>
        /// <param name="directive">OCR configuration in WAF format.</param>
        void Directive(string directive);

        /// <summary>
        /// Extract structured text inside a log xml.
        /// </summary>
        /// <param name="imageFile">Image file or file list to extract data from.</param>
        /// <param name="pageNo">Page number within file to extract. Default is 0 which means all pages.</param>
        /// <param name="resultFile">File to store (XML) results to.</param>
        void Extract(string imageFile, int pageNo, string resultFile);

        /// <summary>
        /// Extract structured text inside a log xml.
        /// </summary>
        /// <param name="imageFile">Image file or file list to extract data from.</param>
        /// <param name="resultFile">File to store (XML) results to.</param>
        void Extract(string imageFile, string resultFile);

        /// <summary>
        /// Extract structured text inside a log xml.
        /// </summary>
        /// <param name="imageFile">Image file or file list to extract data from.</param>
        /// <param name="pageNo">Page number within file to extract. Default is 0 which means all pages.</param>
        /// <returns>Extraction results in UTF-8 encoded XML.</returns>
        byte[] Extract(string imageFile, int pageNo);

        /// <summary>
        /// Extract structured text inside a log xml.
        /// </summary>
        /// <param name="imageFile">Image file or file list to extract data from.</param>
        /// <returns>Extraction results in UTF-8 encoded XML.</returns>
        byte[] Extract(string imageFile);

        /// <summary>
        /// Extract structured text inside a log xml from memory
       /// </summary>
        /// <param name="image">Memory where the TIFF-Image is stored.</param>
        /// <param name="pageNo">Page number within file to extract. Default is 0 which means all pages.</param>
        /// <param name="waf">OCR configuration in WAF format.</param>
        /// <returns>Extraction results in UTF-8 encoded XML.</returns>
        byte[] Extract(byte[] image, int pageNo, string waf);

        /// <summary>
        /// Extract structured text inside a log xml from memory
        /// </summary>
        /// <param name="image">Memory where the TIFF-Image is stored.</param>
        /// <param name="waf">OCR configuration in WAF format.</param>
        /// <returns>Extraction results in UTF-8 encoded XML.</returns>
        byte[] Extract(byte[] image, string waf);
    }
}
