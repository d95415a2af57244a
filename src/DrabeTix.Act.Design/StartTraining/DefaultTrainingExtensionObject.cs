/*
 * Turns a prepared directory tree into training items whose class is the path of the subfolder
 * holding each file. ScanDirectory walks the subfolders in sorted order and collects files
 * matching the current file type, counting skipped files and unreadable folders and throwing
 * OverflowException past either limit. GetFilesFromDirectory resets those counters, runs the scan,
 * derives a class name from each file's path relative to the root, records renamed names in a text
 * and fills NewClassNames with classes not already in ClassNames. ScanImages must be set before
 * the scan, since ValidFile reads it.
 */
#pragma warning disable 1591

using System.Globalization;

namespace DrabeTix.Act.Design.StartTraining
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using DrabeTix.Act.Engine;
    using DrabeTix.Diagnostics.Tracing;

    public class DefaultTrainingExtensionObject
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(DefaultTrainingExtensionObject));


        #region Attributes

        /// <summary>
        /// Limits the total of matching files in one scan. The list is shared by the whole
        /// recursion, so the count runs across all folders; with the default, the 5001st file
        /// throws.
        /// </summary>
        private int maxDocumentsPerFolder = 5000;
        private ClassNames classNames;
        private ClassNames newClassNames;
        /// <summary>
        /// Reset at the start of each GetFilesFromDirectory call, like the unauthorized directory
        /// count, and read after the scan.
        /// </summary>
        private int omittedFileCount;
        /// <summary>
        /// True selects the image extensions, false the data extension; see ValidFile.
        /// </summary>
        private bool scanImages = true;
        private int unauthorizedDirectoriesCount;

        #endregion

        #region Properties

        public int MaxDocumentsPerFolder
        {
            get => maxDocumentsPerFolder;

            set => maxDocumentsPerFolder = value;
        }

        public bool ScanImages
        {
            get => scanImages;

            set => scanImages = value;
        }

        public ClassNames ClassNames
        {
            get => classNames;

            set => classNames = value;
        }

        public ClassNames NewClassNames
        {
            get => newClassNames;

            set => newClassNames = value;
        }

        public int UnauthorizedDirectoriesCount => unauthorizedDirectoriesCount;

        #endregion

        #region Action Methods

        /// <summary>
        /// Recursively scans the directory structure at the given path for training items.
        /// </summary>
        /// <param name="selectedPath">The directory path to scan for files to train with.</param>
        /// <param name="classNamesAreValid">Receives a line for each class name that had to be changed.</param>
        /// <returns>The training items found.</returns>
        public List<TrainingItem> GetFilesFromDirectory(string selectedPath, ref string classNamesAreValid)
        {
            var trainingItems = new List<TrainingItem>();

            var tifFileList = new List<string>();

            omittedFileCount = 0;
            unauthorizedDirectoriesCount = 0;
            ScanDirectory(selectedPath, tifFileList);

            if (omittedFileCount > 0)
            {
                trace.WriteWarning(omittedFileCount + " files omitted");
            }

            ActEngine.CreateEngine();
            NewClassNames = new ClassNames("");

            List<string> valuesList = new List<string>();
            foreach (string tifFileName in tifFileList)
            {
                string directoryName = Path.GetDirectoryName(tifFileName);
                string rawClassName = "";
                string directoryTail = "";
                string className = "";

                // Example: root C:\train and file C:\train\Invoices\2020\a.tif give the tail
                // Invoices\2020 and the raw name Invoices_2020.
                if (directoryName.Length > selectedPath.Length + 1) // Files __not__ in selectedPath itself.
                {
                    directoryTail = directoryName.Substring(selectedPath.Length + 1);
                    // valuesList holds pairs of folder tail and class name, so the index steps by
                    // two; a folder seen before reuses its name instead of getting a new suffix
                    // for each of its files.
                    for (int i = 0; i < valuesList.Count; i++, i++)
                    {
                        if (valuesList[i].ToString() == directoryTail)
                        {
                            className = valuesList[i + 1].ToString();
                            break;
                        }
                    }

                    rawClassName = directoryTail.Replace("\\", "_");
                    if (string.IsNullOrEmpty(className))
                    {
                        className = ClassNames.IgnoreInvalidCharacters(rawClassName);
                        // Two folders can reduce to the same name, such as Invoices\2020 and
                        // Invoices_2020; the later one in scan order becomes Invoices_2020-1, or
                        // -2 if that is taken. Only NewClassNames is checked.
                        if (NewClassNames.Contains(className))
                        {
                            int offset = 1;
                            while (NewClassNames.Contains(className + "-" + offset.ToString(CultureInfo.InvariantCulture)))
                            {
                                offset++;
                            }
                            className = className + "-" + offset.ToString(CultureInfo.InvariantCulture);
                        }

                        // ReSharper disable once RedundantToStringCallForValueType
                        if (className.ToString(CultureInfo.InvariantCulture) != rawClassName)
                        {
                            classNamesAreValid += $"import class {rawClassName} as {className}" + Environment.NewLine;
                        }
                    }

                    // Names already in ClassNames are neither added nor cached; with ClassNames
                    // null nothing is added, so NewClassNames stays empty.
                    if ((ClassNames != null && !ClassNames.Contains(className)))
                    {
                        NewClassNames.AddIfNotExists(className);
                        valuesList.Add(directoryTail);
                        valuesList.Add(className);
                    }
                }

                // Files that end up without a class name produce no item.
                if (!string.IsNullOrEmpty(className))
                {
                    TrainingItem fileTrainingItem = new TrainingItem(Path.GetFileNameWithoutExtension(tifFileName),
                        !ScanImages, tifFileName, true);
                    fileTrainingItem.ClassName = className;
                    trainingItems.Add(fileTrainingItem);
                }
            }

            return trainingItems;
        }

        /// <summary>
        /// Reads only the files of each subfolder, never those of dirPath itself, then recurses
        /// into that subfolder.
        /// </summary>
        private void ScanDirectory(string dirPath, List<string> tifFileNames)
        {
            string[] dirs;
            try
            {
                dirs = Directory.GetDirectories(dirPath);
            }

            catch (UnauthorizedAccessException ex)
            {
                // An unreadable folder is counted and skipped; other errors propagate to the
                // caller.
                unauthorizedDirectoriesCount++;
                trace.WriteError("UnauthorizedAccess to directory " + dirPath + " skipping it.", ex);
                return;
            }


            // Sorting makes the traversal order, and so which of two colliding folders gets a
            // suffix, independent of how the file system lists folders.
            Array.Sort(dirs);
            foreach (string dir in dirs)
            {
                // A folder named DeletedDocuments is skipped together with everything below it, at
                // any depth.
                if (Path.GetFileName(dir) == "DeletedDocuments")
                {
                    continue;
                }

                // Only the subfolders' files are read here. A subfolder whose files may not be read
                // is counted and skipped.
                string[] files;
                try
                {
                    files = Directory.GetFiles(dir);
                }
                catch (UnauthorizedAccessException ex)
                {
                    unauthorizedDirectoriesCount++;
                    trace.WriteError("UnauthorizedAccess to directory " + dir + " skipping it.", ex);
                    continue;
                }
                foreach (string file in files)
                {
                    if (ValidFile(file))
                    {
                        tifFileNames.Add(file);
                        if (tifFileNames.Count > maxDocumentsPerFolder)
                        {
                            string overflowMessage =
                                $"More than {maxDocumentsPerFolder} documents have been selected for training." +
                                Environment.NewLine +
                                $"In automated training not more than {maxDocumentsPerFolder} documents can be trained in one run." +
                                Environment.NewLine +
                                $"Please split your training folder in several directories with less than {maxDocumentsPerFolder} documents each to train them.";
                            trace.WriteError(overflowMessage);
                            throw new OverflowException(overflowMessage);
                        }
                    }
                    else
                    {
                        omittedFileCount++;
                        // Unmatched files have their own fixed limit of 5000, independent of
                        // MaxDocumentsPerFolder; the 5001st omitted file throws.
                        if (omittedFileCount > 5000)
                        {
                            string overflowMessage =
                                "More than 5000 documents have been omitted from training." + Environment.NewLine +
                                "In automated training directories not more than 5000 documents can be ommited." +
                                Environment.NewLine +
                                "Please delete all files with extension other than 'tif', 'pdf', 'jpg', 'jpeg', 'bmp', 'tiff'" +
                                Environment.NewLine +
                                "and start the automated training again.";
                            trace.WriteError(overflowMessage);
                            throw new OverflowException(overflowMessage);
                        }

                        trace.WriteWarning("Omitted File " + omittedFileCount + ": " + file);
                    }
                }

                ScanDirectory(dir, tifFileNames);
            }
        }

        /// <summary>
        /// Compares the extension without its dot and in lower case, so A.TIF counts as tif; a file
        /// without an extension never matches and is counted as omitted.
        /// </summary>
        private bool ValidFile(string fileName)
        {
            string extension =
                Path.GetExtension(fileName).Replace(".", "").ToLower(CultureInfo.InvariantCulture);
            if (scanImages)
            {
                return extension == "tif" || extension == "pdf" || extension == "jpg" || extension == "jpeg" ||
                       extension == "bmp" || extension == "tiff";
            }

            return extension == "data";
        }
        #endregion
    }
}

#pragma warning restore 1591
