using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml;
using Microsoft.Win32;
using BELRAVEL.Core.Services;
using Lannevia.Version;

namespace BELRAVEL
{
    /// <summary>
    /// Class for user configuration migration.
    /// </summary>
    internal static class Migration
    {
        /// <summary>
        /// Captured once, when the class is first used, so a later "No" answer can restore the
        /// culture that was in force before SetLanguage changed it.
        /// </summary>
        private static readonly CultureInfo DefaultLanguage = System.Threading.Thread.CurrentThread.CurrentCulture;

        #region Public methods

        /// <summary>
        /// Method that is used to migrate the user configuration from 
        /// previous installations to the registry that are used from 
        /// the current installation. Both user preferences in plugin
        /// configuration and directories (option for where files are
        /// written) are migrated. 
        /// </summary>
        /// <param name="askUser">If true, the user will be asked for before the migration is performed.</param>
        /// <remarks>No migration is done when running inside Visual Studio or MSBuild.</remarks>
        public static void MoveUserConfiguration(bool askUser)
        {
            // The whole migration is skipped inside the Visual Studio or MSBuild process.
            if (!IgnoreConversion)
            {
                // hkcu\Software\Lorvidex\BELRAVEL\Directories
                // %appdata%\Lorvidex\BELRAVEL
                string path = string.Format(@"Software\{0}\{1}\", "Lorvidex", Product.RegistryName);
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
                {
                    // The RENRELOR-OCE source is tried only when no Lorvidex key exists for this
                    // product. The Lorvidex pass below then runs anyway; each pass copies only
                    // while the new folder or key is still missing.
                    if (key == null)
                        // No Lorvidex configuration for BELRAVEL, try with RENRELOR-OCE
                        MoveUserConfiguration(askUser, new string[] { "1.3", "1.2", "1.1", "1.0" }, "RENRELOR-OCE");
                }

                // The second pass may ask the user a second time if the first pass found nothing
                // and stopped before any question.
                MoveUserConfiguration(askUser, new string[] { "1.5", "1.4", "1.3" }, "Lorvidex");
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Implementation of MoveUserConfiguration (without checking for designtime).
        /// </summary>
        /// <param name="askUser"></param>
        /// <param name="previousVersions"></param>
        /// <param name="previousCompany"></param>
        private static void MoveUserConfiguration(bool askUser, String[] previousVersions, String previousCompany)
        {
            // The old folder is %AppData%\<previousCompany>\<RegistryName>, and each version is a
            // subfolder of it, for example ...\Lorvidex\<RegistryName>\1.5.
            string appDataFolder = Path.Combine(Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), previousCompany), Product.RegistryName);
            string newAppDataFolder = Product.ApplicationDataFolder;
            // None means "not asked yet"; with askUser false the answer is taken as Yes from the
            // start.
            DialogResult result = askUser ? DialogResult.None : DialogResult.Yes;

            // Files are copied only when the current data folder does not yet exist, so an
            // existing installation is never overwritten.
            if (!Directory.Exists(newAppDataFolder))
            {
                // Versions are tried newest first; only the first folder that exists is used,
                // whatever the user answers.
                foreach (string previousVersion in previousVersions)
                {
                    string previousAppDataFolder = Path.Combine(appDataFolder, previousVersion);
                    if (Directory.Exists(previousAppDataFolder))
                    {
                        if (result == DialogResult.None)
                            result = Ask(previousAppDataFolder);

                        if (result == DialogResult.Yes)
                            FileCopy(previousAppDataFolder, newAppDataFolder);

                        break;
                    }
                }
            }

            // The registry step runs unless the user said No. A question that has not been asked
            // yet may still be asked below.
            if (result == DialogResult.None || result == DialogResult.Yes)
            {
                string path = String.Format(@"Software\{0}\{1}\", previousCompany, Product.RegistryName);
                string newRegKey = Product.RegistryBase;

                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(newRegKey))
                {
                    if (key == null)
                    {
                        foreach (string previousVersion in previousVersions)
                        {
                            // For example, Software\Lorvidex\<RegistryName>\\1.5\\. The path
                            // already ends in a backslash, so the formatted key has a doubled
                            // separator.
                            string regKey = String.Format("{0}\\{1}\\", path, previousVersion);
                            using (RegistryKey oldKey = Registry.CurrentUser.OpenSubKey(regKey))
                            {
                                if (oldKey != null)
                                {
                                    using (oldKey)
                                    {
                                        // An empty path makes SetLanguage do nothing, so this
                                        // question uses the current culture.
                                        if (result == DialogResult.None)
                                            result = Ask(string.Empty);

                                        if (result == DialogResult.Yes)
                                        {
                                            // The new key is created only after the user agrees,
                                            // so a No leaves the new key absent.
                                            RegistryKey newKey = Registry.CurrentUser.CreateSubKey(newRegKey);
                                            using (newKey)
                                                RecurseCopyKey(oldKey, newKey);

                                            break;
                                        }
                                        else
                                        {
                                            // After a No, older versions are not offered again.
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    continue;
                                }
                            }
                        }

                        // Cleanup of residual keys
                        try
                        {
                            // Runs whenever the new key was missing at the start, and whatever the
                            // answer. The false argument makes a missing key no error, and any
                            // other failure is ignored.
                            Registry.CurrentUser.DeleteSubKey(String.Format(@"{0}\{1}", newRegKey, "Directories"), false);
                        }
                        catch
                        {
                        }
                    }
                }
            }

            if (result == DialogResult.No)
            {
                // Restores the culture captured at startup, because Ask may already have switched
                // to the language of the old settings.
                Application.CurrentCulture = DefaultLanguage;

                System.Threading.Thread.CurrentThread.CurrentCulture = Application.CurrentCulture;
                System.Threading.Thread.CurrentThread.CurrentUICulture = Application.CurrentCulture;
            }
        }

        /// <summary>
        /// Recursive function to copy all files from one directory
        /// to another.
        /// </summary>
        /// <param name="srcdir">Source directory.</param>
        /// <param name="destdir">Destination directory.</param>
        private static void FileCopy(string srcdir, string destdir)
        {
            // Files that already exist at the destination make CopyTo throw, because overwrite is
            // false. Nothing here catches that, so the exception reaches the caller.
            if (!Directory.Exists(destdir))
                Directory.CreateDirectory(destdir);

            DirectoryInfo src = new DirectoryInfo(srcdir);
            if (src.Exists)
            {
                FileInfo[] files = src.GetFiles();
                DirectoryInfo[] directories = src.GetDirectories();

                foreach (FileInfo i in files)
                    i.CopyTo(Path.Combine(destdir, i.Name), false);

                foreach (DirectoryInfo i in directories)
                    FileCopy(i.FullName, Path.Combine(destdir, i.Name));
            }
        }

        /// <summary>
        /// Recursive function to copy all values from one registry path
        /// to another path. Doing it for all values and sub keys.
        /// </summary>
        /// <param name="sourceKey">Source registry path.</param>
        /// <param name="destinationKey">Destination registry path.</param>
        private static void RecurseCopyKey(RegistryKey sourceKey, RegistryKey destinationKey)
        {
            // copy all values
            foreach (String sValueName in sourceKey.GetValueNames())
            {
                // The value kind is read and written back with each value, so DWORD, multi-string
                // and other kinds are kept rather than turned into strings.
                object objValue = sourceKey.GetValue(sValueName);
                RegistryValueKind valKind = sourceKey.GetValueKind(sValueName);
                destinationKey.SetValue(sValueName, objValue, valKind);
            }

            // copy all subkeys
            foreach (String subkeyname in sourceKey.GetSubKeyNames())
            {
                // Subkeys are opened read-only. Only the destination is created and written.
                using (RegistryKey subKey = sourceKey.OpenSubKey(subkeyname))
                {
                    using (RegistryKey newSubKey = destinationKey.CreateSubKey(subkeyname))
                        RecurseCopyKey(subKey, newSubKey);
                }
            }
        }

        /// <summary>
        /// Method that is used to ask the user for an answer if the 
        /// configuration from the previous version should be migrated 
        /// to the current version.
        /// </summary>
        /// <param name="path">Path that will be migrated.</param>
        private static DialogResult Ask(string path)
        {
            // Switches the thread and UI culture to the old settings' language before loading the
            // text, so the question appears in that language.
            SetLanguage(path);

            string text = ResourceString.Load("BELRAVEL.BELRAVEL", "AskConversion");
            string caption = Product.Name;

            // Returns only Yes or No, which ends the None state for the caller.
            return MessageBox.Show(text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        /// <summary>
        /// This will check if we are designtime.
        /// </summary>
        private static bool IgnoreConversion
        {
            get
            {
                Process process = Process.GetCurrentProcess();

                // We dont't want to migrate in Visual Studio or MSBuild
                if (process.MainModule != null)
                {
                    // The path is compared in lower case, so "DevEnv.exe" is matched too.
                    string application = process.MainModule.FileName.ToLowerInvariant();
                    return !string.IsNullOrEmpty(application) &&
                        (application.EndsWith("devenv.exe") || application.EndsWith("msbuild.exe"));
                }
                
                return false;
            }
        }

        /// <summary>
        /// Set the language that should be used when presenting the 
        /// upcoming migration question to the user.
        /// </summary>
        /// <param name="path">Folder for the user configuration.</param>
        private static void SetLanguage(string path)
        {
            if (!String.IsNullOrEmpty(path))
            {
                // Reads the Language value from the old General plugin preferences, if present.
                string pluginPath = Path.Combine(path, "Plugins/Client/Preferences/General.plugin.config");
                if (File.Exists(pluginPath))
                {
                    try
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.Load(pluginPath);
                        XmlNode node = doc.SelectSingleNode("//Language/attribute::value");

                        if (null != node)
                        {
                            // The false argument ignores user overrides of the culture settings. A
                            // bad culture name throws and is swallowed below, so the current
                            // language is kept.
                            Application.CurrentCulture = new CultureInfo(node.Value, false);
                            System.Threading.Thread.CurrentThread.CurrentCulture = Application.CurrentCulture;
                            System.Threading.Thread.CurrentThread.CurrentUICulture = Application.CurrentCulture;
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        #endregion
    }
}
