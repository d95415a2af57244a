/*
 * Contract for a component that holds guidance packages, runs one by name with a success flag, and
 * reads or saves sitemap settings for the current project or a given project object.
 */
using System;

namespace DrabeTix.Runtime.Design.Guidance
{
	public interface IGuidanceManager
	{
		void Init();
		
		IGuidancePackage[] Packages
		{
			get;
		}	
		
		bool Execute(string package);

		IGuidancePackage GetPackage(string name);

		event EventHandler OnPackageExecuted;	

		// Settings

		IGuidanceSitemapSettings GetCurrentGuidanceSitemapSettings();
		/// <summary>
		/// The project is passed as a plain object, so this contract does not fix its type.
		/// </summary>
		IGuidanceSitemapSettings GetGuidanceSitemapSettings(object sitemapProjectObject);
		
		void SaveCurrentGuidanceSitemapSettings();
		void SaveGuidanceSitemapSettings(object sitemapProjectObject);
	}
}
