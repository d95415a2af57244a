/*
 * Loads a sitemap file into an editable design-time project. The constructor upgrades the file in
 * place, opens the sitemap, loads or creates its XSD schema and reads the companion ".inputs"
 * list. Per-component settings and their designers are cached in a table keyed by descriptor:
 * GetSetting fills an entry lazily, GetSettingEditor attaches a designer to it, and InternalSave
 * writes the entries back through the settings provider before the sitemap is saved. Change
 * notifications from the sitemap, the schema designer and the cached settings objects set IsDirty,
 * except while GetSitemapProvider writes settings back. SitemapProjectNature creates projects from
 * templates through a dialog and opens them from a file dialog or the recent-files list,
 * remembering the last folder in user settings.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using DrabeTix.Ide;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Data.Xml.Schema.Design;
using System.IO;
using DrabeTix.Runtime.Configuration;
using DrabeTix.Diagnostics.Tracing;
using System.ComponentModel;
using System.Windows.Forms;
using DrabeTix.Runtime.Yn;

namespace DrabeTix.Runtime.Design
{
    /// <summary>
    /// Represents a Sitemap project
    /// </summary>
    public class SitemapProject : IWorkspaceProject, INotifyPropertyChanged, System.IDisposable
    {
        /// <summary>
        /// Shared by all projects; the constructor uses it to report whether the file needed
        /// upgrading.
        /// </summary>
        static readonly ITrace trace = TraceManager.GetTracer(typeof(SitemapProject));
        // The 1.0 module upgrade listens on the event broker once per process; one listener a
        // project would upgrade a module once for every project opened before.
        static readonly UpgradeSitemap_10To20 upgrade10To20 = new UpgradeSitemap_10To20();

        /// <summary>
        /// Built over the loaded schema at the end of the constructor; every component setting is
        /// read, written and given a designer through it.
        /// </summary>
        private SettingsProvider sp;
        private Sitemap.Sitemap sitemap;
        private DataSchema schema;
        /// <summary>
        /// Maps each component descriptor to a DesignerItem holding its setting and, once an editor
        /// has been requested, its designer. Entries are added by GetSetting and removed and
        /// disposed when the sitemap removes the component.
        /// </summary>
        private Hashtable designers = new Hashtable();
        /// <summary>
        /// Changed only through the IsDirty setter, so every change raises PropertyChanged.
        /// </summary>
        private bool isDirty;

        private DataSchemaDesigner schemaDesigner = new DataSchemaDesigner();
        private object tag;
        private List<InputItem> inputItems = new List<InputItem>();
        /// <summary>
        /// Full path of the schema file. The constructor sets it from the sitemap's base path and
        /// schema name, SaveAs replaces it, and Save writes the schema here.
        /// </summary>
        private string xsdFile = "";
        /// <summary>
        /// A new GUID string is assigned each time a project is opened from a file, so two projects
        /// on the same file still get different keys.
        /// </summary>
        private string key = string.Empty;

        public string Key 
        {
            get { return key; }
        }


        #region" Events "
        /// <summary>
        /// Delegate to a <see cref="ProjectSaved"/> event
        /// </summary>
        public event EventHandler<DataEventArgs<IWorkspaceProject>>
            ProjectSaved;

        /// <summary>
        /// This event is raised, when a project is saved
        /// </summary>
        /// <param name="o"></param>
        public void OnProjectSaved(IWorkspaceProject o)
        {
            // The handler is copied to a local so an unsubscribe between the null check and the
            // call cannot leave a null delegate to invoke.
            EventHandler<DataEventArgs<IWorkspaceProject>> handler =
                ProjectSaved;

            if (handler != null)
            {
                // The sender is always this project, while the payload is the project passed in;
                // the topic string travels with the event data.
                handler(this, new DataEventArgs<IWorkspaceProject>(
                    o, "topic://Project.Saved"));
            }
        }
        #endregion

        public SitemapProject(byte[] file)
        {
        }

        /// <summary>
         /// Creates a new SitemapProject from a given sitemap file
         /// </summary>
         /// <param name="filename">filename of the sitemap to be loaded</param>
        public SitemapProject(string filename)
        {
            // Checked before anything else, so no upgrade is attempted and no key is assigned for
            // a missing file.
            if (!File.Exists(filename))
                throw new FileNotFoundException(
                    String.Format("Sitemap file {0} not found", filename));

            key = Guid.NewGuid().ToString();

            #region" Check for upgrading "
            // Upgrading

            UpgradeManager upgrader = new UpgradeManager();

            bool upgraded = false;

            // The 2.0 step runs before the 3.0 step. A true result is logged as an upgrade from
            // the previous version, and either step returning true switches the summary message to
            // success.
            if (upgrader.UpgradeSitemap(filename,
                "2.0"))
            {
                trace.WriteFine("Project file " + filename +
                    " upgraded from 1.0 to 2.0");

                upgraded = true;
            }

            if (upgrader.UpgradeSitemap(filename,
                "3.0"))
            {
                trace.WriteFine("Project file " + filename +
                    " upgraded from 2.0 to 3.0");

                upgraded = true;
            }

            if (upgraded)
            {
                trace.WriteInfo("Project file successfully upgraded!");
            }
            else
            {
                trace.WriteFine("Project file is up-to-date.");
            }
            #endregion

            // The sitemap is loaded only after the upgrade steps, so it reads the file in its
            // current format. Removal events keep the designers table in step, and property
            // changes mark the project dirty.
            sitemap = new Sitemap.Sitemap(filename);
            sitemap.ComponentRemoved +=
                new Sitemap.Sitemap.DescriptorEventHandler(
                sitemap_ComponentRemoved);

            sitemap.PropertyChanged +=
                new PropertyChangedEventHandler(
                SitemapProject_PropertyChanged);

            // An empty schema name defaults to the sitemap name plus ".xsd"; for example, a
            // sitemap named Invoice gets Invoice.xsd, resolved against the base path.
            if (sitemap.Schema == "")
            {
                sitemap.Schema = sitemap.Name + ".xsd";
            }

            xsdFile = Path.Combine(sitemap.BasePath,
                sitemap.Schema);

            // If the schema file is missing, an empty schema is created and saved at once, so the
            // settings provider and later saves start from an existing file.
            if (!File.Exists(xsdFile))
            {
                //recreate the XSD
                sitemap.Schema = Path.GetFileName(xsdFile);
                schema = new DataSchema();
                schema.Save(xsdFile);
            }
            else
            {
                schema = new DataSchema(xsdFile);
            }

            // Save writes schemaDesigner.DataSchema rather than the schema field, so the designer
            // must wrap the same schema that the settings provider is built on.
            schemaDesigner.DataSchema = schema;

            schemaDesigner.PropertyChanged +=
                new PropertyChangedEventHandler(
                SitemapProject_PropertyChanged);

            // The settings provider needs the schema, so it is created only after the schema
            // exists; the input list is read last because it needs the sitemap's name and base
            // path.
            sp = new SettingsProvider(schema);
            LoadInputList();
        }

        /// <summary>
        /// Disposing the item also disposes its setting and designer when they are disposable.
        /// Removing the entry stops InternalSave from writing settings for a component that no
        /// longer exists.
        /// </summary>
        void sitemap_ComponentRemoved(object sender, DescriptorEventArgs e)
        {
            if (designers.ContainsKey(e.Descriptor))
            {
                DesignerItem di = (DesignerItem)designers[e.Descriptor];
                di.Dispose();

                designers.Remove(e.Descriptor);
            }
        }

        #region" Properties "
        #region IWorkspaceProject Members

        /// <summary>
        /// An associated tag with this item
        /// </summary>
        public object Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

        /// <summary>
        /// Gets whether the project is dirty (about to be saved)
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return isDirty;
            }

            // Only a real change raises PropertyChanged, so the many change notifications that
            // each set it to true produce one event until the flag is reset.
            set
            {
                if (value != isDirty)
                {
                    isDirty = value;
                    OnPropertyChanged("IsDirty");
                }
            }
        }

        /// <summary>
        /// Gets the underlying sitemap interface
        /// </summary>
        public ISitemap Sitemap
        {
            get { return sitemap; }
        }

        /// <summary>
        /// Gets the underlying schema object
        /// </summary>
        public DataSchema Schema
        {
            get { return schema; }
        }

        /// <summary>
        /// Gets the underlying schema designer object
        /// </summary>
        public DataSchemaDesigner SchemaDesigner
        {
            get { return schemaDesigner; }
        }

        /// <summary>
        /// Gets the name of the project
        /// </summary>
        public string Name
        {
            get
            {
                return this.Sitemap.Name;
            }
        }

        /// <summary>
        /// The setter replaces the whole list; SaveInputList and Close write whatever list is
        /// current at that time.
        /// </summary>
        public List<InputItem> InputItems
        {
            get { return inputItems; }
            set { inputItems = value; }
        }

        #endregion
        #endregion

        /// <summary>
        /// Pushes the current designer and setting state into the in-memory sitemap without marking
        /// the project dirty, then builds a provider that runs the processor locally (no public
        /// interface) in design mode. The sitemap file itself is not saved.
        /// </summary>
        public SitemapProvider GetSitemapProvider(SystemConfiguration configuration)
        {
            if (configuration == null)
                throw new ArgumentNullException("configuration");

            // Change notifications raised while settings are written back are ignored, so
            // preparing a provider does not flag the project as modified.
            propertyChangedEnabled = false;

            this.InternalSave();

            propertyChangedEnabled = true;

            return new SitemapProvider(
                this.sitemap, false, configuration, true);            
        }

        // From iworkspace project
        public void Close()
        {
            // Only the inputs file is written here; the sitemap and the schema are not saved on
            // close.
            this.SaveInputList();
        }

        #region" Save "
        /// <summary>
        /// Saves this sitemap and invokes all designers to write
        /// back informations about settings into the sitemap's component
        /// settings (xml blob) .
        /// </summary>
        public void Save()
        {
            // Settings go into the sitemap first, then the inputs file, the schema and the sitemap
            // file are written. ProjectSaved is raised before IsDirty is cleared, so its handlers
            // still see IsDirty as true.
            this.InternalSave();
            this.SaveInputList();

            schemaDesigner.DataSchema.Save(xsdFile);

            sitemap.Save(sitemap.Filename);
            sitemap.IsDirty = false;
            this.OnProjectSaved(this);

            IsDirty = false;
        }

        private void SaveAsByte()
        {
        }

        /// <summary>
        /// Saves the sitemap and all component settings
        /// </summary>
        private void InternalSave()
        {

            // A designer that has been opened takes precedence: its Save result becomes the stored
            // setting. Otherwise the cached setting is written if it is not null, and entries with
            // neither leave the stored setting untouched.
            foreach (IComponentDescriptor descriptor in designers.Keys)
            {
                IComponentDesigner designer =
                    ((DesignerItem)designers[descriptor]).designer;

                if (designer != null)
                {
                    object setting = designer.Save();
                    sp.SetComponentSettings(descriptor, setting);
                }
                else
                {
                    object setting =
                    ((DesignerItem)designers[descriptor]).setting;

                    if (setting != null)
                    {
                        sp.SetComponentSettings(descriptor, setting);
                    }     
                }
            }
        }
        #endregion



        /// <summary>
        /// Reads "&lt;name&gt;.inputs" from the sitemap's base path; for example, a sitemap named
        /// Invoice in C:\p uses C:\p\Invoice.inputs. Relative paths stored with a "." prefix are
        /// expanded, and each item gets a data pool.
        /// </summary>
        private void LoadInputList()
        {
            string inputFile = Path.Combine(
                sitemap.BasePath,
                sitemap.Name + ".inputs");

            XmlConfigurator2 xmlInputConfig = ConfiguratorManager.GetCustomConfigurator2(
                inputFile);

            InputList list = new InputList();

            xmlInputConfig.Configure(list, "InputItems");
            inputItems = list.InputItems;

            // Make the filename unc
            foreach (InputItem item in inputItems)
            {
                // Replace acts on every occurrence of "." plus the separator, not only on a
                // prefix; for example, ".\in\a.tif" with base path C:\p becomes C:\p\in\a.tif.
                if (!Path.IsPathRooted(item.Source))
                    item.Source =
                        item.Source.Replace(
                        "." + Path.DirectorySeparatorChar,
                        sitemap.BasePath + Path.DirectorySeparatorChar);

                // Cache locations are expanded the same way, but only when they are set and not
                // already rooted.
                if ((!string.IsNullOrEmpty(item.OutputItem.CacheLocation)) &&
                    !Path.IsPathRooted(item.OutputItem.CacheLocation))
                    item.OutputItem.CacheLocation =
                        item.OutputItem.CacheLocation.Replace(
                        "." + Path.DirectorySeparatorChar,
                        sitemap.BasePath + Path.DirectorySeparatorChar);

                 // The data pool is created after the source path is expanded, so it is built from
                 // the absolute path.
                 item.DataPool = InputItem.CreateDataPool(item.Source);
            }
        }

        /// <summary>
        /// Temporarily rewrites paths relative to the base path for the file, then expands them
        /// again so the in-memory items keep absolute paths. The rewrite is a plain substring
        /// replacement; for example, C:\p\in\a.tif becomes .\in\a.tif. A cache location is
        /// shortened only when that directory exists.
        /// </summary>
        public void SaveInputList()
        {
            foreach (InputItem item in inputItems)
            {
                item.Source = item.Source.Replace(this.sitemap.BasePath, ".");

                if (Directory.Exists(item.OutputItem.CacheLocation))
                    item.OutputItem.CacheLocation =
                       item.OutputItem.CacheLocation.Replace(this.sitemap.BasePath, ".");
            }

            // Same file name rule as LoadInputList, so a later load reads what is written here.
            string inputFile = Path.Combine(
                sitemap.BasePath,
                sitemap.Name + ".inputs");

            XmlConfigurator2 xmlInputConfig = ConfiguratorManager.GetCustomConfigurator2(
                inputFile);

            xmlInputConfig.Serialize(new InputList(inputItems), "InputItems");

            // Make the filename unc again
            foreach (InputItem item in inputItems)
            {
                // After writing, relative sources are expanded back to absolute paths.
                if (!Path.IsPathRooted(item.Source))
                    item.Source =
                        item.Source.Replace(
                        "." + Path.DirectorySeparatorChar,
                        sitemap.BasePath + Path.DirectorySeparatorChar);
            }

            // Make the filename unc
            foreach (InputItem item in inputItems)
            {
                // This pass expands cache locations as well and recreates each item's data pool
                // from its source, so after every save each item holds a new data pool.
                if (!Path.IsPathRooted(item.Source))
                    item.Source =
                        item.Source.Replace(
                        "." + Path.DirectorySeparatorChar,
                        sitemap.BasePath + Path.DirectorySeparatorChar);

                if ((!string.IsNullOrEmpty(item.OutputItem.CacheLocation)) &&
                    !Path.IsPathRooted(item.OutputItem.CacheLocation))
                    item.OutputItem.CacheLocation =
                        item.OutputItem.CacheLocation.Replace(
                        "." + Path.DirectorySeparatorChar,
                        sitemap.BasePath + Path.DirectorySeparatorChar);

                item.DataPool = InputItem.CreateDataPool(item.Source);
            }
        }

        /// <summary>
         /// Saves this document as a new file
         /// </summary>
         /// <param name="file"></param>
        public void SaveAs(string file)
        {
            // The filename is switched first. The schema is then written beside the new file under
            // the new file's base name; for example, D:\x\Copy.sitemap gets D:\x\Copy.xsd, and the
            // sitemap records the relative name Copy.xsd.
            sitemap.Filename = file;

            this.InternalSave();
            this.SaveInputList();

            string xsdFileRelative =
                Path.GetFileNameWithoutExtension(file) + ".xsd";

            xsdFile = Path.Combine(
                Path.GetDirectoryName(file), xsdFileRelative);

            sitemap.Schema = xsdFileRelative;
            schemaDesigner.DataSchema.Save(xsdFile);
            
            sitemap.Save(sitemap.Filename);
            sitemap.IsDirty = false;
            this.OnProjectSaved(this);

            IsDirty = false;
        }

        /// <summary>
        /// Sets the settings of a component
        /// </summary>
        /// <param name="descriptor"></param>
        /// <param name="setting"></param>
        public void SetSetting(IDescriptor descriptor, object setting)
        {
            // Both arguments are required. Only descriptors that already have an entry (created by
            // GetSetting) are updated; an unknown descriptor is silently ignored.
            if (descriptor == null)
                throw new ArgumentNullException("descriptor");

            if (setting == null)
                throw new ArgumentNullException("setting");

            if (designers.ContainsKey(descriptor))
            {
                DesignerItem designerItem = (DesignerItem)designers[descriptor];

                // The change listener moves from the old setting to the new one, so only the
                // current setting can mark the project dirty. Replacing the setting does not by
                // itself set IsDirty.
                if (designerItem.setting is INotifyPropertyChanged)
                {
                    INotifyPropertyChanged npc =
                        (INotifyPropertyChanged)designerItem.setting;

                    npc.PropertyChanged -=
                        new PropertyChangedEventHandler(SitemapProject_PropertyChanged);
                }

                designerItem.setting = setting;

                if (designerItem.setting is INotifyPropertyChanged)
                {
                    INotifyPropertyChanged npc =
                        (INotifyPropertyChanged)designerItem.setting;

                    npc.PropertyChanged +=
                        new PropertyChangedEventHandler(SitemapProject_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Gets the settings of a component
        /// </summary>
        /// <param name="descriptor"></param>
        public object GetSetting(IDescriptor descriptor)
        {
            if (descriptor == null)
                throw new ArgumentNullException("descriptor");

            // The entry is created on first request even when no designer is ever opened. Whatever
            // the provider returns, including null, is cached, and later calls return that same
            // object, so edits to it stay in memory until InternalSave.
            if (!designers.ContainsKey(descriptor))
            {
                // Add new item to designers
                // the item should be created, 
                // because designers can apply on the
                // fly design of settings
                DesignerItem designerItem = new DesignerItem();
                designerItem.setting = sp.GetComponentSettings(descriptor);
                designers.Add(descriptor, designerItem);

                if (designerItem.setting is INotifyPropertyChanged)
                {
                    INotifyPropertyChanged npc =
                        (INotifyPropertyChanged)designerItem.setting;

                    npc.PropertyChanged +=
                        new PropertyChangedEventHandler(SitemapProject_PropertyChanged);
                }
            }

            return ((DesignerItem)designers[descriptor]).setting;
        }

        /// <summary>
        /// Gets the settings editor for a component descriptor
        /// </summary>
        /// <param name="descriptor"></param>
        public object GetSettingEditor(IDescriptor descriptor)
        {
            if (descriptor == null)
                throw new ArgumentNullException("descriptor");

            DesignerItem item = null;

            // Makes sure an entry exists. Each call then asks the provider for a new designer and
            // configures it with the cached setting and a context built from the schema designer,
            // sitemap and descriptor, replacing any earlier designer in the item. The descriptor
            // must be an IComponentDescriptor for the cast to succeed.
            if (!designers.ContainsKey(descriptor))
            {
                GetSetting(descriptor);
            }

            item = (DesignerItem)designers[descriptor];

            // With a null setting no designer is requested, and the item's current designer,
            // possibly null, is returned.
            if (item.setting != null)
            {
                item.designer =
                    sp.GetComponentSettingsDesigner(descriptor);

                if (item.designer != null)
                {
                    item.designer.Configure(
                        item.setting,
                        new SettingsContext(schemaDesigner,
                        this.sitemap, (IComponentDescriptor)descriptor));
                }
            }

            return ((DesignerItem)designers[descriptor]).designer;
        }

        /// <summary>
        /// Shared handler for the sitemap, the schema designer and every cached setting that raises
        /// change notifications.
        /// </summary>
        private void SitemapProject_PropertyChanged(
            object sender, PropertyChangedEventArgs e)
        {
            if (propertyChangedEnabled)
            {
                IsDirty = true;
            }
        }

        /// <summary>
        /// Cleared only around InternalSave in GetSitemapProvider.
        /// </summary>
        private bool propertyChangedEnabled = true;

        #region IWorkspaceProject Members

        public string GetFileName()
        {
            return this.sitemap.Filename;
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unhooks the shared handler from the sitemap, the schema designer and every cached
        /// setting, so they no longer reference this project or mark it dirty, and disposes the
        /// schema designer. When called from the finalizer, only the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (sitemap != null)
                    {
                        sitemap.ComponentRemoved -=
                            new Sitemap.Sitemap.DescriptorEventHandler(sitemap_ComponentRemoved);

                        sitemap.PropertyChanged -=
                            new PropertyChangedEventHandler(
                            SitemapProject_PropertyChanged);
                    }

                    if (schemaDesigner != null)
                    {
                        schemaDesigner.PropertyChanged -=
                            new PropertyChangedEventHandler(
                            SitemapProject_PropertyChanged);
                    }

                    if (schemaDesigner != null)
                    {
                        schemaDesigner.Dispose();
                    }

                    if (designers != null)
                    {
                        foreach (object descriptor in designers.Keys)
                        {
                            DesignerItem item =
                                designers[descriptor] as DesignerItem;

                            if (item != null)
                            {
                                if (item.setting is INotifyPropertyChanged)
                                {
                                    INotifyPropertyChanged npc =
                                        ((INotifyPropertyChanged)item.setting);

                                    npc.PropertyChanged -=
                                        new PropertyChangedEventHandler(
                                        SitemapProject_PropertyChanged);
                                }
                            }
                        }
                    }
                }
                disposed = true;
            }
        }

        /// <summary>
        /// Runs only if Dispose was not called, since Dispose suppresses finalization.
        /// </summary>
        ~SitemapProject()
        {
            Dispose(false);
        }
        #endregion

        private bool disposed;
    }

    #region" InputList "
    /// <summary>
    /// Wrapper with an "InputItems" list that the configurator reads and writes. The list-taking
    /// constructor stores the caller's list itself, so serializing it writes the project's live
    /// items.
    /// </summary>
    public class InputList
    {
        List<InputItem> inputItems = new List<InputItem>();

        public InputList()
        {
            
        }

        public InputList(List<InputItem> inputItems)
        {
            this.inputItems = inputItems;
        }

        public List<InputItem> InputItems
        {
            get { return inputItems; }
            set { inputItems = value; }
        }
    }
    #endregion

    #region" DesignerItem "
    /// <summary>
    /// This is a compound for a component settings designer and
    /// a way to specify the settings directly
    /// </summary>
    class DesignerItem : System.IDisposable
    {
        /// <summary>
        /// Null until GetSettingEditor finds a designer; once set, InternalSave uses its Save
        /// result instead of the setting field.
        /// </summary>
        public IComponentDesigner designer;
        public object setting;

        #region IDisposable Members

        /// <summary>
        /// Called when the sitemap removes the component; each member is disposed only if it
        /// implements IDisposable.
        /// </summary>
        public void Dispose()
        {
            if (this.setting is System.IDisposable)
            {
                ((System.IDisposable)this.setting).Dispose();
            }

            if (this.designer is System.IDisposable)
            {
                ((System.IDisposable)this.designer).Dispose();
            }
        }

        #endregion
    }

    #endregion

    #region" SitemapProjectNature "
    /// <summary>
    /// Represents a handler for sitemap projects
    /// </summary>
    public class SitemapProjectNature : IProjectNatureExtension
    {
        #region" Methods "
        #region" New "
        /// <summary>
        /// Opens a new dialog to create a new project
        /// </summary>
        public IWorkspaceProject New()
        {
            // Empty strings leave the dialog's own defaults: no name, no preselected template, and
            // the last project path as the location.
            return New("", "", "");
        }



        /// <summary>
        /// Consulted only by GetNewCommandItem; New itself does not check it.
        /// </summary>
        private bool canCreateProjects = true;
        /// <summary>
        /// Gets/Sets whether the project nature extension
        /// can create a new project
        /// </summary>
        public bool CanCreateProjects
        {
            get
            {
                return canCreateProjects;
            }

            set
            {
                canCreateProjects = value;
            }
        }

        /// <summary>
        /// Resolved against the directory of the executing assembly in Templates.
        /// </summary>
        private string templateFolderName = "templates";
        /// <summary>
        /// Gets/Sets the name of the template folder
        /// </summary>
        public string TemplateFolderName
        {
            get
            {
                return templateFolderName;
            }

            set
            {
                templateFolderName = value;
            }
        }

        /// <summary>
        /// Opens a new dialog to create a new project
        /// </summary>
        /// <param name="projectName">suggested project name</param>
        /// <param name="projectTemplate">suggested project template</param>
        /// <param name="location">suggested project location (directory)</param>
        public IWorkspaceProject New(string projectName, 
            string projectTemplate, string location)
        {
            return New(projectName, projectTemplate, location, false);            
        }

        /// <summary>
        /// Opens a new dialog to create a new project
        /// </summary>
        /// <param name="projectName">suggested project name</param>
        /// <param name="projectTemplate">suggested project template</param>
        /// <param name="location">suggested project location (directory)</param>
        /// <param name="readOnly">Shows a readonly information, if true. Default is false</param>
        public IWorkspaceProject New(string projectName,
            string projectTemplate, string location, bool readOnly)
        {
            // Preselects the name and template when they are given. A given location is fixed and
            // its field disabled; otherwise the last project path is offered when that directory
            // still exists.
            NewDialog dlg = new NewDialog();
            dlg.ReadOnly = readOnly;
            dlg.Templates = Templates;

            // Set project name
            if (projectName != String.Empty)
                dlg.ProjectName = projectName;

            // Set project name by template name
            if (projectTemplate != String.Empty)
                dlg.SelectProjectTemplateByName(projectTemplate);

            // Set location and disable location field
            if (! String.IsNullOrEmpty(location))
            {
                dlg.Location = location;
                dlg.LocationEnabled = false;
            }

            if (!String.IsNullOrEmpty(projectName))
            {
                dlg.ProjectName = projectName;
            }

            // The last project path is read from the local user configuration under the settings
            // type's full name, and Serialize below writes it back under the same key.
            XmlConfigurator xmlConfigurator =
                ConfiguratorManager.GetLocalUserConfigurator();

            DirectorySettings directorySettings =
                new DirectorySettings();

            xmlConfigurator.Configure(directorySettings,
                directorySettings.GetType().ToString());

            if (String.IsNullOrEmpty(location))
            {
                if (directorySettings.LastProjectPath != String.Empty &&
                    Directory.Exists(directorySettings.LastProjectPath))
                    dlg.Location = directorySettings.LastProjectPath;
            }

            IWorkspaceProject wsProject = null;

            // On OK, the stored path becomes the parent of the chosen location; for example,
            // location C:\proj\A stores C:\proj. Any failure while saving settings or creating the
            // project shows an error and returns null; cancelling also returns null.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                ITemplate fes = dlg.SelectedTemplate;

                try
                {
                    // Configure last project path
                    directorySettings.LastProjectPath =
                        Path.GetDirectoryName(
                        dlg.Location);

                    xmlConfigurator.Serialize(directorySettings,
                        directorySettings.GetType().ToString());

                    wsProject = fes.CreateInstanceOfTemplate(
                        dlg.Location,
                        dlg.ProjectName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(
                        String.Format(
                        "Cannot create a new project for the following reason:\n\n{0}",
                        ex.Message),
                        "Capture Document Reader",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);

                    wsProject = null;
                }
            }

            return wsProject;
        }

        /// <summary>
        /// Rebuilt on every read: the empty template comes first, then one Template per subfolder
        /// of the template folder. A missing folder yields only the empty template.
        /// </summary>
        public List<ITemplate> Templates
        {
            get
            {
                List<ITemplate> templates = new List<ITemplate>();
                templates.Add(new EmptyTemplate());

                FileInfo fiExecutable =
                    new FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);

                string templateFolder = Path.Combine(fiExecutable.Directory.FullName,
                    templateFolderName);

                if (Directory.Exists(templateFolder))
                {
                    foreach (string folder in Directory.GetDirectories(
                                                        templateFolder))
                    {
                        templates.Add(new Template(folder));
                    }
                }

                return templates;
            }
        }
        #endregion
        #region" Open "

        /// <summary>
        /// Opens a project
        /// </summary>
        public IWorkspaceProject Open()
        {
            // Cancelling the dialog returns null. Any exception, including one from the
            // SitemapProject constructor, is shown in a message box and null is returned.
            try
            {
                OpenFileDialog openFileDialog =
                    new OpenFileDialog();
                openFileDialog.RestoreDirectory = true;
                openFileDialog.Title = "Open Sitemap";
                openFileDialog.Filter =
                    "Sitemap files (*.sitemap)|*.sitemap";

                XmlConfigurator xmlConfigurator =
                ConfiguratorManager.GetLocalUserConfigurator();

                DirectorySettings directorySettings =
                    new DirectorySettings();

                xmlConfigurator.Configure(directorySettings,
                    directorySettings.GetType().ToString());

                if (directorySettings.LastProjectPath != String.Empty &&
                    Directory.Exists(directorySettings.LastProjectPath))
                    openFileDialog.InitialDirectory =
                        directorySettings.LastProjectPath;

                if (openFileDialog.ShowDialog() ==
                    DialogResult.OK)
                {
                    // Configure last project path
                    directorySettings.LastProjectPath =
                        Path.GetDirectoryName(
                        openFileDialog.FileName);

                    xmlConfigurator.Serialize(directorySettings,
                        directorySettings.GetType().ToString());

                    return new SitemapProject(
                        openFileDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                this.ShowProjectOpenExceptionBox(ex);
            }

            return null;
        }

        /// <summary>
        /// The inner exception's message is appended when there is one, since the outer message
        /// alone may not name the cause.
        /// </summary>
        private void ShowProjectOpenExceptionBox(Exception ex)
        {
            string message = string.Empty;

            if (ex.InnerException != null)
                message = ex.InnerException.Message;

            MessageBox.Show(
                String.Format(
                "Cannot open project for the following reason:\n\n{0}\n{1}",
                ex.Message, message),
                "Capture Document Reader",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
        #endregion

        #region" GetNewCommandItem "
        /// <summary>
        /// Gets the command item to display a new item dialog
        /// </summary>
        /// <returns></returns>
        public DrabeTix.Ide.Plugins.Workbench.CommandItem
            GetNewCommandItem()
        {
            // Returns null when creation is disabled, so no New command is offered.
            if (this.canCreateProjects)
            {
                DrabeTix.Ide.Plugins.Workbench.CommandItem commandItem =
                    new DrabeTix.Ide.Plugins.Workbench.CommandItem(
                    "New Sitemap", "NewSitemap", null,
                    Properties.Resources.newfile);

                commandItem.Shortcut = Shortcut.CtrlN;
                commandItem.Tooltip = "Create a new project";

                return commandItem;
            }

            return null;
        }
        #endregion
        #region" GetOpenCommandItem "
        /// <summary>
        /// Gets the command item to display an open item dialog
        /// </summary>
        /// <returns></returns>
        public DrabeTix.Ide.Plugins.Workbench.CommandItem
            GetOpenCommandItem()
        {
            DrabeTix.Ide.Plugins.Workbench.CommandItem commandItem =
                new DrabeTix.Ide.Plugins.Workbench.CommandItem(
                "Open Sitemap", "OpenSitemap", null,
                Properties.Resources.open);

            commandItem.Shortcut = Shortcut.CtrlO;
            commandItem.Tooltip = "Open an existing project";

            return commandItem;
        }
        #endregion

        #region" OpenFromRecentFiles "
        /// <summary>
        /// Opens a project from the recent files menu
        /// </summary>
        /// <param name="file">file to open</param>
        /// <returns></returns>
        public IWorkspaceProject OpenFromRecentFiles(string file)
        {
            // Only names ending in ".sitemap" (any case) are opened; other files return null
            // without a message, and constructor failures are shown and also return null.
            try
            {
                if (file.EndsWith(".sitemap",
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    return new SitemapProject(file);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    String.Format(
                    "Cannot open project for the following reason:\n\n{0}",
                    ex.Message),
                    "Capture Document Reader",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            return null;
        }
        #endregion
        #endregion
    }
    #endregion
}
