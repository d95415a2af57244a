/*
 * Plugs a sitemap project designer into a host workbench. It keeps the list of open projects and
 * tracks the one whose editor is active. Opening, selecting and closing a project are published as
 * topic events. This class also subscribes to the opened, created and closed topics, so the real
 * work of adding an editor, resolver and change handler happens in those subscribers and not in
 * the Open methods. Menu and toolbar commands reach the marked handler methods through the command
 * broker. Per-user and system settings are loaded at workbench startup and written back at
 * shutdown under the same keys.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Xml;
using System.Xml.Serialization;

using DrabeTix.Runtime;
using DrabeTix.Runtime.Configuration;
using DrabeTix.Runtime.Design.Properties;


using DrabeTix.Ide;
using DrabeTix.Ide.Plugins.Workbench;
using DrabeTix.Ide.Plugins.Info;
using DrabeTix.ApplicationEnvironment;

using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Design;
using DrabeTix.Data.Xml.Norm;
using DrabeTix.Data.Xml.Norm.Design;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Diagnostics.Tracing.UI;

namespace DrabeTix.Runtime.Design
{
	public class VisualDesignerPlugin : IParametrizeExtension, IWorkbenchExtension, ICoreExtension
	{

		/// <summary>
		/// Matches project_PropertyChanged's signature, so that handler can pass itself to
		/// BeginInvoke and re-run on the UI thread.
		/// </summary>
		delegate void PropertyChangedDelegate(object sender, PropertyChangedEventArgs e);
		static readonly ITrace trace = TraceManager.GetTracer(typeof (VisualDesignerPlugin));


		private const string VISUALDESIGNER = "VisualDesigner";
        private const string VISUALDESIGNERTEXT = "Visual Designer";
		/// <summary>
		/// Assigned only in InitializeLayout, so members that use it (editor events, closing
		/// projects, titles) depend on that call having run first.
		/// </summary>
		private IWorkbench	workbench;
		/// <summary>
		/// Loaded in IWorkbenchExtension.StartUp and saved in ShutDown. Its LastLoadedProjects
		/// string is rebuilt while the application closes and read again by StartUpComplete.
		/// </summary>
		private VisualDesignerSettings userSettings = new VisualDesignerSettings();
		private List<SitemapProject> projects = new List<SitemapProject>();
		/// <summary>
		/// The project whose editor was last activated. It is cleared only when the last project in
		/// the list is closed, and deactivating an editor does not clear it.
		/// </summary>
		private SitemapProject currentProject;
		/// <summary>
		/// When false, editor activation and project property changes leave the workbench title
		/// unchanged.
		/// </summary>
		private bool refreshTitle = true;
		private SystemConfiguration systemConfiguration = new SystemConfiguration();
		/// <summary>
		/// The status bar panel that shows the system configuration's master node name and port. It
		/// is added in InitializeLayout and refreshed in Closed.
		/// </summary>
		private Label loadManagerStatusBarLabel = new Label();

		[EventPublication("topic://ProjectOpened")]
		public event EventHandler<DataEventArgs<IWorkspaceProject>> ProjectOpened;

		[EventPublication("topic://ProjectSelected")]
		public event EventHandler<DataEventArgs<IWorkspaceProject>> ProjectSelected;

		[EventPublication("topic://ProjectUnselected")]
		public event EventHandler<DataEventArgs<IWorkspaceProject>> ProjectUnselected;

		[EventPublication("topic://ProjectClosed")]
		public event EventHandler<DataEventArgs<IWorkspaceProject>> ProjectClosed;

		[Ide.CommandHandler("Close")]
		protected void OnCommandClose(object sender, CommandRoutedEventArgs args)
		{
			// Passes currentProject as is, so the null check in CloseProject throws if no project
			// is current. The UI handler below keeps the command disabled in that case.
			CloseProject(currentProject);
		}

		[Ide.CommandUIHandler("Close")]
		protected void OnCommandCloseUIHandler(object sender, CommandUIEventArgs args)
		{
			// Handled is always set, but Enabled becomes true only while a project is current, so
			// the command stays disabled otherwise.
			args.Handled = true;
			if (currentProject != null)
			{
				args.Enabled = true;
			}
		}




		private bool CloseProject(SitemapProject project, bool closeEditor)
		{
			if (project == null)
			{
				// Close is reached with currentProject, so a null here means no editor is active.
				throw new ArgumentNullException("project");
			}

			bool retValue = false;
			// A clean project closes at once. A dirty one asks Yes/No/Cancel: Yes saves first, No
			// discards, and Cancel leaves everything open and returns false.
			if (project.IsDirty)
			{
				DialogResult result = MessageBox.Show(string.Format("The project '{0}' was modified.\nDo you want to save your changes?", project.Name),
					VISUALDESIGNERTEXT, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				if (result == DialogResult.Yes)
				{
					try
					{
						// Save runs before any teardown, so if it throws, the catch below leaves
						// the project open, listed and in its editor, and returns false.
						project.Save();
						project.Close();

						// The ProjectClosed topic reaches OnProjecClosed in this class, which
						// removes the project's assembly resolver.
						OnProjectClosed(project);
						projects.Remove(project);

						// The key is read before the local reference is nulled, because it is
						// still needed to find and remove the editor afterwards.
						string editorKey = project.Key;
						OnProjectUnselected(project);
						project = null;

						// False when the workbench is already closing this editor itself, as in
						// workbench_EditorClosing, so the plugin does not remove it a second time.
						if (closeEditor)
						{
							SitemapEditor editor = workbench.GetEditorControl(editorKey) as SitemapEditor;
							if (editor != null)
							{
								editor.Close();
							}
							workbench.RemoveEditor(editorKey);
						}
						retValue = true;
						workbench.Title = "";
					}
					catch (Exception e)
					{
						MessageBox.Show(e.Message, "Capture Document Reader", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						retValue = false;
					}
				}
				else if (result == DialogResult.No)
				{
					project.Close();
					OnProjectClosed(project);
					projects.Remove(project);

					string editorKey = project.Key;
					OnProjectUnselected(project);
					project = null;

					if (closeEditor)
					{
						SitemapEditor editor = workbench.GetEditorControl(editorKey) as SitemapEditor;
						if (editor != null)
						{
							editor.Close();
						}
						workbench.RemoveEditor(editorKey);
					}

					retValue = true;
					workbench.Title = "";
				}
				else
				{
					retValue = false;
				}
			}
			else
			{
				project.Close();
				OnProjectClosed(project);
				projects.Remove(project);

				string editorKey = project.Key;
				OnProjectUnselected(project);
				project = null;

				if (closeEditor)
				{
					SitemapEditor editor = workbench.GetEditorControl(editorKey) as SitemapEditor;
					if (editor != null)
					{
						editor.Close();
					}
					workbench.RemoveEditor(editorKey);
				}
				retValue = true;
				workbench.Title = "";
			}

			// currentProject is reset only when no project remains. With other projects still open
			// it keeps its last value until another editor is activated.
			if (projects.Count == 0)
			{
				currentProject = null;
			}

			return retValue;
		}

		/// <summary>
		/// Publishes ProjectOpened. The subscriber OnProjectOpened then checks for duplicates and
		/// creates the editor. Nothing happens here when no handler is attached.
		/// </summary>
		public void OnProjectOpened(IWorkspaceProject o)
		{
			if (ProjectOpened != null)
			{
				ProjectOpened(this, new DataEventArgs<IWorkspaceProject>(o, "topic://ProjectOpened"));
			}
		}

		/// <summary>
		/// Publishes ProjectClosed with the project as data. CloseProject calls this after
		/// project.Close and before removing the project from the list.
		/// </summary>
		public void OnProjectClosed(IWorkspaceProject o)
		{
			if (ProjectClosed != null)
			{
				ProjectClosed(this, new DataEventArgs<IWorkspaceProject>(o, "topic://ProjectClosed"));
			}
		}

		public bool CloseProject(SitemapProject project)
		{
			// Public entry point that always removes the project's editor from the workbench as
			// well.
			return CloseProject(project, true);
		}

		[XmlIgnore()]
		public bool RefreshTitle
		{
			get
			{
				return refreshTitle;
			}
			set
			{
				refreshTitle = value;
			}
		}

		[XmlIgnore()]
		public VisualDesignerSettings UserSettings
		{
			get
			{
				return userSettings;
			}
		}

		/// <summary>
		/// Registering with the command broker is what connects the CommandHandler and
		/// CommandUIHandler methods below to menu and toolbar commands.
		/// </summary>
		public VisualDesignerPlugin()
		{
		  	CommandBroker.Instance.RegisterHandler(this);
			trace.WriteFinest("Load VisualDesigner Plugin");

			try
			{
				// Load predefined Normalisations!
				XmlDocument document = new XmlDocument();
				// The sample file path is relative to the working directory. Any failure while
				// loading or applying it is only traced at Fine level, and the plugin still loads
				// without predefined samples.
				document.Load("SamplesNorm\\samples.norm");
				SerializeElementsXmlReader reader = new SerializeElementsXmlReader();
				// The document's "normalization" node is read into an element group. The
				// configurator applies that group to the shared NormSamples object, and
				// HandleReferences runs only after every element has been configured.
				SerializeElementGroup serGroup = (SerializeElementGroup)reader.Read(document.SelectSingleNode("normalization"));
				ObjectConfigurator2 serializerForNorm = new ObjectConfigurator2();
				serializerForNorm.Configure(NormControl.NormSamples, serGroup);
				NormControl.NormSamples.HandleReferences();
			}
			catch (Exception e)
			{
				trace.WriteFine("Cannot load predefined normalize sequences and actions", e);
			}

		}

		public  SystemConfiguration SystemConfiguration
		{
			get
			{
				return systemConfiguration;
			}
		}

		public void OnProjectSelected(IWorkspaceProject o)
		{
			if (ProjectSelected != null)
			{
				ProjectSelected(this, new DataEventArgs<IWorkspaceProject>(o, "topic://ProjectSelected"));
			}
		}

		public void OnProjectUnselected(IWorkspaceProject o)
		{
			if (ProjectUnselected != null)
			{
				ProjectUnselected(this, new DataEventArgs<IWorkspaceProject>(o, "topic://ProjectUnselected"));
			}
		}
  
		[Browsable(false)]
		[XmlIgnore()]
		public SitemapProject CurrentSitemapProject
		{
			get
			{
				return this.currentProject;
			}
		}
    
		[Browsable(false)]
		[XmlIgnore()]
		public List<SitemapProject> Projects
		{
			get
			{
				return this.projects;
			}
		}

		public void OpenSitemapProject(SitemapProject project)
		{
			if (project == null)
			{
				// A null project is ignored here. StartUpComplete relies on this when the
				// new-project dialog returns null.
				return;
			}
			
			OnProjectOpened(project);
		}
  
		public void OpenSitemapProject(string file)
		{
			// Only the empty string is rejected. The file is not checked for existence here, and a
			// duplicate is caught later by the ProjectOpened subscriber comparing file names.
			if (file == string.Empty)
			{
				return;
			}

			SitemapProject project = new SitemapProject(file);
			OnProjectOpened(project);
		}
  
		private void watcher_Created(object sender, FileSystemEventArgs e)
		{
		}

    
		private void workbench_EditorActivated(object sender, EditorEventArgs e)
		{
			// The title follows the editor name whenever refreshTitle is set, even for editors
			// that do not belong to a project.
			if (refreshTitle)
			{
				workbench.Title = e.EditorName;
			}
			// Editors are matched to projects by key. The first match becomes current and
			// ProjectSelected is published. Editors with no matching project leave currentProject
			// unchanged.
			foreach (SitemapProject project in this.projects)
			{
				if (e.EditorKey == project.Key)
				{
					this.currentProject = project;
					OnProjectSelected(this.currentProject);
					break;
				}
			}
		}
    
		private void workbench_EditorDeactivated(object sender, EditorEventArgs e)
		{
			if (this.currentProject == null)
			{
				return;
			}

			// Only publishes ProjectUnselected. currentProject is kept, so Save, Save As and
			// Settings stay enabled while no editor is active.
			OnProjectUnselected(this.currentProject);
		}

		private void workbench_EditorClosing(object sender, CancelableEditorEventArgs e)
		{
			// During application close, each open project's file name is appended with a trailing
			// ";". For example, "a.sitemap;" plus project b.sitemap gives "a.sitemap;b.sitemap;".
			// The IndexOf substring check skips names already present, and StartUpComplete reads
			// this list on the next start.
			if (e.ClosingApplication)
			{
				if (userSettings.OpenLastLoadedProjects)
				{
					foreach (SitemapProject proj in this.projects)
					{
						if (userSettings.LastLoadedProjects.IndexOf(proj.GetFileName()) < 0)
						{
							userSettings.LastLoadedProjects += proj.GetFileName() + ";";
						}
					}
				}

			}
			foreach (SitemapProject project in this.projects)
			{
				if (e.EditorKey == project.Key)
				{
					// closeEditor is false because the workbench is closing this editor itself. A
					// cancelled or failed close sets e.Cancel, which keeps the editor open.
					bool canClose = CloseProject(project, false);
					if (!canClose)
					{
						e.Cancel = true;
					}
					else
					{
						// This lookup uses the project name, while the other editor lookups in
						// this class use the project key.
						SitemapEditor editor = workbench.GetEditorControl(project.Name) as SitemapEditor;
						if (editor != null)
						{
							editor.Close();
						}
					}
					break;
				}
			}
		}

		private void workbench_EditorClosed(object sender, EditorEventArgs e)
		{
		}

		[EventSubscription("topic://ProjectClosed")]
		protected void OnProjecClosed(object sender, DataEventArgs<IWorkspaceProject> e)
		{
		  	// Undoes the AddResolver call made when the project was opened or created, using the
		  	// same component base path.
		  	SitemapProject project = (SitemapProject)e.Data;
		  	AssemblyLoader.Instance.RemoveResolver(project.Sitemap.ComponentBasePath);
		}

		[EventSubscription("topic://ProjectOpened")]
		protected void OnProjectOpened(object sender, DataEventArgs<IWorkspaceProject> e)
		{
			SitemapProject project = (SitemapProject)e.Data;
			// File names are compared with ==, so the comparison is case-sensitive. On a match,
			// the user is told and nothing is registered, so the project gets no second editor or
			// resolver.
			foreach (SitemapProject p in projects)
			{
				if (p.GetFileName() == project.GetFileName())
				{
					MessageBox.Show("Project is already opened, please close before.");
					return;
				}
			}

		  	// The resolver for the project's component base path is added before the editor is
		  	// created, so component assemblies under that path can be resolved while the editor
		  	// loads.
		  	AssemblyLoader.Instance.AddResolver(project.Sitemap.ComponentBasePath);

			projects.Add(project);
			// This subscription drives the "*" dirty marker on the editor name and title.
			project.PropertyChanged += new PropertyChangedEventHandler(project_PropertyChanged);

			SitemapEditor editor = new SitemapEditor(project);

			workbench.AddEditor(editor, project.Name, project.Key, Resources.DSPSM);
		}

		private void project_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The workbench is cast to a Control so the thread can be checked. A change raised on
			// another thread is re-posted with BeginInvoke and handled again on the UI thread.
			Control controlOnUi = (Control) workbench;
			if (controlOnUi.InvokeRequired)
			{
				controlOnUi.BeginInvoke(new PropertyChangedDelegate(project_PropertyChanged),
					new object[] {sender, e});
				return;
			}

			SitemapProject project = (SitemapProject)sender;
			// A dirty project gets a trailing "*", for example "Invoices" becomes "Invoices*". A
			// clean one shows its plain name, which clears the marker after a save.
			if (project.IsDirty)
			{
				string name = project.Name + "*";
				workbench.SetEditorName(project.Key, name);
				if (refreshTitle)
				{
					workbench.Title = name;
				}
			}
			else
			{
				string name = project.Name;
				workbench.SetEditorName(project.Key, name);
				if (refreshTitle)
				{
					workbench.Title = name;
				}
			}
		}

		[EventSubscription("topic://ProjectCreated")]
		protected void OnProjectCreated(object sender, DataEventArgs<IWorkspaceProject> e)
		{
			// Registers a newly created project in the same way as OnProjectOpened, but without
			// the duplicate file-name check.
			SitemapProject project = (SitemapProject)e.Data;
		  	AssemblyLoader.Instance.AddResolver(project.Sitemap.ComponentBasePath);
			project.PropertyChanged += new PropertyChangedEventHandler(project_PropertyChanged);
			projects.Add(project);

		  	workbench.AddEditor(new SitemapEditor(project), project.Name, project.Key, Resources.DSPSM);
		}

		private void NavigationBarItemClick(object sender, DrabeTix.Ide.ExplorerBar.ExplorerEventArgs e)
		{

		}

        void ICoreExtension.StartUp(ICore host)
        {

        }

        public bool RequestShutDown()
        {
			// Returns true when every project closed. It stops at the first project the user
			// cancels or that fails to save, and returns false so shutdown can be refused.
			bool ret = true;
			// i ends each pass back at 0, so projects[0] is always closed next. Each successful
			// close removes that entry from the list. With three projects, projectIndex goes 3, 2,
			// 1, closing whatever is first each time. A failed close breaks the loop, so the
			// unremoved entry is never retried.
			for (int projectIndex = projects.Count, i = 0; i < projectIndex; projectIndex--, i--, i++)
			{
				ret = CloseProject(projects[i]);
				if (! ret)
				{
					break;
				}
			}
			return ret;
		}

        public void ShutDown()
        {
			// The layout is saved only when the user settings ask for it.
			if (userSettings.SaveLayoutOnClose)
			{
				workbench.SaveLayout();
            }

      		// The same keys are used in IWorkbenchExtension.StartUp (the type's full name and
      		// "SystemConfiguration"), so the next start reads back what is written here.
      		XmlConfigurator serializer = ConfiguratorManager.GetLocalUserConfigurator();
			serializer.Serialize(userSettings, GetType().ToString());
      		serializer.Serialize(systemConfiguration, "SystemConfiguration");    
		}

    	//
        // Initializes the properties of the info dialog.
        // Reads the version from DrabeTix.Runtime.System.xml in the working directory.
        //
        void SetInfoDialogProperties()
        {
            // get DSP information dialog
            InfoPlugin infoPlugin = (InfoPlugin)Platform.Instance.GetPlugin("DrabeTix.Ide.Plugins.Info.InfoPlugin");

            // read configuration files
            string dspVersion = string.Empty;
            string servicePack = string.Empty;
            string build = string.Empty;
            // Each XPath result is cast and read inside one try block, so a missing entry throws
            // and the catch leaves that value and all later ones empty. For example, a missing
            // ServicePack entry leaves both servicePack and build as empty strings.
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load("DrabeTix.Runtime.System.xml");
                // e.g. <Entry name="Version" value="2.3" />
                dspVersion = ((XmlElement)doc.SelectSingleNode("/DrabeTix.Runtime.Configuration/System/Entry[@name='Version']")).GetAttribute("value");
                servicePack = ((XmlElement)doc.SelectSingleNode("/DrabeTix.Runtime.Configuration/System/Entry[@name='ServicePack']")).GetAttribute("value");
                build = ((XmlElement)doc.SelectSingleNode("/DrabeTix.Runtime.Configuration/System/Entry[@name='Build']")).GetAttribute("value");
            }
            catch (Exception)
            {
            }

            string dseBuild = string.Empty;
            // The build value is read from a file under DSE\bin relative to the working directory.
            // Any failure leaves dseBuild empty.
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(Path.Combine("DSE", "bin", "DrabeTix.Extraction.System.xml"));
                dseBuild = ((XmlElement)doc.SelectSingleNode("/DrabeTix.Extraction.Configuration/System/Entry[@name='Build']")).GetAttribute("value");
            }
            catch (Exception)
            {
            }

            // ImagePlugin is loaded first so that its Version and IsPlugin values can go into the
            // additional info line.
            ImagePlugin.Load(null);
            string imageVersionText2 = string.Format("Imaging version {0} (image plugin {1})", ImagePlugin.Version.ToString(), ImagePlugin.IsPlugin ? "active" : "not active");

            // The service pack is added only when it is present and not "SP0". For example, build
            // "1234" with "SP2" gives "1234 SP2", while "1234" with "SP0" gives "1234".
            infoPlugin.Version = (string.IsNullOrEmpty(servicePack) || servicePack == "SP0")
                ? build
                : build + " " + servicePack;
            infoPlugin.Title = "AlraVia Capture Document Reader CE " + dspVersion;
            infoPlugin.Product = "AlraVia Capture Document Reader CE " + dspVersion;
            infoPlugin.AdditionalInfo = imageVersionText2;
            infoPlugin.Description = "Document Analysis -  Document Classification - Data Extraction";
            AssemblyCopyrightAttribute copyrightAttr = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyCopyrightAttribute>();            
            infoPlugin.Copyright = copyrightAttr.Copyright + " Trademarks owned by AlraVia.";
            infoPlugin.PortionsCopyright = "The Copyright Notices for the Software and Documentation read as follows: \n"
                                            + "Portions Copyright © 1997-2020 Accusoft Corporation.\n"
                                            + "Portions Copyright © 2016 Artifex Software Inc.\n"
                                            + "Portions Copyright © 2001 URW++.\n"
                                            + "Portions Copyright © 2017 The TensorFlow Authors. All rights reserved.\n"
                                            + "Portions [incr Tcl] Copyright © 1987-1994 The Regents of the University of California.\n"
                                            + "Portions [incr Tcl] Copyright © 1994-1995 Sun Microsystems, Inc.\n"
                                            + "Portions [incr Tcl] Copyright © 1993-1998 Lucent Technologies.\n"
                                            + "This software is based in part on the work of the Independent JPEG Group.\n\n"
                                            + "One or more patents may cover this product. For more information, please visit, https://www.vendor.example/patents";
            infoPlugin.AddInstalledProduct("DrabeTix Extraction", dseBuild);
        }


		public void InitializeLayoutComplete()
		{
		}

		void IWorkbenchExtension.StartUp(IWorkbench workbench)
		{
            // The info dialog is filled before settings are loaded, so it does not depend on any
            // user or system setting.
            SetInfoDialogProperties();

			//Load user settings
			XmlConfigurator serializer = ConfiguratorManager.GetLocalUserConfigurator();
			// Settings are read under the same keys that ShutDown serializes to. InitializeLayout
			// builds its status label from systemConfiguration, so it shows the loaded values only
			// if this has already run.
			serializer.Configure(userSettings, this.GetType().ToString());
            serializer.Configure(systemConfiguration, "SystemConfiguration");
            // Only EditorClosing is attached here. The activation, deactivation and closed
            // handlers are attached in InitializeLayout.
            workbench.EditorClosing += new CancelableEditorEventHandler(workbench_EditorClosing);
		}

        public void InitializeLayout(IWorkbench workbench)
        {
			const string image_menu_name = "Image|&Image";
			const string bar_name = "Image";
			const string navigation1 = "Navigation1";

            // The workbench field is stored here, and most other members that use the workbench
            // rely on it.
            this.workbench = workbench;
            this.workbench.Title = "";

            // These handlers keep currentProject and the title in step with the active editor.
            workbench.EditorActivated += new EditorEventHandler(workbench_EditorActivated);
            workbench.EditorDeactivated += new EditorEventHandler(workbench_EditorDeactivated);
            workbench.EditorClosed += new EditorEventHandler(workbench_EditorClosed);

            // add menus

            CommandItem closeMenuItem = new CommandItem("&Close", "Close", null, CommandItemType.Button);
            // The command id "Close" is the same string used by OnCommandClose and its UI handler,
            // which is how the broker links them. The same applies to every item below.
            closeMenuItem.Tooltip = "Close project";

            workbench.AddMenuItem("File|&File", closeMenuItem);

            CommandItem printMenuItem = new CommandItem("&Print", "Print", null, CommandItemType.Button, Resources.printer);
            printMenuItem.Shortcut = Shortcut.CtrlP;
            printMenuItem.Tooltip = "Print sitemap";

            workbench.AddMenuItem("File|&File", printMenuItem);

			// The icon is loaded from a resource named "Resources.disk16.png" next to the type
			// Dummy.
			CommandItem saveAsMenuItem1 = new CommandItem("&Save", "Save", null, CommandItemType.Button, new Bitmap(typeof(Dummy), "Resources.disk16.png"));
			saveAsMenuItem1.Shortcut = Shortcut.CtrlS;
            saveAsMenuItem1.Tooltip = "Save project";

			workbench.AddMenuItem("File|&File", saveAsMenuItem1);            
			workbench.AddToolbarItem("Standard", saveAsMenuItem1);

			workbench.AddToolbarItem("Standard", saveAsMenuItem1);
			workbench.AddToolbarItem("Standard", printMenuItem);

            CommandItem saveAsMenuItem = new CommandItem("Save &As", "SaveAs", null, CommandItemType.Button, Resources.save_as);
            saveAsMenuItem.Tooltip = "Save project as";

            workbench.AddMenuItem("File|&File", saveAsMenuItem);


			CommandItem deleteMenuItem = new CommandItem("&Delete", "command:Delete", null, CommandItemType.Button, Resources.delete21);
			deleteMenuItem.Tooltip = "Delete";
			deleteMenuItem.Shortcut = Shortcut.Del;
            
      		workbench.AddMenuItem("Edit|&Edit", deleteMenuItem);            
			CommandItem selectAllMenuItem = new CommandItem("Select &All", "command:SelectAll", null, CommandItemType.Button);
			selectAllMenuItem.Tooltip = "Select All";
			selectAllMenuItem.Shortcut = Shortcut.CtrlA;
            
			workbench.AddMenuItem("Edit|&Edit", selectAllMenuItem);            
			workbench.AddToolbarItem("Standard", deleteMenuItem);
            
			CommandItem findMenuItem = new CommandItem("F&ind...", "command:Find", null, CommandItemType.Button, new Bitmap(typeof(Dummy), "Resources.find24.png"));
			findMenuItem.Tooltip = "Find...";
			findMenuItem.Shortcut = Shortcut.CtrlF;
            
			workbench.AddMenuItem("Edit|&Edit", findMenuItem);            
			workbench.AddToolbarItem("Standard", findMenuItem);

			// The run extensions are fetched once and used twice, for the Run Document items here
			// and the Add Document items below.
			List<RunExtensionItem> runextensionItems = RunExtensionProvider.GetRunExtensions();
			foreach (RunExtensionItem runextensionItem in runextensionItems)
			{
				// The command id joins "command:RunDocument." with the extension item itself, so
				// it takes the item's string conversion, while the caption and tooltip use its
				// Name.
				CommandItem runDocumentDropDownButton = new CommandItem("&Run Document from " + runextensionItem.Name, "command:RunDocument." + runextensionItem, null, CommandItemType.Button, Resources.image_play);
				runDocumentDropDownButton.Tooltip = "Run Document from " + runextensionItem.Name;
				runDocumentDropDownButton.Shortcut = Shortcut.F7;
				
				workbench.AddMenuItem("Project|&Project", runDocumentDropDownButton);
				workbench.AddToolbarItem("Project", runDocumentDropDownButton);
			}

			CommandItem runProjectMenuItem = new CommandItem("Run &Project", "command:RunAll", null, CommandItemType.Button, Resources.gears_run);
			runProjectMenuItem.Tooltip = "Run Project";
			runProjectMenuItem.Shortcut = Shortcut.F6;
			
			workbench.AddMenuItem("Project|&Project", runProjectMenuItem);
			workbench.AddToolbarItem("Project", runProjectMenuItem);

			CommandItem showProjectPropertiesMenuItem = new CommandItem("S&ettings", "command:ShowProjectProperties", null, CommandItemType.Button, Resources.gears_preferences);
			showProjectPropertiesMenuItem.Tooltip = "Show Project Settings";
			showProjectPropertiesMenuItem.Shortcut = Shortcut.CtrlShiftP;
			
			workbench.AddMenuItem("Project|&Project", showProjectPropertiesMenuItem);
			workbench.AddToolbarItem("Project", showProjectPropertiesMenuItem);

			CommandItem clearAllResultsMenuItem = new CommandItem("&Clear All Results", "command:ClearAllResults", null, CommandItemType.Button, Resources.result_clear);
			clearAllResultsMenuItem.Tooltip = "Clear All Results";
			clearAllResultsMenuItem.Shortcut = Shortcut.F8;
			
			workbench.AddMenuItem("Project|&Project", clearAllResultsMenuItem);
			workbench.AddToolbarItem("Project", clearAllResultsMenuItem);

			foreach (RunExtensionItem runextensionItem in runextensionItems)
			{
                // These ids follow the same pattern as the run items, with the "command:AddInput."
                // prefix and the item's string conversion.
                CommandItem addDocumentDropDownButton = new CommandItem("&Add Document from " + runextensionItem.Name, "command:AddInput." + runextensionItem, null, CommandItemType.Button, Resources.image_add);
               	addDocumentDropDownButton.Tooltip = "Add Document from " + runextensionItem.Name;
    			addDocumentDropDownButton.Shortcut = Shortcut.F9;
               
                workbench.AddMenuItem("Project|&Project", addDocumentDropDownButton);
                workbench.AddToolbarItem("Project", addDocumentDropDownButton);
			}

			CommandItem licenseManagerMenuItem = new CommandItem("&License Manager", "command:OpenLicenseManager", null, CommandItemType.Button, Resources.key1);
			licenseManagerMenuItem.Tooltip = "License Manager";
            
			workbench.AddMenuItem("Tools|&Tools", licenseManagerMenuItem);			
			workbench.AddToolbarItem("Tools", licenseManagerMenuItem);            

			CommandItem createDataPoolMenuItem = new CommandItem("&Create DataPool...", "command:DataPoolWizard", null, CommandItemType.Button, Resources.text_tree);
			createDataPoolMenuItem.Tooltip = "Create DataPool...";
            
			workbench.AddMenuItem("Tools|&Tools", createDataPoolMenuItem);
			workbench.AddToolbarItem("Tools", createDataPoolMenuItem);

			CommandItem reportsMenuItem = new CommandItem("R&eports...", "command:ShowReports", null, CommandItemType.Button, Resources.DSRV.ToBitmap());
			reportsMenuItem.Tooltip = "Reports...";
            
			workbench.AddMenuItem("Tools|&Tools", reportsMenuItem);
			workbench.AddToolbarItem("Tools", reportsMenuItem);

			CommandItem hotSpotsMenuItem = new CommandItem("&HotSpots...", "command:ShowHotSpots", null, CommandItemType.Button, Resources.DSHSM.ToBitmap());
			hotSpotsMenuItem.Tooltip = "HotSpots...";           
			workbench.AddMenuItem("Tools|&Tools", hotSpotsMenuItem);
			workbench.AddToolbarItem("Tools", hotSpotsMenuItem);

			CommandItem openTraceViewerMenuItem = new CommandItem("Tra&ce Viewer...", "command:OpenTraceViewer", null, CommandItemType.Button, Resources.DSIDSI.ToBitmap());
			openTraceViewerMenuItem.Tooltip = "Trace viewer...";
			workbench.AddMenuItem("Tools|&Tools", openTraceViewerMenuItem);
			workbench.AddToolbarItem("Tools", openTraceViewerMenuItem);

			CommandItem openTraceConfiguratorMenuItem = new CommandItem("Config&ure Traces...", "command:OpenTraceConfig", null, CommandItemType.Button, Resources.DSIDSI.ToBitmap());
			openTraceConfiguratorMenuItem.Tooltip = "Configure traces ...";
			workbench.AddMenuItem("Tools|&Tools", openTraceConfiguratorMenuItem);
			workbench.AddToolbarItem("Tools", openTraceConfiguratorMenuItem);

			CommandItem showApiDocu = new CommandItem("A&PI Documentation", "command:openApiDocumentation", null, CommandItemType.Button, Resources.text_code_colored);
			showApiDocu.Tooltip = "API Documentation";
			workbench.AddMenuItem("Help|&Help", showApiDocu);

			CommandItem zoomInDropDown = new CommandItem(Resources.CommandZoomIn, "command://default.image.zoomin", null, Resources.imageZoomIn);
			zoomInDropDown.Tooltip = Resources.ToolTipZoomIn;
			zoomInDropDown.Shortcut = Shortcut.CtrlZ;
            
			CommandItem zoomOutDropDown = new CommandItem(Resources.CommandZoomOut, "command://default.image.zoomout", null, Resources.imageZoomOut);
			zoomOutDropDown.Tooltip = Resources.ToolTipZoomOut;
			zoomOutDropDown.Shortcut = Shortcut.CtrlShiftZ;
            
			CommandItem fitWindowDropDown = new CommandItem(Resources.CommandFitToWindow, "command://default.image.fitwindow", null, Resources.imageFitWindow);
			fitWindowDropDown.Tooltip = Resources.ToolTipFitToWindow;
			fitWindowDropDown.Shortcut = Shortcut.CtrlW;

			CommandItem fitHeightDropDown = new CommandItem(Resources.CommandFitToHeight, "command://default.image.fitheight", null, Resources.imageFitHeight);
			fitHeightDropDown.Tooltip = Resources.ToolTipFitToHeight;
			fitHeightDropDown.Shortcut = Shortcut.CtrlH;

			CommandItem fitWidthDropDown = new CommandItem(Resources.CommandFitToWidth, "command://default.image.fitwidth", null, Resources.imageFitWidth);
			fitWidthDropDown.Tooltip = Resources.ToolTipFitToWidth;
			fitWidthDropDown.Shortcut = Shortcut.CtrlShiftW;

			CommandItem rotateLeftDropDown = new CommandItem(Resources.CommandRotateLeft, "command://default.image.rotate.left", null, Resources.rotateleft);
			rotateLeftDropDown.Tooltip = Resources.ToolTipRotateLeft;
			rotateLeftDropDown.Shortcut = Shortcut.F2;

			CommandItem rotateRightDropDown = new CommandItem(Resources.CommandRotateRight, "command://default.image.rotate.right", null, Resources.rotateright);
			rotateRightDropDown.Tooltip = Resources.ToolTipRotateRight;
			rotateRightDropDown.Shortcut = Shortcut.F3;
            
			// add main menu
			workbench.AddMenuItem(image_menu_name, zoomInDropDown);
			// Each image command is placed under the "Image" main menu and also on the "Image"
			// toolbar below.
			workbench.AddMenuItem(image_menu_name, zoomOutDropDown);
			workbench.AddMenuItem(image_menu_name, fitWindowDropDown);
			workbench.AddMenuItem(image_menu_name, fitHeightDropDown);
			workbench.AddMenuItem(image_menu_name, fitWidthDropDown);
			workbench.AddMenuItem(image_menu_name, rotateLeftDropDown);
			workbench.AddMenuItem(image_menu_name, rotateRightDropDown);
	
			// add toolbar
			workbench.AddToolbarItem(bar_name, zoomInDropDown);
			workbench.AddToolbarItem(bar_name, zoomOutDropDown);
			workbench.AddToolbarItem(bar_name, fitWindowDropDown);
			workbench.AddToolbarItem(bar_name, fitHeightDropDown);
			workbench.AddToolbarItem(bar_name, fitWidthDropDown);
			workbench.AddToolbarItem(bar_name, rotateLeftDropDown);
			workbench.AddToolbarItem(bar_name, rotateRightDropDown);

            // The candidate navigation commands go into the Edit menu and onto the "Navigation1"
            // toolbar. No handler for them appears in this class.
            CommandItem candidateFirstMenuItem = new CommandItem(Resources.CommandFirstCandidate, "command://Plugin/Art/Client/Candidate/First", null, Resources.bindingNavigatorMoveFirstItem_Image);
            candidateFirstMenuItem.Tooltip = Resources.ToolTipFirstCandidate;
            candidateFirstMenuItem.Shortcut = Shortcut.CtrlK;

            CommandItem candidatePreviousMenuItem = new CommandItem(Resources.CommandPreviousCandidate, "command://Plugin/Art/Client/Candidate/Prev", null, Resources.bindingNavigatorMovePreviousItem_Image);
            candidatePreviousMenuItem.Tooltip = Resources.ToolTipPreviousCandidate;
            candidatePreviousMenuItem.Shortcut =  Shortcut.CtrlShiftG;

            CommandItem candidateNextMenuItem = new CommandItem(Resources.CommandNextCandidate, "command://Plugin/Art/Client/Candidate/Next", null, Resources.bindingNavigatorMoveNextItem_Image);
            candidateNextMenuItem.Tooltip = Resources.ToolTipNextCandidate;
			candidateNextMenuItem.Shortcut = Shortcut.CtrlG;

            CommandItem candidateLastMenuItem = new CommandItem(Resources.CommandLastCandidate, "command://Plugin/Art/Client/Candidate/Last", null, Resources.bindingNavigatorMoveLastItem_Image);
            candidateLastMenuItem.Tooltip = Resources.ToolTipLastCandidate;
            candidateLastMenuItem.Shortcut = Shortcut.CtrlShiftK;

            workbench.AddMenuItem("Edit|&Edit", candidateFirstMenuItem);
            workbench.AddMenuItem("Edit|&Edit", candidatePreviousMenuItem);
            workbench.AddMenuItem("Edit|&Edit", candidateNextMenuItem);
            workbench.AddMenuItem("Edit|&Edit", candidateLastMenuItem);

            workbench.AddToolbarItem(navigation1, candidateFirstMenuItem);
            workbench.AddToolbarItem(navigation1, candidatePreviousMenuItem);
            workbench.AddToolbarItem(navigation1, candidateNextMenuItem);
            workbench.AddToolbarItem(navigation1, candidateLastMenuItem);

            // The text has the form "name (port)", for example "node1 (8080)". It is registered
            // under the id "LoadManagerUrl" with a width of 200.
            loadManagerStatusBarLabel.Text = string.Format("{0} ({1})", systemConfiguration.MasterNodeName, systemConfiguration.MasterNodePort);
            loadManagerStatusBarLabel.BackColor = Color.Transparent;
            workbench.AddStatusBarPanel(loadManagerStatusBarLabel, "LoadManagerUrl", 200, "Connection to cluster");
        }
        
        public void StartUpComplete(IWorkbench workbench)
        {
			string file = "";
			// check command line arguments
			CommandLineArgsSplitter splitter = new CommandLineArgsSplitter(System.Environment.GetCommandLineArgs());

			// When the "new" argument is given, the new-project dialog runs, and its result is
			// written to a file with that name in the temp folder: the sitemap file name, or
			// "CANCELED" if the dialog returned null. No other file is opened, and last loaded
			// projects are not reopened.
			string newArgumentFile = splitter.ValueOf("new");
			if (!string.IsNullOrEmpty(newArgumentFile))
			{
				trace.WriteFinest("Commandline requested the new dialog with value: " + newArgumentFile);
				SitemapProjectNature nature = new SitemapProjectNature();

				SitemapProject project = (SitemapProject)nature.New();
				try
				{
					string filename = Path.Combine(SpecialFolders.GetTempPath(), newArgumentFile);
					if (project == null)
					{
						File.WriteAllText(filename, "CANCELED");
					}
					else
					{
						File.WriteAllText(filename, project.Sitemap.Filename);
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, VISUALDESIGNERTEXT, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}

				// The project is opened even if writing the result file failed. A null project is
				// ignored by OpenSitemapProject.
				OpenSitemapProject(project);
				return;
			}

			// The value for the empty key is treated as a file path. It is opened only if it
			// exists, and it is remembered in file so the last-loaded loop below does not open it
			// twice.
			string openArgumentFile = splitter.ValueOf("");
			if (openArgumentFile != string.Empty)
			{
				trace.WriteFinest("Commandline requested open file: " + openArgumentFile);
				if (File.Exists(splitter.ValueOf("")))
				{
					file = splitter.ValueOf("");
					OpenSitemapProject(file);
				}
			}
			
			if (userSettings.OpenLastLoadedProjects)
			{
				trace.WriteFinest("Open last loaded projects.");
				foreach (string proj in userSettings.GetLasLoadedProjectsAsArray())
				{
					if (proj != string.Empty)
					{
						if (File.Exists(proj) && proj != file)
						{
							OpenSitemapProject(proj);
						}
					}
				}
				// The list is cleared after being reopened. workbench_EditorClosing rebuilds it
				// from whatever projects are open when the application closes.
				userSettings.LastLoadedProjects = string.Empty;
			}

		}

		public IWorkbench Workbench
		{
			get
			{
				return workbench;
			}
		}
		
		[Ide.CommandHandler("command:ShowProjectProperties")]
  		protected void OnCommandShowProjectProperties(object sender, CommandRoutedEventArgs args)
    	{
			// The dialog is given currentProject. The UI handler enables this command only while a
			// project is current.
			ProjectPropertiesDialog dialog = new ProjectPropertiesDialog(currentProject);
			dialog.ShowDialog();
		}

		[Ide.CommandUIHandler("command:ShowProjectProperties")]
		protected void OnCommandShowProjectPropertiesUIHandler(object sender, CommandUIEventArgs args)
		{
			args.Handled = true;
			if (currentProject != null)
			{
				args.Enabled = true;
			}
		}

		[Ide.CommandHandler("command:ShowReports")]
		  protected void OnCommandShowReports(object sender, CommandRoutedEventArgs args)
		{
			try
			{
				System.Diagnostics.Process.Start("ReportingViewer.exe");
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, VISUALDESIGNERTEXT, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		[Ide.CommandUIHandler("command:ShowReports")]
		protected void OnCommandShowReportsUIHandler(object sender, CommandUIEventArgs args)
		{
			// Handled is set only when the executable exists in the working directory, but Enabled
			// is set either way. Starting it is wrapped in a try block, and any failure is shown
			// in a message box.
			if (File.Exists("ReportingViewer.exe"))
			{
				args.Handled = true;
			}
			args.Enabled = true;
		}

        [Ide.CommandHandler("command:ShowHotSpots")]
		  protected void OnCommandShowHotSpots(object sender, CommandRoutedEventArgs args)
		{
			try
			{
				System.Diagnostics.Process.Start("DrabeTixHotSpotConfigurator.exe");
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, VISUALDESIGNERTEXT, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		[Ide.CommandUIHandler("command:ShowHotSpots")]
		protected void OnCommandShowHotSpotsUIHandler(object sender, CommandUIEventArgs args)
		{
			// Uses the same Handled and Enabled pattern as the Reports handler, based on whether
			// the executable exists in the working directory.
			if (File.Exists("DrabeTixHotSpotConfigurator.exe"))
			{
				args.Handled = true;
			}
			args.Enabled = true;
		}


		[Ide.CommandHandler("command:OpenTraceViewer")]
		protected void OnCommandOpenTraceViewer(object sender, CommandRoutedEventArgs args)
		{
			try
			{
				System.Diagnostics.Process.Start("DrabeTixTraceViewer.exe");
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, VISUALDESIGNERTEXT, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		[Ide.CommandUIHandler("command:OpenTraceViewer")]
		protected void OnCommandOpenTraceViewerUIHandler(object sender, CommandUIEventArgs args)
		{
			// Uses the same Handled and Enabled pattern as the Reports handler, for the trace
			// viewer executable.
			if (File.Exists("DrabeTixTraceViewer.exe"))
			{
				args.Handled = true;
			}
			args.Enabled = true;
		}

		[Ide.CommandHandler("command:OpenTraceConfig")]
		protected void OnCommandOpenTraceConfig(object sender, CommandRoutedEventArgs args)
		{
			TraceConfigForm dlg = new TraceConfigForm();
			dlg.ShowDialog();
		}

		[Ide.CommandUIHandler("command:OpenTraceConfig")]
		protected void OnCommandOpenTraceConfigUIHandler(object sender, CommandUIEventArgs args)
		{
			args.Handled = true;
			args.Enabled = true;
		}

		[Ide.CommandHandler("command:DataPoolWizard")]
		protected void OnCommandAddDataPoolFromWizard(object sender, CommandRoutedEventArgs args)
		{

            // The wizard starts in the user's Personal (Documents) folder.
            DataPoolWizard wizard = new DataPoolWizard(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
			wizard.ShowDialog();           
		}

		[Ide.CommandUIHandler("command:DataPoolWizard")]
		protected void OnCommandAddDataPoolFromWizardUIHandler(object sender, CommandUIEventArgs args)
		{
			args.Handled = true;
			args.Enabled = true;
		}

		//
        //  Implements the simple "Save" command.
        //
        [DrabeTix.Ide.CommandHandler("Save")]
        protected void OnCommandSave(object sender, CommandRoutedEventArgs args)
        {
            // Does nothing when no project is current. A failed save is reported with the
            // project's file name and leaves the project dirty as the project reports it.
            if (currentProject == null)
            {
                return;
            }
            try
            {
                currentProject.Save();
            }
			catch (Exception e)
			{
				MessageBox.Show(string.Format("Cannot save '{0}' for the following reason:\n\n{1}",
					currentProject.GetFileName(),
					e.Message), "Capture Document Reader", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		[Ide.CommandUIHandler("Save")]
		protected void OnCommandSaveUIHandler(object sender, CommandUIEventArgs args)
		{
			args.Handled = true;
			// Handled is always set, but Enabled becomes true only while a project is current.
			if (currentProject == null)
			{
				return;
			}
			args.Enabled = true;
		}

		//
		//  Implements the "Save As" command.
		//

		[DrabeTix.Ide.CommandHandler("SaveAs")]
		protected void OnCommandSaveAs(object sender, CommandRoutedEventArgs args)
		{
			// Does nothing when no project is current. The dialog opens in the project's current
			// directory and filters for .sitemap files.
			if (currentProject == null)
			{
				return;
			}

			string directory = Path.GetDirectoryName(currentProject.GetFileName());
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.AddExtension = true;
			dlg.CheckFileExists = false;
			dlg.Title = "Save project as";
			dlg.DefaultExt = ".sitemap";
            dlg.Filter = "Capture Document Reader Project|*.sitemap";
			dlg.RestoreDirectory = true;
			dlg.InitialDirectory = directory;
			try
			{
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					// Avoid default storage because it won't work if the sitemap has absolute references.
					if (string.Compare(directory, Path.GetDirectoryName(dlg.FileName), true) == 0)
					{
						// Ok, in the same directory use "SaveAs"
						currentProject.SaveAs(dlg.FileName);
						// The editor name is set from the project after SaveAs, so the editor
						// shows whatever name the project now reports.
						workbench.SetEditorName(currentProject.Key, currentProject.Name);
					}
					else
					{
						// A save into another directory needs explicit confirmation. Answering No
						// leaves the project unsaved and unchanged.
						if (MessageBox.Show(string.Format("You try to save into another directory location!\nSave as will not correct the references in your sitemap file\nand some modules won't work properly.\nIf you intend to change the directory,\nplease export the sitemap and import it into a the new directory instead.\n\nDo you want to proceed?"),
							"Capture Document Reader", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
						{
							currentProject.SaveAs(dlg.FileName);
							workbench.SetEditorName(currentProject.Key, currentProject.Name);
						}
					}
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(string.Format("Cannot save '{0}' for the following reason:\n\n{1}",
					currentProject.GetFileName(),
					e.Message), "Capture Document Reader", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		[Ide.CommandUIHandler("SaveAs")]
		protected void OnCommandSaveAsUIHandler(object sender, CommandUIEventArgs args)
		{
			args.Handled = true;
			if (currentProject == null)
			{
				return;
			}
			args.Enabled = true;
		}


		[Ide.CommandHandler("command:OpenLicenseManager")]
		protected void OnShowLicense(object sender, CommandRoutedEventArgs e)
		{
			try
			{
				Assembly asm = Assembly.GetExecutingAssembly();
				// The licensing viewer is found next to this assembly's file, not in the working
				// directory like the other tools.
				string exedir = Path.GetDirectoryName(asm.Location);
				string path = Path.Combine(exedir, "DrabeTix.Licensing.Viewer.exe");
				System.Diagnostics.Process.Start(path, "-mode=DSP");
			}
			catch (Exception p)
			{
				MessageBox.Show(p.Message);
			}
		}

		[Ide.CommandUIHandler("command:OpenLicenseManager")]
		protected void OnShowLicenseUIHandler(object sender, CommandUIEventArgs args)
		{
			args.Handled = true;
			args.Enabled = true;
		}


		[Ide.CommandHandler("command:openApiDocumentation")]
		protected void OnOpenApiDocumentation(object sender, CommandRoutedEventArgs e)
		{
			// The help file path is relative to the working directory. Help.ShowHelpIndex needs
			// the workbench as a Control parent.
			string chmFile = @".\Manuals\CDR_API_en.chm";
			if (File.Exists(chmFile))
			{
				Help.ShowHelpIndex((Control)workbench,chmFile);
			}
			else
			{
				MessageBox.Show("Cannot find Helpfile '" + chmFile + "'.", VISUALDESIGNERTEXT, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		[Ide.CommandUIHandler("command:openApiDocumentation")]
		protected void OnOpenApiDocumentationUIHandler(object sender, CommandUIEventArgs args)
		{
			// The same relative path is checked here, so the command is enabled only while the
			// help file exists.
			string chmFile = @".\Manuals\CDR_API_en.chm";
			args.Handled = true;
			if (File.Exists(chmFile))
			{
				args.Enabled = true;
			}
		}

		public object GetParametrization(string name, string group)
		{
			// Only the pair ("General", "System") returns the system configuration. Any other name
			// and group, including null, returns the user settings.
			if (name == "General" && group == "System")
			{
				return systemConfiguration;
			}
			else
			{
				return userSettings;
			}
		}

		public void EnvironmentIsClosing()
		{
		}

		public void Closed()
		{
			// Rebuilds the status bar text in the same "name (port)" format as InitializeLayout,
			// so changes to the system configuration's master node show up in the panel.
			loadManagerStatusBarLabel.Text = string.Format("{0} ({1})", systemConfiguration.MasterNodeName, systemConfiguration.MasterNodePort);
		}

	}
}
