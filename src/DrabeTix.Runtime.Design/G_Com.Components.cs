using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using DrabeTix.Runtime.Design.Common;

namespace DrabeTix.Runtime.Design
{
	internal class Components
	{
		/// <summary>
		/// Checks if the component with the given name exists in the project modules folder.
		/// </summary>
		/// <param name="moduleName">Internal name of component.</param>
		/// <returns>True, if the component exists, false else.</returns>
		public static bool CheckExists(string moduleName)
        {
            try
            {
                bool result = false;
                // Any failure while listing modules is rethrown as a plain Exception that keeps
                // only the message, so the original type and stack are lost.
                List<ModuleInfo> moduleInfos = ModuleManagerPlugin.GetModuleInfos(Paths.ProjectModulesPath, false);

                foreach (ModuleInfo info in moduleInfos)
                {
                    // Names are compared with ordinal, case-sensitive equality.
                    if (info.Name == moduleName)
                    {
                        result = true;
                        break;
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("Error checking component for existance: " + ex.Message);
            }
		}
        
        /// <summary>
        /// Determines the solution path for a specific module.
        /// </summary>
        /// <param name="moduleName">the name of the module</param>
        /// <returns>The path of the solution file, or an empty string if none was found.</returns>
        public static string GetSolutionPath(string moduleName)
        {
            try
            {
                string result = Paths.DspHomePath;
                result = Path.Combine(result, "Develop");

                if (!Directory.Exists(result))
                {
                    return "";
                }

                string[] folders = Directory.GetDirectories(result);

                // Returns the first subfolder of Develop that holds a matching solution, in the
                // order the file system lists them, and searches only one level deep.
                foreach (string sub in folders)
                {
                    string currentPath = sub;
                    string solutionFile = Path.Combine(currentPath, moduleName + ".sln");

                    if (File.Exists(solutionFile))
                    {
                        return solutionFile;
                    }
                }

                return "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Determines the DLL and PDB files of the given module.
        /// </summary>
        /// <param name="moduleName"></param>
        /// <returns></returns>
        public static ArrayList getDlls(string moduleName)
        {
            ArrayList dllFileList;
            string abs;
            ArrayList result = new ArrayList();
            string dll;
            Solution sol = new Solution();

            // Get the solution path
            string dspSolPath = GetSolutionPath(moduleName);

            // An unknown solution yields an empty list instead of an error.
            if (!String.IsNullOrEmpty(dspSolPath))
            {
                // Get the reference dlls of the module
                dllFileList = sol.GetDlls(dspSolPath);

                // For each dll, determine its absolute path within the home folder.
                foreach (string dllFile in dllFileList)
                {
                    // Each entry from the solution is treated as a path without extension,
                    // relative to the home folder, and yields two paths: "x" gives home\x.dll and
                    // home\x.pdb.
                    abs = dllFile;

                    // Add DLL
                    dll = abs + ".dll";
                    dll = Path.Combine(Paths.DspHomePath, dll);
                    result.Add(dll);

                    // Add PDB
                    dll = abs + ".pdb";
                    dll = Path.Combine(Paths.DspHomePath, dll);
                    result.Add(dll);
                }
            }

            return result;
        }

        /// <summary>
        /// Reads a list of DLLs from the hashtable that contains the mappings between original path of a file to the backup path.
        /// If no file exists at the original path, the backup file is moved back to it.
        /// </summary>
        /// <param name="dl2List"></param>
        public static void RestoreDLLs(Hashtable dl2List)
        {
            foreach (string o in dl2List.Keys)
            {
                string oldPath = o;

                // An existing file at the original path is left alone and its backup stays where
                // it is. File.Move throws if the backup file is missing.
                if (!File.Exists(oldPath))
                {
                    string newPath = dl2List[oldPath].ToString();
                    File.Move(newPath, oldPath);
                }
            }
        }

        /// <summary>
        /// Returns false for an empty list.
        /// </summary>
        public static bool AtLeastOneExists(ArrayList dllList)
        {
            foreach (object f in dllList)
            {
                // Every list item must be a string, or the cast throws.
                string fName = (string)f;

                if (File.Exists(fName))
                {
                    return true;
                }
            }

            return false;
        }
	}
}
