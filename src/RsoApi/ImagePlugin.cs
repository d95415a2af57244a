/*
 * Locates a native img.dll, chooses which copy to use and loads it into the process with the Win32
 * LoadLibrary call, keeping the outcome in process-wide static state. Load checks the caller's
 * directory, or else the executing assembly's directory and then its DSE\bin subfolder, plus an
 * install directory read from the registry through RegistryEx. When both a directory copy and a
 * registry copy exist, the higher file version wins and a tie goes to the directory copy. Loaded,
 * Version and IsPlugin expose what the last call chose, and once Loaded is true later calls do
 * nothing.
 */
using System;

using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;


namespace RsoApi
{
    /// <summary>
    /// Image Plugin
    /// </summary>
    public class ImagePlugin
    {
        /// <summary>
        /// Returns the module handle as an int, with zero meaning the load failed; Load treats any
        /// nonzero value as success.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern int LoadLibrary(string lpLibFileName);

        /// <summary>
        /// Set only after LoadLibrary succeeds, or through the public setter; while it is true Load
        /// returns at once, so setting it by hand skips loading entirely.
        /// </summary>
        static private bool loaded = false;
        static private Version version = new Version(0, 0, 0, 0);
        /// <summary>
        /// True when the chosen copy came from the registry install directory, false when it came
        /// from the application or caller directory.
        /// </summary>
        static private bool isPlugin = false;

        /// <summary>
        /// Constructor
        /// </summary>
        protected ImagePlugin()
        {
        }

        /// <summary>
        /// Image plugin is loaded
        /// </summary>
        public static bool Loaded
        {
            get { return loaded; }
            set { loaded = value; }
        }

        /// <summary>
        /// Image plugin version
        /// </summary>
        public static Version Version
        {
            get { return version; }
            set { version = value; }
        }


        /// <summary>
        /// Image plugin is loaded
        /// </summary>
        public static bool IsPlugin
        {
            get { return isPlugin; }
            set { isPlugin = value; }
        }


        /// <summary>
        /// Loads the image plugin
        /// </summary>
        /// <param name="defaultDirectory">defaultDirectory</param>
        public static void Load(string defaultDirectory)
        {
            // Declared outside the try so the catch can name the path in its message; it is still
            // null if the failure happens before a copy is chosen.
            String imgDllToLoad = null;

            if (!loaded)
            {
                try
                {
                    // Searching imgage plug-in here
                    String appDir_img = null;
                    String registryDir_img = null;

                    Version imgDllAppVersion = null;
                    Version imgDllRegistryVersion = null;

                    // Default directory ...
                    if (String.IsNullOrEmpty(defaultDirectory))
                    {
                        // .. our application directory
                        defaultDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        appDir_img = Path.Combine(defaultDirectory, "img.dll");
                        // .. our application directory has not a img.dll, lets take the machine data path ($DSE\bin)
                        if (!File.Exists(appDir_img))
                        {
                            // The fallback is a subfolder of the assembly directory; if neither
                            // place has img.dll, only the registry location remains as a
                            // candidate.
                            defaultDirectory = Path.Combine(defaultDirectory, @"DSE\bin");
                            appDir_img = Path.Combine(defaultDirectory, "img.dll");
                            if (!File.Exists(appDir_img))
                            {
                                appDir_img = null;
                            }
                        }
                    }
                    // .. defined directory by caller
                    else
                    {
                        // A caller-supplied directory is checked on its own, without the
                        // assembly-directory fallbacks.
                        appDir_img = Path.Combine(defaultDirectory, "img.dll");
                        if (!File.Exists(appDir_img))
                        {
                            appDir_img = null;
                        }
                    }

                    // Get image plug-in version of current page directory
                    if (!String.IsNullOrEmpty(appDir_img))
                    {
                        imgDllAppVersion = new Version(FileVersionInfo.GetVersionInfo(appDir_img).FileVersion.Replace(",", "."));
                    }

                    // Search image plug-in installed on machine
                    object oValue = RegistryEx.GetValue6432(@"SOFTWARE\AlraVia\Capture Common", "ImgPluginInstallDir");
                    // A missing key or value yields null, which leaves only the directory copy as
                    // a candidate.
                    if (oValue != null)
                    {
                        registryDir_img = Path.Combine(oValue.ToString(), "img.dll");
                        if (!File.Exists(registryDir_img))
                        {
                            registryDir_img = null;
                        }
                    }

                    // Get image plug-in version of machine
                    if (!String.IsNullOrEmpty(registryDir_img))
                    {
                        imgDllRegistryVersion = new Version(FileVersionInfo.GetVersionInfo(registryDir_img).FileVersion.Replace(",", "."));
                    }

                    // File img.dll not found
                    if (String.IsNullOrEmpty(appDir_img) && String.IsNullOrEmpty(registryDir_img))
                    {
                        // Thrown inside the try, so the caller receives it wrapped, with "null"
                        // shown as the path.
                        throw new Exception("Cannot load 'img.dll', file not found.");
                    }

                    // If the image plug-in is found in a single place, so it is easy ...
                    if (String.IsNullOrEmpty(appDir_img))
                    {
                        imgDllToLoad = registryDir_img;
                        version = imgDllRegistryVersion;
                        isPlugin = true;
                    }
                    else if (String.IsNullOrEmpty(registryDir_img))
                    {
                        imgDllToLoad = appDir_img;
                        version = imgDllAppVersion;
                        isPlugin = false;
                    }

                    // Or the image plug-in is found in both place, then select the highest version
                    else if (imgDllAppVersion.CompareTo(imgDllRegistryVersion) >= 0)
                    {
                        imgDllToLoad = appDir_img;
                        version = imgDllAppVersion;
                        isPlugin = false;
                    }
                    else
                    {
                        imgDllToLoad = registryDir_img;
                        version = imgDllRegistryVersion;
                        isPlugin = true;
                    }

                    // A zero return leaves loaded false without throwing, so a later Load call
                    // tries again.
                    if (LoadLibrary(imgDllToLoad) != 0)
                    {
                        loaded = true;
                    }
                }
                catch (Exception e)
                {
                    // Every failure, including the not-found case, reaches the caller as this one
                    // exception type with the original as InnerException.
                    throw new Exception(string.Format("Cannot load 'img.dll' from '{0}'", imgDllToLoad == null ? "null" : imgDllToLoad), e);
                }
            }
        }
    }
}
