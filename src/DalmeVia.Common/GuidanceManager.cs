/*
 * Keeps one process-wide manager that finds guidance packages by reflecting over the assemblies in
 * the application base directory and stores them by package name. It runs a package by name and
 * raises OnPackageExecuted afterwards. It also loads per-sitemap settings from a file beside the
 * sitemap, caches them by project key and writes the cached object back on save. Instance runs
 * Init, which calls Refresh, before publishing the manager, so every caller sees a filled package
 * table.
 */
using DrabeTix.Runtime;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime.Configuration;
using DrabeTix.Runtime.Design;
using System;
using System.Collections.Generic;
using System.IO;

namespace DalmeVia.Common
{
	/// <summary>
	///     Implements the guidance functionality.
	/// </summary>
	public class GuidanceManager : IGuidanceManager
	{
		/// <summary>
		/// Used only by Instance, to guard the one-time creation; the dictionaries below are not
		/// locked by it.
		/// </summary>
		private static object sync = new object();
		private static volatile GuidanceManager instance = null;
		/// <summary>
		/// Keyed by each package's Name and filled only by Refresh.
		/// </summary>
		private Dictionary<string, IGuidancePackage> guidancePackages = new Dictionary<string, IGuidancePackage>();
		/// <summary>
		/// Keyed by SitemapProject.Key. Entries are added on first load and never removed, so later
		/// reads return the same object that SaveGuidanceSitemapSettings writes out.
		/// </summary>
		private Dictionary<string, GuidanceSitemapSettings> cacheGuidanceSitemapSettings = new Dictionary<string, GuidanceSitemapSettings>();

		private GuidanceManager()
		{
		}

		/// <summary>
		/// Gets the current instance of the guidance manager
		/// </summary>
		public static GuidanceManager Instance
		{
			get
			{
				if (instance == null)
				{
					lock (sync)
					{
						if (instance == null)
						{
							// Assigned after Init, which fills the package table by scanning the
							// application directory.
							GuidanceManager manager = new GuidanceManager();
							manager.Init();
							instance = manager;
						}
					}
				}

				return instance;
			}
		}

		private event EventHandler packageExecutedEvent;

		/// <summary>
		///     Event that gets fired on each package execution.
		/// </summary>
		event EventHandler IGuidanceManager.OnPackageExecuted
		{
			add
			{			
				// The first subscriber creates the delegate and later ones are combined into it;
				// remove does nothing while there are no subscribers.
				if (this.packageExecutedEvent != null) 
				{
					lock(packageExecutedEvent)
						this.packageExecutedEvent += value;
				}
				else
				{
					this.packageExecutedEvent = new EventHandler(value);
				}			
			}
			remove
			{			
				if (this.packageExecutedEvent != null) 
				{
					lock (packageExecutedEvent)
					this.packageExecutedEvent -= value;
				}
			}
		}

		public IGuidanceSitemapSettings GetCurrentGuidanceSitemapSettings()
		{
			throw new NotSupportedException();
		}

		public void SaveCurrentGuidanceSitemapSettings()
		{
			throw new NotSupportedException();
		}

		public IGuidanceSitemapSettings GetGuidanceSitemapSettings(object sitemapProjectObject)
		{
			SitemapProject sitemapProject = sitemapProjectObject as SitemapProject;
			
			if (sitemapProject == null)
			{
				return null;
			}

			// The file name is worked out before the cache check, but a cached entry for the key
			// is returned whatever the file now holds.
			string fileName = this.getSitemapSettingsFile(sitemapProject);

			if (this.cacheGuidanceSitemapSettings.ContainsKey(sitemapProject.Key))
			{
				return this.cacheGuidanceSitemapSettings[sitemapProject.Key];
			}

			// If the configurator yields null, a default settings object is cached in its place,
			// so a missing or empty file still gives a non-null result for that key.
			GuidanceSitemapSettings sitemapSetting = (GuidanceSitemapSettings)ConfiguratorManager.GetCustomConfigurator3(fileName).Configure(typeof(GuidanceSitemapSettings), typeof(GuidanceSitemapSettings).ToString());
			
			if (sitemapSetting == null)
			{
				sitemapSetting = new GuidanceSitemapSettings();
			}
			
			this.cacheGuidanceSitemapSettings.Add(sitemapProject.Key, sitemapSetting);
			return sitemapSetting;
		}

		public void SaveGuidanceSitemapSettings(object sitemapProjectObject)
		{
			if (sitemapProjectObject is SitemapProject)
			{
				SitemapProject sitemapProject = sitemapProjectObject as SitemapProject;
				string fileName = this.getSitemapSettingsFile(sitemapProject);

				if (string.IsNullOrEmpty(fileName))
				{
					return;
				}

				XmlConfigurator3 configurator3 = ConfiguratorManager.GetCustomConfigurator3(fileName);
				configurator3 = ConfiguratorManager.GetCustomConfigurator3(fileName);
				// This reads the cache through the dictionary indexer, so
				// GetGuidanceSitemapSettings must have run for the same project key first; an
				// absent key throws KeyNotFoundException instead of writing.
				GuidanceSitemapSettings sitemapSettings = this.cacheGuidanceSitemapSettings[sitemapProject.Key];

				if (sitemapSettings != null)
				{
					configurator3.Serialize(sitemapSettings, typeof(GuidanceSitemapSettings).ToString());
				}
			}
		}

		private string getSitemapSettingsFile(SitemapProject sitemapProject)
		{
			if (sitemapProject != null)
			{
				// For example, BasePath "Maps" and Name "Shop" give
				// "Maps\Shop.guidanceSitemapSettings", with the platform's path separator.
				return Path.Combine(sitemapProject.Sitemap.BasePath, sitemapProject.Sitemap.Name + ".guidanceSitemapSettings");
			}

			return null;
		}

		public void Init()
		{
			this.Refresh();
		}


		/// <summary>
		/// Gets the guidance packages that have been identified by the Guidance Manager
		/// </summary>
		public IGuidancePackage[] Packages
		{
			get
			{
				IGuidancePackage[] thePackages = new IGuidancePackage[this.guidancePackages.Count];
				this.guidancePackages.Values.CopyTo(thePackages, 0);
				
				return thePackages;
			}
		}

		/// <summary>
		/// Refreshes the information regarding the available guidance packages on the system
		/// </summary>
		public void Refresh()
		{
			// Clearing first makes a rescan replace the table; when the base directory does not
			// exist, the manager is left with no packages.
			this.guidancePackages.Clear();
			AttributesManager mngr;

			string searchLoc = AppDomain.CurrentDomain.BaseDirectory;

			if (!Directory.Exists(searchLoc))
			{
				return;
			}

			mngr = new AttributesManager();
		
			foreach(AttributeItem myTI in mngr.GetTypesFromLocation(searchLoc, typeof(PackageDescriptionAttribute), AttributesManager.GuidanceIgnoreListe))
			{
				// Only the file name of the type's assembly is kept, and the type is loaded again
				// from that file in the base directory; GetType with true throws if that assembly
				// lacks the type.
				string SourcePath = Path.GetFileName(myTI.Type.Assembly.Location);
				SourcePath = Path.Combine(searchLoc, SourcePath);
				Type myType = System.Reflection.Assembly.LoadFrom(SourcePath).GetType(myTI.Type.FullName, true);
				
				// Define the binding flags
				System.Reflection.BindingFlags myFlags = System.Reflection.BindingFlags.CreateInstance 
					| System.Reflection.BindingFlags.DeclaredOnly 
					| System.Reflection.BindingFlags.Instance 
					| System.Reflection.BindingFlags.Public 
					| System.Reflection.BindingFlags.NonPublic;
				
				// Invoke members
				IGuidancePackage pckg = (IGuidancePackage)myType.InvokeMember("Demo", myFlags, null, null, null);
				// Dictionary.Add throws when two packages report the same Name, which ends the
				// scan with the earlier packages still in the table.
				this.guidancePackages.Add(pckg.Name, pckg);

			}
		}

		public IGuidancePackage GetPackage(string name)
		{
			// Throws KeyNotFoundException for a name that Refresh did not register.
			return this.guidancePackages[name];	
		}

		public bool Execute(string package)
		{
			IGuidancePackage theGuidance = this.GetPackage(package);
			// Init gets null and the current sitemap settings, then Execute runs with null.
			theGuidance.Init(null, this.GetCurrentGuidanceSitemapSettings());
			
			bool result = theGuidance.Execute(null);

			// The delegate is copied to a local so that a removal between the null check and the
			// call cannot clear it; the event fires only after Execute returns and carries the
			// package Name.
			EventHandler TheEvent = this.packageExecutedEvent;
			if(TheEvent != null)
			{
				PackageExecutedArgs args = new PackageExecutedArgs();
				args.PackageName = theGuidance.Name;
				TheEvent(this, args);
			}

			return result;
		}
	}
}
