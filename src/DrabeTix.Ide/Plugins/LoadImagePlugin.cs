using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using DrabeTix.ApplicationEnvironment;

namespace DrabeTix.Ide.Plugins
{
    /// <summary>
    /// The scanning implementation was developed in accordance with the documentation
    /// from AlraVia (ImagHandlingToolkit.htm). Section "Initializing Imp"
    /// Normally, the IMP_Init() function initializes the dynamic image processing tool. 
    /// However, since this function is not exported when the TWAIN driver is running as a 32-bit application in a 64-bit OS,
    /// the equivalent of the IMP_Init() function must be performed.
    /// To do this, use LoadLibrary() to get a handle to the DLL, and then call GetProcAddress(). 
    /// This allows the IMP_Init() function to initialize the imp tool when using a TWAIN driver in this environment.
    /// </summary>
    /// <remarks>
    /// For some reason the mentioned load procedure does not work here (throws a <c>COMException</c>),
    /// so we work around by first load the dll and then try to initialize it.
    /// </remarks>
	public class LoadImagePlugin : ICoreExtension
	{
        /// <summary>
        /// True if the plugin was already successfully initialized
        /// </summary>
        /// <remarks>Currently, we have a potential memory leak here. Since the DLL is just loaded and not unloaded by calling "Free Library"
        ///          we do not clean up after garbage collecting. The Plugin keeps a reference to the loaded DLL.
        ///          Unload would return if there are no more DLL-references.</remarks>
        private static bool loaded;

        /// <summary>
        /// Loads the specified module into the address space of the calling process.
        /// </summary>
        /// <param name="lpLibFileName">String that specifies the file name of the module to load.</param>
        /// <returns>The module handle, or 0 if the module could not be loaded.</returns>
        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]
        static extern int LoadLibrary([MarshalAs(UnmanagedType.LPStr)] string lpLibFileName);

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadImagePlugin"/> class and loads the "img.dll"-driver.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
        static LoadImagePlugin()
        {
            // Runs once per process before first use of the type, so the DLL is attempted even if
            // no caller ever calls Load.
            Load(null);
        }

        /// <summary>
        /// See <see cref="ICoreExtension.StartUp"/>
        /// </summary>
        /// <remarks>The LoadImagePlugin does no action on StartUp</remarks>
        /// <param name="host">The hosting core.</param>
        public void StartUp(ICore host)
        {
        }

        /// <summary>
        /// See <see cref="ICoreExtension.RequestShutDown"/>
        /// </summary>
        /// <remarks>The LoadImagePlugin has no specific decision and returns true</remarks>
        /// <returns>Always <c>true</c>.</returns>
        public bool RequestShutDown()
        {
            return true;
        }

        /// <summary>
        /// See <see cref="ICoreExtension.ShutDown"/>
        /// </summary>
        /// <remarks>The LoadImagePlugin cannot be shut down.</remarks>
        public void ShutDown()
        {
        }

        /// <summary>
        /// Loads the img.dll from the defaultDirectory.
        /// </summary>
        /// <remarks>If the dll could not be found the function tries to get the driver installation folderbase on the registry value
        /// "ImgPluginInstallDir" on the key "SOFTWARE\AlraVia\Capture Common"</remarks>
        /// <param name="defaultDirectory">The root directory of the Delivery Scan Extensions libraries. If <c>null</c> 
        /// a search in the registry is performed</param>
        public static void Load(string defaultDirectory)
        {
            // Declared outside the try so the catch can name the folder that failed; it prints
            // "null" if the failure came before any folder was chosen.
            string baseDir = null;
            // A failed load leaves the flag false, so a later call with an explicit directory can
            // still try again.
            if (!loaded)
            {
                try
                {
                    // QAD to help the DLL find its directory
                    object dir = RegistryEx.GetValue6432("SOFTWARE\\AlraVia\\Capture Common", 
                                               "ImgPluginInstallDir");
                    // A missing key or value yields null and falls through to the default folder.
                    if (dir != null)
                    {
                        baseDir = dir.ToString();
                    }

                    // Ignore the registered directory if the DLL is not there.
                    if (!string.IsNullOrEmpty(baseDir) && 
                        !File.Exists(Path.Combine(baseDir, "img.dll")))
                    {
                        // Treating a registered folder without img.dll as unset sends the load to
                        // the fallback folders.
                        baseDir = null;
                    }

                    if (string.IsNullOrEmpty(baseDir))
                    {
                        // The explicit directory wins over the application folder, but only when
                        // the registry gave no usable folder.
                        baseDir = string.IsNullOrEmpty(defaultDirectory) ? Path.Combine(
                                            Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                                            @"DSE\bin") : defaultDirectory;
                    }

                    // Uses a full path so the loader takes img.dll from the chosen folder. A zero
                    // handle only leaves the flag unset and does not throw.
                    if (LoadLibrary(Path.Combine(baseDir, "img.dll")) != 0)
                    {
                        // Set only on a nonzero handle, so each later call returns without
                        // touching the registry or loading again.
                        loaded = true;
                    }
                }
                catch (Exception ex)
                {
                    // Wraps registry and path errors with the attempted folder, keeping the cause
                    // as the inner exception.
                    throw new Exception(String.Format("Cannot load 'img.dll' from '{0}'", 
                                        baseDir == null ? "null" : baseDir), ex);
                }
            }
        }
    }
}
