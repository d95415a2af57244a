/*
 * Writes processing results to the file system by running a fixed chain of file-type writers over
 * a copy of the incoming XML, and records an export state for each document. Configure must run
 * first. It checks the settings and builds one shared common writer plus five file-type writers,
 * all using the same file handler. transform gives a fresh history to each enabled writer, then
 * runs extraction, PDF, image, data and text writers and finally the signal file, stopping at the
 * first failure. With ContinueOnException set, that history decides each document's export state
 * instead of the exception escaping, and the XML passed in is returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.WorkflowExtensions;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Sitemap;

namespace DrabeTix.Modules.FileWriter
{
    /// <summary>
    /// Transformer module class to hold the base transformer functions
    /// </summary>
    [ComponentDescription("FileWriter", "Transformer", "The FileWriter module stores DrabeTix Professional results to the file system. ", "Northwind Capture Systems")]
    [ComponentSettings("DrabeTix.Modules.FileWriter.FileWriterSettings", "DrabeTix.Modules.FileWriter.dll")]
    [ComponentDesigner("DrabeTix.Modules.FileWriter.FileWriterControl", "DrabeTix.Modules.FileWriter.dll")]
    public class FileWriterTransformer : BaseTransformer, DrabeTix.Runtime.IConfigurable2<FileWriterSettings>
    {
        #region private definitions
        /// <summary>
        /// Static, so every instance shares one tracer; it is passed to every writer so their
        /// output lands in the same trace.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(FileWriterTransformer));
        /// <summary>
        /// Stays null until Configure runs; transform cannot work before then.
        /// </summary>
        private FileWriterSettings settings = null;
        #endregion

        #region local vars
        /// <summary>
        /// Shared by all five file-type writers; it also resolves the output path, writes the
        /// signal file and supplies the CommonSettings read in transform.
        /// </summary>
        private TransformerCommon commonTransformer = null;
        private TransformerFileTypeData dataTransformer = null;
        private TransformerFileTypeText textTransformer = null;
        private TransformerFileTypeExtraction extractionTransformer = null;
        private TransformerFileTypeImage imagesTransformer = null;
        private TransformerFileTypePdf pdfTransformer = null;
        #endregion

        /// <summary>
        /// The default constructor creates a FileHandler; Configure passes this same instance into
        /// every writer it builds.
        /// </summary>
        private IFileHandler fileHandler;

        /// <summary>
        /// constructor
        /// </summary>
        public FileWriterTransformer()
        {
            fileHandler = new FileHandler();
        }

        /// <summary>
        /// Lets a caller supply its own handler; Configure must still be called before transform.
        /// </summary>
        public FileWriterTransformer(IFileHandler fileHandler)
        {
            this.fileHandler = fileHandler;
        }

        /// <summary>
        /// Configure - sets the settings for the module
        /// </summary>
        /// <param name="settings">settings class of type FileWriterSettings</param>
        public void Configure(FileWriterSettings settings)
        {
            this.settings = settings;

            // The settings are checked before any writer is built from them.
            this.settings.DoChecks(true);

            commonTransformer = new TransformerCommon(trace, this.settings.CommonSettings, fileHandler);
            dataTransformer = new TransformerFileTypeData(trace, commonTransformer, this.settings.DataSettings, fileHandler);
            textTransformer = new TransformerFileTypeText(trace, commonTransformer, this.settings.TextSettings, fileHandler);
            // Extraction and image writers also receive data and wiring settings, and the PDF
            // writer receives wiring settings.
            extractionTransformer = new TransformerFileTypeExtraction(trace, commonTransformer, this.settings.ExtractionSettings, this.settings.DataSettings, this.settings.WiringSettings, fileHandler);
            imagesTransformer = new TransformerFileTypeImage(trace, commonTransformer, this.settings.ImageSettings, this.settings.DataSettings, this.settings.WiringSettings, fileHandler);
            pdfTransformer = new TransformerFileTypePdf(trace, commonTransformer, this.settings.PdfSettings, this.settings.WiringSettings, fileHandler);

            // Needs the processor and its sitemap to be set when Configure is called.
            commonTransformer.SitemapPath = this.processor.Sitemap.BasePath;
        }

        /// <summary>
        /// baseclass method override
        /// </summary>
        /// <param name="data">data with which to work</param>
        /// <param name="parameters">parameters - unused</param>
        /// <returns>the data</returns>
        public override XmlDocument transform(XmlDocument data, IParameters parameters)
        {
            var pool = new DataPool(data);
            var enabledTransformers = GetEnabledTransformers();
            // The history is sized to the number of documents in the input and is told which
            // writer types are enabled.
            var fileWriterHistory = new FileWriterHistory(pool.RootNode.Documents.Count, enabledTransformers);

            // Must happen before any writer runs, so that each enabled writer records into this
            // run's history rather than a previous one.
            SetHistoryInTransformers(fileWriterHistory);

            SettingsCommon settingsC = commonTransformer.CommonSettings;

            // Each document's starting export parameters are read from the input before anything
            // is written.
            fileWriterHistory.SetExportStateParamsForDocuments(CreateExportStateParamsForDocuments(pool));

            // Stays empty unless an exception is caught; the finally block uses that to decide
            // whether to attach a message.
            var errorMessage = "";
            try
            {
                trace.WriteFiner("Start processing: " + base.Name);

                Boolean bReturn = false;

                // Only the text writer is given this schema path, built from the sitemap base path
                // and its schema name.
                string schemaFile = Path.Combine(this.processor.Sitemap.BasePath, processor.Sitemap.Schema);
                textTransformer.SchemaFile = schemaFile;

                // The output path is resolved from the input pool before the copy is made; a false
                // result becomes an exception and nothing is written.
                bReturn = commonTransformer.SetOutputPath(pool);
                if (!bReturn)
                {
                    throw new Exception("Error in FileWriterTransformer:commonTransformer");
                }

                // don't change the data !!
                var newData = new DataPool();
                var newDoc = newData.XmlDocument;
                // The copy is made by reparsing the serialized input, so edits the writers make to
                // newData do not reach the document that transform returns.
                newDoc.LoadXml(data.OuterXml);

                // The writers run in the fixed order extraction, PDF, image, data, text; a false
                // result from any of them becomes an exception naming that writer, so the writers
                // after it are not run.
                bReturn = extractionTransformer.Transform(newData);
                if (!bReturn)
                {
                    throw new Exception("Error in FileWriterTransformer:extractionTransformer");
                }

                bReturn = pdfTransformer.Transform(newData);
                if (!bReturn)
                {
                    throw new Exception("Error in FileWriterTransformer:pdfTransformer");
                }

                bReturn = imagesTransformer.Transform(newData);
                if (!bReturn)
                {
                    throw new Exception("Error in FileWriterTransformer:imagesTransformer");
                }

                bReturn = dataTransformer.Transform(newData);
                if (!bReturn)
                {
                    throw new Exception("Error in FileWriterTransformer:dataTransformer");
                }

                bReturn = textTransformer.Transform(newData);
                if (!bReturn)
                {
                    throw new Exception("Error in FileWriterTransformer:textTransformer");
                }

                // Runs only after all five writers returned true.
                bReturn = commonTransformer.WriteSignalFile(newData);
                if (!bReturn)
                {
                    throw new Exception("Error in FileWriterTransformer:WriteSignalFile");
                }
            }
            catch (Exception e)
            {
                // Kept for the finally block, which copies it into the export parameters of
                // documents that were not completed.
                errorMessage = e.Message;
                trace.WriteError("Error in FileWriter", e);
                // Without ContinueOnException the exception is rethrown after tracing, and the
                // finally block then does nothing because it checks the same flag.
                if (!settingsC.ContinueOnException) throw;
            }
            finally
            {
                // Reached both after success and after a caught failure, so every document's state
                // is updated in either case.
                if (settingsC.ContinueOnException)
                {
                    for (int i = 0; i < pool.RootNode.Documents.Count; i++)
                    {
                        FileWriterHistory.ExportState fileExportState = fileWriterHistory.GetExportState(i);
                        ExportStateParams exportStateParams = fileWriterHistory.GetExportStateParams(i);
                        Document doc = pool.RootNode.Documents[i];

                        switch (fileExportState)
                        {
                            // A document no writer touched keeps the state it was read with; only
                            // the error text is added.
                            case FileWriterHistory.ExportState.NotStarted:
                                if (errorMessage != "")
                                    exportStateParams.message = errorMessage;
                                break;
                            // A partly written document is left to be processed again so it can be retried; the
                            // error text is kept only when an exception actually occurred.
                            case FileWriterHistory.ExportState.Started:
                                if (errorMessage != "")
                                    exportStateParams.message = errorMessage;
                                exportStateParams.state = ExportState.ToBeProcessed;
                                break;
                            // A completed document is marked succeeded even if a later step failed
                            // for another document.
                            case FileWriterHistory.ExportState.Completed:
                                exportStateParams.state = ExportState.Succeeded;
                                break;
                        }
                        // Each document takes back its parameters together with the configured
                        // retry repetition count.
                        doc.HandleExportStateParams(settingsC.ExportRetryRepetitions, exportStateParams);
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Types are added in the same order the writers run in transform; disabled writers are
        /// left out.
        /// </summary>
        private Type[] GetEnabledTransformers()
        {
            List<Type> enabledTransformers = new List<Type>();

            if (extractionTransformer.Enabled)
                enabledTransformers.Add(typeof(TransformerFileTypeExtraction));
            if (pdfTransformer.Enabled)
                enabledTransformers.Add(typeof(TransformerFileTypePdf));
            if (imagesTransformer.Enabled)
                enabledTransformers.Add(typeof(TransformerFileTypeImage));
            if (dataTransformer.Enabled)
                enabledTransformers.Add(typeof(TransformerFileTypeData));
            if (textTransformer.Enabled)
                enabledTransformers.Add(typeof(TransformerFileTypeText));

            return enabledTransformers.ToArray();
        }

        private ExportStateParams[] CreateExportStateParamsForDocuments(DataPool pool)
        {
            ExportStateParams[] exportStateParamsForDocuments = new ExportStateParams[pool.RootNode.Documents.Count];

            for (int i = 0; i < pool.RootNode.Documents.Count; i++)
            {
                Document doc = pool.RootNode.Documents[i];
                ExportStateParams exportStateParams = doc.GetExportStateParams();
                // Only a document on its first attempt gets the configured delay. For example,
                // with repetitionCount 0 and ExportRetryDelaySeconds 30, delaySeconds becomes 30,
                // while a document at repetitionCount 2 keeps its stored delay.
                if (exportStateParams.repetitionCount == 0)
                {
                    exportStateParams.delaySeconds = commonTransformer.CommonSettings.ExportRetryDelaySeconds;
                }
                exportStateParamsForDocuments[i] = exportStateParams;
            }
            return exportStateParamsForDocuments;
        }

        /// <summary>
        /// Disabled writers are not given the new history; this relies on Configure having built
        /// all five writers.
        /// </summary>
        private void SetHistoryInTransformers(FileWriterHistory fileWriterHistory)
        {
            if (extractionTransformer.Enabled)
                extractionTransformer.FileWriterHistory = fileWriterHistory;
            if (pdfTransformer.Enabled)
                pdfTransformer.FileWriterHistory = fileWriterHistory;
            if (imagesTransformer.Enabled)
                imagesTransformer.FileWriterHistory = fileWriterHistory;
            if (dataTransformer.Enabled)
                dataTransformer.FileWriterHistory = fileWriterHistory;
            if (textTransformer.Enabled)
                textTransformer.FileWriterHistory = fileWriterHistory;
        }
    }
}
