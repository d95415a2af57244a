/*
 * Turns document files chosen by the user into DataPool results on a BackgroundWorker and hands
 * them one at a time to the review flow. XML and .data files are loaded directly, while images are
 * run through a recognition engine, either an in-process Processor or a Server, depending on
 * dspCallInProcess. Finished pools queue in Results under resultsLock, because the worker adds to
 * the list while the flow reads and removes from it. GetNextData peeks at the head of the queue
 * and PoolDone removes it, setting the state to Stopped once the queue is empty. Each change to
 * the queue raises PropertyChanged for "Backlog".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Lorvidex.Services;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Sitemap;
using Microsoft.Practices.Unity;
using DalmeVia.Common;
using Field = DrabeTix.Data.Xml.Field;
using File = System.IO.File;

namespace Lorvidex.Data
{
    public class DspFlowDataProvider : FlowDataProvider, INotifyPropertyChanged
    {
        /// <summary>
        /// In-process engine, created lazily in ProcessImageFile and discarded when the project's
        /// modification count changes between batches.
        /// </summary>
        private Processor processor;
        private Server server;
        /// <summary>
        /// Chooses the in-process Processor when true and the Server otherwise; the constructor
        /// reads it from the container under the name "dspCallInProcess", with true passed as the
        /// second argument.
        /// </summary>
        private readonly bool dspCallInProcess = true;
        private BackgroundWorker backgroundWorker;
        /// <summary>
        /// Value picked in the DocTypeBox prompt of Open; it is only attached to pools as AR_OBJECT
        /// while ar_object_set is true.
        /// </summary>
        private string ar_object = "";
        private bool canceled;
        private readonly IUnityContainer services;
        /// <summary>
        /// Results is both filled by the worker thread and read or emptied elsewhere; every Add,
        /// replacement and head read in this class takes this lock.
        /// </summary>
        private readonly Dictionary<string, XmlDocument> resultXmlDocuments = new Dictionary<string, XmlDocument>();
        private readonly object resultsLock = new object();
        /// <summary>
        /// Snapshot of the project's ModificationCount when the engine was last built; a mismatch
        /// at batch start makes the worker rebuild the engine.
        /// </summary>
        private int modificationCount;
        private bool ar_object_set = false;
        private bool workInProgress;
        /// <summary>
        /// Set for a batch that follows an engine rebuild, so every image pool in that batch
        /// carries an INIT_SCRIPTING annotation; cleared when the batch finishes.
        /// </summary>
        private bool initScripting;
        private string pollingSubtext;

        public List<DataPool> Results { get; private set; } = new List<DataPool>();
        public new event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Takes the modification count now, so the first batch does not count as a project change,
        /// and wires the worker with cancellation support.
        /// </summary>
        public DspFlowDataProvider(IUnityContainer services)
        {
            this.services = services;
            roleService = services.Resolve<IRoleService>();
            dspCallInProcess = services.TryResolve("dspCallInProcess", true);
            modificationCount = ProjectManager.Instance.CurrentProject.Project.ModificationCount;

            backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += backgroundWorker_DoWork;
            backgroundWorker.WorkerSupportsCancellation = true;

            supportsSave = true;
            supportsCancel = true;
            supportsReject = false;
            supportsReload = false;
            hasBacklog = true;
            askOnClose = Properties.Resources.SubmitTheCurrentDocumentS;
        }

        /// <summary>
        /// Runs one batch of file paths passed as the worker argument. If the project was modified
        /// since the engine was built, the engine is first torn down. In-process, the Processor is
        /// dropped with its handlers removed and rebuilt by ProcessImageFile; out of process, a new
        /// Server is created at once. Each file is then handled in order, and per-file errors are
        /// caught inside the helpers, so one failing file does not end the batch.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Trace.WriteFine("Start background worker");
                var filenames = (string[])e.Argument;

                if (dspCallInProcess)
                {
                    if (processor != null && ProjectManager.Instance.CurrentProject.Project.ModificationCount != modificationCount)
                    {
                        // Tells ProcessImageFile to annotate this batch's pools with
                        // INIT_SCRIPTING after the rebuild.
                        initScripting = true;
                        modificationCount = ProjectManager.Instance.CurrentProject.Project.ModificationCount;
                        processor.Shutdown();
                        // Handlers are removed before the reference is dropped, so the old
                        // Processor no longer calls into this provider.
                        processor.StateChanged -= processor_StateChanged;
                        processor.Cancel -= processor_Cancel;
                        processor = null;
                        GC.Collect();
                    }
                }
                else if (server != null && ProjectManager.Instance.CurrentProject.Project.ModificationCount != modificationCount)
                {
                    initScripting = true;
                    modificationCount = ProjectManager.Instance.CurrentProject.Project.ModificationCount;
                    server.Shutdown();
                    server = null;
                    server = new Server();
                }
                this.workInProgress = true;

                var singleDocProc = ProjectManager.Instance.SingleDocumentProcessing;

                foreach (String filename in filenames)
                {
                    while (singleDocProc && Results.Count > 0) ; //WAIT UNTIL THE LAST PDF IS REVIEWED

                    var extension = Path.GetExtension(filename).ToLower();
                    // Path.GetExtension includes the dot, so "scan.XML" gives ".xml" after ToLower
                    // and is loaded as a saved pool rather than recognised.
                    if (extension == ".xml" || extension == ".data")
                    {
                        ProcessPoolFile(filename);
                    }
                    else
                    {
                        // A Server is created here whenever none exists yet, before any image is
                        // processed.
                        if (server == null)
                        {
                            server = new Server();
                        }
                        ProcessImageFile(filename);
                    }
                }

                // Per-batch flags are cleared so the next batch starts without INIT_SCRIPTING or
                // AR_OBJECT unless set again.
                initScripting = false;
                ar_object_set = false;
                this.workInProgress = false;
            }
            catch (Exception ex)
            {
                Trace.WriteError("Processing error: " + ex.Message);
                Helper.ShowError("Processing error: " + ex);

                this.workInProgress = false;
                UpdateBacklogChanged();

                // Only stop when nothing is queued; pools already produced stay available for
                // review.
                if (Results.Count == 0)
                {
                    State = FlowDataProviderState.Stopped;
                }
            }
        }

        /// <summary>
        /// Loads a saved pool from disk and queues it, tagging the root with a SourceFile
        /// annotation that holds the path. On a load failure, the other queued results are kept.
        /// </summary>
        private void ProcessPoolFile(string file)
        {
            var xmlDocument = new XmlDocument();
            try
            {
                xmlDocument.Load(file);
                var dataPool = new DataPool(xmlDocument);
                dataPool.RootNode.Annotations.Add(new Annotation(dataPool, "SourceFile", file));
                lock (resultsLock)
                {
                    Results.Add(dataPool);
                }
                UpdateBacklogChanged();
            }
            catch (Exception ex)
            {
                Trace.WriteError("Cannot load file: " + file + ": " + ex.Message);
                Helper.ShowError(ex);
                UpdateBacklogChanged();

                if (Results.Count == 0)
                {
                    State = FlowDataProviderState.Stopped;
                }
            }
        }

        /// <summary>
        /// Wraps one image in a new DataPool, adds routing annotations, runs it through the engine
        /// and queues the returned pool. A cancelled run empties the whole queue and stops. A
        /// broken pipeline or other error leaves earlier results queued and stops only if the queue
        /// is empty.
        /// </summary>
        private void ProcessImageFile(string file)
        {
            Trace.WriteFine("Process image file " + file);
            // Assigns the field directly rather than through the State property.
            this.state = FlowDataProviderState.Running;

            // First image after startup or after a rebuild: build the Processor, load the
            // project's recognition sitemap and hook state and cancel events. The canceled flag is
            // cleared here for the new Processor.
            if (dspCallInProcess && processor == null)
            {
                try
                {
                    modificationCount = ProjectManager.Instance.CurrentProject.Project.ModificationCount;
                    processor = new Processor(new SystemConfiguration());
                    processor.DesignMode = true;

                    var sitemapFilename = ProjectManager.Instance.CurrentProject.Project.Descriptor.RecognitionSitemapFileName;
                    Trace.WriteFine("Load sitemap file to DSP, filename: " + sitemapFilename);
                    processor.Load(new Sitemap(sitemapFilename));

                    processor.StateChanged += processor_StateChanged;

                    canceled = false;
                    processor.Cancel += processor_Cancel;
                }
                catch (Exception ex)
                {
                    Trace.WriteError("Error loading sitemap: " + ex.Message);
                    Helper.ShowError(ex);
                    lock (resultsLock)
                    {
                        // The list is replaced rather than cleared, so any reference to the old
                        // list still sees the old items.
                        Results = new List<DataPool>();
                    }
                    UpdateBacklogChanged();
                    State = FlowDataProviderState.Stopped;
                    return;
                }
            }

            var dataPool = new DataPool();
            // Source name is the file name without extension and the type is the extension without
            // its dot, e.g. "C:\in\a.tif" gives name "a" and type "tif".
            var imageSource = new ImageSource(dataPool, Path.GetFileNameWithoutExtension(file), file, Path.GetExtension(file).Replace(".", ""));
            dataPool.RootNode.Sources.Add(imageSource);

            InvoiceApplicationStrategy invoiceApplicationStrategy = null;
            try
            {
                invoiceApplicationStrategy = ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy as InvoiceApplicationStrategy;
            }
            catch (Exception)
            {
                State = FlowDataProviderState.Stopped;
                MessageBox.Show(Properties.Resources.ErrorWhenTryingToLoadProjectMaybeItNeedsToBeUpdated, Properties.Resources.ProcessImage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            
            // ARC_DOC_ID is the first archive document type of an invoice strategy, or an empty
            // string when the strategy is of another type or has no types.
            string archiveDocumentType = string.Empty;
            if (invoiceApplicationStrategy != null && invoiceApplicationStrategy.ArchiveDocumentTypes.Count > 0)
            {
                archiveDocumentType = invoiceApplicationStrategy.ArchiveDocumentTypes[0].Name;
            }

            if (archiveDocumentType != string.Empty)
                Trace.WriteFine($"Archive Document Type: {archiveDocumentType}");

            Annotation aptype = new Annotation(dataPool, "ARC_DOC_ID") { Value = archiveDocumentType };

            dataPool.RootNode.Annotations.Add(aptype);

            if (ar_object_set)
            {
                Annotation appaaram = new Annotation(dataPool, "AR_OBJECT", ar_object);
                dataPool.RootNode.Annotations.Add(appaaram);
            }
            if (initScripting)
            {
                Annotation initdpsscripting = new Annotation(dataPool, "INIT_SCRIPTING") { Value = initScripting.ToString() };
                dataPool.RootNode.Annotations.Add(initdpsscripting);
            }

            Trace.WriteFine("File embedded into data pool");


            XmlDocument doc = null;
            try
            {
                Trace.WriteFine("Call DSP for this file");

                if (dspCallInProcess)
                {
                    // In-process: the Processor runs the pool's XML and returns the result
                    // document.
                    doc = processor.run(dataPool.XmlDocument);
                }
                else
                {
                    // Out of process, file is overwritten with a new GUID string, so both the
                    // third argument and Path.GetFileName(file) passed to Run are that GUID. A
                    // "Design" annotation is added to the pool before it is sent.
                    file = Guid.NewGuid().ToString();
                    dataPool.RootNode.Annotations.Add(new Annotation(dataPool, "Design"));
                    doc = server.Run(ProjectManager.Instance.CurrentProject.Project.Descriptor.RecognitionSitemapFileName, dataPool.XmlDocument, file, Path.GetFileName(file));
                }

                Trace.WriteFine("Received result from DSP");
                // push document with results onto list
                var resultDataPool = new DataPool(doc);
                lock (resultsLock)
                {
                    Results.Add(resultDataPool);
                }
                UpdateBacklogChanged();
            }
            catch (PipelineCanceledException)
            {
                Trace.WriteFine("Processing cancelled");

                lock (resultsLock)
                {
                    // A cancelled run drops every queued result, including pools not yet reviewed.
                    Results = new List<DataPool>();
                }
                UpdateBacklogChanged();
                State = FlowDataProviderState.Stopped;
            }
            catch (PipelineBrokenException pbException)
            {
                Trace.WriteError("Pipeline broken. Module: " + pbException.ModuleName + ". Message: " + pbException.Message);
                Helper.ShowWarning($"Error in module {pbException.ModuleName}\nDescription: {pbException.Message}");
                UpdateBacklogChanged();

                if (Results.Count == 0)
                {
                    State = FlowDataProviderState.Stopped;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteError("Processing error: " + ex.Message);
                Helper.ShowError(ex);
                UpdateBacklogChanged();

                if (Results.Count == 0)
                {
                    State = FlowDataProviderState.Stopped;
                }
            }
        }

        /// <summary>
        /// Polled by the processor. It answers true once CancelProcessing has set canceled.
        /// canceled is reset to false when a new processor is created or a new batch starts.
        /// </summary>
        private void processor_Cancel(object sender, ProcessorCancelEventArgs e)
        {
            if (canceled)
                Trace.WriteFine("Cancel DSP");
            e.Cancel = canceled;
        }

        /// <summary>
        /// Shows the name of the module the engine is currently in as the polling subtext.
        /// </summary>
        private void processor_StateChanged(object sender, ProcessorStateChangedEventArgs e)
        {
            this.PollingSubtext = e.ModuleName;
        }

        /// <summary>
        /// Signals only "Backlog"; listeners re-read Backlog and, through it, the size of Results.
        /// </summary>
        public void UpdateBacklogChanged()
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("Backlog"));
        }

        public override string PollingText => Properties.Resources.Processing;

        public string PollingSubtext
        {
            get => pollingSubtext;
            set
            {
                this.pollingSubtext = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("PollingSubtext"));
                }
            }
        }

        public bool WorkInProgress
        {
            get => this.workInProgress;
            set
            {
                this.workInProgress = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("WorkInProgress"));
                }
            }
        }

        /// <summary>
        /// Lets the user pick one or more files and starts a batch with them; it does nothing if
        /// the dialog or a follow-up prompt is cancelled. It also leaves training mode, so
        /// GetNextData serves queued results.
        /// </summary>
        public void Open()
        {
            TrainingMode = false;
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.RestoreDirectory = true;
            ofd.Filter = Properties.Resources.ImageFilesTifTifAllFiles;
            ofd.Title = Properties.Resources.OpenTestFile;
            if (Properties.Settings.Default.OpenFileInitPath.Length > 0)
                ofd.InitialDirectory = Properties.Settings.Default.OpenFileInitPath;
            // FilterIndex is 1-based, so a stored value below 1 (such as a fresh setting of 0)
            // falls back to the first filter.
            if (Properties.Settings.Default.OpenFileFilterIndex < 1)
                ofd.FilterIndex = 1;
            else
                ofd.FilterIndex = Properties.Settings.Default.OpenFileFilterIndex;

            ofd.Multiselect = true;
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // FileOnNet returns true only when the user declines to continue with a network
                // file.
                if (!FileOnNet(ofd.FileNames))
                {
                    // Remembers the folder of the first selected file and the filter, writing
                    // settings only when either changed.
                    if (Properties.Settings.Default.OpenFileFilterIndex != ofd.FilterIndex ||
                        Properties.Settings.Default.OpenFileInitPath != Path.GetDirectoryName(ofd.FileNames[0]))
                    {
                        Properties.Settings.Default.OpenFileInitPath = Path.GetDirectoryName(ofd.FileNames[0]);
                        Properties.Settings.Default.OpenFileFilterIndex = ofd.FilterIndex;
                        Properties.Settings.Default.Save();
                    }

                    var idt = ProjectManager.Instance.CurrentProject.Project.OutputChannels[0].Strategy
                        as InvoiceDocumentTypeStrategy;
                    // With CaptureTaskPane detection, the user must choose a value before
                    // processing. The dialog is shown again for as long as it returns Retry, and
                    // Cancel aborts the open.
                    if (idt != null &&
                        idt.CompanyCodeDetection == CompanyCodeDetectionType.CaptureTaskPane)
                    {
                        var docTypeBox = new DocTypeBox();

                        do
                        {
                        } while (docTypeBox.ShowDialog() == DialogResult.Retry);
                        if (docTypeBox.DialogResult == DialogResult.Cancel)
                            return;

                        ar_object = docTypeBox.selectedItem;
                        ar_object_set = true;
                    }

                    var filenames = ofd.FileNames;
                    if (((Array)filenames).GetLength(0) == 0)
                        return;

                    Trace.WriteFine("Open files, count: " + ((Array)filenames).GetLength(0));
                    this.State = FlowDataProviderState.Running;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("IsIdle"));

                    StartDspProcessing(filenames);
                }
            }
        }
        /// <summary>
        /// Returns true when a selected .tif, .tiff or .pdf lies on a network drive and the user
        /// then chooses Cancel. The check stops at the first such file, whose full path appears in
        /// the warning. Other extensions are not checked, and paths that DriveInfo rejects with
        /// ArgumentException, such as UNC paths, are skipped without a warning.
        /// </summary>
        private bool FileOnNet(string[] filenames)
        {
            bool onNet = false;
            string path = "";
            foreach(string filename in filenames)
            {
                try
                {
                    FileInfo fi = new FileInfo(filename);
                    string extension = fi.Extension.ToLower();
                    path = fi.FullName;
                    if(extension == ".tif" || extension == ".tiff" || extension == ".pdf")
                    {
                        DriveInfo di = new DriveInfo(filename);
                        if(di.DriveType == DriveType.Network)
                        {
                            onNet = true;
                            break;
                        }
                    }
                }
                catch(ArgumentException)
                {
                }
            }
            if(onNet)
                if(MessageBox.Show(String.Format("The file {0} is on a network drive. May be the LoadManager cannot access the file!\nContinue?", path), "File open", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                    onNet = false;
            return onNet;
        }

        /// <summary>
        /// Silently does nothing without a current project, project or descriptor. Otherwise it
        /// clears canceled and starts the worker. RunWorkerAsync throws InvalidOperationException
        /// if the worker is still busy with an earlier batch.
        /// </summary>
        private void StartDspProcessing(string[]imageFilenames)
        {
            Trace.WriteFine("Start DSP processing");

            if (ProjectManager.Instance.CurrentProject == null)
                return;
            if (ProjectManager.Instance.CurrentProject.Project == null)
                return;
            if (ProjectManager.Instance.CurrentProject.Project.Descriptor == null)
                return;
            canceled = false;
            backgroundWorker.RunWorkerAsync(imageFilenames);
        }

        public override bool HasMoreData => Results.Count > 0;

        /// <summary>
        /// In training mode, hands the provider to SapConnectorValidation.ImportDocumentsForTrain
        /// and returns no data. Otherwise it wraps the head of Results without removing it;
        /// PoolDone removes that head once it has been reviewed.
        /// </summary>
        public override IDataContext GetNextData()
        {
            if (TrainingMode)
            {
                this.SapConnectorValidation.ImportDocumentsForTrain(this);
                return null;
            }

            if (!HasMoreData) return null;
            
            Trace.WriteFine("Get next result");
            DataPool result;
            lock (resultsLock)
            {
                // Rechecked under the lock because the worker may have replaced the list since the
                // unlocked check.
                result = HasMoreData ? Results[0] : null;
            }
            if (result == null) return null;
            return new DspFlowDataContext(this, result);
        }

        /// <summary>
        /// Must follow a GetNextData that returned data: Results[0] throws on an empty list. When
        /// the last pool is removed, the provider stops.
        /// </summary>
        public void PoolDone()
        {
            Trace.WriteFine("Result processed, remove from list");
            lock (resultsLock)
            {
                Results.Remove(Results[0]);
            }
            UpdateBacklogChanged();
            if (Results.Count == 0)
            {
                State = FlowDataProviderState.Stopped;
            }
        }

        /// <summary>
        /// Moves to Stopping and sets canceled, which processor_Cancel reports to the in-process
        /// Processor; runs through the Server are not affected by the flag here.
        /// </summary>
        public override void CancelProcessing()
        {
            Trace.WriteFine("Cancel processing");
            State = FlowDataProviderState.Stopping;
            canceled = true;
        }

        public SapConnectorValidation SapConnectorValidation { get; set; }
        public bool TrainingMode { get; set; }
        public int Backlog
        {
            get
            {
                // The head of Results is the pool being reviewed, so it is not counted; 3 queued
                // pools give a backlog of 2, and 0 or 1 give 0.
                return Results.Count == 0 ? 0 : Results.Count - 1;
            }
        }

    }
}
