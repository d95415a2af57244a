using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Policy;
using System.Windows.Forms;
using System.Xml;
using AlraVia.Cafe.Commands;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Icons;
using AlraVia.Cafe.Options;
using AlraVia.Cafe.UndoBack;
using AlraVia.Cafe.Util;
using AlraVia.Cafe.Views;

namespace AlraVia.Cafe.Controllers
{
	/// <summary>
	/// This is the base class for the main controller
	/// in all CAFE applications.
	/// </summary>
	public abstract class CafeRootController : AbstractController
	{
	    #region Constants

        protected CafeRootControllerSettings rootControllerSettings = new CafeRootControllerSettings();

	    #endregion
	    
        #region Static Fields

        protected static OptionCollection options = new OptionCollection();
        
        #endregion        
        
        #region Member Fields
        
        /// <summary>
        /// The splash view of the logged-in application controller.
        /// It is handed to the main form when the main form is created
        /// in the SetupAreas step.
        /// </summary>
        protected ISplashView splashView;
        
		/// <summary>
		/// The main form with the general area, etc. is spawned.
		/// </summary>
        private CafeMainForm mainForm;
        
        /// <summary>
        /// The controller descriptor obtained from parsing the
        /// XML file. The structure of the attribute correspondes
        /// directly to that of the XML file.
        /// </summary>
        protected ControllerDescriptor rootControllerDescriptor;
        
        /// <summary>
        /// The controller for the document window.
        /// One instance is shared by all the application controllers.
        /// </summary>
        private CafeMainController mainController;

        /// <summary>
        /// The controller for the list area.
        /// One instance is shared by all the application controllers.
        /// </summary>
        protected ListController listAreaController;
        
        /// <summary>
        /// The controller for the navigation area.
        /// One instance is shared by all the application controllers.
        /// </summary>
        protected NavigationController navigationAreaController;
        
        /// <summary>
        /// The controller for the properties area.
        /// One instance is shared by all the application controllers.
        /// </summary>
        protected PropertiesController propertiesAreaController;
        
        /// <summary>
        /// The controller for the help area.
        /// One instance is shared by all the application controllers.
        /// </summary>
        protected HelpAreaController assistanceAreaController;
        
        /// <summary>
        /// The controller for the tree area.
        /// One instance is shared by all the application controllers.
        /// </summary>
        protected TreeController treeController;
                
        /// <summary>
        /// Returns the name of this application just as "Viewer" etc.
        /// </summary>
        public abstract String ApplicationName { get; }

        /// <summary>
        /// Creates an instance of the main controller.
        /// </summary>
        public abstract CafeMainController CreateMainController(AppState appState);

        /// <summary>
        /// Returns the path of the XML file holding the GUI configuration.
        /// </summary>
        protected abstract string ConfigFilePathName { get; }

        /// <summary>
        /// Creates the main form of the application.
        /// </summary>
        protected abstract CafeMainForm CreateMainForm(CafeMainController mainController, ISplashView splashView);
        
        /// <value>
        /// Attribute for the undo/redo history.
        /// </value>
        private CommandHistory commandHistory = new CommandHistory(200);
        
        /// <value>
        /// The list of all application controllers connected to this root controller.
        /// </value>
        private ControllerCollection appControllers = new ControllerCollection();
        
        /// <value>
        /// The list of all plug-in information objects for available and loaded plug-ins.
        /// </value>
        private PluginInfoCollection pluginInfos = new PluginInfoCollection();

        /// <value>
        /// Stores the command line arguments for later parsing after
        /// all controllers have initialized themselves
        /// </value>
        private Dictionary<String, String> commandLineArguments = new Dictionary<string, string>();

	    #endregion
	    
        #region Constructor

        public CafeRootController() : base(null, null, new AppState(), null, null)
		{	    
            IXCafe.OptionManager.AddOption(new DebugModeOption());
		}
		
		#endregion
        
        #region Getter and Setter Methods

        public CafeRootControllerSettings RootControllerSettings
        {
            get { return rootControllerSettings; }
        }

        /// <value>
		/// Returns the list of all application controllers connected to this root controller.
		/// </value>
		public ControllerCollection AppControllers
		{
		   get
		   {
		      return appControllers;
		   }
		}
		
		// overwritten from IController
		public override OptionCollection GetOptions()
		{
		   return options;
		}
		
		// overwritten from IController
		public override ControllerChildrenType ChildrenType
		{
		    get
		    {
		        return ControllerChildrenType.Static;
		    }
		}

        public PluginInfoCollection PluginInfos
        {
            get { return pluginInfos; }
        }
		
		#endregion
		
		#region ProcessAppEvent

		/// <summary>
		/// Command events run through the shared undo/redo history here; any other event except
		/// CommandHistoryBrokenEvent is ignored by the root controller.
		/// </summary>
		public override void ProcessAppEvent( IAppEvent appEvent )
		{
			if(appEvent is CommandEvent)
			{
				CommandEvent commandEvent= appEvent as CommandEvent;
				ICommand command = null;
				CafeException exception = null;
				
				// A command event with a command can be broadcasted to multiple receivers.
				// On undo or redo, a history is traversed to search for the redo or undo
				// command to process and the arguments must not be modified.
				bool stopCommandProcessing = false;

				// A listener of BeforeCommandExecute can cancel in every mode; a cancelled command
				// is neither executed nor recorded, and no AfterCommandExecute event is sent for
				// it.
				try
				{
					switch( commandEvent.Mode )
					{
						case CommandEventMode.Do:
						{
							command = commandEvent.Command;
                            // The listener may hand back a different command in the event
                            // arguments, so the command actually executed and recorded can differ
                            // from commandEvent.Command.
                            BeforeCommandExecuteEventArgs e = AppState.FireBeforeCommandExecute(command, commandEvent.Mode );
                            stopCommandProcessing = e != null && e.Cancel;

							if( !stopCommandProcessing )
							{
								// override the old command object, in case the controller decided to change it
								command = (e == null ) ? command : e.Command;
								command.Execute();

								// don't add irreversible commands to the history
								if( command.Reversible ) 
								{
									// Only reversible commands go on the history, so undo never
									// meets a command that cannot be unexecuted.
									commandHistory.Add( command );
								}
								else
								{
									// if a command can't be undone, reset the undo/redo history
									commandHistory.Reset();
								}

								command.State =  CommandState.Executed;
							}
							break;
						}
						
						case CommandEventMode.Undo:
						{
							// First, take a look to see which command is to be undone.
							command = commandHistory.Undo( true );
                            BeforeCommandExecuteEventArgs e = AppState.FireBeforeCommandExecute(command, commandEvent.Mode );
                            stopCommandProcessing = e != null && e.Cancel;

							if( ! stopCommandProcessing )
							{
								// Take the command off the history
								command = commandHistory.Undo( false );
								command.Unexecute();
								command.State = CommandState.Unexecuted;
							}
							break;
						}
						
						case CommandEventMode.Redo:
						{
							// Take a look to see which command is to be redone.
							command = commandHistory.Redo( true );
                            BeforeCommandExecuteEventArgs e = AppState.FireBeforeCommandExecute(command, commandEvent.Mode );
                            stopCommandProcessing = e != null && e.Cancel;

							if( ! stopCommandProcessing )
							{
								// Add the command back to the history.
								command = commandHistory.Redo( false );
								command.Execute();
								command.State = CommandState.Executed;
							}
							break;
						}
					}
				}
				catch( CafeException e )
				{
					// log error message
					String logMessage = IXCafe.FormatString( "CafeRootController.CommandFailed", 
						((CommandEventMode)commandEvent.Mode).ToString(),
						command.Text,
						e.Message );
					MessageEvent failureEvent = new MessageEvent( this, logMessage, e, MessageEventType.SystemErrorDetails);
					CafeLog.WriteMessage(LogType.Error, e, logMessage, true);
				
					// Send a failed message to the recipient controller if specified, else to the 
					// sender, in order to display this message to the user.
					ControllerPath controllerPath = command.ControllerPath;
					if( controllerPath.Controller != null )
					{
						controllerPath.Controller.ProcessAppEvent(failureEvent);
					}

					// update the command state
					command.State = CommandState.Failed; 
                    exception = e;
				}
				finally
				{
                    // Failed commands also reach AfterCommandExecute, with the caught exception,
                    // so listeners see success and failure alike; only cancelled ones are skipped.
                    if (!stopCommandProcessing)
                    {
                        AppState.FireAfterCommandExecute(command, commandEvent.Mode, exception );
                    }
				}
			}
			else if( appEvent is CommandHistoryBrokenEvent )
			{
				// received when the command history is broken
				// (e. g. deleting a paragraph after a manual text insert)
				// => reset the command history for undo/redo
				commandHistory.Reset();
			}
		}
		
		#endregion
		
		#region Methods
		
		/// <summary>
		/// Gets a path to where pluggins can be stored.
		/// The plug-in filenames are *.xml.
		/// Override this function to customize the search path. 
		/// </summary>
		/// <returns></returns>
		protected virtual string PluginsFolderPathName
		{
			get
			{
				return Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
					this.RootControllerSettings.pluginFolderName);
			}
		}

		/// <summary>
		/// Saves the models of all application controllers and resets
		/// the undo/redo history.
		/// </summary>
		/// <returns></returns>
		public bool SaveModel( IController creator )
		{
			// Returns true only when no CafeException occurred; a controller whose Save returned
			// false does not make this false.
			bool result = false;
			CafeException error = null;

            // first fire the BeforeSave event
            BeforeSaveEventArgs e = AppState.FireBeforeSave();
            bool abortSave = (e != null && e.Cancel);
			if( ! abortSave )
            {
				bool managedDocumentsSaveResult = false;
				try
				{							
					// Notify all sub-controllers
					ModelSaver modelSaver = new ModelSaver();
					// The saver visits every view controller and asks each IAppController to save;
					// one failing controller does not stop the others.
					Hierarchy.IterateViewControllerHierarchy( this, modelSaver, false );
					managedDocumentsSaveResult = modelSaver.SaveResult;
			
					// now, reset command history for undo/redo
					CommandHistory.Reset();
                    // everything went well
					result = true;
				}
				catch( CafeException ex )
				{
					string logMessage = IXCafe.FormatString( "CafeRootController.SaveFailed", ex.Message );
					CafeLog.WriteMessage(LogType.Error, ex, logMessage, true);
				
					MessageEvent failedEvent = new MessageEvent( this, logMessage, ex, MessageEventType.SystemErrorDetails);
					creator.ProcessAppEvent( failedEvent );					
					error = ex;
					result = false;
					
				}
				finally
                {
                    // AfterSave is sent and the modified flags are cleared only when every
                    // application controller reported success; a partial save leaves the document
                    // marked as modified.
                    if (managedDocumentsSaveResult)
                    {
                        AppState.FireAfterSave(error);
                        ResetModifiedAndPropagateToChildren();
                    }
				}
			}

			return result;
		}


        public CafeMainController MainController
        {
            get { return mainController; }
            set { mainController = value; }
        }

        public CommandHistory CommandHistory
        {
            get { return commandHistory; }
        }

		// load the configuration
        public virtual void LoadConfiguration()
		{
			// Order matters: plug-ins hook into the descriptor tree read from the main file, and
			// references are resolved last so they also see plug-in descriptors.
			LoadApplicationConfiguration();
            LoadPluginsConfiguration();
			ResolveControllerDescriptorReferences();
		}

	    /// <summary>
	    /// Connect controller descriptor references
	    /// </summary>
	    private void ResolveControllerDescriptorReferences()
	    {
	        // Two passes: all ids are collected first so that a reference may point to a
	        // descriptor that appears later in the tree.
	        Hashtable descriptorIds = new Hashtable();
	        Hierarchy.IterateDescriptorHierarchy(rootControllerDescriptor, new DescriptorIdAdder(descriptorIds), null);
	        Hierarchy.IterateDescriptorHierarchy(rootControllerDescriptor, new DescriptorReferenceAdder(descriptorIds), null);
	    }

	    /// <summary>
		/// Loads the configuration of the application.
		/// </summary> 
		/// <returns></returns>
		protected virtual void LoadApplicationConfiguration()
		{    
			// write to log file
			CafeLog.WriteMessage(LogType.ImpNote, "Loading GUI configuration...");

			// load the xml file
			DescriptorSerializer serializer = new DescriptorSerializer(typeof (ControllerDescriptor));
			// Throws when the file holds no ControllerDescriptor root, so later steps can rely on
			// rootControllerDescriptor being set.
			this.rootControllerDescriptor = serializer.Deserialize( this.ConfigFilePathName, false ) as ControllerDescriptor;

			if( this.rootControllerDescriptor == null )
			{
				throw new CafeException( IXCafe.GetString("CafeRootController.HierarchyLoadError") );
			}
			
			// write to log file
			CafeLog.WriteMessage(LogType.ImpNote, "Loading GUI configuration completed.");
		}

    	protected void LoadPluginsConfiguration()
    	{
    		CafeLog.WriteMessage(LogType.ImpNote, "Loading plug-ins...");

    		// load the plugin xml files in the Plugin directory
    		DirectoryInfo directoryInfo = new DirectoryInfo(PluginsFolderPathName);
    		// A missing plug-in folder is not an error; the application then runs without plug-ins
    		// and the completion message is not logged.
    		if (directoryInfo != null && directoryInfo.Exists)
    		{
    			// Maps each loaded plug-in descriptor to the controller class names it hooks into;
    			// kept until all files are read so plug-ins can attach to each other in any file
    			// order.
    			Hashtable additionHashtable = new Hashtable();
    		    foreach ( FileInfo fileInfo in directoryInfo.GetFiles( "*.xml" ) )
    			{
					// Files rejected here are neither loaded nor listed in PluginInfos.
					if (AllowLoadPlugin(fileInfo))
    				{
						// the plugin descriptors config file 'path' is the path inside the plug-in
						// to hook the plug-in in. For example, the value "AlraVia.Cafe.HtmlViewer.HtmlViewerController"
						// would hook the plug-in root descriptor in the viewer controller object.
    				  	string[] relations = null;

    					// Any error in one file is logged and only that file is skipped; its
    					// descriptors added before the error stay in additionHashtable and it gets
    					// no PluginInfo.
    					try
    					{
    						Hashtable xmlAttributeMap = new Hashtable();
    						// parse each xml file. A plugin xml file can contain a single
    						// ControllerDescriptor or a single ViewDescriptor as a root.
    						ItemDescriptor[] dynamicDescriptors =
    							DescriptorSerializer.DeserializePlugin(fileInfo.FullName,
    							new [] { typeof(ControllerDescriptor), typeof(ViewDescriptor)},
    							xmlAttributeMap);
                            
                            if (dynamicDescriptors != null)
                            {

                                // check if the plug-in is explicitly stated as a disabled plug-in.
                                // in this case, it will not be loaded but still listed
                                bool pluginDisabled = false;
                                string disabledAttribute = xmlAttributeMap[this.rootControllerSettings.pluginDisabledAttributeName] as string;
                                // The comparison is exact and case-sensitive: only "true"
                                // disables, "True" does not.
                                if( disabledAttribute != null && disabledAttribute.Equals("true") )
                                {
                                    pluginDisabled = true;
                                }

                                // check if the plug-in may be loaded by default
                                // if no availability specification is found in the xml file, 
                                // the plug-in will be enabled by default.
                                bool pluginAvailableLoadByDefault = false;
                                string pluginId = GetPluginId(fileInfo);
                                // A disabled plug-in gets no availability option, so users cannot
                                // switch it on in the options dialog.
                                if( ! pluginDisabled )
                                {
                                    pluginAvailableLoadByDefault = true;
                                    string defaultLoadValue = xmlAttributeMap[this.rootControllerSettings.pluginLoadByDefaultAttributeName] as string;
                                    // Only the exact text "false" turns default loading off; a
                                    // missing or other value keeps it on.
                                    if (defaultLoadValue != null && defaultLoadValue.Equals("false") )
                                    {
                                        pluginAvailableLoadByDefault = false;
                                    }

                                    if( pluginId != null )
                                    {
                                        // create the option for this plug-in
                                        Options.IOption option = new PluginAvailabilityOption( pluginId, pluginAvailableLoadByDefault);
                                        IXCafe.OptionManager.AddOption(option);
                                        // The value is read back after registration, so the
                                        // setting held by the option manager decides, with the XML
                                        // value only as the default.
                                        pluginAvailableLoadByDefault = (bool) option.Value;
                                    }
                                }
                                
                                if (pluginAvailableLoadByDefault)
                                {
                                    CafeLog.WriteMessage(LogType.Info, "Plugin \"" + pluginId + "\" is currently enabled.");
                                }
                                else
                                {
                                    CafeLog.WriteMessage(LogType.Info, "Plugin \"" + pluginId + "\" is currently disabled.");
                                }

                                // connect the plugin descriptors to the hierarchy
                                foreach (ItemDescriptor dynamicDescriptor in dynamicDescriptors)
                                {
                                    // create a hasthable from the attributes for easy access
                                    Hashtable attributeHashtable = new Hashtable();
                                    
                                    if (dynamicDescriptor.XmlAttributes != null)
                                    {
                                        for (int i = 0; i < dynamicDescriptor.XmlAttributes.Length; i++)
                                        {
                                            XmlAttribute xmlAttribute = dynamicDescriptor.XmlAttributes[i];
                                            // Hashtable.Add throws on a repeated attribute name,
                                            // which sends the whole file to the catch below.
                                            attributeHashtable.Add(xmlAttribute.Name, xmlAttribute.Value);
                                        }
                                    }

                                    if (pluginAvailableLoadByDefault)
                                    {
                                        relations = null;
                                        // see if a "path" is specified in the xml path
                                        if (attributeHashtable[this.rootControllerSettings.pluginPathAttributeName] != null)
                                        {
                                            string pathSpec = attributeHashtable[this.rootControllerSettings.pluginPathAttributeName] as string;
                                            // Several hook points may be given, separated by ','
                                            // or ';', e.g. "A.X;B.Y" gives two relations; no
                                            // trimming is done, so spaces become part of the class
                                            // name.
                                            relations = pathSpec.Split(new [] { ',', ';' });
                                        }
                                        // check out backing to default
                                        if (relations == null || relations.Length == 0)
                                        {
                                            relations = new [] { this.rootControllerSettings.defaultPluginsAppController };
                                        }

                                        // step 1 => connect the already loaded plug-ins to this one
                                        if (dynamicDescriptor is ControllerDescriptor)
                                        {
                                            // Step 1 lets earlier plug-ins hook into controller
                                            // classes defined inside this new plug-in.
                                            foreach (DictionaryEntry existingDescriptorAndRelations in additionHashtable)
                                            {
                                                ItemDescriptor existingDescriptor = existingDescriptorAndRelations.Key as ItemDescriptor;
                                                String[] existingRelations = existingDescriptorAndRelations.Value as string[];
                                                for (int n = 0; n < existingRelations.Length; n++)
                                                {
                                                    DescriptorPluginAdder descriptorAdder = new DescriptorPluginAdder( existingDescriptor, existingRelations[n]);
                                                    Hierarchy.IterateDescriptorHierarchy(dynamicDescriptor as ControllerDescriptor, descriptorAdder, null);
                                                }
                                            }
                                        }

                                        // step 2 => connect this plug-in to the already loaded plug-ins
                                        for (int i = 0; i < relations.Length; i++)
                                        {
                                            // Step 2 lets this plug-in hook into controller
                                            // classes defined inside earlier plug-ins; together
                                            // the two steps make the outcome independent of file
                                            // order.
                                            foreach (DictionaryEntry existingDescriptorAndRelations in additionHashtable )
                                            {
                                                ItemDescriptor existingDescriptor = existingDescriptorAndRelations.Key as ItemDescriptor;
                                                if (existingDescriptor is ControllerDescriptor)
                                                {
                                                    DescriptorPluginAdder descriptorAdder = new DescriptorPluginAdder(dynamicDescriptor, relations[i]);
                                                    Hierarchy.IterateDescriptorHierarchy(existingDescriptor as ControllerDescriptor, descriptorAdder, null);
                                                }
                                            }
                                        }

                                        // save new descriptor for connection with the main hierarchy when all plugins are loaded
                                        additionHashtable.Add(dynamicDescriptor, relations);
                                    }
                                }

                                // add the plugin info object
                                PluginInfo pluginInfo = CreatePluginInfo(fileInfo, xmlAttributeMap,pluginAvailableLoadByDefault);
                                // The info is recorded for disabled and not-loaded plug-ins too,
                                // so they can still be listed.
                                this.pluginInfos.Add(pluginInfo);
                            }
    					}
    					catch(Exception ex0)
    					{
    						CafeLog.WriteMessage(LogType.UserError, ex0, "Configuration error: wrong format of XML file " + fileInfo.Name + ".", false);
    					}
    				}
    			}
				
				// finally connect all plug-ins to the main hierarchy
				foreach (DictionaryEntry existingDescriptorAndRelations in additionHashtable )
				{
					ItemDescriptor existingDescriptor = existingDescriptorAndRelations.Key as ItemDescriptor;
					String[] existingRelations = existingDescriptorAndRelations.Value as string[];
					for(int i=0; i< existingRelations.Length; i++)
					{
						DescriptorPluginAdder descriptorAdder = new DescriptorPluginAdder(existingDescriptor, existingRelations[i]);
						Hierarchy.IterateDescriptorHierarchy(rootControllerDescriptor, descriptorAdder, null);
					}
				}
    			// The count covers loaded plug-in descriptors, not files; a file with several
    			// descriptors counts more than once.
    			CafeLog.WriteMessage(LogType.ImpNote, "Loading " + additionHashtable.Count + " plug-ins completed.");
    		}
    	}

        private PluginInfo CreatePluginInfo(FileInfo pluginFileInfo, Hashtable xmlAttributeMap, bool isAvailable )
        {
            PluginInfo pluginInfo = new PluginInfo();
            pluginInfo.PluginName = this.GetPluginName(pluginFileInfo, xmlAttributeMap);
            pluginInfo.Identifier = GetPluginId(pluginFileInfo);
            // Without a description attribute the plug-in name is shown as description.
            if (xmlAttributeMap[this.rootControllerSettings.pluginDescriptionAttributeName] != null)
            {
                pluginInfo.PluginDescription = xmlAttributeMap[this.rootControllerSettings.pluginDescriptionAttributeName] as string;
            }
            else
            {
                pluginInfo.PluginDescription = pluginInfo.PluginName;
            }
            pluginInfo.XmlConfigFile = pluginFileInfo;
            // IsLoaded reflects the availability decided at startup; changing the option takes
            // effect only after a restart.
            pluginInfo.IsLoaded = isAvailable;

            return pluginInfo;
        }

		/// <summary>
		/// Override this method to deactivate specific plug-ins (by xml file / path)
		/// </summary>
		/// <param name="pluginFileInfo"></param>
		/// <returns></returns>
		protected virtual bool AllowLoadPlugin(FileInfo pluginFileInfo)
		{
			return true;
		}

        private string GetPluginId(FileInfo pluginFileInfo)
        {
            return Path.GetFileNameWithoutExtension(pluginFileInfo.Name);
        }

        private string GetPluginName(FileInfo pluginFileInfo, Hashtable xmlAttributeMap )
        {
            String name = xmlAttributeMap[rootControllerSettings.pluginNameAttributeName] as string;
            // Falls back to the id, i.e. the file name without extension.
            if (name == null)
            {
                name = GetPluginId(pluginFileInfo);
            }
            return name;
        }
        
        // override to provide own areas
        protected virtual void SetupAreas()
        {
            // Needs MainController and splashView, so this must run after SetupStaticControllers
            // and ConnectAppControllers.
            mainForm = CreateMainForm(mainController, splashView);
                        
            // now add the document window
            MainController.Views.Add( mainForm );
            MainController.ViewHandler.Attach( mainForm, AreaType.Tool );

            // now set up all  the sub-areas
            CafeMainControllerSettings mainSettings = MainController.MainControllerSettings;

            // the list area is always created
            ListAreaView listAreaView = new ListAreaView(listAreaController, mainForm);
            listAreaController.Views.Add(listAreaView);
            mainForm.Children.Add(listAreaView);
            MainController.ViewHandler.Attach(listAreaView , AreaType.List);

            // create navigation area
            NavigationAreaView navigationAreaView = null;
            // navigationAreaView stays null when there is no navigation area; the tree below
            // depends on it.
            if (mainSettings.hasNavigationArea)
            {
                navigationAreaView = new NavigationAreaView(navigationAreaController, mainForm);
                navigationAreaController.Views.Add(navigationAreaView);
                mainForm.Children.Add(navigationAreaView);
                MainController.ViewHandler.Attach( navigationAreaView, AreaType.Navigation );
            }

            // create assistance area
            if (mainSettings.hasAssistanceArea)
            {
                HelpAreaView helpAreaView = new HelpAreaView(assistanceAreaController, mainForm);
                assistanceAreaController.Views.Add(helpAreaView);
                mainForm.Children.Add(helpAreaView);
                MainController.ViewHandler.Attach( helpAreaView, AreaType.Assistance );
            }

            // create properties area, should one exist
            if (mainSettings.hasPropertiesArea)
            {
                // create attribute area
                PropertiesAreaView propertiesAreaView = new PropertiesAreaView(propertiesAreaController, mainForm);
                propertiesAreaController.Views.Add(propertiesAreaView);
                mainForm.Children.Add(propertiesAreaView);
                MainController.ViewHandler.Attach( propertiesAreaView, AreaType.Properties );
            }

            // The tree lives inside the navigation area, so without one no tree view is created
            // even though treeController exists.
            if (mainSettings.hasNavigationArea)
            {
                // the tree
                CafeTreeView treeView = new CafeTreeView(treeController, navigationAreaView, treeController.Children);
                treeController.Views.Add(treeView);
                navigationAreaView.Children.Add(treeView);
                treeView.Visible = true;
            }
        }

        public virtual void SetupStaticControllers()
        {
            // The icon manager needs every assembly named in the descriptor tree, plug-ins
            // included, so this must run after LoadConfiguration.
            ArrayList assemblyNames = new ArrayList();
            // PrivaRio is always loaded when an application is executed
            assemblyNames.Add("PrivaRio");
            Hierarchy.IterateDescriptorHierarchy(rootControllerDescriptor, new AssemblyNameAdder( assemblyNames), null);
            IXCafe.IconManager = new IconManager(assemblyNames);

			// create controllers
			// both MainController and RootController are static controllers that exist
			// during the whole execution time of the CAFE application
            this.MainController = CreateMainController(this.AppState);
            this.Children.Add(this.MainController);
            
			// create toplevel controllers (not dynamic, but may be static for everytime new AppController is created)
			listAreaController = new ListController(null, this.AppState, null, this.MainController);
			this.MainController.Children.Add(listAreaController);
			navigationAreaController = new NavigationController(null , this.AppState, null, this.MainController);
			this.MainController.Children.Add(navigationAreaController);
			propertiesAreaController = new PropertiesController(null , this.AppState, null, this.MainController);
			this.MainController.Children.Add(propertiesAreaController);
			assistanceAreaController = new HelpAreaController(null , this.AppState, null, this.MainController);
			this.MainController.Children.Add(assistanceAreaController);

			// The tree controller gets the whole descriptor tree and sits under the navigation
			// controller even when no navigation area is shown.
			treeController = new TreeController(null, this.AppState, rootControllerDescriptor, navigationAreaController);
			navigationAreaController.Children.Add(treeController);

			// go get all static options
            foreach (IController staticController in GetIterator(ControllerIteratorMode.StaticControllers))
            {
                IXCafe.OptionManager.AddOptions(staticController.GetOptions());
            }
        }

        /// <summary>
        /// initializes the root controller object. Override this method
        /// to change initialization beahviour.
        /// </summary>
        /// <returns></returns>
	    protected virtual bool ConnectAppControllers()
	    {
	        int loginCount = 0;
	        bool cancelLogin = false;
	        bool hasApplicationControllers = false;

	        // create the application controllers described in the configuration
			foreach(ControllerDescriptor appControllerDescriptor in rootControllerDescriptor.Children)
			{
			    Object[] arguments = new Object[] { null, null, AppState, appControllerDescriptor, treeController };
			    IController appController =
			        Activator.CreateInstance(appControllerDescriptor.AssemblyName, appControllerDescriptor.ClassName, false, BindingFlags.Default, null,arguments, null, null, null).Unwrap() as IController;
			    
				// first create all appControllers that derive from IAppController and allow the user to login
				if ( appController is IAppController )
				{
				    hasApplicationControllers = true;
				    IXCafe.OptionManager.AddOptions( appController.GetOptions() );
					// Options are registered before login so the controller can read them while
					// logging in.
					AppControllerLoginResult loginResult = (appController as IAppController).Login(commandLineArguments);
					if(loginResult == AppControllerLoginResult.Success)
					{
                        IAppController appController_ = appController as IAppController;
						if (appController_.SplashView != null )
						{
							// Only one splash view is shown at a time; a later controller with its
							// own splash view hides the previous one.
							if(splashView != null && (appController as IAppController).SplashView != splashView)
							{
							    splashView.Displayed = false;
							}
							splashView = (appController as IAppController).SplashView;
							splashView.Displayed = true;
						}

						treeController.Children.Add(appController);

						// user success, add the controller to the list of all application controllers
						AppControllers.Add( appController );
					    
					    // The controller is already in AppControllers when its command line
					    // handling fails, so it is still logged out later.
					    if (!appController_.ProcessCommandLine(commandLineArguments))
					    {
					        cancelLogin=true;
					        break;
					    }
						loginCount++;
					}
					else if(AppControllerLoginResult.Cancel == loginResult)
					{
						cancelLogin = true;
						break;
					}
				}
			}

		    // Succeeds when nothing was cancelled and at least one controller logged in, or when
		    // the configuration has no application controllers at all.
		    bool connectSucceeded = !cancelLogin && (!hasApplicationControllers || 0 < loginCount );
            return connectSucceeded;
	    }

	    protected virtual void DisconnectAppControllers()
        {
            // Only controllers that logged in successfully are in AppControllers, so only they are
            // logged out.
            foreach (IAppController appController in this.AppControllers )
            {
                appController.Logout();
            }
        }

		/// <summary>
		/// Parse the command line that has been passed to the application
		/// </summary>
		/// <param name="args"></param>
		public bool ParseCommandLine(string[] args)
		{
		    return OnParseCommandLine(args, commandLineArguments);
		}

        protected virtual bool OnParseCommandLine(string[] args, Dictionary<string, string> commandLineArguments)
		{
            // Arguments are read in pairs, e.g. ["-open", "a.doc", "-ro"] gives {"-open": "a.doc",
            // "-ro": ""}; a repeated key makes Dictionary.Add throw.
            for (int i = 0; i < args.Length; i+=2)
            {
                String command = args[i];
                String value = (i + 1)< args.Length ? args[i + 1] : "";
                commandLineArguments.Add(command, value);
            }

			return true;
		}

        protected Dictionary<String, String> CommandLineArguments
        {
            get { return commandLineArguments; }
        }

        #endregion

        #region Inner Class ModelSaver

	    class ModelSaver : Hierarchy.Func
	    {
	        /// <summary>
	        /// Starts true and only turns false, so one failed controller marks the whole save as
	        /// failed.
	        /// </summary>
	        private bool saveResult = true;
	        
	        public ModelSaver()
	        {
	        	
	            this.saveResult = true;
	        }

	        /// <see cref="Hierarchy.Func"/>
	        public override void Execute(Object source)
	        {
	            IAppController appController = source as IAppController;
	            if ( appController != null )
	            {
	                if (appController.Save())
					{
						appController.ResetModifiedAndPropagateToChildren();
	            	}
	                else
	                {
	                    this.saveResult = false;
	                }
				}
	        }

	        public bool SaveResult
	        {
	            get
	            {
	                return saveResult;
	            }
	        }
	    }

        #endregion
	    
	    #region Inner Class AssemblyNameAdder

	    class AssemblyNameAdder : Hierarchy.Func
        {
            private ArrayList assemblyNames;

            public AssemblyNameAdder( ArrayList assemblyNames )
            {
                this.assemblyNames = assemblyNames;
            }

            public override void Execute(Object source)
            {
                ControllerDescriptor controllerDescriptor = source as ControllerDescriptor;
                if (controllerDescriptor != null)
                {
                    // Empty assembly names are skipped and duplicates added once.
                    if (controllerDescriptor.AssemblyName.Length > 0 && !this.assemblyNames.Contains(controllerDescriptor.AssemblyName))
                    {
                        this.assemblyNames.Add(controllerDescriptor.AssemblyName);
                    }
                }
                else
                {
                    ViewDescriptor viewDescriptor = source as ViewDescriptor;
                    if (viewDescriptor != null)
                    {
                        if (viewDescriptor.AssemblyName.Length > 0 && !this.assemblyNames.Contains(viewDescriptor.AssemblyName))
                        {
                            this.assemblyNames.Add(viewDescriptor.AssemblyName);
                        }
                    }
                }
            }
        }

        #endregion
        
        #region Inner Class DescriptorPluginAdder

	    class DescriptorPluginAdder : Hierarchy.Func
	    {
	        private ItemDescriptor descriptorToAdd;
	        private string path;
	        
	        public DescriptorPluginAdder(ItemDescriptor descriptorToAdd , string path )
	        {
	            this.descriptorToAdd = descriptorToAdd;
	            this.path = path;
	        }

	        public override void Execute(Object source)
	        {
	            ControllerDescriptor controllerDescriptor = source as ControllerDescriptor;
	            if (controllerDescriptor != null)
	            {
	                // The path matches a controller's class name exactly; every descriptor in the
	                // tree with that class receives the addition.
	                if (controllerDescriptor.ClassName == path)
	                {
	                    // a plugin can adds children or views
	                    ControllerDescriptor descriptorAsController = this.descriptorToAdd as ControllerDescriptor;
	                    if (descriptorAsController != null)
	                    {
	                        // The Contains checks keep a descriptor from being added twice when
	                        // the same hook point is reached more than once.
	                        if (!controllerDescriptor.Children.Contains(descriptorAsController))
	                        {
	                            controllerDescriptor.Children.Add(descriptorAsController);
	                        }
	                    }
	                    else
	                    {
	                        ViewDescriptor viewDescriptor = this.descriptorToAdd as ViewDescriptor;
	                        if (viewDescriptor != null && !controllerDescriptor.ViewDescriptors.Contains(viewDescriptor))
	                        {
	                            controllerDescriptor.ViewDescriptors.Add(viewDescriptor);
	                        }
	                    }
	                }
	            }
	        }
	    }

        #endregion
	    
        #region Inner Class DescriptorIdAdder

	    class DescriptorIdAdder : Hierarchy.Func
	    {
	        private Hashtable descriptorIds;

	        public DescriptorIdAdder( Hashtable descriptorIds )
	        {
	            this.descriptorIds = descriptorIds;
	        }

	        public override void Execute(Object source)
	        {
	            ControllerDescriptor controllerDescriptor = source as ControllerDescriptor;
	            if (controllerDescriptor != null)
	            {
					// Descriptors without an id are skipped; with duplicate ids the first one
					// visited wins.
					if(controllerDescriptor.Id.Length > 0 && !descriptorIds.Contains(controllerDescriptor.Id))
					{
						descriptorIds.Add(controllerDescriptor.Id, controllerDescriptor);
					}
				}
	        }
	    }

        #endregion
	    
        #region Inner Class DescriptorReferenceAdder

	    class DescriptorReferenceAdder : Hierarchy.Func
	    {
	        private Hashtable descriptorIds;

	        public DescriptorReferenceAdder( Hashtable descriptorIds )
	        {
	            this.descriptorIds = descriptorIds;
	        }

	        public override void Execute(Object source)
	        {
				ControllerDescriptor parent = source as ControllerDescriptor;
				if(parent != null)
				{
					for(int i = 0; i < parent.Children.Count; i++)
					{
						ControllerDescriptor child = parent.Children[i];
				 		// A child with a RefId is a placeholder that is replaced in place by the
				 		// descriptor with that id; an unknown id leaves null in its slot.
				 		if(!child.RefId.Equals(""))
						{
							int index = parent.Children.IndexOf(child);
							parent.Children.Remove(child);
							parent.Children.Insert(index, this.descriptorIds[child.RefId] as ControllerDescriptor);
						}
					}
				}
			}
	    }
	    
        #endregion
	    
        #region Inner Class DebugModeOption

        // A class representing the debugging mode option
        public class DebugModeOption : AbstractOption
        {
            public DebugModeOption()
            {
                text = IXCafe.GetString("CafeRootController.DebugModeOption.Text");
                type = typeof(Boolean);
                // The default is true, but the current value is set to false.
                optionValue = true;
                source = OptionSource.Unknown;
                id = "DebugMode";
                formClassName = "";
                formAssemblyName = "";
                restartRequired = false;
                available = true;
                Value = false;
            }
        }
        
        #endregion
        
        #region Inner Class PluginAvailability

        // The option for the availability of a specific plug-in
        public class PluginAvailabilityOption : AbstractOption
        {
            public PluginAvailabilityOption(string pluginName, bool defaultValue)
            {
                text = "Plugin Availability";
                type = typeof(Boolean);
                optionValue = defaultValue;
                id = pluginName +"Availability";
                formClassName = "AlraVia.Cafe.Options.PluginsOptionsForm";
                formAssemblyName = "PrivaRio";
                // Plug-ins are loaded only at startup, so a changed availability needs a restart.
                restartRequired = true;
            }
        }

        #endregion

		#region Logging Entry and Exit Points

		private void WriteLoggingIntro()
		{
			// start logging wih some system information
			CafeLog.WriteMessage(LogType.ImpNote, "******************** Starting Document Modeler ********************");

			Version os = Environment.OSVersion.Version;
			Version clr = Environment.Version;
			CafeLog.WriteMessage(LogType.ImpNote, "Platform: \"" + Environment.OSVersion.Platform + "\".");
			CafeLog.WriteMessage(LogType.ImpNote, "OS Version: \"" + os.Major + "." + os.Minor + " (Build " + os.Build + ")\".");
			CafeLog.WriteMessage(LogType.ImpNote, "CLR Version: \"" + clr.Major + "." + clr.Minor + " (Build " + clr.Build + ")\".");
			CafeLog.WriteMessage(LogType.ImpNote, "Product name: \"" + Application.ProductName + "\".");
            CafeLog.WriteMessage(LogType.ImpNote, "Product version: \"" + Application.ProductVersion + "\".");
            CafeLog.WriteMessage(LogType.ImpNote, "Current culture: \"" + Application.CurrentCulture.DisplayName + "\".");
            CafeLog.WriteMessage(LogType.ImpNote, "Current input language: \"" + Application.CurrentInputLanguage.Culture.DisplayName + "\".");
            CafeLog.WriteMessage(LogType.ImpNote, "Executable path: \"" + Application.ExecutablePath + "\".");
            CafeLog.WriteMessage(LogType.ImpNote, "Startup path: \"" + Application.StartupPath + "\".");
            CafeLog.WriteMessage(LogType.ImpNote, "User application data path: \"" + Application.UserAppDataPath + "\".");
		}

		private void WriteLoggingEpilogue()
		{
			CafeLog.WriteMessage(LogType.ImpNote, "******************** Closing Document Modeler ********************");
		}
        
		#endregion
		
        public void Run(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Written before the command line is parsed, so the environment is logged even when
            // startup stops early.
            WriteLoggingIntro();
            if (ParseCommandLine(args))
            {
                // load the configuration file
                LoadConfiguration();

                // Static controllers need the loaded descriptor tree, and application controllers
                // are attached below the tree controller created here.
                SetupStaticControllers();

                bool connectAppControllersSucceeded = ConnectAppControllers();
                if (connectAppControllersSucceeded)
                {
                    SetupAreas();
                    // Blocks until the main form closes.
                    Application.Run(mainForm);
                }
                // Runs whether or not connecting succeeded, so controllers that did log in are
                // still logged out.
                DisconnectAppControllers();
            }
            WriteLoggingEpilogue();
        }
    }
}
