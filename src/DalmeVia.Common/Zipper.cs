/*
 * Wraps the Ionic ZipFile library to pack a folder into a zip file and to unpack archives from
 * files or streams; archives created or opened with an explicit encoding use defaultCodePage.
 * ZipDirectoryToDest first deletes every Cache folder under the source on disk, then zips, filters
 * and optionally size-checks the result. The unzip methods rethrow any failure as ZipperException,
 * and two of them reject entries whose combined path lands outside the target folder. A separate
 * builder sequence shares the oStream field: CreateZipStream must run first, then entries are
 * added, and LoadZipToStream writes the archive out.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Ionic.Zip;
using Ionic.Zlib;
using DrabeTix.Runtime.Link;

// BOB: CATEGORIE OTHR

namespace DalmeVia.Common
{
    /// <summary>
    /// Description of Zipper.
    /// </summary>
    public class Zipper
    {
        /// <summary>
        /// Code page handed to Encoding.GetEncoding wherever a ZipFile is built with an explicit
        /// encoding; UnzipStreamToDest and UnzipStreamToDatapoolStream read through ZipFile.Read
        /// without it.
        /// </summary>
        public const int defaultCodePage = 860;
        /// <summary>
        /// Held as the library enum; ZipDirectoryToDest copies it onto its ZipFile before adding
        /// files.
        /// </summary>
        private CompressionLevel compressionLevel = Ionic.Zlib.CompressionLevel.Default;
        /// <summary>
        /// Archive under construction for the CreateZipStream, add and LoadZipToStream sequence; it
        /// is null until CreateZipStream runs, so calling the other three first throws
        /// NullReferenceException.
        /// </summary>
        private ZipFile oStream;

        /// <summary>
        /// Description of CompressionLevel.
        /// </summary>
        public int CompressionLevel
        {
            get
            {
                // Maps the enum back to 0–9; any enum value not named in a case reads as 0.
                switch (compressionLevel)
                {
                    case Ionic.Zlib.CompressionLevel.None : return 0;
                    case Ionic.Zlib.CompressionLevel.Level1 : return 1;
                    case Ionic.Zlib.CompressionLevel.Level2 : return 2;
                    case Ionic.Zlib.CompressionLevel.Level3 : return 3;
                    case Ionic.Zlib.CompressionLevel.Level4 : return 4;
                    case Ionic.Zlib.CompressionLevel.Level5 : return 5;
                    case Ionic.Zlib.CompressionLevel.Level6 : return 6;
                    case Ionic.Zlib.CompressionLevel.Level7 : return 7;
                    case Ionic.Zlib.CompressionLevel.Level8 : return 8;
                    case Ionic.Zlib.CompressionLevel.Level9 : return 9;
                    default : return 0;
                }
            }
            set
            {
                // The range check runs first, so the switch below always finds a case and an
                // out-of-range value never silently keeps the old level.
                if (value < 0 || value > 9)
                    throw new ArgumentOutOfRangeException("CompressionLevel", "The compressionlevel has to be in a range from 0 to 9!");

                switch (value)
                {
                    case 0 : compressionLevel = Ionic.Zlib.CompressionLevel.None; break;
                    case 1 : compressionLevel = Ionic.Zlib.CompressionLevel.Level1; break;
                    case 2 : compressionLevel = Ionic.Zlib.CompressionLevel.Level2; break;
                    case 3 : compressionLevel = Ionic.Zlib.CompressionLevel.Level3; break;
                    case 4 : compressionLevel = Ionic.Zlib.CompressionLevel.Level4; break;
                    case 5 : compressionLevel = Ionic.Zlib.CompressionLevel.Level5; break;
                    case 6 : compressionLevel = Ionic.Zlib.CompressionLevel.Level6; break;
                    case 7 : compressionLevel = Ionic.Zlib.CompressionLevel.Level7; break;
                    case 8 : compressionLevel = Ionic.Zlib.CompressionLevel.Level8; break;
                    case 9 : compressionLevel = Ionic.Zlib.CompressionLevel.Level9; break;
                }
            }
        }

        //---------------------------------------------------------------------
        //   private methods
        //---------------------------------------------------------------------
        /// <summary>
        /// Description of RemoveUnnecessaryFolders.
        /// </summary>
        void RemoveUnnecessaryFolders(string sourceDirectory)
        {
            // Searches the whole tree below sourceDirectory for folders named Cache, but only the
            // first hit is deleted on each pass.
            string[] directories = System.IO.Directory.GetDirectories(sourceDirectory, "Cache", SearchOption.AllDirectories);

            if (directories.Length == 0)
                return;

            System.IO.Directory.Delete(directories[0], true);
            // Rescanning after each delete, instead of deleting every path from one search, avoids
            // trying to delete a nested Cache folder that already vanished with its parent;
            // recursion ends when a search finds none.
            RemoveUnnecessaryFolders(sourceDirectory);
        }

        //---------------------------------------------------------------------
        //   public methods
        //---------------------------------------------------------------------
        /// <summary>
        /// Description of ZipDirectoryToDest.
        /// </summary>
        public void ZipDirectoryToDest(string sourceDirectory,
                                       string destinationFile,
                                       string ignoreFilter,
                                       bool checkApplicationSize)
        {
            // Cache folders are removed from the source tree on disk, not merely left out of the
            // archive.
            RemoveUnnecessaryFolders(sourceDirectory);

            FileInfo destFileInfo = new FileInfo(destinationFile);
            // GetDirectoryName gives an empty string for a bare name such as "out.zip", in which
            // case no folder is created.
            string destDirectory = Path.GetDirectoryName(destinationFile);

            // Create destDirectory if not exists
            if (!string.IsNullOrEmpty(destDirectory))
                System.IO.Directory.CreateDirectory(destDirectory);

            // Any file already at the destination is deleted before the new archive is saved.
            if (System.IO.File.Exists(destinationFile))
            { // if file already exisits, delete!
                System.IO.File.Delete(destinationFile);
            }

            using (ZipFile zf = new ZipFile(System.Text.Encoding.GetEncoding(defaultCodePage)))
            {
                zf.CompressionLevel = this.compressionLevel;
                zf.AddDirectory(sourceDirectory);
                // Zip64 extensions are written only when sizes or entry counts require them.
                zf.UseZip64WhenSaving = Zip64Option.AsNecessary;

                // ignoreFilter holds '|'-separated selection strings; for example "*.log|*.tmp"
                // calls RemoveSelectedEntries twice, dropping matching entries after AddDirectory
                // and before Save.
                if (!string.IsNullOrEmpty(ignoreFilter))
                {
                    string[] extentions = ignoreFilter.Split('|');
                    foreach (string ext in extentions)
                    {
                        zf.RemoveSelectedEntries(ext);
                    }
                }
                zf.Save(destinationFile);
            }

            if (checkApplicationSize)
            {   // Check size of package and delete if too big
				FileInfo fileInfo = new FileInfo(destinationFile);
				// Measured on the saved file: 20971520 bytes is 20 × 1024 × 1024, and an archive
				// of exactly that size is already deleted before the exception is thrown.
				if (fileInfo.Length >= 20971520)
				{
					System.IO.File.Delete(destinationFile);
					throw new Exception("Application too big for export. Please check if there are unnecessary data in " + sourceDirectory);
				}
			}
        }

        /// <summary>
        /// Description of UnzipToDirectory.
        /// </summary>
        public void UnzipToDirectory(string sourceFile,
                                     string destinationDirectory)
        {
            // Every failure, including the traversal check below, is rethrown as ZipperException
            // with the same message; entries extracted before the failure stay on disk.
            try
            {
                using (ZipFile zf = new ZipFile(sourceFile, System.Text.Encoding.GetEncoding(defaultCodePage)))
                {
                    zf.UseZip64WhenSaving = Zip64Option.AsNecessary;
					foreach (ZipEntry e in zf)
					{
						// this "if" is here to check for Zip Path Traversal
						String cleanedPath = System.IO.Path.GetFullPath( System.IO.Path.Combine(destinationDirectory, e.FileName) );
						// The separator is appended so that a destination such as C:\out does not
						// accept C:\outside\x; an entry named "../a.txt" resolves above the folder
						// and fails this prefix test.
						if (!cleanedPath.StartsWith(System.IO.Path.GetFullPath(destinationDirectory + Path.DirectorySeparatorChar)))
						{
							throw new Exception("Extracting Zip entry would have resulted in a file outside the specified destination directory.");
						}
						// OverwriteSilently
						e.Extract(destinationDirectory, ExtractExistingFileAction.OverwriteSilently);
					}
                }
            }
            catch (Exception e)
            {
                // Callers see only ZipperException; the original exception type is reachable
                // through InnerException.
                throw new ZipperException(e.Message, e);
            }
        }

        /// <summary>
        /// Description of UnzipToStreamArray.
        /// </summary>
        public Dictionary<string, string> UnzipToStreamArray(string sourceFile, List<string> filter)
        {
            // Maps entry file names, without their folder part, to the full text of each entry;
            // the caller's filter list is read and also changed.
            Dictionary<string, string> oFileStreamArray = new Dictionary<string, string>();

            System.Text.Encoding codePage = System.Text.Encoding.GetEncoding(defaultCodePage);
            // A fixed en-US culture keeps lowercasing the same regardless of the machine's
            // culture.
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
            try
            {
                using (ZipFile zf = new ZipFile(sourceFile, codePage))
                {
                    zf.UseZip64WhenSaving = Zip64Option.AsNecessary;
                    // Read ArtifactMappings and add 
                    foreach (ZipEntry zipEntry in zf)
                    {
                        // This is a substring test on the lowercased full path, so
                        // "Sub/Configuration.xml" also matches; the break below means only the
                        // first matching entry is read.
                        if (zipEntry.FileName.ToLower(culture).Contains("configuration.xml"))
                        {
                            // The entry is extracted to a temp file, rewound, and read back as
                            // text by StreamReader, which detects the encoding from a byte-order
                            // mark and otherwise reads UTF-8; the temp file is then deleted.
                            string strTmpFileName = Path.GetTempFileName();
                            Stream stream = new FileStream(strTmpFileName, FileMode.Create);
                            zipEntry.Extract(stream);
                            stream.Seek(0, SeekOrigin.Begin);
                            StreamReader streamReader = new StreamReader(stream);
                            var strValue = streamReader.ReadToEnd();
                            stream.Close();
                            streamReader.Close();

                            // cleanup temp file
                            File.Delete(strTmpFileName);


                            // load xml and get artifacttransforms
                            System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
                            xDoc.LoadXml(strValue.ToString());
                            // Collects the ref attribute of every dbTransform under any NormField;
                            // a ref of "Customer" adds "customer.xml" to filter unless it is
                            // already there, so the second pass picks that file up.
                            System.Xml.XmlNodeList transforms = xDoc.SelectNodes("//NormField/dbTransform/@ref");

                            foreach (System.Xml.XmlNode transform in transforms)
                            {
                                if (!filter.Contains(transform.Value.ToLower(culture) + ".xml"))
                                    filter.Add(transform.Value.ToLower(culture) + ".xml");
                            }

                            // add stream to collection.
                            oFileStreamArray.Add(Path.GetFileName(zipEntry.FileName), strValue);
                            // The configuration entry was stored under its name as it appears in
                            // the archive; removing that exact name keeps the second pass from
                            // reading it again when filter lists it in the same case.
                            filter.Remove(Path.GetFileName(zipEntry.FileName));
                            break;
                        }
                    }

                    // Read other Files 
                    foreach (ZipEntry zipEntry in zf)
                    {
                        // The second pass takes entries whose lowercased file name is in filter,
                        // plus every non-directory entry whose path starts with "CsvTables"
                        // (case-sensitive); a file name repeated in different folders makes
                        // Dictionary.Add throw, which surfaces as ZipperException.
                        if ((filter.Contains(Path.GetFileName(zipEntry.FileName).ToLower(culture))) || ((!zipEntry.IsDirectory) && (zipEntry.FileName.StartsWith("CsvTables"))))
                        {
                            string strTmpFileName = Path.GetTempFileName();
                            Stream stream = new FileStream(strTmpFileName, FileMode.Create);
                            zipEntry.Extract(stream);
                            stream.Seek(0, SeekOrigin.Begin);
                            StreamReader streamReader = new StreamReader(stream);
                            string strValue = streamReader.ReadToEnd();
                            stream.Close();
                            streamReader.Close();

                            // cleanup temp file
                            File.Delete(strTmpFileName);

                            // add stream to collection.
                            oFileStreamArray.Add(Path.GetFileName(zipEntry.FileName).ToLower(culture), strValue);
                        }
                    }
                }
            }
            catch(Exception e)
            {
                throw new ZipperException(e.Message, e);
            }

            // When nothing matches, the dictionary comes back empty.
            return oFileStreamArray;
        }


        /// <summary>
        /// Extracts a zip held in a stream into destinationDirectory, skipping listed extensions,
        /// and returns the extracted names without their folder parts; duplicate names are kept in
        /// the list.
        /// </summary>
        public List<string> UnzipStreamToDest(Stream stream, string destinationDirectory, List<string> ignoreExt, bool flat)
        {
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
            List<string> extractedFiles = new List<string>();

            try
            {
                // Create Destination directory if not exists
                if (!Directory.Exists(destinationDirectory))
                    Directory.CreateDirectory(destinationDirectory);

                using (ZipFile zf = ZipFile.Read(stream))
                {
                    // With flat set, entries land directly in destinationDirectory without their
                    // folders, so files sharing a name overwrite one another.
                    zf.FlattenFoldersOnExtract = flat;

                    foreach (ZipEntry e in zf.Entries)
                    {
                        // Extensions are compared in lowercase with the leading dot; "Data.LOG"
                        // yields ".log", which must appear in ignoreExt in exactly that form.
                        if (!ignoreExt.Contains(System.IO.Path.GetExtension(e.FileName.ToLower(culture))))
                        {
                            // this "if" is here to check for Zip Path Traversal
                            String cleanedPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(destinationDirectory, e.FileName));
                            // The check uses the entry's full archive path even when flat
                            // extraction would drop its folders.
                            if (!cleanedPath.StartsWith(System.IO.Path.GetFullPath(destinationDirectory + Path.DirectorySeparatorChar)))
                            {
                                throw new Exception("Extracting Zip entry would have resulted in a file outside the specified destination directory.");
                            }
                            extractedFiles.Add(System.IO.Path.GetFileName(e.FileName));
                            e.Extract(destinationDirectory, ExtractExistingFileAction.OverwriteSilently);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new ZipperException(e.Message, e);
            }
            return extractedFiles;
        }

        /// <summary>
        /// Description of UnzipStreamToDatapoolStream.
        /// </summary>
        public Stream UnzipStreamToDatapoolStream(Stream zipStream)
        {
            // Stays null, and is returned as null, unless an entry is named exactly
            // "result.datapool", case-sensitive and with no folder part.
            Stream dataPoolStream = null;

            try
            {
                using (ZipFile zf = ZipFile.Read(zipStream))
                {
                    foreach (ZipEntry zipEntry in zf.Entries)
                    {
                        if (zipEntry.FileName == "result.datapool")
                        {
                            // The entry is copied into a MemoryStream and rewound, so the caller
                            // can read it from the start after the archive is disposed; the caller
                            // owns this stream.
                            dataPoolStream = new MemoryStream();
                            zipEntry.Extract(dataPoolStream);
                            dataPoolStream.Seek(0, SeekOrigin.Begin);
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new ZipperException(e.Message, e);
            }
            return dataPoolStream;
        }

        /// <summary>
        /// Each call starts a new empty archive in oStream and replaces any earlier one.
        /// </summary>
        public void CreateZipStream()
        {
            System.Text.Encoding oCodePage = System.Text.Encoding.GetEncoding(defaultCodePage);
            oStream = new ZipFile(oCodePage);
            oStream.FlattenFoldersOnExtract = true;
            oStream.UseZip64WhenSaving = Zip64Option.AsNecessary;
        }

        public void AddStreamToZipStream(string entryName, Stream stream)
        {
            // The stream's content is read when the archive is saved, so it must stay open until
            // LoadZipToStream has run.
            oStream.AddEntry(entryName, stream);
        }

        public void AddFileToZipStream(string path)
        {
            // A path that is already an entry name is skipped, so repeated calls with the same
            // path add the file once.
            if (!oStream.ContainsEntry(path))
                oStream.AddFile(path);
        }

        public void LoadZipToStream(System.IO.Stream stream)
        {
            // Writes every entry added since CreateZipStream into the given stream.
            oStream.Save(stream);
        }
    }
    
}
