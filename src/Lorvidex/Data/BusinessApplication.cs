/*
 * Drives the document-processing workflow. It chooses a data provider: a test flow opened from
 * files, or a cloud, ad hoc, standard or learning flow. It pulls one document at a time from that
 * provider into a BusinessDataContext and wraps it in a BusinessRoot for binding. The DataContext
 * setter is the hub: it closes and terminates the previous context, then either builds a new root
 * and stops the polling timer, or clears the root and restarts polling so the timer tick asks the
 * provider again. Save, skip, reject and close paths first call the scripting service's
 * SendDatapoolClosing, which can veto, and then SendDatapoolClosed. Afterwards most of them fetch
 * the next document and call RaiseCommandUpdate, which re-queries every delegate command and
 * notifies the bound status properties.
 */
namespace Lorvidex.Data
{
    using Lorvidex.Aspects;
    using Lorvidex.Controls;
    using Lorvidex.Data.UI.SubmitDialog;
    using Lorvidex.Services;
    using DrabeTix.Diagnostics.Tracing;
    using DrabeTix.Localization;
    using InvoiceCENTER.Data;
    using Microsoft.Practices.Composite.Presentation.Commands;
    using Microsoft.Practices.Unity;
    using DalmeVia.Common;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    /// <summary>
    /// Extented version of the data application module
    /// Includes also the handling of the head and item data
    /// </summary>
    public class BusinessApplication : ViewModel, IBusinessApplication, IApplicationWorker
    {
        // trace object
        private DrabeTix.Diagnostics.Tracing.ITrace trace;

        // root object with all document types
        private BusinessRoot dataRoot;

        // current provider
        private BusinessDataProvider dataProvider;

        // polling timer
        private DispatcherTimer pollingTimer;

        //workaspace for special commands
        private FieldsWorkspace fieldsWorkspace;

        /// <summary>
        /// Validation object picked up in ImportDocumentsForTrain before the provider is swapped,
        /// and written back to vAspect once the learning provider exists.
        /// </summary>
        private SapConnectorValidation sapConnectorValidation;

        /// <summary>
        /// Resolved once in the constructor. Supplies the current role, the role-change events, the
        /// polling-deactivation flag and the click-to-submit setting read by the properties below.
        /// </summary>
        public Lorvidex.Services.IRoleService RoleService { get; internal set; }

        //The projectmanager contains the application profile
        public DalmeVia.Common.ProjectManager ProjectManager { get; internal set; }

        // polling parameter
        private const int POLLING_INTERVAL = 5;
        /// <summary>
        /// Polling periods in seconds. The tick uses the 5-second value while a flow provider is in
        /// the Request state and the 30-second value in every other case.
        /// </summary>
        private const int POLLING_INACTIVE_INTERVAL = 30;

        //scripting service
        private readonly ScriptingService scriptingService;

        /// <summary>
        /// Same object as the constructor's parent argument. ImportDocumentsForTrain reads a
        /// fallback SapConnectorValidation from it and writes the chosen one back.
        /// </summary>
        private readonly ValidationAspect vAspect;

        // static instance
        private static BusinessApplication bap;

        /// <summary>
        /// Caps the reject reasons read from and written to the configuration keys
        /// DataEntry.RejectReason0 through DataEntry.RejectReason5.
        /// </summary>
        private const int MAX_REASON_COUNT = 6;

        /// <summary>
        /// Event raised after the datacontext changed
        /// </summary>
        public event EventHandler<EventArgs> DataChanged;
        /// <summary>
        /// Event raised when the state of the provider was changed
        /// </summary>
        public event EventHandler<EventArgs> ProviderStateChanged;

        /// <summary>
        /// Every command below is created in the constructor with an execute delegate and a
        /// can-execute delegate. RaiseCommandUpdate or one of the narrower update methods makes the
        /// UI re-query availability after state changes.
        /// </summary>
        public DelegateCommand<object> OpenDataFromFileCommand { get; private set; }
        public DelegateCommand<object> OpenDataFromSAPCommand { get; private set; }
        public DelegateCommand<object> CloseDataCommand { get; private set; }
        public DelegateCommand<object> SaveNextDataCommand { get; private set; }
        public DelegateCommand<object> SkipNextDataCommand { get; private set; }
        public DelegateCommand<object> SaveDataCommand { get; private set; }
        public DelegateCommand<object> CancelNextDataCommand { get; private set; }
        public DelegateCommand<object> ReloadDataCommand { get; private set; }
        /// <summary>
        /// The string parameter is typed but ignored: both delegates call parameterless methods.
        /// </summary>
        public DelegateCommand<string> RejectNextDataCommand { get; private set; }
        public DelegateCommand<object> RefreshDataCommand { get; private set; }
        public DelegateCommand<object> CancelProcessingCommand { get; private set; }
        public DelegateCommand<object> SelectDataFromFlowCommand { get; private set; }
        public DelegateCommand<object> ToggleAllAmountsCommand { get; private set; }
        public DelegateCommand<object> ToggleAllDayMonthCommand { get; private set; }
        public DelegateCommand<object> ToggleAllDayYearCommand { get; private set; }

        //various commands to manipulate the line items
        public DelegateCommand<object> DeleteAllRowsCommand { get; private set; }
        /// <summary>
        /// The row commands act on the focused data grid when one is selected, and otherwise on the
        /// first invoice table of the selected document.
        /// </summary>
        public DelegateCommand<object> DeleteRowCommand { get; private set; }
        public DelegateCommand<object> AddRowCommand { get; private set; }
        public DelegateCommand<object> AddRowBelowCommand { get; private set; }
        public DelegateCommand<object> AddRowAboveCommand { get; private set; }

        public DelegateCommand<object> TestDialogCommand { get; private set; }
        public DelegateCommand<object> StartTraceCommand { get; private set; }
        public DelegateCommand<object> ClusterSetupCommand { get; private set; }

        public DelegateCommand<object> ImportDocumentsForTrainCommand { get; private set; }

        /// <summary>
        /// Cached activity count for OpenCaption. -1 means not fetched yet. While a data context is
        /// open, the cached value is reused instead of querying again.
        /// </summary>
        private int lastcnt = -1;

        /// <summary>
        /// The business application
        /// </summary>
        /// <param name="services"></param>
        /// <param name="parent"></param>
        public BusinessApplication(IUnityContainer services, ValidationAspect parent)
                : base(services, parent)
        {
            // log
            this.Logger.Log(
                string.Format("BusinessApplication created: '{0}", this.GetType()),
                Microsoft.Practices.Composite.Logging.Category.Debug,
                Microsoft.Practices.Composite.Logging.Priority.None);

            // tracer
            this.trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);

            // Scripting service used for every closing and closed notification and for the
            // list-box switch during the cloud or ad hoc save.
            scriptingService = services.Resolve<ScriptingService>();

            // Registers this instance as IBusinessApplication, so later resolutions of that
            // interface from the container return this object.
            Services.RegisterInstance<IBusinessApplication>(this);

            //register services
            RoleService = services.Resolve<Lorvidex.Services.IRoleService>();

            // RolePropertiesChanged refreshes the open-from-SAP availability, CurrentRoleChanged
            // refreshes the polling indicators, and CurrentRoleChanging can veto a role switch
            // when the open document may not be closed.
            RoleService.RolePropertiesChanged += OnRolePropertiesChanged;
            RoleService.CurrentRoleChanged += OnCurrentRoleChanged;
            RoleService.CurrentRoleChanging += OnCurrentRoleChanging;

            // The main window can be absent, so the closing hook is attached only when it exists.
            // The hook lets a declined close of the current document cancel window closing.
            if (null != System.Windows.Application.Current && null != System.Windows.Application.Current.MainWindow)
            {
                System.Windows.Application.Current.MainWindow.Closing += OnApplicationClosing;
            }

            //Sets the current profile with the following static methods
            ProjectManager = services.Resolve<DalmeVia.Common.ProjectManager>();
            // Activation decides whether marking for training is offered and, for the user role,
            // opens the SAP flow at once. Closing only refreshes captions and command state.
            ProjectManager.ProjectActivated += ProjectManager_ProjectActivated;
            ProjectManager.ProjectClosed += ProjectManager_ProjectClosed;

            // Kept separately from Parent so the training import can read and replace its
            // SapConnectorValidation.
            vAspect = parent;

            //Command or Logic State
            this.State = ViewModelState.Ready;

            // polling timer
            this.pollingTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(POLLING_INTERVAL)
            };

            // The timer is created stopped. StartPolling starts it and StopPolling stops it,
            // driven by DataContext becoming null or non-null.
            pollingTimer.Tick += OnPollingTimerTick;

            // commands
            OpenDataFromFileCommand = new DelegateCommand<Object>(
                d => OpenDataFromFile(),
                d => CanOpenDataFromFile());

            // Ctrl+P is bound to this command below. When no project is open or a flow is already
            // requesting, the key press does nothing because the can-execute delegate is checked.
            OpenDataFromSAPCommand = new DelegateCommand<Object>(
                d => OpenDataFromSAP(),
                d => CanOpenDataFromSAP());

            CloseDataCommand = new DelegateCommand<Object>(
                d => CloseData(),
                d => CanCloseData());

            SaveDataCommand = new DelegateCommand<Object>(
                d => SaveData(),
                d => CanSaveData());

            SaveNextDataCommand = new DelegateCommand<Object>(
                d => SaveNextData(),
                d => CanSaveNextData());

            SkipNextDataCommand = new DelegateCommand<Object>(
                d => SkipNextData(),
                d => CanSkipNextData());

            CancelNextDataCommand = new DelegateCommand<Object>(
                d => CancelNextData(),
                d => CanCancelNextData());

            ReloadDataCommand = new DelegateCommand<Object>(
                d => ReloadData(),
                d => CanReloadData());

            // Availability also depends on the first output channel's AllowRejectForUsers flag
            // when the current role is User.
            RejectNextDataCommand = new DelegateCommand<String>(
                d => RejectNextData(),
                d => CanRejectNextData());

            RefreshDataCommand = new DelegateCommand<Object>(
                d => RefreshData(),
                d => CanRefreshData());

            CancelProcessingCommand = new DelegateCommand<Object>(
                d => CancelProcessing(),
                d => CanCancelProcessing());

            //With the following command we can jump right into the data oerview
            //giving us the option to stop polling (waiting for new data from ICC)
            SelectDataFromFlowCommand = new DelegateCommand<Object>(
                d => SelectDataFromFlow(),
                d => CanSelectDataFromFlow());

            //set all amoint fields negative if they are positove and vice versa
            ToggleAllAmountsCommand = new DelegateCommand<Object>(
                d => ToggleAllAmounts(),
                d => CanToggle());

            ToggleAllDayMonthCommand = new DelegateCommand<Object>(
                d => ToggleAllDayMonth(),
                d => CanToggle());

            ToggleAllDayYearCommand = new DelegateCommand<Object>(
                d => ToggleAllDayYear(),
                d => CanToggle());

            //various commands to manipulate the line items
            DeleteAllRowsCommand = new DelegateCommand<Object>(
                d => DeleteAllRows(),
                d => CanDeleteAllRows());

            DeleteRowCommand = new DelegateCommand<Object>(
                d => DeleteRow(),
                d => CanDeleteRow());

            AddRowCommand = new DelegateCommand<Object>(
                d => AddRow(),
                d => CanAddRow());

            AddRowBelowCommand = new DelegateCommand<Object>(
                d => AddRowBelow(),
                d => CanAddRowBelow());

            AddRowAboveCommand = new DelegateCommand<Object>(
                d => AddRowAbove(),
                d => CanAddRowAbove());

            // Always enabled, because its can-execute delegate returns true unconditionally.
            TestDialogCommand = new DelegateCommand<Object>(
                 d => TestDialog(),
                 d => true);

            StartTraceCommand = new DelegateCommand<Object>(
                 d => StartTrace(),
                 d => CanStartTrace());

            ClusterSetupCommand = new DelegateCommand<Object>(
                d => ClusterSetup(),
                d => CanClusterSetup());

            ImportDocumentsForTrainCommand = new DelegateCommand<Object>(
                d => ImportDocumentsForTrain(),
                d => CanImportDocumentsForTrain()
                );

            // Keyboard shortcuts: Ctrl+P open from SAP, Ctrl+S save and next, Ctrl+T delete all
            // rows, Ctrl+D delete row, Ctrl+M add row, Ctrl+W add row below, Ctrl+N add row above.
            // Each goes through its command's can-execute check.
            System.Windows.Window main = System.Windows.Application.Current.MainWindow;
            if (null != main)
            {
                main.InputBindings.Add(new KeyBinding(OpenDataFromSAPCommand, new KeyGesture(Key.P, ModifierKeys.Control)));
                main.InputBindings.Add(new KeyBinding(SaveNextDataCommand, new KeyGesture(Key.S, ModifierKeys.Control)));
                main.InputBindings.Add(new KeyBinding(DeleteAllRowsCommand, new KeyGesture(Key.T, ModifierKeys.Control)));
                main.InputBindings.Add(new KeyBinding(DeleteRowCommand, new KeyGesture(Key.D, ModifierKeys.Control)));
                main.InputBindings.Add(new KeyBinding(AddRowCommand, new KeyGesture(Key.M, ModifierKeys.Control)));
                main.InputBindings.Add(new KeyBinding(AddRowBelowCommand, new KeyGesture(Key.W, ModifierKeys.Control)));
                main.InputBindings.Add(new KeyBinding(AddRowAboveCommand, new KeyGesture(Key.N, ModifierKeys.Control)));
            }

            // The static Instance property returns whichever BusinessApplication was constructed
            // last.
            bap = this;
        }

        /// <summary>
        /// Fills the submit error dialog with a fixed three-entry field-to-messages map, the same
        /// shape Save builds from real check results, and shows it modally.
        /// </summary>
        private void TestDialog()
        {
            Dictionary<string, List<string>> dict = new Dictionary<string, List<string>>();


            dict.Add("Feld1", new List<string> { "F1", "F2" });
            dict.Add("Feld2", new List<string> { "F1" });
            dict.Add("Feld3", new List<string> { "F1", "F2", "HHHHHHHHHHHHHHHHIIIIIIIIIIIIIIIIIIIIIIEEEEEEEEEEEERRRRRRRRRRRRRR HHHHHHAAAAAAAABBBBBBBBBBBEEEEEEEEEEEENNNNNNNNNN WWWWWWWWWWWWIIIIIIIIIIIIIIIIRRRRRRRRRRRRR" });


            var win = new Lorvidex.Data.UI.SubmitDialog.SubmitErrorCheck();
            win.LoadTreeView(dict);

            bool ok = win.ShowDialog().Value;
        }

        /// <summary>
        /// Both captions depend on the current project, and OpenDataFromSAP requires a project, so
        /// all three are refreshed when it closes.
        /// </summary>
        private void ProjectManager_ProjectClosed(object sender, ProjectEventArgs e)
        {
            SendPropertyChanged("OpenCaption");
            SendPropertyChanged("VendorCaption");
            this.OpenDataFromSAPCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Computes CanMarkForTrain for the shell from the first output channel only. For example,
        /// if AllowTrainingForUsers is true and one output field has UseFixART set, the flag
        /// becomes true. If the strategy forbids training, fields are not inspected and the flag
        /// stays false.
        /// </summary>
        private void ProjectManager_ProjectActivated(object sender, ProjectEventArgs e)
        {
            IcExportHelpers.init = true;
            //Check if we are allowed to add jobs to art training, this is deciding if we show the button to 
            //mark jobs for training or not.
            bool addjob = false;

            // Reads OutputChannels[0] without a count check, so an activated project is expected
            // to have at least one output channel.
            OutputChannel ou = (sender as DalmeVia.Common.ProjectManager).CurrentProject.Project.OutputChannels[0];
            addjob = ou.Strategy.AllowTrainingForUsers;
            if (addjob)
            {
                addjob = false;
                foreach(OutputField of in ou.OutputFields)
                {
                    if (of.AutomationProperties.Practice.UseART || of.AutomationProperties.Practice.UseFixART)
                    {
                        addjob = true;
                        break;
                    }
                }
            }
            Services.Resolve<Lorvidex.ShellApplication>().CanMarkForTrain = addjob;

            SendPropertyChanged("OpenCaption");
            SendPropertyChanged("VendorCaption");
            // Users start pulling documents as soon as a project is activated. Admins must open
            // the flow themselves.
            if (this.IsIccUser)
            {
                this.OpenDataFromSAP();
            }

        }

        /// <summary>
        /// static instance
        /// </summary>
        public static BusinessApplication Instance
        {
            get { return bap; }
        }

        /// <summary>
        /// Casts Parent, which the constructor received as a ValidationAspect.
        /// </summary>
        public ValidationAspect ValidationAspect
        {
            get { return (ValidationAspect)this.Parent; }
        }

        /// <summary>
        /// Get the application meta data service
        /// </summary>
        public Lorvidex.Services.IApplicationMetaService Meta
        {
            get
            {
                // Resolved from the container on every access rather than cached.
                return Services.Resolve<Lorvidex.Services.IApplicationMetaService>();
            }
        }

        /// <summary>
        /// Get the MessageBoxService
        /// </summary>
        public Lorvidex.Services.IMessageBoxService MessageBoxService
        {
            get
            {
                return Services.Resolve<Lorvidex.Services.IMessageBoxService>();
            }
        }

        /// <summary>
        /// Current datacontext
        /// </summary>
        private BusinessDataContext dataContext { get; set; }

        public Lorvidex.Controls.BELRAVELControlConnector BELRAVELControlConnector { get; set; }

        /// <summary>
        /// The polling indicator is shown only while the timer runs and the role does not
        /// deactivate polling.
        /// </summary>
        public bool ViewPolling
        {
            get
            {
                return this.IsPolling
                    && !RoleService.DeactivatePolling;
            }
        }

        /// <summary>
        /// Tied directly to the timer's running state. StartPolling and StopPolling send the change
        /// notifications for it.
        /// </summary>
        public bool IsPolling
        {
            get
            {
                return this.pollingTimer.IsEnabled;
            }
        }

        /// <summary>
        /// Indicates the application is currently waiting for data
        /// </summary>
        public bool IsWaitingForData
        {
            // True only when no start command is pending, the provider model is one of the five
            // flow types listed, and the timer is running.
            get
            {
                return !this.IsWaitingForStart
                    && null != this.DataProvider
                    && (this.DataProvider.Model is DspFlowDataProvider
                        || this.DataProvider.Model is SapFlowDataProvider
                        || this.DataProvider.Model is SapCloudDataProvider
                        || this.DataProvider.Model is SapAdHocDataProvider
                        || this.DataProvider.Model is SapLearningDataProvider)
                    && this.IsPolling;
            }
        }

        /// <summary>
        /// Indicates the application waits for user command to change stand-by-request-state
        /// </summary>
        public bool IsWaitingForStart
        {
            // Only the Admin and User roles can wait for a start. It applies to a flow provider
            // still in the Initial state, that is, created but not yet started or opened.
            get
            {
                if (!IsIccAdministrator && !IsIccUser)
                {
                    return false;
                }

                if (null == this.DataProvider || null == this.DataProvider.Model)
                {
                    return false;
                }

                return this.DataProvider.Model is FlowDataProvider
                    && ((FlowDataProvider)this.DataProvider.Model).State == FlowDataProviderState.Initial;
            }
        }

        public bool ClickToSubmit
        {
            get
            {
                return RoleService.ClickToSubmit;
            }
        }

        /// <summary>
        /// Falls back to the WaitingForJobs resource when no flow provider is present. Otherwise
        /// the flow provider's own text is shown.
        /// </summary>
        public string PollingText
        {
            get
            {
                string text = Lorvidex.Data.Properties.Resources.WaitingForJobs;
                if (null == this.DataProvider || null == this.DataProvider.Model || !(this.DataProvider.Model is FlowDataProvider))
                {
                    return text;
                }

                return ((FlowDataProvider)this.DataProvider.Model).PollingText;
            }
        }

        /// <summary>
        /// Shows the Stopping resource once CancelProcessing has moved a flow provider into the
        /// Stopping state, and the Stop resource in every other case.
        /// </summary>
        public string StopText
        {
            get
            {
                string stopText = Lorvidex.Data.Properties.Resources.Stop;
                if (null == this.DataProvider || null == this.DataProvider.Model || !(this.DataProvider.Model is FlowDataProvider))
                {
                    return stopText;
                }

                if (((FlowDataProvider)this.DataProvider.Model).State == FlowDataProviderState.Stopping)
                {
                    stopText = Lorvidex.Data.Properties.Resources.Stopping;
                }

                return stopText;
            }
        }

        public string WaitingText
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Compares against RoleService.CurrentRole. CanOpenDataFromSAP instead checks the role
        /// held by ProjectManager.Instance.
        /// </summary>
        public bool IsIccAdministrator
        {
            get
            {
                if (RoleService.CurrentRole == DalmeVia.Common.Role.Admin)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Skip only visible in case of learning
        /// </summary>
        public bool IsSkipVisible
        {
            // Reads the backing field directly. The DataProvider setter notifies this property
            // because only a learning provider makes it true.
            get
            {
                if (null != dataProvider && null != dataProvider.Model && dataProvider.Model is SapLearningDataProvider)
                {
                    return true;
                }

                else

                {
                    return false;
                }
            }
        }

        public bool IsIccUser
        {
            get
            {
                if (RoleService.CurrentRole == DalmeVia.Common.Role.User)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Indicates whether the test data provider shall be used or not
        /// </summary>
        public bool UseTestData
        {
            // Reads a Boolean registered under the name DataInput.UseTestData through TryResolve.
            get
            {
                return Services.TryResolve<Boolean>("DataInput.UseTestData");
            }
        }

        /// <summary>
        /// Appends the activity count in parentheses when it is known. For example, a count of 3
        /// gives the resource caption followed by " (3)", while no project gives the bare caption.
        /// </summary>
        public string OpenCaption
        {
            get
            {
                string myOpenCaption = Lorvidex.Data.Properties.Resources.OpenCaption;
                int iccversion = this.lastcnt;
                // The count is re-queried whenever no data context is open or nothing is cached.
                // While a document is open, lastcnt is shown unchanged.
                if (this.lastcnt < 0 || null == this.dataContext)
                {
                    if (null != ProjectManager.CurrentProject)
                    {
                        // Cloud projects count activities by profile ID. All other types count by
                        // the names of the configured archive document types.
                        if (ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.ApplicationType == DrabeTix.Runtime.Base.ApplicationType.cloud && null != ProjectManager.Instance.CurrentProject.Info)
                        {
                            iccversion = this.ValidationAspect.SapConnectorValidation.ActivitiesCount(ProjectManager.Instance.CurrentProject.Info.ProfileID);
                        }
                        else
                        {
                            List<DalmeVia.Common.ArchiveDocumentType> ArchiveDocumentTypes = ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.ArchiveDocumentTypes;
                            List<string> ArchiveDocumentTypesAsString = new List<string>();

                            foreach (DalmeVia.Common.ArchiveDocumentType ArchiveDocumentType in ArchiveDocumentTypes)
                            {
                                ArchiveDocumentTypesAsString.Add(ArchiveDocumentType.Name);
                            }
                            iccversion = this.ValidationAspect.SapConnectorValidation.ActivitiesCount(ArchiveDocumentTypesAsString.ToArray());
                        }
                        this.lastcnt = iccversion;

                    }
                    else
                    {
                        // Without a project, no count is appended and lastcnt keeps its previous
                        // value.
                        iccversion = -1;

                    }
                }


                if (iccversion >= 0)
                {
                    myOpenCaption = myOpenCaption + " (" + iccversion.ToString() + ")";
                }

                return myOpenCaption;
            }
        }

        public string VendorCaption
        {
            get
            {
                string vendor = Lorvidex.Data.Properties.Resources.VendorCaption;

                // Projects whose strategy is not an ICC application show the Lookup caption
                // instead of the Vendor caption.
                if (ProjectManager.CurrentProject != null && !ProjectManager.CurrentProject.Project.ApplicationStrategy.ICCApplication)
                {
                    vendor = Lorvidex.Data.Properties.Resources.LookupCaption;
                }

                return vendor;
            }
        }

        /// <summary>
        /// Root for the binding
        /// </summary>
        public BusinessRoot DataRoot
        {
            get { return this.dataRoot; }
            protected set
            {
                // The current root is terminated before it is replaced, and the new root is stored
                // afterwards.
                if (null != dataRoot)
                {
                    dataRoot.Terminate();
                }

                if (value != this.dataRoot)
                {
                    if (null == value)
                    {
                        trace.WriteFine($"DataRoot changed to <null>");
                    }
                    else
                    {
                        trace.WriteFine($"DataRoot changed to {value}");
                    }
                }

                this.dataRoot = value;
                // FieldsWorkspace is resolved lazily on the first assignment, then reused so its
                // settings command can be re-queried after every root change.
                if (null == fieldsWorkspace)
                {
                    fieldsWorkspace = Services.Resolve<FieldsWorkspace>();
                }

                fieldsWorkspace.ApplicationSettingsCommand.RaiseCanExecuteChanged();
                // send property changed event meant as update hit
                this.SendPropertyChanged("DataRoot");
                // The caption is re-evaluated because a root change usually coincides with a data
                // context change, which affects whether the cached count is used.
                this.SendPropertyChanged("OpenCaption");
            }
        }

        /// <summary>
        /// Current data context
        /// </summary>
        public BusinessDataContext DataContext
        {
            get { return this.dataContext; }
            set
            {
                // Only real changes are traced. The close, terminate and notify steps below run
                // even when the same context is assigned again.
                if (value != this.dataContext)
                {
                    if (null == value)
                    {
                        trace.WriteFine($"DataContext changed to <null>");
                    }
                    else
                    {
                        trace.WriteFine($"DataContext changed to {value}");
                    }
                }

                // remove reference to old root to avoid circular chain
                BusinessDataContext olddatacontext = this.dataContext;
                // The field is cleared before the old context is closed, so anything that reads
                // DataContext during Close or Terminate sees no current context.
                this.dataContext = null;//Thread can call on terminating instance

                if (null != olddatacontext)
                {
                    // Close runs only when the model allows it. Terminate always runs on the old
                    // context.
                    if (olddatacontext.Model.CanClose)
                    {
                        olddatacontext.Model.Close();
                    }

                    olddatacontext.Terminate();
                }

                // update reference to current data context
                this.dataContext = value;

                // send property changed event meant as update hit
                this.SendPropertyChanged("DataContext");

                // A document means a fresh BusinessRoot bound to it and no polling. No document
                // means no root and a polling restart. StartPolling does nothing without a
                // provider, because CanRefreshData needs one.
                if (null != this.dataContext)
                {
                    DataRoot = null;
                    this.DataRoot = new BusinessRoot(Services, this.dataContext);
                    StopPolling();
                }
                else
                {
                    DataRoot = null;
                    this.StartPolling();
                }

                RaiseCommandUpdate();
                // DataChanged fires last, after the root, the polling state and the command
                // availability have all been updated.
                if (DataChanged != null)
                {
                    DataChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Current data provider
        /// </summary>
        public BusinessDataProvider DataProvider
        {
            get { return this.dataProvider; }
            protected set
            {
                // The previous provider is disposed before the new one is stored, so callers must
                // not keep using the old instance.
                if (null != this.dataProvider)
                {
                    this.dataProvider.Dispose();
                }

                this.dataProvider = value;

                // send property changed event meant as update hit
                this.SendPropertyChangedLogged("DataProvider", value);
                // Skip visibility depends on the provider type, so it is notified together with
                // the provider.
                this.SendPropertyChangedLogged("IsSkipVisible", value);
                RaiseCommandUpdate();
            }
        }

        /// <summary>
        /// Available data provider factories (with bindable properties)
        /// </summary>
        public ObservableCollection<BusinessDataProviderFactory> DataProviderFactories
        {
            // Builds a new collection on each read by wrapping every IDataProviderFactory
            // registered in the container.
            get
            {
                var factories = new ObservableCollection<BusinessDataProviderFactory>();

                foreach (var factory in Services.ResolveAll<IDataProviderFactory>())
                {
                    factories.Add(new BusinessDataProviderFactory(Services, this, factory));
                }

                return factories;
            }
        }

        /// <summary>
        /// Resolve throws when the named start page aspect is not registered, and the catch turns
        /// that into false. Otherwise it is enabled only for an admin while the timer is polling.
        /// </summary>
        public bool CanSelectDataFromFlow()
        {
            try
            {
                Services.Resolve<Lorvidex.Aspects.Aspect>("Lorvidex.Data.StartPageAspect");
                bool res = this.IsPolling && null != this.RoleService && this.RoleService.CurrentRole == DalmeVia.Common.Role.Admin;
                return res;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Re-checks availability, then selects the start page aspect so the user leaves the
        /// waiting view.
        /// </summary>
        public void SelectDataFromFlow()
        {
            if (!CanSelectDataFromFlow())
            {
                return;
            }

            global::Lorvidex.Aspects.Aspect startPageAspect = Services.Resolve<Lorvidex.Aspects.Aspect>("Lorvidex.Data.StartPageAspect");
            startPageAspect.IsSelected = true;
        }

        /// <summary>
        /// The three toggle commands act only on Documents[0], so they require a root with at least
        /// one document.
        /// </summary>
        public bool CanToggle()
        {
            bool ret = false;
            if (null != DataRoot && DataRoot.Documents.Count > 0)
            {
                ret = true;
            }

            return ret;
        }

        public void ToggleAllAmounts()
        {
            DataRoot.Documents[0].SwapAllAmount();
        }

        public void ToggleAllDayMonth()
        {
            DataRoot.Documents[0].SwapAllDates(SwapType.DayMonth);
        }

        public void ToggleAllDayYear()
        {
            DataRoot.Documents[0].SwapAllDates(SwapType.DayYear);
        }

        /// <summary>
        /// Called after an invoice table change. It re-queries the five row commands, asks the
        /// first invoice table to refresh, then updates all other commands.
        /// </summary>
        public void UpdateCanExecuteInvoiceItems()
        {
            DeleteAllRowsCommand.RaiseCanExecuteChanged();
            DeleteRowCommand.RaiseCanExecuteChanged();
            AddRowAboveCommand.RaiseCanExecuteChanged();
            AddRowBelowCommand.RaiseCanExecuteChanged();
            AddRowCommand.RaiseCanExecuteChanged();

            InvoiceTableBusinessField itemtable = GetInvoiceTable();
            if (null != itemtable)
            {
                itemtable.RaiseUpdaterequest();
            }

            this.RaiseCommandUpdate();
        }

        /// <summary>
        /// True only when the selected field of the selected document is an
        /// InvoiceItemBusinessField. GetInvoiceTableRow depends on this check.
        /// </summary>
        private bool IsInvoiceItemField()
        {
            if (null == dataRoot)
            {
                return false;
            }

            if (null == dataRoot.SelectedDocument)
            {
                return false;
            }

            BusinessField currentFocus = dataRoot.SelectedDocument.SelectedField;

            if (null == currentFocus)
            {
                return false;
            }

            if (currentFocus is InvoiceItemBusinessField)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Precondition: IsInvoiceItemField() returned true. Otherwise the cast yields null and
        /// dereferencing it throws. Returns null when the item's parent is not an InvoiceTableRow.
        /// </summary>
        private InvoiceTableRow GetInvoiceTableRow()
        {
            InvoiceTableRow row = (dataRoot.SelectedDocument.SelectedField as InvoiceItemBusinessField).ParentField as InvoiceTableRow;
            return row;
        }

        /// <summary>
        /// Considers only the first invoice table field. Returns null when there is no root, no
        /// selected document, no table, or the entry is not an InvoiceTableBusinessField.
        /// </summary>
        private InvoiceTableBusinessField GetInvoiceTable()
        {
            InvoiceTableBusinessField itemtable = null;
            if (null == dataRoot)
            {
                return null;
            }

            if (null == dataRoot.SelectedDocument)
            {
                return null;
            }

            if (dataRoot.SelectedDocument.InvoiceTableFields.Count > 0)
            {
                itemtable = dataRoot.SelectedDocument.InvoiceTableFields[0] as InvoiceTableBusinessField;
            }

            if (null == itemtable)
            {
                return null;
            }

            return itemtable;
        }

        /// <summary>
        /// Returns a grid only when the document has grid fields and the selected field is itself a
        /// BusinessDataGrid. When it returns a grid, the row commands never fall back to the
        /// invoice table.
        /// </summary>
        private BusinessDataGrid GetCurrentTableGrid()
        {
            BusinessDataGrid grid = null;

            if (null == dataRoot)
            {
                return null;
            }

            if (null == dataRoot.SelectedDocument)
            {
                return null;
            }

            if (dataRoot.SelectedDocument.DataGridFields.Count > 0)
            {
                grid = dataRoot.SelectedDocument.SelectedField as BusinessDataGrid;
            }

            return grid;
        }

        /// <summary>
        /// With a grid selected, the grid needs at least one row and a non-zero maxrows. Otherwise
        /// the first invoice table decides.
        /// </summary>
        public bool CanDeleteAllRows()
        {
            BusinessDataGrid grid = this.GetCurrentTableGrid();
            if (null != grid)
            {
                if (
                    grid.rows.Count > 0 && grid.maxrows!=0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            InvoiceTableBusinessField itemtable = this.GetInvoiceTable();
            if (null == itemtable)
            {
                return false;
            }

            return itemtable.CanDeleteRows();
        }

        /// <summary>
        /// Handles the invoice table and then the selected grid, so both are processed if both
        /// exist. The grid receives true here, while DeleteRow passes false.
        /// </summary>
        public void DeleteAllRows()
        {
            if (!CanDeleteAllRows())
            {
                return;
            }

            InvoiceTableBusinessField itemtable = this.GetInvoiceTable();
            if (null != itemtable)
            {
                itemtable.DeleteRows();
                this.UpdateCanExecuteInvoiceItems();
            }

            BusinessDataGrid grid = this.GetCurrentTableGrid();
            if (null != grid)
            {
                grid.DeleteRow(true);
            }

            this.UpdateCanExecuteInvoiceItems();
        }

        /// <summary>
        /// With a grid selected, only a non-zero maxrows decides, whatever the current cell is.
        /// Otherwise the first invoice table decides.
        /// </summary>
        public bool CanAddRow()
        {
            BusinessDataGrid grid = this.GetCurrentTableGrid();
            if (null != grid)
            {
                var ccell = grid.mygrid.CurrentCell;
                if (null != ccell)
                {
                    return grid.maxrows != 0;
                }
                else
                {
                    return grid.maxrows != 0;
                }
            }

            InvoiceTableBusinessField itemtable = this.GetInvoiceTable();
            if (null == itemtable)
            {
                return false;
            }

            return itemtable.CanAddRow();
        }

        /// <summary>
        /// The grid receives -1. AddRowAbove passes 0, and AddRowBelow passes 0 for an empty grid
        /// and 1 otherwise.
        /// </summary>
        public void AddRow()
        {
            if (!CanAddRow())
            {
                return;
            }

            BusinessDataGrid grid = this.GetCurrentTableGrid();
            if (null != grid)
            {
                grid.AddRow(-1);
            }
            else
            {
                InvoiceTableBusinessField itemtable = this.GetInvoiceTable();
                if (null == itemtable)
                {
                    return;
                }

                itemtable.AddRow();
                this.UpdateCanExecuteInvoiceItems();
            }
        }

        /// <summary>
        /// Grid rule: at least one row and a non-zero maxrows. Invoice rule: the focused field is
        /// an invoice item whose parent row allows deletion.
        /// </summary>
        public bool CanDeleteRow()
        {
            BusinessDataGrid grid = this.GetCurrentTableGrid();
            if (null != grid)
            {
                if (grid.rows.Count > 0)
                {
                    var ccell = grid.mygrid.CurrentCell;
                    if (grid.maxrows != 0)
                    {
                        return true;
                    }
                }

                return false;
            }

            if (!IsInvoiceItemField())
            {
                return false;
            }

            InvoiceTableRow itemrow = this.GetInvoiceTableRow();
            if (null == itemrow)
            {
                return false;
            }

            return itemrow.CanDeleteTableRow();
        }

        /// <summary>
        /// Only the invoice path refreshes the row commands. After a grid deletion, the grid itself
        /// or UpdateTableCommands has to do that.
        /// </summary>
        public void DeleteRow()
        {
            if (!CanDeleteRow())
            {
                return;
            }

            BusinessDataGrid grid = this.GetCurrentTableGrid();
            if (null != grid)
            {
                grid.DeleteRow(false);
            }
            else
            {
                InvoiceTableRow itemrow = this.GetInvoiceTableRow();
                if (null == itemrow)
                {
                    return;
                }

                itemrow.DeleteTableRow();
                this.UpdateCanExecuteInvoiceItems();
            }
        }

        /// <summary>
        /// Unlike adding above, a grid allows adding below with zero rows, as long as maxrows is
        /// non-zero.
        /// </summary>
        public bool CanAddRowBelow()
        {
            BusinessDataGrid grid = this.GetCurrentTableGrid();
            if (null != grid)
            {

                var ccell = grid.mygrid.CurrentCell;
                return grid.maxrows != 0;
            }

            if (!IsInvoiceItemField())
            {
                return false;
            }

            InvoiceTableRow itemrow = this.GetInvoiceTableRow();
            if (null == itemrow)
            {
                return false;
            }

            return itemrow.CanAddTableRowBelow();
        }

        /// <summary>
        /// An empty grid receives 0 and a filled grid receives 1. For example, a grid with 4 rows
        /// gets AddRow(1).
        /// </summary>
        public void AddRowBelow()
        {
            if (!CanAddRowBelow())
            {
                return;
            }

            BusinessDataGrid grid = this.GetCurrentTableGrid();
            if (null != grid)
            {
                if (grid.rows.Count == 0)
                {
                    grid.AddRow(0);
                }
                else
                {
                    grid.AddRow(1);
                }
            }
            else
            {
                InvoiceTableRow itemrow = this.GetInvoiceTableRow();
                if (null == itemrow)
                {
                    return;
                }

                itemrow.AddTableRowBelow();
                this.UpdateCanExecuteInvoiceItems();
            }
        }

        /// <summary>
        /// Adding above needs an existing row in the grid, because there is nothing to insert above
        /// in an empty one.
        /// </summary>
        public bool CanAddRowAbove()
        {
            BusinessDataGrid grid = this.GetCurrentTableGrid();
            if (null != grid)
            {
                if (grid.rows.Count > 0)
                {
                    var ccell = grid.mygrid.CurrentCell;
                    return grid.maxrows != 0;
                }

                return false;
            }

            if (!IsInvoiceItemField())
            {
                return false;
            }

            InvoiceTableRow itemrow = this.GetInvoiceTableRow();
            if (null == itemrow)
            {
                return false;
            }

            return itemrow.CanAddTableRowAbove();
        }

        public void AddRowAbove()
        {
            if (!CanAddRowAbove())
            {
                return;
            }

            BusinessDataGrid grid = this.GetCurrentTableGrid();
            if (null != grid)
            {
                grid.AddRow(0);
            }
            else
            {
                InvoiceTableRow itemrow = this.GetInvoiceTableRow();
                if (null == itemrow)
                {
                    return;
                }

                itemrow.AddTableRowAbove();
                this.UpdateCanExecuteInvoiceItems();
            }
        }

        /// <summary>
        /// invoked on double-click on grid. translates to forms logic, must not be used in arbitrary rules.
        /// </summary>
        public void UpdateTableCommands()
        {
            // Re-queries only the five row commands. It neither refreshes the invoice table nor
            // runs RaiseCommandUpdate, unlike UpdateCanExecuteInvoiceItems.
            AddRowAboveCommand.RaiseCanExecuteChanged();
            AddRowBelowCommand.RaiseCanExecuteChanged();
            AddRowCommand.RaiseCanExecuteChanged();
            DeleteRowCommand.RaiseCanExecuteChanged();
            DeleteAllRowsCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Whether tracing menu can be executed
        /// </summary>
        /// <returns></returns>
        public bool CanStartTrace()
        {
            return true;
        }

        /// <summary>
        /// Define trace settings
        /// </summary>
        public void StartTrace()
        {
            //Language setting for trace viewer
            string argument = "/uilanguage=" + CultureManager.Instance.CurrentCulture.Name;
            // Starts the trace viewer in the current UI culture, for example with the argument
            // /uilanguage=de-DE.
            DalmeVia.Common.Helper.Execute("DrabeTixTraceViewer.exe", argument);
        }

        /// <summary>
        /// Can show the Cluster
        /// </summary>
        /// <returns></returns>
        public bool CanClusterSetup()
        {
            return true;
        }

        /// <summary>
        /// Show the local cluster configuration
        /// </summary>
        public void ClusterSetup()
        {
            DalmeVia.Common.ClusterHelper.ShowLocalClusterConfiguration();
        }

        /// <summary>
        /// True only when a context exists and it carries a model. Most save, skip and reject
        /// checks start from this.
        /// </summary>
        public bool HasData
        {
            get { return null != this.DataContext && null != this.DataContext.Model; }
        }

        /// <summary>
        ///refresh the value/state of data context
        /// </summary>
        public void RefreshData()
        {
            // Shares the timer's path. It asks the provider only when no document is open.
            this.RefreshDataOnTimer();
        }

        /// <summary>
        /// Assigning the result goes through the DataContext setter. A document stops polling. A
        /// null result keeps the timer running, because StartPolling sees it already enabled.
        /// </summary>
        public void RefreshDataOnTimer()
        {
            if (!CanRefreshData())
            {
                return;
            }

            this.DataContext = DataProvider.GetNextData();
        }

        /// <summary>
        /// can refresh data context
        /// </summary>
        /// <returns></returns>
        public bool CanRefreshData()
        {
            // Fetching is allowed only with a provider and no open context, so a loaded document
            // is never replaced by polling.
            return null != DataProvider && null == this.DataContext;
        }

        /// <summary>
        /// refresh the value/state of data context
        /// </summary>
        public void RefreshCurrentData()
        {
            // Assigning null first closes and terminates the current context, which also restarts
            // polling. Then the provider is asked for data again.
            if (null == DataProvider)
            {
                return;
            }

            this.DataContext = null;
            this.DataContext = DataProvider.GetNextData();
        }

        /// <summary>
        /// cancel processing of DataProvider - at the moment we are at GetNextData()
        /// </summary>
        public void CancelProcessing()
        {
            // Sets the Stopping state before calling the provider, so StopText changes and this
            // command is disabled at once. CanCancelProcessing only accepts Request.
            trace.WriteFine($"Cancel processing");
            if (!CanCancelProcessing())
            {
                return;
            }

            FlowDataProvider model = (FlowDataProvider)DataProvider.Model;
            model.State = FlowDataProviderState.Stopping;
            this.CancelProcessingCommand.RaiseCanExecuteChanged();
            model.CancelProcessing();
        }

        /// <summary>
        /// can cancel processing of DataProvider - we are still at GetNextData()
        /// </summary>
        /// <returns></returns>
        public bool CanCancelProcessing()
        {
            // Enabled only while a flow provider is in the Request state.
            if (null == DataProvider || null == DataProvider.Model || !(DataProvider.Model is FlowDataProvider))
            {
                return false;
            }

            if (!(DataProvider.Model is FlowDataProvider))
            {
                return false;
            }

            return ((FlowDataProvider)DataProvider.Model).State == FlowDataProviderState.Request;
        }

        /// <summary>
        /// can open data from file
        /// </summary>
        /// <returns></returns>
        public bool CanOpenDataFromFile()
        {
            return CanOpenData();
        }

        /// <summary>
        /// can open data from service
        /// </summary>
        /// <returns></returns>
        private bool CanOpenData()
        {
            // Needs an open project. Opening is allowed when there is no flow provider, or while
            // the flow provider is still Initial. Once it is requesting, opening is disabled.
            if (null == ProjectManager.Instance.CurrentProject)
            {
                return false;
            }

            if (null == DataProvider || null == DataProvider.Model || !(DataProvider.Model is FlowDataProvider))
            {
                return true;
            }

            return ((FlowDataProvider)DataProvider.Model).State == FlowDataProviderState.Initial;
        }

        /// <summary>
        /// Ensures a DspFlowDataProvider, opens it, fetches the first data, and then shortens the
        /// timer interval.
        /// </summary>
        public void OpenDataFromFile()
        {
            trace.WriteFine($"Open Data from file");
            if (!CanOpenDataFromFile())
            {
                return;
            }

            // An existing Dsp provider is reused. Any other provider is replaced by the test
            // provider through ChangeDataProvider, which may first ask to close the open document.
            if (null == this.DataProvider || !(this.DataProvider.Model is DspFlowDataProvider))
            {
                IDataProvider provider = Services
                    .Resolve<DataProviderService>()
                    .GetProvider(FlowDataProviderID.DspTestProvider);
                if (null == provider)
                {
                    // The error box appears only in interactive mode. Either way, the method stops
                    // without touching the current provider.
                    if (this.MessageBoxService.IsInteractive)
                    {
                        var adsw = this.MessageBoxService.Show(
                            Lorvidex.Data.Properties.Resources.CannotSwitchToTestDataProvider,
                            Lorvidex.Data.Properties.Resources.InternalError,
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);
                    }

                    return;
                }

                ChangeDataProvider(provider);
            }

            ((DspFlowDataProvider)DataProvider.Model).Open();
            // Opening changes the provider state, so the cancel command and the two waiting flags
            // are refreshed before data is fetched.
            this.CancelProcessingCommand.RaiseCanExecuteChanged();
            this.SendPropertyChanged("IsWaitingForData");
            this.SendPropertyChanged("IsWaitingForStart");
            RefreshData();

            // A 100 ms interval makes the first tick come almost at once. That tick then resets
            // the interval to 5 or 30 seconds.
            pollingTimer.Interval = TimeSpan.FromMilliseconds(100);
        }

        /// <summary>
        /// can open data from Sap
        /// </summary>
        /// <returns></returns>
        public bool CanOpenDataFromSAP()
        {
            // Admins additionally need the role service's SAPValiInCust flag. Other roles only
            // need CanOpenData.
            bool enabled;
            if ((enabled = this.CanOpenData()) && DalmeVia.Common.ProjectManager.Instance.Role == DalmeVia.Common.Role.Admin)
            {
                if (!this.RoleService.SAPValiInCust)
                {
                    enabled = false;
                }
            }

            return enabled;
        }

        /// <summary>
        /// Makes sure the provider type matches the project's application type, hands it the
        /// parent's SapConnectorValidation when it is new, starts it, and speeds up the first
        /// polling tick.
        /// </summary>
        public void OpenDataFromSAP()
        {
            if (!CanOpenDataFromSAP())
            {
                return;
            }

            //Disable training mode if a provider is given, so the RFC5 provider switched off training mode
            if (null != DataProvider && DataProvider.Model is DspFlowDataProvider)
            {
                ((DspFlowDataProvider)this.DataProvider.Model).TrainingMode = false;
            }


            // The project's application type selects the provider: cloud uses SapCloudProvider, adhoc
            // uses SapAdHocProvider, all others use SapProvider.
            bool condiction1 = ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.ApplicationType == DrabeTix.Runtime.Base.ApplicationType.cloud;
            // At most one of the two flags is true. When both are false, the standard
            // SapFlowDataProvider is used.
            bool condiction2 = ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.ApplicationType == DrabeTix.Runtime.Base.ApplicationType.adhoc;
            //Provider must be created first, so now we set the dataprovider!
            //Distinguish between the 2 datacontainers SAPCloud and SAPIcc
            if (null == DataProvider || !(DataProvider.Model is SapFlowDataProvider && !condiction1 && !condiction2 || DataProvider.Model is SapCloudDataProvider && condiction1 || DataProvider.Model is SapAdHocDataProvider && condiction2))
            {
                // Reached when the current provider does not match the type. For example, a cloud
                // project with a SapFlowDataProvider gets a new cloud provider, while a cloud
                // project that already has a SapCloudDataProvider keeps it.
                DataProviderService myDataProviderService = Services.Resolve<DataProviderService>();
                FlowDataProviderID myDataProviderID = condiction1 ? FlowDataProviderID.SapCloudProvider : condiction2 ? FlowDataProviderID.SapAdHocProvider : FlowDataProviderID.SapProvider;

                IDataProvider provider = myDataProviderService.GetProvider(myDataProviderID);

                if (null == provider)
                {
                    if (this.MessageBoxService.IsInteractive)
                    {
                        var adsw = this.MessageBoxService.Show(Lorvidex.Data.Properties.Resources.CannotSwitchToSAPDataProvider, Lorvidex.Data.Properties.Resources.InternalError, MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                    return;
                }

                // The validation object is assigned before ChangeDataProvider, because that call
                // immediately asks the new provider for data.
                if (condiction1)
                {
                    ((SapCloudDataProvider)provider).SapConnectorValidation = ((ValidationAspect)this.Parent).SapConnectorValidation;
                }
                else if (condiction2)
                {
                    ((SapAdHocDataProvider)provider).SapConnectorValidation = ((ValidationAspect)this.Parent).SapConnectorValidation;
                }
                else
                {
                    ((SapFlowDataProvider)provider).SapConnectorValidation = ((ValidationAspect)this.Parent).SapConnectorValidation;
                }

                ChangeDataProvider(provider);
            }

            // The casts hold because the block above guarantees the model matches the application
            // type.
            if (condiction1)
            {
                ((SapCloudDataProvider)DataProvider.Model).Start();
            }
            else if (condiction2)
            {
                ((SapAdHocDataProvider)DataProvider.Model).Start();
            }
            else
            {
                ((SapFlowDataProvider)DataProvider.Model).Start();
            }

            this.CancelProcessingCommand.RaiseCanExecuteChanged();
            this.OpenDataFromSAPCommand.RaiseCanExecuteChanged();
            this.SendPropertyChanged("IsWaitingForData");
            this.SendPropertyChanged("IsWaitingForStart");
            this.SendPropertyChanged("OpenCaption");
            // Same short first interval as for file opening, so polling begins promptly after
            // Start.
            pollingTimer.Interval = TimeSpan.FromMilliseconds(100);
        }

        /// <summary>
        /// Switches to the learning provider while keeping a SapConnectorValidation. The object is
        /// read from the old learning provider, or else from vAspect, before ChangeDataProvider
        /// disposes the old provider.
        /// </summary>
        public void ImportDocumentsForTrain()
        {
            if (!CanImportDocumentsForTrain())
            {
                return;
            }

            if (null != dataProvider && dataProvider.Model is SapLearningDataProvider)
            {
                this.sapConnectorValidation = ((SapLearningDataProvider)dataProvider.Model).SapConnectorValidation;
            }
            else if (this.vAspect.HasSapConnectorValidation)
            {
                this.sapConnectorValidation = this.vAspect.SapConnectorValidation;
            }
            else
            {
                this.sapConnectorValidation = null;
            }

            // An existing learning provider is reused. Otherwise a new one is requested and
            // installed, which may close the open document first.
            if (null == DataProvider || !(DataProvider.Model is SapLearningDataProvider))
            {
                DataProviderService myDataProviderService = Services.Resolve<DataProviderService>();
                FlowDataProviderID myDataProviderID = FlowDataProviderID.SapLearningProvider;

                IDataProvider provider = myDataProviderService.GetProvider(myDataProviderID);

                if (null == provider)
                {
                    if (this.MessageBoxService.IsInteractive)
                    {
                        var adsw = this.MessageBoxService.Show(Lorvidex.Data.Properties.Resources.CannotSwitchToTestDataProvider, Lorvidex.Data.Properties.Resources.InternalError, MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                    return;
                }
                ChangeDataProvider(provider);
            }

            // A null value leaves vAspect's current validation untouched.
            if (null != this.sapConnectorValidation)
            {
                this.vAspect.SapConnectorValidation = this.sapConnectorValidation;
            }

            ((SapLearningDataProvider)DataProvider.Model).Start();

            this.CancelProcessingCommand.RaiseCanExecuteChanged();
            this.SendPropertyChanged("IsWaitingForData");
            this.SendPropertyChanged("IsWaitingForStart");
        }

        public bool CanImportDocumentsForTrain()
        {
            return CanOpenData();
        }

        /// <summary>
        /// save the value/state of the data context
        /// </summary>
        public void SaveData()
        {
            // Ad hoc providers always go through SaveNextData instead. A ScriptingException
            // rejects the document with code 2, and the context is then cleared as on success.
            try
            {
                if (this.DataProvider.Model is SapAdHocDataProvider)
                {
                    this.SaveNextData();
                    return; //alles muss ind saveNext passieren, um auf reject und Weiter "kein Klick" Taste zu crashen
                }

                if (!this.Save())
                {
                    return;
                }
            }
            catch (ScriptingException ex)
            {
                this.RejectInternal(ex.Message, 2);
            }

            // Clearing the context after the save starts polling, so the next document arrives
            // through the timer rather than being fetched here.
            this.DataContext = null;
            RaiseCommandUpdate();
        }

        /// <summary>
        /// can save the value/state of data context
        /// </summary>
        /// <returns></returns>
        public bool CanSaveData()
        {
            // Requires an open context whose CanSave allows it. CanSaveNextData uses the same
            // condition.
            return this.HasData && null != DataProvider && null != this.DataContext && this.DataContext.CanSave();
        }

        /// <summary>
        /// Verifys the save process and gets the next item from the dataprovider
        /// </summary>
        /// <returns></returns>
        public bool SaveNextDataWithCheck()
        {
            // Same sequence as SaveNextData, but reports false when the save was refused or
            // vetoed. After a ScriptingException rejection it still moves on and returns true.
            try
            {
                if (!this.Save())
                {
                    return false;
                }
            }
            catch (ScriptingException ex)
            {
                this.RejectInternal(ex.Message, 2);
            }

            //is for the "Weiter kein klick" problem
            if (this.DataProvider.Model is SapFlowDataProvider)
            {
                (this.DataProvider.Model as SapFlowDataProvider).State = FlowDataProviderState.Request;
            }
            if (this.DataProvider.Model is SapCloudDataProvider)
            {
                (this.DataProvider.Model as SapCloudDataProvider).State = FlowDataProviderState.Request;
            }
            if (this.DataProvider.Model is SapAdHocDataProvider)
            {
                (this.DataProvider.Model as SapAdHocDataProvider).State = FlowDataProviderState.Request;
            }
            if (this.DataProvider.Model is SapLearningDataProvider)
            {
                (this.DataProvider.Model as SapLearningDataProvider).State = FlowDataProviderState.Request;
            }

            // Flow, cloud, ad hoc and learning models were put back into Request above, the state
            // in which cancelling is allowed and the tick uses the short interval. Then the next
            // document is fetched directly.
            this.DataContext = this.DataProvider.GetNextData();
            RaiseCommandUpdate();
            // The Dsp test provider is reopened after each fetch, so it keeps offering documents.
            if (this.DataProvider.Model is DspFlowDataProvider)
            {
                (this.DataProvider.Model as DspFlowDataProvider).Open();
            }
            return true;
        }


        /// <summary>
        /// Verifys the save process and gets the next item from the dataprovider
        /// </summary>
        /// <returns></returns>
        public void SaveNextData()
        {
            // A refused save returns early and keeps the current document. A ScriptingException
            // rejects it with code 2 and still advances to the next document.
            try
            {

                if (!this.Save())
                {
                    return;
                }
            }
            catch (ScriptingException ex)
            {
                this.RejectInternal(ex.Message, 2);
            }

            // Each provider type that was found is put back into the Request state before the next
            // fetch.
            if (this.DataProvider.Model is SapFlowDataProvider)
            {
                (this.DataProvider.Model as SapFlowDataProvider).State = FlowDataProviderState.Request;
            }
            if (this.DataProvider.Model is SapCloudDataProvider)
            {
                (this.DataProvider.Model as SapCloudDataProvider).State = FlowDataProviderState.Request;
            }
            if (this.DataProvider.Model is SapAdHocDataProvider)
            {
                (this.DataProvider.Model as SapAdHocDataProvider).State = FlowDataProviderState.Request;
            }
            if (this.DataProvider.Model is SapLearningDataProvider)
            {
                (this.DataProvider.Model as SapLearningDataProvider).State = FlowDataProviderState.Request;
            }
            this.DataContext = this.DataProvider.GetNextData();
            RaiseCommandUpdate();
            if (this.DataProvider.Model is DspFlowDataProvider)
            {
                (this.DataProvider.Model as DspFlowDataProvider).Open();
            }
        }

        /// <summary>
        /// can save the value/state of data context and get the next element of the server
        /// </summary>
        /// <returns></returns>
        public bool CanSaveNextData()
        {
            return this.HasData && null != DataProvider && null != this.DataContext && this.DataContext.CanSave();
        }

        /// <summary>
        /// can save the value/state of data context without getting the next element of the server
        /// </summary>
        /// <returns></returns>
        public bool CanSkipNextData()
        {
            // Skipping is tied to the model's CanCancel flag, not to CanSave.
            return this.HasData && null != DataProvider && null != this.DataContext && this.DataContext.Model.CanCancel;
        }

        /// <summary>
        /// Save the Data of the Current Document
        /// </summary>
        /// <returns></returns>
        private bool Save()
        {
            // Returns false when saving is disabled, scripting vetoes, field errors are not
            // accepted, or the user declines the check dialog. Otherwise it returns the result of
            // the context's Save.
            if (!CanSaveData())//Save disabled:return false
            {
                return false;
            }

            //focus ist normalerweise auf dem letzten Feld, was es nicht verdient, übertragen zu werden...
            if (null != dataRoot)
            {
                // Deselects the item selected in the scope of the first document's last focusable
                // field before scripting and validation run.
                BusinessField focusable = this.dataRoot.Documents[0].GetLastFocusableField();
                if (null != focusable)
                {
                    focusable = focusable.SelectionScope.SelectedItem as BusinessField;
                    if (null != focusable)
                    {
                        focusable.IsSelected = false;
                    }
                }
            }

            // Scripting may refuse the save. A ScriptingException is not caught here but in the
            // calling save methods.
            if (!this.ScriptingClosing(DatapoolClosingMode.Save))
            {
                return false;
            }

            string checkmessage = null;

            // Cloud and ad hoc contexts use a two-step save with a server check. All other
            // contexts use the local field check and a plain save.
            if (this.DataContext.Model is SapCloudDataContext || this.DataContext.Model is SapAdHocDataContext)
            {
                System.Data.DataTable dt = new System.Data.DataTable();
                var mySapCloudDataContext = this.DataContext.Model as SapCloudDataContext;
                var mySapCloudAdHocDataContext = this.DataContext.Model as SapAdHocDataContext;

                if ((DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy as DalmeVia.Common.BobApplicationBase).CheckAvailable)
                {

                    // Results kept from a previous declined attempt are first marked as successful
                    // on their fields, before the new check overwrites them.
                    if (BusinessRoot.Checkprevious != null && BusinessRoot.Checkprevious.Count() > 0)
                    {
                        foreach (var entry in BusinessRoot.Checkprevious.Keys)
                        {
                            XmlBusinessField myBusinessField = this.dataRoot.Documents[0].GetBusinessField(entry);

                            if (null != myBusinessField)
                            {
                                myBusinessField.SetCheckResultSuccess(this.dataRoot.CheckResult[entry]);
                            }
                        }
                    }

                    checkmessage = "";
                    var saveresult =
                    this.dataRoot.GetDetailedFieldErrors();

                    int saveResult = 4;
                    int userresult = 1;
                    // The list box is switched before the first save and switched back only when
                    // the user declines the dialog.
                    this.scriptingService.ChangeListBox(true);
                    this.SendPropertyChanged("OpenCaption");
                    // First save call with the fixed arguments 4 and 1. Only a true result leads
                    // to the check results being filled and shown. A false result ends in return
                    // false below.
                    if (null == mySapCloudDataContext ? mySapCloudAdHocDataContext.Save(saveResult, dt, userresult) : mySapCloudDataContext.Save(saveResult, dt, userresult))
                    {
                        this.DataRoot.FillCheckResult();
                        foreach (string entry in this.DataRoot.CheckResult.Keys)
                        {
                            XmlBusinessField myBF = this.DataRoot.Documents[0].GetBusinessField(entry);
                            if (null != myBF)
                            {
                                myBF.SetCheckResultError(this.DataRoot.CheckResult[entry]);
                            }
                        }

                        Dictionary<string, List<string>> myFieldDict = new Dictionary<string, List<string>>();
                        // Without check results, the dialog lists the detailed field errors with a
                        // Custom_ prefix removed. Otherwise ConstructCheckResult merges both
                        // sources.
                        if (this.DataRoot.CheckResult == null || this.DataRoot.CheckResult.Count() == 0)
                        {
                            foreach (var pair in saveresult)
                            {
                                myFieldDict.Add(this.GetFieldName(pair.Key), new List<string> { pair.Value });
                            }
                        }
                        else
                        {
                            myFieldDict = ConstructCheckResult(saveresult);
                        }

                        // The map is rebuilt by inserting keys in sorted order. Each key's message
                        // list is carried over unchanged.
                        if (myFieldDict.Count > 0)
                        {
                            // sort the entries by field name
                            Dictionary<string, List<string>> myVeryFixedDictionary = new Dictionary<string, List<string>>();
                            myVeryFixedDictionary = myFieldDict;
                            List<string> myKeyset = myVeryFixedDictionary.Keys.ToList();
                            myKeyset.Sort();
                            myFieldDict = new Dictionary<string, List<string>>();
                            foreach (var entry in myKeyset)
                            {
                                myFieldDict.Add(entry, myVeryFixedDictionary.Where(x => x.Key == entry).FirstOrDefault().Value);
                            }

                            var win = new Lorvidex.Data.UI.SubmitDialog.SubmitErrorCheck();

                            win.LoadTreeView(myFieldDict);

                            bool ok = win.ShowDialog().Value;
                            // Declining keeps the document open and stores the current check
                            // results in the static Checkprevious, so the next attempt starts by
                            // marking them successful.
                            if (!ok)
                            {
                                this.scriptingService.ChangeListBox(false);
                                this.SendPropertyChanged("OpenCaption");
                                BusinessRoot.Checkprevious = this.dataRoot.CheckResult;
                                return false;
                            }

                            this.scriptingService.SendDatapoolClosed();
                            this.SendPropertyChanged("OpenCaption");
                            // Confirming sends the closed notification and repeats the save with
                            // the arguments 0 and 0, which is the result returned to the caller.
                            saveResult = 0;
                            return (null == mySapCloudDataContext ? mySapCloudAdHocDataContext.Save(saveResult, dt, 0) : mySapCloudDataContext.Save(saveResult, dt, 0));
                        }
                        else if (string.IsNullOrEmpty(checkmessage))
                        {
                            // With nothing to show, the document is saved directly with the same
                            // final arguments as after a confirmed dialog.
                            this.scriptingService.SendDatapoolClosed();
                            this.SendPropertyChanged("OpenCaption");
                            saveResult = 0;
                            return (null == mySapCloudDataContext ? mySapCloudAdHocDataContext.Save(saveResult, dt, 0) : mySapCloudDataContext.Save(saveResult, dt, 0));
                        }
                        else
                        {
                            return SaveAndCloseDatapool();
                        }
                    }

                    return false;
                }
                else
                {
                    // Projects without CheckAvailable skip the server check and only notify
                    // scripting and save.
                    return SaveAndCloseDatapool();
                }
            }
            else
            {
                // checkmessage is null here, so any field error leads to a yes/no question instead
                // of a silent refusal.
                if (!this.CheckSaveAndFieldErrors(ref checkmessage))
                {
                    return false;
                }

                return SaveAndCloseDatapool();
            }
        }

        /// <summary>
        /// Saves the datacontext and closes the datapool
        /// </summary>
        /// <returns></returns>
        public bool SaveAndCloseDatapool()
        {
            // Scripting is told the datapool is closed before the context saves. The caption is
            // refreshed because the cached count may be stale.
            this.scriptingService.SendDatapoolClosed();
            this.SendPropertyChanged("OpenCaption");
            return this.DataContext.Save();
        }

        /// <summary>
        /// Marks each checked field as erroneous, then builds the dialog map. Error entries are
        /// keyed by their name without the Custom_ prefix, and messages of leaf check results
        /// replace entries for the same field path.
        /// </summary>
        public Dictionary<string, List<string>> ConstructCheckResult(Dictionary<string, string> errorDict)
        {
            Dictionary<string, List<string>> myFieldDict = new Dictionary<string, List<string>>();

            foreach (string entry in this.DataRoot.CheckResult.Keys)
            {
                XmlBusinessField myBF = this.DataRoot.Documents[0].GetBusinessField(entry);
                if (null != myBF)
                {
                    myBF.SetCheckResultError(this.DataRoot.CheckResult[entry]);
                }
            }

            if (this.DataRoot.CheckResult == null || this.DataRoot.CheckResult.Count() == 0)
            {
                foreach (var pair in errorDict)
                {
                    myFieldDict.Add(this.GetFieldName(pair.Key), new List<string> { pair.Value });
                }
            }
            else
            {
                List<CheckResult> myErrorCheckresultList = new List<CheckResult>();
                // For example, the error map {Custom_Amount: "a"} gives Amount ["a"]. A leaf check
                // result whose path resolves to Amount with message "b" then replaces it, giving
                // Amount ["b"].
                foreach (var entry in this.DataRoot.CheckResult.Keys)
                {
                    foreach (var pair in errorDict)
                    {
                        string fieldname = this.GetFieldName(pair.Key);
                        // Error entries are added once. Repeated passes over the check-result keys
                        // and names that collapse to the same key are skipped, avoiding a
                        // duplicate-key exception.
                        if (!myFieldDict.ContainsKey(fieldname))
                        {
                            myFieldDict.Add(fieldname, new List<string> { pair.Value });
                        }
                    }

                    GetAllCheckResultsWithMessage(this.DataRoot.CheckResult[entry], myErrorCheckresultList);
                }

                foreach (var cr in myErrorCheckresultList)
                {
                    string fieldname = GetFieldPath(cr);
                    if (myFieldDict.ContainsKey(fieldname))
                    {
                        myFieldDict.Remove(fieldname);
                        myFieldDict.Add(fieldname, new List<string> { cr.Message });
                    }
                    else
                    {
                        myFieldDict.Add(fieldname, new List<string> { cr.Message });
                    }
                }
            }

            return myFieldDict;
        }

        /// <summary>
        /// Whenever the text occurs, the first seven characters are removed. For example,
        /// Custom_Total becomes Total, and a name without Custom_ is returned unchanged.
        /// </summary>
        public string GetFieldName(string FieldName)
        {
            if (FieldName.Contains("Custom_"))
            {
                FieldName = FieldName.Remove(0, 7);
            }

            return FieldName;
        }

        /// <summary>
        /// Depth-first walk. Only leaves with a non-empty message are collected. Leaves without a
        /// message and inner nodes are never added.
        /// </summary>
        private void GetAllCheckResultsWithMessage(CheckResult cr, List<CheckResult> lcr)
        {
            if (cr.Subfields.Count == 0 && cr.Message.Length > 0)
            {
                lcr.Add(cr);
                return;
            }
            else
            {
                foreach (CheckResult crn in cr.Subfields)
                {
                    GetAllCheckResultsWithMessage(crn, lcr);
                }
            }
        }

        /// <summary>
        /// Returns the nearest non-empty Path, starting at the result itself and moving up through
        /// its parents. Without one, it returns parent Field plus "." plus Field, for example
        /// Items.Price. Without a parent, or on any exception, it returns an empty string.
        /// </summary>
        private string GetFieldPath(CheckResult cr)
        {
            try
            {
                string fieldname = "";
                for (CheckResult crx = cr; crx != null; crx = crx.Parent)
                {
                    if (crx.Path.Length > 0)
                    {
                        fieldname = crx.Path;
                        break;
                    }
                }

                if (String.IsNullOrEmpty(fieldname))
                {
                    if (cr.Parent != null)
                    {
                        fieldname = cr.Parent.Field + "." + cr.Field;
                    }
                }

                return fieldname;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Returns true without asking when there is no root, no error and no message, or when the
        /// service is not interactive. An empty-string checkmessage makes it store the text and
        /// return false instead of asking.
        /// </summary>
        protected bool CheckSaveAndFieldErrors(ref string checkmessage)
        {
            if (null == DataRoot)
            {
                return true;
            }

            int fieldErrors = DataRoot.GetFieldErrorCount();

            if (fieldErrors != 0 || !string.IsNullOrEmpty(checkmessage))
            {
                if (MessageBoxService.IsInteractive)
                {
                    string caption = string.Format(Lorvidex.Data.Properties.Resources.Save, Meta.Title);

                    string message = string.Empty;
                    if (string.IsNullOrEmpty(checkmessage))
                    {
                        // Positive counts use the field resources: for example, 3 gives the plural
                        // text and 1 the singular text. Negative counts are shown as positive with
                        // the T resources: -3 uses the plural form, while -1 falls to the singular
                        // branch.
                        if (fieldErrors > 0)
                        {
                            if (fieldErrors > 1)
                            {
                                message += string.Format(Lorvidex.Data.Properties.Resources.TheCurrentJobHas0InvalidFields, fieldErrors);
                            }
                            else
                            {
                                message += string.Format(Lorvidex.Data.Properties.Resources.TheCurrentJobHas0InvalidField, fieldErrors);
                            }
                        }
                        else if (fieldErrors < -1)
                        {
                            message += string.Format(Lorvidex.Data.Properties.Resources.TheCurrentJobHas0InvalidTFields, -fieldErrors);
                        }
                        else
                        {
                            message += string.Format(Lorvidex.Data.Properties.Resources.TheCurrentJobHas0InvalidTField, -fieldErrors);
                        }
                    }
                    else
                    {
                        message = checkmessage;
                    }

                    if (checkmessage == null || checkmessage.Length > 0)
                    {
                        message += Lorvidex.Data.Properties.Resources.DoYouWantToSaveAnyway;

                        // Any answer other than Yes refuses the save.
                        if (MessageBoxService.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        checkmessage = message;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// cancel the value/state of the data context
        /// </summary>
        public void CancelNextData()
        {
            // Scripting must allow a skip-style close. A ScriptingException rejects with code 2
            // and fetches the next document instead. Only a successful model Cancel advances to
            // the next document.
            if (!this.CanCancelNextData())
            {
                return;
            }

            try
            {
                if (!this.ScriptingClosing(DatapoolClosingMode.Skip))
                {
                    return;
                }

                this.scriptingService.SendDatapoolClosed();
            }
            catch (ScriptingException e)
            {
                this.RejectInternalNextData(e.Message, 2);
                return;
            }

            if (this.DataContext.Model.Cancel())
            {
                if (this.DataProvider.Model is SapAdHocDataProvider)
                {
                    (this.DataProvider.Model as SapAdHocDataProvider).State = FlowDataProviderState.Request;
                }

                this.DataContext = this.DataProvider.GetNextData();
                // The static regid is cleared only after a successful cancel.
                SapConnectorValidation.regid = string.Empty;
            }

            RaiseCommandUpdate();
        }

        /// <summary>
        /// Skip the current document
        /// </summary>
        public void SkipNextData()
        {
            // Gated by CanCancelNextData, which is the same condition as CanSkipNextData. The
            // provider receives the current model and returns the context to show next.
            if (!this.CanCancelNextData())
            {
                return;
            }

            try
            {
                //if closing is denied, skipping is not allowed
                if (!this.ScriptingClosing(DatapoolClosingMode.Skip))
                {
                    return;
                }

                this.scriptingService.SendDatapoolClosed();
            }
            catch (ScriptingException e)
            {
                this.RejectInternalNextData(e.Message, 2);
                return;
            }

            if (this.DataProvider.Model is SapFlowDataProvider)
            {
                (this.DataProvider.Model as SapFlowDataProvider).State = FlowDataProviderState.Request;
            }
            if (this.DataProvider.Model is SapLearningDataProvider)
            {
                (this.DataProvider.Model as SapLearningDataProvider).State = FlowDataProviderState.Request;
            }
            this.DataContext = this.DataProvider.SkipNextData(this.DataContext.Model);

            RaiseCommandUpdate();
            if (this.DataProvider.Model is DspFlowDataProvider)
            {
                (this.DataProvider.Model as DspFlowDataProvider).Open();
            }
        }

        /// <summary>
        /// can cancel the value/state of data context and get the next element of the server
        /// </summary>
        /// <returns></returns>
        public bool CanCancelNextData()
        {
            return this.HasData && null != DataProvider && null != this.DataContext && this.DataContext.Model.CanCancel;
        }

        /// <summary>
        /// Ad hoc providers cancel through CancelNextData and move on directly. Other providers
        /// clear the context after a successful cancel, which restarts polling.
        /// </summary>
        public void Cancel()
        {
            if (this.DataProvider.Model is SapAdHocDataProvider)
            {
                this.CancelNextData();
                return;
            }
            trace.WriteFine($"Cancel Command");
            if (!this.CanCancel())
            {
                return;
            }

            if (this.DataContext.Model.Cancel())
            {
                this.DataContext = null;
            }

            RaiseCommandUpdate();
        }

        /// <summary>
        /// can cancel the value/state of data context - at least the data context tells to do so
        /// </summary>
        /// <returns></returns>
        public bool CanCancel()
        {
            return this.HasData && null != DataProvider && null != this.DataContext && this.DataContext.Model.CanCancel;
        }

        /// <summary>
        /// reload the value/state of the data context
        /// </summary>
        public void ReloadData()
        {
            // The model reloads before the provider is asked again. The DataContext setter then
            // closes and terminates the old context.
            trace.WriteFine($"Reload Command");
            if (!CanReloadData())
            {
                return;
            }

            this.DataContext.Model.Reload();
            this.DataContext = DataProvider.GetNextData();
            RaiseCommandUpdate();
        }

        /// <summary>
        /// can reload the value/state of data context
        /// </summary>
        /// <returns></returns>
        public bool CanReloadData()
        {
            return this.HasData && null != DataProvider && null != this.DataContext && this.DataContext.Model.CanReload;
        }

        /// <summary>
        /// reject the value/state of the data context
        /// </summary>
        public void RejectNextData()
        {
            // Shows the reject dialog, lets scripting approve the reject-style close, rejects the
            // model, optionally stores the reasons, and fetches the next document.
            trace.WriteFine($"Reject next data Command");
            if (!this.CanRejectNextData())
            {
                return;
            }

            DrabeTix.Runtime.Base.ApplicationType myApplicationType = ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.ApplicationType;
            // Cloud and ad hoc projects take reject actions from the profile's RejectReasons
            // table. The learning provider uses train-rejection instead. Everything else uses
            // locally configured reasons.
            bool rejectReasonFromDb = myApplicationType == DrabeTix.Runtime.Base.ApplicationType.cloud || myApplicationType == DrabeTix.Runtime.Base.ApplicationType.adhoc;

            // show the reject dialog
            Lorvidex.Controls.RejectReasonDialog dlg = new Lorvidex.Controls.RejectReasonDialog(rejectReasonFromDb);
            if (rejectReasonFromDb)
            {
                dlg.Actions.Clear();

                //Check in datatable if an entry exists in the column named ActionType
                //Insert it into actions
                foreach (DataRow dr in DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.CloudProfiledata.RejectReasons.Rows)
                {
                    // Uses the second column of each table row as the action text.
                    dlg.Actions.Add(dr[1].ToString()); //HoldReason
                    dlg.Reasons = LoadRejectReasons();

                }

            }
            else if (this.DataProvider.Model is SapLearningDataProvider)
            {
                dlg.RejectToTrain = true;
            }
            else
            {
                dlg.Reasons = LoadRejectReasons();
            }

            // Nothing happens unless the dialog returns OK.
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                //If scripting says no to datpoolclosing reject is not allowed
                try
                {
                    if (!this.ScriptingClosing(DatapoolClosingMode.Reject))
                    {
                        return;
                    }

                    this.scriptingService.SendDatapoolClosed();
                }
                catch (ScriptingException e)
                {
                    this.RejectInternalNextData(e.Message, 2);
                    return;
                }

                // A failed reject keeps the current document and only refreshes the commands.
                if (this.DataContext.Model.Reject(dlg.Reason, dlg.UserReason))
                {
                    //save reject reasons        
                    if (rejectReasonFromDb || dlg.UserReason == Lorvidex.Controls.RejectReasonDialog.OwnReason)
                    {
                        SaveRejectReasons(dlg.Reasons);
                    }
                    if (this.DataProvider.Model is SapFlowDataProvider)
                    {
                        (this.DataProvider.Model as SapFlowDataProvider).State = FlowDataProviderState.Request;
                    }
                    if (this.DataProvider.Model is SapAdHocDataProvider)
                    {
                        (this.DataProvider.Model as SapAdHocDataProvider).State = FlowDataProviderState.Request;
                    }
                    this.DataContext = DataProvider.GetNextData();
                }

                RaiseCommandUpdate();
            }
        }

        /// <summary>
        /// Used when scripting throws during skip, cancel or reject. After a successful reject it
        /// moves to the next document. Only SapFlowDataProvider is put back into Request first.
        /// </summary>
        public void RejectInternalNextData(string message, int code)
        {
            trace.WriteFine($"Reject internal, message: {message}");
            if (this.DataContext.Model.Reject(message, code))
            {
                if (this.DataProvider.Model is SapFlowDataProvider)
                {
                    (this.DataProvider.Model as SapFlowDataProvider).State = FlowDataProviderState.Request;
                }
                this.DataContext = DataProvider.GetNextData();
            }

            RaiseCommandUpdate();
        }

        /// <summary>
        /// Only rejects the model and leaves the context in place. Callers decide whether to clear
        /// it or move on.
        /// </summary>
        public void RejectInternal(string message, int code)
        {
            trace.WriteFine($"Reject internal, message: {message}");
            this.DataContext.Model.Reject(message, code);
        }

        /// <summary>
        /// Like RejectInternalNextData, but it leaves the provider state unchanged before fetching.
        /// </summary>
        public void RejectInternalStop(string message, int code)
        {
            trace.WriteFine($"Reject internal, message: {message}");
            if (this.DataContext.Model.Reject(message, code))
            {
                this.DataContext = DataProvider.GetNextData();
            }

            RaiseCommandUpdate();
        }

        /// <summary>
        /// Stops at the first empty entry. For example, with keys 0 and 1 set and key 2 empty, two
        /// reasons are returned even if key 3 has a value.
        /// </summary>
        private List<string> LoadRejectReasons()
        {
            ApplicationConfiguration conf = Lorvidex.Services.RootService.Instance.Resolve<Lorvidex.Services.ApplicationConfiguration>();

            List<string> reasons = new List<string>();

            for (int i = 0; i < MAX_REASON_COUNT; i++)
            {
                string reason = conf.GetValue<string>("DataEntry.RejectReason" + i.ToString(), "");
                if (reason == "")
                {
                    break;
                }
                reasons.Add(reason);
            }

            return reasons;
        }

        /// <summary>
        /// Writes at most six reasons. Extra list items are ignored, and keys beyond the list
        /// length keep their old values.
        /// </summary>
        private void SaveRejectReasons(List<string> reasons)
        {
            if (null == reasons)
            {
                return;
            }

            ApplicationConfiguration conf = Lorvidex.Services.RootService.Instance.Resolve<Lorvidex.Services.ApplicationConfiguration>();

            for (int i = 0; i < reasons.Count; i++)
            {
                if (i >= MAX_REASON_COUNT)
                {
                    break;
                }

                string reason = reasons[i];

                conf.SetValue("DataEntry.RejectReason" + i.ToString(), reason);
            }
        }

        /// <summary>
        /// can reject the value/state of data context
        /// </summary>
        /// <returns></returns>
        public bool CanRejectNextData()
        {
            // Users additionally need AllowRejectForUsers on the first output channel.
            bool enabled = this.HasData && null != DataProvider && null != this.DataContext && this.DataContext.Model.CanReject;
            if (enabled && this.IsIccUser)
            {
                enabled = ProjectManager.Instance.CurrentProject.Project.OutputChannels[0].Strategy.AllowRejectForUsers;
            }

            return enabled;
        }

        /// <summary>
        /// can close the data context
        /// </summary>
        /// <returns></returns>
        public bool CanCloseData()
        {
            // With no data, closing always succeeds. Otherwise the context must be ready and its
            // model must allow closing.
            if (!HasData)
            {
                return true;
            }

            return this.DataContext.IsReady && dataContext.Model.CanClose;
        }

        /// <summary>
        /// close the data context and show confirmation if scription wants it and user hits close
        /// </summary>
        /// <returns></returns>
        public bool CloseData()
        {
            // Returns false when the user or scripting declines, and true when there was nothing
            // to close or the close went through. It is also the veto path for role changes,
            // window closing, provider switches and project closing.
            trace.WriteFine($"Close Command");
            if (!this.CanCloseData())
            {
                return false;
            }

            if (null == this.DataContext)
            {
                return true;
            }

            // Flow providers that support cancel get the three-button question. Those that do not
            // get the two-button submit-or-stay question. Other providers always get three
            // buttons.
            if (DataProvider.Model is FlowDataProvider)
            {
                if (((FlowDataProvider)DataProvider.Model).SupportsCancel)
                {
                    if (!this.askCloseThreeButtons())
                    {
                        return false;
                    }
                }
                else
                {
                    if (!this.askCloseTwoButtons())
                    {
                        return false;
                    }
                }
            }
            else
            {
                // old behavior
                if (!this.askCloseThreeButtons())
                {
                    return false;
                }
            }

            // close
            this.DataContext.Model.Close();
            // Clearing the context would restart polling through the setter, so polling is stopped
            // explicitly right after.
            this.DataContext = null;

            this.StopPolling();

            return true;
        }

        /// <summary>
        /// Asks only when the document is modified and savable. OK runs the scripting save check,
        /// the field check and the save. A ScriptingException rejects the document and still allows
        /// closing.
        /// </summary>
        private bool askCloseTwoButtons()
        {
            string message = Lorvidex.Data.Properties.Resources.TheCurrentDocumentWillBeSubmittedToTheDestination;
            if (dataContext.Modified && this.DataContext.CanSave())
            {
                if (DataProvider.Model is FlowDataProvider)
                {
                    FlowDataProvider model = (FlowDataProvider)DataProvider.Model;
                    // A non-empty AskOnClose text from the flow provider replaces the default
                    // question.
                    if (model.AskOnClose != "")
                    {
                        message = model.AskOnClose;
                    }
                }

                MessageBoxResult askUser = MessageBoxService.Show(
                    message,
                    Meta.Title,
                    MessageBoxButton.OKCancel,
                    MessageBoxImage.Question);
                if (askUser == MessageBoxResult.Cancel)
                {
                    return false;
                }

                if (askUser == MessageBoxResult.OK)
                {
                    try
                    {
                        if (!this.ScriptingClosing(DatapoolClosingMode.Save))
                        {
                            return false;
                        }
                    }
                    catch (ScriptingException ex)
                    {
                        this.RejectInternal(ex.Message, 2);
                        return true;
                    }

                    string checkmessage = null;
                    if (!this.CheckSaveAndFieldErrors(ref checkmessage))
                    {
                        return false;
                    }

                    try
                    {
                        this.scriptingService.SendDatapoolClosed();
                    }
                    catch (ScriptingException ex)
                    {
                        this.RejectInternal(ex.Message, 2);
                        return true;
                    }

                    return this.DataContext.Save();
                }
            }

            return true;
        }

        /// <summary>
        /// Yes saves through the same steps as the two-button variant. No cancels the model through
        /// a skip-style close when it can cancel. Cancel keeps the document. An unmodified document
        /// closes without asking.
        /// </summary>
        private bool askCloseThreeButtons()
        {
            string message = Lorvidex.Data.Properties.Resources.IsYourWorkFinishedAndDoYouWantToSubmitTheDocumentSToTheDestination;

            if (DataProvider.Model is FlowDataProvider)
            {
                FlowDataProvider model = (FlowDataProvider)DataProvider.Model;
                if (model.AskOnClose != "")
                {
                    message = model.AskOnClose;
                }
            }

            if (dataContext.Modified && this.DataContext.CanSave())
            {
                MessageBoxResult askUser = MessageBoxService.Show(
                    message,
                    Meta.Title,
                    MessageBoxButton.YesNoCancel,
                    MessageBoxImage.Question);
                if (askUser == MessageBoxResult.Cancel)
                {
                    return false;
                }

                if (askUser == MessageBoxResult.Yes)
                {
                    try
                    {
                        if (!this.ScriptingClosing(DatapoolClosingMode.Save))
                        {
                            return false;
                        }
                    }
                    catch (ScriptingException ex)
                    {
                        this.RejectInternal(ex.Message, 2);
                        return true;
                    }

                    string checkmessage = null;
                    if (!this.CheckSaveAndFieldErrors(ref checkmessage))
                    {
                        return false;
                    }

                    try
                    {
                        this.scriptingService.SendDatapoolClosed();
                    }
                    catch (ScriptingException ex)
                    {
                        this.RejectInternal(ex.Message, 2);
                        return true;
                    }

                    return this.DataContext.Save();
                }
                else if (askUser == MessageBoxResult.No)
                {
                    if (this.DataContext.Model.CanCancel)
                    {
                        try
                        {
                            if (!this.ScriptingClosing(DatapoolClosingMode.Skip))
                            {
                                return false;
                            }
                        }
                        catch (ScriptingException ex)
                        {
                            this.RejectInternal(ex.Message, 2);
                            return true;
                        }

                        return this.DataContext.Model.Cancel();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// False means scripting refuses to let the datapool close in the given mode.
        /// </summary>
        private bool ScriptingClosing(DatapoolClosingMode mode)
        {
            return this.scriptingService.SendDatapoolClosing(mode);
        }

        /// <summary>
        /// Detaches the role, timer and window handlers attached in the constructor before the base
        /// terminates.
        /// </summary>
        protected override void OnTerminating()
        {
            RoleService.CurrentRoleChanged -= OnCurrentRoleChanged;
            RoleService.CurrentRoleChanging -= OnCurrentRoleChanging;

            if (null != this.pollingTimer)
            {
                this.pollingTimer.Tick -= OnPollingTimerTick;
            }

            if (null != System.Windows.Application.Current && null != System.Windows.Application.Current.MainWindow)
            {
                System.Windows.Application.Current.MainWindow.Closing -= OnApplicationClosing;
            }

            base.OnTerminating();
        }

        /// <summary>
        /// Write-only hook. Assigning a factory asks it to create its provider, and null is
        /// ignored.
        /// </summary>
        public BusinessDataProviderFactory UseDataProviderFactory
        {
            set
            {
                if (null != value)
                {
                    value.CreateProvider();
                }
            }
        }

        /// <summary>
        /// Stores the provider, disposing the previous one, and fetches the first data at once.
        /// </summary>
        public void ChangeDataProvider(BusinessDataProvider provider)
        {
            trace.WriteFine($"Change data provider");
            DataProvider = provider;
            RaiseCommandUpdate();

            //try to get next data
            DataContext = DataProvider.GetNextData();

            // In the Publisher role, the first fetched document is saved without user interaction
            // and the shell is then terminated, whether or not any data arrived.
            if (DalmeVia.Common.ProjectManager.Instance.Role == DalmeVia.Common.Role.Publisher)
            {
                if (this.DataContext != null)
                {
                    try
                    {
                        this.ScriptingClosing(DatapoolClosingMode.Save);
                        this.scriptingService.SendDatapoolClosed();
                        this.DataContext.Save();
                    }
                    catch (ScriptingException e)
                    {
                        this.RejectInternal(e.Message, 2);
                    }
                }

                Services.Resolve<Lorvidex.ShellApplication>().TerminateImmediately();
            }
        }

        /// <summary>
        /// The open document is closed first, and the switch is abandoned if that is declined. Null
        /// clears only the provider.
        /// </summary>
        public void ChangeDataProvider(IDataProvider provider)
        {
            if (this.HasData && !this.CloseData())
            {
                return;
            }

            if (null == provider)
            {
                DataProvider = null;
                return;
            }

            ChangeDataProvider(new BusinessDataProvider(Services, this, provider));

            // The state handler is attached after ChangeDataProvider, so a state change during the
            // first fetch does not reach it.
            if (provider is FlowDataProvider)
            {
                ((FlowDataProvider)this.DataProvider.Model).StateChanged += this.flowProvider_StateChanged;
            }
        }

        /// <summary>
        /// The provider is cleared first, so the following null context does not restart polling,
        /// because CanRefreshData needs a provider.
        /// </summary>
        public void ClearDataProvider()
        {
            this.DataProvider = null;
            this.DataContext = null;
        }

        public bool CanCloseProject()
        {
            return this.CloseData();
        }

        /// <summary>
        /// Forwards flow-provider state changes as ProviderStateChanged and refreshes all command
        /// and status bindings.
        /// </summary>
        private void flowProvider_StateChanged(object source, FlowDataProviderStateEventArgs e)
        {
            if (this.ProviderStateChanged != null)
            {
                this.ProviderStateChanged(this, new EventArgs());
            }

            RaiseCommandUpdate();
        }

        /// <summary>
        /// update all commands
        /// </summary>
        public void RaiseCommandUpdate()
        {
            ImportDocumentsForTrainCommand.RaiseCanExecuteChanged();
            OpenDataFromFileCommand.RaiseCanExecuteChanged();
            OpenDataFromSAPCommand.RaiseCanExecuteChanged();
            CloseDataCommand.RaiseCanExecuteChanged();
            SaveDataCommand.RaiseCanExecuteChanged();
            SaveNextDataCommand.RaiseCanExecuteChanged();
            SkipNextDataCommand.RaiseCanExecuteChanged();
            SendPropertyChanged("CancelNextDataCommand");
            CancelNextDataCommand.RaiseCanExecuteChanged();
            SendPropertyChanged("ReloadDataCommand");
            ReloadDataCommand.RaiseCanExecuteChanged();
            RejectNextDataCommand.RaiseCanExecuteChanged();
            SkipNextDataCommand.RaiseCanExecuteChanged();
            RefreshDataCommand.RaiseCanExecuteChanged();
            ToggleAllAmountsCommand.RaiseCanExecuteChanged();
            ToggleAllDayMonthCommand.RaiseCanExecuteChanged();
            ToggleAllDayYearCommand.RaiseCanExecuteChanged();

            SendPropertyChanged("HasData");
            SendPropertyChanged("IsPolling");
            SendPropertyChanged("ViewPolling");
            SendPropertyChanged("IsWaitingForStart");
            SendPropertyChanged("IsWaitingForData");
            SendPropertyChanged("PollingText");
            SendPropertyChanged("WaitingText");
            SendPropertyChanged("StopText");
            SendPropertyChanged("CanLearn");
            SendPropertyChanged("CanMarkForTrain");
            SendPropertyChanged("IsSkipVisible");
            SelectDataFromFlowCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The admin check in CanOpenDataFromSAP reads a role property, so its binding is
        /// refreshed.
        /// </summary>
        private void OnRolePropertiesChanged(object sender, EventArgs e)
        {
            SendPropertyChanged("CanOpenDataFromSAP");
        }

        /// <summary>
        /// ViewPolling and the flow-selection command depend on the role, so both are re-evaluated.
        /// </summary>
        private void OnCurrentRoleChanged(object sender, EventArgs e)
        {
            SendPropertyChanged("IsPolling");
            SendPropertyChanged("ViewPolling");

            SelectDataFromFlowCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A role switch is cancelled when the open document may be closed but the user or
        /// scripting declines.
        /// </summary>
        private void OnCurrentRoleChanging(object sender, CurrentRoleChangingEventArgs e)
        {
            if (this.CanCloseData() && !this.CloseData())
            {
                (e).Cancel = true;
            }
        }

        /// <summary>
        /// Window closing is cancelled when closing the open document is declined.
        /// </summary>
        private void OnApplicationClosing(object sender, CancelEventArgs e)
        {
            if (CanCloseData() && !this.CloseData())
            {
                ((CancelEventArgs)e).Cancel = true;
            }
        }

        /// <summary>
        /// Needs a provider and no open context. A newly started timer gets a 1-second first
        /// interval, and an already running timer keeps its interval.
        /// </summary>
        protected void StartPolling()
        {
            if (!this.CanRefreshData())
            {
                return;
            }

            if (!this.pollingTimer.IsEnabled)
            {
                this.pollingTimer.Interval = TimeSpan.FromSeconds(1);
                this.pollingTimer.Start();
            }

            this.SendPropertyChanged("IsPolling");
            this.SendPropertyChanged("ViewPolling");
            this.SendPropertyChanged("OpenCaption");
            this.SelectDataFromFlowCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Stopping keeps the current interval. The notifications are sent even when the timer was
        /// already stopped.
        /// </summary>
        protected void StopPolling()
        {
            if (this.pollingTimer.IsEnabled)
            {
                this.pollingTimer.Stop();
            }

            this.SendPropertyChanged("IsPolling");
            this.SendPropertyChanged("ViewPolling");
            this.SendPropertyChanged("OpenCaption");
            this.SelectDataFromFlowCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Runs once per tick while polling is enabled. A provider model that is not a
        /// FlowDataProvider uses the inactive interval.
        /// </summary>
        private void OnPollingTimerTick(object sender, EventArgs e)
        {
            //use a different interval to avoid black wholes if user interaction is required to init
            if (null != dataProvider && null != dataProvider.Model && this.dataProvider.Model is FlowDataProvider && ((FlowDataProvider)this.dataProvider.Model).State == FlowDataProviderState.Request)
            {
                // Fast polling while the flow provider is requesting. Initial, Stopping and
                // non-flow providers fall back to the slower inactive interval.
                this.pollingTimer.Interval = TimeSpan.FromSeconds(POLLING_INTERVAL);
            }
            else
            {
                this.pollingTimer.Interval = TimeSpan.FromSeconds(POLLING_INACTIVE_INTERVAL);
            }

            // The fetch happens only when a provider exists and no document is open. A fetched
            // document then stops the timer through the DataContext setter.
            if (this.CanRefreshData())
            {
                this.RefreshDataOnTimer();
            }
        }
    }
}
