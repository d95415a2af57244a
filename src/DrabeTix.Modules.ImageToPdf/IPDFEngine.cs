using System;
using System.Collections.Generic;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using RecoStar;

namespace DrabeTix.Modules.ImageToPdf
{
    /// <summary>
    /// PDF engine for writing PDF documents
    /// </summary>
    public interface IPdfEngine : IDisposable
    {
        /// <summary>
        /// Initializes the PDF engine with the specified parameters (NOT THREAD SAFE).
        /// </summary>
        void Initialize(PdfParameters pdfParameters);

        /// <summary>
        /// Initialize the PDF writer in one thread (NOT THREAD SAFE).
        /// </summary>
        void InitializePdfWriter(string pdfPath, string[] metadata, List<Source> attachments);

        /// <summary>
        /// Terminates the PDF writer in one thread (NOT THREAD SAFE).
        /// </summary>
        void TerminatePdfWriter();

        /// <summary>
        /// Writes an image with recognition results into a PDF document.
        /// </summary>
        /// <param name="recognitionResult">The result of recognition stored in a PTagWorkItem object.</param>
        void WritePDF(PTagWorkItem recognitionResult);
    }
}
