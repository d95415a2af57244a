using System;
using DrabeTix.Data.Xml;

namespace DrabeTix.Art.Kernel
{
    /// <summary>
    /// Callback to load a sample document.
    /// </summary>
    /// <param name="documentId">
    /// Document ID of the document to get.
    /// </param>
    /// <param name="doc">
    /// Reference to return document
    /// </param>
    /// <param name="compiledDocument">
    /// Reference to return compiled document
    /// </param>
    public delegate void GetDocumentCallback(int documentId, Document doc, ref byte[] compiledDocument);


    /// <summary>
    /// Provides extraction functionalities.
    /// </summary>
    public interface IExtraction : IDisposable
    {
        /// <summary>
        /// Computes the distance between two documents. The higher the distance, the more dissimilar the documents are.
        /// </summary>
        /// <param name="doc1">Document 1 document structure.</param>
        /// <param name="compiledDocument1">Document 1 compiled document.</param>
        /// <param name="doc2">Document 2 document structure.</param>
        /// <param name="compiledDocument2">Document 2 compiled document.</param>
        /// <returns>The distance</returns>
        double ComputeDocumentDistance(Document doc1, byte[] compiledDocument1, Document doc2, byte[] compiledDocument2);

        /// <summary>
        /// Extracts the document with respect to the given sample document.
        /// </summary>
        /// <param name="inDoc">Input document to extract.</param>
        /// <param name="compiledDocument">Compiled input document.</param>
        /// <param name="sampleDoc">Sample.</param>
        /// <param name="compiledSample">Compiled sample.</param>
        /// <param name="sampleConfidenceBeforeExtraction">Confidence of the sample document before extraction.</param>
        /// <returns>Extracted document.</returns>
        DataPool ExtractDocument(Document inDoc,
                                 byte[] compiledDocument,
                                 Document sampleDoc,
                                 byte[] compiledSample,
                                 double sampleConfidenceBeforeExtraction);

        /// <summary>
        /// Extracts the document by searching and utilizing the samples in the repository.
        /// </summary>
        /// <param name="inDoc">Input document.</param>
        /// <param name="compiledDocument">Compiled input document.</param>
        /// <param name="getDocumentCallback">Getter callback into repository.</param>
        /// <param name="outSampleId">Output parameter, id of sample that matched best.</param>
        /// <param name="outSampleConfidence">Output parameter, confidence of sample that 
        ///                                matched best before extraction..</param>
        /// <param name="outExtractedFieldsCount">Output parameter, fields that have been extracted.</param>
        /// <returns>Extracted document.</returns>
        DataPool ExtractDocument(Document inDoc,
                                 byte[] compiledDocument,
                                 GetDocumentCallback getDocumentCallback,
                                 ref int outSampleId,
                                 ref int outSampleConfidence,
                                 ref int outExtractedFieldsCount);



        /// <summary>
        /// Matches the lines of the sample document with the lines of the document.
        /// </summary>
        /// <param name="sampleDoc">Sample document.</param>
        /// <param name="compiledSample">Compiled sample document.</param>
        /// <param name="inDoc">Input document.</param>
        /// <param name="compiledDocument">Compiled input document.</param>
        /// <param name="linesSampleUnnormalized">Output, matched sample lines in unnormalized form 
        ///                                           (with missing or additional lines)</param>
        /// <param name="linesSample">Output, matched sample lines (normalized, e.g. sample lines that
        ///                           don't exist in document are omitted).</param>
        /// <param name="linesDocument">Output, Correspondent document lines (normalized, e.g. document lines that don't
        ///                             exist in sample are omitted).</param>                                              
        void MatchLines(Document sampleDoc,
                        byte[] compiledSample,
                        Document inDoc,
                        byte[] compiledDocument,
                        ref WordBox[] linesSampleUnnormalized,
                        ref WordBox[] linesSample,
                        ref WordBox[] linesDocument);






        /*

            Call these methods instead of the functions above in case that several documents with the same
            layout and semantic (invoice etc.) need to be kernel extracted. The layout and/or semantic analysis
            will then be performed in advance.
        */

        /// <summary>
        /// Prepares the engine for a succession of series of calls of IExtraction::ExtractDocument for relative
        /// similar documents (e.g. invoices of the same vendor) by analyzing the structures of a specific prototype.
        /// </summary>
        /// <param name="inDoc">Document</param>
        /// <param name="compiledDocument">Compiled document</param>
        void SetDocument(Document inDoc, byte[] compiledDocument);
    }



}//Kernel
