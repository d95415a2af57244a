/*
 * Polls a configured input folder and turns what it finds into DataPool documents, in one of three
 * modes chosen by the configuration: one document per matching file; one document per folder that
 * holds a signal file (FinishedFileName set); or import of one ready-made datapool per signalled
 * folder (signal file plus a '*.data' filter). SetConfiguration must run first, because it stores
 * the configuration and root DirectoryInfo that the listing, loading and removal methods read.
 * GetCurrentDocuments returns ids, GetDocument builds a DataPool for an id, and RemoveDocument
 * deletes that id's input files. All three use the same mode test, so an id only makes sense under
 * the configuration that produced it. With UseRefImages, inputs are copied to a new working
 * directory named in the HotSpot_RWD annotation, and OnFinished empties it when there is no error.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime.HotFolders.Connectors.Properties;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Runtime.HotFolders.Connectors
{
    public class FileSystemConnector : IConnector
    {
        /// <summary>
        /// One tracer shared by all instances; RemoveDocumentForDataPoolImport and
        /// CleanWorkingFolderForOnFinished use it to log problems instead of throwing.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(FileSystemConnector));
        /// <summary>
        /// Set only by SetConfiguration. Document methods throw InvalidOperationException while it
        /// is null.
        /// </summary>
        private FileSystemConnectorConfiguration configuration;
        /// <summary>
        /// Root input folder, cached from configuration.Folder. Document ids are paths relative to
        /// it, and IsInsideInputFolder checks source paths against it.
        /// </summary>
        private DirectoryInfo directory;

        #region CheckConfiguration
        /// <summary>
        /// Validates a configuration before it is applied, throwing on the first failed check. The
        /// order is: sitemap set and present, folder set, filter non-empty and without spaces,
        /// folder present, '*.data' rules, then the reference-image share. The argument is cast to
        /// FileSystemConnectorConfiguration, so any other implementation fails with
        /// InvalidCastException.
        /// </summary>
        public void CheckConfiguration(IConnectorConfiguration configuration)
        {
            FileSystemConnectorConfiguration fileSystemConfiguration = (FileSystemConnectorConfiguration)configuration;
            if (fileSystemConfiguration.SiteMap == null || fileSystemConfiguration.SiteMap.Trim().Length <= 0)
            {
                throw new Exception(Resources.NoSitemapSelected);
            }

            if (!File.Exists(fileSystemConfiguration.SiteMap))
            {
                throw new FileNotFoundException(Resources.SitemapDoesNotExists);
            }

            if (fileSystemConfiguration.Folder == null || fileSystemConfiguration.Folder.Trim().Length <= 0)
            {
                throw new Exception(Resources.NoFolderSelected);
            }

            if (string.IsNullOrEmpty(fileSystemConfiguration.FilterMask))
            {
                throw new Exception("Input file filter cannot be empty. Specify * to select all files.");
            }

            if (fileSystemConfiguration.FilterMask.Contains(" "))
            {
                throw new Exception("Input file filter cannot contain spaces.");
            }

            // When the folder is missing, the message names the machine, because the path is
            // resolved from the server's point of view. For a non-UNC path it also suggests using
            // a network share.
            if (!Directory.Exists(fileSystemConfiguration.Folder))
            {
                string exceptionMessage = string.Format(Resources.TheFolderDoesNotExistOrIsNotAvailableOnTheServer, fileSystemConfiguration.Folder, GetMachine());
                if (!IsUNC(fileSystemConfiguration.Folder))
                {
                    exceptionMessage = exceptionMessage + " " + Resources.UseANetworkFolderAndTheUNCNotationForAMountedFolder;
                }

                throw new FileNotFoundException(exceptionMessage);
            }

            // '*.data' selects datapool-import mode. It must stand alone, because
            // GetCurrentDocuments and GetDocument test the whole mask for a '.data' extension
            // rather than each filter.
            string[] filters = GetFilters(fileSystemConfiguration.FilterMask);
            string dataPoolFilter = Array.Find(filters, IsDataPoolImportFilter);
            if (!string.IsNullOrEmpty(dataPoolFilter))
            {
                if (filters.Length > 1) throw new Exception("Filter '*.data' cannot be combined with other filters.");
                if (!IsValidDataPoolImportConfiguration(fileSystemConfiguration)) 
                    throw new Exception("For filter '*.data' select 'Include subfolders' and 'One batch for all files in folder' and specify a signal file.");
            }

            // The working directory is needed unless datapool import runs in OCC mode; in that
            // mode GetDocumentForForDataPoolImport leaves source URLs untouched and copies
            // nothing. The write-and-delete probe with a random file name shows the share exists
            // and is writable before any document depends on it.
            if (fileSystemConfiguration.UseRefImages && (!fileSystemConfiguration.UseRefImagesInOccMode || !IsValidDataPoolImportConfiguration(fileSystemConfiguration)))
            {
                if (string.IsNullOrEmpty(fileSystemConfiguration.RefImagesWorkingDirectory))
                {
                    throw new Exception("Network-shared folder must not be empty.");
                }
                try
                {
                    var filename = Path.Combine(fileSystemConfiguration.RefImagesWorkingDirectory,Guid.NewGuid().ToString() + ".test");
                    File.WriteAllText(filename, "This is a test file. You may delete it.");
                    File.Delete(filename);
                }
                catch (Exception ex)
                {
                    throw new Exception("Please check network-shared folder: " +ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// True only when every condition for datapool import holds: a '.data' mask, subfolders
        /// included, one batch per folder, and a signal file name, which is what makes
        /// NFileToOneDatapool true.
        /// </summary>
        private static bool IsValidDataPoolImportConfiguration(FileSystemConnectorConfiguration configuration)
        {
            return IsDataPoolImportFilter(configuration.FilterMask) && configuration.IncludeSubDirectories &&
                   configuration.NFileToOneDatapool && !string.IsNullOrEmpty(configuration.FinishedFileName);
        }

        /// <summary>
        /// Path.GetExtension is applied to the whole string after lowercasing. '*.DATA' gives
        /// '.data' and matches; '*.dat' or '*' do not.
        /// </summary>
        private static bool IsDataPoolImportFilter(string filter)
        {
            string extension = Path.GetExtension(filter.ToLower());
            return extension == ".data";
        }

        /// <summary>
        /// Used only to build the missing-folder error message; if the name cannot be read, null is
        /// formatted as an empty value.
        /// </summary>
        private string GetMachine()
        {
            try
            {
                return Environment.MachineName;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// A Uri can only be built from an absolute path. '\\server\share\in' gives IsUnc true,
        /// 'C:\in' gives a file URI that is not UNC, and relative paths throw, which is reported as
        /// false.
        /// </summary>
        private static bool IsUNC(string folder)
        {
            try
            {
                Uri uri = new Uri(folder);
                return uri.IsUnc;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region GetCurrentDocuments
        /// <summary>
        /// Runs a full directory scan on every call, with the same approval checks, so counting can
        /// also throw or change file attributes.
        /// </summary>
        public int GetDocumentCount()
        {
            return GetCurrentDocuments().Length;
        }

        /// <summary>
        /// Dispatches on the mode: with a signal file name, the '.data' mask picks datapool import,
        /// otherwise N files per datapool; without one, each file is its own document. Ids from the
        /// folder modes are DirectoryFileInformation strings, while single-file ids are relative
        /// paths.
        /// </summary>
        public string[] GetCurrentDocuments()
        {
            if (configuration == null)
            {
                throw new InvalidOperationException(Resources.NoConfiguration);
            }


            List<string> documents = new List<string>();
            if (configuration.NFileToOneDatapool)
            {

                if (IsDataPoolImportFilter(configuration.FilterMask))
                {
                    GetCurrentDocumentsForDataPoolImport(directory, documents);
                }
                else
                {
                    GetCurrentDocumentsForNFilesToOneDataPool(directory, documents);
                }
            }
            else
            {
                GetCurrentDocumentsForOneFileToOneDataPool(directory, documents);
            }

            return documents.ToArray();
        }

        /// <summary>
        /// A file matching two patterns is returned once, since results already appended for an
        /// earlier pattern are skipped.
        /// </summary>
        private FileInfo[] DirectoryGetFilesHelper(DirectoryInfo directoryInfo, string filterMask)
        {
            var filters = GetFilters(filterMask);
            List<FileInfo> fileInfos = new List<FileInfo>();
            foreach (var filter in filters)
            {
                // GetFiles covers only this one directory. The callers handle recursion into
                // subfolders themselves.
                var directoryFileInfo = directoryInfo.GetFiles(filter);
                foreach (var fileInfo in directoryFileInfo)
                {
                    if (!fileInfos.Any(f => f.FullName == fileInfo.FullName)) fileInfos.Add(fileInfo);
                }
            }
            return fileInfos.ToArray();
        }

        /// <summary>
        /// Splits on ';' or ',' and drops empty entries, so '*.tif;;*.jpg,' gives two filters.
        /// Spaces are not trimmed, which is why CheckConfiguration rejects them.
        /// </summary>
        private static string[] GetFilters(string filterMask)
        {
            return filterMask.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Depth-first walk that adds one id per approved file. Files that are still young or
        /// locked are skipped this time and picked up on a later poll.
        /// </summary>
        void GetCurrentDocumentsForOneFileToOneDataPool(DirectoryInfo pDirectory, List<string> documents)
        {
            foreach (FileInfo fileInfo in DirectoryGetFilesHelper(pDirectory, configuration.FilterMask))
            {
                // A datapool file found outside import mode stops the whole listing, so it is
                // never picked up as an ordinary image.
                if (fileInfo.Extension.ToLower() == ".data")
                {
                    throw new Exception(string.Format("Unable to import file '{0}'. Use filter '*.data' and a signal file to import a datapool.", fileInfo.FullName));
                }
                if(!IsFileAccessApproved(fileInfo.FullName)) continue;
                // The id is always relative to the root, even during recursion. With root
                // 'C:\in\', the trimmed root 'C:\in' has length 5 and the +1 skips the separator,
                // so 'C:\in\sub\a.tif' becomes 'sub\a.tif'.
                documents.Add(fileInfo.FullName.Substring(directory.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Length + 1));
            }

            if (configuration.IncludeSubDirectories)
            {
                foreach (DirectoryInfo directoryInfo in pDirectory.GetDirectories())
                {
                    GetCurrentDocumentsForOneFileToOneDataPool(directoryInfo, documents);
                }
            }
        }

        /// <summary>
        /// A folder becomes a document only when its signal file exists and passes the latency and
        /// lock checks, and all its matching files pass too. Subfolders are checked on their own,
        /// so each signalled folder produces its own id.
        /// </summary>
        void GetCurrentDocumentsForNFilesToOneDataPool(DirectoryInfo pDirectory, List<string> documents)
        {
            string completed = Path.Combine(pDirectory.FullName, configuration.FinishedFileName);
            if (File.Exists(completed) && IsFileAccessApproved(completed))
            {
                // The root folder gets an empty folder name, and subfolders get their path
                // relative to the root, the same way single-file ids are derived.
                string foldername = pDirectory.FullName != directory.FullName ? pDirectory.FullName.Substring(directory.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Length + 1) : string.Empty;
                DirectoryFileInformation dfi = new DirectoryFileInformation(foldername);
                if (CollectAndApproveFilesForNFilesToOneDataPool(pDirectory, dfi))
                {
                    documents.Add(dfi.ToString());    
                }
            }

            if (configuration.IncludeSubDirectories)
            {
                foreach (DirectoryInfo directoryInfo in pDirectory.GetDirectories())
                {
                    GetCurrentDocumentsForNFilesToOneDataPool(directoryInfo, documents);
                }
            }
        }

        /// <summary>
        /// Same walk as the N-files mode, but each signalled folder may hold at most one datapool
        /// file.
        /// </summary>
        void GetCurrentDocumentsForDataPoolImport(DirectoryInfo pDirectory, List<string> documents)
        {
            string completed = Path.Combine(pDirectory.FullName, configuration.FinishedFileName);
            if (File.Exists(completed) && IsFileAccessApproved(completed))
            {
                string foldername = pDirectory.FullName != directory.FullName ? pDirectory.FullName.Substring(directory.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Length + 1) : string.Empty;
                DirectoryFileInformation dfi = new DirectoryFileInformation(foldername);
                if (CollectAndApproveFilesForDataPoolImport(pDirectory, dfi))
                {
                    documents.Add(dfi.ToString());
                }
            }

            if (configuration.IncludeSubDirectories)
            {
                foreach (DirectoryInfo directoryInfo in pDirectory.GetDirectories())
                {
                    GetCurrentDocumentsForDataPoolImport(directoryInfo, documents);
                }
            }
        }

        /// <summary>
        /// All-or-nothing: if any matching file is not yet approved, the folder is left for a later
        /// poll instead of being sent in part. The signal file is approved too, then left out of
        /// the list when the mask also matches it; names are compared ignoring case.
        /// </summary>
        private bool CollectAndApproveFilesForNFilesToOneDataPool(DirectoryInfo pDirectory, DirectoryFileInformation fdi)
        {
            FileInfo[] filesInList = DirectoryGetFilesHelper(pDirectory, this.configuration.FilterMask);

            foreach (FileInfo fileInfo in filesInList)
            {
                if (fileInfo.Extension.ToLower() == ".data")
                {
                    throw new Exception(string.Format("Unable to import file '{0}'. Use filter '*.data' and a signal file to import a datapool.", fileInfo.FullName));
                }
                if (!IsFileAccessApproved(fileInfo.FullName))
                {
                    return false;
                }
                if (fileInfo.Name.ToLower() ==  configuration.FinishedFileName.ToLower())
                {
                    continue;
                }
                fdi.FileNames.Add(fileInfo.Name);
            }
            return true;
        }

        /// <summary>
        /// A signalled folder with no '.data' file still yields an id with an empty file list.
        /// GetDocument then returns an empty DataPool and removal deletes only the signal file.
        /// </summary>
        private bool CollectAndApproveFilesForDataPoolImport(DirectoryInfo pDirectory, DirectoryFileInformation fdi)
        {
            FileInfo[] files = DirectoryGetFilesHelper(pDirectory, configuration.FilterMask);
            if (files.Length > 1)
            {
                throw new Exception(string.Format("Unable to import datapool. There is more than one datapool in folder '{0}'.", pDirectory.FullName));
            }

            if (files.Length == 1)
            {
                FileInfo fileInfo = files[0];
                if (!IsFileAccessApproved(fileInfo.FullName))
                {
                    return false;
                }

                fdi.FileNames.Add(fileInfo.Name);
            }
            return true;
        }

        /// <summary>
        /// A file counts as ready when its last access lies at least LatencySeconds in the past and
        /// it can be opened exclusively. A failed open is retried on later polls until the file has
        /// been busy longer than the latency plus ten minutes; after that it throws. For example,
        /// LatencySeconds 30 gives a limit of 10.5 minutes.
        /// </summary>
        private bool IsFileAccessApproved(string filename)
        {
            // MinValue marks that the access time was never read, so in the catch block a failure
            // in GetLastAccessTime is kept apart from a failed open.
            var fileAccessTime = TimeSpan.MinValue;
            var minAccessTime = TimeSpan.FromSeconds(configuration.LatencySeconds);
            try
            {
                fileAccessTime = DateTime.Now - File.GetLastAccessTime(filename);
                if (fileAccessTime < minAccessTime)
                {
                    return false;
                }

                // FileShare.None fails while any other process still has the file open. The empty
                // using block releases the handle at once.
                using (File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                }
            }
            catch (Exception e)
            {
                if (fileAccessTime == TimeSpan.MinValue)
                {
                    return false;
                }

                var warningAccessTime = minAccessTime + TimeSpan.FromMinutes(10);
                if (fileAccessTime > warningAccessTime)
                {
                    throw new Exception(string.Format("Unable to open file '{0}' since '{1}' minutes.", filename, warningAccessTime.TotalMinutes)+" "+e.Message, e);
                }
                return false;
            }

            // Available files might be set read-only (as produced by HotSpot for example)
            FileInfo fileInfo = new FileInfo(filename);
            // The read-only flag is cleared here, because removal later deletes the file. Refresh
            // re-reads the attributes to confirm the change actually happened.
            if (fileInfo.IsReadOnly)
            {
                try
                {
                    fileInfo.IsReadOnly = false;
                    fileInfo.Refresh();
                    if (fileInfo.IsReadOnly)
                    {
                        throw new Exception("Can not remove readonly flag.");
                    }
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format("File '{0}' is readonly, but it must be deleted after transfer. {1}", filename, e.Message));
                }
            }

            return true;
        }
        #endregion

        #region GetDocument
        /// <summary>
        /// Builds the DataPool for an id returned by GetCurrentDocuments. The mode test matches the
        /// one used when listing, so the id is parsed in the same form it was created in.
        /// </summary>
        public Object GetDocument(string documentId)
        {
            if (configuration == null)
            {
                throw new InvalidOperationException(Resources.NoConfiguration);
            }

            if (configuration.NFileToOneDatapool)
            {
                if (IsDataPoolImportFilter(configuration.FilterMask))
                {
                    return GetDocumentForForDataPoolImport(documentId);    
                }
                return GetDocumentForNFilesToOneDataPool(documentId);
            }
            return GetDocumentForOneFileToOneDataPool(documentId);
        }

        /// <summary>
        /// Loads the datapool file named in the id. What happens to its sources depends on the
        /// settings. With reference images outside OCC mode, external files are copied to a new
        /// working directory and their URLs rewritten. In OCC mode they are left as they are.
        /// Without reference images, every source must lie inside the input folder and is then
        /// embedded.
        /// </summary>
        private DataPool GetDocumentForForDataPoolImport(string documentId)
        {
            var dfi = DirectoryFileInformation.FromString(documentId);
            var documentDirectory = new DirectoryInfo(Path.Combine(directory.FullName, dfi.FolderName));
            if (!documentDirectory.Exists)
            {
                throw new DirectoryNotFoundException();
            }

            if (dfi.FileNames.Count == 0)
            {
                return new DataPool();
            }

            string fileToRead = Path.Combine(documentDirectory.FullName, dfi.FileNames[0]);

            DataPool dataPool = new DataPool();
            dataPool.Load(fileToRead);

            if (configuration.UseRefImages)
            {
                if (!configuration.UseRefImagesInOccMode)
                {
                    var dns = dataPool.RootNode.SelectNodes("//sources/*");
                    // Distinct URLs, so a file referenced by several sources is copied only once.
                    // The inner loop then points every matching source at that single copy.
                    var files = dns.Cast<Source>()
                        .Where(source => !source.IsEmbedded)
                        .Select(source => source.Url).Distinct().ToList();

                    if (files.Count > 0)
                    {
                        string workDir = null;
                        workDir = getNewWorkingDirectory();
                        replaceOrCreateAnnotation(dataPool, "HotSpot_RWD", workDir);

                        // Copy referenced sources to workDir and replace url in imagedatapool
                        foreach (string file in files)
                        {
                            FileInfo fi = new FileInfo(file);
                            // Sources outside the input folder are refused, so a datapool cannot
                            // pull in arbitrary files from the server.
                            if (!IsInsideInputFolder(fi.FullName))
                            {
                                throw new Exception(string.Format("Unable to import datapool. Source '{0}' is not located in folder '{1}'.", file, directory.FullName));
                            }
                            string fileName = Path.Combine(workDir, fi.Name);
                            fi.CopyTo(fileName);

                            // Update datapool
                            foreach (Source source in dns)
                            {
                                if (source.IsEmbedded == false && source.Url.ToLower() == fi.FullName.ToLower())
                                {
                                    source.Url = fileName;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (Source source in dataPool.RootNode.SelectNodes("//sources/*"))
                {
                    if (!source.IsEmbedded && !IsInsideInputFolder(source.Url))
                    {
                        throw new Exception(string.Format("Unable to import datapool. Source '{0}' is not located in folder '{1}'.", source.Url, directory.FullName));
                    }
                }
                dataPool = EmbedSourcesInDatapool(dataPool);
            }


            // The input data pool was written by an external system and
            // at least the attribute annotation tag is missing.
            Annotation annotation = new Annotation(dataPool, "Name", documentDirectory.Name);
            dataPool.RootNode.Annotations.Add(annotation);

            // Store parent folder in TransactionAnnotations
            annotation = new Annotation(dataPool, "InputDirectory", documentDirectory.FullName);
            dataPool.RootNode.Annotations.Add(annotation);

            annotation = new Annotation(dataPool, "Details", documentDirectory.Name);
            dataPool.RootNode.Annotations.Add(annotation);

            return dataPool;
        }

        /// <summary>
        /// Builds one DataPool whose sources are the folder's listed files, in id order. The folder
        /// is named in the Name and Details annotations, and its full path is stored as
        /// InputDirectory.
        /// </summary>
        private DataPool GetDocumentForNFilesToOneDataPool(string documentId)
        {
            var dfi = DirectoryFileInformation.FromString(documentId);
            var documentDirectory = new DirectoryInfo(Path.Combine(directory.FullName, dfi.FolderName));
            if (!documentDirectory.Exists)
            {
                throw new DirectoryNotFoundException();
            }

            DataPool dataPool = new DataPool();

            if (configuration.UseRefImages )
            {
                string workDir = null;
                // A working directory is created only when there are files to copy, so an empty
                // list leaves no empty folder behind.
                if (dfi.FileNames.Count > 0)
                {
                    workDir = getNewWorkingDirectory();
                    replaceOrCreateAnnotation(dataPool, "HotSpot_RWD", workDir);
                }

                // Copy referenced sources to workDir only; don't replace url in imagedatapool
                foreach (string fileName in dfi.FileNames)
                {
                    FileInfo fi = new FileInfo(Path.Combine(documentDirectory.FullName, fileName));
                    string destFileName = Path.Combine(workDir, fileName);
                    fi.CopyTo(destFileName);

                    // Create an ImageSource object and add it to the DataPool.
                    ImageSource imageSource = new ImageSource(dataPool, Path.GetFileNameWithoutExtension(destFileName), destFileName, Path.GetExtension(destFileName).Trim('.'));
                    dataPool.RootNode.Sources.Add(imageSource);
                }
            }
            else
            {
                // Create objects from the input files.
                foreach (string fileName in dfi.FileNames)
                {
                    ImageSource imageSource = new ImageSource(dataPool, Path.Combine(documentDirectory.FullName, fileName));
                    // SourceType is read before MakeEmbedded and set again afterwards, so
                    // embedding keeps the type taken from the file path.
                    string sourceType = imageSource.SourceType;
                    imageSource.MakeEmbedded();
                    imageSource.SourceType = sourceType;
                    dataPool.RootNode.Sources.Add(imageSource);
                }
            }

            Annotation annotation = new Annotation(dataPool, "Name", documentDirectory.Name);
            dataPool.RootNode.Annotations.Add(annotation);

            // Store parent folder in TransactionAnnotations
            annotation = new Annotation(dataPool, "InputDirectory", documentDirectory.FullName);
            dataPool.RootNode.Annotations.Add(annotation);

            annotation = new Annotation(dataPool, "Details", documentDirectory.Name);
            dataPool.RootNode.Annotations.Add(annotation);

            return dataPool;
        }

        /// <summary>
        /// A trailing separator is added so that a sibling such as 'C:\in2\x' does not match root
        /// 'C:\in'. GetFullPath resolves '..' segments first, and the comparison ignores case.
        /// </summary>
        private bool IsInsideInputFolder(string path)
        {
            string basePath = directory.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Case-insensitive lookup. The first match is updated, otherwise a new annotation is
        /// appended, so repeated calls never add duplicates for a key.
        /// </summary>
        private void replaceOrCreateAnnotation(DataPool pool, string annotationName, string value)
        {
            Annotation annotation = null;
            foreach (Annotation a in pool.RootNode.Annotations)
            {
                if (a.Key.ToLower() == annotationName.ToLower())
                {
                    annotation = a;
                    break;
                }
            }
            if (annotation == null)
            {
                annotation = new Annotation(pool, annotationName);
                pool.RootNode.Annotations.Add(annotation);
            }
            annotation.Value = value;
        }

        /// <summary>
        /// Creates a unique folder per document, named 'HotSpot_' plus today's date as yyyy-MM-dd
        /// plus a new GUID, under the configured share.
        /// </summary>
        private string getNewWorkingDirectory()
        {
            string workDir = configuration.RefImagesWorkingDirectory;
            workDir = Path.Combine(workDir, string.Format("HotSpot_{0}_{1}", DateTime.Today.ToString("yyyy-MM-dd"), Guid.NewGuid().ToString()));
            Directory.CreateDirectory(workDir);
            return workDir;
        }

        /// <summary>
        /// The id is a path relative to the root. It may point into a subfolder, and InputDirectory
        /// then names that subfolder rather than the root.
        /// </summary>
        private DataPool GetDocumentForOneFileToOneDataPool(string documentId)
        {
            FileInfo fileInfo = new FileInfo(Path.Combine(directory.FullName, documentId));
            if (!fileInfo.Exists)
            {
                throw new FileNotFoundException();
            }

            DataPool dataPool = new DataPool();

            if (configuration.UseRefImages)
            {
                // The copy keeps the original file name. The source refers to the copy, so the
                // input file can be removed while processing is still running.
                string workDir = getNewWorkingDirectory();
                string refFileName = Path.Combine(workDir, fileInfo.Name);
                FileInfo refInfo = new FileInfo(fileInfo.FullName);
                refInfo.CopyTo(refFileName);

                ImageSource imageSource = new ImageSource(dataPool, refFileName);
                dataPool.RootNode.Sources.Add(imageSource);

                replaceOrCreateAnnotation(dataPool, "HotSpot_RWD", workDir);

            }
            else
            {
                // Create an object from the input files.
                ImageSource imageSource = new ImageSource(dataPool, fileInfo.FullName);
                string sourceType = imageSource.SourceType;
                imageSource.MakeEmbedded();
                imageSource.SourceType = sourceType;
                dataPool.RootNode.Sources.Add(imageSource);
            }
            // Name and Details both get the file name without extension, e.g. 'sub\a.tif' gives
            // 'a'.
            replaceOrCreateAnnotation(dataPool, "Name", Path.GetFileNameWithoutExtension(fileInfo.FullName));
            replaceOrCreateAnnotation(dataPool, "Details", Path.GetFileNameWithoutExtension(fileInfo.FullName));
            replaceOrCreateAnnotation(dataPool, "InputDirectory", Path.GetDirectoryName(fileInfo.FullName));

            return dataPool;
        }
        #endregion

        /// <summary>
        /// Embeds every external source from its own URL, restoring each SourceType after
        /// embedding. Already embedded sources are left as they are.
        /// </summary>
        internal DataPool EmbedSourcesInDatapool(DataPool pool)
        {
            // We have to embed all sources
            var dns = pool.RootNode.SelectNodes("//sources/*");
            foreach (Source source in dns)
            {
                string sourceType = source.SourceType;
                if (!source.IsEmbedded)
                {
                    source.MakeEmbedded(source.Url);
                    source.SourceType = sourceType;
                }
            }
            return pool;
        }

        #region RemoveDocument
        /// <summary>
        /// Deletes the inputs behind an id, using the same mode test as listing. Call it only with
        /// ids produced under the current configuration.
        /// </summary>
        public void RemoveDocument(string documentId)
        {
            if (configuration == null)
            {
                throw new InvalidOperationException(Resources.NoConfiguration);
            }

            if (configuration.NFileToOneDatapool)
            {
                if (IsDataPoolImportFilter(configuration.FilterMask))
                {
                    RemoveDocumentForDataPoolImport(documentId);
                }
                else
                {
                    RemoveDocumentForNFilesToOneDataPool(documentId);
                }
            }
            else
            {
                RemoveDocumentForOneFileToOneDataPool(documentId);
            }
        }

        /// <summary>
        /// File.Delete does nothing for a missing file, so removing the same id twice does not
        /// throw.
        /// </summary>
        private void RemoveDocumentForOneFileToOneDataPool(string documentId)
        {
            string filename = Path.Combine(directory.FullName, documentId);
            File.Delete(filename);
        }

        private void RemoveDocumentForNFilesToOneDataPool(string documentId)
        {
            var dfi = DirectoryFileInformation.FromString(documentId);

            var documentDirectory = new DirectoryInfo(Path.Combine(directory.FullName, dfi.FolderName));
            if (!documentDirectory.Exists)
            {
                throw new DirectoryNotFoundException();
            }

            // Only the files that were part of the document are deleted. Files that arrived after
            // listing stay until the signal file appears again.
            foreach (string fileName in dfi.FileNames)
            {
                File.Delete(Path.Combine(documentDirectory.FullName, fileName));
            }

            // Remove finish file
            File.Delete(Path.Combine(documentDirectory.FullName, configuration.FinishedFileName));

            // Remove emtpy document directory
            if (configuration.DeleteFolder && documentDirectory.FullName != directory.FullName)
            {
                string[] files = Directory.GetFiles(documentDirectory.FullName);
                foreach (var file in files) File.Delete(file);
                Directory.Delete(documentDirectory.FullName, false);
            }
        }

        /// <summary>
        /// The datapool file is reloaded to find its external sources, which are deleted before the
        /// datapool file, the signal file and possibly the folder.
        /// </summary>
        private void RemoveDocumentForDataPoolImport(string documentId)
        {
            var dfi = DirectoryFileInformation.FromString(documentId);

            var documentDirectory = new DirectoryInfo(Path.Combine(directory.FullName, dfi.FolderName));
            if (!documentDirectory.Exists)
            {
                throw new DirectoryNotFoundException();
            }

            DataPool dataPool = new DataPool();
            if (dfi.FileNames.Count > 0)
            {
                string dataPoolFile = Path.Combine(documentDirectory.FullName, dfi.FileNames[0]);
                // If the datapool file is missing or cannot be loaded, the method logs and returns
                // without deleting anything, so the signal file remains.
                if (File.Exists(dataPoolFile))
                {
                    try
                    {
                        dataPool.Load(dataPoolFile);
                    }
                    catch (IOException)
                    {
                        trace.WriteInfo("DataPoolfile to load not found. Filename: " + dataPoolFile);
                        return;
                    }
                }
                else
                {
                    trace.WriteInfo("DataPoolfile not found. Filename: " + dataPoolFile);
                    return;
                }
            }

            // Remove data pool files first
            var dns = dataPool.RootNode.SelectNodes("//sources/*");
            var fileSources =  dns.Cast<Source>()
                            .Where(source => !source.IsEmbedded)
                            .Select(source => source.Url).Distinct().ToArray();

            foreach (string file in fileSources)
            {
                // Sources outside the input folder are logged and kept; only files under the root
                // are deleted.
                if (!IsInsideInputFolder(file))
                {
                    trace.WriteInfo("DataPool source is not located in input folder and is not removed. Filename: " + file);
                    continue;
                }
                File.Delete(file);
            }

            // Remove remaining input files
            foreach (string fileName in dfi.FileNames)
            {
                File.Delete(Path.Combine(documentDirectory.FullName, fileName));
            }
            // Remove finish file
            File.Delete(Path.Combine(documentDirectory.FullName, configuration.FinishedFileName));

            // Remove emtpy document directory
            if (configuration.DeleteFolder && documentDirectory.FullName != directory.FullName)
            {
                string[] files = Directory.GetFiles(documentDirectory.FullName);
                foreach (var file in files) File.Delete(file);
                Directory.Delete(documentDirectory.FullName, false);
            }
        }
        #endregion

        #region IConnector Member
        /// <summary>
        /// Fixed identity of the connector type. It equals ConnectorGuid in
        /// FileSystemConnectorConfiguration.
        /// </summary>
        public Guid Guid
        {
            get
            {
                return new Guid("{8BFFD692-FFF5-4a89-BA1D-EDC13158ECD2}");
            }
        }

        public IConnectorConfiguration GetEmptyConfiguration()
        {
            // Each call creates a configuration with a new instance GUID, so separate instances
            // stay distinct.
            return new FileSystemConnectorConfiguration(Guid.NewGuid());
        }

        public string DisplayName
        {
            get
            {
                return Resources.DisplayName_FileSystem;
            }
        }

        public IConnectorConfiguration GetCurrentConfiguration()
        {
            return configuration;
        }

        /// <summary>
        /// The cast fails for other configuration types. The root DirectoryInfo is built from
        /// Folder at once, so a later change to Folder has no effect until this is called again.
        /// </summary>
        public void SetConfiguration(IConnectorConfiguration configuration)
        {
            this.configuration = (FileSystemConnectorConfiguration)configuration;
            this.directory = new DirectoryInfo(this.configuration.Folder);
        }

        public Type ConfigurationControlType
        {
            get
            {
                return typeof(FileSystemConfigurationControl);
            }
        }

        /// <summary>
        /// Saves the icon resource into a memory stream and returns its bytes.
        /// </summary>
        public byte[] GetIcon()
        {
            MemoryStream memoryStream = new MemoryStream();
            Resources.harddisk.Save(memoryStream);
            return memoryStream.ToArray();
        }

        /// <summary>
        /// Always true, so the connector receives finish notifications, which OnFinished uses to
        /// clean working directories.
        /// </summary>
        public bool NeedFinishedInformations
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// After an error the working directory is left as it is.
        /// </summary>
        public void OnFinished(FinishedArgs args)
        {
            if (args.HasError)
            {
                // We do not know what to do.
                return;
            }
            CleanWorkingFolderForOnFinished(args.Data);
        }

        /// <summary>
        /// Deletes the top-level files in the folder named by HotSpot_RWD, then the folder itself
        /// if it is empty. Any failure is only traced as a warning, so cleanup never makes a
        /// finished document fail.
        /// </summary>
        internal void CleanWorkingFolderForOnFinished(DataPool dataPool)
        {
            if (configuration.UseRefImages)
            {
                try
                {
                    Annotation refImagesFolder = dataPool.RootNode.Annotations["HotSpot_RWD"];
                    if (refImagesFolder != null)
                    {
                        string actualWorkingFolder = refImagesFolder.Value;
                        string[] files = Directory.GetFiles(actualWorkingFolder);
                        foreach (var file in files) File.Delete(file);

                        if (Directory.GetFiles(actualWorkingFolder).Length == 0)
                            Directory.Delete(actualWorkingFolder);
                    }
                }
                catch (Exception ex)
                {
                    trace.WriteWarning("Cannot remove reference image", ex);
                }
            }
        }

        #endregion

        /// <summary>
        /// Always true: several instances of this connector may be configured side by side.
        /// </summary>
        public bool NewInstanceEnabled
        {
            get
            {
                return true;
            }
        }
    }
}
