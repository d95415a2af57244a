/*
 * Static file system helpers: a relative-path counter, a recursive folder copy and a pattern-based
 * file search. CopyFolder checks and creates the destination, then hands off to a recursive helper
 * that maps each path by text replacement. FindFiles fills one shared list through a recursive
 * helper and returns it read-only. No state is kept between calls.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace DrabeTix.Runtime.Design
{
    public class FileSystemTools
    {
        /// <summary>
        /// Gets the relative path from one full path to another full path
        /// </summary>
        /// <param name="fromPath">from full path</param>
        /// <param name="toPath">to full path</param>
        /// <returns>a relativ path from to full path </returns>
        public static string GetRelativePath(string fromPath, string toPath)
        {
            // Null or empty input on either side returns an empty string.
            if (string.IsNullOrEmpty(fromPath) || string.IsNullOrEmpty(toPath))
            {
                return string.Empty;
            }

            // Contains is a plain substring test, not a path-prefix test; if toPath does not occur
            // in fromPath there is nothing to count and the result is empty.
            if (!fromPath.Contains(toPath))
            {
                return string.Empty;
            }

            try
            {
                // The result starts at one level and gains one per loop pass. Example: fromPath
                // C:\a\b\c, toPath C:\a passes at C:\a\b\c, C:\a\b and C:\a, then stops at C:\,
                // giving ..\..\..\..\.
                string relativPath = "..\\";
                
                while (fromPath != null && fromPath.Contains(toPath))
                {
                    relativPath += "..\\";

                    // At a root GetParent returns null, so reading FullName throws and the catch
                    // below returns an empty string.
                    fromPath = Directory.GetParent(fromPath).FullName;
                }
                return relativPath;
            }

            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Copy a directory and all subdirectories
        /// </summary>
        /// <param name="sourceFolderPath">Path to source folder</param>
        /// <param name="destFolderPath">Path to destination folder</param>
        public static void CopyFolder(string sourceFolderPath, string destFolderPath)
        {
            DirectoryInfo sourceFolder = new DirectoryInfo(sourceFolderPath);

            // The copy never merges into an existing folder; it throws before anything is created.
            if (Directory.Exists(destFolderPath))
            {
                throw new IOException("Der Zielordner '" + destFolderPath + "' existiert bereits");                
            }

            Directory.CreateDirectory(destFolderPath); 

            CopySubFoldersAndFiles(sourceFolder, sourceFolderPath, destFolderPath); //Aufruf der rekursiven Funktion            
        }

        /// <summary>
        /// Uses for recursiv the methode CopyFolder
        /// </summary>
        private static void CopySubFoldersAndFiles(DirectoryInfo folder, string sourceFolderPath, string destFolderPath)
        {
            DirectoryInfo[] folders = folder.GetDirectories();
            for (int folderCounter = 0; folderCounter < folders.Length; folderCounter++)
            {
                // The target path is built by replacing the source folder text, e.g. source C:\src
                // and dest D:\out turn C:\src\x into D:\out\x; every occurrence in the path is
                // replaced.
                string destSubFolderPath = folders[folderCounter].FullName.Replace(sourceFolderPath, destFolderPath);//Pfad zum Unterordner ermitteln
                // The subfolder is created before recursing so its files have a place to be copied
                // into.
                Directory.CreateDirectory(destSubFolderPath); //Unterordner erzeugen
                CopySubFoldersAndFiles(folders[folderCounter], sourceFolderPath, destFolderPath); //rekursiver Aufruf                
            }

            FileInfo[] files = folder.GetFiles(); //Lese Dateiinfos
            for (int fileCounter = 0; fileCounter < files.Length; fileCounter++)
            {
                string destFileName = files[fileCounter].FullName.Replace(sourceFolderPath, destFolderPath); //Zielname der Datei
                // File.Copy without the overwrite flag throws if the target file already exists.
                File.Copy(files[fileCounter].FullName, destFileName); //Datei kopieren
            }
        }
      
        /// <summary>
        /// Search method
        /// </summary>
        public static ReadOnlyCollection<FileInfo> FindFiles(string startDirectory, string filePattern, bool recursive)
        {
            List<FileInfo> fileList = new List<FileInfo>();

            // One list is shared through the whole recursion and collects every match.
            findFiles(new DirectoryInfo(startDirectory), filePattern, recursive, fileList);

            return new ReadOnlyCollection<FileInfo>(fileList);
        }

        private static void findFiles(DirectoryInfo directory, string filePattern, bool recursive, List<FileInfo> fileList)
        {
            if (filePattern != null && filePattern.Length > 0)
            {
                // Patterns are separated by semicolons and queried one at a time, so a file
                // matching two patterns is added twice.
                string[] filePatterns = filePattern.Split(new char[] { ';' });
                foreach (String pattern in filePatterns)
                {
                    foreach (FileInfo file in directory.GetFiles(pattern))
                    {
                        fileList.Add(file);
                    }
                }   
            }
            else
            {
                // A null or empty pattern lists every file in the directory.
                foreach (FileInfo file in directory.GetFiles())
                {
                    fileList.Add(file);
                }
            }

            // The search is depth-first: a directory's own files come before those of its
            // subdirectories.
            if (recursive)
            {
                foreach (DirectoryInfo subDirectory in directory.GetDirectories())
                {
                    findFiles(subDirectory, filePattern, recursive, fileList);
                }
            }
        }
    }
}
