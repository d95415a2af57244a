/*
 * Matches a field against a lookup list. PrepareBobFunction imports the field's CSV table into a
 * Snapmatch engine. At runtime, WorkDocument first has the shared FulltextEngine recognize the
 * used pages, then transforms a copy of the data-pool XML and returns the named field. Prepare,
 * PrepareBobFunction and InitDocument each set the base path from which the CSV location is
 * derived, and the last call wins. InitRuntime and InitDocument must run before WorkDocument.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.SnapMatch.Core;
using DrabeTix.SnapMatch.Engine;
using DrabeTix.Diagnostics.Tracing;
using ProjectBaseIEE;

namespace Bob {
    public class SnapmatchEngine {
        private BobRuntimeDocument snapmatchInput;
        private BobContext bobContext;
        private FulltextEngine fulltextEngine;

        private string snapmatchBasePath;

        private static readonly ITrace trace = TraceManager.GetTracer(typeof(SnapmatchEngine));

        /// <summary>
        /// Runs once, before the first use of the type.
        /// </summary>
        static SnapmatchEngine() {
            TrustedChannels.RegisterTcpChannel(0);
        }

        public SnapmatchEngine() {
        }

        public void Dispose() {
            if (this.snapmatchInput != null) {
                this.snapmatchInput.Dispose();
                this.snapmatchInput = null;
            }

            if (this.fulltextEngine != null) {
                this.fulltextEngine.Dispose();
                this.fulltextEngine = null;
            }

            this.bobContext = null;
        }

        /// <summary>
        /// 65001 is the Windows code page number for UTF-8.
        /// </summary>
        public static int CodePage {
            get {
                return 65001;
            }
        }

        public static string Separator {
            get {
                return "\t";
            }
        }

        public void Prepare(BobContext bobContext)
        {
            this.bobContext = bobContext;
            this.snapmatchBasePath = bobContext.BobRecognitionBaseDir;
        }

        /// <summary>
        /// Returns the CSV path both on success and when the CSV file is missing. In the missing
        /// case it shows a modal error box and skips Import; any other SnapMatchException is
        /// rethrown.
        /// </summary>
        public string PrepareBobFunction(string basePath, string snapmatchFieldName, Parameters engineParams)
        {
            trace.WriteFine("Preparing Snapmatch engine for field " + snapmatchFieldName + " at " + basePath);

            this.snapmatchBasePath = basePath;

            // Compute engine path
            Parameters parameters = this.InitSnapmatchParameters(engineParams, snapmatchFieldName);

            // Create engine and get core params.
            IImportData importDataInterface = Engine.CreateEngine(parameters).GetImportDataInterface();
            CoreParameters coreParameters = null;
            try {
                coreParameters = importDataInterface.GetCoreParameters();
            } catch (SnapMatchException ex) {
                // The CSV data file referenced by the engine is missing.
                if (ex.InnerException != null && ex.InnerException is FileNotFoundException) {
                    MessageBox.Show(String.Format("Could not find CSV file {0}. File needs to be reimported.", (ex.InnerException as FileNotFoundException).FileName), "Lookup List", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Returns without importing, so the engine keeps whatever data it had.
                    return ((FileImportParameters)parameters.ImportParameters).ImportFileName;
                } else {
                    throw;
                }
            }
            importDataInterface.Import(coreParameters);

            trace.WriteFine("Snapmatch engine prepared with " + ((FileImportParameters)parameters.ImportParameters).ImportFileName);
            return ((FileImportParameters)parameters.ImportParameters).ImportFileName;
        }

        public void InitRuntime(ApplicationData applicationData) {
            this.fulltextEngine = applicationData.GetFulltextEngine();
            this.fulltextEngine.InitApplication();
        }

        public void InitDocument(BobRuntimeDocument doc) {
            this.snapmatchInput = doc;

            this.snapmatchBasePath = doc.EngineBaseDir;
        }

        public BobLookupListResult WorkDocument
            (string snapmatchFieldName,
            Parameters engineParams,
            UsedPages usedPages)
        {
            // The returned pages are not used; the call is made so that recognition has run for
            // those pages before the pool XML is copied.
            this.fulltextEngine.WorkDocument(usedPages);

            // Compute engine path
            Parameters parameters = this.InitSnapmatchParameters(engineParams, snapmatchFieldName);

            ITransformer transformerInterface = Engine.CreateEngine(parameters).GetTransformerInterface();
            transformerInterface.Load();

            // XmlDocument.Clone is a deep copy, so the transform works on its own document and the
            // pool's XML is left as it is.
            XmlDocument xmlDoc = (XmlDocument)(this.snapmatchInput.PoolDoc.OwnerDataPool.XmlDocument.Clone());

            // Takes the named field of the first document in the transformed pool.
            return new BobLookupListResult(new DataPool(transformerInterface.Transform(xmlDoc)).RootNode.Documents[0].Fields[snapmatchFieldName]);
        }

        public void EndDocument() {
            // Only drops the reference, so a later Dispose will not dispose this document.
            this.snapmatchInput = null;
        }

        /// <summary>
        /// Changes the Parameters object it is given and returns that same object. Example: base
        /// path D:\p\bob\extraction and field Vendor give D:\p\bob\CsvTables\Vendor.csv, because
        /// GetDirectoryName moves one level up.
        /// </summary>
        private Parameters InitSnapmatchParameters(Parameters parameters, string snapmatchFieldName) {
            parameters.Initialize(snapmatchFieldName, this.snapmatchBasePath);

            string snapmatchCsvPath = Path.Combine(Path.Combine(Path.GetDirectoryName(this.snapmatchBasePath), "CsvTables"), snapmatchFieldName + ".csv");
            ((FileImportParameters)parameters.ImportParameters).ImportFileName = snapmatchCsvPath;
            return parameters;
        }
    }
}
