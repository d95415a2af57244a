using DrabeTix.Data.Xml;
using System;

namespace DrabeTix.Art.Engine.Interface
{
    /// <summary>
    /// OcrMemento document extraction class.
    /// </summary>
    public interface IExtraction : IDisposable
    {
        /// <summary>
        /// Enables or disables the incrementation of the usage count of extraction processes.
        /// </summary>
        bool UsageCountersUpdateEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the OcrEngine processing degree.
        /// </summary>
        IEEProcessDegree IEEProcessDegree { get; set; }

        /// <summary>
        /// Computes the distance between two documents.
        /// </summary>
        /// <param name="doc1">First document.</param>
        /// <param name="compiledDocument1">First compiled document. Normally this value is NULL</param>
        /// <param name="doc2">Second document.</param>
        /// <param name="compiledDocument2">Second compiled document. Normally this value is NULL</param>
        /// <returns>The distance between first and second document.</returns>
        double ComputeDocumentDistance(Document doc1, byte[] compiledDocument1, Document doc2, byte[] compiledDocument2);

        /// <summary>
        /// Extracts a document.
        /// </summary>
        /// <param name="inDoc">Document to extract.</param>
        /// <param name="compiledDocument">Compiled document. Normally this value is NULL</param>
        /// <param name="outSampleId">Sample identifier.</param>
        /// <param name="outSampleConfidence">Confidence the match the sample.</param>
        /// <param name="outExtractedFieldsCount">Count of extracted fields.</param>
        /// <returns>DataPool with extracted values.</returns>
        DataPool ExtractDocument(Document inDoc, byte[] compiledDocument, ref int outSampleId, ref int outSampleConfidence, ref int outExtractedFieldsCount);

        /// <summary>
        /// Extracts a document. 
        /// </summary>
        /// <param name="inDoc">Document to extract.</param>
        /// <param name="compiledDocument">Compiled document. Normally this value is NULL</param>
        /// <param name="asDocumentType">Document type</param>
        /// <param name="outSampleId">Sample identifier.</param>
        /// <param name="outSampleConfidence">Confidence the match the sample.</param>
        /// <param name="outExtractedFieldsCount">Count of extracted fields.</param>
        /// <returns>DataPool with extracted values.</returns>
        DataPool ExtractDocument(Document inDoc, byte[] compiledDocument, string asDocumentType, ref int outSampleId, ref int outSampleConfidence, ref int outExtractedFieldsCount);

        /// <summary>
        /// Extracts a document.
        /// </summary>
        /// <param name="inDoc">Document to extract.</param>
        /// <param name="compiledDocument">Compiled document to extract. Normally this value is NULL</param>
        /// <param name="sampleDoc">Document of the sample.</param>
        /// <param name="compiledSample">Compiled sample document. Normally this value is NULL</param>
        /// <param name="sampleConfidenceBeforeExtraction">Sample confidence before extraction.</param>
        /// <param name="outSampleConfidence">Sample confidence after extraction.</param>
        /// <param name="outExtractedFieldsCount">Count of extracted fields.</param>
        /// <returns>DataPool with extracted values.</returns>
        DataPool ExtractDocument(Document inDoc, byte[] compiledDocument, Document sampleDoc, byte[] compiledSample, double sampleConfidenceBeforeExtraction, ref int outSampleConfidence, ref int outExtractedFieldsCount);
    }
}
