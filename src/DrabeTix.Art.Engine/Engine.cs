/*
 * Wraps a kernel engine behind a managed facade. The static CreateEngine obtains the kernel
 * engine, and the private constructor fetches its sub-interfaces once and builds one shared
 * InvertedIndex, Repository and Extraction from them. Callers then configure the repository
 * through Initialize, or through SetSettings followed by NotifyRepositoryInitialization. They tune
 * extraction through the properties and request per-area interface objects that wrap the shared
 * state. The inverted index is rebuilt from all active repository documents once repository
 * configuration has been signalled and an extraction interface has been requested, in either
 * order, unless a manually set index still matches the repository's modification count. Most
 * members hand kernel wrapper exceptions to DsArtEngineException.RethrowConvertedException.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Text;
using DrabeTix.Art.Kernel;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema.Design;
using DataField = DrabeTix.Data.Xml.Field;
using DrabeTix.Art.Repository;
using DrabeTix.Art.Repository.Engine;

#endregion // Using Directives


namespace DrabeTix.Art.Engine
{
    /// <summary>
    /// 	Engine class
    /// </summary>
    public class Engine : IDisposable
    {
        /// <summary>
        /// Becomes true only at the end of Dispose, after every kernel interface has been released
        /// without a kernel exception; CheckDisposed reads it.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// Set by NotifyRepositoryInitialization and is one of the two conditions
        /// CheckForCreateIndex needs before it rebuilds the index; the clearData branch of
        /// Initialize does not set it.
        /// </summary>
        private bool configurationInitCalled = false;
        /// <summary>
        /// Set by GetExtractionInterface and is the other condition for CheckForCreateIndex, so the
        /// two triggering calls may come in either order.
        /// </summary>
        private bool extractionInterfaceCreated = false;

        /// <summary>
        /// One instance of each is built in the constructor, and the wrappers returned by the
        /// Get...Interface methods all operate on these same objects.
        /// </summary>
        private Extraction myExtraction = null;
        private InvertedIndex myInvertedIndex = null;
        private Repository myRepository = null;

        /// <summary>
        /// Kernel interfaces are fetched once from the wrapper in the constructor and released one
        /// by one in Dispose.
        /// </summary>
        private IEngine kernelWrapper = null;
        private IBaseMethods kernelBaseMethods = null;
        private IExtraction aIExtraction = null;
        private IInvertedIndex aIInvertedIndex = null;
        private IParameters kernelParameters = null;
        private ITableAutoCompletion kernelTAC = null;
        private ITestHelper kernelTestHelper = null;
        private ITracing kernelTracing = null;

        /// <summary>
        /// Holds the caller's trace delegate, which KernelTraceCallback forwards to; it is null
        /// while debug output is inactive.
        /// </summary>
        private TraceCallback traceCallback = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="_kernelWrapper">Kernel engine</param>
        private Engine(IEngine _kernelWrapper)
        {
            CheckLicense();
            this.disposed = false;
            this.configurationInitCalled = false;
            this.extractionInterfaceCreated = false;
            kernelWrapper = _kernelWrapper;
            // All sub-interfaces come from the wrapper passed in, and Dispose releases them before
            // it releases the wrapper itself.
            kernelBaseMethods = kernelWrapper.GetBaseMethodsInterface();
            aIExtraction = kernelWrapper.GetExtractionInterface();
            aIInvertedIndex = kernelWrapper.GetInvertedIndexInterface();
            kernelParameters = kernelWrapper.GetParametersInterface();
            kernelTAC = kernelWrapper.GetTableAutoCompletionInterface();
            kernelTestHelper = kernelWrapper.GetTestHelperInterface();
            kernelTracing = kernelWrapper.GetTracingInterface();
            // InvertedIndex is built first because Repository and Extraction both take it, and
            // Repository must exist before Extraction receives it; Extraction gets a fresh
            // InternalParameters rather than kernelParameters.
            myInvertedIndex = new InvertedIndex(aIInvertedIndex);
            myRepository = new Repository(kernelBaseMethods, kernelTestHelper, myInvertedIndex);
            myExtraction = new Extraction(aIExtraction, kernelBaseMethods, kernelTAC,
                             myInvertedIndex, myRepository, new InternalParameters());
        }

        /// <summary>
        /// Dispose interface.
        /// </summary>
        public void Dispose()
        {
            // Each released field is nulled, so a second Dispose skips what is already gone. The
            // wrapper goes last, after the interfaces taken from it. If a kernel call fails part
            // way, the later fields stay set and disposed stays false.
            try
            {
                //Core release parts
                if (kernelBaseMethods != null)
                {
                    kernelBaseMethods.Dispose();
                    kernelBaseMethods = null;
                }
                if (aIExtraction != null)
                {
                    aIExtraction.Dispose();
                    aIExtraction = null;
                }
                if (aIInvertedIndex != null)
                {
                    aIInvertedIndex.Dispose();
                    aIInvertedIndex = null;
                }
                if (kernelParameters != null)
                {
                    kernelParameters.Dispose();
                    kernelParameters = null;
                }
                if (kernelTAC != null)
                {
                    kernelTAC.Dispose();
                    kernelTAC = null;
                }
                if (kernelTestHelper != null)
                {
                    kernelTestHelper.Dispose();
                    kernelTestHelper = null;
                }
                if (kernelTracing != null)
                {
                    kernelTracing.Dispose();
                    kernelTracing = null;
                }
                if (kernelWrapper != null)
                {
                    kernelWrapper.Dispose();
                    kernelWrapper = null;
                }

                this.disposed = true;
            }
            catch (DsArtKernelWrprException e)
            {
                // Kernel wrapper failures go to RethrowConvertedException instead of leaving as
                // DsArtKernelWrprException.
                DsArtEngineException.RethrowConvertedException(e);
            }
        }

        /// <summary>
        /// How many alternatives should be extracted? Could be Int32.MaxValue.
        /// </summary>
        public int AlternativesToExtract
        {
            get { return myExtraction.AlternativesToExtract; }
            set
            {
                try
                {
                    // Int32.MaxValue is exempt from the candidate limit. Example: with
                    // MaxInvertedIndexCandidates at 50, a value of 60 throws, while 50 and
                    // Int32.MaxValue are accepted. No lower bound is checked here.
                    if (value > myExtraction.MaxInvertedIndexCandidates && value != Int32.MaxValue)
                    {
                        throw new ArgumentOutOfRangeException("AlternativesToExtract must be <= MaxInvertedIndexCandidates");
                    }
                    // The value is stored both in Extraction and in the kernel parameters, with
                    // Extraction updated first.
                    myExtraction.AlternativesToExtract = value;
                    kernelParameters.AlternativesToExtract = value;
                }
                catch (DsArtKernelWrprException e)
                {
                    DsArtEngineException.RethrowConvertedException(e);
                }
            }
        }
        /// <summary>
        /// How many alternatives should be extracted from the inverted index? Must be greater than or equal to AlternativesToExtract.
        /// </summary>
        public int MaxInvertedIndexCandidates
        {
            get { return myExtraction.MaxInvertedIndexCandidates; }
            set
            {
                try
                {
                    // Negative counts are rejected before the relation to AlternativesToExtract is
                    // checked.
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    // Example: with AlternativesToExtract at 10, a value of 5 throws; with
                    // AlternativesToExtract at Int32.MaxValue, a value of 5 is accepted because
                    // that setting is exempt.
                    if (value < myExtraction.AlternativesToExtract && myExtraction.AlternativesToExtract != Int32.MaxValue)
                    {
                        throw new ArgumentOutOfRangeException("AlternativesToExtract must be <= MaxInvertedIndexCandidates");
                    }
                    // Only Extraction holds this limit; unlike AlternativesToExtract, it is not
                    // written to kernelParameters.
                    myExtraction.MaxInvertedIndexCandidates = value;
                }
                catch (DsArtKernelWrprException e)
                {
                    DsArtEngineException.RethrowConvertedException(e);
                }
            }
        }
        /// <summary>
        /// Specifies which algorithm for table auto completion should be used.
        /// 
        /// Possible values are:
        /// 0 = No table auto completion is used.
        /// 1 = Predefined AI algorithm with fixed model is used.
        /// 2 = Predefined AI algorithm with trainings based model is used. Could be trained by inverted index.
        /// </summary>
        public int TableAutoCompletionAlgorithm
        {
            get { return kernelParameters.TableAutoCompletionAlgorithm; }
            set
            {
                try
                {
                    // The accepted range is 0 to 2 inclusive, matching the three listed
                    // algorithms, so 3 or -1 throws.
                    if (value > 2 || value < 0)
                    {
                        throw new ArgumentOutOfRangeException("TableAutoCompletionAlgorithm must be between 0 and 2");
                    }
                    kernelParameters.TableAutoCompletionAlgorithm = value;
                }
                catch (DsArtKernelWrprException e)
                {
                    DsArtEngineException.RethrowConvertedException(e);
                }
            }
        }

        /// <summary>
        /// This setter has no try/catch, so a kernel wrapper exception from the parameter write
        /// propagates unconverted.
        /// </summary>
        public IEEProcessDegree IEEProcessDegree
        {
            get { return myExtraction.IEEProcessDegree; }
            set
            {
                myExtraction.IEEProcessDegree = value;
                // Choosing another degree later does not set ExtractTableDisabled back to false in
                // this setter.
                if (value == IEEProcessDegree.Table) //Table extraction not supported yet:
                {
                    kernelParameters.ExtractTableDisabled = true;
                }
            }
        }

        public List<Interface.DocumentParameter> DocumentParameters
        {
            get { return myExtraction.DocumentParameters; }
            set
            {
                // The list reaches Extraction before it is walked, so a null value is passed on
                // first and then makes the foreach throw NullReferenceException.
                myExtraction.DocumentParameters = value;
                // Each field's FieldSetting.IsPinned is copied into the kernel parameters. Table
                // fields are keyed per column by document, table and column name; other fields are
                // keyed by document and field name.
                foreach (Interface.DocumentParameter dp in value)
                {
                    foreach (Interface.FieldParameter fp in dp.FieldParameters)
                    {
                        if (fp is Interface.TableParameter)
                        {
                            foreach (Interface.ColumnParameter cp in ((Interface.TableParameter)fp).ColumnParameters)
                            {
                                SetPinned(dp.DocumentName, fp.FieldName, cp.FieldName, cp.FieldSetting.IsPinned);
                            }
                        }
                        else
                        {
                            SetPinned(dp.DocumentName, fp.FieldName, fp.FieldSetting.IsPinned);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initialization of system with server name, table and parameters to login and the param to clearData
        /// </summary>
        /// <param name="serverName">Server name</param>
        /// <param name="instanceName">Instance name</param>
        /// <param name="repositoryName">Repository name</param>
        /// <param name="loginUser">user name</param>
        /// <param name="loginPassword">user password</param>
        /// <param name="clearData">Clear Data</param>		
        public void Initialize(string serverName,
                        string instanceName,
                        string repositoryName,
                        string loginUser,
                        string loginPassword,
                        bool clearData)
        {
            // Passing string.Empty as the database name routes to the SetSettings overload that
            // resolves the database itself.
            Initialize(serverName, instanceName, string.Empty, repositoryName, loginUser, loginPassword, clearData);
        }

        public void Initialize(string serverName,
                                string instanceName,
                                string databaseName,
                                string repositoryName,
                                string loginUser,
                                string loginPassword,
                                bool clearData)
        {
            // Only an empty database name takes the lookup path; a null name goes to the
            // explicit-database overload.
            if (databaseName == "")
            {
                SetSettings(serverName, instanceName, repositoryName, loginUser, loginPassword);
            }
            else
            {
                SetSettings(serverName, instanceName, databaseName, repositoryName, loginUser, loginPassword);
            }

            // With clearData, the repository tables are emptied and the index is rebuilt at once
            // from what remains. This branch does not set configurationInitCalled, so a later
            // GetExtractionInterface does not rebuild through CheckForCreateIndex.
            if (clearData)
            {
                myRepository.ClearAllTables();
                CreateIndex();
            }
            else
            {
                // Without clearData, the index build is left to CheckForCreateIndex, which runs it
                // now only if an extraction interface was already requested.
                NotifyRepositoryInitialization();
            }
        }

        public void SetSettings(string serverName, string instanceName, string repositoryName,
                         string loginUser, string loginPassword)
        {
            Settings settings = new Settings();

            settings.ComputerName = serverName;
            settings.InstanceName = instanceName;
            settings.RepositoryName = repositoryName;
            settings.RepositoryMode = RepositoryMode.ART;
            settings.LoginUser = loginUser;
            settings.LoginPassword = loginPassword;

            // This method never sets settings.DatabaseName. GetDataAccess runs on a temporary
            // EngineV3 before the field is read, and whatever it holds afterwards is passed to the
            // six-argument overload.
            EngineV3 repoEngine = new EngineV3();
            repoEngine.Settings = settings;
            repoEngine.GetDataAccess();
            SetSettings(settings.ComputerName, settings.InstanceName, settings.DatabaseName,
                settings.RepositoryName, settings.LoginUser, settings.LoginPassword);
        }

        public void SetSettings(string computerName, string instanceName, string databaseName, string repositoryName,
                                string loginUser, string loginPassword)
        {
            RepositoryEngineSettings settings
                = new RepositoryEngineSettings(new Settings(computerName, instanceName, databaseName, repositoryName,
                                                            loginUser, loginPassword));
            // Bei F2 zu aktivieren
            settings.AddFulltexts = false;

            // The settings are assigned to the shared repository's engine before
            // CheckConnectionSettings runs on it.
            myRepository.RepoEngine.Settings = settings;

            myRepository.CheckConnectionSettings();
        }

        /// <summary>
        /// Creates ART Engine Interface.
        /// </summary>
        public static Engine CreateEngine()
        {
            // This is the only way to build an Engine, because the constructor is private; the
            // kernel engine is created first and then handed to it.
            IEngine kernelEngine = null;
            try
            {
                kernelEngine = DrabeTix.Art.Kernel.Engine.CreateEngine();
                return new DrabeTix.Art.Engine.Engine(kernelEngine);
            }
            catch (DsArtKernelWrprException e)
            {
                DsArtEngineException.RethrowConvertedException(e);
                // This line is reached only if RethrowConvertedException returns.
                return null;
            }
        }

        /// <summary>
        /// Gets extraction interface.
        /// </summary>
        /// <returns>Extraction interface</returns>
        public DrabeTix.Art.Engine.Interface.IExtraction GetExtractionInterface()
        {
            try
            {
                CheckDisposed();
                // The flag is set before CheckForCreateIndex so the check sees this request. If
                // repository configuration was already signalled, the index can be rebuilt during
                // this call, and on every call while it was not set manually. Each call returns a
                // new wrapper around the same Extraction.
                extractionInterfaceCreated = true;
                CheckForCreateIndex();
                return new ExtractionInterfaceImpl(myExtraction);
            }
            catch (DsArtKernelWrprException e)
            {
                DsArtEngineException.RethrowConvertedException(e);
                return null;
            }
        }

        /// <summary>
        /// Gets inverted index interface.
        /// </summary>
        /// <returns>Inverted index interface</returns>
        public DrabeTix.Art.Engine.Interface.IInvertedIndex GetInvertedIndexInterface()
        {
            try
            {
                CheckDisposed();
                // Like the other interface getters except the extraction one, this checks disposal
                // and wraps a shared object but never triggers index creation.
                return new InvertedIndexInterfaceImpl(myInvertedIndex);
            }
            catch (DsArtKernelWrprException e)
            {
                DsArtEngineException.RethrowConvertedException(e);
                return null;
            }
        }
        /// <summary>
        /// Gets table auto completion interface.
        /// </summary>
        /// <returns>Table auto compleion interface</returns>
        public DrabeTix.Art.Engine.Interface.ITableAutoCompletion GetTableAutoCompletionInterface()
        {
            try
            {
                CheckDisposed();
                return new TableAutoCompletionInterfaceImpl(kernelTAC);
            }
            catch (DsArtKernelWrprException e)
            {
                DsArtEngineException.RethrowConvertedException(e);
                return null;
            }
        }
        /// <summary>
        /// Gets training interface.
        /// </summary>
        /// <returns>Training interface</returns>
        public DrabeTix.Art.Engine.Interface.ITraining GetTrainingInterface()
        {
            try
            {
                CheckDisposed();
                return new TrainingInterfaceImpl(myRepository);
            }
            catch (DsArtKernelWrprException e)
            {
                DsArtEngineException.RethrowConvertedException(e);
                return null;
            }
        }

        /// <summary>
        /// Create a new index by loading all documents
        /// </summary>
        public void CreateIndex()
        {
            // Clear also resets IndexSetManually, so an index built here counts as not set
            // manually, and CheckForCreateIndex rebuilds it whenever both flags hold.
            myInvertedIndex.Clear();
            foreach (int docId in myRepository.GetAllIDsOfActiveDocuments())
            {
                byte[] compiledFulltext;
                // GetDocument returns the data pool and, through the out parameter, the compiled
                // fulltext; documents whose pool is null are skipped.
                DataPool documentPool = myRepository.GetDocument(docId, out compiledFulltext);
                if (documentPool != null)
                {
                    // Only the first document under the pool's root field is indexed, paired with
                    // its compiled fulltext.
                    DocumentData documentData = new DocumentData(((DataField)documentPool.RootNode).Documents[0],
                                                                 compiledFulltext);
                    myInvertedIndex.AddDocument(documentData);
                }
            }
            // Stamps the index with the repository's modification count, so CheckForCreateIndex
            // can later compare the two.
            myInvertedIndex.ModificationCount = myRepository.GetModificationCount();
        }

        /// <summary>
        /// Is called notifying that repository configuration in myRepository is set and hence loaded
        /// </summary>
        public void NotifyRepositoryInitialization()
        {
            // The flag is set before the check, so the index can be built right here when an
            // extraction interface was already requested.
            configurationInitCalled = true;
            CheckForCreateIndex();
        }

        public byte[] CompileDocument(Document doc)
        {
            try
            {
                return kernelBaseMethods.CompileDocument(doc);
            }
            catch (DsArtKernelWrprException e)
            {
                DsArtEngineException.RethrowConvertedException(e);
                return null;
            }
        }
        /// <summary>
        /// Pinned flags are read and written through kernelParameters indexers keyed by document
        /// type and field type; the column overloads add the column type for table columns.
        /// </summary>
        public bool GetPinned(string documentTypeName, string fieldTypeName)
        {
            try
            {
                return kernelParameters[documentTypeName, fieldTypeName];
            }
            catch (DsArtKernelWrprException e)
            {
                DsArtEngineException.RethrowConvertedException(e);
                return false;
            }
        }
        public bool GetPinned(string documentTypeName, string fieldTypeName, string columnTypeName)
        {
            try
            {
                return kernelParameters[documentTypeName, fieldTypeName, columnTypeName];
            }
            catch (DsArtKernelWrprException e)
            {
                DsArtEngineException.RethrowConvertedException(e);
                return false;
            }
        }
        public void SetPinned(string documentTypeName, string fieldTypeName, bool value)
        {
            try
            {
                kernelParameters[documentTypeName, fieldTypeName] = value;
            }
            catch (DsArtKernelWrprException e)
            {
                DsArtEngineException.RethrowConvertedException(e);
            }
        }
        
        public void SetPinned(string documentTypeName, string fieldTypeName, string columnTypeName, bool value)
        {
            try
            {
                kernelParameters[documentTypeName, fieldTypeName, columnTypeName] = value;
            }
            catch (DsArtKernelWrprException e)
            {
                DsArtEngineException.RethrowConvertedException(e);
            }
        }

        /// <summary>
        /// Forwards to the kernel test helper; false is returned only if RethrowConvertedException
        /// returns.
        /// </summary>
        public bool CheckConsistencyOfCompiledDocument(byte[] compiledFulltext)
        {
            try
            {
                return kernelTestHelper.CheckConsistencyOfCompiledDocument(compiledFulltext);
            }
            catch (DsArtKernelWrprException e)
            {
                DsArtEngineException.RethrowConvertedException(e);
                return false;
            }
        }

        /// <summary>
        /// This method returns the number of all documents in the inverted index (both instance docs and sample docs). Used only for testing.
        /// </summary>
        public int GetNumDocumentsInIndex()
        {
            try
            {
                return kernelTestHelper.GetNumDocumentsInIndex();
            }
            catch (DsArtKernelWrprException e)
            {
                DsArtEngineException.RethrowConvertedException(e);
                return 0;
            }
        }


        public void ActivateDebugOutput(TraceCallback traceCallback, int debugLevel)
        {
            // Null is refused here; DeactivateDebugOutput is the way to stop tracing.
            if (traceCallback == null)
            {
                throw new ArgumentNullException("traceCallback", "Use DeactivateDebugOutput() to deactivate DebugOutput");
            }
            // The callback is stored and given to Extraction before kernel tracing is switched on,
            // so KernelTraceCallback has a target once the kernel calls it.
            this.traceCallback = traceCallback;
            myExtraction.SetCallback(traceCallback);
            try
            {
                // The kernel takes its own TraceCallback type, bound here to KernelTraceCallback,
                // which forwards to the caller's delegate.
                kernelTracing.ActivateDebugOutput(new DrabeTix.Art.Kernel.TraceCallback(KernelTraceCallback), debugLevel);
            }
            catch (DsArtKernelWrprException e)
            {
                DsArtEngineException.RethrowConvertedException(e);
            }
        }
        public void DeactivateDebugOutput()
        {
            try
            {
                // The managed references are cleared before the kernel is told to stop tracing.
                this.traceCallback = null;
                myExtraction.SetCallback(null);
                kernelTracing.DeactivateDebugOutput();
            }
            catch (DsArtKernelWrprException e)
            {
                DsArtEngineException.RethrowConvertedException(e);
            }
        }
        private void KernelTraceCallback(int level, string message, string source, int line, string method, string category)
        {
            try
            {
                // All six trace values are forwarded unchanged. An EncoderFallbackException from
                // the caller's handler is swallowed so it does not reach the kernel; any other
                // exception propagates.
                traceCallback(level, message, source, line, method, category);
            }
            catch (EncoderFallbackException)
            {
                //ignore!
            }
        }

        /// <summary>
        /// Performs a table auto completion with empty default parameters.
        /// 
        /// Only useful for testing purpose.
        /// </summary>
        public DataPool TableAutoComplete(DocumentData document, string tableName, DrabeTix.Art.Engine.IEEProcessDegree ieeDegree)
        {
            // Each call builds a new completer over the shared kernel interface and passes null as
            // its parameters.
            TableAutoCompleter tac = new TableAutoCompleter(kernelTAC);

            return tac.Process(document, null, ieeDegree);
        }

        /// <summary>
        /// Checks disposed.
        /// </summary>
        /// <exception cref="ObjectDisposedException"/>
        private void CheckDisposed()
        {
            // Only the four Get...Interface methods run this check.
            if (disposed)
            {
                throw new ObjectDisposedException("Engine", "Some function was called on an already disposed object");
            }
        }

        /// <summary>
        /// <para>Check i the following conditions are both fulfilled: 
        /// 1. method Initalize() was called or SetRepositoryConfiguration() method
        ///    in case of RepositoryProcessing mode
        /// 2. An Interace for Extraction was requested
        /// If yes call CreateIndex()
        /// </para>
        /// <para>Additionally, a check should be done whether CreatIndex has been already called,
        /// since the order of calls 1 and 2 doesn't matter</para>
        /// </summary>
        private void CheckForCreateIndex()
        {
            // Example: if Set loaded an index with count 7 and the repository still reports 7,
            // nothing happens. Once the repository reports 8, or if the index was never set
            // manually, the index is rebuilt from all active documents.
            if (configurationInitCalled && extractionInterfaceCreated)
            {
                //If index was never set manually, we will create it in both modes, no matter if synonyms and
                //units are modified or not. Otherwise, we will foresee out-of-sync error in kernel.
                if (!myInvertedIndex.IndexSetManually ||
                    myInvertedIndex.ModificationCount != myRepository.GetModificationCount())
                {
                    CreateIndex();
                }
            }
        }

        private void CheckLicense()
        {
        }
    }
}
