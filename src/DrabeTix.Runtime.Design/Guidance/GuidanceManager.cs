/*
 * Finds guidance package types in the application base directory, creates one instance of each
 * keyed by its Name, and adds a menu item per package to the workbench. Running a package by name
 * first initializes it with the visual designer's current sitemap project and that project's
 * settings, then executes it, then raises OnPackageExecuted. Sitemap settings are read through a
 * configurator from a file beside the sitemap, cached per project key, and saved from that cache.
 * Construction requires the visual designer plugin to be present.
 */
using DrabeTix.Ide;
using DrabeTix.Ide.Plugins;
using DrabeTix.Ide.Plugins.Workbench;
using System.Xml.Serialization;
using DrabeTix.Runtime.Configuration;
using System.IO;
using System;
using DrabeTix.Runtime;
using System.Reflection;
using System.Collections.Generic;

namespace DrabeTix.Runtime.Design.Guidance
{
	public class GuidanceManager : IGuidanceManager, IWorkbenchExtension
	{
		/// <summary>
		/// Throws when the visual designer plugin is not found, because the settings and Execute
		/// paths read the current sitemap project from that plugin.
		/// </summary>
		public GuidanceManager()
		{
			CommandBroker.Instance.RegisterHandler(this);

			visualDesigner = (VisualDesignerPlugin)(object)Platform.Instance.GetPlugin("DrabeTix.Runtime.Design.VisualDesignerPlugin");

			if (visualDesigner == null)
			{
				throw new Exception("Cannot access visual designer plugin");
			}
		}

		#region IGuidanceManager Members

		private event EventHandler packageExecutedEvent;

		/// <summary>
		/// Subscribers attach only through the IGuidanceManager interface. The first subscriber
		/// creates the delegate, and a remove call while nothing is attached does nothing.
		/// </summary>
		event EventHandler IGuidanceManager.OnPackageExecuted
		{
			add
			{
				if (packageExecutedEvent != null)
				{
					lock (packageExecutedEvent)
					{
						packageExecutedEvent += value;
					}
				}
				else
				{
					packageExecutedEvent = new EventHandler(value);
				}
			}
			remove
			{
				if (packageExecutedEvent != null)
				{
					lock (packageExecutedEvent)
					{
						packageExecutedEvent -= value;
					}
				}
			}
		}

		/// <summary>
		/// Example: a sitemap named "Shop" with base path B gives B/Shop.guidanceSitemapSettings. A
		/// null project gives null.
		/// </summary>
		private string getSitemapSettingsFile(SitemapProject sitemapProject)
		{
			if (sitemapProject != null)
			{
				return Path.Combine(sitemapProject.Sitemap.BasePath, sitemapProject.Sitemap.Name + ".guidanceSitemapSettings");
			}

			return null;
		}

		public IGuidanceSitemapSettings GetCurrentGuidanceSitemapSettings()
		{
			if (visualDesigner == null)
				return null;

			if (visualDesigner.CurrentSitemapProject == null)
				return null;

			return GetGuidanceSitemapSettings(visualDesigner.CurrentSitemapProject);
		}

		private Dictionary<string, GuidanceSitemapSettings> cacheGuidanceSitemapSettings = new Dictionary<string, GuidanceSitemapSettings>();

		/// <summary>
		/// Returns null for any object that is not a SitemapProject. The file is read only on the
		/// first request for a project key, so later requests return the same cached instance and
		/// do not see changes made on disk. When the configurator yields null, a new empty settings
		/// object is cached instead.
		/// </summary>
		public IGuidanceSitemapSettings GetGuidanceSitemapSettings(object sitemapProjectObject)
		{
			var sitemapProject = sitemapProjectObject as SitemapProject;

			if (sitemapProject == null)
				return null;

			var filename = getSitemapSettingsFile(sitemapProject);

			if (cacheGuidanceSitemapSettings.ContainsKey(sitemapProject.Key))
			{
				return cacheGuidanceSitemapSettings[sitemapProject.Key];
			}

			var configurator = ConfiguratorManager.GetCustomConfigurator3(filename);

			GuidanceSitemapSettings settings = (GuidanceSitemapSettings)configurator.Configure(typeof(GuidanceSitemapSettings), typeof(GuidanceSitemapSettings).ToString());

			if (settings == null)
				settings = new GuidanceSitemapSettings();

			cacheGuidanceSitemapSettings.Add(sitemapProject.Key, settings);            

			return settings;
		}

		public void SaveCurrentGuidanceSitemapSettings()
		{
			if (visualDesigner == null)
				return;

			if (visualDesigner.CurrentSitemapProject == null)
				return;

			SaveGuidanceSitemapSettings(visualDesigner.CurrentSitemapProject);
		}

		/// <summary>
		/// Requires GetGuidanceSitemapSettings to have been called for this project first;
		/// otherwise the cache lookup throws KeyNotFoundException. Arguments that are not a
		/// SitemapProject are ignored.
		/// </summary>
		public void SaveGuidanceSitemapSettings(object sitemapProjectObject)
		{
			if (sitemapProjectObject is SitemapProject)
			{

				var sitemapProject = sitemapProjectObject as SitemapProject;

				var filename = getSitemapSettingsFile(sitemapProject);

				if (string.IsNullOrEmpty(filename))
					return;

				var configurator = ConfiguratorManager.GetCustomConfigurator3(filename);


				configurator = ConfiguratorManager.GetCustomConfigurator3(filename);

				var settings = cacheGuidanceSitemapSettings[sitemapProject.Key];

				if (settings != null)
				{
					configurator.Serialize(settings, typeof(GuidanceSitemapSettings).ToString());
				}
			}
		}

		#endregion


		/// <summary>
		/// Only sets the flag; any later call returns at once.
		/// </summary>
		public void Init()
		{
			if (initialized)
				return;
			initialized = true;
		}

		/// <summary>
		/// Returns a snapshot array, so adding or removing entries in the array does not change the
		/// loaded packages.
		/// </summary>
		public IGuidancePackage[] Packages
		{
			get
			{
				IGuidancePackage[] imps = new IGuidancePackage[guidancePackages.Count];

				guidancePackages.Values.CopyTo(imps, 0);
				return imps;
			}
		}

		/// <summary>
		/// Clears and rebuilds the package table. It takes each type marked with
		/// PackageDescriptionAttribute found in the base directory (skipping the guidance ignore
		/// list), loads that type's assembly by file name from the base directory, and creates an
		/// instance. Two packages with the same Name make Dictionary.Add throw ArgumentException.
		/// </summary>
		public void Refresh()
		{
			guidancePackages.Clear();
			String pluginDir = AppDomain.CurrentDomain.BaseDirectory;

			if (!Directory.Exists(pluginDir))
				return;

			var attrManager = new AttributesManager();

			foreach (DrabeTix.Runtime.AttributeItem item in attrManager.GetTypesFromLocation(pluginDir, typeof(PackageDescriptionAttribute), AttributesManager.GuidanceIgnoreListe))
			{
				object instance = null;

				var filename = Path.GetFileName(item.Type.Assembly.Location);
				filename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, filename);

				var assembly = Assembly.LoadFrom(filename);

				// Passing true makes GetType throw when the type is missing rather than return
				// null.
				Type plugintype = assembly.GetType(item.Type.FullName, true);
				BindingFlags bindingFlags = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.CreateInstance;
				// CreateInstance with a null member name runs the parameterless constructor,
				// whether it is public or not.
				instance = plugintype.InvokeMember((string)null, bindingFlags, null, null, null);

				IGuidancePackage guidancePackage = (IGuidancePackage)instance;

				guidancePackages.Add(guidancePackage.Name, guidancePackage);
			}
		}

		/// <summary>
		/// Throws KeyNotFoundException for a name that no loaded package reports as its Name.
		/// </summary>
		public IGuidancePackage GetPackage(string name)
		{
			return guidancePackages[name];
		}

		#region Internal properties
		internal GuidanceManagerSettings Settings
		{
			get { return settings; }
		}

		#endregion

		#region Private Members

		private VisualDesignerPlugin visualDesigner;
		private IWorkbench workbench;
		private bool initialized = false;

		private GuidanceManagerSettings settings = new GuidanceManagerSettings();
		private Dictionary<string, IGuidancePackage> guidancePackages = new Dictionary<string, IGuidancePackage>();

		private List<string> menuItemNames = new List<string>();

		private const string baseCommandName = "command:ExecutePackage.";

		#endregion
		#region IExtension image

		/// <summary>
		/// Reloads the packages and adds one "Project/Add" item per package. Each command name ends
		/// in the package name. The Tag and menuItemNames instead use a running number starting at
		/// 1; for example, packages A and B get commands ending ".A" and ".B" with tags ending ".1"
		/// and ".2".
		/// </summary>
		public void InitializeLayout(IWorkbench workbench)
		{
			menuItemNames.Clear();

			this.workbench = workbench;

			Refresh();

			var i = 0;
			foreach (var package in guidancePackages.Values)
			{
				i++;
				menuItemNames.Add(baseCommandName + i);

				var item = new CommandItem(
							"Pipeline: " + package.Name,
							baseCommandName + package.Name,
							null,
							CommandItemType.Button,
							null);

				item.Tag = baseCommandName + i;

				workbench.AddMenuItem("Project/Add", item);
			}
		}

		/// <summary>
		/// Passes the item's Tag text to Execute as the package name.
		/// </summary>
		protected void ExecutePackage(object sender, CommandItemEventArgs e)
		{
			var packageName = e.Tag.ToString();

			Execute(packageName);
		}

		/// <summary>
		/// Init must come before Execute so the package sees the current project and its settings.
		/// The event is raised whether the package returned true or false.
		/// </summary>
		public bool Execute(string package)
		{
			var guidancePackage = this.GetPackage(package);
			guidancePackage.Init(visualDesigner.CurrentSitemapProject, GetCurrentGuidanceSitemapSettings());

			var result = guidancePackage.Execute(null);

			if (packageExecutedEvent != null)
			{
				PackageExecutedArgs eventArgs = new PackageExecutedArgs();
				eventArgs.PackageName = guidancePackage.Name;
				packageExecutedEvent(this, eventArgs);
			}

			return result;
		}

		public void InitializeLayoutComplete()
		{
		}

		public void StartUp(IWorkbench workbench)
		{
		}

		public void StartUpComplete(IWorkbench workbench)
		{
		}
		#endregion

		#region EventHandler

		[EventSubscription("topic://ProjectSelected")]
		protected void OnProjectSelected(Object sender, DataEventArgs<IWorkspaceProject> e)
		{
			var sitemapProject = e.Data as SitemapProject;
		}

		/// <summary>
		/// Strips the prefix from the routed command, so "command:ExecutePackage.A" runs package
		/// "A".
		/// </summary>
		[CommandHandler("command:ExecutePackage.*")]
		protected void OnCommandExecutePackage(object sender, CommandRoutedEventArgs args)
		{
			string command = (string)args.Command;
			string packageName = command.Replace(baseCommandName, "");

			Execute(packageName);
		}

		/// <summary>
		/// Marks the command as handled and enables it only while a sitemap project is open;
		/// otherwise Enabled keeps its incoming value.
		/// </summary>
		[CommandUIHandler("command:ExecutePackage.*")]
		protected void OnCommandExecutePackageUIHandler(object sender, CommandUIEventArgs args)
		{
			args.Handled = true;

			if (visualDesigner.CurrentSitemapProject != null)
			{
				args.Enabled = true;
			}
		}
		#endregion
	}
}
