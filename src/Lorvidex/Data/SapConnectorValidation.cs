/*
 * Fetches validation work items through a ValidationLink or CloudLink and turns each into a
 * DataPool whose images, full text and extraction results are written under a per-document temp
 * folder. Results reach the UI through the Activities event. Fetches run on four
 * BackgroundWorkers; their completion handlers convert the fetched arrays, stop at the first
 * failing item and cancel the rest of that batch. activitiesToGet is a shared busy gate, and
 * getDocActive with getCountRequest defers count queries made during a fetch until it ends. Login
 * must run first, because most calls use the links it creates.
 */
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Base;
using DrabeTix.Runtime.Link;
using DrabeTix.Runtime.Link.Connectors.SAP;
using IXRARIX.Base;
using InvoiceCENTER.Data;
using DalmeVia.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Lorvidex.Data
{
    /// <summary>
    /// Holds the login state (validationLink, cloudLink, linkConfiguration), the last fetched
    /// batches (activities, cactivities) and the fetch flags. It also holds static download lists
    /// that are shared by every instance. Submit, Cancel, Error and Reject each come in two
    /// overloads: one for cloud activities, which report through ReturnCloudResult, and one for
    /// validation activities, which export through IcExportHelpers.
    /// </summary>
    public class SapConnectorValidation
    {
        public delegate void ActivitiesEventHandler(object source, ActivitiesEventArgs e);
        /// <summary>
        /// Set to the DocumentId of each cloud activity the completion handlers finish converting,
        /// so after a batch it holds the last one that succeeded.
        /// </summary>
        public static string regid = string.Empty;
        /// <summary>
        /// Set per cloud activity in the completion handlers. It is true when both the thumbnail
        /// and rendered image tables have rows. AddFulltext records full-text files only while it
        /// is true.
        /// </summary>
        public static bool isWebImage = false;

        public event ActivitiesEventHandler Activities;

        private BackgroundWorker backgroundWorker;
        private BackgroundWorker backgroundLWorker;
        private BackgroundWorker backgroundCWorker;
        private BackgroundWorker backgroundAWorker;
        
        /// <summary>
        /// Shared busy gate for all four fetch methods and ImportDocumentsForTrain. A fetch starts
        /// only when this is zero or less. The completion handlers set it back to 0 on every path,
        /// including error and null results.
        /// </summary>
        private int activitiesToGet;
        private IValidationActivity[] activities;
        private IValidationCloudActivity[] cactivities;
        private readonly string baseDir;
        private ValidationLink validationLink;
        private CloudLink cloudLink;
        private LinkConfiguration linkConfiguration = null;

        /// <summary>
        /// Last count fetched from a link. ActivitiesCount returns it unchanged while a fetch is
        /// running. It starts at -1, the same value the count methods return when no link exists.
        /// </summary>
        private int activitiesCount = -1;
        
        private bool getCountActive = false;
        /// <summary>
        /// Set when ActivitiesCount is called during a fetch. Each completion handler clears
        /// getDocActive first and then calls ActivitiesCount again, so the deferred query is
        /// actually run rather than deferred once more.
        /// </summary>
        private bool getCountRequest = false;
        private bool getDocActive = false;
        
        public string docDirectory = string.Empty;

        protected static ITrace Trace = TraceManager.GetTracer(MethodInfo.GetCurrentMethod().DeclaringType);
        private Lorvidex.Services.ApplicationConfiguration config;
        public static bool CheckDocAliveApi = false;
        /// <summary>
        /// Guards the error event so that a handler of Activities which triggers another failing
        /// completion does not raise a second error event from inside the first.
        /// </summary>
        private bool errorActive = false;

        private Lorvidex.Services.IApplicationMetaService metaService;

        /// <summary>
        /// Doc types saved by a deferred ActivitiesCount call. The validation completion handler
        /// passes them back when it replays the count.
        /// </summary>
        private string[] lastDocTypes;

        /// <summary>
        /// Recreated for each web-image cloud activity before its files are saved. SaveToTempFolder
        /// and AddFulltext then append to these lists, one entry per page and kind of file.
        /// </summary>
        public static List<ImageDownloadStatus> ImageDownloaded;
        public static List<ImageDownloadStatus> ThumbnailDownloaded;
        public static List<ImageDownloadStatus> FullTextDownloaded;

        private FileReaderMessageHandler msgH = new FileReaderMessageHandler();

        /// <summary>
        /// Hooks assembly resolution for the whole AppDomain and creates the four workers.
        /// backgroundWorker and backgroundLWorker share one completion handler because both fill
        /// the activities field. The two cloud workers have their own handlers and fill
        /// cactivities. Document folders go under a folder named ICC in the user's temp path.
        /// </summary>
        public SapConnectorValidation(Lorvidex.Services.ApplicationConfiguration config)
        {
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AppDomain_AssemblyResolve);
            this.config = config;
            this.getCountActive = false;
            this.getDocActive = false;
            this.getCountRequest = false;
            this.baseDir = Path.Combine(Path.GetTempPath(), "ICC");
            this.activitiesToGet = 0;
            this.backgroundLWorker = new BackgroundWorker();
            this.backgroundLWorker.DoWork += new DoWorkEventHandler(backgroundLWorker_DoWork);
            this.backgroundLWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
            this.backgroundWorker = new BackgroundWorker();
            this.backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
            this.backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
            this.backgroundCWorker = new BackgroundWorker(); 
            this.backgroundCWorker.DoWork += new DoWorkEventHandler(BackgroundCWorker_DoWork);
            this.backgroundCWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundCWorker_RunWorkerCompleted);
            this.backgroundAWorker = new BackgroundWorker();
            this.backgroundAWorker.DoWork += new DoWorkEventHandler(BackgroundAWorker_DoWork);
            this.backgroundAWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundAWorker_RunWorkerCompleted);
            this.msgH.Register();
        }
        /// <summary>
        /// Takes the simple assembly name up to the first comma and checks two candidate files in
        /// order: first in the application base directory, then in its DSE\bin subfolder. Returning
        /// null when neither file exists leaves the runtime to report the load failure as usual.
        /// </summary>
        private Assembly AppDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            var appBaseDir = ((AppDomain)sender).BaseDirectory;
            var index = args.Name.IndexOf(',');
            var assemblyName = index > 0 ? args.Name.Substring(0, index) + ".dll" : args.Name;
            var assemblyPath = Path.Combine(appBaseDir, index > 0 ? args.Name.Substring(0, index) : args.Name + ".dll");
            var dseBinPath = Path.Combine(appBaseDir, "DSE", "bin", assemblyName);
            Assembly sAssembly = null;

            if (File.Exists(assemblyPath))
            {
                sAssembly = Assembly.LoadFrom(assemblyPath);
            }
            else if (File.Exists(dseBinPath))
            {
                sAssembly = Assembly.LoadFrom(dseBinPath);
            }


            return sAssembly;
        }

        public string[] DocTypes { get; set; }

        public bool LoginNotCompleted { get; set; }

        /// <summary>
        /// Turns the cloud extraction result rows of an activity into documents and fields in the
        /// pool. For ad hoc applications the profile carried by the activity replaces the project's
        /// profile, output channel and result-zipped flag before any row is read. Each row's DATA
        /// is gunzipped or UTF-8 decoded, its /extract/struct element becomes a standalone XML
        /// document, and that document is loaded by the row's application. The applications are
        /// stored in activity.cappl in row order, which Submit later relies on when it pairs them
        /// with Result rows by index.
        /// </summary>
        private void ResultToPool(DataPool pool, BobApplicationBase app, IValidationCloudActivity activity)
        {
            var cp = ProjectManager.Instance.CurrentProject.Project.CloudProfiledata;
            BobApplicationBase profileApplication = null;

            int cnt = 1;
            bool izipped = app.isResultZipped;
            // Ad hoc only. The activity's CustomActivity must be a CloudLinkActivity, otherwise
            // the cast throws and the calling handler fails this activity.
            if (app.ApplicationType == DrabeTix.Runtime.Base.ApplicationType.adhoc)
            {
                cp = ((CloudLinkActivity)activity.CustomActivity).CloudProfileData;
                DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.CloudProfiledata = cp;
                profileApplication = ProjectManager.Instance.GetBobApplication(cp.ApplicationInfo.ScenarioID, cp, 0, 0, cp.ApplicationInfo.ProfileID);
                if (activity.Result.Rows.Count > 1)
                {
                    DalmeVia.Common.ProjectManager.Instance.AddAdditionalStep(profileApplication, cp);
                }
                app.OutputChannelName = profileApplication.OutputChannelName;
                app.outputChannel = profileApplication.outputChannel;

                DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.OutputChannels.Clear();
                DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.OutputChannels.Add(app.outputChannel);

                app.CopyAdhocFunctions(profileApplication);

                izipped = profileApplication.isResultZipped;
            }

            var doc = new Document(pool, app.outputChannel.Id);
            pool.RootNode.Documents.Add(doc);
            // The loop ends only once the root's Sources collection is empty, so each Add must
            // take the source out of the root. All split pages end up under the one document.
            while (pool.RootNode.Sources.Count > 0)
            {
                doc.Sources.Add(pool.RootNode.Sources[0]);
            }

            var nfm = new NormFieldManager(cnt);
            nfm.Init(app.outputChannel.NormFieldComponents);
            ProjectManager.Instance.NormFieldManager = nfm;

            if (app.ApplicationType == DrabeTix.Runtime.Base.ApplicationType.adhoc)
            {
                if (metaService != null && app.ApplicationType == DrabeTix.Runtime.Base.ApplicationType.adhoc)
                {
                    DalmeVia.Common.ProjectManager.Instance.CurrentProject.Name = "Workplace Validation - " + ((CloudLinkActivity)activity.CustomActivity).CloudProfileData.ApplicationInfo.ApplicationLabel;
                    metaService.ApplicationName = DalmeVia.Common.ProjectManager.Instance.CurrentProject.Name;
                }
                DalmeVia.Common.ProjectManager.Instance.OnProjectsSaved();
            }

            var t = new BobFieldRuleTransform(nfm, app.outputChannel.Strategy.Cultures, cp.DisplayCulture);

            var apps = new List<BobApplicationBase>();
            // Each Result row must have OCR_SCENARIO_ID as a string, OCR_SCENARIO_VER as an int,
            // OCR_PROFILE_ID as a string and DATA as a byte array. Any other type makes the cast
            // throw.
            for (int i = 0; i < activity.Result.Rows.Count; i++)
            {
                var result = activity.Result.Rows[i];
                string scenarioId = (string)result["OCR_SCENARIO_ID"];
                int scenarioVersion = (int)result["OCR_SCENARIO_VER"];
                string profileId = (string)result["OCR_PROFILE_ID"];
                string data = izipped ? UnzipBytesToString((byte[])result["DATA"]) : Encoding.UTF8.GetString((byte[])result["DATA"]);

                var xdoc = new XmlDocument();
                xdoc.LoadXml(data);

                var delivery = xdoc.SelectSingleNode("/extract/struct");

                XmlDocument ndoc = new XmlDocument();
                XmlNode node = ndoc.ImportNode(delivery, true);

                ndoc.AppendChild(node);

                XmlDeclaration xmldecl = ndoc.CreateXmlDeclaration("1.0", "utf-8", null);
                ndoc.InsertBefore(xmldecl, ndoc.DocumentElement);

                BobApplicationBase baBase;
                // A single row reuses the project's application. With several rows, each gets its
                // own application built from the row's scenario. The row index is passed with the
                // last index, and the index is appended to the profile ID. For example, with 3
                // rows and profile "P" the calls use (0,2,"P0"), (1,2,"P1") and (2,2,"P2").
                if (activity.Result.Rows.Count == 1)
                {
                    baBase = app;
                }
                else
                {
                    baBase = ProjectManager.Instance.GetBobApplication(scenarioId, cp, i, activity.Result.Rows.Count - 1, profileId + i.ToString());
                }
                apps.Add(baBase);
                baBase.cloudResult = ndoc;

                // ToDataPool is found by reflection on the runtime type, matching the exact
                // parameter types XmlDocument, DataPool and BobFieldRuleTransform.
                baBase.GetType().GetMethod("ToDataPool", new Type[] { typeof(XmlDocument), typeof(DataPool), typeof(BobFieldRuleTransform) }).Invoke(baBase, new Object[] { ndoc, pool, t });

            }

            activity.cappl = apps.ToArray();

            // merge norm
            if (apps.Count > 1)
            {
                // With more than one application, the norm fields of every application are
                // gathered into one manager. A new transform built from the first application's
                // cultures then replaces the project-wide validation normalizer.
                foreach (var ap in apps)
                {
                    foreach (var normField in ap.documentType.BobApplication.NormFieldManager.NormFieldList)
                    {
                        nfm.add(normField);
                    }
                }
                BobFieldRuleTransform t2 = new BobFieldRuleTransform(nfm, apps[0].cultures);
                ProjectManager.Instance.BobValidationNormalizer = t2;
            }
        }
        /// <summary>
        /// Runs synchronously on the caller's thread, unlike the worker-based fetches. Providers
        /// that are not a SapLearningDataProvider are ignored. It asks for one training document
        /// for every archive document type of the current invoice strategy, marks each pool with a
        /// "Trained" annotation and de-embeds its files. It stops at the first failure, and
        /// whatever was collected before the failure is still sent through Activities.
        /// </summary>
        public void ImportDocumentsForTrain(IDataProvider idp)
        {
            Trace.WriteFine("Begin ImportDocumentsForTrain");
            var sldp = idp as SapLearningDataProvider;
            if (sldp == null)
            {
                return;
            }
            // Closes the busy gate while the synchronous fetch runs. Every exit, including a
            // failed login, sets it back to 0.
            this.activitiesToGet = 1;
            if (Login())
            {
                sldp.SapConnectorValidation = this;
                List<ArchiveDocumentType> adt = ((InvoiceApplicationStrategy)DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy).ArchiveDocumentTypes;
                List<string> s = new List<string>();
                foreach (var d in adt)
                {
                    s.Add(d.Name);
                }
                Trace.WriteFine("Document types count: " + s.Count.ToString());
                this.DocTypes = s.ToArray();
                this.activities = this.validationLink.GetDocumentsForTrain(this.DocTypes, 1);
                // A null result returns early and resets activitiesToGet, so later fetch
                // requests can start again.
                if (this.activities == null)
                {
                    this.activitiesToGet = 0;
                    return;
                }
                if (this.activities.Length != 0)
                {
                    Trace.WriteFine("Activity count: " + this.activities.Length);
                    List<IActivity> activities = new List<IActivity>();
                    bool hasError = false;
                    string errorMessage = "";
                    foreach (IValidationActivity activity in this.activities)
                    {
                        try
                        {
                            var dp = ((IActivity)activity).DataPool;
                            Annotation t = new Annotation(dp, "Trained", "true");
                            dp.RootNode.Annotations.Add(t);
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteError(ex);
                            errorMessage = Lorvidex.Data.Properties.Resources.DocumentNumber + ((IActivity)activity).DocumentId + ": " + Lorvidex.Data.Properties.Resources.ErrorWhileTryingToGetInvoiceImageAndRecognitionResultsFromSAP + ex.Message;
                            ResetActivitiesOnError(activity, errorMessage, 0);
                            hasError = true;
                            break;
                        }
                        try
                        {
                            Trace.WriteFine("Process single activity");
                            this.DeEmbedDataPool(activity);
                            activities.Add((IActivity)activity);
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteError(ex);
                            errorMessage = Lorvidex.Data.Properties.Resources.DocumentNumber + ((IActivity)activity).DocumentId + ": " + Lorvidex.Data.Properties.Resources.ErrorWhileDeembeddingDatapool + ex.Message;
                            ResetActivitiesOnError(activity, errorMessage, 0);
                            hasError = true;
                            break;
                        }
                    }
                    ActivitiesEventArgs eventArgs = new ActivitiesEventArgs();
                    eventArgs.Activities = activities;
                    eventArgs.Error = hasError;
                    eventArgs.Message = errorMessage;
                    if (this.Activities != null)
                    {
                        Activities(this, eventArgs);
                    }
                }
                // Called after any login that succeeded, even when no activities came back.
                sldp.UpdateDocumentInfo();
            }
            this.activitiesToGet = 0;
        }

        /// <summary>
        /// Reports the failing activity with the given message and code, then cancels every other
        /// activity of the same batch. That includes activities already converted earlier in the
        /// loop, which the caller still passes on in its event. Cloud activities are matched
        /// against cactivities and validation activities against activities.
        /// </summary>
        private void ResetActivitiesOnError(IValidationActivity errActivity, string message, int code)
        {
            if (errActivity is IValidationCloudActivity) Error((IValidationCloudActivity)errActivity, message, code);
            else Error(errActivity, message, code);
            if (errActivity is IValidationCloudActivity)
            {
                if (cactivities != null)
                {
                    foreach (var cactivity in cactivities)
                    {
                        if (cactivity != errActivity) Cancel(cactivity);
                    }
                }
            }
            else if (activities != null)
            {
                foreach (var activity in activities)
                {
                    // Validation activities are cancelled here. Cloud activities from cactivities
                    // are cancelled in the branch above.
                    if (activity != errActivity) Cancel(activity);
                }
            }
        }

        /// <summary>
        /// Ensures the document folder exists, then either writes the embedded resources from the
        /// pool or extracts the activity's zip stream into the folder.
        /// </summary>
        private void DeEmbedDataPool(IValidationActivity activity)
        {
            string documentDirectory = this.CreateDocumentDirectory(((IActivity)activity).DocumentId);
            if (activity.ZipStream == null)
            {
                DeEmbedDataPool(((IActivity)activity).DataPool, documentDirectory);
            }
            else
            {
                UnzipResources(activity.ZipStream, documentDirectory, ((IActivity)activity).DataPool);
            }
        }

        /// <summary>
        /// Extracts the zip flat into destination. Only non-embedded variants of the first
        /// document's sources whose file name is among the returned names get their Url pointed at
        /// the extracted copy. Any other variant keeps its old Url.
        /// </summary>
        private void UnzipResources(Stream zipStream, string destination, DataPool data)
        {
            DalmeVia.Common.Zipper zipper = new DalmeVia.Common.Zipper();
            List<string> noExceptions = new List<string>{ ".datapool" };
            List<string> locUnzipedFilesNamesExceptions = zipper.UnzipStreamToDest(zipStream, destination, noExceptions, flat: true);

            for (int iOpt = 0; iOpt < data.RootNode.Documents[0].Sources.Count; iOpt++)
            {
                foreach (VariantSourceInstance variantSourceInstance in data.RootNode.Documents[0].Sources[iOpt].PageInstance.Variants)
                {
                    if (variantSourceInstance.IsEmbedded) continue;
                    string sSourceInstanceFileName = Path.GetFileName(variantSourceInstance.Url);

                    if (locUnzipedFilesNamesExceptions.Contains(sSourceInstanceFileName))
                    {
                        string locSourceInstanceUrl = Path.Combine(destination, sSourceInstanceFileName);
                        variantSourceInstance.Url = locSourceInstanceUrl;
                    }
                }
            }
        }


        /// <summary>
        /// De-embed datapool recursivly: This method will create real files from embedded resources (base64 encoded strings) inside the datapool and 
        /// Replaces the embedded resources with the file paths of the created files.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="destination"></param>
        public void DeEmbedDataPool(DataPool data, string destination)
        {
            // The folder must already exist, which CreateDocumentDirectory ensures on the activity
            // path. Every embedded image is written as a .tif named after the resource, whatever
            // its real format. The matching .xml resource, if any, is written next to it. All
            // resources are then cleared from the pool, including any that were never written out.
            if (data == null) throw new ArgumentNullException("data");
            if (!Directory.Exists(destination)) throw new ArgumentException("Destination folder '"+destination+"' not found!");
            string outputPath = destination;
            foreach (Source sourceNode in data.SelectNodes("//sources/image"))
            {
                if (sourceNode is ImageSource && sourceNode.IsEmbedded)
                {
                    var imageSource = (ImageSource)sourceNode;
                    // FileName.ProjectFileSuffix will be "invoice1.tif'C:/ProgramData/Lorvidex/DalmeVia/12.4/Projects/CI15_Onsite_v1704/1/.res_1493208864_2.image"
                    string filename = imageSource.Url;
                    // cut off name: FileName.ProjectFileSuffix will be ".res_1493208864_2.image"
                    var start = filename.IndexOf("'");
                    var end = filename.LastIndexOf("'");
                    filename = filename.Substring(start + 1, (end - start) - 1);
                    // FileName will be ".res_1493208864_2"
                    filename = Path.GetFileNameWithoutExtension(filename);
                    string fileExt = "tif";
                    var outputFile = Path.Combine(outputPath, filename + "." + fileExt);

                    // An existing file is not overwritten, but the Url is still redirected to it.
                    // A document that is fetched again therefore reuses the files already on disk.
                    if(!File.Exists(outputFile)) {
                        File.WriteAllBytes(outputFile, imageSource.ReadBytes());
                    }
                    
                    // set the new url of the image source
                    imageSource.Url = outputFile;

                    // check if there is a fulltext resource also
                    // FileName is "res_1493208864_2"
                    // we search "res_1493208864_2.xml"
                    var resourceName = filename + ".xml";
                    // Resources are looked up by the image's base name plus ".xml". An image with
                    // no such resource gets only its image file.
                    var resource = data.RootNode.Resources[resourceName];
                    // if there is such resource save the files
                    if (resource != null)
                    {
                        fileExt = "xml";
                        outputFile = Path.Combine(outputPath, filename + "." + fileExt);
                        if(!File.Exists(outputFile)) resource.Save(outputFile);
                    }

                }
            }
            
            // Clear all resources
            data.RootNode.Resources.Clear();
        }

        /// <summary>
        /// Runs on a worker thread and fills the activities field that the completion handler
        /// reads. An empty string in e.Result means success; any other string carries the error
        /// text. The completion handlers depend on that convention.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Trace.WriteFine("Run background worker");
            getDocActive = true;
            try
            {
                this.activities = this.validationLink.GetActivities(this.DocTypes, this.activitiesToGet);
                e.Result = "";
            }
            catch (Exception ex)
            {
                e.Result = "Cannot get jobs from SAP: " + ex.Message;
            }

        }
        /// <summary>
        /// Same contract as backgroundWorker_DoWork, but fetches training documents one at a time.
        /// It is finished by the same completion handler.
        /// </summary>
        private void backgroundLWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Trace.WriteFine("Run background worker");
            try
            {
                this.activities = this.validationLink.GetDocumentsForTrain(this.DocTypes, 1);
                e.Result = "";
            }
            catch (Exception ex)
            {
                e.Result = "Cannot get jobs from SAP: " + ex.Message;
            }
        }
        /// <summary>
        /// Fetches cloud activities for the current project's profile into cactivities. The
        /// empty-string result convention tells BackgroundCWorker_RunWorkerCompleted whether the
        /// fetch succeeded.
        /// </summary>
        private void BackgroundCWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Trace.WriteFine("Background worker DoWork");
            try
            {
                this.cactivities = this.cloudLink.GetActivities(DalmeVia.Common.ProjectManager.Instance.CurrentProject.Info.ProfileID);
                e.Result = "";
            }
            catch (Exception ex)
            {
                e.Result = "Cannot get jobs from SAP: " + ex.Message;
            }
            Trace.WriteFine("Background worker DoWork done");
        }
        /// <summary>
        /// Same as the profile-based cloud fetch, but passes null instead of a profile ID.
        /// BackgroundAWorker_RunWorkerCompleted then handles ad hoc profiles per activity.
        /// </summary>
        private void BackgroundAWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Trace.WriteFine("Background worker DoWork");
            try
            {
                this.cactivities = this.cloudLink.GetActivities(null);
                e.Result = "";
            }
            catch (Exception ex)
            {
                e.Result = "Cannot get jobs from SAP: " + ex.Message;
            }
            Trace.WriteFine("Background worker DoWork done");
        }
        /// <summary>
        /// Raised by BackgroundWorker on the synchronization context that was current when
        /// RunWorkerAsync was called. Because every DoWork handler catches its exceptions and
        /// stores a string, e.Result is a string here. On error, one error event is raised, the
        /// flags are reset, and any deferred count query is run.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Trace.WriteFine("Begin Background worker completed");
            if ((e.Result as string) != "")
            {
                Trace.WriteError((object)("Error while trying to get jobs from SAP: " + e.Result?.ToString()));
                this.activitiesToGet = 0;
                // When the flag is already set, the failure is only traced and not reported again.
                if (!this.errorActive)
                {
                    this.errorActive = true;
                    ActivitiesEventArgs eventArgs = new ActivitiesEventArgs();
                    eventArgs.Error = true;
                    eventArgs.Message = Lorvidex.Data.Properties.Resources.ErrorWhileTryingToGetJobsFromSAP + e.Result?.ToString();
                    if (this.Activities != null)
                    {
                        this.Activities(this, eventArgs);
                    }
                    this.errorActive = false;
                }
                // getDocActive must be cleared before ActivitiesCount is replayed. Otherwise the
                // call would just take the deferral branch again and record another request.
                this.getDocActive = false;
                if (this.getCountRequest)
                {
                    ActivitiesCount(this.lastDocTypes);
                }
            }
            else
            {
                // A null result from the link clears the busy flag and resets activitiesToGet, so
                // further GetActivities calls can start a new fetch.
                if (this.activities == null)
                {
                    this.getDocActive = false;
                    this.activitiesToGet = 0;
                    if (this.getCountRequest)
                    {
                        ActivitiesCount(this.lastDocTypes);
                    }
                    return;
                }
                if (this.activities.Length != 0)
                {
                    Trace.WriteFine("Activity count: " + this.activities.Length);
                    List<IActivity> activities = new List<IActivity>();
                    bool hasError = false;
                    string errorMessage = "";
                    foreach (IValidationActivity activity in this.activities)
                    {
                        try
                        {
                            // The cast throws for an activity whose CustomActivity is not a
                            // SAPLinkActivity. That case is handled like a failed download: the
                            // batch is reset and the loop stops.
                            var cl = ((SAPLinkActivity)(((DrabeTix.Runtime.Link.Activity)activity).CustomActivity));
                            cl.CustomLink.SecurityProtocolType = DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.SecurityProtocolType;
                            var dp = ((IActivity)activity).DataPool;
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteError(ex);
                            errorMessage = Lorvidex.Data.Properties.Resources.DocumentNumber + ((IActivity)activity).DocumentId + ": " + Lorvidex.Data.Properties.Resources.ErrorWhileTryingToGetInvoiceImageAndRecognitionResultsFromSAP + ex.Message;
                            ResetActivitiesOnError(
                                activity, errorMessage, 0
                            );
                            hasError = true;
                            break;
                        }
                        try
                        {
                            Trace.WriteFine("Process single activity");
                            this.DeEmbedDataPool(activity);
                            activities.Add((IActivity)activity);
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteError(ex);
                            errorMessage = Lorvidex.Data.Properties.Resources.DocumentNumber + ((IActivity)activity).DocumentId + ": " + Lorvidex.Data.Properties.Resources.ErrorWhileDeembeddingDatapool + ex.Message;
                            ResetActivitiesOnError(activity, errorMessage, 0);
                            hasError = true;
                            break;
                        }
                    }
                    ActivitiesEventArgs eventArgs = new ActivitiesEventArgs();
                    eventArgs.Activities = activities;
                    eventArgs.Error = hasError;
                    eventArgs.Message = errorMessage;
                    if (this.Activities != null)
                    {
                        this.Activities(this, eventArgs);
                    }
                }
                // The flag is cleared before the count replay and activitiesToGet last. A new
                // fetch can then only start after the batch and its event are fully handled.
                this.getDocActive = false;
                if (this.getCountRequest)
                {
                    ActivitiesCount(this.lastDocTypes);
                }
                this.activitiesToGet = 0;
            }
        }
        /// <summary>
        /// For each cloud activity: build a pool from the web images or by splitting the raw image,
        /// add full text, load the extraction result, and attach the pool. Activities before the
        /// first failure are passed on through Activities. Deferred counts are replayed with the
        /// current project's profile ID instead of lastDocTypes.
        /// </summary>
        private void BackgroundCWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Trace.WriteFine("Enter BackgroundC worker completed");
            string profileId = DalmeVia.Common.ProjectManager.Instance.CurrentProject.Info.ProfileID;
            if ((e.Result as string) != "")
            {
                Lorvidex.Data.SapConnectorValidation.Trace.WriteError((object)("Error while trying to get jobs from SAP: " + e.Result?.ToString()));
                this.activitiesToGet = 0;
                if (!this.errorActive)
                {
                    this.errorActive = true;
                    ActivitiesEventArgs eventArgs = new ActivitiesEventArgs();
                    eventArgs.Error = true;
                    eventArgs.Message = Lorvidex.Data.Properties.Resources.ErrorWhileTryingToGetJobsFromSAP + e.Result?.ToString();
                    if (this.Activities != null)
                    {
                        this.Activities(this, eventArgs);
                    }
                    this.errorActive = false;
                }
                this.getDocActive = false;
                if (this.getCountRequest)
                {
                    ActivitiesCount(profileId);
                }
            }
            else
            {
                if (this.cactivities == null)
                {
                    this.getDocActive = false;
                    this.activitiesToGet = 0;
                    if (this.getCountRequest)
                    {
                        ActivitiesCount(profileId);
                    }
                    return;
                }
                if (this.cactivities.Length != 0)
                {
                    Trace.WriteFine("Activity count: " + this.cactivities.Length);
                    List<IActivity> activities = new List<IActivity>();
                    bool hasError = false;
                    string errorMessage = "";
                    foreach (IValidationCloudActivity activity in this.cactivities)
                    {
                        try
                        {
                            DataPool pool = new DataPool();
                            Trace.WriteFinest("Split document");
                            BobApplicationBase app = DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy as BobApplicationBase;

                            System.Data.DataTable wi = ((DrabeTix.Runtime.Link.Activity)activity).ThumbnailImage;
                            System.Data.DataTable ri = ((DrabeTix.Runtime.Link.Activity)activity).RenderedImage;
                            // Both the thumbnail and rendered tables must have rows for the
                            // web-image path. Otherwise the single downloaded image is split into
                            // pages locally. The static download lists are reset only on the
                            // web-image path.
                            if (ri != null && wi != null && ri.Rows.Count > 0 && wi.Rows.Count > 0)
                            {
                                isWebImage = true;
                                ImageDownloaded = new List<ImageDownloadStatus>();
                                ThumbnailDownloaded = new List<ImageDownloadStatus>();
                                FullTextDownloaded = new List<ImageDownloadStatus>();
                                ThumbnailImages(activity, pool, wi);
                                SaveRenderedImages(activity, pool, ri);
                                Createdatapool(activity, pool, ((DrabeTix.Runtime.Link.Activity)activity).ThumbnailImage);
                            }
                            else
                            {
                                isWebImage = false;
                                this.SplitImageToSource(activity, pool, app.isImageZipped);
                            }

                            Trace.WriteFinest("Save Fulltext");
                            this.SaveFulltext((DrabeTix.Runtime.Link.Activity)activity, pool, app.isFulltextZipped);
                            Trace.WriteFinest("Create application");
                            Trace.WriteFinest("Cloudresult to datapool");
                            // The pool must already hold its page sources, because ResultToPool
                            // moves them under the new document.
                            this.ResultToPool(pool, app, activity);

                            ((DrabeTix.Runtime.Link.Activity)activity).DataPool = pool;
                            activities.Add((IActivity)activity);
                            Trace.WriteFinest("Activity created");
                            regid = ((IActivity)activity).DocumentId;
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteError(ex);
                            errorMessage = Lorvidex.Data.Properties.Resources.DocumentNumber + ((IActivity)activity).DocumentId + ": " + Lorvidex.Data.Properties.Resources.ErrorWhileTryingToGetInvoiceImageAndRecognitionResultsFromSAP + ex.Message;
                            ResetActivitiesOnError(activity, errorMessage, 0);
                            hasError = true;
                            Trace.WriteError(errorMessage);
                            break;
                        }
                    }
                    ActivitiesEventArgs eventArgs = new ActivitiesEventArgs();
                    eventArgs.Activities = activities;
                    eventArgs.Error = hasError;
                    eventArgs.Message = errorMessage;
                    if (this.Activities != null)
                    {
                        Trace.WriteFinest("Raise event \"Activity\"");
                        this.Activities(this, eventArgs);
                    }
                }
                this.getDocActive = false;
                if (this.getCountRequest)
                {
                    ActivitiesCount(profileId);
                }
                this.activitiesToGet = 0;
                Trace.WriteFine("Leave Background worker completed");
            }
        }
        /// <summary>
        /// Same pipeline as BackgroundCWorker_RunWorkerCompleted, with one extra step. For an ad
        /// hoc CloudLinkActivity, the project's application, cast to BCCApplication, is customized
        /// with that profile's settings and fields before the pages are built.
        /// </summary>
        private void BackgroundAWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Trace.WriteFine("Enter BackgroundA worker completed");
            string profileId = DalmeVia.Common.ProjectManager.Instance.CurrentProject.Info.ProfileID;
            if ((e.Result as string) != "")
            {
                Lorvidex.Data.SapConnectorValidation.Trace.WriteError((object)("Error while trying to get jobs from SAP: " + e.Result?.ToString()));
                this.activitiesToGet = 0;
                if (!this.errorActive)
                {
                    this.errorActive = true;
                    ActivitiesEventArgs eventArgs = new ActivitiesEventArgs();
                    eventArgs.Error = true;
                    eventArgs.Message = Lorvidex.Data.Properties.Resources.ErrorWhileTryingToGetJobsFromSAP + e.Result?.ToString();
                    if (this.Activities != null)
                    {
                        this.Activities(this, eventArgs);
                    }
                    this.errorActive = false;
                }
                this.getDocActive = false;
                if (this.getCountRequest)
                {
                    ActivitiesCount(profileId);
                }
            }
            else
            {
                if (this.cactivities == null)
                {
                    this.getDocActive = false;
                    this.activitiesToGet = 0;
                    if (this.getCountRequest)
                    {
                        ActivitiesCount(profileId);
                    }
                    return;
                }
                if (this.cactivities.Length != 0)
                {
                    Trace.WriteFine("Activity count: " + this.cactivities.Length);
                    List<IActivity> activities = new List<IActivity>();
                    bool hasError = false;
                    string errorMessage = "";
                    foreach (IValidationCloudActivity activity in this.cactivities)
                    {
                        try
                        {
                            DataPool pool = new DataPool();
                            BobApplicationBase app = DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy as BobApplicationBase;
                            // Activities without a CloudLinkActivity, or whose Adhoc flag is
                            // false, use the application as configured.
                            if (activity.CustomActivity != null)
                            {
                                var ca = activity.CustomActivity as CloudLinkActivity;
                                if (ca != null)
                                {
                                    if (ca.Adhoc)
                                    {
                                        (app as DalmeVia.Common.BCCApplication).CustomizeApplicationValidation(ca.CloudProfileData.Settings, ca.CloudProfileData.Fields, ca.CloudProfileData.CustomFelder, 0, 0);
                                    }
                                }
                            }

                            Trace.WriteFinest("Split document");

                            System.Data.DataTable wi = ((DrabeTix.Runtime.Link.Activity)activity).ThumbnailImage;
                            System.Data.DataTable ri = ((DrabeTix.Runtime.Link.Activity)activity).RenderedImage;
                            if (ri != null && wi != null && ri.Rows.Count > 0 && wi.Rows.Count > 0)
                            {
                                isWebImage = true;
                                ImageDownloaded = new List<ImageDownloadStatus>();
                                ThumbnailDownloaded = new List<ImageDownloadStatus>();
                                FullTextDownloaded = new List<ImageDownloadStatus>();
                                ThumbnailImages(activity, pool, wi);
                                SaveRenderedImages(activity, pool, ri);
                                Createdatapool(activity, pool, ((DrabeTix.Runtime.Link.Activity)activity).ThumbnailImage);
                            }
                            else
                            {
                                isWebImage = false;
                                this.SplitImageToSource(activity, pool, app.isImageZipped);
                            }

                            Trace.WriteFinest("Save Fulltext");
                            this.SaveFulltext((DrabeTix.Runtime.Link.Activity)activity, pool, app.isFulltextZipped);
                            Trace.WriteFinest("Create application");
                            Trace.WriteFinest("Cloudresult to datapool");
                            this.ResultToPool(pool, app, activity);

                            ((DrabeTix.Runtime.Link.Activity)activity).DataPool = pool;
                            activities.Add((IActivity)activity);
                            Trace.WriteFinest("Activity created");
                            regid = ((IActivity)activity).DocumentId;
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteError(ex);
                            errorMessage = Lorvidex.Data.Properties.Resources.DocumentNumber + ((IActivity)activity).DocumentId + ": " + Lorvidex.Data.Properties.Resources.ErrorWhileTryingToGetInvoiceImageAndRecognitionResultsFromSAP + ex.Message;
                            ResetActivitiesOnError(activity, errorMessage, 0);
                            hasError = true;
                            Trace.WriteError(errorMessage);
                            break;
                        }
                    }
                    ActivitiesEventArgs eventArgs = new ActivitiesEventArgs();
                    eventArgs.Activities = activities;
                    eventArgs.Error = hasError;
                    eventArgs.Message = errorMessage;
                    if (this.Activities != null)
                    {
                        Trace.WriteFinest("Raise event \"Activity\"");
                        this.Activities(this, eventArgs);
                    }
                }
                this.getDocActive = false;
                if (this.getCountRequest)
                {
                    ActivitiesCount(profileId);
                }
                this.activitiesToGet = 0;
                Trace.WriteFine("Leave Background worker completed");
            }
        }
        /// <summary>
        /// Drops only the validation link. LoggedIn becomes false and the next Login shows the
        /// dialog again. cloudLink and linkConfiguration are kept until a new login replaces them.
        /// </summary>
        public void Reset()
        {
            Trace.WriteFine("Reset connector");
            this.validationLink = null;
        }
        /// <summary>
        /// Calls made while any fetch is in progress are dropped silently. A count of zero or less
        /// leaves the gate open, so a later call can call RunWorkerAsync on a worker that is still
        /// busy, which makes BackgroundWorker throw InvalidOperationException.
        /// </summary>
        public void GetActivities(int count)
        {
            if (this.activitiesToGet <= 0)
            {
                Trace.WriteFine("Request activites, count: " + count);
                this.getDocActive = true;
                this.activitiesToGet = count;
                this.backgroundWorker.RunWorkerAsync();
            }
        }
        public void GetCActivities(int count)
        {
            Trace.WriteFinest("GetCActivities");
            if (this.activitiesToGet <= 0)
            {
                Trace.WriteFine("Request activites, count: " + count);
                this.getDocActive = true;
                this.activitiesToGet = count;
                Trace.WriteFinest("Start BackgroundWorker");
                this.backgroundCWorker.RunWorkerAsync();
            }
        }
        /// <summary>
        /// Keeps metaService for ResultToPool, which renames the current project and the meta
        /// service's application name for ad hoc results.
        /// </summary>
        public void GetAActivities(int count, Lorvidex.Services.IApplicationMetaService metaService)
        {
            Trace.WriteFinest("GetCActivities");
            if (this.activitiesToGet <= 0)
            {
                Trace.WriteFine("Request activites, count: " + count);
                this.getDocActive = true;
                this.activitiesToGet = count;
                Trace.WriteFinest("Start BackgroundWorker");
                this.metaService = metaService;
                this.backgroundAWorker.RunWorkerAsync();
            }
        }
        /// <summary>
        /// Gated like GetActivities. The count only closes the gate, because the worker always asks
        /// for a single training document.
        /// </summary>
        public void GetLActivities(int count)
        {
            if (this.activitiesToGet <= 0)
            {
                Trace.WriteFine("Request activites, count: " + count);
                this.getDocActive = true;
                this.activitiesToGet = count;
                this.backgroundLWorker.RunWorkerAsync();
            }
        }
        /// <summary>
        /// Creates the folder if needed. For example, docNo "4711" gives &lt;temp&gt;\ICC\Doc4711.
        /// </summary>
        private string CreateDocumentDirectory(string docNo)
        {
            string documentDirectory = this.GetDocumentDirectory(docNo);
            Trace.WriteFine("Create document directory: " + documentDirectory);
            if (!Directory.Exists(documentDirectory))
            {
                Directory.CreateDirectory(documentDirectory);
            }
            return documentDirectory;
        }
        /// <summary>
        /// Deletes only the files at the top level of the folder, then the folder itself. A
        /// subfolder or a missing folder makes Directory.Delete throw; that is traced and
        /// swallowed.
        /// </summary>
        public void DeleteDocumentDirectory(string docNo)
        {
            string documentDirectory = this.GetDocumentDirectory(docNo);
            Trace.WriteFine("Delete document directory: " + documentDirectory);
            try
            {
                if (Directory.Exists(documentDirectory))
                {
                    string[] files = Directory.GetFiles(documentDirectory);
                    foreach (string f in files)
                    {
                        File.Delete(f);
                    }
                }
                Directory.Delete(documentDirectory);
            }
            catch (Exception ex)
            {
                Trace.WriteError("Error deleting document directory: " + ex.Message);
            }
        }
        private string GetDocumentDirectory(string docNo)
        {
            return Path.Combine(this.baseDir, "Doc" + docNo);
        }
        /// <summary>
        /// Uses linkConfiguration as set by the last login, which is null before any login.
        /// </summary>
        public void GetApplications()
        {
            new SapConfigurationHelper().ImportAllFromSap(this.linkConfiguration, true);
        }
        /// <summary>
        /// While a fetch is running, no link call is made. The cached count is returned, and the
        /// request is recorded so the completion handler repeats it. This overload records the
        /// current DocTypes as lastDocTypes. It returns -1 when no cloud link exists.
        /// </summary>
        public int ActivitiesCount(string profileId)
        {
            int count = -1;
            try
            {
                if (this.getDocActive)
                {
                    this.lastDocTypes = this.DocTypes;
                    this.getCountRequest = true;
                    Trace.WriteFinest("getDocActive! No RfcCall.");
                    count = this.activitiesCount;
                    return count;
                }
                // The request flag is cleared before querying, so a replayed call does not trigger
                // yet another replay.
                this.getCountRequest = false;
                if (this.cloudLink != null)
                {
                    Trace.WriteFinest("ActivitiesCount");
                    this.getCountActive = true;
                    count = this.cloudLink.GetActivitiesCount(profileId);
                    this.activitiesCount = count;
                    Trace.WriteFinest("ActivitiesCount: " + count);
                }
                return count;
            }
            finally
            {
                this.getCountActive = false;
            }
        }
        /// <summary>
        /// Any exception, including a missing cloud link, is traced, and an empty DataSet is
        /// returned in place of the result.
        /// </summary>
        public DataSet GetIamgeOrFullText(string regId, bool getImage, bool getFulltext, int piPage, int piOffset)
        {
            DataSet imgfullTextData = new DataSet();
            try
            {
                imgfullTextData = cloudLink.GetImagesOrFullText(regId, getImage, getFulltext, piPage, piOffset);
            }
            catch (Exception ex)
            {
                Trace.WriteError("Error GetIamgeOrFullText(): " + ex.Message);
            }
            return imgfullTextData;
        }
        /// <summary>
        /// Sends the keep-alive for regId. Failures are traced and never reach the caller.
        /// </summary>
        public void KeepDocumentAlive(string regId, string time)
        {
            try
            {
                Trace.WriteFinest("Heart Beat Invoked : " + System.DateTime.Now.ToString());

                cloudLink.SetDocumentAlive(regId, "");
            }
            catch (Exception ex)
            {
                Trace.WriteError("Error KeepDocumentAlive(): " + ex.Message);
            }
        }
        /// <summary>
        /// Returns false when the cloud link throws. Login stores the result in CheckDocAliveApi.
        /// </summary>
        public bool CheckDocumentAliveFunction()
        {
            try
            {
                return cloudLink.CheckDocumentAliveApi();
            }
            catch (Exception ex)
            {
                Trace.WriteError("Error KeepDocumentAlive(): " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Same deferral rules as the profile overload, but queries the validation link for the
        /// given doc types. It records those doc types so the validation completion handler can
        /// replay the call.
        /// </summary>
        public int ActivitiesCount(string[] doctypes)
        {
            int count = -1;
            try
            {
                if (this.getDocActive)
                {
                    this.lastDocTypes = doctypes;
                    this.getCountRequest = true;
                    Trace.WriteFinest("getDocActive! No RfcCall.");
                    count = this.activitiesCount;
                    return count;
                }
                this.getCountRequest = false;
                if (this.validationLink != null)
                {
                    Trace.WriteFinest("ActivitiesCount");
                    this.getCountActive = true;
                    count = this.validationLink.GetActivitiesCount(doctypes);
                    this.activitiesCount = count;
                    Trace.WriteFinest("ActivitiesCount: " + count);
                }
                return count;
            }
            finally
            {
                this.getCountActive = false;
            }
        }
        public bool AdHocInstalled
        {
            get
            {
                return this.cloudLink != null && this.cloudLink.AdHocInstalled;
            }
        }
        /// <summary>
        /// DocWorker users search through the validation link, which fills results by reference.
        /// They get null when not logged in. Every other role searches locally through DBImExport.
        /// </summary>
        public DataTable SearchVendor(int maxHits, bool caseSensitive, DataTable filter)
        {
            DataTable results = null;
            if (DalmeVia.Common.ProjectManager.Instance.Role == DalmeVia.Common.Role.DocWorker)
            {
                if (this.validationLink != null)
                {
                    int maxHits_out;
                    bool maxHitsReached;
                    this.validationLink.SearchVendor(maxHits, caseSensitive, out maxHits_out, out maxHitsReached, ref filter, ref results);
                }
            }
            else
            {
                results = DalmeVia.Common.DBImExport.SearchVendor(maxHits, caseSensitive, ref filter);
            }
            return results;
        }
        /// <summary>
        /// Login may show the login dialog when no link exists yet. Null is returned if the user
        /// cancels or the connection fails.
        /// </summary>
        public DataTable GetLookupTable(string lookupId, int maxHits, bool caseSensitive, DataTable filter, int regid, string lookupfield, Dictionary<string, string> valfields)
        {
            DataTable results = null;
            if (this.Login() && this.validationLink != null)
            {
                int maxHits_out;
                bool maxHitsReached;
                this.validationLink.GetLookupTable(lookupId, maxHits, caseSensitive, out maxHits_out, out maxHitsReached, ref filter, ref results, regid, lookupfield, valfields);
            }
            return results;
        }
        /// <summary>
        /// Builds a map from application name to version info and copies each application's
        /// document count onto the project descriptor with the same name. Descriptors with no match
        /// get -1 when their Info exists. Any exception abandons the refresh silently, leaving
        /// counts partly updated.
        /// </summary>
        public void RefreshActivitiesCount()
        {
            if (this.validationLink != null)
            {
                try
                {
                    Dictionary<string, ApplicationInfo> cappl = new Dictionary<string, ApplicationInfo>();
                    foreach (ApplicationInfo app in validationLink.GetApplicationVersions())
                    {
                        string appName;
                        // Applications whose name starts with "JobClass" are matched by their
                        // label instead. When two entries share a key, the first one wins.
                        if (app.ApplicationName.StartsWith("JobClass")) appName = app.ApplicationLabel;
                        else appName = app.ApplicationName;

                        if (!cappl.ContainsKey(appName)) cappl.Add(appName, app);
                    }

                    foreach (ProjectDescriptor projectDescriptor in ProjectManager.Instance.ProjectDescriptors)
                    {
                        if (cappl.ContainsKey(projectDescriptor.Name))
                        {
                            projectDescriptor.Info.ApplicationDocCount = cappl[projectDescriptor.Name].ApplicationDocCount;

                        }
                        else if (projectDescriptor.Info != null)
                        {
                            projectDescriptor.Info.ApplicationDocCount = -1;
                        }
                    }
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Does nothing before a login has set a configuration with a custom part. The login
        /// methods pass the negation of the strategy's ICCApplication flag.
        /// </summary>
        public void SetApplicationType(bool IsBob)
        {

            if (this.linkConfiguration != null && this.linkConfiguration.CustomLinkConfiguration != null)
            {
                ((SAPLinkConfiguration)this.linkConfiguration.CustomLinkConfiguration).BobApplication = IsBob;
            }
        }
        public bool LoggedIn
        {
            get
            {
                if (this.validationLink == null)
                {
                    return false;
                }
                return true;
            }
        }
        public bool Login()
        {
            return this.Login(false);
        }

        /// <summary>
        /// Always shows the login dialog, pre-filled from the current link or from the stored login
        /// string. It returns true when the user confirms and the new link's destination key
        /// differs from the previous one, or there was no previous key. The stored login is saved
        /// with user data stripped.
        /// </summary>
        public bool ReLogin()
        {
            bool dchanged = false;
            SapLoginDialog dlg = new SapLoginDialog();
            dlg.Control.RegisterConfigurationControl("SAP", new SAPLinkConfigurationControl());
            SAPLinkConfiguration slc = null;
            string oldDestination;
            // Without a current link, the dialog is pre-filled from the saved settings. If
            // assigning that configuration to the dialog throws, the dialog keeps the default
            // configuration it had before.
            if (this.validationLink == null) 
            {
                string login = config.GetValue<string>("SapLogin", "");
                this.LoginNotCompleted = true;
                CheckDocAliveApi = false;
                if (login != "")
                {
                    LinkConfiguration lc = dlg.Control.LinkConfiguration;
                    this.linkConfiguration = LinkConfiguration.DeserializeFromString(login);

                    slc = ((SAPLinkConfiguration)this.linkConfiguration.CustomLinkConfiguration);
                    slc.TryCatch = false;
                    slc.SystemCheck();
                    try
                    {
                        dlg.Control.LinkConfiguration = this.linkConfiguration;
                    }
                    catch (Exception ex)
                    {
                        dlg.Control.LinkConfiguration = lc;
                    }
                    slc.TryCatch = true;
                }
            }
            else
            {
                this.linkConfiguration = this.validationLink.LinkConfiguration;
                dlg.Control.LinkConfiguration = linkConfiguration;
            }
            // The previous destination key is read before the dialog can replace
            // linkConfiguration, so the comparison after OK is made against the old value.
            oldDestination = (linkConfiguration == null || linkConfiguration.CustomLinkConfiguration == null) ? null : ((SAPLinkConfiguration)linkConfiguration.CustomLinkConfiguration).DestinationKey;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                this.linkConfiguration = dlg.Control.LinkConfiguration;
                CheckDocAliveApi = false;
                string login = this.linkConfiguration.CloneAndStripUserData().SerializeToString();
                config.SetValue("SapLogin", login);
                try
                {
                    ValidationLink vl = new ValidationLink(this.linkConfiguration);
                    if (DalmeVia.Common.ProjectManager.Instance.CurrentProject != null)
                    {
                        this.SetApplicationType(!DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.ICCApplication);
                    }
                    this.LoginNotCompleted = false;
                    Trace.WriteInfo("Check Heart-Beat Api on login :" + CheckDocAliveApi);
                    
                    // The comparison uses the key of the link built from the new configuration.
                    // Setting the flag before the assignments means a later exception can still
                    // return true.
                    if (oldDestination == null || oldDestination != ((SAPLinkConfiguration)vl.LinkConfiguration.CustomLinkConfiguration).DestinationKey)
                    {
                        dchanged = true;
                    }

                    this.validationLink = vl;
                    this.cloudLink = new CloudLink(this.linkConfiguration);
                    CheckDocAliveApi = CheckDocumentAliveFunction();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Lorvidex.Data.Properties.Resources.CannotEstablishSAPConnection + ex.Message, Lorvidex.Data.Properties.Resources.SAPLogin, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return dchanged;
        }

        /// <summary>
        /// Returns true at once when a validation link exists. Otherwise it tries the saved login
        /// and may auto-connect without a dialog. If that fails, it shows the dialog, and on OK it
        /// saves the stripped login and creates both links. Cancel or a connection error returns
        /// false, and validationLink stays null.
        /// </summary>
        public bool Login(bool autoLogin)
        {
            if (this.validationLink == null)
            {
                SapLoginDialog dlg = new SapLoginDialog();
                dlg.Control.RegisterConfigurationControl("SAP", new SAPLinkConfigurationControl());
                string login = config.GetValue<string>("SapLogin", "");
                this.LoginNotCompleted = true;
                if (login != "")
                {
                    LinkConfiguration lc = dlg.Control.LinkConfiguration;
                    this.linkConfiguration = LinkConfiguration.DeserializeFromString(login);

                    SAPLinkConfiguration slc = ((SAPLinkConfiguration)this.linkConfiguration.CustomLinkConfiguration);
                    slc.TryCatch = false;

                    slc.SystemCheck();
                    try
                    {
                        dlg.Control.LinkConfiguration = this.linkConfiguration;
                    }
                    catch (Exception ex)
                    {
                        dlg.Control.LinkConfiguration = lc;
                    }
                    slc.TryCatch = true;

                    // Auto-login skips the dialog only for a single sign-on destination. If
                    // creating the links throws, the error is shown and the dialog is offered
                    // instead.
                    if (autoLogin)
                    {
                        // Check for SSO
                        if (SAPLink30.Instance.IsSSO(slc.DestinationKey))
                        {
                            try
                            {
                                ValidationLink vl = new ValidationLink(this.linkConfiguration);
                                this.validationLink = vl;
                                this.cloudLink = new CloudLink(this.linkConfiguration);
                                if (DalmeVia.Common.ProjectManager.Instance.CurrentProject != null)
                                {
                                    this.SetApplicationType(!DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.ICCApplication);
                                }
                                this.LoginNotCompleted = false;
                                CheckDocAliveApi = CheckDocumentAliveFunction();
                                Trace.WriteInfo("Check Heart-Beat Api on login :" + CheckDocAliveApi);
                                return true;
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(Lorvidex.Data.Properties.Resources.CannotEstablishSAPConnection + ex.Message, Lorvidex.Data.Properties.Resources.SAPLogin, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                }

                // The saved login string is updated only after the user confirms, before the
                // connection is tried, so even a failing login is remembered.
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    this.linkConfiguration = dlg.Control.LinkConfiguration;
                    login = this.linkConfiguration.CloneAndStripUserData().SerializeToString();
                    config.SetValue("SapLogin", login);
                    try
                    {
                        ValidationLink vl = new ValidationLink(this.linkConfiguration);
                        this.validationLink = vl;
                        this.cloudLink = new CloudLink(this.linkConfiguration);
                        if (DalmeVia.Common.ProjectManager.Instance.CurrentProject != null)
                        {
                            this.SetApplicationType(!DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.ICCApplication);
                        }
                        this.LoginNotCompleted = false;
                        CheckDocAliveApi = CheckDocumentAliveFunction();
                        Trace.WriteInfo("Check Heart-Beat Api on login :" + CheckDocAliveApi);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(Lorvidex.Data.Properties.Resources.CannotEstablishSAPConnection + ex.Message, Lorvidex.Data.Properties.Resources.SAPLogin, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
                return false;
            }
            return true;
        }
        /// <summary>
        /// Sends the training status for documentId through the validation link, using result
        /// fields built from the project's sitemap folder. A missing project or any failure is only
        /// traced.
        /// </summary>
        public void ReturnTrainigStatus(string documentId, SAPExportStatus status)
        {
            ProjectDescriptor pd = getProjectDescriptor();
            if (pd == null)
            {
                Trace.WriteError("Cannot export to SAP: Cannot access project");
                return;
            }
            string ccmDataDirectory = Path.GetDirectoryName(pd.RecognitionSitemapFileName);
            bool bobApp = false;
            if (DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy is BobApplicationBase)
            {
                bobApp = true;
            }
            try
            {
                ResultField[] results = new InvoiceCENTER.Data.IcExportHelpers(ccmDataDirectory).createGlobalInfoArray(
                    new InvoiceCENTER.Data.IcExportHelpers.IcExportHelpersSAPObject(status, "", "", bobApp));
                this.validationLink.ReturnTrainingData(documentId, results);
            }
            catch (Exception ex)
            {
                Trace.WriteError("Cannot export to SAP: " + ex.Message);
            }
        }
        /// <summary>
        /// Prepares the first document for return: lookup fields keep only the alternatives that
        /// match their snap partner, __OCRClassificator fields are removed, and display
        /// normalization is applied. Then one DATA row is built per application in cappl, paired by
        /// index with the activity's Result rows. The removal loop runs backwards so that removing
        /// an item does not shift entries still to be checked.
        /// </summary>
        public bool Submit(IValidationCloudActivity activity, int checkerror, System.Data.DataTable checkresults, int checkBeforeSubmit)
        {
            NormFieldManager nfm = new NormFieldManager();
            OutputChannel och = DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.OutputChannels[0];
            bool izipped = ((BobApplicationBase)DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy).isResultZipped;
            var fields = ((IActivity)activity).DataPool.RootNode.Documents[0].Fields;
            // Each top-level output field is checked for a lookup table. For groups, the children
            // are checked as well.
            foreach (DataSourceField dsf in och.DataSource.GetFields())
            {
                nfm.Init(dsf.NormFieldComponents);
                PresentationProperties pp = och.GetPresentationProperties(dsf);
                if (!String.IsNullOrEmpty(pp.LookupListSettings.Table))
                {
                    StripSnapMatch(((IActivity)activity).DataPool.RootNode.Documents[0], pp, dsf.Name);
                }
                // Group fields also have their child fields checked. Lookup fields at both levels
                // are stripped, with child paths written as "group/child".
                if ((object)dsf is DataSourceGroup)
                foreach (DataSourceField cdsf in ((DataSourceGroup)(object)dsf).Fields)
                {
                    pp = och.GetPresentationProperties(cdsf);
                    if (!String.IsNullOrEmpty(pp.LookupListSettings.Table))
                    {
                        StripSnapMatch(((IActivity)activity).DataPool.RootNode.Documents[0], pp, dsf.Name + "/" + cdsf.Name);
                    }
                }
            }

            // remove ooc field not already removed by DSN
            for (int ii = fields.Count - 1; ii >= 0; ii--)
            {
                IField field = fields[ii];
                if (field.Name == "__OCRClassificator")
                {
                    fields.Remove(field);
                }
            }

            nfm.Init(och.NormFieldComponents);
            BobFieldRuleTransform t = new BobFieldRuleTransform(nfm, och.Strategy.Cultures, DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.CloudProfiledata.DisplayCulture);
            t.Transform(((IActivity)activity).DataPool.RootNode.Documents[0], NormActionPoint.Display);

            System.Data.DataTable crest = new System.Data.DataTable();

            crest.Columns.Add(new System.Data.DataColumn("OCR_PROFILE_ID", typeof(string)));
            crest.Columns.Add(new System.Data.DataColumn("DATA", typeof(Byte[])));

            // cappl is cast to object[] and each entry to BCCApplication. It must have been filled
            // by ResultToPool with one application per Result row.
            for (int i = 0; i < ((object[])activity.cappl).Length; i++)
            {
                var ap = ((DalmeVia.Common.BCCApplication)((object[])activity.cappl)[i]).GetIEEApplication();

                var cm = ap.GetType().GetMethod("GetCloudResult");
                XmlDocument doc = new XmlDocument();
                doc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><extract></extract>");
                var extract = doc.SelectSingleNode("/extract");

                // GetCloudResult is found by reflection and turns the validated pool back into the
                // application's struct XML. StripCloudResult then removes elements that the
                // original extraction did not contain.
                var outDoc = (XmlDocument)cm.Invoke(ap, new Object[] { ((IActivity)activity).DataPool });

                //remove unused elements
                outDoc = StripCloudResult(((DalmeVia.Common.BCCApplication)((object[])activity.cappl)[i]).cloudResult, outDoc);

                var delivery = outDoc.SelectSingleNode("/struct");

                XmlNode node = doc.ImportNode(delivery, true);

                // The struct is always renamed to ExtractionResult and wrapped in an extract root,
                // so each row holds <extract><struct name="ExtractionResult">…</struct></extract>.
                if (node.Attributes["name"] == null) node.Attributes.Append(doc.CreateAttribute("name"));
                node.Attributes["name"].Value = "ExtractionResult";
                extract.AppendChild(node);

                var result = activity.Result.Rows[i];

                var zrow = crest.NewRow();
                // Zipped or plain UTF-8, following the same isResultZipped flag that ResultToPool
                // used when reading.
                zrow["DATA"] = izipped ? ZipStringToBytes(doc.OuterXml) : Encoding.UTF8.GetBytes(doc.OuterXml);
                zrow["OCR_PROFILE_ID"] = result["OCR_PROFILE_ID"];
                crest.Rows.Add(zrow);
            }
            bool done = true;
            try
            {
                activity.ReturnCloudResult(activity.regid, crest, checkerror, null, checkresults);
            }
            catch (SAPReturnException ex)
            {
                // With checkBeforeSubmit equal to 1, failures return true without a prompt.
                // Otherwise the user is asked. OK makes the method return false and Cancel makes
                // it return true, because done is set to the result not being OK.
                if (checkBeforeSubmit == 1)
                {
                    done = true;
                }
                else
                {
                    done = MessageBox.Show(Lorvidex.Data.Properties.Resources.SubmitErrorReturn + ex.Message, Lorvidex.Data.Properties.Resources.SubmitErrorCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK;
                }

            }
            catch (Exception ex)
            {
                if (checkBeforeSubmit == 1)
                {
                    done = true;
                }
                else
                {
                    done = MessageBox.Show(Lorvidex.Data.Properties.Resources.SubmitError + ex.Message, Lorvidex.Data.Properties.Resources.SubmitErrorCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK;
                }
            }
            return done;
        }

        /// <summary>
        /// Exports the validated activity with status Ok through IcExportHelpers, using the folder
        /// of the project's recognition sitemap. Bob applications first get display normalization
        /// on the first document. Returns false without a prompt when no project descriptor exists.
        /// On an export error, OK in the prompt returns false and Cancel returns true.
        /// </summary>
        public bool Submit(IValidationActivity activity)
        {
            bool done = true;

            ProjectDescriptor pd = getProjectDescriptor();
            if (pd == null)
            {
                Trace.WriteError("Cannot export to SAP: Cannot access project");
                return false;
            }
            string ccmDataDirectory = Path.GetDirectoryName(pd.RecognitionSitemapFileName);
            Trace.WriteFine("Sitemap folder: " + ccmDataDirectory);
            
            bool bobApp = false;
            // Every field's norm components, and then the channel's own, are fed into one manager
            // before the transform is built. The transform gets null as its display culture.
            if (DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy is BobApplicationBase)
            {
                bobApp = true;
                NormFieldManager nfm = new NormFieldManager();
                OutputChannel och = DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.OutputChannels[0];
                foreach (DataSourceField dsf in och.DataSource.GetFields())
                {
                    nfm.Init(dsf.NormFieldComponents);
                }
                nfm.Init(och.NormFieldComponents);
                BobFieldRuleTransform t = new BobFieldRuleTransform(nfm, och.Strategy.Cultures, null);
                t.Transform(((IActivity)activity).DataPool.RootNode.Documents[0], NormActionPoint.Display);
            }
            try
            {
                Trace.WriteFine("Export / OK");
                InvoiceCENTER.Data.IcExportHelpers ieh = new InvoiceCENTER.Data.IcExportHelpers(ccmDataDirectory);
                InvoiceCENTER.Data.IcExportHelpers.IcExportHelpersSAPObject ieHelperSAPObject = new InvoiceCENTER.Data.IcExportHelpers.IcExportHelpersSAPObject(SAPExportStatus.Ok, "", "", bobApp);
                setInternalConfString(ieh);
                ieh.exportToSAPfromValidation(activity, ieHelperSAPObject);
            }
            catch (System.Exception ex)
            {
                done = MessageBox.Show(Lorvidex.Data.Properties.Resources.SubmitError + ex.Message, Lorvidex.Data.Properties.Resources.SubmitErrorCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK;
                Trace.WriteError("Cannot export to SAP: " + ex.Message);
            }
            return done;
        }
        /// <summary>
        /// Returns the cloud activity with code 2 and no result table. On failure, OK in the prompt
        /// returns false and Cancel returns true.
        /// </summary>
        public bool Cancel(IValidationCloudActivity activity)
        {
            bool done = true;
            try
            {
                activity.ReturnCloudResult(activity.regid, null, 2, null, null);
            }
            catch (SAPReturnException ex)
            {
                done = MessageBox.Show(Lorvidex.Data.Properties.Resources.CancelErrorReturn + ex.Message, Lorvidex.Data.Properties.Resources.SubmitErrorCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK;
            }
            catch (Exception ex)
            {
                done = MessageBox.Show(Lorvidex.Data.Properties.Resources.CancelError + ex.Message, Lorvidex.Data.Properties.Resources.SubmitErrorCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK;
            }
            return done;
        }
        /// <summary>
        /// Exports the validation activity with status Cancel. Unlike the cloud overload, failures
        /// return false with only a trace and no prompt.
        /// </summary>
        public bool Cancel(IValidationActivity activity)
        {
            bool done = true;
            ProjectDescriptor pd = getProjectDescriptor();
            if (pd == null)
            {
                Trace.WriteError("Cannot export to SAP: Cannot access project");
                return false;
            }
            string ccmDataDirectory = Path.GetDirectoryName(pd.RecognitionSitemapFileName);
            Trace.WriteFine("Sitemap folder: " + ccmDataDirectory);
            bool bobApp = false;
            if (DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy is BobApplicationBase)
            {
                bobApp = true;
            }
            try
            {
                Trace.WriteFine("Export / Cancel");
                InvoiceCENTER.Data.IcExportHelpers ieh = new InvoiceCENTER.Data.IcExportHelpers(ccmDataDirectory);
                InvoiceCENTER.Data.IcExportHelpers.IcExportHelpersSAPObject ieHelperSAPObject = new InvoiceCENTER.Data.IcExportHelpers.IcExportHelpersSAPObject(SAPExportStatus.Cancel, "", "", bobApp);
                setInternalConfString(ieh);
                ieh.exportToSAPfromValidation(activity, ieHelperSAPObject);
            }
            catch (Exception ex)
            {
                done = false;
                Trace.WriteError("Cannot export to SAP: " + ex.Message);
            }
            return done;
        }
        /// <summary>
        /// Returns the cloud activity with code 1 and a reject reason made of the given code and
        /// message. Prompt results follow the same OK-is-false rule as Submit.
        /// </summary>
        public bool Error(IValidationCloudActivity activity, string message, int code)
        {
            bool done = true;
            RejectReason reason = new RejectReason();
            reason.Reason = code;
            reason.Details = message;
            try
            {
                if (reason != null)
                {
                    activity.ReturnCloudResult(activity.regid, null, 1, reason, null);
                }
                else
                {
                    done = false;
                }
            }
            catch (SAPReturnException ex)
            {
                done = MessageBox.Show(Lorvidex.Data.Properties.Resources.RejectErrorReturn + ex.Message, Lorvidex.Data.Properties.Resources.SubmitErrorCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK;
            }
            catch (Exception ex)
            {
                done = MessageBox.Show(Lorvidex.Data.Properties.Resources.RejectError + ex.Message, Lorvidex.Data.Properties.Resources.SubmitErrorCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK;
            }
            return done;
        }
        /// <summary>
        /// Exports the validation activity with status Error. The internal processing code is
        /// mapped to its external code string first. Any failure is traced and returns false.
        /// </summary>
        public bool Error(IValidationActivity activity, string message, int code)
        {
            ProjectDescriptor pd = getProjectDescriptor();
            if (pd == null)
            {
                Trace.WriteError("Cannot export to SAP: Cannot access project");
                return false;
            }
            string ccmDataDirectory = Path.GetDirectoryName(pd.RecognitionSitemapFileName);
            Trace.WriteFine("Sitemap folder: " + ccmDataDirectory);
            bool bobApp = false;
            if (DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy is BobApplicationBase)
            {
                bobApp = true;
            }
            bool done = true;
            try
            {
                Trace.WriteFine("Export / Error");
                // code is cast to ProcessingErrorCode without a range check. Values that match no
                // case map to the default string.
                string errorCode = InternalCodeToSapCode((ProcessingErrorCode)code);
                InvoiceCENTER.Data.IcExportHelpers ieh = new InvoiceCENTER.Data.IcExportHelpers(ccmDataDirectory);
                InvoiceCENTER.Data.IcExportHelpers.IcExportHelpersSAPObject ieHelperSAPObject = new InvoiceCENTER.Data.IcExportHelpers.IcExportHelpersSAPObject(SAPExportStatus.Error, errorCode, message, bobApp);
                setInternalConfString(ieh);
                ieh.exportToSAPfromValidation(activity, ieHelperSAPObject);
            }
            catch (Exception ex)
            {
                Trace.WriteError("Cannot export to SAP: " + ex.Message);
                done = false;
            }
            return done;
        }
        /// <summary>
        /// Returns the cloud activity with code 3 and a reject reason made of the given code and
        /// message. Failures prompt with the same OK-is-false rule.
        /// </summary>
        public bool Reject(IValidationCloudActivity activity, string message, int code)
        {
            bool done = true;
            RejectReason reason = new RejectReason();
            reason.Reason = code;
            reason.Details = message;
            try
            {
                if (reason != null)
                {
                    activity.ReturnCloudResult(activity.regid, null, 3, reason, null);
                }
                else
                {
                    done = false;
                }
            }
            catch (SAPReturnException ex)
            {
                done = MessageBox.Show(Lorvidex.Data.Properties.Resources.RejectErrorReturn + ex.Message, Lorvidex.Data.Properties.Resources.SubmitErrorCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK;
            }
            catch (Exception ex)
            {
                done = MessageBox.Show(Lorvidex.Data.Properties.Resources.RejectError + ex.Message, Lorvidex.Data.Properties.Resources.SubmitErrorCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK;
            }
            return done;
        }
        /// <summary>
        /// Same flow as the validation Error overload, but exports with status Reject.
        /// </summary>
        public bool Reject(IValidationActivity activity, string message, int code)
        {
            ProjectDescriptor pd = getProjectDescriptor();
            if (pd == null)
            {
                Trace.WriteError("Cannot export to SAP: Cannot access project");
                return false;
            }
            string ccmDataDirectory = Path.GetDirectoryName(pd.RecognitionSitemapFileName);
            Trace.WriteFine("Sitemap folder: " + ccmDataDirectory);
            bool bobApp = false;
            if (DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy is BobApplicationBase)
            {
                bobApp = true;
            }
            bool done = true;
            try
            {
                Trace.WriteFine("Export / Reject");
                string errorCode = InternalCodeToSapCode((ProcessingErrorCode)code);
                InvoiceCENTER.Data.IcExportHelpers ieh = new InvoiceCENTER.Data.IcExportHelpers(ccmDataDirectory);
                InvoiceCENTER.Data.IcExportHelpers.IcExportHelpersSAPObject ieHelperSAPObject = new InvoiceCENTER.Data.IcExportHelpers.IcExportHelpersSAPObject(SAPExportStatus.Reject, errorCode, message, bobApp);
                setInternalConfString(ieh);
                ieh.exportToSAPfromValidation(activity, ieHelperSAPObject);
            }
            catch (Exception ex)
            {
                Trace.WriteError("Cannot export to SAP: " + ex.Message);
                done = false;
            }
            return done;
        }

        /// <summary>
        /// Returns null as soon as any link in the chain CurrentProject, Project, Descriptor is
        /// missing. Callers treat null as having no accessible project.
        /// </summary>
        private ProjectDescriptor getProjectDescriptor()
        {
            if (ProjectManager.Instance.CurrentProject == null)
            {
                return null;
            }
            if (ProjectManager.Instance.CurrentProject.Project == null)
            {
                return null;
            }
            if (ProjectManager.Instance.CurrentProject.Project.Descriptor == null)
            {
                return null;
            }
            return ProjectManager.Instance.CurrentProject.Project.Descriptor;
        }
        /// <summary>
        /// TechnicalError, MissingValidationTempalte and any unlisted value share the same default
        /// string.
        /// </summary>
        private string InternalCodeToSapCode(ProcessingErrorCode code)
        {
            switch (code)
            {
                case ProcessingErrorCode.DocTypeNotFoundOrCancelled:
                    return "005";
                case ProcessingErrorCode.ProcessingError:
                    return "003";
                case ProcessingErrorCode.TechnicalError:
                    return "006";
                case ProcessingErrorCode.MissingValidationTempalte:
                    return "006";
                case ProcessingErrorCode.RecognitionError:
                    return "007";
                case ProcessingErrorCode.ImageNotFound:
                    return "008";
                case ProcessingErrorCode.NoMasterRecord:
                    return "009";
                default:
                    return "006";
            }
        }

        /// <summary>
        /// Sets the helpers' static init flag. The export helper receives the descriptor's project
        /// files only when they contain configuration.xml; otherwise its own file list is cleared.
        /// </summary>
        private void setInternalConfString(InvoiceCENTER.Data.IcExportHelpers ieh)
        {
            ProjectDescriptor pd = DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.Descriptor;
            InvoiceCENTER.Data.IcExportHelpers.init = true;
            if (pd.ProjectFiles.ContainsKey("configuration.xml")) 
            {
                ieh.ProjectFiles = pd.ProjectFiles;
            }
            else ieh.ProjectFiles.Clear();

            
        }
        
        /// <summary>
        /// Saves the rendered page images into the document folder. Any exception is traced and
        /// swallowed, so the activity goes on without those files.
        /// </summary>
        public void SaveRenderedImages(IValidationCloudActivity activity,DataPool pool,System.Data.DataTable RenderedImages)
        {
            try
            {
                System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                sw.Start();
                string cacheDir = "";
                cacheDir = CreateDocumentDirectory(((IActivity)activity).DocumentId);
                Trace.WriteFinest("Create web images");
                
                Trace.WriteFinest("Copy images to temp path started");
                if (RenderedImages.Rows.Count > 0)
                {
                    SaveToTempFolder(RenderedImages, cacheDir, false);
                }
            }
            catch (Exception e) 
            {
               Trace.WriteError("Error in SaveRenderedImages() -" + e.Message.ToString()); 
            }
        }

        /// <summary>
        /// Saves the thumbnail rows into the document folder, with the same swallowed-error
        /// handling as SaveRenderedImages.
        /// </summary>
        private void ThumbnailImages(IValidationCloudActivity activity,DataPool pool, System.Data.DataTable RenderedImages)
        {
            try
            {
                System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                sw.Start();
                string cacheDir = "";
                cacheDir = CreateDocumentDirectory(((IActivity)activity).DocumentId);

                Trace.WriteFinest("Save Thumbnail images Started");
                SaveToTempFolder(RenderedImages, cacheDir, true);
                Trace.WriteFinest("Save Thumbnail completed");
            }
            catch (Exception e)
            {
                Trace.WriteError("Creating ThumbnailImages() error -" + e.Message.ToString()); 
            }
        }

        /// <summary>
        /// Writes each row's bytes to &lt;dest&gt;\&lt;r[0]&gt;&lt;ext&gt;, overwriting any
        /// existing file, and records the page in the matching static download list. Column 0 must
        /// convert to a page number and column 1 must hold the bytes. Full-text and rendered-image
        /// entries are added once per page; thumbnail entries are appended every time.
        /// </summary>
        public void SaveToTempFolder(System.Data.DataTable RenderedImages,string dest, bool isThumbnail)
        {
            docDirectory = dest;

            foreach (System.Data.DataRow r in RenderedImages.Rows)
            {
                string format = string.Empty; bool isXML=false;
                // The branch depends on the table's column count, so every row of a table takes
                // the same branch. A third column holds a MIME type whose part after the slash
                // becomes the extension: "image/png" with r[0] = 3 gives "3.png". Two-column
                // tables are treated as full-text XML, as in "3.xml".
                if(r.ItemArray.Count() > 2)
                {
                    format = "." + r[2].ToString().Split('/')[1];
                }
                else
                {
                    isXML = true;
                    format = ".xml";
                }
                
                byte[] imgArray = ((byte[])r[1]);
                String path = dest + "\\" + r[0]?.ToString()+format;
                // Throws IOException before writing if r[0] makes the resolved path leave dest.
                EnsurePathInFolder(dest, path);

                using (MemoryStream ms = new MemoryStream(imgArray))
                using (FileStream stream = new FileStream(path, FileMode.Create))
                {
                    ms.WriteTo(stream);
                }
                if (isXML)
                {
                    ImageDownloadStatus ImgStatus = new ImageDownloadStatus
                    {
                        PageNo = Convert.ToInt32(r[0]),
                        IsDownloaded = true,
                        path = path,
                        id =  r[0].ToString()
                    };
                    // Each page gets one full-text entry. A second row for the same page
                    // overwrites the file but adds no entry.
                    var count= FullTextDownloaded.Where(t => t.PageNo == ImgStatus.PageNo).Count();
                    if (count == 0)
                    {
                        FullTextDownloaded.Add(ImgStatus);
                    }
                } 
                else {
                    ImageDownloadStatus ImgStatus = new ImageDownloadStatus
                    {
                        PageNo = Convert.ToInt32(r[0]),
                        IsDownloaded = true,
                        path = path,
                        id = r[0]?.ToString() + "." + r[2].ToString().Split('/')[1]
                };
                // Thumbnail entries get the same id form, such as "3.png", as rendered images.
                if (isThumbnail)
                    {
                        ThumbnailDownloaded.Add(ImgStatus);
                    }
                    else {
                        var count= (ImageDownloaded.Where(t => t.PageNo == ImgStatus.PageNo)).Count();
                        if (count == 0)
                        {
                            ImageDownloaded.Add(ImgStatus);
                        }
                    }
                }
                
            }
        }

        /// <summary>
        /// Adds a page instance for each row under the fixed parent id "rawdoc_0000", with the
        /// row's page number. Each page gets an image variant pointing at the file that
        /// SaveToTempFolder wrote for that row, and its source is added to the pool's root sources.
        /// Rows need the MIME column. The first exception silently skips all remaining rows.
        /// </summary>
        public void CreateDataPoolForImages(DataPool pool, System.Data.DataTable RenderedImages,string dest,ImageSourceInstance iss)
        {
            try
            {
                foreach (System.Data.DataRow r in RenderedImages.Rows)
                {
                    //eg: r.ItemArray = [1, "image/jpeg"];
                    string format = "." + r[2].ToString().Split('/')[1];
                    String path = dest + "\\" + r[0]?.ToString() + format;
                    EnsurePathInFolder(dest, path);

                    // The path is rebuilt with the same naming as SaveToTempFolder, so the variant
                    // points at the file written there, for example <dest>\3.png.
                    PageInstance piUpCropped = new PageInstance(pool, "rawdoc_0000", Convert.ToInt32(r[0].ToString()));
                    ImageVariantInstance pipdfu = new ImageVariantInstance(pool, r[0]?.ToString() + format, path, ImageVariantInstance.DefaultVariantName_OcrImage, ImageVariantInstance.DefaultVariantName_Origin);
                    piUpCropped.Variants.Add(pipdfu);
                    iss.Pages.Add(piUpCropped);
                    pool.RootNode.Sources.Add(piUpCropped.GetSource());
                }
            }
            catch (Exception e) { }
        }
        /// <summary>
        /// Registers an image source instance for the document folder and builds its pages from the
        /// given table. The completion handlers pass the thumbnail table here. Errors are traced
        /// and swallowed.
        /// </summary>
        private void Createdatapool(IValidationCloudActivity activity,DataPool pool, System.Data.DataTable RenderedImages)
        {
            try
            {
                string cacheDir = "";
                cacheDir = CreateDocumentDirectory(((IActivity)activity).DocumentId);
                ImageSourceInstance iss = new ImageSourceInstance(pool, "rowdoc.image", cacheDir+ "\\rawdoc.image", ImageSourceInstance.DefaultVariantName_Image);
                pool.RootNode.SourceInstances.Add(iss);
                CreateDataPoolForImages(pool, RenderedImages, cacheDir,iss);
            }
            catch (Exception e) 
            {
                Trace.WriteError("Error in Createdatapool()-" + e.Message.ToString()); 
            }
        }
        /// <summary>
        /// activity.Image must be a MemoryStream. When zipped, it is gunzipped from its current
        /// position. The bytes are written to rawdoc.image in the document folder, and the splitter
        /// adds the page sources to the pool.
        /// </summary>
        private void SplitImageToSource(IValidationCloudActivity activity, DataPool pool, bool isImageZipped)
        {
            MemoryStream imgMS = ((MemoryStream)activity.Image);
            byte[] imgarray;
            if (isImageZipped)
            {
                MemoryStream decompress = new MemoryStream();
                using (GZipStream decompressionStream = new GZipStream(imgMS, CompressionMode.Decompress))
                {
                    decompressionStream.CopyTo(decompress);
                }
                imgarray = decompress.ToArray();
            }
            else
            {
                imgarray = imgMS.ToArray();
            }


            Content img = new Content { BinaryData = imgarray};
            string cacheDir = CreateDocumentDirectory(((IActivity)activity).DocumentId);

            Trace.WriteFinest("Enter Images.Split()");

            string path = Path.Combine(cacheDir, "rawdoc.image");

            FileStream fs = File.Create(path);
            fs.Write(imgarray, 0, imgarray.Length);
            fs.Close();

            img.FileName = path;

            CallSplitter(pool,img, cacheDir);
        }

        /// <summary>
        /// Reads size, resolution, offset and the 2x2 matrix from /drabetix/image. The integer
        /// values are parsed with the current culture and the float values with the invariant
        /// culture. A missing element makes the lookup return null, and the InnerText access then
        /// throws.
        /// </summary>
        private TransformationData GetTransformationData(XmlDocument doc)
        {
            System.Globalization.CultureInfo invCulture = System.Globalization.CultureInfo.InvariantCulture;
            XmlNode node = doc.SelectSingleNode("/drabetix/image");

            int sizeY = int.Parse(node.SelectSingleNode("size_y").InnerText);
            int sizeX = int.Parse(node.SelectSingleNode("size_x").InnerText);
            int dpiX = int.Parse(node.SelectSingleNode("dpi_x").InnerText);
            int dpiY = int.Parse(node.SelectSingleNode("dpi_y").InnerText);
            float offsetY = float.Parse(node.SelectSingleNode("offset_y").InnerText, invCulture);
            float offsetX = float.Parse(node.SelectSingleNode("offset_x").InnerText, invCulture);
            float matrix_r1_c1 = float.Parse(node.SelectSingleNode("matrix_r1_c1").InnerText, invCulture);
            float matrix_r1_c2 = float.Parse(node.SelectSingleNode("matrix_r1_c2").InnerText, invCulture);
            float matrix_r2_c1 = float.Parse(node.SelectSingleNode("matrix_r2_c1").InnerText, invCulture);
            float matrix_r2_c2 = float.Parse(node.SelectSingleNode("matrix_r2_c2").InnerText, invCulture);

            TransformationData td = new TransformationData(matrix_r1_c1, matrix_r1_c2, matrix_r2_c1, matrix_r2_c2, offsetX, offsetY, sizeX, sizeY);

            return td;
        }

        /// <summary>
        /// The zipped flag selects which of the activity's page-keyed full-text dictionaries is
        /// used. Each written file holds only the belravel node, wrapped in a fresh drabetix/result
        /// document with a UTF-8 declaration.
        /// </summary>
        private void SaveFulltext(DrabeTix.Runtime.Link.Activity activity, DataPool pool, bool isFulltextZipped)
        {
            Trace.WriteFinest("Enter SaveFulltext, isFulltextZipped: " + isFulltextZipped);
            Dictionary<int, XmlDocument> ft;
            if (isFulltextZipped)
            {
                ft = activity.FullTextZipped;
            }
            else
            {
                ft = activity.FullText;
            }

            Trace.WriteFinest("Number of sources: "+ pool.RootNode.Sources.Count);

            // Every root source is cast to ImageSource. Pages with no full-text entry, or whose
            // full text has no /drabetix/result/belravel node (as with PDFs), get no full-text variant.
            foreach (ImageSource source in pool.RootNode.Sources)
            {
                if (ft.ContainsKey(source.PageNumber))
                {
                    XmlDocument dkdoc = new XmlDocument();
                    dkdoc.LoadXml("<drabetix><result></result></drabetix>");
                    XmlDeclaration dkxmldecl = dkdoc.CreateXmlDeclaration("1.0", "utf-8", null);
                    XmlElement dkroot = dkdoc.DocumentElement;
                    dkdoc.InsertBefore(dkxmldecl, dkroot);
                    XmlNode dkresult = dkdoc.SelectSingleNode("/drabetix/result");
                    XmlNode dksce = null;
                    dksce = ft[source.PageNumber].SelectSingleNode("/drabetix/result/belravel");
                    //check if dksce NULL for pdf
                    if (dksce != null)
                    {
                        XmlNode imported = dkdoc.ImportNode(dksce, true);
                        dkresult.AppendChild(imported);

                        // The full text is saved beside the page image, with its last extension
                        // replaced. For example, …\Doc1\p1.tif becomes …\Doc1\p1.xml.
                        FileInfo fi = new FileInfo(source.Url);
                        string path = ReplaceLastOccurrence(source.Url, fi.Extension, ".xml");

                        dkdoc.Save(path);

                        PageInstance pi = source.PageInstance;
                        FullTextVariantInstance ftvi = new FullTextVariantInstance(pool, pi.Id, "", "xml", FullTextVariantInstance.DefaultVariantName_FullText);

                        ftvi.Url = path;
                        pi.Variants.Add(ftvi);

                        
                        //for adding fulltext files
                        AddFulltext(path, source.PageNumber.ToString());
                    }

                }
            }
        }

        /// <summary>
        /// Adds an entry whose id is the page number, only for web-image activities. Unlike
        /// SaveToTempFolder, no check is made for an entry that already exists for the page.
        /// </summary>
        public void AddFulltext(string ffile, string pageNo)
        {
            if (isWebImage)
            {
                ImageDownloadStatus ImgStatus = new ImageDownloadStatus
                {
                    PageNo = Convert.ToInt32(pageNo),
                    IsDownloaded = true,
                    path = ffile
                };
                ImgStatus.id = ImgStatus.PageNo.ToString();
                FullTextDownloaded.Add(ImgStatus);
            }
        }

        /// <summary>
        /// Both paths are resolved to full form, and the folder gets a trailing separator before a
        /// case-insensitive prefix test. For example, folder C:\t\Doc1 with path C:\t\Doc1\..\x.png
        /// resolves to C:\t\x.png and throws. The separator also keeps C:\t\Doc10\a from passing as
        /// inside C:\t\Doc1.
        /// </summary>
        private static void EnsurePathInFolder(string folder, string path)
        {
            string root = Path.GetFullPath(folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(path);
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("File '" + path + "' is outside of folder '" + folder + "'.");
            }
        }

        /// <summary>
        /// Replaces only the last match. For example, ("a.tif.tif", ".tif", ".xml") gives
        /// "a.tif.xml". When Find does not occur, Source is returned unchanged.
        /// </summary>
        public static string ReplaceLastOccurrence(string Source, string Find, string Replace)
        {
            int place = Source.LastIndexOf(Find);
            if (place == -1)
                return Source;
            string result = Source.Remove(place, Find.Length).Insert(place, Replace);
            return result;
        }

        /// <summary>
        /// Reads two hex digits per byte and decodes the bytes as UTF-8. "4142" gives "AB". With an
        /// odd length, the last digit is dropped because the byte count is rounded down.
        /// </summary>
        private string HexToString(string hexstring)
        {
            var bytes = new byte[hexstring.Length / 2];
            for (var i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hexstring.Substring(i * 2, 2), 16);
            }

            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Inverse of HexToString: each UTF-8 byte becomes two uppercase hex digits, so "AB" gives
        /// "4142".
        /// </summary>
        private string StringToHex(string rawstring)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(rawstring))
                sb.Append(b.ToString("X2"));
            return sb.ToString();
        }

        /// <summary>
        /// Removes from the validated result the string, date, struct and list elements that have
        /// no counterpart in the original extraction, except entries inside list items. Removal is
        /// limited by the parent's name and the shape of the extraction lists. The validated
        /// document is changed in place and returned.
        /// </summary>
        private XmlDocument StripCloudResult(XmlDocument cresextraction, XmlDocument cresvalidaton)
        {
            var CloudTags = new List<string> { "string", "date", "struct", "list" };

            Dictionary<string, bool> lists_with_children = new Dictionary<string, bool>();
            // Maps each top-level list name to true when that list has no child nodes in the
            // extraction. When a name repeats, the last list wins. Every such list must carry a
            // name attribute.
            foreach (XmlNode list in cresextraction.SelectNodes("/struct/list"))
            {
                bool no_children = list.ChildNodes.Count == 0;
                string list_name = list.Attributes["name"].Value;

                if (lists_with_children.ContainsKey(list_name))
                    lists_with_children[list_name] = no_children;
                else
                    lists_with_children.Add(list_name, no_children);
            }

            List<string> missingpath = new List<string>();
            // Each element's path is built from the element names up to the document, and its own
            // name attribute is used as the predicate. For example, <struct><string
            // name="Total"/></struct> is looked up as /struct/string[@name='Total'].
            cresvalidaton.IterateThroughAllNodes(nd =>
            {
                var nodeName = nd.Name;
                if (!CloudTags.Contains(nodeName) || nd.Attributes["name"] == null) return;
                var fieldName = nd.Attributes["name"].Value;
                while (nd.ParentNode != null && nd.ParentNode.NodeType != XmlNodeType.Document)
                {
                    nd = nd.ParentNode;
                    nodeName = nd.Name + "/" + nodeName;
                }

                var valNode = cresextraction.SelectSingleNode("/" + nodeName + "[@name='" + fieldName + "']");

                // Paths of entries inside list items (struct/list/struct and struct/list/string)
                // are never queued, so list rows are kept even when the extraction has no such
                // row.
                if (valNode == null && nodeName != "struct/list/struct" && nodeName != "struct/list/string")
                {
                    missingpath.Add("/" + nodeName + "[@name='" + fieldName + "']");
                }

            });

            // The missing paths are ordered with XPathComparer before removal. A path whose
            // element has already gone with a removed ancestor is then simply not found.
            missingpath.Sort(new XPathComparer());

            foreach (string mp in missingpath)
            {
                XmlNode valNode = cresvalidaton.SelectSingleNode(mp);

                if (valNode != null)
                {
                    // An element is removed outright when its parent has no name attribute, or
                    // when its path contains "IndiaQR". Under a named parent, it is removed only
                    // when that name is a known extraction list that had children. Otherwise it is
                    // kept.
                    if (valNode.ParentNode.Attributes["name"] == null || mp.Contains("IndiaQR"))
                    {
                        valNode.ParentNode.RemoveChild(valNode);
                    }
                    else 
                    {
                        string ln = valNode.ParentNode.Attributes["name"].Value;
                        if (lists_with_children.ContainsKey(ln))
                        {
                            if (!lists_with_children[ln])
                                valNode.ParentNode.RemoveChild(valNode);
                        }
                    }
                }
            }
        

            return cresvalidaton;
        }

        /// <summary>
        /// Applies to fields that have a lookup table. The partner field is named by the table name
        /// minus its "ExtractionResult-" prefix, so "ExtractionResult-Vendor" gives Vendor. The
        /// partner's alternatives are reduced to those whose matcherItem annotation equals the
        /// lookup field's own. shfld is either "field" or "group/child".
        /// </summary>
        private void StripSnapMatch(Document doc, PresentationProperties pp, string shfld)
        {
          DataTable lookuptable = new DataTable();
          lookuptable.Columns.Add("EXTFIELD");
          lookuptable.Columns.Add("EXTVALUE");

          // The lookup is fetched with an empty two-column filter and 0 as maxHits. Only its
          // column metadata is read below.
          DataTable snap = GetLookupTable(pp.LookupListSettings.LookupID, 0, false, lookuptable, 0, "", new Dictionary<string, string>());
          string matched = pp.LookupListSettings.Table.Replace("ExtractionResult-", "");

          string[] path = shfld.Split('/');
          IField matchingField = doc.Fields[path[0]];
          if (path.Length == 2)
            matchingField = matchingField.Fields[path[1]];

          var idxx = (matchingField.Annotations["AltIndex"] != null ? int.Parse(((DataNode)matchingField.Annotations["AltIndex"]).Value) : 0);

          string matchingKey = null;
          string matchingValue = null;

          // The matching key comes from the first column that has both a SnapMatch property and an
          // IndexCol property set to true. Without one, nothing is changed.
          foreach (DataColumn snapcol in snap.Columns)
          {
            if (snapcol.ExtendedProperties.ContainsKey("SnapMatch") && snapcol.ExtendedProperties.ContainsKey("IndexCol") && (bool)snapcol.ExtendedProperties["IndexCol"] == true)
            {
              matchingKey = (string)snapcol.ExtendedProperties["SnapMatch"];
              break;
            }
          }

          Annotation matcher = matchingField.Annotations["matcherItem"];

          matchingValue = null;
          if (matcher != null)
            matchingValue = matcher.Value;

          IField matchedField = doc.Fields[matched];

          if (matchingKey != null && matchingField != null && matchedField != null)
          {
            Annotation annotation = matchedField.Annotations["matcherItem"];

            string altValue = null;
            if (annotation != null)
              altValue = annotation.Value;

            bool changed = false;
            // When both matcher values exist and are equal, the current value already agrees and
            // all alternatives are dropped. When either value is missing, they are dropped as
            // well. Only a mismatch leads to filtering.
            if (altValue != null && matchingValue != null)
            {
              if (altValue == matchingValue)
                matchedField.Alternatives.Clear();
              else
                changed = true;
            }
            else
            {
              matchedField.Alternatives.Clear();
            }

            var i = 0;
            // Alternatives whose matcherItem differs from the lookup field's are removed, and
            // matching ones are skipped by advancing i. The loop ends when i reaches the remaining
            // count.
            while (matchedField.Alternatives.Count > 0)
            {
              var alt = (IField)matchedField.Alternatives[i];
              annotation = alt.Annotations["matcherItem"];
              altValue = null;
              if (annotation != null)
                altValue = annotation.Value;

              if (altValue == matchingValue)
                i++;
              else
                matchedField.Alternatives.Remove(alt);
              if (i >= matchedField.Alternatives.Count)
                break;
            }

            // On a mismatch, the first remaining matching alternative replaces the partner's
            // subfields with clones of its own, and the alternatives are then cleared.
            if (changed && matchedField.Alternatives.Count > 0)
            {
              matchedField.Fields.Clear();
              foreach (IField f in ((Field)matchedField.Alternatives[0]).Fields)
              {
                matchedField.Fields.Add((IField)((Field)((IDataNode)f).Clone()));
              }
              matchedField.Alternatives.Clear();
            }
          }
        }


        /// <summary>
        /// Configures a splitter with the single language "UnitedStates", upright image creation
        /// and IPP_BIN imaging. It adds one ImageSource for the image file and transforms the pool,
        /// writing page files into cacheDir. A null pool is replaced by a new one, which is what
        /// gets returned.
        /// </summary>
        private DataPool CallSplitter(DataPool pool, Content image, string cacheDir)
        {
            Trace.WriteFine("entering CallSplitter");

            using (DrabeTix.Splitter.Splitter splitter = new DrabeTix.Splitter.Splitter())
            {
                var cn = new string[] { "UnitedStates" };
                List<RsoApi.Language> countries = new List<RsoApi.Language>();
                foreach (var x in cn)
                {
                    countries.Add(RsoApi.LanguageKnowledge.Instance.GetLanguageByName(x));
                }

                DrabeTix.Splitter.SplitterSettings settings = new DrabeTix.Splitter.SplitterSettings();
                settings.Countries = countries;
                settings.CreateUprightImage = true;
                settings.IppMode = DrabeTix.Splitter.ImagingMode.IPP_BIN;

                splitter.Configure(settings);

                if (pool == null)
                {
                    pool = new DataPool();
                }

                Source source = new ImageSource(pool, image.FileName);
                pool.RootNode.Sources.Add(source);
                splitter.Transform(pool, cacheDir);
            }
            
            Trace.WriteFine("leaving CallSplitter");
            return pool;
        }

        /// <summary>
        /// Gunzips the bytes in memory and decodes the result as UTF-8. It is used for result DATA
        /// when the result-zipped flag is set.
        /// </summary>
        private string UnzipBytesToString(byte[] zipped)
        {
            MemoryStream unzippedms = new MemoryStream();
            using (MemoryStream compressedBytes = new MemoryStream())
            {
                compressedBytes.Write(zipped, 0, zipped.Length);
                compressedBytes.Position = 0;
                using (GZipStream decompressionStream = new GZipStream(compressedBytes, CompressionMode.Decompress))
                {
                    decompressionStream.CopyTo(unzippedms);
                }

                return Encoding.UTF8.GetString(unzippedms.ToArray());
            }
        }

        /// <summary>
        /// Inverse of UnzipBytesToString: the string is encoded as UTF-8 and gzipped into a byte
        /// array.
        /// </summary>
        private byte[] ZipStringToBytes(string unzipped)
        {
            byte[] b = Encoding.UTF8.GetBytes(unzipped);
            using (MemoryStream compressedBytes = new MemoryStream())
            {
                using (GZipStream compressionStream = new GZipStream(compressedBytes, CompressionMode.Compress))
                {
                    compressionStream.Write(b, 0, b.Length);
                    // Closing the gzip stream writes its final block and footer into the memory
                    // stream. ToArray still works on a closed MemoryStream, so the returned bytes
                    // form a complete gzip stream.
                    compressionStream.Close();
                    return compressedBytes.ToArray();
                }
            }
        }
    }
}
