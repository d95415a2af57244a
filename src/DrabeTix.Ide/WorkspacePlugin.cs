/*
 * Loads every project nature extension from the plugin registry and collects their New and Open
 * command items. At layout time it puts the first item of each on the File menu and the Standard
 * toolbar. New and Open clicks are routed to the first extension, and the result is announced
 * through the ProjectCreated or ProjectOpened events. It also keeps a capped list of recent
 * project files, shown newest first in a File submenu and passed to the local user configurator in
 * the constructor and the finalizer. The workbench field is set only by InitializeLayout, so menu
 * refreshes depend on that call having happened.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DrabeTix.Ide.Plugins.Workbench;
using DrabeTix.Ide.Plugins;

using System.IO;


namespace DrabeTix.Ide 
{	
	public class WorkspacePlugin : IWorkbenchExtension
	{
		
       IWorkbench workbench;

        #region events

        [EventPublication("topic://ProjectOpened")]		
		public event EventHandler<DataEventArgs<IWorkspaceProject>> ProjectOpened;	

		[EventPublication("topic://ProjectCreated")]		
		public event EventHandler<DataEventArgs<IWorkspaceProject>> ProjectCreated;

		/// <summary>
		/// The event is raised only when there are subscribers, and the args carry the same topic
		/// string as the publication attribute.
		/// </summary>
		public void OnProjectOpened(IWorkspaceProject o)
		{
			if (ProjectOpened != null)
			{
                ProjectOpened(this, 
					new DataEventArgs<IWorkspaceProject>(o, "topic://ProjectOpened"));
			}
		}

		public void OnProjectCreated(IWorkspaceProject o)
		{
			if (ProjectCreated != null)
			{
                ProjectCreated(this, 
					new DataEventArgs<IWorkspaceProject>(o, "topic://ProjectCreated"));
			}
		}
        #endregion
        
		/// <summary>
		/// Both lists are filled in extension order, but only index 0 of each ever reaches a menu
		/// or toolbar.
		/// </summary>
		List<CommandItem> openCommands = new List<CommandItem>();
        List<CommandItem> newCommands = new List<CommandItem>();
        /// <summary>
        /// The constructor replaces this with the registry result, whose manifest order decides
        /// which extension counts as first.
        /// </summary>
        List<IProjectNatureExtension> extensions = new List<IProjectNatureExtension>();

        bool enableRecentFiles = true;
        /// <summary>
        /// This caps the stored entries and is also the starting count of visible slots in
        /// RefreshRecentFilesMenu.
        /// </summary>
        int maxRecentFiles = 5;
        /// <summary>
        /// Paths are stored oldest at index 0 and newest at the end.
        /// </summary>
        ArrayList recentFiles = new ArrayList();

        public WorkspacePlugin()
        {
            // Registers this instance with the command broker, whose attributed methods below
            // handle New, Open and Recent Projects.
            CommandBroker.Instance.RegisterHandler(this);
            extensions = GetAllExtension();
            foreach (IProjectNatureExtension extension in extensions)
            {
                AddProjectNatureExtension(extension);
            }
            // Runs after the extensions are loaded and is keyed by the full type name, the same
            // key the finalizer uses to serialize.
            DrabeTix.Runtime.Configuration.ConfiguratorManager.GetLocalUserConfigurator().Configure(this, GetType().ToString());
        }

        ~WorkspacePlugin()
        {
            DrabeTix.Runtime.Configuration.ConfiguratorManager.GetLocalUserConfigurator().Serialize(this, GetType().ToString());
        }

        /// <summary>
        /// A null command item is skipped, so an extension may offer only New or only Open.
        /// </summary>
        public void AddProjectNatureExtension(IProjectNatureExtension extension)
        {
            CommandItem commandNew = extension.GetNewCommandItem();
            CommandItem commandOpen = extension.GetOpenCommandItem();
            if (commandNew != null)
            {
                newCommands.Add(commandNew);
            }
            if (commandOpen != null)
            {
                openCommands.Add(commandOpen);
            }
        }

        public bool EnableRecentFiles
        {
            get
            {
                return enableRecentFiles;
            }

            set
            {
                enableRecentFiles = value;
            }
        }

        public void StartUp(IWorkbench workbench)
        {
        }

        public void InitializeLayout(IWorkbench workbench)
        {
            this.workbench = workbench;

            // Renaming and the keys "New" and "Open" apply only to the first items, and those keys
            // match the CommandHandler attributes below.
            if (newCommands.Count > 0)
            {
                newCommands[0].Name = "&New";
                newCommands[0].Key = "New";
            }
            if (openCommands.Count > 0)
            {
                openCommands[0].Name = "&Open";
                openCommands[0].Key = "Open";
            }
            if (newCommands.Count > 0)
            {
				workbench.AddMenuItem("File|&File", newCommands[0]);
				workbench.AddToolbarItem("Standard", newCommands[0]);
            }
            if (openCommands.Count > 0)
            {
				workbench.AddMenuItem("File|&File", openCommands[0]);
				workbench.AddToolbarItem("Standard", openCommands[0]);
            }

			// RecentFiles
            if (enableRecentFiles)
            {
				CommandItem recentProjects = new CommandItem("&Recent Projects", "Recent Projects", null, CommandItemType.PopupMenu);
				workbench.AddMenuItem("File|&File", recentProjects);
				RefreshRecentFilesMenu();
            }
        }
		
		public void StartUpComplete(IWorkbench workbench) {
			if (enableRecentFiles)
            {
				CommandItem recentProjects = new CommandItem("&Recent Projects", "Recent Projects", null, CommandItemType.PopupMenu);
				workbench.AddMenuItem("File|&File", recentProjects);
				RefreshRecentFilesMenu();
			}
		}
		
		public void InitializeLayoutComplete()
		{
			if (enableRecentFiles)
            {
				CommandItem recentProjects = new CommandItem("&Recent Projects", "Recent Projects", null, CommandItemType.PopupMenu);
				workbench.AddMenuItem("File|&File", recentProjects);
				RefreshRecentFilesMenu();
			}
		}
		
		[CommandUIHandler("Recent Projects", CommandHandlerType.OnClick)]
		protected void OnCommandRecentProjectsUIHandler(object sender, CommandUIEventArgs args)
		{
			args.Enabled = true;
			args.Handled = true;
		}

		[CommandHandler("Open", CommandHandlerType.OnClick)]
		protected void OnCommandOpen(object sender, CommandRoutedEventArgs args)
		{
            // Only the first extension is asked to open; the UI handler enables this command only
            // while at least one extension exists.
            IWorkspaceProject workspaceProject = extensions[0].Open();
            if (workspaceProject != null)
            {
                AddToRecentFiles(workspaceProject.GetFileName());
				// The status text stays visible while ProjectOpened subscribers run and is cleared
				// afterwards.
				workbench.SetStatusBarText("Open project file "+ workspaceProject.GetFileName());
				OnProjectOpened(workspaceProject);
				workbench.SetStatusBarText("");
            }
		}

		[CommandHandler("New", CommandHandlerType.OnClick)]
		protected void OnCommandNew(object sender, CommandRoutedEventArgs args)
		{
            IWorkspaceProject workspaceProject = extensions[0].New();
            if (workspaceProject != null)
            {
                AddToRecentFiles(workspaceProject.GetFileName());
				OnProjectCreated(workspaceProject);
            }
		}

		[CommandUIHandler("Open", CommandHandlerType.OnClick)]
		protected void OnCommandOpenUIHandler(object sender, CommandUIEventArgs args)
		{
            // With no extensions, Enabled is left unchanged, but the request is still marked
            // handled.
            if (extensions.Count > 0)
            {
				args.Enabled = true;
            }
			args.Handled = true;
		}

		[CommandUIHandler("New", CommandHandlerType.OnClick)]
		protected void OnCommandNewUIHandler(object sender, CommandUIEventArgs args)
		{
            if (extensions.Count > 0)
            {
				args.Enabled = true;
            }
			args.Handled = true;
		}

        List<IProjectNatureExtension> GetAllExtension()
        {
            List<IProjectNatureExtension> result = new List<IProjectNatureExtension>();
            IList extensions = Platform.Instance.PluginRegistry.GetManifestsFor("DrabeTix.Ide.WorkspacePlugin", "IProjectNatureExtension");
            foreach (IManifest projectExtensionManifest in extensions)
            {
                result.Add((IProjectNatureExtension)projectExtensionManifest.CreateExecutableExtension());
            }
            return result;
        }

        void AddToRecentFiles(string filename)
		{
            if (!enableRecentFiles)
            {
                return;
            }
			
            // Removing an existing entry before the append moves it to the newest position, so the
            // list never holds duplicates.
            if (recentFiles.Contains(filename))
            {
                recentFiles.Remove(filename);
            }
			
            // For example, with five entries and a new file, the oldest at index 0 is dropped and
            // the append brings the count back to five. A re-added duplicate has already lowered
            // the count, so nothing is dropped in that case.
            if ((recentFiles.Count == maxRecentFiles) && ( recentFiles.Count > 0))
            {
                recentFiles.RemoveAt(0);		
            }
			
            recentFiles.Add (filename);	
			
			RefreshRecentFilesMenu();			
		}
		
		void RefreshRecentFilesMenu () 
		{
			// i numbers the visible entries from 1. add starts at maxRecentFiles and grows by one
			// for each missing file, so deleted files use no slot. For example, with five stored
			// entries where two files are gone, add becomes 7 and the three remaining files show
			// as 1 to 3.
			int i = 1;
            int add = maxRecentFiles;
			if (recentFiles.Count > 0) 
            {
				// The submenu is cleared only when there is something to list.
				workbench.ClearSubMenu("Recent Projects");
                // Walks the list backwards so the newest file comes first.
                for (int j = recentFiles.Count - 1; j >= 0; j--)
                {
                    string file = recentFiles[j].ToString();
                    if (!File.Exists(file))
                    {
                        add++;
                        continue;
                    }

                    if (i <= add)
                    {
                        {
                            string VisibleFile = file;
                            // Because file equals root plus path plus name, dCount works out to
                            // file.Length - 100, the number of leading path characters to drop.
                            // For example, a 130-character file with root "C:\" and a 20-character
                            // name gives path length 107 and dCount 30. The kept tail is then cut
                            // at its first separator so it starts at a directory boundary.
                            if (file.Length > 100)
                            {
                                char dbs = Path.DirectorySeparatorChar;
                                string FileName = Path.GetFileName(file);
                                string PathRoot = Path.GetPathRoot(file);
                                string path = file.Substring(PathRoot.Length, file.Length - PathRoot.Length - FileName.Length);
                                int dCount = path.Length - 100 + FileName.Length + PathRoot.Length;
                                // When the root and name alone take up about 100 characters, no
                                // part of the path can be cut, and the entry is skipped without
                                // using a number.
                                if (dCount >= path.Length || dCount < 0)
                                {
                                    // something wrong
                                    continue;
                                }
                                string pathpart = path.Substring(dCount);
                                VisibleFile = PathRoot + "..." + pathpart.Substring(pathpart.IndexOf(dbs)) + FileName;
                            }
                            CommandItem ci;
                            // The "&n" prefix gives the entry the mnemonic n, and the number also
                            // serves as its key. A click runs OpenFromRecentFiles.
                            ci = new CommandItem("&" + i.ToString() + " " + VisibleFile, i.ToString(),
                                OpenFromRecentFiles, CommandItemType.Button);
                            workbench.AddMenuItem("File|&File/Recent Projects", ci);
                            // The Tag keeps the full, unshortened path, which OpenFromRecentFiles
                            // reads back.
                            ci.Tag = file;
                            i++;
                        }
                    }
                }
            }
		}
		
		
		/// <summary>
		/// Hidden from property grids; this is the string form of the list used for persistence.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public string RecentFiles
		{
			get {
				// Joins the entries from oldest to newest with '|'; an empty list gives an empty
				// string.
				string s = string.Empty;
				foreach (string r in recentFiles)
			    {
				  if (s == string.Empty) {
				      s = r;
				    } else 
				    {
				    	s = s + "|" + r;
				    }
			    }
				
				return s;
			}
			
			set {
				string s = value;
				if (s != string.Empty) 
				{
					// Each piece is appended to the current list without the duplicate and size
					// checks of AddToRecentFiles.
					string[] recent = s.Split('|');
				  	foreach (string r in recent)
				    {
						recentFiles.Add(r);
				    } 
				}
			}
		}

        protected void OpenFromRecentFiles(object sender, CommandItemEventArgs e)
        {
            string filename = ((CommandItem)sender).Tag.ToString();
            // Every extension is asked in turn, and each one that returns a project re-adds it to
            // the recent list and raises ProjectOpened.
            foreach (IProjectNatureExtension extension in extensions)
            {
                IWorkspaceProject workspaceProject = extension.OpenFromRecentFiles(filename);
                if (workspaceProject != null)
                {
                    AddToRecentFiles(workspaceProject.GetFileName());
                    OnProjectOpened(workspaceProject);
                }
            }
        }
	}
	
}
