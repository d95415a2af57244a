using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using DrabeTix.Runtime.Configuration;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// Static path holder; the fields stay null until Init runs, so every getter except
	/// ProjectModulesPath and AllVisualStudioPaths returns null before that.
	/// </summary>
	internal class Paths
	{
		
		/// <summary>
		/// Path of DSP executables and registry settings
		/// </summary>
		private static string dspHomePath;
		/// <summary>
		/// path of all DSP projects of the current user
		/// </summary>
		private static string projectsPath;
		/// <summary>
		/// Path to executables of .NET framework
		/// </summary>
		private static string frameworkDir;		

		private static string projectModulesPath;

		/// <summary>
		/// The current solutions path
		/// </summary>
		public static string ProjectsPath
		{
			get
			{
				return projectsPath;
			}
		}
		/// <summary>
		/// Get the Path of the current Solution's modules
		/// </summary>
		public static string ProjectModulesPath
		{
			get
			{
				// The cast assumes the platform returns a VisualDesignerPlugin under this name; a
				// null result would throw on the next line.
				VisualDesignerPlugin plugin =  (VisualDesignerPlugin) DrabeTix.Ide.Platform.Instance.GetPlugin("DrabeTix.Runtime.Design.VisualDesignerPlugin");
				// With no open sitemap project this falls back to the user's projects folder, not
				// a Modules folder.
				if (plugin.CurrentSitemapProject == null)
				{
					//Если нет текущего открытого проекта, то берем бутафорский путь
					return projectsPath ;
				}
				else
				{
					//Прочитаем расположение XML файла. Так как Modules наш,
					//то мы просто берем ближайший бутафорский путь.
					projectModulesPath = Path.GetDirectoryName(plugin.CurrentSitemapProject.GetFileName());
		        
					// Builds "<project file folder>\Modules", e.g. a project file at C:\P\a.xml
					// gives C:\P\Modules.
					projectModulesPath += "\\";
					projectModulesPath += "Modules";
					return projectModulesPath;
				}				
			}
		}

		
		/// <summary>
		/// Path to the registry settings file
		/// </summary>
		public static string DspHomePath
		{
			get
			{
				return dspHomePath;
			}
		}

        /// <summary>
        /// Путь к Visual Studio.
        /// </summary>
        public static string[] AllVisualStudioPaths
        {
            get
            {
                // Re-read from the registry on every access; nothing is cached.
                var paths = new List<string>();

                try
                {
                    var vStudio = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\VisualStudio", false);

                    if (vStudio != null)
                    {
                        var versions = vStudio.GetSubKeyNames();

                        foreach (var vs in versions)
                        {
                            if (!String.IsNullOrEmpty(vs))
                            {
                                var version = vStudio.OpenSubKey(vs);

                                // Subkeys without an InstallDir value yield an empty string and
                                // are skipped.
                                string path = version.GetValue("InstallDir", "").ToString();

                                if (!String.IsNullOrEmpty(path))
                                {
                                    paths.Add(Path.Combine(path, "devenv.exe"));
                                }
                            }
                        }


                    }
                }
                catch (Exception)
                {
                    // Any registry failure returns the paths gathered so far instead of throwing.
                    return paths.ToArray();
                }

                return paths.ToArray();
            }
        }



		

		/// <summary>
		/// Path to the .NET framework executables
		/// </summary>
		public static string FrameworkDir
		{
			get
			{
				return frameworkDir;
			}
		}

		/// <summary>
		/// Determine all special paths and store them in variables
		/// </summary>
		public static void Init()
		{
			// determine own directory. in this directory all *.exe files are located
			string dspDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // Projects live under the user's Documents folder, e.g. Documents\My DrabeTix
            // Professional\Projects.
            dspDir = Path.Combine(dspDir,"My DrabeTix Professional");
            projectsPath = Path.Combine(dspDir,"Projects");

			dspHomePath = Application.ExecutablePath;
			dspHomePath = Path.GetDirectoryName(dspHomePath);

			string developDir = Path.Combine(dspHomePath,"Develop");
            // The Develop folder beside the executable is created on first run.
            if (!Directory.Exists(developDir))
            {
                Directory.CreateDirectory(developDir);
            }

		    frameworkDir = Environment.GetEnvironmentVariable("windir");
			if ( String.IsNullOrEmpty(frameworkDir) )
			{
				throw new Exception("Environment variable 'windir' not found");
			}
			// Only the v4.0.30319 framework folder is accepted; Init throws if it is absent.
			frameworkDir = Path.Combine(frameworkDir,@"Microsoft.NET\Framework\v4.0.30319");
			if ( !Directory.Exists(frameworkDir) )
			{
				throw new Exception("Cannot find Microsoft.Net Framework 4.0");
			}
		}
	}
}
