/*
 * Acts as the root view model over the documents held in a data pool: it wraps each model Document
 * in a BusinessDocument, keeps Documents in step with DataPool.RootNode.Documents on insert and
 * remove, and exposes commands to add, clear, navigate and check documents. The constructor
 * registers a schema service in its own child container and queues the pool's documents. It then
 * either builds them at once or leaves them for PrepareRoot, which OnActivated schedules;
 * PrepareRoot adds each document through dispatcher callbacks and then sets the state to Ready.
 * For SapCloudDataContext and SapAdHocDataContext models, FillCheckResult turns the model's check
 * table into a tree of CheckResult nodes, and CheckResultCommand marks matching fields of the
 * first document.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Threading;

using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Unity;

using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;

using Lorvidex.Data.Events;
using Lorvidex.Services;

namespace Lorvidex.Data
{
    public class BusinessRoot : ViewModel
    {
        private BusinessDataContext dataContext;
        private ProjectManagerModel pmm;
        public BusinessDocument LastDocument { get; internal set; }

        private ScriptingService scriptingService;
        /// <summary>
        /// Static, so every BusinessRoot shares it; each constructor resets it to null.
        /// CheckResultCommand stores the latest results here so that the next run can first call
        /// SetCheckResultSuccess on those keys.
        /// </summary>
        public static Dictionary<string, CheckResult> Checkprevious;
        public DataPool DataPool { get; private set; }



        public bool UserCode { get; set; }
        public bool UserCode1 { get; set; }
        public bool UserCode2 { get; set; }
        public bool UserCode3 { get; set; }
        public bool UserCode4 { get; set; }
        public bool UserCode5 { get; set; }
        public bool UserCode6 { get; set; }
        public bool UserCode7 { get; set; }

        /// <summary>
        /// Rebuilds CheckResult from the model's CheckResult table. If the model is neither
        /// SapCloudDataContext nor SapAdHocDataContext, or the table is null, the dictionary is
        /// left as it was. Each row carries a dash-separated field path, a nested table of messages
        /// and a row index.
        /// </summary>
        public void FillCheckResult()
        {
            DataTable dt = null;
            if (dataContext.Model is SapCloudDataContext)
            {
                dt = (dataContext.Model as SapCloudDataContext).CheckResult;
            }
            else if (dataContext.Model is SapAdHocDataContext)
            {
                dt = (dataContext.Model as SapAdHocDataContext).CheckResult;
            }
            if (dt != null)
            {
                CheckResult.Clear();
                int pathColumnIndex = dt.Columns.IndexOf("VAL_CHECK_PATH");
                int msgColumnIndex = dt.Columns.IndexOf("VAL_CHECK_MSG");
                int indexColumnIndex = dt.Columns.IndexOf("VAL_CHECK_PATH_INDEX");

                foreach (DataRow dr in dt.Rows)
                {
                    // The message column holds a nested DataTable whose MESSAGE values are joined
                    // with newlines. For example, rows "A" and "B" give "A\nB", and a table with
                    // no rows gives an empty message.
                    DataTable tmpResult = (DataTable)dr.ItemArray[msgColumnIndex];
                    string msg = "";
                    int messageColumnIndex = tmpResult.Columns.IndexOf("MESSAGE");
                    foreach (DataRow tmpDr in tmpResult.Rows)
                    {
                        if (msg.Length == 0)
                        {
                            msg = tmpDr.ItemArray[messageColumnIndex].ToString();
                        }
                        else
                        {
                            msg = msg + "\n" + tmpDr.ItemArray[messageColumnIndex].ToString();
                        }
                    }

                    CheckResult checkResult = null;
                    CheckResult parentResult = null;
                    CheckResult newResult = null;
                    // Example path "ExtractionResult-Header-Date": the ExtractionResult segment is
                    // skipped, Header becomes or reuses a top-level entry, and Date is placed
                    // under it with this row's index and receives the message.
                    string[] path = dr.ItemArray[pathColumnIndex].ToString().Split('-');
                    for (int i = 0; i < path.Length; i++)
                    {
                        string fname = path[i];
                        if (fname == "ExtractionResult")
                        {
                            continue;
                        }
                        // The first kept segment is looked up in the dictionary. newResult is set
                        // only when that entry is new, so it is added once the whole path has been
                        // walked.
                        if (checkResult == null)
                        {
                            if (CheckResult.ContainsKey(fname))
                            {
                                checkResult = CheckResult[fname];
                            }
                            else
                            {
                                checkResult = new CheckResult()
                                {
                                    Parent = parentResult,
                                    Field = fname,
                                    Index = (int)dr.ItemArray[indexColumnIndex],
                                };
                                newResult = checkResult;
                            }
                        }
                        else
                        {
                            // An existing subfield is reused only when the current node's Index
                            // equals the row's index. Otherwise another node with the same name is
                            // appended under the same parent, so repeated fields with different
                            // indexes stay apart.
                            if (checkResult.ContainsSubField(fname))
                            {
                                if (checkResult.Index == (int)dr.ItemArray[indexColumnIndex])
                                {
                                    checkResult = checkResult.GetSubField(fname, 0);
                                }
                                else
                                {
                                    checkResult = new CheckResult()
                                    {
                                        Parent = parentResult,
                                        Field = fname,
                                        Index = (int)dr.ItemArray[indexColumnIndex],
                                    };
                                    checkResult.Parent.Subfields.Add(checkResult);

                                }
                            }
                            else
                            {
                                checkResult = new CheckResult()
                                {
                                    Parent = parentResult,
                                    Field = fname,
                                    Index = (int)dr.ItemArray[indexColumnIndex],
                                };
                                checkResult.Parent.Subfields.Add(checkResult);
                            }
                        }
                        // Tracks the node just handled, so the next segment attaches beneath it.
                        parentResult = checkResult;

                        // Only the final segment gets the message. A path made only of
                        // ExtractionResult segments creates nothing.
                        if (i == path.Length - 1)
                        {
                            checkResult.Message = msg;
                        }
                    }
                    // Only newly created top-level entries are added; an existing key is never
                    // re-added, so Add cannot hit a duplicate key.
                    if (newResult != null)
                    {
                        CheckResult.Add(newResult.Field, newResult);
                    }
                }
            }
        }

        public DelegateCommand<DocumentTypeDescriptor> AddDocumentCommand { get; private set; }
        public DelegateCommand<object> DeleteAllDocumentsCommand { get; private set; }
        public DelegateCommand<object> SelectNextDocumentCommand { get; private set; }
        public DelegateCommand<object> SelectPreviousDocumentCommand { get; private set; }
        public DelegateCommand<object> CheckDocumentResultCommand { get; private set; }

        /// <summary>
        /// Enabled only for the two model types that carry a check table; OnStateChanged re-queries
        /// it.
        /// </summary>
        private bool CanCheckResult()
        {
            bool result = false;
            if (dataContext.Model is SapCloudDataContext || dataContext.Model is SapAdHocDataContext)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// The order matters: fields reported by the previous run are first marked as successes,
        /// the model is then asked to save, the table is re-read, and only then are the fields of
        /// the new results marked as errors.
        /// </summary>
        private void CheckResultCommand()
        {
            if (Checkprevious != null && Checkprevious.Keys.Count != 0)
            {
                foreach (string key in Checkprevious.Keys)
                {
                    // Only the first document is checked and marked; nothing is marked when
                    // Documents is empty.
                    XmlBusinessField xmlBusinessField = Documents.Count == 0 ? null : Documents[0].GetBusinessField(key);
                    if (xmlBusinessField != null)
                    {
                        xmlBusinessField.SetCheckResultSuccess(Checkprevious[key]);
                    }
                }
            }
            // The empty table and the numeric arguments go to Save unchanged. The results read
            // afterwards come from the model's CheckResult table through FillCheckResult, not from
            // dt.
            DataTable dt = new DataTable();
            if (dataContext.Model is SapCloudDataContext)
            {
                (dataContext.Model as SapCloudDataContext).Save(4, dt, 0);
            }
            else if (dataContext.Model is SapAdHocDataContext)
            {
                (dataContext.Model as SapAdHocDataContext).Save(4, dt, 0);
            }
            FillCheckResult();
            // Stored so that the next call can mark these keys as successes before checking again.
            Checkprevious = CheckResult;
            foreach (string key in CheckResult.Keys)
            {
                XmlBusinessField xmlBusinessField = Documents.Count == 0 ? null : Documents[0].GetBusinessField(key);
                if (xmlBusinessField != null)
                {
                    xmlBusinessField.SetCheckResultError(CheckResult[key]);
                }
            }
        }

        /// <summary>
        /// Mirrors DataPool.RootNode.Documents: Insert and Remove change both lists at the same
        /// position.
        /// </summary>
        public ObservableCollection<BusinessDocument> Documents { get; } = new ObservableCollection<BusinessDocument>();
        /// <summary>
        /// Filled with the pool's documents by the constructor and drained by whichever of
        /// BuildDocuments or PrepareRoot runs first.
        /// </summary>
        readonly Queue<Document> asyncQueue = new Queue<Document>();

        /// <summary>
        /// The base class receives a child container, so instances registered here, such as
        /// ISchemaService, stay local to this root. ScriptingService is resolved from the parent
        /// container passed in.
        /// </summary>
        public BusinessRoot(IUnityContainer services, BusinessDataContext dataContext) : base(services.CreateChildContainer())
        {
            UserCode = false;
            UserCode1 = false;
            UserCode2 = false;
            UserCode3 = false;
            UserCode4 = false;
            UserCode5 = false;
            UserCode6 = false;
            UserCode7 = false;
            pmm = Services.Resolve<ProjectManagerModel>();
            scriptingService = services.Resolve<ScriptingService>();
            // Cleared again in OnTerminating.
            scriptingService.Root = this;

            this.dataContext = dataContext;
            DataPool = dataContext.Model.DataPool;
            Checkprevious = null;
            CheckResult = new Dictionary<string, CheckResult>();
            // Loads whatever check results the model already holds before any command runs.
            FillCheckResult();
            Table table = new Table(DataPool, "xx");
            TableRow row = new TableRow(DataPool);
            table.Rows.Add(row);

            Logger.Log("BusinessRoot creating", Category.Debug, Priority.None);

            {
                Logger.Log("BusinessRoot register ISchemaService", Category.Debug, Priority.None);

                DataSchema schema = dataContext.Model.DataSchema;

                // Must be registered before the commands and the document build, because CanAdd,
                // BuildDocuments and PrepareRoot resolve ISchemaService.
                SchemaService schemaService = new SchemaService(Services, schema);
                Services.RegisterInstance<ISchemaService>(schemaService);
            }

            AddDocumentCommand = new DelegateCommand<DocumentTypeDescriptor>((descriptor) => Add(descriptor), CanAdd);
            DeleteAllDocumentsCommand = new DelegateCommand<object>((d) => DeleteAllDocuments(), (d) => CanDeleteAllDocuments());
            SelectNextDocumentCommand = new DelegateCommand<object>((d) => SelectNextDocument(), (d) => CanSelectNextDocument());
            SelectPreviousDocumentCommand = new DelegateCommand<object>((d) => SelectPreviousDocument(), (d) => CanSelectPreviousDocument());
            CheckDocumentResultCommand = new DelegateCommand<object>((d) => CheckResultCommand(), (d) => CanCheckResult());

            foreach (Document item in DataPool.RootNode.Documents)
            {
                asyncQueue.Enqueue(item);
            }

            ISelectionScopeConnector selectionScopeConnector = SelectionScopeConnector;

            // Subscribed before any build, so documents added from here on refresh the navigation
            // commands; the other updates wait until IsReady.
            Documents.CollectionChanged += DocumentsCollectionChanged;

            // In the UrlLauncher role the documents are built synchronously here, and PrepareRoot
            // later finds an empty queue and only moves the state to Ready. Otherwise the
            // construction strategy handles the root.
            if (DalmeVia.Common.ProjectManager.Instance.Role == DalmeVia.Common.Role.UrlLauncher)
            {
                BuildDocuments();
            }
            else
            {
                ConstructionStrategy.DoConstruction(this);
            }

            Services.Resolve<LayoutService>();

            Logger.Log(string.Format("BusinessRoot created: '{0}'", GetType()), Category.Debug, Priority.None);
        }

        public IBusinessApplication Application
        {
            get
            {
                return Services.Resolve<IBusinessApplication>();
            }
        }
        public BusinessDataContext DataContext
        {
            get
            {
                return dataContext;
            }
        }

        public int ModelDocumentCount
        {
            get
            {
                return DataPool.RootNode.Documents.Count;
            }
        }

        /// <summary>
        /// Created once in the constructor; FillCheckResult clears and refills this same instance.
        /// </summary>
        public Dictionary<string, CheckResult> CheckResult { get; }

        /// <summary>
        /// Null when the selected item is not a BusinessDocument.
        /// </summary>
        public BusinessDocument SelectedDocument
        {
            get
            {
                return SelectionScopeConnector.DocumentScope.SelectedItem as BusinessDocument;
            }
        }

        /// <summary>
        /// False when nothing is selected, the list is empty, or the selected document is the last
        /// one. For example, with three documents and the second selected, index 1 is below 2, so
        /// moving next is allowed.
        /// </summary>
        public bool CanSelectNextDocument()
        {
            BusinessDocument document = SelectedDocument;

            if (document == null)
            {
                return false;
            }
            if (Documents.Count == 0)
            {
                return false;
            }
            if (Documents.IndexOf(document) >= Documents.Count - 1)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The checks are repeated because SelectedDocument is read again from the selection scope.
        /// </summary>
        public void SelectNextDocument()
        {
            if (!CanSelectNextDocument())
            {
                return;
            }

            BusinessDocument document = SelectedDocument;

            if (document == null)
            {
                return;
            }
            if (Documents.Count == 0)
            {
                return;
            }

            int index = Documents.IndexOf(document);

            if (index >= Documents.Count - 1)
            {
                return;
            }

            // Selection moves by setting IsSelected on the neighbouring document.
            Documents[++index].IsSelected = true;
        }
        public bool CanSelectPreviousDocument()
        {
            BusinessDocument document = SelectedDocument;

            if (document == null)
            {
                return false;
            }
            if (Documents.Count == 0)
            {
                return false;
            }
            // A selected document that is not in Documents gives index -1, which also blocks
            // moving back.
            if (Documents.IndexOf(document) <= 0)
            {
                return false;
            }
            return true;
        }
        public void SelectPreviousDocument()
        {
            if (!CanSelectPreviousDocument())
            {
                return;
            }

            BusinessDocument document = SelectedDocument;

            if (document == null)
            {
                return;
            }
            if (Documents.Count == 0)
            {
                return;
            }

            int index = Documents.IndexOf(document);

            if (index <= 0)
            {
                return;
            }

            Documents[--index].IsSelected = true;
        }

        /// <summary>
        /// Resolves the named ApplicationScope registration on every access. Any resolve failure is
        /// logged as a warning and yields null instead of an exception.
        /// </summary>
        public ISelectionScopeConnector SelectionScopeConnector
        {
            get
            {
                try
                {
                    return Services.Resolve<ISelectionScopeConnector>("ApplicationScope");
                }
                catch
                {
                    Logger.Log(string.Format("BusinessRoot is missing service: '{0}' with name '{1}'", typeof(ISelectionScopeConnector), "ApplicationScope"), Category.Warn, Priority.High);
                    return null;
                }
            }
        }
        public ISchemaService SchemaService
        {
            get
            {
                return Services.Resolve<ISchemaService>();
            }
        }
        /// <summary>
        /// Sums FieldErrorCount over all documents; an empty list gives 0.
        /// </summary>
        public int GetFieldErrorCount()
        {
            int count = 0;

            foreach (BusinessDocument document in Documents)
            {
                count += document.FieldErrorCount;
            }

            return count;
        }
        /// <summary>
        /// Reads only the first document, so Documents must not be empty; indexing an empty
        /// collection throws.
        /// </summary>
        public Dictionary<string, string> GetDetailedFieldErrors()
        {
            return Documents[0].DetailedFieldErrors;
        }
        /// <summary>
        /// Returns 0 until the root is Ready, even if documents are already present.
        /// </summary>
        public int GetUnknownDocumentsCount()
        {
            if (!IsReady)
            {
                return 0;
            }

            int count = 0;

            foreach (BusinessDocument document in Documents)
            {
                if (document.IsUnknownDocument)
                {
                    ++count;
                }
            }
            return count;
        }

        /// <summary>
        /// Builds a detached model document named after the schema item and has the schema complete
        /// it from the base type with DataState.Unknown. The model is not added to the pool, and
        /// the containsErrors result is discarded; Add inserts a clone of the result.
        /// </summary>
        public BusinessDocument CreateDocument(DocumentTypeDescriptor type)
        {
            if (type == null || type.SchemaItem == null)
            {
                throw new ArgumentNullException("type");
            }

            Document document = new Document(DataPool, type.SchemaItem.Name);
            type.SchemaItem.Schema.CompleteData(document, type.SchemaItem.GetBaseType().Name, DataState.Unknown);
            bool containsErrors = false;
            return new BusinessDocument(Services, this, document, type, ref containsErrors, pmm.SapConnectorValidation);
        }

        public bool CanDeleteAllDocuments()
        {
            return IsReady && Documents.Count > 0;
        }
        /// <summary>
        /// Only the Documents collection is cleared and the selection removed.
        /// DataPool.RootNode.Documents is not changed here.
        /// </summary>
        public void DeleteAllDocuments()
        {
            if (!CanDeleteAllDocuments())
            {
                return;
            }
            Documents.Clear();
            SelectionScopeConnector.DeselectAll();
        }

        /// <summary>
        /// Refuses moves that would leave a listed document where it already is. For a document at
        /// index 2, positions 2 and 3 are refused. Any position must lie between 0 and Count
        /// inclusive, and the document must have a model.
        /// </summary>
        public bool CanInsert(BusinessDocument document, int position)
        {
            if (document == null)
            {
                return false;
            }
            if (Documents.IndexOf(document) != -1)
            {
                if (Documents.IndexOf(document) == position || Documents.IndexOf(document) == position - 1)
                {
                    return false;
                }
            }

            return document.Model != null && position >= 0 && !(position > Documents.Count);
        }
        /// <summary>
        /// A clone is inserted, not the given document, so callers must use the returned value. The
        /// user-action event still carries the original document.
        /// </summary>
        public BusinessDocument Insert(BusinessDocument document, int position)
        {
            if (document == null || document.Model == null)
            {
                throw new ArgumentNullException("document");
            }

            if (position < 0 || position > Documents.Count)
            {
                throw new IndexOutOfRangeException();
            }

            BusinessDocument clone = document.Clone();

            // Position equal to Count appends to both lists; any lower position inserts at the
            // same index in the model and in the view list.
            if (position == Documents.Count)
            {
                DataPool.RootNode.Documents.Add(clone.Model);
                Documents.Add(clone);
            }
            else
            {
                DataPool.RootNode.Documents.Insert(position, clone.Model);
                Documents.Insert(position, clone);
            }

            Services.Resolve<IEventAggregator>().GetEvent<UserActionEvent>().Publish(new InsertDocumentUserAction(System.DateTime.Now, document));

            // Positions after the insertion point shift, so the count and every document's Index
            // are re-announced.
            SendPropertyChanged("ModelDocumentCount");

            foreach (BusinessDocument doc in Documents)
            {
                doc.SendPropertyChanged("Index");
            }

            return clone;
        }

        /// <summary>
        /// Blocked while the state is Constructed. A null descriptor is accepted only when the
        /// schema has at least one document type, because Add then falls back to the first one.
        /// </summary>
        public bool CanAdd(DocumentTypeDescriptor descriptor)
        {
            if (State == ViewModelState.Constructed)
            {
                return false;
            }
            return descriptor != null || SchemaService.HasDocumentTypes;
        }
        public BusinessDocument Add(DocumentTypeDescriptor descriptor)
        {
            if (!CanAdd(descriptor))
            {
                return null;
            }

            if (descriptor == null)
            {
                descriptor = SchemaService.DocumentTypes[0];
            }

            return Add(CreateDocument(descriptor));
        }

        public bool CanAdd(BusinessDocument document)
        {
            return CanInsert(document, Documents.Count);
        }
        public BusinessDocument Add(BusinessDocument document)
        {
            return Insert(document, Documents.Count);
        }
        public bool CanRemove(BusinessDocument document)
        {
            return document != null && document.Model != null && Documents.Contains(document);
        }
        /// <summary>
        /// CanRemove is not consulted here, and a null document fails when its Model is read. The
        /// model and its view are removed from their lists, and the remaining Index values are
        /// re-announced.
        /// </summary>
        public void Remove(BusinessDocument document)
        {
            DataPool.RootNode.Documents.Remove(document.Model);
            Documents.Remove(document);

            Services.Resolve<IEventAggregator>().GetEvent<UserActionEvent>().Publish(new RemoveDocumentUserAction(System.DateTime.Now, document));

            SendPropertyChanged("ModelDocumentCount");

            foreach (BusinessDocument doc in Documents)
            {
                doc.SendPropertyChanged("Index");
            }
        }

        /// <summary>
        /// Drains the queue synchronously. Documents of unknown type are logged and skipped.
        /// Nothing is selected and the state is not changed.
        /// </summary>
        protected void BuildDocuments()
        {
            ISchemaService schemaService = Services.Resolve<ISchemaService>();

            while (asyncQueue.Count > 0)
            {
                Document document = null;
                document = asyncQueue.Dequeue();

                DocumentTypeDescriptor descriptor = schemaService.GetDocumentType(document.Name);

                if (descriptor == null)
                {
                    Logger.Log(string.Format("BusinessRoot '{0}' can't find document type '{1}': document ignored", GetType(), document.Name), Category.Warn, Priority.High);
                }
                else
                {
                    Document doc = document;
                    bool containsErrors = false;
                    BusinessDocument tmpDocument = new BusinessDocument(Services, this, doc, descriptor, ref containsErrors, pmm.SapConnectorValidation);

                    Documents.Add(tmpDocument);
                }
            }
        }

        /// <summary>
        /// Runs as a queued work item. Each document is created in its own dispatcher callback at
        /// SystemIdle priority, and a callback does nothing but log if the state has meanwhile left
        /// Working, for instance when the root is closed.
        /// </summary>
        protected void PrepareRoot(object state)
        {
            State = ViewModelState.Working;

            ISchemaService schemaService = Services.Resolve<ISchemaService>();

            while (asyncQueue.Count > 0)
            {
                Document document = null;
                document = asyncQueue.Dequeue();

                DocumentTypeDescriptor descriptor = schemaService.GetDocumentType(document.Name);

                if (descriptor == null)
                {
                    Logger.Log(string.Format("BusinessRoot '{0}' can't find document type '{1}': document ignored", GetType(), document.Name), Category.Warn, Priority.High);
                }
                else
                {
                    ConstructionStrategy.BeginInvoke(Dispatcher, System.Windows.Threading.DispatcherPriority.SystemIdle, (ThreadStart)delegate
                    {
                        if (IsWorking)
                        {
                            Document doc = document;
                            bool containsErrors = false;
                            BusinessDocument tmpDocument = new BusinessDocument(Services, this, doc, descriptor, ref containsErrors, pmm.SapConnectorValidation);

                            Documents.Add(tmpDocument);

                            // The first document added while nothing is selected becomes the
                            // selected one.
                            if (!SelectionScopeConnector.DocumentScope.HasSelectedItem)
                            {
                                tmpDocument.IsSelected = true;
                            }

                            // A document built with errors schedules a cancel of the whole
                            // application on the dispatcher.
                            if (containsErrors)
                            {
                                ConstructionStrategy.BeginInvoke(Dispatcher, System.Windows.Threading.DispatcherPriority.SystemIdle, (ThreadStart)delegate
                                {
                                    ((BusinessApplication)Application).Cancel();
                                });
                            }
                        }
                        else
                        {
                            Logger.Log(string.Format("BusinessRoot '{0}' cancel loading documents: state gets '{1}': probably another root is loaded or root is closed", GetType(), State), Category.Debug, Priority.Low);
                        }
                    });
                }
            }

            // Scheduled after all document callbacks, through the same call at the same priority.
            // It sets Ready and then fixes IsLast, which DocumentsCollectionChanged skips while
            // the root is not ready.
            ConstructionStrategy.BeginInvoke(Dispatcher, System.Windows.Threading.DispatcherPriority.SystemIdle, (ThreadStart)delegate
            {
                State = ViewModelState.Ready;
                ForceLastDocumentUpdate();
            });
        }
        /// <summary>
        /// Every command's CanExecute is re-queried, because CanAdd, CanDeleteAllDocuments and the
        /// other guards depend on the state.
        /// </summary>
        protected override void OnStateChanged()
        {
            base.OnStateChanged();

            AddDocumentCommand.RaiseCanExecuteChanged();
            DeleteAllDocumentsCommand.RaiseCanExecuteChanged();
            SelectPreviousDocumentCommand.RaiseCanExecuteChanged();
            SelectNextDocumentCommand.RaiseCanExecuteChanged();
            CheckDocumentResultCommand.RaiseCanExecuteChanged();
        }
        /// <summary>
        /// A root that is already Ready ignores reactivation; otherwise PrepareRoot is queued.
        /// </summary>
        protected override void OnActivated()
        {
            if (IsReady)
            {
                return;
            }
            base.OnActivated();

            ConstructionStrategy.QueueUserWorkItem(PrepareRoot);
        }

        private void DocumentsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (IsReady)
            {
                DeleteAllDocumentsCommand.RaiseCanExecuteChanged();
                ForceLastDocumentUpdate();
            }

            SelectNextDocumentCommand.RaiseCanExecuteChanged();
            SelectPreviousDocumentCommand.RaiseCanExecuteChanged();
        }
        /// <summary>
        /// Example: for documents A and B, adding C makes C the last document and raises IsLast on
        /// both B and C. When the list becomes empty, LastDocument becomes null and only the old
        /// last document is notified.
        /// </summary>
        internal void ForceLastDocumentUpdate()
        {
            BusinessDocument oldDocument = LastDocument;
            BusinessDocument newDocument = Documents.Count == 0 ? null : Documents[Documents.Count - 1];

            if (newDocument != null && newDocument.Equals(oldDocument))
            {
                return;
            }

            LastDocument = newDocument;

            if (oldDocument != null)
            {
                oldDocument.SendPropertyChanged("IsLast");
            }
            if (newDocument != null)
            {
                newDocument.SendPropertyChanged("IsLast");
            }
        }
        internal void ForceSelectedDocumentUpdate()
        {
            SendPropertyChanged("SelectedDocument");

            SelectNextDocumentCommand.RaiseCanExecuteChanged();
            SelectPreviousDocumentCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The order matters: the handler is detached before clearing so that clearing raises no
        /// command updates. Documents are terminated before the XML is emptied and the child
        /// container disposed, and references are dropped only after the strategy's own
        /// termination.
        /// </summary>
        protected override void OnTerminating()
        {
            base.OnTerminating();

            {
                Documents.CollectionChanged -= DocumentsCollectionChanged;

                foreach (BusinessDocument document in Documents)
                {
                    document.Terminate();
                }

                Documents.Clear();

                {
                    DataPool.XmlDocument.RemoveAll();
                    SelectionScopeConnector.DeselectAll();
                }

                Services.Dispose();
            }

            ConstructionStrategy.DoTerminating(this);

            {
                scriptingService.Root = null;
                scriptingService = null;
                DataPool = null;

                GC.Collect();
            }
        }
    }
}
