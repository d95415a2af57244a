/*
 * Starts the IDE. Main reads command-line switches of the form -name=value, points the platform at
 * a plugin folder and runs the IDE plugin's configurator against this class. It then uses the
 * static fields behind the properties below to set up the splash, icon, tracing and configuration
 * before running the workbench form. Failures in the plugin folder, splash, tracing and
 * configuration steps go through showError, which closes the splash first; all but the tracing
 * step then end Main. Later exceptions raised inside the message loop open an exception dialog
 * that can end the process.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Ide.Plugins.Workbench;
using DrabeTix.Runtime.Configuration;

namespace DrabeTix.Ide
{
	/// <summary>
	/// This is the main windows form.
	/// </summary>
	public class frmDevEnv
	{
		private static string errorBitmap = String.Empty;
		private static string productName = "IDE - Platform";
		private static string titleText = productName;
		private static string splashScreenFile = String.Empty;
		private static string iconFile = String.Empty;
		private static string traceConfig = String.Empty;

		private static Color foregroundColor = Color.Black;
		private static Color backgroundColor = Color.White;

		private static bool closeAllWindows = true;

        /// <summary>
        /// Switch names looked up by parseCommandLineArguments; each is passed as -name=value, e.g.
        /// -plugins=D:\ext.
        /// </summary>
        private const string PARAMETER_NAME_PLUGINS = "plugins";
        private const string PARAMETER_NO_SPLASH = "noSplash";
        private const string PARAMETER_LAYOUT = "layout";
        private const string PARAMETER_CONFIG = "config";

		/// <summary>
		/// This is the main entry point for the development environment.
		/// </summary>
		/// <param name="args">Command line arguments.</param>
		[STAThread]
		private static void Main(string[] args)
		{
			// The handlers are attached before anything else runs; UI-thread exceptions raised
			// inside the message loop go to Application_ThreadException.
			AppDomain.CurrentDomain.UnhandledException    += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
			Application.ThreadException                   += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);

			Application.EnableVisualStyles();
			Application.DoEvents();

			Icon workBenchIcon = null;

			// parse arguments
			string confXML       =  parseCommandLineArguments(args,PARAMETER_CONFIG);
			
			// init plugin system

			FormWorkbench wb;
            try
            {
               string pluginsDir  = parseCommandLineArguments(args, PARAMETER_NAME_PLUGINS);
               // Without a -plugins switch the folder defaults to a plugins subfolder beside the
               // running assembly, e.g. C:\Ide\Ide.exe gives C:\Ide\plugins.
               if (pluginsDir == string.Empty)
               {
                  pluginsDir  = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), PARAMETER_NAME_PLUGINS);
               }
               // A missing folder becomes an exception, so the catch below reports it and stops
               // startup.
               if (!Directory.Exists(pluginsDir))
               {
                   throw new Exception(
                      string.Format("Plugin folder '{0}' not found.", pluginsDir));
               }
               // Set before any registry access below; the splash, error bitmap and icon paths are
               // all resolved against the registry's plugin directory.
               Platform.Instance.PluginDirectory = pluginsDir;
            }
			catch(Exception ex)
			{
                showError(ex.Message);
                return;
			}

			try
			{
				// Any failure of the configurator is ignored, and startup goes on with whatever
				// values the static fields hold.
				Platform.Instance.PluginRegistry.GetManifest("DrabeTix.Ide").GetConfigurator().Configure(typeof(frmDevEnv));
			}
			catch
			{
			}

			if( splashScreenFile != null && splashScreenFile != String.Empty)
			{
				IPluginRegistry pr = Platform.Instance.PluginRegistry;
				// Appending a backslash before GetDirectoryName yields the plugin directory itself
				// without a trailing separator, e.g. C:\Ide\plugins\ becomes C:\Ide\plugins, so
				// the relative file name is resolved inside it.
				splashScreenFile   = Path.Combine( Path.GetDirectoryName(pr.PluginDirectory + "\\"),splashScreenFile );
				
				if( File.Exists(splashScreenFile) )
				{
					try 
					{
						DrabeTix.Ide.Splash.Image   = new Bitmap(splashScreenFile);
						DrabeTix.Ide.Splash.BackgroundColor = backgroundColor;
						DrabeTix.Ide.Splash.ForegroundColor = foregroundColor;

                        // The splash is shown unless -noSplash has a non-empty value; -noSplash=
                        // alone returns an empty string and still shows it.
                        if (parseCommandLineArguments(args, PARAMETER_NO_SPLASH) == string.Empty)
						{
                            // show splash screen
                           DrabeTix.Ide.Splash.Show();
                        }
					}
					catch
					{
                        showError("");
						return;
					}
				}

				// The error bitmap is resolved against the plugin directory only inside this
				// branch, that is, only when a splash file is configured.
				errorBitmap   = Path.Combine( Path.GetDirectoryName(pr.PluginDirectory + "\\"),errorBitmap );
			}

			// set the applications icon
			if( iconFile != null && iconFile != String.Empty )
			{
				// The icon is resolved the same way and applied only if the file exists; otherwise
				// workBenchIcon stays null and no icon is assigned.
				iconFile          = Path.Combine( Path.GetDirectoryName(Platform.Instance.PluginRegistry.PluginDirectory + "\\"),iconFile );
				if( File.Exists(iconFile) )
				{
					workBenchIcon = new Icon(iconFile);
				}
			}

			try
			{
				if (!String.IsNullOrEmpty(traceConfig))
				{
					// The trace file name is resolved under TraceManager.RootPath; a failure here
					// is reported, but startup continues.
					TraceConfigurator.ConfigureAndWatch(new FileInfo(System.IO.Path.Combine(TraceManager.RootPath, traceConfig)));
					TraceManager.GetTracer(typeof (frmDevEnv)).WriteInfo("Trace initialized with traceconfig file '" + traceConfig + "'");
				}
			}
			catch (Exception ex)
			{
                showError(ex.Message);
			}

			try
			{
                ConfiguratorManager.Company = "Lorvidex";
                if(productName != null && productName.Trim() != String.Empty)
                {
                    ConfiguratorManager.ProductName = productName;
                }

				// A -config file is loaded only when it exists; a missing file is skipped without
				// a message.
				if( confXML != null && confXML != String.Empty && File.Exists(confXML))
				{
					// load the user defined file
					ConfiguratorManager.GetCustomConfigurator(confXML);
				}

				DrabeTix.Ide.Splash.Status = "Initializing...";
			}
			catch(Exception ex)
			{
                showError(ex.Message);
                return;
			}
            
            // The workbench receives the icon, the CloseAllWindows flag and the title gathered
            // above; a blank title leaves its Product untouched.
            wb = new FormWorkbench();
            
            if( workBenchIcon != null )
            {
                // enable icon
                wb.Icon = workBenchIcon;
            }
            // close all document windows
            wb.CloseAllWindows = closeAllWindows;

            if(titleText != null && titleText.Trim() != String.Empty)
            {
                wb.Product = titleText;
            }

            // show the main form
            Application.Run(wb);
		}
		

		/// <summary>
		/// splash tuning.
		/// </summary>
		public static string Splash
		{
			set 
			{ 
				splashScreenFile = value; 
			}
		}

        /// <summary>
        /// close all document windows.
        /// </summary>
        public static bool CloseAllWindows
        {
            set
            {
                closeAllWindows = value;
            }
        }
		/// <summary>
		/// splash tuning
		/// </summary>
		public static string ErrorBitmap
		{
			set 
			{ 
				errorBitmap = value; 
			}
		}

		/// <summary>
		/// icon tuning.
		/// </summary>
		public static string Icon
		{
			set 
			{ 
				iconFile = value; 
			}
		}

		/// <summary>
		/// product name tuning
		/// </summary>
		public static string Product
		{
			get
			{
                return productName;
			}
			set 
			{ 
                productName = value;
			}
		}

		/// <summary>
		/// title tuning.
		/// </summary>
		public static string Title
		{
			set 
			{ 
				titleText = value; 
			}
		}

		/// <summary>
		/// Foreground of the statuslabel(splash).
		/// </summary>
		public static System.Drawing.Color ForegroundColor
		{
			get
			{
				return foregroundColor;
			}
			set 
			{ 
				foregroundColor = value;
			}
		}

		/// <summary>
		/// Background of splash.
		/// </summary>
		public static System.Drawing.Color BackgroundColor
		{
			get
			{
				return backgroundColor;
			}
			set 
			{ 
				backgroundColor = value;
			}
		}

		public static string TraceConfig
		{
			set{ traceConfig = value; }
		}

		/// <summary>
		/// Error output for the startup.
		/// </summary>
		/// <param name="message">The message to display.</param>
		private static void showError(String message)
		{
			// Closes the splash before the modal box appears; the caption is the product name as
			// configured at that point.
			DrabeTix.Ide.Splash.Close();
			MessageBox.Show(
				String.Format("Error on initializing: \n\n{0}",message),
				productName,
                MessageBoxButtons.OK,
                MessageBoxIcon.Hand);
		}

		/// <summary>
		/// Returns the value of the first argument that starts with -name=, taking the text between
		/// the first '=' and any next one; matching is case-sensitive, and no match gives
		/// String.Empty, which callers treat as absent. E.g. name plugins with args
		/// {"-plugins=D:\ext"} returns D:\ext.
		/// </summary>
		private static string parseCommandLineArguments(string[] args, string name)
		{
			string vergleich ="";
			foreach(string s in args)
			{
				vergleich = "-" + name + "=";
				if(s.StartsWith(vergleich))
				{
					return s.Split('=')[1]; 
				}
			}
			return string.Empty;
		}
		
		private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			FormExceptionBox dlg = new FormExceptionBox(e.Exception, errorBitmap, productName);
			DialogResult result = dlg.ShowDialog();

			// Only Abort ends the process, with exit code 0; any other result returns and the
			// application keeps running.
			switch(result)
			{
				case DialogResult.Abort:
					Environment.Exit(0);
					break;
			}
		}

		private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
		}
	}
}
