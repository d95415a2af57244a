/*
 * Uses DotNetZip (Ionic.Zip) to pack a directory into an archive, extract archives from files or
 * streams, pull selected entries as text, and build an archive entry by entry. All methods except
 * the two that read a zip from a stream use code page 860 for entry names. Both methods that
 * extract to disk first check that each target path stays inside the destination directory. The
 * oStream field holds one archive in progress, so CreateZipStream must run before the Add methods
 * and LoadZipToStream, which otherwise hit a null field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ionic.Zip;
using Ionic.Zlib;
using System.Text;
using System.Xml;

namespace DrabeTix.Runtime.Link
{
    internal class Zipper
    {

        /// <summary>
        /// Only ZipDirectoryToDest applies this level, and the int CompressionLevel property is the
        /// only way callers change it.
        /// </summary>
        private Ionic.Zlib.CompressionLevel compressionLevel = Ionic.Zlib.CompressionLevel.Default;

        /// <summary>
        /// default CodePage
        /// </summary>
        public const int defaultCodePage = 860;
        /// <summary>
        /// Exposes the level as 0 to 9; the getter maps each LevelN case back to N and returns 0
        /// for any enum value those cases do not match.
        /// </summary>
        public int CompressionLevel
        {
            get
            {
                switch (this.compressionLevel)
                {
                    case Ionic.Zlib.CompressionLevel.Level0:
                        return 0;
                    case Ionic.Zlib.CompressionLevel.Level1:
                        return 1;
                    case Ionic.Zlib.CompressionLevel.Level2:
                        return 2;
                    case Ionic.Zlib.CompressionLevel.Level3:
                        return 3;
                    case Ionic.Zlib.CompressionLevel.Level4:
                        return 4;
                    case Ionic.Zlib.CompressionLevel.Level5:
                        return 5;
                    case Ionic.Zlib.CompressionLevel.Level6:
                        return 6;
                    case Ionic.Zlib.CompressionLevel.Level7:
                        return 7;
                    case Ionic.Zlib.CompressionLevel.Level8:
                        return 8;
                    case Ionic.Zlib.CompressionLevel.Level9:
                        return 9;
                    default:
                        return 0;
                }
            }
            set
            {
                // Rejecting values outside 0 to 9 guarantees that the switch below finds a case.
                if (value < 0 || value > 9)
                {
                    throw new ArgumentOutOfRangeException("CompressionLevel", "The compressionlevel has to be in a range from 0 to 9!");
                }
                // 0, 1 and 9 store None, BestSpeed and BestCompression, while 2 to 8 store LevelN
                // directly; setting 5 stores Level5, which reads back as 5.
                switch (value)
                {
                    case 0:
                        this.compressionLevel = Ionic.Zlib.CompressionLevel.None;
                        break;
                    case 1:
                        this.compressionLevel = Ionic.Zlib.CompressionLevel.BestSpeed;
                        break;
                    case 9:
                        this.compressionLevel = Ionic.Zlib.CompressionLevel.BestCompression;
                        break;
                    case 2:
                        this.compressionLevel = Ionic.Zlib.CompressionLevel.Level2;
                        break;
                    case 3:
                        this.compressionLevel = Ionic.Zlib.CompressionLevel.Level3;
                        break;
                    case 4:
                        this.compressionLevel = Ionic.Zlib.CompressionLevel.Level4;
                        break;
                    case 5:
                        this.compressionLevel = Ionic.Zlib.CompressionLevel.Level5;
                        break;
                    case 6:
                        this.compressionLevel = Ionic.Zlib.CompressionLevel.Level6;
                        break;
                    case 7:
                        this.compressionLevel = Ionic.Zlib.CompressionLevel.Level7;
                        break;
                    case 8:
                        this.compressionLevel = Ionic.Zlib.CompressionLevel.Level8;
                        break;
                }
            }
        }

        /// <summary>
        /// Archive under construction, shared by CreateZipStream, AddStreamToZipStream,
        /// AddFileToZipStream and LoadZipToStream; null until CreateZipStream runs.
        /// </summary>
        private ZipFile oStream;

        // PUBLIC FUNCTIONS
        public void ZipDirectoryToDest(string sourceDirectory, string destinationFile, string ignoreFilter)
        {
            FileInfo oFileInfo = new FileInfo(destinationFile);
            string fileName = oFileInfo.Name;
            string directoryName = Path.GetDirectoryName(destinationFile);
            // A bare file name gives an empty directory name, and then nothing is created and the
            // archive goes to the current directory.
            if (!string.IsNullOrEmpty(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
            // Any existing archive at the destination is removed before saving.
            if (File.Exists(destinationFile))
            {
                File.Delete(destinationFile);
            }
            using (Ionic.Zip.ZipFile zipFile = new Ionic.Zip.ZipFile(Encoding.GetEncoding(860)))
            {
                zipFile.CompressionLevel = this.compressionLevel;
                zipFile.AddDirectory(sourceDirectory);
                // ignoreFilter holds selection expressions separated by '|', each passed to
                // RemoveSelectedEntries; "*.log|*.tmp" runs two removals, and a null or empty
                // filter keeps every added entry.
                if (!string.IsNullOrEmpty(ignoreFilter))
                {
                    foreach (string filter in ignoreFilter.Split(new char[]
                    {
                        '|'
                    }))
                    {
                        zipFile.RemoveSelectedEntries(filter);
                    }
                }
                zipFile.Save(destinationFile);
            }
        }
        /// <summary>
        /// Extracts every entry of the archive file into destinationDirectory and overwrites
        /// existing files; any failure, a rejected entry path included, is rethrown as
        /// ZipperException with the original as its inner exception.
        /// </summary>
        public void UnzipToDirectory(string sourceFile, string destinationDirectory)
        {
            try
            {
                using (ZipFile zipFile = new ZipFile(sourceFile, Encoding.GetEncoding(860)))
                {
                    foreach (ZipEntry current in zipFile)
                    {
                        // The check runs before each Extract, so if an entry escapes the
                        // directory, extraction stops after the earlier entries have been written.
                        EnsureEntryInsideDirectory(destinationDirectory, current.FileName);
                        current.Extract(destinationDirectory, ExtractExistingFileAction.OverwriteSilently);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ZipperException(ex.Message, ex);
            }
        }

        /// <summary>
        /// unzips selected files of the stream into array
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <param name="filter"></param>
        public Dictionary<string, string> UnzipToStreamArray(string sourceFile, List<string> filter)
        {
            // Keys are entry file names without folders and values are entry text; the caller's
            // filter list is changed in place during this method.
            Dictionary<string, string> list = new Dictionary<string, string>();
            Encoding encCpOem860 = Encoding.GetEncoding(860);

            try
            {
                using (ZipFile zipFile = new ZipFile(sourceFile, encCpOem860))
                {
                    //UNZIP configuration.xml
                    foreach (ZipEntry entry in zipFile)
                    {
                        // First pass: only the first entry whose lower-cased full name contains
                        // configuration.xml is read, and the break below ends the loop after it.
                        if (entry.FileName.ToLower().Contains("configuration.xml"))
                        {
                            string tempFile = Path.GetTempFileName();
                            Stream stream = new FileStream(tempFile, FileMode.Create);
                            entry.Extract(stream);
                            stream.Seek(0, SeekOrigin.Begin);
                            StreamReader reader = new StreamReader(stream);
                            string fileContent = reader.ReadToEnd();
                            stream.Close();
                            reader.Close();
                            File.Delete(tempFile);
                            XmlDocument doc = new XmlDocument();
                            doc.LoadXml(fileContent.ToString());
                            // Each ref attribute of a dbTransform under any NormField names
                            // another entry to pull: ref "Rates" adds "rates.xml" to filter unless
                            // it is already there.
                            foreach(XmlNode node in doc.SelectNodes("//NormField/dbTransform/@ref"))
                            {
                                if(!filter.Contains(node.Value.ToLower() + ".xml"))
                                    filter.Add(node.Value.ToLower() + ".xml");
                            }
                            // The configuration is keyed by its file name in its original case,
                            // and that name is removed from filter so that the second pass skips
                            // it; List.Remove compares case-sensitively.
                            list.Add(Path.GetFileName(entry.FileName), fileContent);
                            filter.Remove(Path.GetFileName(entry.FileName));
                            break;
                        }
                    }

                    // Second pass: an entry matches only when its lower-cased file name equals a
                    // filter item, so filter items must be lower case, and matches are keyed by
                    // that lower-cased name.
                    foreach (ZipEntry entry in zipFile)
                    {
                        if (filter.Contains(Path.GetFileName(entry.FileName).ToLower()))
                        {
                            string strFileName = Path.GetFileName(entry.FileName).ToLower();
                            string tempFile = Path.GetTempFileName();
                            Stream stream = new FileStream(tempFile, FileMode.Create);
                            entry.Extract(stream);
                            stream.Seek(0, SeekOrigin.Begin);
                            StreamReader reader = new StreamReader(stream);
                            string fileContent = reader.ReadToEnd();
                            stream.Close();
                            reader.Close();
                            File.Delete(tempFile);
                            // Dictionary.Add throws on a key already present, so two matching
                            // entries that share a file name in different folders end in a
                            // ZipperException.
                            list.Add(strFileName, fileContent);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ZipperException(ex.Message, ex);
            }

            return list;
        }



        /// <summary>
        /// unzips a zip stream
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="destinationDirectory"></param>
        public void UnzipStreamToDest(Stream stream, string destinationDirectory, List<string> ignoreExt, bool flat)
        {
            try
            {
                if (!Directory.Exists(destinationDirectory))
                    Directory.CreateDirectory(destinationDirectory);

                using (ZipFile zipFile = Ionic.Zip.ZipFile.Read(stream))
                {
                    // With flat set, entries extract under their bare file names, and for that
                    // reason the path check below uses Path.GetFileName in that case.
                    zipFile.FlattenFoldersOnExtract = flat;

                    // An entry is skipped when its lower-cased extension, with the leading dot
                    // that Path.GetExtension returns, is in ignoreExt; ".tmp" skips "a/B.TMP",
                    // while "tmp" skips nothing.
                    foreach (ZipEntry entry in zipFile.Entries)
                    {
                        //Check if the file should be ignored
                        if (!ignoreExt.Contains(Path.GetExtension(entry.FileName.ToLower())))
                        {
                            EnsureEntryInsideDirectory(destinationDirectory, flat ? Path.GetFileName(entry.FileName) : entry.FileName);
                            entry.Extract(destinationDirectory, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ZipperException(ex.Message, ex);
            }
        }



        /// <summary>
        /// Returns the content of the entry named exactly result.datapool (case-sensitive, at the
        /// archive root) as a MemoryStream rewound to position 0, or null when no such entry
        /// exists.
        /// </summary>
        public Stream UnzipStreamToDatapoolStream(Stream zipStream)
        {
            Stream returnStream = null;
            try
            {
                using (ZipFile zipFile = Ionic.Zip.ZipFile.Read(zipStream))
                {
                    foreach (ZipEntry entry in zipFile.Entries)
                    {
                        if (entry.FileName == "result.datapool")
                        {
                            returnStream = new MemoryStream();
                            entry.Extract(returnStream);
                            returnStream.Seek(0, SeekOrigin.Begin);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ZipperException(ex.Message, ex);
            }
            return returnStream;
        }



        /// <summary>
        /// Starts a new archive with code page 860 names and replaces any archive that oStream held
        /// before, without saving it.
        /// </summary>
        public void CreateZipStream()
        {
            System.Text.Encoding encCpOem860 = System.Text.Encoding.GetEncoding(defaultCodePage);
            this.oStream = new ZipFile(encCpOem860);
            this.oStream.FlattenFoldersOnExtract = true;
        }



        /// <param name="entryName"></param>
        /// <param name="stream"></param>
        public void AddStreamToZipStream(string entryName, Stream stream)
        {
            this.oStream.AddEntry(entryName, stream);
        }



        public void AddFileToZipStream(string path)
        {
            // A path that ContainsEntry already reports is skipped, so it is not added a second
            // time.
            if (!(this.oStream.ContainsEntry(path)))
            {
                this.oStream.AddFile(path);
            }
        }



        public void LoadZipToStream(Stream stream)
        {
            // Writes the accumulated archive into the stream that the caller supplies.
            this.oStream.Save(stream);
        }

        /// <summary>
        /// Throws InvalidDataException if entryName, once combined with destinationDirectory and
        /// normalized, lands outside that directory; an empty destination stands for the current
        /// directory.
        /// </summary>
        private static void EnsureEntryInsideDirectory(string destinationDirectory, string entryName)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(destinationDirectory) ? "." : destinationDirectory);
            // The trailing separator stops a sibling such as /data/out2 from passing the prefix
            // test against /data/out.
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseFull += Path.DirectorySeparatorChar;
            // GetFullPath resolves .. segments, and Path.Combine returns a rooted entry name
            // unchanged; for example, /data/out/ plus "../x.txt" becomes /data/x.txt and fails the
            // check below.
            string targetFull = Path.GetFullPath(Path.Combine(baseFull, entryName ?? string.Empty));
            // The prefix comparison ignores case.
            if (!targetFull.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException("The zip entry '" + entryName + "' would be extracted outside of the target directory.");
        }
    }
}
