/*
 * Keeps one process-wide ProjectManager that owns the persisted list of project slots
 * (descriptors), the plugin set, the stored database connection, the current project and a shared
 * NormFieldManager. The constructor hooks assembly resolution, loads plugins, sets the role and
 * colours, and then Load reads the descriptor file and pads it to at least fifty slots. Projects
 * enter a slot through CreateProject, through the cloud-profile Import, or through ImportBegin
 * followed by ImportEnd, and leave it through Delete; Export packs a slot into an archive. Role
 * gates most work: Unattended mode blocks database getters and makes Load and Save skip the
 * descriptor file. Lifecycle events let subscribers veto closing or deleting, and switching
 * projects needs CloseCurrentProject before SetCurrentProject.
 */
using DalmeVia.Common.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using DrabeTix.Runtime.Base;
using DalmeVia.Common;
using Microsoft.Win32;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Sitemap;
using System.Globalization;
using Bob;
using System.Threading;
using DrabeTix.Runtime.Link;
using DrabeTix.Runtime.Link.Connectors.SAP;
using ProjectBaseBCC;

namespace DalmeVia.Common
{
  /// <summary>
  /// Singleton: the private constructor is reached only through Instance, and Close clears the
  /// static field so that the next Instance access builds and loads a fresh manager.
  /// </summary>
  public class ProjectManager : IConfigureDatabase, IProjectManager
  {
    /// <summary>
    /// Built lazily by the DatabaseManager and DatabaseConnection getters from
    /// data.DatabaseConnection and then reused, so later changes to the stored connection do not
    /// reach an already built manager.
    /// </summary>
    private DatabaseManager databaseManager;

    /// <summary>
    /// Plugin type name that GetApplicationName returns for the scenario ADHOCAPPLICATION.
    /// </summary>
    public const string AdHocApplicationName = "AdHocApplication";
    public const string AdHocDocumentName = "AdHocDocument";

    private static ProjectManager instance = null;
    /// <summary>
    /// Load pads the descriptor list up to this many slots through initDescriptors.
    /// </summary>
    private static int MinimumDescriptorCount = 50;
    /// <summary>
    /// Read once, by the constructor: when true the new manager starts in Role.User instead of
    /// Role.Unattended. It therefore has to be set before the first Instance access, or before the
    /// first access after Close.
    /// </summary>
    private static bool initUserRole = false;
    #region Members

    public delegate void ProgressHandler(object sender, int e);
    public delegate void ProjectHandler(object sender, ProjectEventArgs e);
    public delegate void ProjectCloseHandler(object sender, ProjectCloseEventArgs e);
    public delegate void ProjectDeleteHandler(object sender, ProjectDeleteEventArgs e);
    public delegate void ProjectsSavedHandler(object sender, ProjectsEventArgs e);

    #endregion

    #region Events

    /// <summary>
    /// Raised by SetCurrentProject after the project and its NormFieldManager are in place; a
    /// handler that throws makes SetCurrentProject roll the activation back.
    /// </summary>
    public event ProjectHandler ProjectActivated;

    public event ProjectHandler ProjectDeleted;

    /// <summary>
    /// Raised by Delete before anything is cleared; a handler that sets Cancel on the args stops
    /// the deletion, and Delete then throws an exception carrying the args' Text.
    /// </summary>
    public event ProjectDeleteHandler ProjectDeleting;

    public event ProjectHandler ProjectClosed;

    /// <summary>
    /// Raised by CloseCurrentProject; setting Cancel makes it throw and leaves the current project
    /// unchanged.
    /// </summary>
    public event ProjectCloseHandler ProjectClosing;

    /// <summary>
    /// Raised by Save after the descriptor file is written, and also in Unattended mode, where
    /// nothing is written.
    /// </summary>
    public event ProjectsSavedHandler ProjectsSaved;

    #endregion

    #region Properties
    /// <summary>
    /// True from the first Instance access until Close resets the singleton; reading it never
    /// creates a manager.
    /// </summary>
    public static bool IsInstantiated
    {
      get
      {
        return instance != null;
      }
    }
    /// <summary>
    /// Appended verbatim, with no path separator, the first time ProjectsFolder is computed.
    /// Setting it after that has no effect, because the folder is cached.
    /// </summary>
    public static string HomePrefix { get; set; } = String.Empty;

    /// <summary>
    /// When set, every Instance access applies this culture name to the calling thread's culture
    /// and UI culture through InitCulture.
    /// </summary>
    public static string Culture { get; set; } = null;

    /// <summary>
    /// Public, static and mutable lookup from an integer key to a region or country label; the
    /// initializer order carries no meaning. A duplicate key in this initializer would make the
    /// type initializer throw.
    /// </summary>
    public static Dictionary<int, string> DSEClassifiers = new Dictionary<int, string> {
            { 0, "None" },
            { 1, "USA" },
            { 31, "Netherlands" },
            { 33, "France" },
            { 34, "Spain" },
            { 39, "Italy" },
            { 41, "Switzerland" },
            { 44, "England" },
            { 46, "Scandinavia" },
            { 48, "Poland" },
            { 49, "Germany" },
            { 90, "Turkey" },
            { 350, "Western Europe" },
            { 295, "Central Europe" },
            { 42, "Czechia" },
            { 385, "Croatia" },
            { 36, "Hungary" },
            { 386, "Slovenia" },
            { 376, "Andorra" },
            { 54, "Argentina" },
            { 61, "Australia" },
            { 43, "Austria" },
            { 994, "Azerbaijan" },
            { 32, "Belgium" },
            { 387, "Bosnia" },
            { 55, "Brazil" },
            { 359, "Bulgaria Cyrillic" },
            { 11, "Canada" },
            { 56, "Chile" },
            { 57, "Colombia" },
            { 45, "Denmark" },
            { 372, "Estonia" },
            { 358, "Finland" },
            { 30, "Greek" },
            { 852, "Hongkong" },
            { 354, "Iceland" },
            { 353, "Ireland" },
            { 371, "Latvia" },
            { 423, "Liechtenstein" },
            { 370, "Lithuania" },
            { 352, "Luxembourg" },
            { 52, "Mexico" },
            { 64, "Newzealand" },
            { 47, "Norway" },
            { 351, "Portugal" },
            { 40, "Romania" },
            { 7, "Russia Cyrillic" },
            { 381, "Serbia" },
            { 65, "Singapore" },
            { 421, "Slovakia" },
            { 27, "South Africa" },
            { 461, "Sweden" },
            { 380, "Ukraine Cyrillic" },
            { 58, "Venezuela" },
            { 375, "Belarus Cyrillic" },
            { 555, "South America" },
            { 60, "Malaysia" },
            { 66, "Thailand" },
            { 81, "Japan" },
            { 86, "China" },
            { 556, "South America Spanish" },
            { 585, "Central America" },
            { 75, "Cyrillic" },
            { 379, "Baltic" },
    };

    /// <summary>
    /// Filled by the constructor with built-in or saved colours. SaveCurrentFieldGroupColors
    /// indexes it directly, so every key it reads must be present.
    /// </summary>
    public Dictionary<BusinessFieldGroup, Color> GroupColors { get; set; } = new Dictionary<BusinessFieldGroup, Color>();
    /// <summary>
    /// Unattended is the most restricted mode here: the database getters throw, Load and Save skip
    /// the descriptor file, and ImportEnd leaves the disk layout and databases alone.
    /// </summary>
    public Role Role { get; set; } = Role.Unattended;
    private ITrace trace = TraceManager.GetTracer(typeof(ProjectManager));
    private string projfolder = string.Empty;
    /// <summary>
    /// Descriptor list file inside ProjectsFolder; Load and ReloadData read it and SaveRaw writes
    /// it.
    /// </summary>
    private string ProjectsFile
    {
      get
      {
        return Path.Combine(this.ProjectsFolder, "RdaProjects.rpj");
      }
    }
    /// <summary>
    /// Resolved once and cached in projfolder. The dispatch home is used if it exists; otherwise a
    /// fixed subfolder of CommonApplicationData is used, and then HomePrefix is appended. A missing
    /// home is thrown on purpose, so that it and a failing lookup share the same fallback. Example:
    /// with the home missing and HomePrefix "_b", the result is the fallback path ending in
    /// "RdaProject_b".
    /// </summary>
    public string ProjectsFolder
    {
      get
      {
        if (projfolder != string.Empty)
        {
          return projfolder;
        }
        string Folder = string.Empty;
        try
        {
          Folder = DispatchHelper.GetRdaProjectHome();
          if (!Directory.Exists(Folder))
          {
            throw new Exception("Directory " + Folder + " not found.");
          }
        }
        catch(Exception e1)
        {
          trace.WriteFine(e1);
          Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"AlraVia\DrabeTix Dispatch\data\config\RdaProject");
        }
        Folder += HomePrefix;
        trace.WriteFine("Projects folder: " + Folder);
        projfolder = Folder;
        return Folder;
      }
    }
    public event ProgressHandler progress;

    /// <summary>
    /// Passes the value to progress subscribers as it is. CreateProject reports 10 at each of its
    /// steps, so handlers receive a series of tens, not a running total.
    /// </summary>
    public void onProgress(int prog)
    {
      if (progress != null) { progress(this, prog); }
    }

    #region Creation and deletion

    /// <summary>
    /// Builds the project in a slot that is already chosen. It registers the plugin parts with
    /// PracticeManager, runs the strategy with no NormFieldManager set, saves the project and then
    /// the descriptor list. On any failure it restores the previous NormFieldManager and clears the
    /// descriptor before rethrowing, so a failed build does not keep the cleared manager.
    /// </summary>
    public ProjectDescriptor CreateProject(ProjectDescriptor descriptor, BaseApplicationStrategy strategy)
    {
      NormFieldManager backupManager = Instance.NormFieldManager;
      try
      {
        PracticeManager.Instance.RegisterBob();
        PracticeManagerICC.RegisterICC(PracticeManager.Instance);
        descriptor.Modification = "";

        // Cleared before Execute. The catch block restores backupManager; on success the manager
        // stays null until the caller, such as the name-based overload, builds a new one.
        Instance.NormFieldManager = null;
        strategy.Execute(descriptor.Project);
        onProgress(10);
        descriptor.Project.ApplicationStrategy = strategy;
        if (strategy is InvoiceApplicationStrategy)
        {
          string country = ((InvoiceDocumentTypeStrategy)descriptor.Project.OutputChannels[0].Strategy).Country.CountryCulture;
        }

        onProgress(10);
        // The project itself is saved first; Save then persists the descriptor list and raises
        // ProjectsSaved, though it swallows its own errors.
        descriptor.Project.Save();
        onProgress(10);
        Save();
        onProgress(10);

        onProgress(10);
        onProgress(10);
      }
      catch (Exception)
      {
        Instance.NormFieldManager = backupManager;
        descriptor.Clear();
        throw;
      }

      return descriptor;
    }

    public bool SingleDocumentProcessing { get; set; }

    /// <summary>
    /// A fresh GUID string is used as the name, so names from this overload do not clash with each
    /// other.
    /// </summary>
    public ProjectDescriptor CreateProject(BaseApplicationStrategy strategy)
    {
      string name = Guid.NewGuid().ToString();
      return CreateProject(strategy, name);
    }
    /// <summary>
    /// Takes the first free slot, or a newly appended one, stamps it with a description built from
    /// the current user name and the local short date and time, marks it in use and builds the
    /// project there. If building or NormFieldManager setup fails, the slot is marked free again
    /// and the exception propagates.
    /// </summary>
    public ProjectDescriptor CreateProject(BaseApplicationStrategy strategy, string name, bool createHotspots = true)
    {
      if (strategy == null)
        throw new ArgumentNullException("strategy");

      ProjectDescriptor freeProject = this.GetFreeProjectDescriptor();

      if (freeProject == null)
      {
        throw new Exception(DalmeVia.Common.Properties.Resources.ProjectManager_CreateProfile_ErrorNoFreeSlot);
      }

      freeProject.ClearFiles();

      freeProject.Description = string.Format("Created by {0} at {1} {2}.", Environment.UserName, DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString());
      freeProject.Name = name;
      freeProject.IsInUse = true;
      freeProject.CreateHotspots = createHotspots;
      ProjectDescriptor p = null;

      // DoEvents lets the Windows Forms message loop process pending messages around the long
      // build.
      Application.DoEvents();

      try
      {
        p = CreateProject(freeProject, strategy);
        // Needs the built project's first output channel or its configuration file, so it runs
        // only after the build has succeeded.
        InitializeNormfieldManager(p);
      }
      catch (Exception)
      {
        freeProject.IsInUse = false;
        throw;
      }

      Application.DoEvents();

      return p;
    }

    #endregion

    #region Plugins

    public PluginManager PluginManager { get; private set; }

    public static bool UseBoBFeatures
    {
      get { return true; }
    }

    #endregion
    #region ProjectManagerData Interface

    /// <summary>
    /// Ids of the slots marked in use, in descriptor-list order; free padding slots are left out.
    /// </summary>
    public string[] GetUsedProjectIds()
    {
      List<String> ids = new List<string>();
      foreach(ProjectDescriptor pd in ProjectDescriptors)
      {
        if (pd.IsInUse)
        {
          ids.Add(pd.Id);
        }
      }
      return ids.ToArray();
    }
    /// <summary>
    /// Holds everything SaveRaw persists: descriptors, database connection, reporting server and
    /// refresh cycle. Load and ReloadData replace this object wholesale, so a reference taken
    /// earlier to its Descriptors list goes stale.
    /// </summary>
    private ProjectManagerData data = new ProjectManagerData();
    public string ReportingServer
    {
      get { return data.ReportingServer; }
      set { data.ReportingServer = value; }
    }
    public BobFieldRuleTransform BobValidationNormalizer
    {
      get; set;
    }
    /// <summary>
    /// ImportEnd clears this at its start. Later, when configuring an invoice strategy, it copies
    /// link configurations and schedules from this object if it has been set again in between, or
    /// creates new SAP link configurations if it is still null.
    /// </summary>
    public InvoiceApplicationStrategy TempInvoiceApplicationStrategy { get; set; }

    public static bool InitUserRole { get => initUserRole ; set => initUserRole = value; }
    #endregion
    /// <summary>
    /// Applies Culture to the calling thread on every access, then lazily creates the singleton.
    /// The first access runs the whole constructor, including plugin loading and Load, and so can
    /// throw if the descriptor file cannot be read.
    /// </summary>
    public static ProjectManager Instance
    {
      get
      {
        if (!string.IsNullOrEmpty(Culture))
        {
          InitCulture(CultureInfo.CreateSpecificCulture(Culture));
        }
        if (instance == null)
        {
          instance = new ProjectManager();
        }


        return instance;
      }
    }

    public List<Type> Plugins
    {
      get
      {
        return PluginManager.Plugins;
      }
    }
    public List<Type> Applicationplugins
    {
      get
      {
        return PluginManager.Applicationplugins;
      }
    }
    public List<Type> Practicecontrolplugins
    {
      get
      {
        return PluginManager.Practicecontrolplugins;
      }
    }
    public List<Type> FunctionPlugins
    {
      get
      {
        return PluginManager.Functionplugins;
      }
    }
    public List<Type> PracticePlugins
    {
      get
      {
        return PluginManager.Practiceplugins;
      }
    }

    public bool ImportCanceled { get; set; }
    public bool HasScriptingDLL { get; set; }
    public int RefreshCycle
    {
      get
      {
        return data.RefreshCycle;
      }
      set
      {
        data.RefreshCycle = value;
      }
    }

    /// <summary>
    /// Sets both the formatting culture and the UI resource culture of the current thread only;
    /// other threads keep their own.
    /// </summary>
    public static void InitCulture(CultureInfo cultureInfo)
    {
      Thread.CurrentThread.CurrentCulture = cultureInfo;
      Thread.CurrentThread.CurrentUICulture = cultureInfo;
    }

    public bool OCCInstalled { get; private set; }

    /// <summary>
    /// Refuses access in Unattended mode, then builds the manager lazily from the stored connection
    /// settings.
    /// </summary>
    public DatabaseManager DatabaseManager
    {
      get
      {
        if (this.Role == Role.Unattended)
        {
          throw new Exception("No Database Access allowed in ICC usermode");
        }
        if (databaseManager == null)
        {
          databaseManager = new DatabaseManager(data.DatabaseConnection);
        }

        return databaseManager;
      }
    }

    /// <summary>
    /// Same role check as DatabaseManager and the same lazily built manager; it returns that
    /// manager's live connection.
    /// </summary>
    public DatabaseConnection DatabaseConnection
    {
      get
      {
        if (this.Role == Role.Unattended)
        {
          throw new Exception("No Database Access allowed in ICC usermode");
        }
        if (databaseManager == null)
        {
          databaseManager = new DatabaseManager(data.DatabaseConnection);
        }

        return databaseManager.DbConnection;
      }
    }

    /// <summary>
    /// Returns the stored connection settings, without the role check and without building a
    /// DatabaseManager, so it also works in Unattended mode.
    /// </summary>
    public DatabaseConnection DatabaseConnectionNoCheck
    {
      get
      {
        return data.DatabaseConnection;
      }
    }

    /// <summary>
    /// The resolver is hooked before LoadPlugins so that plugin dependencies in pluginsBob can be
    /// found while the plugins load. Role is settled before Load runs at the end, because Load
    /// skips the descriptor file in Unattended mode.
    /// </summary>
    private ProjectManager()
    {
      AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
      Assembly assembly = Assembly.GetExecutingAssembly();
      string pluginFolder = Path.Combine(Path.GetDirectoryName(assembly.Location), "pluginsBob");
      LoadPlugins(pluginFolder);
      string _ConfigFile = "Capture Center.traceconfig";
      string fn = Path.Combine(TraceManager.RootPath, _ConfigFile);
      if (!File.Exists(fn))
      {
        // The source path is relative, so it resolves against the process's current directory; the
        // copy happens only when the target is missing.
        string sorcePath = @"TraceConfig/Production/" + _ConfigFile;
        if (File.Exists(sorcePath))
        {
          File.Copy(sorcePath, fn);
        }
      }

      TraceConfigurator.ConfigureAndWatch(new FileInfo(fn));
      trace.WriteFine("Trace initialized from " + fn);

      if (initUserRole)
      {
        this.Role = Role.User;
      }

      // extractionMode is true only when the entry executable has one specific file name. It
      // becomes the save flag of SetDefaultFieldGroupColor, so only that executable writes the
      // default-colour setting to disk.
      bool extractionMode = false;
      assembly = Assembly.GetEntryAssembly();
      if (assembly != null)
      {
        if (Path.GetFileName(assembly.Location) == "Lorvidex.DalmeVia.Advanced.exe")
        {
          extractionMode = true;
        }
      }

      // The DefaultColor user setting chooses between the built-in colours and the colours stored
      // by SaveCurrentFieldGroupColors.
      if (DalmeVia.Common.Properties.Settings.Default.DefaultColor)
      {
        SetDefaultFieldGroupColor(extractionMode);
      }
      else
      {
        LoadCustomFieldGroupColor();
      }

      OCCInstalled = false;

      // Created before Load so that the cloud-profile path always finds an empty cache.
      loadedBobApplication = new Dictionary<string, BobApplicationBase>();

      Load();
    }

    /// <summary>
    /// Maps any failed assembly load to a file in pluginsBob next to this assembly, using only the
    /// simple name. Example: "Foo, Culture=neutral" is looked up as pluginsBob\Foo.dll. Returning
    /// null lets the runtime report the failure as usual.
    /// </summary>
    private Assembly CurrentDomain_AssemblyResolve(
            object sender, ResolveEventArgs args)
    {
        // ignore version and culture
        string requestedAssembly = args.Name.Split(new char[] { ',' })[0];
        string baseFolder = Path.GetDirectoryName(
                Assembly.GetExecutingAssembly().Location);
        string assemblyPath = Path.Combine(baseFolder, "pluginsBob", requestedAssembly + ".dll");
        if (File.Exists(assemblyPath))
        {
            return Assembly.LoadFile(assemblyPath);
        }
        return null;
    }

    /// <summary>
    /// Turns a cloud profile into a project slot. It reuses the slot whose name equals the
    /// application name (case-insensitive), or else takes a free one. The work runs only when a
    /// plugin manager with a cloud recognition type exists; otherwise it only traces. The project's
    /// channels are replaced by the application's channel, NormFieldManager is replaced, the
    /// serialized project becomes the slot's only in-memory project file, and the slot becomes
    /// current.
    /// </summary>
    public void Import(CloudProfileData profiledata, ApplicationInfoSAP info)
    {

      trace.WriteFinest("Enter: Import Cloud profile");
      BobValidationNormalizer = null;
      ProjectDescriptor profile = GetProjectDescriptorByName(info.ApplicationName);
      if (profile == null)
      {
        profile = GetFreeProjectDescriptor();
        if (profile == null)
        {
          throw new Exception("Import: Cannot import project. There is no free project slot more available.");
        }
      }

      if (this.PluginManager != null)
      {
        if (this.PluginManager.CloudRecoType != null)
        {
          trace.WriteFinest("Get new Project");
          Project proj = profile.Project;
          profile.Info = info;
          profile.Name = info.ApplicationName;

          proj.OutputChannels.Clear();
          trace.WriteFinest("Create application");
          
          // A result above zero means the custom fields name more than one step, which triggers
          // AddAdditionalStep below.
          int stepnum = GetStepNums(profiledata);
          
          // Step and last are both 0 here. A cached application for the same profile id is
          // returned as it is, with its earlier customisation.
          BobApplicationBase bab = GetBobApplication(info.ScenarioID, profiledata, 0,0 , info.ProfileID);
          //if more steps into one avalon prj
          if (stepnum > 0)
          {
            AddAdditionalStep(bab, profiledata);
          }
          

          trace.WriteFinest("Initialize project and outputchannel");

          bab.outputChannel.Strategy.DisplayCulture = profiledata.DisplayCulture.Name;
          proj.ApplicationStrategy = bab;
          bab.ApplicationType = DrabeTix.Runtime.Base.ApplicationType.cloud;
          proj.CloudProfiledata = profiledata;
          // The Clear above normally leaves the list empty, so the application's channel becomes
          // the only one; the guard keeps the add from happening if channels are present again.
          if (proj.OutputChannels.Count == 0)
          {
            proj.OutputChannels.Add(bab.outputChannel);
          }
          bab.Configure();

          // Replaces the manager-wide NormFieldManager; its configuration XML is stored on the
          // channel, so the serialized project below carries it.
          normfieldmanager = bab.GetNormFieldManager();
          
          bab.outputChannel.NormFieldComponents = normfieldmanager.CreateConfigurationXml();

          trace.WriteFinest("Create RdaProject file");
          string prjString = proj.GetSerializedProjectFile();

          profile.ProjectFiles.Clear();
          // The slot's in-memory files now hold only this entry. For an ICC application,
          // InitializeNormfieldManager therefore finds no configuration.xml here and reads it from
          // disk.
          profile.ProjectFiles.Add("rdaproject.rpj", prjString);

          trace.WriteFinest("Set current project");
          // Throws if a different project is already current; it returns early if the current
          // project has the same name.
          SetCurrentProject(profile);
        }
      }
      trace.WriteFinest("Leave: Import cloud profile");

    }

    /// <summary>
    /// Runs validation customisation again, for step 1 of 1, on an application that
    /// GetBobApplication has already customised for step 0. It then copies the cultures and custom
    /// field properties again.
    /// </summary>
    public void AddAdditionalStep(BobApplicationBase bab, CloudProfileData profiledata)
    {

      trace.WriteFinest("Customize Application Validation");
      bab.CustomizeApplicationValidation(profiledata.Settings, profiledata.Fields, profiledata.CustomFelder, 1, 1);
      CopyCultures(bab);
      CopyAllCustomProperties(bab);

    }

    /// <summary>
    /// Builds a new SAP data source and channel from the application's bob functions. Each
    /// function's data source field is inserted into the source, and the function's property
    /// objects are replaced by the channel's objects. With no functions, a default channel is
    /// created. In both cases the manager-wide NormFieldManager is replaced and its configuration
    /// XML is attached to the channel.
    /// </summary>
    private OutputChannel GetCloudChannel(BobApplicationBase bab)
    {

      SapDataSource source = new SapDataSource();
      bab.Configure(); 
      OutputGroup[] fields = bab.GetBobFunctions();

      OutputChannel oc;
      if (fields != null)
      {
        oc = new OutputChannel(source, bab.OutputChannelName);
        for (int i = 0; i < fields.Length; i++)
        {
          oc.CleanUpOutputFieldsCache();
          OutputGroup of = fields[i];
          source.InsertBobFunction(of.DataSourceField);
          CopyAllProperties(oc, of, false);
        }
      }
      else
      {
        oc = new OutputChannel();
      }

      normfieldmanager = bab.GetNormFieldManager();

      oc.NormFieldComponents = normfieldmanager.CreateConfigurationXml();

      return oc;
    }
    /// <summary>
    /// For the given field, and for each direct child when it is a group, copies the automation,
    /// common and presentation values into the channel's objects for the same data source field,
    /// then assigns those channel objects back to the field. With onlycustom set, only names
    /// starting with "Custom_" are handled, but a group's children are still visited when the group
    /// itself is skipped. Only one level of children is walked.
    /// </summary>
    private void CopyAllProperties(OutputChannel oc, OutputField of, bool onlycustom)
    {
        if (!onlycustom || of.Name.StartsWith("Custom_"))
        {
            AutomationProperties op = oc.GetAutomationProperties(of.DataSourceField);
            PresentationProperties pes = oc.GetPresentationProperties(of.DataSourceField);
            CommonProperties parameter = oc.GetCommonProperties(of.DataSourceField);

            CopyProperties(of.AutomationProperties, op);
            CopyProperties(of.CommonProperties, parameter);
            CopyProperties(of.PresentationProperties, pes);

            of.AutomationProperties = op;
            of.CommonProperties = parameter;
            of.PresentationProperties = pes;
        }
        OutputGroup group = of as OutputGroup;
        if (group != null)
        {
            foreach (OutputField ofield in group.Fields)
            {
                if (!onlycustom || ofield.Name.StartsWith("Custom_"))
                {
                    AutomationProperties op = oc.GetAutomationProperties(ofield.DataSourceField);
                    PresentationProperties pes = oc.GetPresentationProperties(ofield.DataSourceField);
                    CommonProperties parameter = oc.GetCommonProperties(ofield.DataSourceField);

                    CopyProperties(ofield.AutomationProperties, op);
                    CopyProperties(ofield.CommonProperties, parameter);
                    CopyProperties(ofield.PresentationProperties, pes);

                    ofield.AutomationProperties = op;
                    ofield.CommonProperties = parameter;
                    ofield.PresentationProperties = pes;

                }
            }
        }
    }

    /// <summary>
    /// Reads a string array property named Cultures from the IEE application object by reflection
    /// and stores it on the channel strategy, separated by spaces. Example: {"de-DE", "en-US"}
    /// becomes "de-DE en-US". The property must exist and hold a string array, or the cast or the
    /// lookup fails.
    /// </summary>
    private void CopyCultures(BobApplicationBase bab)
    {
      var ieeapp = bab.GetIEEApplication();
      string[] cultures = (string[])ieeapp.GetType().GetProperty("Cultures").GetValue(ieeapp);
      bab.outputChannel.Strategy.Cultures = string.Join(" ", cultures);
    }

    /// <summary>
    /// Makes sure each bob function's field is in the channel's data source, inserting missing ones
    /// (the cast requires a SapDataSource). It then copies only the Custom_ properties of each
    /// function and its children.
    /// </summary>
    private void CopyAllCustomProperties(BobApplicationBase bab)
    {
      var f = bab.outputChannel.DataSource.GetFields();
      foreach (OutputGroup of in bab.GetBobFunctions())
      {
        if (!f.Contains(of.DataSourceField))
        {
          ((SapDataSource)bab.outputChannel.DataSource).InsertBobFunction(of.DataSourceField);
        }
        CopyAllProperties(bab.outputChannel, of, true);
      }
    }
    /// <summary>
    /// Returns the highest STEP value minus one over the custom field rows, or 0 when there are no
    /// rows or no STEP column. Example: STEP values 1, 2 and 2 give 1. The cell is unboxed directly
    /// to int, so a DBNull or a non-Int32 value throws.
    /// </summary>
    private int GetStepNums(CloudProfileData profiledata)
    {
      int stepnum = 0;
      for (int i = 0; i < profiledata.CustomFelder.Rows.Count; i++)
      {
        DataRow row = profiledata.CustomFelder.Rows[i];
        if (profiledata.CustomFelder.Columns.Contains("STEP"))
        {
          int nextstepnum = (int)row["STEP"] - 1;
          if (nextstepnum > stepnum)
          {
            stepnum = nextstepnum;
          }
        }
      }

      return stepnum;
    }
    /// <summary>
    /// Returns null when there is no plugin manager or no cloud recognition type. Otherwise it
    /// looks in a cache keyed by profile id, or by "AdHoc" when the id is null. On a miss it
    /// creates the plugin whose type name matches the scenario's mapping, builds its cloud channel
    /// and document strategy, and customises it. Only instances built with profile data are cached,
    /// so calls without profile data build a new instance each time.
    /// </summary>
    public BobApplicationBase GetBobApplication(string scenarioId, CloudProfileData profiledata, int stepnum, int lastnum, string profileid)
    {

      BobApplicationBase bab = null;
      if (this.PluginManager != null)
      {
        if (this.PluginManager.CloudRecoType != null)
        { 
          string key = profileid == null ? "AdHoc" : profileid;
        
          if (key != null && loadedBobApplication.ContainsKey(key))
          {
            bab = loadedBobApplication[key];
          }
          else
          {
            trace.WriteFine("GetBobApplication: " + scenarioId);
            string app_name = GetApplicationName(scenarioId);
            string language_l = "WESTERN_EUROPE";
            try
            {
              // Plugin types are matched by simple type name, and the first match wins; the
              // language is always the same fixed technical id.
              foreach (Type plugin in Instance.Applicationplugins)
              {
                if (plugin.Name == app_name)
                {
                  trace.WriteFinest("Create Instance of " + app_name);
                  bab = Activator.CreateInstance(plugin, new object[] { RsoApi.LanguageKnowledge.Instance.GetLanguageByTechnicalId(language_l), true }) as BobApplicationBase;
                  break;
                }
              }
            }
            catch (Exception ex)
            {
              trace.WriteError(ex);
              // Wraps any plugin constructor failure with the plugin name. A name that matches no
              // plugin falls through to MissingPlugin below instead.
              throw new Exception("Error initializing Plugin " + app_name + "\n", ex);
            }
            if (bab == null)
            {
              string text = "Missing plugin:'" + app_name + "'";
              trace.WriteError(text);
              throw new MissingPlugin(text);
            }

            // The channel is built first; SetDocumentProperties then runs, and the resulting
            // documentType becomes the channel's strategy before validation is customised.
            bab.outputChannel = this.GetCloudChannel(bab);


            bab.SetDocumentProperties();
            
            bab.outputChannel.Strategy = bab.documentType;


            if (profiledata != null)
            {
              trace.WriteFinest("Customize Application Validation");
              bab.CustomizeApplicationValidation(profiledata.Settings, profiledata.Fields, profiledata.CustomFelder, stepnum, lastnum);
              this.CopyCultures(bab);
              this.CopyAllCustomProperties(bab);
              
              // Reached only after the ContainsKey miss above, so Add meets a new key.
              this.loadedBobApplication.Add(key, bab);
            }
          }

          trace.WriteFinest("GetBobApplication done");
        }
      }
      return bab;
    }
    /// <summary>
    /// Imports and installs new project
    /// </summary>
    /// <param name="file">The filename to import </param>
    /// <param name="newName">New name. Pass string.empty if origianl project name should be used</param>
    /// <param name="componentsToImport">Project components to import </param>
    /// <param name="project">The ProjectDescriptor to import to</param>
    /// <param name="overrideExistingProject">The overriden existing project flag</param>
    /// <param name="skipSetupEnvironment">If true setUp environment is skiped</param>
    /// <summary>Imports and sets the environment up (the validation module's repository migration).</summary>
    public void Import(string file, string newName, ProjectImportExportComponents componentsToImport, ProjectDescriptor project, bool overrideExistingProject)
    {
      Import(file, newName, componentsToImport, project, overrideExistingProject, false);
    }

    public void Import(string file, string newName, ProjectImportExportComponents componentsToImport, ProjectDescriptor project, bool overrideExistingProject, bool skipSetupEnvironment)
    {
      Dictionary<string, string> projectFiles = null;
      string backupFolder = string.Empty;
      ImportBegin(file, out backupFolder, out projectFiles);
      // Every flag here means "keep". When overrideExistingProject is false all of them are true,
      // so ImportEnd, given a null project, throws ProjectExistsException for an in-use slot with
      // the same name. When it is true all of them are false, and that slot is cleared and reused.
      ProjectImportExportComponents overrideComponents = new ProjectImportExportComponents
      {
        Application = !overrideExistingProject,
        DownloadedDBs = !overrideExistingProject,
        RecipientDB = !overrideExistingProject,
        TrainingData = !overrideExistingProject,
        FeedbackData = !overrideExistingProject
      };
      ImportEnd(file, newName, componentsToImport, overrideComponents, project, skipSetupEnvironment, projectFiles, backupFolder, null);
    }
    /// <summary>
    /// First half of an archive import. It checks the file, writes the descriptor file first for an
    /// Admin when that file does not exist yet and OCCInstalled is false, and resets
    /// ImportCanceled. The listed entries (project info, project file, configuration, schema,
    /// transform and the csvtables folder) are unzipped into memory, keyed by name. Outside
    /// Unattended mode the whole profile is also unpacked to a folder returned in tempDir, which is
    /// null otherwise.
    /// </summary>
    public void ImportBegin(string file, out string tempDir, out Dictionary<string, string> projectFiles)
     {
      if (!File.Exists(file))
      {
        trace.WriteError("Import: File not found. " + file);
        throw new Exception("Import: File not found. " + file);
      }

      if (this.Role == Role.Admin && !File.Exists(this.ProjectsFile) && !this.OCCInstalled)
      {
        SaveRaw();
      }

      ImportCanceled = false;

      // Decompress files
      trace.WriteFinest("Import: Decompress files");
      Zipper zipper = new Zipper();
      List<String> filter = new List<string>("projectinfo.xml,rdaproject.rpj,configuration.xml,datainput.xsd,renamesap.xsl,csvtables\\".Split(','));
      projectFiles = zipper.UnzipToStreamArray(file, filter);
      tempDir = null;
      if (this.Role != Role.Unattended)
      {
        tempDir = ImportExport.UnpackProfile(file);
      }
    }

    /// <summary>
    /// Second half of an archive import. It picks the target slot, moves the unpacked files into
    /// the slot's home directory, puts the slot id in place of the archive's id, reloads and
    /// configures the project, imports the databases and saves. progressDelegate, when given,
    /// receives 10, 20, 30, 40, 50 and 80 along the way. A failure while reloading, configuring or
    /// saving deletes the slot again before rethrowing.
    /// </summary>
    public void ImportEnd(string file, string newName,
      ProjectImportExportComponents componentsToImport,
      ProjectImportExportComponents componentsToKeep,
      ProjectDescriptor project, bool skipSetupEnvironment,
      Dictionary<string, string> projectFiles, string tempDir, SetProgressDialogPercentage progressDelegate)
    {
      if (progressDelegate != null)
      {
        progressDelegate(10);
      }
      
      string _application_name = newName;
      // An empty newName falls back to the archive's file name: "Orders.zip" gives "Orders".
      if (_application_name == string.Empty)
      {
        _application_name = Path.GetFileNameWithoutExtension(file);
      }

      this.TempInvoiceApplicationStrategy = null;

      ProjectDescriptor _free_project = project;
      // If project is null find free project or existing project slot
      if (_free_project == null)
      {
        // Only a used slot with this name counts as existing; otherwise any free slot is taken.
        _free_project = GetProjectDescriptorByName(_application_name, true);
        if (_free_project == null)
        {
          // Get free project
          _free_project = GetFreeProjectDescriptor();
          if (_free_project == null)
          {
            throw new Exception("Import: Cannot import project. There is no free project slot more available.");
          }
        }
        else
        {
          if (componentsToKeep.Application == true)
          {
            throw new ProjectExistsException("Import: Project exists.");
          }
          else
          {
            // The keep flags are set before Clear. KeepHotspots on a bob strategy is reset to
            // false right after it, while the other keep flags stay as set.
            var strategy = _free_project.Project.ApplicationStrategy as InvoiceApplicationStrategy;
            _free_project.Project.ApplicationStrategy.KeepHotspots = true;
            if (strategy != null)
            {
              strategy.KeepTrainingData = componentsToKeep.TrainingData;
              strategy.KeepDownloadData = componentsToKeep.DownloadedDBs;
            }
            var bobStrategy = _free_project.Project.ApplicationStrategy as BobApplicationBase;
            if (bobStrategy != null)
            {
              bobStrategy.KeepHotspots = true;
              bobStrategy.KeepZENRATORData = componentsToKeep.FeedbackData;
            }
            _free_project.Clear();
            if (bobStrategy != null)
            {
              bobStrategy.KeepHotspots = false;
            }
            
          }
        }
      }

      // Import to proper directory
      string _home_dir = _free_project.HomeDirectory;

      // The in-memory archive entries become the slot's project files; in Unattended mode they are
      // the only copy, because nothing is moved to disk.
      _free_project.ProjectFiles = projectFiles;
      trace.WriteFinest(string.Format("Import: Import into {0}.", _home_dir));

      if (progressDelegate != null)
      {
        progressDelegate(20);
      }

      ProjectInfo info = ImportExport.ReadProjectInfo(projectFiles);

      // Copy files if not User mode
      if (this.Role != Role.Unattended)
      {
        try
        {
          // Clean folder
          trace.WriteFinest("Import: Clean folder");
          // Deletion failures are only traced; the move below then overwrites any files that
          // remain with the same names.
          if (Directory.Exists(_home_dir) && this.Role != Role.Unattended)
          {
            Directory.Delete(_home_dir, true);
          }
        }
        catch (Exception ex)
        {
          trace.WriteError(ex);
        }

        if (!Directory.Exists(_home_dir) && this.Role != Role.Unattended)
        {
          Directory.CreateDirectory(_home_dir);
        }

        try
        {
          MoveDirectoryDeep(tempDir, _home_dir);
        }
        catch (Exception ex)
        {
          trace.WriteError(ex);
          throw;
        }
      }

      if (progressDelegate != null)
      {
        progressDelegate(30);
      }

      if (componentsToImport.ProfileXml)
      {
        //do not use previous name 
        BobApplicationBase bab = CreateBobApplication(_home_dir);
        if (bab != null)
        {
          CreateProject(bab, newName, false);
        }
        else
        {
          trace.WriteError("Cannot create BobApplication from imported data");
          return;
        }
      }
      else
      {
        if (this.Role == Role.Unattended)
        {
          // In Unattended mode the archive id is replaced only in the in-memory project info text.
          // Example: Uid "JobClass5" imported into slot "JobClass12" turns every "JobClass5" there
          // into "JobClass12". Otherwise ProjectInfo.Replace is given the project file path with
          // Unicode encoding, as it is given the sitemap paths with UTF-8 below.
          projectFiles["projectinfo.xml"] = projectFiles["projectinfo.xml"].Replace(info.Uid, _free_project.Id);
        }
        else
        {
          // Read string from file
          string rdaString = _free_project.RdaProjectFile;

          // Replace Id in string
          info.Replace(rdaString, Encoding.Unicode, info.Uid, _free_project.Id);
        }

        // Replace Id in archive recon file
        string archiveRecognitionSitemapFileName = Path.Combine(_home_dir, "Recognition.dfsdsp");
        if (File.Exists(archiveRecognitionSitemapFileName))
        {
          info.Replace(archiveRecognitionSitemapFileName, Encoding.UTF8, info.Uid, _free_project.Id);
        }

        // Replace Id in archive export file
        string archiveExportSitemapFileName = Path.Combine(_home_dir, "Export.dfsdsp");
        if (File.Exists(archiveExportSitemapFileName))
        {
          info.Replace(archiveExportSitemapFileName, Encoding.UTF8, info.Uid, _free_project.Id);
        }

        // Renaming sitemaps and removing old help files act on files in the home directory, which
        // exist only outside Unattended mode.
        if (this.Role != Role.Unattended)
        {
          // Rename sitemaps
          trace.WriteFinest("Import: Rename sitemaps");

          // Rename download sitemap
          info.Rename(info.DownloadSitemapFileName, _free_project);

          // Rename export sitemap
          info.Rename(info.ExportSitemapFileName, _free_project);

          // Rename recognition sitemap
          info.Rename(info.RecognitionSitemapFileName, _free_project);

          // Delete help files
          trace.WriteFinest("Import: Delete old help files");
          info.deleteOldHelpFiles(info.RecognitionSitemapFileName, _free_project);
        }
      }

      if (progressDelegate != null)
      {
        progressDelegate(40);
      }

      // The name comes from newName or the file name; description and modification come from the
      // archive's project info.
      _free_project.Name = _application_name;
      _free_project.Description = info.Description;
      _free_project.Modification = info.Modification;
      _free_project.IsInUse = true;
      _free_project.Enabled = true;

      // Import into project
      try
      {
        _free_project.ReloadProject();
      }
      catch (Exception ex)
      {
        // ImportCanceled is true only during this cleanup Delete, so code that runs inside Delete,
        // such as ProjectDeleting handlers, can tell an import rollback from an ordinary deletion.
        ImportCanceled = true;
        Delete(_free_project);
        ImportCanceled = false;
        trace.WriteError(ex);
        throw;
      }
      
      if (project != null)
      {
        Project proj = project.Project;
      }

      Project _free_prj = _free_project.Project;

      // An invoice strategy first gets link configurations and keep flags; then any strategy
      // configures its environment. A CancelImport and any other failure take the same rollback
      // path.
      if (!skipSetupEnvironment)
      {
          // Configure environment
          trace.WriteFinest("Import: Configure environment");
          try
          {
              InvoiceApplicationStrategy invapp = _free_prj.ApplicationStrategy as InvoiceApplicationStrategy;
              if (invapp != null)
              {
                  if (TempInvoiceApplicationStrategy == null)
                  {
                      invapp.ExtractionLinkConfiguration = new LinkConfiguration(new SAPLinkConfiguration());
                      invapp.DownloadLinkConfiguration = new LinkConfiguration(new SAPLinkConfiguration());
                  }
                  else
                  {
                      invapp.ExtractionLinkConfiguration = TempInvoiceApplicationStrategy.ExtractionLinkConfiguration;
                      invapp.ExtractionLinkSchedule = TempInvoiceApplicationStrategy.ExtractionLinkSchedule;
                      invapp.DownloadLinkConfiguration = TempInvoiceApplicationStrategy.DownloadLinkConfiguration;
                      invapp.DownloadLinkSchedule = TempInvoiceApplicationStrategy.DownloadLinkSchedule;
                  }

                  invapp.KeepTrainingData = componentsToKeep.TrainingData;
                  invapp.KeepDownloadData = componentsToKeep.DownloadedDBs;
              }
              
              _free_prj.ApplicationStrategy.ConfigureEnvironment(_free_prj);
          }
          catch (CancelImport ex)
          {
              ImportCanceled = true;
              Delete(_free_project);
              ImportCanceled = false;
              trace.WriteError(ex);
              throw ex;
          }
          catch (Exception ex)
          {
              ImportCanceled = true;
              Delete(_free_project);
              ImportCanceled = false;
              trace.WriteError(ex);
              throw;
          }
      }
      else
      {
        trace.WriteFinest("Import: Configure environment skiped!");
      }
      // Set whether environment setup ran or was skipped.
      _free_prj.RepositoryVersion = 1;

      if (progressDelegate != null)
      {
        progressDelegate(50);
      }

      // Import download tables
      if (this.Role != Role.Unattended)
      {
        // Both folders live in the project home, where the archive contents were moved.
        // ImportDatabases loads them and deletes _DownloadTables afterwards.
        string backupFolder = Path.Combine(_free_project.GetProjectHome(), "_DownloadTables");
        string backupFolderCsv = Path.Combine(_free_project.GetProjectHome(), "CsvTables");
        ImportDatabases(_free_project, componentsToImport, backupFolder, backupFolderCsv, null);
        // Save project
        trace.WriteFinest("Import: Save project and regenerate project");
        try
        {
          // Save project and generate it (as file)
          _free_project.Project.Save(false, false);
        }
        catch (Exception ex)
        {
          ImportCanceled = true;
          Delete(_free_project);
          ImportCanceled = false;
          trace.WriteError(ex);
          throw;
        }
      }
      else
      {
        trace.WriteFine("Import: User mode - projects are not generated.");
        trace.WriteFine("Import: Redirecting csv sources if necessary");
        trace.WriteFine("Import: Deleting database backup directory");
        // In Unattended mode no database is imported; the backup folder is only removed if it
        // exists.
        string backupFolder = Path.Combine(_free_project.GetProjectHome(), "_DownloadTables");
        if (Directory.Exists(backupFolder)) { Directory.Delete(backupFolder, true); }
      }

      if (progressDelegate != null)
      {
        progressDelegate(80);
      }

      // ModificationCount rises once per import. Save then persists the descriptor list, except in
      // Unattended mode, where it only raises ProjectsSaved.
      _free_prj.ModificationCount++;
      Save();
      // Write log entry
      trace.WriteInfo("Imported application '" + _application_name + "' (" + _free_project.Id + ") containing '" + componentsToImport.ToString() + "' from file " + file);

    }

    /// <summary>
    /// Reads the first scenario_id element anywhere in Profile.xml, maps it to a plugin type name
    /// and, on a match, creates the application and applies the profile document to its
    /// BobApplication. The second constructor argument is false here, where GetBobApplication
    /// passes true. Returns null when no plugin matches; a missing file or a missing scenario_id
    /// element throws.
    /// </summary>
    private BobApplicationBase CreateBobApplication(string destFolder)
    {
      string filename = Path.Combine(destFolder, "Profile.xml");
      XmlDocument doc = new XmlDocument();
      doc.Load(filename);

      string scenario = doc.SelectSingleNode("//scenario_id").InnerXml;
      string app_name = GetApplicationName(scenario);
      foreach (Type plugin in Applicationplugins)
      {
        if (plugin.Name == app_name)
        {
          string language_l = "WESTERN_EUROPE";
          RsoApi.Language _language = RsoApi.LanguageKnowledge.Instance.GetLanguageByTechnicalId(language_l);
          //Get application
          BobApplicationBase app = Activator.CreateInstance(plugin, new object[] { _language, false }) as BobApplicationBase;
          BobApplication ba = app.documentType.BobApplication;
          IXRARIX.Runtime.IESConfiguration c = new IXRARIX.Runtime.IESConfiguration();
          c.CustomizeApplication(doc, null, ba);
          return app;
        }
      }

      return null;
    }

    /// <summary>
    /// Moves files by copying with overwrite and then deleting, recurses into subdirectories and
    /// finally removes the emptied source folder. The file pass is retried once after a one-second
    /// pause, and a second failure rethrows. Read-only is cleared first because File.Delete fails
    /// on read-only files.
    /// </summary>
    private void MoveDirectoryDeep(string srcDirectory, string destDirectory)
    {
      // The file list is taken once, before the retry loop, so a retry walks the same list.
      string[] files = Directory.GetFiles(srcDirectory);

      bool wasRetryingAccess = false;
      while (true)
      {
        try
        {
          // Move files
          foreach (string filename in files)
          {
            // remove attribute ReadOnly before moving the file
            if ((File.GetAttributes(filename) & FileAttributes.ReadOnly) != 0)
            {
              File.SetAttributes(filename, File.GetAttributes(filename) & ~(FileAttributes.ReadOnly));
            }
            string destFilename = Path.Combine(destDirectory, Path.GetFileName(filename));
            File.Copy(filename, destFilename, true);
            File.Delete(filename);
          }

          break;
        }
        catch (Exception)
        {
          // Retry once
          if (wasRetryingAccess)
          {
            throw;
          }
          else
          {
            wasRetryingAccess = true;
            System.Threading.Thread.Sleep(1000);
            continue;
          }
        }
      }

      // Move directories
      string[] directories = Directory.GetDirectories(srcDirectory);

      foreach (string dirName in directories)
      {
        string destName = Path.Combine(destDirectory, Path.GetFileName(dirName));
        if (!Directory.Exists(destName))
        {
          Directory.CreateDirectory(destName);
        }

        MoveDirectoryDeep(dirName, destName);
      }

      // A non-recursive delete: it works because every file and subfolder has been moved out
      // above.
      Directory.Delete(srcDirectory);
    }

    /// <summary>
    /// Loads table CSVs from CsvTables and then from _DownloadTables, whichever exist. Training and
    /// feedback data come only from _DownloadTables, by component flag, and that folder is deleted
    /// afterwards. CSV file paths are then fixed and every table is flagged modified. Progress goes
    /// 10, then 50 only when _DownloadTables exists, then 100; database access throws in Unattended
    /// mode.
    /// </summary>
    public void ImportDatabases(ProjectDescriptor descriptor, ProjectImportExportComponents components, string backupFolder, string backupFolderCsv, SetProgressDialogPercentage progressDelegate)
    {
      trace.WriteFinest("Import: mode != User, import download tables");

      // Import download tables
      if (progressDelegate != null)
      {
        progressDelegate(10);
      }
      if (Directory.Exists(backupFolderCsv))
      {
        importRdaDbTables(descriptor, backupFolderCsv, components);
      }
      if (Directory.Exists(backupFolder))
      {
          importRdaDbTables(descriptor, backupFolder, components);

          trace.WriteFinest("Import: Download tables imported.");

          if (progressDelegate != null)
          {
              progressDelegate(50);
          }

          // Import training data
          if (components.TrainingData == true)
          {
              descriptor.Project.ImportArtRepository(backupFolder);
              trace.WriteFinest("Import: ART repository imported.");
              descriptor.Project.ImportActRepositories(backupFolder);
              trace.WriteFinest("Import: all ACT repositories imported.");
          }

          // Import feedback data
          if (components.FeedbackData == true)
          {
              descriptor.Project.ImportFeedbackData(backupFolder);
              trace.WriteFinest("Import: Feedback data imported.");
          }

          // Remove workfolder
          trace.WriteFine("Import: Deleting database backup directory");
          // Retries once a second. After ten failures the first exception caught is rethrown.
          // Example: a folder locked for about three seconds is removed on the fourth attempt.
          int maxRetries = 10;
          Exception firstException = null;
          while (Directory.Exists(backupFolder))
          {
              try
              {
                  Directory.Delete(backupFolder, true);
              }
              catch (Exception ex)
              {
                  if (firstException == null) { firstException = ex; }
                  Thread.Sleep(1000);
                  maxRetries--;
                  if (maxRetries == 0) { throw firstException; }
              }
          }          
      }

      // Correct path in csv table if directory was moved
      redirectCsvSources(descriptor);

      // Force rebuild of database
      foreach (Table table in descriptor.Project.Tables)
      {
        // Every table in the project is flagged, imported or not.
        table.Modified = true;
      }

      if (progressDelegate != null)
      {
        progressDelegate(100);
      }

      trace.WriteInfo("Imported databases containing '" + components.ToString() + "' into application '" + descriptor.Name + "' (" + descriptor.Id + ")");
    }

    /// <summary>
    /// A table is written when it is an ISAM table marked Export and RecipientDB is requested, or
    /// when it is not marked Export and DownloadedDBs is requested; an Export table from any other
    /// source is skipped. The CSV name drops every "&lt;id&gt;_" from the table name:
    /// JobClass3_Vendor becomes Vendor.csv.
    /// </summary>
    private void exportRdaDbTables(ProjectDescriptor project, string backupFolder, ProjectImportExportComponents components)
    {
      foreach (Table table in project.Project.Tables)
      {
        if ((table.Source == SourceType.ISAM && table.Export == true && components.RecipientDB == true) ||
          (table.Export == false && components.DownloadedDBs == true))
        {

          string filePath = Path.Combine(backupFolder, table.Name.Replace(project.Id + "_", "") + ".csv");
          DBImExport.exportToCSVfile(Instance.DatabaseConnection.SqlConnection, table.Name, filePath);
          trace.WriteFinest("exportRdaDbTables: " + Path.GetFileName(filePath) + " exported!");
        }
        else
        {
          trace.WriteFinest("exportRdaDbTables: table '" + table.Name + "' willingly omitted!");
        }
      }
    }

    /// <summary>
    /// Selects tables like exportRdaDbTables but without the ISAM condition. Files are found by
    /// suffix: table JobClass3_Vendor searches "*Vendor.csv", so any file whose name ends that way
    /// matches, and the first one returned is imported. A missing file is a warning for Export
    /// tables and only a fine trace otherwise.
    /// </summary>
    private void importRdaDbTables(ProjectDescriptor freeProject, string backupFolder, ProjectImportExportComponents components)
    {
      foreach (Table table in freeProject.Project.Tables)
      {
        if ((table.Export == true && components.RecipientDB == true) ||
          (table.Export == false && components.DownloadedDBs == true))
        {

          string filename = table.Name.Replace(freeProject.Id + "_", "") + ".csv";
          string searchPattern = "*" + filename;
          string[] fileList = Directory.GetFiles(backupFolder, searchPattern);
          if (fileList.Length > 0)
          {
            DBImExport.importFromCSV(Instance.DatabaseConnection, table.Name, fileList[0]);
            trace.WriteFinest("importRdaDbTables: file " + Path.GetFileName(fileList[0]) + " imported!");
          }
          else if (table.Export == true)
          {
            trace.WriteWarning("importRdaDbTables: file " + filename + " missing!");
          }
          else
          {
            trace.WriteFine("importRdaDbTables: file " + filename + " not available!");
          }
        }
      }
    }

    /// <summary>
    /// Only CSV tables whose file no longer exists are redirected into the project's CsvTables
    /// folder. Example: DatabaseTableName "JobClass3_Rates" in slot JobClass3 becomes "_Rates",
    /// then "Rates.csv" after trimming.
    /// </summary>
    private void redirectCsvSources(ProjectDescriptor freeProject)
    {
      foreach (Table table in freeProject.Project.Tables)
      {
        if (table.Source == SourceType.CSV)
        {
          // If file does not exists adjust path and name
          if (!File.Exists(table.ImportSettings.FileName))
          {
            string path = Path.Combine(freeProject.GetProjectHome(), "CsvTables");
            string file = table.ImportSettings.DatabaseTableName.Replace(freeProject.Id, "");
            file = file.TrimStart('_') + ".csv";
            table.ImportSettings.FileName = Path.Combine(path, file);
          }
        }
      }
    }

    private void addCsvSourcesToFilter(List<string> filter)
    {
    }
    public bool LearningDataExist(ProjectDescriptor projectDescriptor)
    {
      // Delegates to the project, so the descriptor must have a loaded project.
      return projectDescriptor.Project.LearningDataExist();
    }

    public bool FeedbackDataExist(ProjectDescriptor projectDescriptor)
    {
      return projectDescriptor.Project.FeedbackDataExist();
    }

    /// <summary>
    /// Packs the profile folder into an archive. It first refreshes descriptor data from hotspots,
    /// writes the project info and dumps the selected tables and data into _DownloadTables. The
    /// folder is recreated empty first, so CSVs from an earlier export are not packed again. It is
    /// removed only after a successful zip. Progress goes 10, 30, 60, 100.
    /// </summary>
    /// <summary>Exports without the size check and without a progress dialog (the validation module's repository migration).</summary>
    public void Export(ProjectDescriptor projectDescriptor, string file, ProjectImportExportComponents components)
    {
      Export(projectDescriptor, file, components, false, null);
    }

    public void Export(ProjectDescriptor projectDescriptor, string file, ProjectImportExportComponents components, bool checkApplicationSize, SetProgressDialogPercentage progressDelegate)
    {
      if(progressDelegate != null)
      {
        progressDelegate(10);
      }

      // Set file filter pattern
      string pattern = @"*.bin|*.zipprofile";
      // With Application false, a longer list of extensions (project, sitemap, schema, text and
      // backup files among them) goes to ZipDirectoryToDest instead of the two archive extensions
      // alone.
      if (components.Application == false)
      {
        pattern = @"*.bin|*.zipprofile|*.xsd|*.inputs|*.sitemap|*.guidanceSitemapSettings|*.bak|*.ipj|*.upj|*.ipx|*.txt|*.xsl";
      }

      trace.WriteFinest(string.Format("Export (1) into {0}", file));

      Project prj = projectDescriptor.Project;

      InvoiceApplicationStrategy invStrategy = prj.ApplicationStrategy as InvoiceApplicationStrategy;
      if (invStrategy != null)
      {
        invStrategy.UpdateDescriptorFromHotSpots(projectDescriptor);
      }	  

      // Write project info file
      trace.WriteFinest("Write ProjectInfo file");
      ProjectInfo info = new ProjectInfo(projectDescriptor);
      info.Description = projectDescriptor.Description;
      info.Modification = projectDescriptor.Modification;
      info.Type = components.ToString();
      Serializer.SerializeToXmlFile(info, ProjectInfo.GetProjectInfoFileName(projectDescriptor), Encoding.UTF8, Instance.Plugins.ToArray());

      if (progressDelegate != null)
      {
        progressDelegate(30);
      }
      
      // Make sure _backupFolder exists and is empty
      string _backupFolder = "_DownloadTables";
      // _DownloadTables sits next to the project file, inside the folder handed to the zipper
      // below.
      string _filepath = Path.Combine(Path.GetDirectoryName(projectDescriptor.RdaProjectFile), _backupFolder);
      if (Directory.Exists(_filepath))
      {
        Directory.Delete(_filepath, true);
      }
      Directory.CreateDirectory(_filepath);

      trace.WriteFinest("Export: BackupFolder cleaned and created");

      // Export download tables
      exportRdaDbTables(projectDescriptor, _filepath, components);

      trace.WriteFinest("Export: Download tables exported.");


      if (components.TrainingData == true)
      {
        // Each repository is exported only when it reports data.
        if (prj.CheckIfARTDatabaseHasData() == true)
        {
          prj.ExportArtRepository(_filepath);
          trace.WriteFinest("Export: ART repository exported.");
        }
        if (prj.CheckIfACTDatabaseHasData() == true)
        {
          prj.ExportActRepositories(_filepath);
          trace.WriteFinest("Export: all ACT repositories exported.");
        }
      }
      if (components.FeedbackData == true)
      {
        if (prj.FeedbackDataExist() == true)
        {
          prj.ExportFeedbackData(_filepath);
        }
      }

      if (progressDelegate != null)
      {
        progressDelegate(60);
      }

      // Compress files and save them as new file
      trace.WriteFinest("Export: Compress files");
      Zipper zipper = new Zipper();
      try
      {
          zipper.ZipDirectoryToDest(Path.GetDirectoryName(projectDescriptor.RdaProjectFile), file, pattern, checkApplicationSize);
          if (Directory.Exists(_filepath)) { Directory.Delete(_filepath, true); }
      }
      catch (Exception ex)
      {
        trace.WriteError(ex);
        throw;
      }

      if (progressDelegate != null)
      {
        progressDelegate(100);
      }

      trace.WriteInfo("Exported application '" + projectDescriptor.Name + "' (" + projectDescriptor.Id + ") containing '" + components.ToString() + "' to file " + file);
    }

    #endregion

    #region Project Management Methods

    /// <summary>
    /// Returns the first slot not in use, in list order. When all slots are in use it appends a new
    /// one with the next free profile name and id and the home directory "&lt;id&gt;_Steps". The
    /// new slot reaches disk only with the next Save.
    /// </summary>
    public ProjectDescriptor GetFreeProjectDescriptor()
    {
      foreach (ProjectDescriptor projectDescriptor in ProjectDescriptors)
      {
        if (!projectDescriptor.IsInUse)
        {
          return projectDescriptor;
        }
      }

      string projectName = GetNewProjectName();
      string projectId = GetNewProjectId();
      var descriptor = new ProjectDescriptor(projectName, projectId, projectId, true, GetHomeDirectory(projectId));

      data.Descriptors.Add(descriptor);
      return descriptor;
    }

    /// <summary>
    /// Each pass checks the current candidate against in-use ids and, on a clash, moves it to
    /// JobClass{i}. The first pass sets JobClass1 again, so a clash there costs one extra pass.
    /// Example: JobClass1 and JobClass2 in use gives JobClass1, JobClass1, JobClass2, then
    /// JobClass3, which is free. After 1000 clashing passes, the last candidate is returned.
    /// </summary>
    private string GetNewProjectId()
    {
      string candidate = "JobClass1";
      bool notfound;

      for (int i = 1; i <= 1000; i++)
      {
        notfound = false;
        foreach (ProjectDescriptor item in Instance.ProjectDescriptors)
        {
          if (item.IsInUse && item.Id == candidate)
          {
            candidate = $"JobClass{i}";
            notfound = true;
            break;
          }
        }
        if (!notfound)
        {
          break;
        }

      }
      return candidate;
    }

    /// <summary>
    /// Same search as GetNewProjectId, over names with the Profile prefix.
    /// </summary>
    private string GetNewProjectName()
    {
      string candidate = "Profile1";
      bool notfound;

      for (int i = 1; i <= 1000; i++)
      {
        notfound = false;
        foreach (ProjectDescriptor item in Instance.ProjectDescriptors)
        {
          if (item.IsInUse && item.Name == candidate)
          {
            candidate = $"Profile{i}";
            notfound = true;
            break;
          }
        }
        if (!notfound)
        {
          break;
        }

      }
      return candidate;
    }

    /// <summary>
    /// Also sets the static ExtractionMode when the AppDomain's friendly name is one specific
    /// executable name. A new PluginManager replaces any earlier one.
    /// </summary>
    public void LoadPlugins(string pluginFolder)
    {
      if (AppDomain.CurrentDomain.FriendlyName == "Lorvidex.DalmeVia.Advanced.exe")
      {
        ExtractionMode = true;
      }
      PluginManager = new PluginManager(pluginFolder);
    }

    /// <summary>
    /// Writes the whole data object as Unicode XML to ProjectsFile with no role check; Save adds
    /// the Unattended guard and the saved event.
    /// </summary>
    public void SaveRaw()
    {
      Serializer.SerializeToXmlFile(data, ProjectsFile, Encoding.Unicode, null);
    }
    
    /// <summary>
    /// Errors are shown through Helper.ShowError and not rethrown, so callers do not see them.
    /// </summary>
    public void Save()
    {
      try
      {
        // Save project data
        if (this.Role != Role.Unattended)
        {
          SaveRaw();
        }

        OnProjectsSaved();
      }
      catch (Exception ex)
      {
        Helper.ShowError(ex);
      }
    }

    /// <summary>
    /// Reads the descriptor file only outside Unattended mode, when the server home is available
    /// and the file exists; otherwise the default data is kept. Both branches pad the list to
    /// MinimumDescriptorCount. A read failure is shown and rethrown, which aborts the constructor
    /// and the Instance access that started it.
    /// </summary>
    private void Load()
    {
      trace.WriteFine("Value of DispatchHelper.ServerHomeIsAvailable: '" + DispatchHelper.ServerHomeIsAvailable() + "'");
      trace.WriteFine("Value of File.Exists(ProjectsFile): '" + File.Exists(ProjectsFile) + "'");
      if (this.Role != Role.Unattended && DispatchHelper.ServerHomeIsAvailable() && File.Exists(this.ProjectsFile))
      {
        try
        {
          data =
              (ProjectManagerData)Serializer.DeserializeFromXmlFile(this.ProjectsFile, typeof(ProjectManagerData),
                  Encoding.Unicode, new Type[0]);
          trace.WriteFine("Projects loaded");

          initDescriptors();
          if (trace.IsFinestEnabled)
          {
            foreach (ProjectDescriptor pd in data.Descriptors)
            {
              trace.WriteFinest(string.Format("{0} isInUse: {1}", System.IO.Path.GetFileName(pd.RecognitionSitemapFileName), pd.IsInUse));
            }
          }
        }
        catch (Exception ex)
        {
          Helper.ShowError(ex);
          throw;
        }
      }
      else
      {
        initDescriptors();
      }
    }

    /// <summary>
    /// Replaces data from the file with no role check and without padding the descriptor list.
    /// </summary>
    public void ReloadData()
    {
      data =
              (ProjectManagerData)Serializer.DeserializeFromXmlFile(this.ProjectsFile, typeof(ProjectManagerData),
                  Encoding.Unicode, new Type[0]);
    }
    /// <summary>
    /// Appends slots numbered on from the current count. Example: 12 loaded descriptors gain
    /// Profile13/JobClass13 through Profile50/JobClass50, each with home "&lt;id&gt;_Steps". With
    /// fifty or more, nothing changes.
    /// </summary>
    private void initDescriptors()
    {
      if (data.Descriptors.Count < MinimumDescriptorCount)
      {
        for (int i = data.Descriptors.Count + 1; i <= MinimumDescriptorCount; ++i)
        {
          data.Descriptors.Add(new ProjectDescriptor(string.Format("Profile{0}", i), string.Format("JobClass{0}", i), string.Format("JobClass{0}", i), true, GetHomeDirectory(string.Format("JobClass{0}", i))));
        }
      }
    }

    /// <summary>
    /// Example: "JobClass7" gives ProjectsFolder\JobClass7_Steps.
    /// </summary>
    private string GetHomeDirectory(string projectId)
    {
      return Path.Combine(ProjectsFolder, projectId + @"_Steps");
    }

    /// <summary>
    /// Compares only the file name of the sitemap, case-insensitively, with each slot's
    /// recognition, export and input sitemap names; the first slot that matches any of them wins.
    /// </summary>
    public ProjectDescriptor GetProjectDescriptor(ISitemap sm)
    {
      if (sm == null)
        throw new ArgumentNullException("sm");
      foreach (ProjectDescriptor pd in this.ProjectDescriptors)
      {
        string recon = Path.GetFileName(pd.RecognitionSitemapFileName);
        string export = Path.GetFileName(pd.ExportSitemapFileName);
        string download = Path.GetFileName(pd.InputSitemapFileName);
        string filename = Path.GetFileName(sm.Filename);
        if (filename.Equals(recon, StringComparison.InvariantCultureIgnoreCase))
        {
          return pd;
        }
        if (filename.Equals(export, StringComparison.InvariantCultureIgnoreCase))
        {
          return pd;
        }
        if (filename.Equals(download, StringComparison.InvariantCultureIgnoreCase))
        {
          return pd;
        }
      }
      return null;
    }

    /// <summary>
    /// Case-insensitive id match; id must not be null, because Equals is called on it.
    /// </summary>
    public ProjectDescriptor GetProjectDescriptor(string id)
    {
      foreach (ProjectDescriptor pd in this.ProjectDescriptors)
      {
        if (id.Equals(pd.Id, StringComparison.InvariantCultureIgnoreCase))
        {
          return pd;
        }
      }
      return null;
    }

    /// <summary>
    /// Falls back to "Profile" plus the id's last two characters when no slot matches. Example:
    /// "JobClass12" gives "Profile12". The id needs at least two characters for Substring.
    /// </summary>
    public string GetProjectDescriptorName(string id)
    {
      foreach (ProjectDescriptor pd in this.ProjectDescriptors)
      {
        if (id.Equals(pd.Id, StringComparison.InvariantCultureIgnoreCase))
        {
          return pd.Name;
        }
      }
      return "Profile" + id.Substring(id.Length - 2);
    }

    public ProjectDescriptor GetProjectDescriptorByName(string name)
    {
      return GetProjectDescriptorByName(name, false);
    }
    /// <summary>
    /// With isused true, a same-named slot that is not used is passed over and the scan goes on, so
    /// a later used slot with that name can still match.
    /// </summary>
    public ProjectDescriptor GetProjectDescriptorByName(string name, bool isused)
    {
      foreach (ProjectDescriptor pd in this.ProjectDescriptors)
      {
        if (name.Equals(pd.Name, StringComparison.InvariantCultureIgnoreCase))
        {
          if (isused == true)
          {
            if (pd.IsUsed())
            {
              return pd;
            }
          }
          else
          {
            return pd;
          }
        }
      }
      return null;
    }

    public List<ProjectDescriptor> ProjectDescriptors
    {
      get
      {
        return data.Descriptors;
      }
    }

    /// <summary>
    /// Builds a new list by binary insertion with ProjectDescriptorComparerByName. A descriptor
    /// that compares equal to one already inserted is dropped, and free slots are included.
    /// </summary>
    public List<ProjectDescriptor> ProjectDescriptorsAlphabetical
    {
      get
      {
        List<ProjectDescriptor> prds = new List<ProjectDescriptor>();
        // alphabetical sort
        foreach (ProjectDescriptor projectDescriptor in data.Descriptors)
        {
          int pos = prds.BinarySearch(projectDescriptor, new ProjectDescriptorComparerByName());

          if (pos < 0)
          {
            prds.Insert(~pos, projectDescriptor);
          }
        }

        return prds;
      }
    }

    public ProjectDescriptor CurrentProject { get; set; }

    public void Delete(ProjectDescriptor projectDescriptor)
    {
      Delete(projectDescriptor, false);
    }

    /// <summary>
    /// The Deleting flag is raised around the Project access, and any error from that access is
    /// swallowed. A slot without a project returns before any event or clearing. Otherwise handlers
    /// may cancel; ProjectDeleted then fires before Clear and ClearFiles, so handlers still see the
    /// slot's contents.
    /// </summary>
    public void Delete(ProjectDescriptor projectDescriptor, bool complete)
    {
      if (projectDescriptor == null)
      {
        throw new ArgumentNullException("projectDescriptor");
      }

      try
      {
        projectDescriptor.Deleting = true;
        if (projectDescriptor.Project == null)
        {
          projectDescriptor.Deleting = false;
          return;
        }
      }
      catch (Exception) { }
      projectDescriptor.Deleting = false;
      // CreateHotspots is set to the inverse of OCCInstalled before the handlers run.
      projectDescriptor.CreateHotspots = !OCCInstalled;
      ProjectDeleteEventArgs e = new ProjectDeleteEventArgs(projectDescriptor);
      OnProjectDeleting(e);

      if (e.Cancel)
      {
        throw new Exception(e.Text);
      }

      OnProjectDeleted(new ProjectEventArgs(projectDescriptor));

      string projectName = projectDescriptor.Name;

      projectDescriptor.Clear();
      projectDescriptor.ClearFiles();


    }

    /// <summary>
    /// Manager-wide, not per slot: InitializeNormfieldManager, the cloud Import and GetCloudChannel
    /// all replace it, so building a cloud channel also changes the active manager.
    /// </summary>
    private NormFieldManager normfieldmanager { get; set; }

    public NormFieldManager NormFieldManager
    {
      get { return  normfieldmanager;  }
      set { normfieldmanager = value; }
        
    }

    /// <summary>
    /// Bob applications built with profile data, keyed by profile id or "AdHoc". This class never
    /// removes entries, so a later import with the same id reuses the first instance.
    /// </summary>
    public Dictionary<string,BobApplicationBase> loadedBobApplication;

    /// <summary>
    /// Clears the singleton before closing the connection. The next Instance access runs the
    /// constructor and Load again.
    /// </summary>
    public void Close()
    {
        instance = null;
        if (databaseManager != null && databaseManager.DbConnection != null)
        {
            databaseManager.DbConnection.Close();
        }
    }

    /// <summary>
    /// A no-op without a current project. A cancelled closing event throws and keeps the project.
    /// Otherwise the project is detached and the shared translation tables cleared before
    /// ProjectClosed fires.
    /// </summary>
    public void CloseCurrentProject()
    {
        if (CurrentProject == null) return;

        ProjectCloseEventArgs eventArgs = new ProjectCloseEventArgs(CurrentProject);

        OnProjectClosing(eventArgs);

        if (eventArgs.Cancel)
        {
            throw new Exception("Closing canceled.");
        }

        ProjectDescriptor closedProject = CurrentProject;

        CurrentProject = null;
        if(normfieldmanager != null)
        {
          normfieldmanager.TranslationTables.Clear();
        }
        OnProjectClosed(new ProjectEventArgs(closedProject));
    }

    /// <summary>
    /// For non-ICC applications the manager comes from the first output channel's
    /// NormFieldComponents. ICC applications read configuration.xml from the in-memory project
    /// files, or else from "Recognition\Invoice\extraction\configuration.xml" under the project
    /// file's folder, which throws if it is absent.
    /// </summary>
    private void InitializeNormfieldManager(ProjectDescriptor  projectDescriptor)
    {
      if (!projectDescriptor.Project.ApplicationStrategy.ICCApplication)
      {
        OutputChannel outputChannel = projectDescriptor.Project.OutputChannels[0];
        normfieldmanager = new NormFieldManager(outputChannel.NormFieldComponents, false);
      }
      else
      {
        XmlDocument xmldoc = new XmlDocument();
        if (projectDescriptor.ProjectFiles.ContainsKey("configuration.xml"))
        {
          xmldoc.LoadXml(projectDescriptor.ProjectFiles["configuration.xml"]);
        }
        else
        {
          string filename = Path.Combine(Path.GetDirectoryName(projectDescriptor.RdaProjectFile), @"Recognition\Invoice\extraction\configuration.xml");
          xmldoc.Load(filename);
        }
        normfieldmanager  = new NormFieldManager(xmldoc, true);

      }

    }

    /// <summary>
    /// Setting the already current project (same name) does nothing; any other project while one is
    /// current throws. If an activation handler throws, the project is cleared and CurrentProject
    /// reset to backup, which is null here, so CloseCurrentProject finds nothing to close before
    /// the exception is rethrown.
    /// </summary>
    public void SetCurrentProject(ProjectDescriptor projectDescriptor)
    {
      if (projectDescriptor == null)
      {
        throw new Exception("Project Descriptor is null. Please call CloseCurrentProject to close the current project.");
      }

      if (CurrentProject != null)
      {
        if (CurrentProject.Name == projectDescriptor.Name)
        {
          return;
        }
        throw new Exception("Please close the current project first. Therefore call CloseCurrentProject.");
      }

      ProjectDescriptor backup = CurrentProject;
      this.CurrentProject = projectDescriptor;

      InitializeNormfieldManager(this.CurrentProject);

      try
      {
        OnProjectActivated(new ProjectEventArgs(this.CurrentProject));
      }
      catch (Exception)
      {
        CurrentProject.ClearProject();
        CurrentProject = backup;
        this.CloseCurrentProject();
        throw;
      }
    }

    /// <summary>
    /// Without a current project it rebuilds the built-in, fully opaque colour table; with one it
    /// takes the project's GroupColors. Either way DefaultColor is set in user settings, which are
    /// written to disk only when save is true.
    /// </summary>
    public void SetDefaultFieldGroupColor(bool save)
    {
      if (CurrentProject == null)
      {
        GroupColors.Clear();

        // Ordernumber shares Standard's colour, Shipto shares Vendor's and Remitto shares
        // Recipient's.
        GroupColors.Add(BusinessFieldGroup.Vendor, Color.FromArgb(255, Color.Maroon));
        GroupColors.Add(BusinessFieldGroup.Recipient, Color.FromArgb(255, Color.Coral));
        GroupColors.Add(BusinessFieldGroup.Amount, Color.FromArgb(255, Color.Gray));
        GroupColors.Add(BusinessFieldGroup.Table, Color.FromArgb(255, Color.Yellow));
        GroupColors.Add(BusinessFieldGroup.Standard, Color.FromArgb(255, Color.Navy));
        GroupColors.Add(BusinessFieldGroup.Ordernumber, Color.FromArgb(255, Color.Navy));
        GroupColors.Add(BusinessFieldGroup.SelectedRow, Color.FromArgb(255, Color.SteelBlue));
        GroupColors.Add(BusinessFieldGroup.SelectedOk, Color.FromArgb(255, Color.Green));
        GroupColors.Add(BusinessFieldGroup.SelectedError, Color.FromArgb(255, Color.Red));
        GroupColors.Add(BusinessFieldGroup.Shipto, Color.FromArgb(255, Color.Maroon));
        GroupColors.Add(BusinessFieldGroup.Remitto, Color.FromArgb(255, Color.Coral));
      }
      else
      {
        GroupColors = CurrentProject.Project.GroupColors;
      }

      DalmeVia.Common.Properties.Settings.Default.DefaultColor = true;
      if (save)
      {
        DalmeVia.Common.Properties.Settings.Default.Save();
      }
    }

    /// <summary>
    /// Ordernumber is read from StandardColor; it has no setting of its own.
    /// </summary>
    public void LoadCustomFieldGroupColor()
    {
      GroupColors.Clear();

      GroupColors.Add(BusinessFieldGroup.Vendor, DalmeVia.Common.Properties.Settings.Default.VendorColor);
      GroupColors.Add(BusinessFieldGroup.Recipient, DalmeVia.Common.Properties.Settings.Default.RecipientColor);
      GroupColors.Add(BusinessFieldGroup.Amount, DalmeVia.Common.Properties.Settings.Default.AmountColor);
      GroupColors.Add(BusinessFieldGroup.Table, DalmeVia.Common.Properties.Settings.Default.TableColor);
      GroupColors.Add(BusinessFieldGroup.Standard, DalmeVia.Common.Properties.Settings.Default.StandardColor);
      GroupColors.Add(BusinessFieldGroup.Ordernumber, DalmeVia.Common.Properties.Settings.Default.StandardColor);
      GroupColors.Add(BusinessFieldGroup.SelectedRow, DalmeVia.Common.Properties.Settings.Default.SelectedRowColor);
      GroupColors.Add(BusinessFieldGroup.SelectedOk, DalmeVia.Common.Properties.Settings.Default.FieldOkColor);
      GroupColors.Add(BusinessFieldGroup.SelectedError, DalmeVia.Common.Properties.Settings.Default.FieldErrorColor);
      GroupColors.Add(BusinessFieldGroup.Shipto, DalmeVia.Common.Properties.Settings.Default.ShipToColor);
      GroupColors.Add(BusinessFieldGroup.Remitto, DalmeVia.Common.Properties.Settings.Default.RemitToColor);
    }

    /// <summary>
    /// Ordernumber is not stored and follows Standard on the next load. Every other key must be in
    /// GroupColors or the indexer throws. DefaultColor becomes false, so the next constructor loads
    /// these colours.
    /// </summary>
    public void SaveCurrentFieldGroupColors(bool save)
    {
      DalmeVia.Common.Properties.Settings.Default.VendorColor = GroupColors[BusinessFieldGroup.Vendor];
      DalmeVia.Common.Properties.Settings.Default.RecipientColor = GroupColors[BusinessFieldGroup.Recipient];
      DalmeVia.Common.Properties.Settings.Default.AmountColor = GroupColors[BusinessFieldGroup.Amount];
      DalmeVia.Common.Properties.Settings.Default.TableColor = GroupColors[BusinessFieldGroup.Table];
      DalmeVia.Common.Properties.Settings.Default.StandardColor = GroupColors[BusinessFieldGroup.Standard];
      DalmeVia.Common.Properties.Settings.Default.SelectedRowColor = GroupColors[BusinessFieldGroup.SelectedRow];
      DalmeVia.Common.Properties.Settings.Default.FieldOkColor = GroupColors[BusinessFieldGroup.SelectedOk];
      DalmeVia.Common.Properties.Settings.Default.FieldErrorColor = GroupColors[BusinessFieldGroup.SelectedError];
      DalmeVia.Common.Properties.Settings.Default.ShipToColor = GroupColors[BusinessFieldGroup.Shipto];
      DalmeVia.Common.Properties.Settings.Default.RemitToColor = GroupColors[BusinessFieldGroup.Remitto];
      DalmeVia.Common.Properties.Settings.Default.DefaultColor = false;

      if (save)
      {
        DalmeVia.Common.Properties.Settings.Default.Save();
      }
    }

    #endregion


    public bool GroupColorChanged { get; set; }

    #region Events

    protected void OnProjectDeleted(ProjectEventArgs e)
    {
      if (ProjectDeleted != null)
      {
        ProjectDeleted(this, e);
      }
    }

    protected void OnProjectDeleting(ProjectDeleteEventArgs e)
    {
      if (ProjectDeleting != null)
      {
        ProjectDeleting(this, e);
      }
    }

    protected void OnProjectClosed(ProjectEventArgs e)
    {
      if (ProjectClosed != null)
      {
        ProjectClosed(this, e);
      }
    }

    protected void OnProjectClosing(ProjectCloseEventArgs e)
    {
      if (ProjectClosing != null)
      {
        ProjectClosing(this, e);
      }
    }

    /// <summary>
    /// Public, unlike the delete and close raisers, so outside code can raise ProjectActivated and
    /// ProjectsSaved directly.
    /// </summary>
    public void OnProjectActivated(ProjectEventArgs e)
    {
      if (ProjectActivated != null)
      {
        ProjectActivated(this, e);
      }
    }

    public void OnProjectsSaved()
    {
      if (ProjectsSaved != null)
      {
        ProjectsSaved(this, new ProjectsEventArgs());
      }
    }

    #endregion

    #region Private Helper

    /// <summary>
    /// Returns the text before the underscore only when there is exactly one. Example:
    /// "JobClass3_Steps" gives "JobClass3", while "a_b_c" and "abc" give an empty string.
    /// </summary>
    private string GetIdFromString(string filename)
    {
      if (string.IsNullOrEmpty(filename))
      {
        return string.Empty;
      }

      string[] split = filename.Split('_');
      if (split.Length == 2)
      {
        return split[0];
      }

      return string.Empty;
    }

    /// <summary>
    /// OCCInstalled becomes true when a specific key under HKEY_LOCAL_MACHINE can be opened, and
    /// false when OpenSubKey returns null because the key does not exist. The constructor starts it
    /// at false.
    /// </summary>
    public void CheckOCCInstalled()
    {
      string _SubKey = @"SOFTWARE\AlraVia\Capture Center\16.1";

      using (RegistryKey _OCCKey = Registry.LocalMachine.OpenSubKey(_SubKey))
      {
        OCCInstalled = _OCCKey != null;
      }
    }

    /// <summary>
    /// Changes only the stored settings; an already built DatabaseManager keeps its old connection,
    /// and nothing is written until SaveRaw.
    /// </summary>
    public void SetInternalDatabaseConnection(DatabaseConnection connection)
    {
      data.DatabaseConnection = connection;
    }

    /// <summary>
    /// Copies every public property of the source onto the same-named property of the target, with
    /// no type or setter check, so a mismatch makes SetValue throw. A null source copies nothing.
    /// </summary>
    private void CopyProperties(object from, object to)
    {
      if (from != null)
      {
        Type t1 = from.GetType();
        Type t2 = to.GetType();
        PropertyInfo[] pis = t1.GetProperties();
        foreach (PropertyInfo pi in pis)
        {
          PropertyInfo topi = t2.GetProperty(pi.Name);
          if (topi != null)
          {
            object value = pi.GetValue(from);
            topi.SetValue(to, value);
          }
        }
      }

    }
    #endregion

    /// <summary>
    /// Set by LoadPlugins from the AppDomain name and never reset to false here.
    /// </summary>
    public static bool ExtractionMode = false;
    #region IConfigureDatabase Members

    /// <summary>
    /// The interface methods read and write the stored settings directly, bypassing the role check
    /// of DatabaseConnection.
    /// </summary>
    DatabaseConnection IConfigureDatabase.GetStoredDatabaseConnection()
    {
      return data.DatabaseConnection;
    }

    void IConfigureDatabase.SetStoredDatabaseConnection(DatabaseConnection connection)
    {
      data.DatabaseConnection = connection;
    }

    #endregion

    /// <summary>
    /// Upper-cases the scenario before matching. Example: "ps02_order" gives "OrderApplication". An
    /// unknown scenario gives an empty string, which matches no plugin type name, so
    /// GetBobApplication throws MissingPlugin and CreateBobApplication returns null.
    /// </summary>
    private string GetApplicationName(string scenario)
    {
      string app_name = "";
      scenario = scenario.ToUpper();
      switch (scenario)
      {
        case "ADHOCAPPLICATION":
          app_name = ProjectManager.AdHocApplicationName;
          break;
        case "PF11_CUSTOM":
          app_name = "GenericBOBApplication";
          break;
        case "PF11_CUSTOM_STEP2":
          app_name = "GenericBOBApplication";
          break;
        case "PS02_ORDER":
          app_name = "OrderApplication";
          break;
        case "PS02_ORDER_STEP2":
          app_name = "OrderApplication2";
          break;
        case "PS01_DELIVERY":
          app_name = "DeliveryApplication";
          break;
        case "PS01_DELIVERY_STEP2":
          app_name = "DeliveryApplicationStep2";
          break;
        case "PS09_ORDERCONF":
          app_name = "OrderConfirmationApplication";
          break;
        case "PS09_ORDERCONF_STEP2":
          app_name = "OrderConfirmationApplicationStep2";
          break;
        case "PS07_REMITTANCE":
          app_name = "RemittanceAdviceApplication";
          break;
        case "PS07_REMITTANCE_STEP2":
          app_name = "RemittanceAdviceApplicationStep2";
          break;
        case "PS10_QUOTATION":
          app_name = "IncomingQuotationApplication";
          break;
        case "PS08_INVOICE_PARTNER":
          app_name = "BobInvoicePartnersApplication";
          break;
        case "PS08_INVOICE_FIELDS":
          app_name = "BobInvoiceApplication";
          break;
        case "PS08_INVOICE":
          app_name = "OneStepBobInvoiceApplication";
          break;
        case "OCC_INVOICE":
          app_name = "OneStepBobInvoiceApplication";
          break;
        case "TRAVEL":
          app_name = "TravelApplication";
          break;
      }


      return app_name;

    }

  }
}
