/*
 * Drives a RecoStar SavePdfOperator that writes recognition results into PDF files. Initialize
 * must run first: it loads the native library and the license, builds the operator from a minimal
 * XML document and applies the caller's parameters. Each PDF then follows InitializePdfWriter, one
 * or more WritePDF calls and TerminatePdfWriter, all sharing the single operator held in a field.
 * Every step runs inside a RecoMessageHandler, whose last error message is appended to the
 * exception thrown on failure. A static handler shuts RecoStar down when the process or AppDomain
 * ends.
 */
namespace DrabeTix.Modules.ImageToPdf
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using DrabeTix.Diagnostics.Tracing;
    using DrabeTix.Runtime;
    using RecoStar;
    using RecoStar.Runtime;
    using Source = DrabeTix.Data.Xml.Source;

    /// <summary>
    /// Class handles all calls to the SavePdfOperator.
    /// </summary>
    internal class PdfEngine : IPdfEngine, IDisposable
    {
        #region Constants and Fields

        /// <summary>
        /// Trace object for debugging purpose.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(PdfEngine));

        /// <summary>
        /// The save pdf operator.
        /// </summary>
        private SavePdfOperator savePdfOperator;

        /// <summary>
        /// Indicates whether the object has been disposed.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// MIME type mapper.
        /// </summary>
        private MimeMapper mimeMapper = new MimeMapper();

        #endregion        

        #region Constructors and Destructors

        /// <summary>
        /// Static constructor to register termination handler of appdomain or program to shutdown RecoStar.
        /// </summary>
        static PdfEngine()
        {
            // Runs once per AppDomain before the first PdfEngine is created, so the resolver is in
            // place before any RecoStar member is called from this class.
            AssemblyResolver.Instance.Initialize();

            // The default AppDomain never raises DomainUnload, so it hooks ProcessExit instead.
            // Any other AppDomain hooks DomainUnload, so shutdown happens when that domain is torn
            // down.
            if (AppDomain.CurrentDomain.IsDefaultAppDomain())
            {
                AppDomain.CurrentDomain.ProcessExit += RecostarTerminationHandler;
            }
            else
            {
                AppDomain.CurrentDomain.DomainUnload += RecostarTerminationHandler;
            }
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="ImageToPdf.PdfEngine"/> class. 
        /// </summary>
        /// <remarks>
        /// Finalizers are called indeterministically. Even the consequence of termination are not predictable.
        /// Use Dispose()/using() for gracefull termination.
        /// </remarks>
        ~PdfEngine()
        {
            // The finalizer path passes false, so only the reference is dropped; the operator is
            // neither terminated nor disposed from the finalizer thread.
            this.Dispose(false);
        }

        #endregion

        #region Dispose pattern
        /// <summary>
        /// Releases all resource used by the objects
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // After an explicit Dispose the finalizer has nothing left to do, so it is suppressed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// Set to true, if called explicitly in code. Releases managed and unmanaged resources.
        /// Set to false, if called by GC. Releases unmanaged resources.
        /// </param>
        /// <remarks>
        /// This code added to correctly implement the disposable pattern.
        /// </remarks>
        public virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Release Reco Interoptype objects
                    using (new RecoMessageHandler(trace))
                    { 
                        // Term ends any writer still open before Dispose releases the operator. A
                        // null operator, for example when Initialize never ran, is skipped.
                        if (this.savePdfOperator != null)
                        {
                            this.savePdfOperator.Term();
                            this.savePdfOperator.Dispose();
                        }
                    }
                }

                // Cleared on both paths, so the engine no longer references the operator.
                this.savePdfOperator = null;
            }
        }
        #endregion //Dispose pattern

        #region Implement interface IPdfEngine

        public void Initialize(PdfParameters pdfParameters)
        {
            using (RecoMessageHandler recoMessageHandler = new RecoMessageHandler(trace))
            {
                InternalFunctions.LoadLibrary("BatchProcess");

                //Load license file str408.txt
                if (!RSOLicense.IsLoaded)
                {
                    string licenseFileName = Path.Combine(ImageToPdfHelper.GetAssemblyDir(), "str408.txt");

                    // The license file is loaded only when RSOLicense does not already report a
                    // loaded license, so repeated Initialize calls skip this step.
                    if (!RSOLicense.LoadFromFile(licenseFileName))
                    {
                        throw new Exception("Initialising ImageToPdf module failed: License is invalid. " + recoMessageHandler.LastErrorMessage);
                    }
                }

                string xml = "<?xml version='1.0' encoding='ISO-8859-1'?><SavePdfOperator/>";

                // The operator is created by parsing an XML document whose root element names its
                // type. The cast throws InvalidCastException if a different type comes back.
                savePdfOperator = (SavePdfOperator)PFolder.FromString(xml);
                // Caller parameters are applied before CheckRequirements, so the requirement check
                // sees the configured operator.
                pdfParameters.Fill(savePdfOperator);
                
                // Check whether initializing was successful
                if (savePdfOperator == null || !savePdfOperator.CheckRequirements())
                {
                    throw new Exception("Initializing ImageToPdf module (SavePdfOperator) failed. " + recoMessageHandler.LastErrorMessage);
                }
            }
        }

        public void InitializePdfWriter(string pdfPath, string[] metadata, List<Source> attachments)
        {
            using (RecoMessageHandler recoMessageHandler = new RecoMessageHandler(trace))
            {
                // The target path, metadata and attachments must all be set before Init, which
                // opens the write.
                savePdfOperator.FileName = pdfPath;
                
                this.AddMetadata(metadata);
                // If an attachment file is missing, the exception is thrown here and Init is never
                // called.
                this.AddAttachments(attachments);

                // Operation initialisieren
                bool init = savePdfOperator.Init();
                if (init == false)
                {
                    throw new Exception("Initializing SavePdfOperator failed. " + recoMessageHandler.LastErrorMessage);
                }
            }
        }

        public void TerminatePdfWriter()
        {
            using (new RecoMessageHandler(trace))
            { 
                // Attachments are removed here so the next PDF, which inserts its own list in
                // InitializePdfWriter, does not carry over this one's.
                savePdfOperator.Attachments.RemoveAllItems();
                savePdfOperator.Term();
            }
        }

        public void WritePDF(PTagWorkItem recognitionResult)
        {
            using (RecoMessageHandler recoMessageHandler = new RecoMessageHandler(trace))
            {
                // Each call appends one recognition result to the PDF opened by
                // InitializePdfWriter. A false return becomes an exception carrying the handler's
                // last error.
                if (savePdfOperator.Work(recognitionResult, false) == false)
                {
                    throw new Exception("Module ImageToPdf: Writing PDF failed. " + recoMessageHandler.LastErrorMessage);
                }
            }
        }

        #endregion // Implement interface IPdfEngine

        #region Helpers
        private void AddMetadata(string[] metadata)
        {
            // The value at position i goes into the operator's i-th metadata slot, so the array
            // order must match the slot order. The loop needs the operator to already have at
            // least as many slots as there are values.
            for (int index = 0; index < metadata.Length; index++)
            {
                ((savePdfOperator.Metadata[index]) as MetadataItem).MetadataValue = metadata[index];
            }
        }

        private void AddAttachments(List<Source> attachments)
        {
            // Files are checked one at a time, so when a later file is missing, items for the
            // earlier attachments are already inserted; TerminatePdfWriter removes them.
            for (int index = 0; index < attachments.Count; index++)
            {
                Source attachmentSource = attachments[index];

                if (!File.Exists(attachmentSource.Url))
                {
                    throw new Exception(string.Format("Module ImageToPdf: Attachment file {0} does not exist!", attachmentSource.Url));
                }

                // Each item is keyed by the source's Guid in string form.
                AttachmentItem attachment = savePdfOperator.Attachments.InsertAttachmentItem(attachmentSource.Guid.ToString());
                attachment.FileName = attachmentSource.Url;
                // SourceType is passed to MimeMapper.Map unchanged; an unlisted type yields
                // application/octet-stream.
                attachment.MimeType = this.mimeMapper.Map(attachmentSource.SourceType);
                
                string fileName = Path.GetFileName(attachmentSource.Url);
                attachment.Display = fileName;
                // Numbering starts at 1: a first source at docs/scan.tif gets the description
                // "scan.tif as attachment 1".
                attachment.Description = string.Format("{0} as attachment {1}", fileName, index + 1);
            }
        }
        #endregion

        #region GlobalFunctions.Shutdown
        /// <summary>
        /// Static termination handler to shut down RecoStar.
        /// RecoStar must be shut down once per AppDomain or Program.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private static void RecostarTerminationHandler(object sender, EventArgs e)
        {
            // Shuts RecoStar down for the whole domain, however many PdfEngine instances were
            // created or disposed.
            GlobalFunctions.Shutdown();
        }
        #endregion
    }   // Class PdfEngine
}       // Namespace
