/*
 * Base data provider for the validation flow, plus the file-backed data context used by the pool
 * provider. FlowDataProvider holds capability flags that subclass constructors overwrite, and a
 * State whose setter raises StateChanged. SetTrainingMarkers tags documents with Learn
 * annotations, and CallDspForTraining later looks for those tags, or a Trained root annotation,
 * before it sends the pool to a DSP server created on first use. The base HasMoreData and
 * GetNextData yield nothing, so data comes only from overriding providers. PoolDataContext wraps
 * one loaded pool; its Save, Cancel and Reload each end with PoolDone, which drops the current
 * file or keeps it.
 */
using System;
using System.Collections.Generic;
using DrabeTix.Runtime.Base;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Runtime.Link;
using System.IO;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;
using System.Windows.Forms;

namespace Lorvidex.Data
{
    /// <summary>
    /// Payload for StateChanged; it carries the state that was just assigned.
    /// </summary>
    public class FlowDataProviderStateEventArgs : EventArgs
    {
        public FlowDataProviderState State { get; set; }
    }

    public class FlowDataProvider : IDataProvider
    {
        public delegate void FlowDataProviderStateEventHandler(object source, FlowDataProviderStateEventArgs e);

        public event FlowDataProviderStateEventHandler StateChanged;

        protected static ITrace Trace;

        protected Lorvidex.Services.IRoleService roleService;
        public Lorvidex.Services.IApplicationMetaService metaService;

        private Server dspServer;
        protected FlowDataProviderState state;
        protected bool supportsReject;
        protected bool supportsCancel;
        protected bool supportsSave;
        protected bool supportsReload;
        protected bool hasBacklog;
        protected string askOnClose;

        private Dictionary<string, bool> supervisedDocuments;
        /// <summary>
        /// Every assignment raises StateChanged with the new value, even when it equals the old
        /// one; the constructor's assignment runs before any handler can be attached.
        /// </summary>
        public FlowDataProviderState State
        {
            get { return state; }
            set 
            { 
                state = value;
                if(StateChanged != null)
                {
                    FlowDataProviderStateEventArgs args = new FlowDataProviderStateEventArgs();
                    args.State = value;
                    StateChanged(this, args);
                }
            }
        }

        /// <summary>
        /// Created on first access in Publisher start-up mode and reused afterwards, so every
        /// training run of this provider goes to the same server instance.
        /// </summary>
        public Server DspServer
        {
            get
            {
                if (dspServer == null)
                {
                    dspServer = new DrabeTix.Runtime.Server(StartUpMode.Publisher);
                }
                return dspServer;
            }
        }

        public bool SupportsReject
        {
            get { return supportsReject; }
        }

        public bool SupportsCancel
        {
            get { return supportsCancel; }
        }

        public bool SupportsSave
        {
            get { return supportsSave; }
        }

        public bool SupportsReload
        {
            get { return supportsReload; }
        }

        public bool HasBacklog
        {
            get { return hasBacklog; }
        }

        public string AskOnClose
        {
            get { return askOnClose; }
        }

        /// <summary>
        /// Fills the shared Trace field once for the type; PoolDataProvider also writes its errors
        /// through this tracer.
        /// </summary>
        static FlowDataProvider()
        {
            Trace = TraceManager.GetTracer(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        }
        // Objekt fuer Sperren support: 
        protected object lockObject = new object();
        
        /// <summary>
        /// Defaults allow every action and report no backlog; derived constructors run after this
        /// one and overwrite the protected flags they need, as PoolDataProvider does for
        /// supportsReject and askOnClose.
        /// </summary>
        public FlowDataProvider()
        {
            State = FlowDataProviderState.Stopped;
            supportsCancel = true;
            supportsSave = true;
            supportsReject = true;
            supportsReload = true;
            hasBacklog = false;
            askOnClose = "";
            metaService = null;
        }

        public virtual void CancelProcessing()
        {
        }

        public virtual string PollingText
        {
            get
            {
                return Lorvidex.Data.Properties.Resources.WaitingForJobs;
            }
        }

        /// <summary>
        /// Adds a Learn=true annotation to each document whose name is not a supervised output
        /// channel; roleService must be set before this is called. A null pool is ignored, and
        /// calling twice adds a second Learn annotation to the same document.
        /// </summary>
        public void SetTrainingMarkers(DataPool pool)
        {
            if (pool == null)
            {
                return;
            }

            foreach (Document doc in pool.RootNode.Documents)
            {
                if (SupervisedDocuments.ContainsKey(doc.Name))
                {
                    continue;
                }

                // Admins may always mark a document; other roles need the matching output
                // channel's strategy to allow user training.
                if (roleService.CurrentRole == DalmeVia.Common.Role.Admin || UserMayLearn(doc.Name))
                {
                    Annotation learnAnn = new Annotation(pool, "Learn", "true");
                    doc.Annotations.Add(learnAnn);
                }
            }
        }

        /// <summary>
        /// Returns AllowTrainingForUsers of the first output channel whose name equals the document
        /// name; returns false when no project is open or no channel matches.
        /// </summary>
        private bool UserMayLearn(string docName)
        {
            if (DalmeVia.Common.ProjectManager.Instance.CurrentProject == null)
            {
                return false;
            }

            ProjectBaseBCC.Project project = DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project;
            if (project == null)
            {
                return false;
            }

            foreach (DalmeVia.Common.OutputChannel ch in project.OutputChannels)
            {
                if (ch.Name == docName)
                {
                    return ch.Strategy.AllowTrainingForUsers;
                }
            }
            return false;
        }

        /// <summary>
        /// Sends the pool through the DSP export sitemap so the server can learn from it. Each
        /// guard below returns silently: a non-admin role, local training switched off in the
        /// application strategy, or a pool without training markers.
        /// </summary>
        public void CallDspForTraining(DataPool pool)
        {
            if (roleService.CurrentRole != DalmeVia.Common.Role.Admin)
            {
                return;
            }

            // This line dereferences CurrentProject and Project, so a current project with a
            // loaded Project must exist at this point; the descriptor lookup below checks each
            // link.
            if (!DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.UseLocalTraining)
            {
                return;
            }

            if (!HasTrainingMarkers(pool))
            {
                return;
            }

            DalmeVia.Common.ProjectDescriptor project = getProjectDescriptor();
            if (project == null)
            {
                Trace.WriteError("Cannot call DSP export: Cannot access project");
                return;
            }

            // This run is driven by the export sitemap, not the recognition sitemap.
            string sitemapPath           = project.ExportSitemapFileName;

            // Delete transaction table from pool, because its content was not extracted by DSP:
            if (project.Project.ApplicationStrategy.ApplicationType == ApplicationType.vim)
            {
                // For vim applications only the first document's InvoiceItems table is trimmed,
                // keeping just the rows annotated as manually added; the pool is changed in place
                // before it reaches the server. The direct cast throws if that field is not a
                // Table.
                Table transactionTable = (Table)pool.RootNode.Documents[0].Fields["InvoiceItems"];
                if (transactionTable != null)
                {
                    // Walks backwards so that removing a row does not shift the rows still to be
                    // visited: with rows [manual A, B, C], i=2 removes C, i=1 removes B and i=0
                    // keeps A.
                    for (int i = transactionTable.Rows.Count-1; i >= 0 ; --i)
                    {
                        TableRow curRow = (TableRow)transactionTable.Rows[i];
                        if (curRow.Annotations[ViewModel.TableRowManualAdded] == null)
                        {
                            transactionTable.Rows.Remove(curRow);
                        }
                    }
                }
            }

            // A server failure is shown to the user in a message box and is not rethrown, so the
            // caller cannot tell whether the run succeeded.
            try
            {
                DspServer.Run(sitemapPath, pool.XmlDocument);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Returns the pool root's HomePath annotation, first creating and attaching an empty one
        /// if it is absent, so callers can assign Value directly; PoolDataProvider sets it to the
        /// pool file's folder.
        /// </summary>
        public static Annotation GetHomePathAnnotation(DataPool pool)
        {
            Annotation homePathAnnotation = pool.RootNode.Annotations["HomePath"];
            if (homePathAnnotation == null)
            {
                homePathAnnotation = new Annotation(pool, "HomePath");
                pool.RootNode.Annotations.Add(homePathAnnotation);
            }
            return homePathAnnotation;
        }

        /// <summary>
        /// Walks CurrentProject, Project and Descriptor in turn and returns null at the first
        /// missing link.
        /// </summary>
        private DalmeVia.Common.ProjectDescriptor getProjectDescriptor()
        {
            if (DalmeVia.Common.ProjectManager.Instance.CurrentProject == null)
            {
                return null;
            }

            if (DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project == null)
            {
                return null;
            }

            if (DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.Descriptor == null)
            {
                return null;
            }
            return DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.Descriptor;
        }

        /// <summary>
        /// True when the root carries Trained with the exact value "true", or when any document
        /// carries a Learn annotation of any value; a null pool gives false.
        /// </summary>
        private bool HasTrainingMarkers(DataPool pool)
        {
            if (pool == null)
            {
                return false;
            }

            Annotation trainedAnnotation = pool.RootNode.Annotations["Trained"];
            if (trainedAnnotation != null && trainedAnnotation.Value == "true")
            {
                return true;
            }

            foreach (Document doc in pool.RootNode.Documents)
            {
                if (doc.Annotations["Learn"] != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps the names of output channels whose strategy enables supervised learning; the bool
        /// is always true and only the presence of a key is used. The first result is cached and
        /// returned on every later access, including an empty map built while no project was open.
        /// Two channels with the same name would make Add throw ArgumentException.
        /// </summary>
        private Dictionary<string, bool> SupervisedDocuments
        {
            get
            {
                if (supervisedDocuments != null)
                {
                    return supervisedDocuments;
                }

                supervisedDocuments = new Dictionary<string, bool>();
                if (DalmeVia.Common.ProjectManager.Instance.CurrentProject == null)
                {
                    return supervisedDocuments;
                }
                ProjectBaseBCC.Project project = DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project;
                if(project == null)
                {
                    return supervisedDocuments;
                }

                foreach (DalmeVia.Common.OutputChannel ch in project.OutputChannels)
                {
                    if (ch.Strategy != null && ch.Strategy.SupervisedLearning)
                    {
                        supervisedDocuments.Add(ch.Name, true);
                    }
                }
                return supervisedDocuments;
            }
        }

        /// <summary>
        /// Remove leading zeros from document ID, because this is our standard transfer format.
        /// </summary>
        public string RemoveLeadingZeros(string docid)
        {
            // Starts as the input so that an ID without any non-zero character comes back
            // unchanged: "000" stays "000", and "" stays "". Otherwise the ID is cut at the first
            // non-zero character, so "00420" gives "420". A null ID throws on Length.
            string result = docid;
            for (int i = 0; i < docid.Length; i++)
            {
                if (docid[i] != '0')
                {
                    result = docid.Substring(i);
                    break;
                }
            }
            return result;
        }


        /// <summary>
        /// Base placeholders: no document ID, no further data and no next context; providers that
        /// deliver documents override these.
        /// </summary>
        public virtual string DocID
        {
            get { return "0"; }
        }
        
        public virtual bool  HasDocID
        {
            get { return false; }
        }

        public virtual bool HasMoreData
        {
            get { return false; }
        }

        public virtual IDataContext GetNextData()
        {
            return null;
        }

        public virtual IDataContext SkipNextData(IDataContext idc)
        {
            return null;
        }

    }

    /// <summary>
    /// Data context over one pool that PoolDataProvider loaded from a file; Save, Cancel and Reload
    /// all report back through that provider's PoolDone.
    /// </summary>
    public class PoolDataContext : IDataContext
    {
        protected PoolDataProvider provider;
        protected DataPool pool;
        protected DataSchema schema;
        protected static ITrace Trace;

        static PoolDataContext()
        {
            Trace = TraceManager.GetTracer(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        }

        public PoolDataContext(PoolDataProvider provider, DataPool dataPool)
        {
            pool = dataPool;
            this.provider = provider;
        }

        /// <summary>
        /// The path the pool was loaded from; outside the Publisher role, Save moves this file
        /// aside and rewrites it, so it must name an existing file.
        /// </summary>
        public string Filename
        {
            get;
            set;
        }

        ApplicationType IDataContext.ApplicationType
        {
            get { return DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.ApplicationType; }
        }

        IDataProvider IDataContext.Provider
        {
            get { return provider; }
        }

        DataPool IDataContext.DataPool
        {
            get { return pool; }
        }

        /// <summary>
        /// Loads a fresh schema from the current project's data input file on every read; the field
        /// holds only the latest one.
        /// </summary>
        DataSchema IDataContext.DataSchema
        {
            get
            {
                schema = new DataSchema();
                schema.Load(DalmeVia.Common.ProjectManager.Instance.CurrentProject.DataInputFile);
                return schema;
            }
        }

        /// <summary>
        /// Looks for the extraction result next to the source file with its extension replaced, so
        /// "scan/inv1.tif" maps to "scan/inv1.xml". Returns null for a null source, an empty URL, a
        /// missing file or any load error.
        /// </summary>
        XmlDocument IDataContext.GetExtractionResult(Source source)
        {
            if (source == null)
            {
                return null;
            }
            try
            {
                string fileNamePath = source.Url;
                if (fileNamePath == null || fileNamePath == "")
                {
                    return null;
                }
                string exportPath = System.IO.Path.ChangeExtension(fileNamePath, ".xml");
                if (exportPath == null || exportPath == "")
                {
                    return null;
                }

                if (!System.IO.File.Exists(exportPath))
                {
                    return null;
                }

                XmlDocument doc = new XmlDocument();
                doc.Load(exportPath);
                return doc;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        bool IDataContext.CanSave
        {
            get { return true; }
        }

        /// <summary>
        /// In the Publisher role the pool is exported and its file is left untouched; any other
        /// role writes the pool back over its file after moving the old contents aside. Both paths
        /// end with PoolDone(true), which drops the file from the queue, and return true. Only a
        /// missing project descriptor returns false, and the file then stays queued.
        /// </summary>
        bool IDataContext.Save()
        {
            if (DalmeVia.Common.ProjectManager.Instance.Role == DalmeVia.Common.Role.Publisher)
            {
                Trace.WriteFine("Process 'Save'");


                DalmeVia.Common.ProjectDescriptor project = getProjectDescriptor();
                if (project == null)
                {
                    Trace.WriteError("Cannot export to SAP: Cannot access project");
                    return false;
                }
                // The export helper works relative to the folder that holds the recognition
                // sitemap.
                string sitemapFolder = Path.GetDirectoryName(project.RecognitionSitemapFileName);
                Trace.WriteFine("Sitemap folder: " + sitemapFolder);

                // Export errors are only traced, so Save still reports success below.
                try
                {
                    Trace.WriteFine("Export");
                    var helper = new InvoiceCENTER.Data.IcExportHelpers(sitemapFolder);
                    InvoiceCENTER.Data.IcExportHelpers.IcExportHelpersSAPObject comObj = new InvoiceCENTER.Data.IcExportHelpers.IcExportHelpersSAPObject(DrabeTix.Runtime.Link.Connectors.SAP.SAPExportStatus.SUCCESS, "", "");
                    helper.createSAPFieldResult(pool, "", true, comObj);

                }
                catch (System.Exception exp)
                {
                    Trace.WriteError("Cannot export pool: " + exp.Message);
                }
            }
            else
            {
                // Picks the first unused numbered backup name: with pool.xml and pool.xml.0
                // present, the old file becomes pool.xml.1 and the pool is then saved under the
                // original name. Exceptions from File.Move or pool.Save are not caught here.
                int i = 0;
                string fileString = Filename + "." + i.ToString();
                while (File.Exists(fileString))
                {
                    i++;
                    fileString = Filename + "." + i.ToString();
                }
                File.Move(Filename, fileString);
                pool.Save(Filename);
            }

            provider.PoolDone(true);
            return true;
        }

        private DalmeVia.Common.ProjectDescriptor getProjectDescriptor()
        {
            if (DalmeVia.Common.ProjectManager.Instance.CurrentProject == null)
            {
                return null;
            }

            if (DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project == null)
            {
                return null;
            }

            if (DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.Descriptor == null)
            {
                return null;
            }
            return DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.Descriptor;
        }

        bool IDataContext.CanClose
        {
            get { return true; }
        }

        void IDataContext.Close()
        {
        }

        bool IDataContext.CanSaveAs
        {
            get { return false; }
        }

        void IDataContext.SaveAs()
        {
        }

        bool IDataContext.CanCancel
        {
            get { return true; }
        }

        /// <summary>
        /// Drops the current file from the queue without saving it.
        /// </summary>
        bool IDataContext.Cancel()
        {
            provider.PoolDone(true);
            return true;
        }

        bool IDataContext.CanReload
        {
            get { return true; }
        }

        /// <summary>
        /// Keeps the file at the head of the queue, so the next GetNextData loads it again from
        /// disk.
        /// </summary>
        void IDataContext.Reload()
        {
            provider.PoolDone(false);
        }

        bool IDataContext.CanReject
        {
            get { return false; }
        }

        /// <summary>
        /// Reports success without doing anything; CanReject is false for this context.
        /// </summary>
        bool IDataContext.Reject(string message, int code)
        {
            return true;
        }
    }
}
