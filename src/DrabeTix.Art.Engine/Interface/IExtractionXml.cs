using System;

namespace DrabeTix.Art.Engine.Interface
{
    /// <summary>
    /// OcrMemento document extraction class. This interface includes all methods for extraction of XML based Dokument.
    /// </summary>
    public interface IExtractionXml : IDisposable
    {
        /// <summary>
        /// Extracts a XML document.
        /// </summary>
        /// <param name="documentXml">Document XML string.</param>
        /// <param name="asType">Document type.</param>
        /// <param name="asCategory">Document category.</param>
        /// <param name="outSampleId">Sample identifier.</param>
        /// <param name="outSampleConfidence">Confidence the match the sample.</param>
        /// <returns>DataPool with extracted values as XML string.</returns>
        string ExtractDocument(string documentXml, string asType, string asCategory, ref int outSampleId, ref int outSampleConfidence);
    }
}
