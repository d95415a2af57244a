/*
 * Implements the data-context contract for a training pass over a pool of documents from an SAP
 * source. The constructor marks the pool and each of its documents with annotations. Save, Cancel,
 * Reject and SkipNextData each report a training status back through the provider's SAP validation
 * connector and then call the provider's PoolDone. The provider must be a SapLearningDataProvider,
 * because those actions cast it without checking. The schema and extraction results are loaded
 * from files on demand, and the save-as and reload actions do nothing.
 */
using System;
using System.Reflection;
using System.Xml;
using System.Xml.XPath;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Runtime.Link;
using DrabeTix.Runtime.Link.Connectors;
using DrabeTix.Runtime.Link.Connectors.SAP;
using DrabeTix.Runtime.Base;
using System.IO;
using System.Windows.Forms;
using DalmeVia.Common;
using System.Globalization;

namespace Lorvidex.Data
{
    internal class SapLearningDataContext : IDataContext
    {
        #region Fields

        protected IDataProvider provider = null;
        protected IValidationActivity activity = null;
        protected DataSchema schema = null;

        protected static ITrace Trace = null;

        /// <summary>
        /// Taken from the activity at construction and used both as the data pool and as the place
        /// where the SAP document id annotation is read.
        /// </summary>
        private readonly DataPool pool = null;

        #endregion Fields

        #region Constructors

        public SapLearningDataContext()
        {
            Trace = TraceManager.GetTracer(MethodInfo.GetCurrentMethod().DeclaringType);
        }

        /// <summary>
        /// The activity must not be null, because its pool is read at once.
        /// </summary>
        public SapLearningDataContext(IDataProvider provider, IValidationActivity activity)
        {
            Trace = TraceManager.GetTracer(MethodInfo.GetCurrentMethod().DeclaringType);
            this.activity = activity;
            this.pool = activity.DataPool;
            this.provider = provider;

            // The root flag is set before any status can be reported; the annotation value here is
            // the string "true".
            Annotation anno1 = new Annotation(pool, "Trained", "true");
            pool.RootNode.Annotations.Add(anno1);

            // Each document gets its own annotation; an empty pool receives only the root one.
            foreach (Document document in pool.RootNode.Documents)
            {
                Annotation anno = new Annotation(pool, RDA_Names.LearnAnnotation, "true");
                document.Annotations.Add(anno);
            }

            Trace.WriteFine("DataContext created");
        }

        #endregion Constructors

        #region Properties

        ApplicationType IDataContext.ApplicationType
        {
            get
            {
                return ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.ApplicationType;
            }
        }

        IDataProvider IDataContext.Provider
        {
            get
            {
                return provider;
            }
        }

        DataPool IDataContext.DataPool
        {
            get
            {
                Trace.WriteFine("Get data pool");
                // Prefers the pool captured at construction and falls back to the activity's
                // current pool when none was stored.
                if (this.pool != null)
                    return this.pool;
                return activity.DataPool;
            }
        }

        DataSchema IDataContext.DataSchema
        {
            get
            {
                Trace.WriteFine("Get schema");
                // A new schema is built on every read and replaces the field, so callers never
                // share a previously loaded instance.
                schema = new DataSchema();

                // The key is the file name without its directory, lowercased with fixed en-US
                // rules; for example "C:\In\Orders.XSD" becomes "orders.xsd".
                string fileName = Path.GetFileName(ProjectManager.Instance.CurrentProject.DataInputFile.ToLower(CultureInfo.GetCultureInfo("en-US")));
                ProjectDescriptor projDef = ProjectManager.Instance.CurrentProject.Project.Descriptor;
                // When the project holds a stored copy under that key, its text is loaded from
                // memory instead of from the disk file.
                if (projDef.ProjectFiles.ContainsKey(fileName))
                {
                    // Hier ist der Dateiname bereits im Projekt abgelegt
                    MemoryStream stream = new MemoryStream();
                    StreamWriter writer = new StreamWriter(stream);
                    writer.Write(projDef.ProjectFiles[fileName]);
                    writer.Flush();
                    // Flush pushes the buffered text into the stream, and the rewind lets Load
                    // read from the start; without both, Load would see an empty or exhausted
                    // stream.
                    stream.Position = 0;
                    schema.Load(stream);
                }
                else
                {
                    // Alternativ direkt anhand des Pfades laden
                    schema.Load(ProjectManager.Instance.CurrentProject.DataInputFile);
                }
                return schema;
            }
        }

        XmlDocument IDataContext.GetExtractionResult(Source source)
        {
            Trace.WriteFine("Get extraction result4");
            if (source == null)
            {
                return null;
            }
            else
            {
                try
                {

                    string filename = source.Url;
                    // The XML result sits beside the source file and only the extension changes,
                    // so "scan/inv01.tif" becomes "scan/inv01.xml".
                    filename = Path.ChangeExtension(filename, "xml");
                    Trace.WriteFine("Filename: " + filename);

                    XmlDocument doc = new XmlDocument();
                    doc.Load(filename);

                    return doc;
                }
                catch (Exception ex)
                {
                    // A missing or unreadable file is logged and turned into a null result, just
                    // as a null source is.
                    Trace.WriteError(ex);
                    return null;
                }
            }
        }

        #endregion Properties

        #region Save as / Save

        bool IDataContext.CanSave
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Reports the saving status and releases the pool, leaving out the training markers and
        /// the DSP call that Save performs.
        /// </summary>
        public void SkipNextData(SapLearningDataProvider sapProvider)
        {
            ReturnTrainigStatus(SAPExportStatus.saving);
            sapProvider.PoolDone();
        }

        bool IDataContext.Save()
        {
            Trace.WriteFine("Process 'Save'");
            SapLearningDataProvider sapProvider = (SapLearningDataProvider)provider;

            // The markers go on the pool first, then the status is reported, and then the pool is
            // handed to the DSP for training.
            sapProvider.SetTrainingMarkers(activity.DataPool);

            ReturnTrainigStatus(SAPExportStatus.saving);
            sapProvider.CallDspForTraining(activity.DataPool);
            ((SapLearningDataProvider)provider).SapConnectorValidation.SetApplicationType(ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy is BobApplicationBase);
            // PoolDone is the final step here, as it is in SkipNextData, Cancel and Reject.
            sapProvider.PoolDone();
            return true;
        }

        #endregion Save as / Save

        #region Close

        bool IDataContext.CanClose
        {
            get
            {
                return true;
            }
        }

        void IDataContext.Close()
        {
            Trace.WriteFine("Close");
        }

        #endregion Close

        #region Repeat as ? / Repeat

        bool IDataContext.CanSaveAs
        {
            get
            {
                return false;
            }
        }

        void IDataContext.SaveAs()
        {
        }

        #endregion Repeat as ? / Repeat

        #region Cancel

        bool IDataContext.CanCancel
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Reports the cancelled status and releases the pool; always returns true.
        /// </summary>
        bool IDataContext.Cancel()
        {
            Trace.WriteFine("Process 'Cancel'");
            SapLearningDataProvider sapProvider = (SapLearningDataProvider)provider;
            ReturnTrainigStatus(SAPExportStatus.cancelled);
            sapProvider.PoolDone();
            return true;
        }
        #endregion Cancel


        #region Reload / Refresh

        bool IDataContext.CanReload
        {
            get
            {
                return false;
            }
        }

        void IDataContext.Reload()
        {
        }
        #endregion Reload / Refresh

        #region Reject

        bool IDataContext.CanReject
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Reports the deleted status for the pool and releases it, returning true.
        /// </summary>
        bool IDataContext.Reject(string message, int code)
        {
            Trace.WriteFine("Process 'Reject'");
            SapLearningDataProvider sapProvider = (SapLearningDataProvider)provider;
            ReturnTrainigStatus(SAPExportStatus.deleted);
            sapProvider.PoolDone();
            return true;
        }
        #endregion Reject

        #region Status Setzen
        /// <summary>
        /// Sends the status only when the provider has an SAP validation connector and the root
        /// annotation "SAPLink.DocumentId" holds a non-empty value; otherwise nothing is reported.
        /// </summary>
        public void ReturnTrainigStatus(SAPExportStatus status)
        {
            SapLearningDataProvider sapProvider = (SapLearningDataProvider)provider;
            if (sapProvider.SapConnectorValidation != null)
            {
                Annotation anno = this.pool.RootNode.Annotations["SAPLink.DocumentId"];
                if (anno != null && anno.Value.Length > 0)
                {
                    sapProvider.SapConnectorValidation.ReturnTrainigStatus(anno.Value, status);
                }
            }
        }
        #endregion
    }
}
