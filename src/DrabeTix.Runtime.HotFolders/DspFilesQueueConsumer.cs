/*
 * Stores documents handed over as DataPool objects as files in a per-connector folder tree under
 * the engine's base folder, and reports on those files. A transfer picks a unique file name in the
 * In folder, saves the pool there, and then either moves it to the Work folder or deletes it.
 * Documents in the Error folder can be listed, moved back to Work or deleted. Finish events in the
 * Events folder are read back and passed to the connector, and the Done folder is trimmed. The
 * folder properties recreate their directories on every access, and a lock-guarded static counter
 * keeps generated names distinct within a minute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;

using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Runtime.HotFolders
{
    class DspFilesQueueConsumer : IMonitoredConsumer
    {
        static readonly ITrace tracer = TraceManager.GetTracer(typeof(DspFilesQueueConsumer));


        /// <summary>
        /// Set by InitConsumerInstance. Every folder property uses it as the subfolder name, so it
        /// must be set before any other member is used.
        /// </summary>
        string connectorId;
        static object idSync = new object();
        /// <summary>
        /// lastNow and current are shared by all instances and are only touched under idSync.
        /// </summary>
        static string lastNow = string.Empty;
        static int current = 0;


        public DspFilesQueueConsumer()
        {
        }


        public void InitConsumerInstance(string connectorId, string consumerConfiguration)
        {
            this.connectorId = connectorId;
            createDirectories();
        }



        public void InitTransfer()
        {
        }


        /// <summary>
        /// Only builds the target path in the In folder; nothing is written until
        /// DoDocumentTransfer.
        /// </summary>
        public string InitDocumentTransfer(string document)
        {
            String fileName = string.Empty;

            fileName = getHolderFoldersFileName(document);
            fileName = Path.Combine(inFolder, fileName);

            return fileName;
        }


        public string DoDocumentTransfer(string fileName, Object obj)
        {
            // Anything other than a DataPool, including null, ends in an InvalidOperationException
            // that names the type found.
            if (obj != null && obj is DataPool)
            {
                DataPool dataPool = obj as DataPool;
                dataPool.Save(fileName);
            }
            else
            {
                throw new InvalidOperationException("Object " + obj + " is not of type DataPool, found type: " + (obj != null ? obj.GetType().ToString() : "Object is null"));
            }
            return fileName;
        }



        public string CommitDocumentTransfer(string fileName)
        {
            // Keeps the generated name and changes only the folder from In to Work, which is the
            // folder GetPendingDocumentsCount counts.
            string newLocation = Path.Combine(workingFolder, Path.GetFileName(fileName));
            File.Move(fileName, newLocation);
            return newLocation;
        }


        public string RollbackDocumentTransfer(string fileName, System.Exception ex)
        {
            // A path that was never created or was already removed is ignored, and the same path
            // is returned either way.
            if (fileName != String.Empty && File.Exists(fileName))
            {
                System.IO.File.Delete(fileName);
            }
            return fileName;
        }



        public void TerminateTransfer()
        {
        }



        public int GetPendingDocumentsCount()
        {
            // Counts every file in Work, whatever its extension.
            return Directory.GetFiles(workingFolder).Length;
        }


        public int GetErrorCount()
        {
            // Counts .data files, while GetErrorDocuments lists only .error files whose companion
            // data file exists, so the two figures can differ.
            return Directory.GetFiles(errorFolder, "*.data").Length;
        }


        public ErrorDocument[] GetErrorDocuments()
        {
            return getErrorDocuments();
        }


        public void RestartErrorDocument(string documentName)
        {
            restart(documentName);
        }



        public void DeleteErrorDocument(string documentName)
        {
            delete(documentName);
        }



        public void WriteResultsToConnector(IConnector connector)
        {
            writeDspResultsToConnector(connector);
        }



        public void CleanUp()
        {
            cleanUp();
        }



        /// <summary>
        /// Reading each folder property creates its directory, and the returned values are
        /// discarded. Any failure surfaces as a HotFolderException carrying the original message.
        /// </summary>
        void createDirectories()
        {
            try
            {
                string dummy;
                dummy = inFolder;
                dummy = errorFolder;
                dummy = doneFolder;
                dummy = workingFolder;
                dummy = eventFolder;
            }
            catch (System.Exception ex)
            {
                tracer.WriteError(ex);
                throw new HotFolderException(ex.Message);
            }
        }



        /// <summary>
        /// Builds "DSH" + ID + "_" + cleaned base name, adds the cleaned extension after another
        /// "_" unless it is empty or "data", and always ends in ".data". For example, "report.pdf"
        /// gives "DSH&lt;id&gt;_report_pdf.data", "batch.DATA" gives "DSH&lt;id&gt;_batch.data",
        /// and a name without a dot gets no extension part.
        /// </summary>
        private static String getHolderFoldersFileName(String dateiName)
        {
            String fileName = String.Empty;
            String fileExtension = String.Empty;

            // Splits on the last dot only, so "a.b.c" gives base "a.b" and extension "c". A
            // leading dot, as in ".cfg", leaves an empty base.
            if (dateiName.LastIndexOf(".") > -1)
            {
                fileName = dateiName.Substring(0, dateiName.LastIndexOf("."));
                fileExtension = dateiName.Substring(dateiName.LastIndexOf(".") + 1);
            }
            else
            {
                fileName = dateiName;
            }

            List<char> invalidChar = new List<char>(Path.GetInvalidFileNameChars());
            StringBuilder resultChar = new StringBuilder();
            int pCounter;

            foreach (char aChar in fileExtension)
            {
                if (!invalidChar.Contains(aChar))
                {
                    resultChar.Append(aChar);
                }
            }
            fileExtension = resultChar.ToString();

            resultChar = new StringBuilder();
            pCounter = 0;
            foreach (char aChar in fileName)
            {
                if (!invalidChar.Contains(aChar))
                {
                    resultChar.Append(aChar);
                }
                // The counter counts every examined character, kept or dropped, and breaks once it
                // passes 50, so at most the first 51 characters of the base name are examined.
                if ((++pCounter) > 50)
                {
                    break;
                }
            }

            if (fileExtension.ToLower() == "data")
            {
                fileExtension = string.Empty;
            }

            if (fileExtension.Length == 0)
            {
                return "DSH" + getID() + "_" + resultChar.ToString() + ".data";
            }
            return "DSH" + getID() + "_" + resultChar.ToString() + "_" + fileExtension + ".data";
        }



        /// <summary>
        /// Returns the current local minute as ten digits followed by a per-minute sequence padded
        /// to five digits. The third call within one minute ends in "00003", and the sequence
        /// restarts at 1 when the minute changes.
        /// </summary>
        static string getID()
        {
            lock (idSync)
            {
                string now = DateTime.Now.ToString("yyMMddHHmm");
                if (now != lastNow)
                {
                    current = 0;
                    lastNow = now;
                }
                current++;
                return now + current.ToString().PadLeft(5, '0');
            }
        }



        /// <summary>
        /// Event files are consumed only when the connector asks for finish information; otherwise
        /// they stay in the folder for later calls.
        /// </summary>
        void writeDspResultsToConnector(IConnector connector)
        {
            String[] eventFiles = Directory.GetFiles(eventFolder, "*.xml");
            foreach (String eventFile in eventFiles)
            {
                // Each file is handled in its own try, so a file that fails is traced and the loop
                // moves on to the next.
                try
                {
                    if (connector.NeedFinishedInformations)
                    {
                        tracer.WriteFine(string.Format("Writing DSP results to connector for result file '{0}'.", eventFile));

                        XmlSerializer serializer = new XmlSerializer(typeof(FinishEvent));

                        FinishEvent e;
                        using (FileStream s = File.OpenRead(eventFile))
                        {
                            e = (FinishEvent)serializer.Deserialize(s);
                        }
                        // The event file is deleted before OnFinished is called, so it is not
                        // delivered again on the next pass.
                        File.Delete(eventFile);

                        FinishedArgs args = new FinishedArgs();
                        args.HasError = e.HasErrors;
                        args.DocumentPath = e.DocumentFileName;
                        args.ErrorFilePath = e.ErrorFileName;
                        connector.OnFinished(args);
                    }
                }
                catch (Exception ex)
                {
                    tracer.WriteError(string.Format("Unable to write result file '{0}'. {1}", eventFile, ex.Message));
                }
            }
        }



        /// <summary>
        /// Each .error file describes the data file of the same name without the .error extension,
        /// and entries whose data file is missing are skipped. The first two lines are taken as
        /// time stamp and error text; a file with fewer than two lines throws, is traced and is
        /// left out.
        /// </summary>
        ErrorDocument[] getErrorDocuments()
        {
            List<ErrorDocument> errorDocs = new List<ErrorDocument>();
            String[] errorFiles = Directory.GetFiles(errorFolder, "*.error");
            foreach (String errorFile in errorFiles)
            {
                try
                {
                    String fileName = System.IO.Path.GetFileNameWithoutExtension(errorFile);
                    String path = Path.Combine(Path.GetDirectoryName(errorFile), fileName);

                    if (File.Exists(path))
                    {
                        String[] lines = File.ReadAllLines(errorFile);
                        ErrorDocument doc = new ErrorDocument();
                        doc.DateTime = lines[0];
                        doc.ErrorText = lines[1];
                        doc.FileName = fileName;
                        doc.Path = path;
                        errorDocs.Add(doc);
                    }
                }
                catch (Exception ex)
                {
                    tracer.WriteError("Error processing error file", ex);
                }
            }
            return errorDocs.ToArray();
        }



        /// <summary>
        /// Moves the document back to Work, where it counts as pending again, and removes its
        /// .error description if present. A missing document throws FileNotFoundException.
        /// </summary>
        void restart(String name)
        {
            String errorFilePath = getErrorFilePath(name);
            String errorInfoPath = errorFilePath + ".error";

            if (!File.Exists(errorFilePath))
            {
                throw new FileNotFoundException();
            }

            String newFile = Path.Combine(workingFolder, Path.GetFileName(errorFilePath));

            File.Move(errorFilePath, newFile);

            if (File.Exists(errorInfoPath))
            {
                File.Delete(errorInfoPath);
            }
        }


        /// <summary>
        /// Removes the document and its .error description. A missing document throws
        /// FileNotFoundException; a missing description does not.
        /// </summary>
        void delete(String name)
        {
            String errorFilePath = getErrorFilePath(name);
            String errorInfoPath = errorFilePath + ".error";

            if (!File.Exists(errorFilePath))
            {
                throw new FileNotFoundException();
            }

            File.Delete(errorFilePath);

            if (File.Exists(errorInfoPath))
            {
                File.Delete(errorInfoPath);
            }
        }



        /// <summary>
        /// Resolves the name against the Error folder and accepts it only if its parent directory
        /// is that folder, compared without regard to case. Names such as "..\x" or "sub\x" resolve
        /// elsewhere and throw FileNotFoundException, so restart and delete only reach files
        /// directly in Error.
        /// </summary>
        private String getErrorFilePath(String name)
        {
            String folder = Path.GetFullPath(errorFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            String path = Path.GetFullPath(Path.Combine(folder, name));
            if (!String.Equals(Path.GetDirectoryName(path), folder, StringComparison.OrdinalIgnoreCase))
            {
                throw new FileNotFoundException();
            }
            return path;
        }



        /// <summary>
        /// Acts only when Done holds more DSH*.data files than the configured maximum, and then
        /// deletes all but the last ten in name order. Names begin with the minute stamp, so name
        /// order puts older files first. With a maximum of 100 and 105 files present, 95 are
        /// removed.
        /// </summary>
        void cleanUp()
        {
            int maxFiles = Properties.Settings.Default.DoneFolderMaxFiles;
            string[] files = Directory.GetFiles(doneFolder, "DSH*.data");
            if (files.Length > maxFiles)
            {
                List<string> l = new List<string>(files);
                l.Sort();

                for (int i = 0; i < l.Count - 10; i++)     // delete all files but the 10 last ones (keep normal debuggin possible)
                {
                    deleteFile(l[i]);
                }
            }
        }



        /// <summary>
        /// A file whose text contains "HotSpot_RWD" after its first character also references a
        /// working directory. That directory is removed recursively, together with its parent if
        /// the parent is left empty. A failure there is traced at fine level and the file itself is
        /// still deleted; any other failure leaves the file in place.
        /// </summary>
        private static void deleteFile(string file)
        {
            try
            {
                string rwd = File.ReadAllText(file);
                if (rwd.IndexOf("HotSpot_RWD") > 0)
                {
                    try
                    {
                        string workingDirectory = DataPoolHelper.GetReferenceWorkingDirectoy(rwd);
                        if (!String.IsNullOrEmpty(workingDirectory) && Directory.Exists(workingDirectory))
                        {
                            DirectoryInfo dirInfo = Directory.GetParent(workingDirectory);
                            Directory.Delete(workingDirectory, true);
                            if (dirInfo.GetFiles().Length == 0 && dirInfo.GetDirectories().Length == 0)
                            {
                                dirInfo.Delete(false);
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        static_Tracer.WriteFine("Could not clean working directory " + file, ex);
                    }
                }
                File.Delete(file);
            }
            catch (System.Exception ex)
            {
                static_Tracer.WriteFine("Could not delete done file " + file, ex);
            }
        }


        /// <summary>
        /// Traces under the DoneFolderCleaner type, so messages from the deletions here appear
        /// under that tracer's name.
        /// </summary>
        static ITrace static_Tracer = TraceManager.GetTracer(typeof(DoneFolderCleaner));



        /// <summary>
        /// Each folder property combines the base folder, connectorId and a fixed subfolder name
        /// from Engine, and creates the directory on every read. CreateDirectory does nothing when
        /// the directory already exists.
        /// </summary>
        string workingFolder
        {
            get
            {
                string path = Path.Combine(Engine.Instance.ConnectorBaseFolder, connectorId);
                path = Path.Combine(path, Engine.FOLDERNAME_WORKING);
                Directory.CreateDirectory(path);
                return path;
            }
        }



        string doneFolder
        {
            get
            {
                string path = Path.Combine(Engine.Instance.ConnectorBaseFolder, connectorId);
                path = Path.Combine(path, Engine.FOLDERNAME_DONE);
                Directory.CreateDirectory(path);
                return path;
            }
        }



        string errorFolder
        {
            get
            {
                string path = Path.Combine(Engine.Instance.ConnectorBaseFolder, connectorId);
                path = Path.Combine(path, Engine.FOLDERNAME_ERROR);
                Directory.CreateDirectory(path);
                return path;
            }
        }



        string inFolder
        {
            get
            {
                string path = Path.Combine(Engine.Instance.ConnectorBaseFolder, connectorId);
                path = Path.Combine(path, Engine.FOLDERNAME_IN);
                Directory.CreateDirectory(path);
                return path;
            }
        }



        string eventFolder
        {
            get
            {
                string path = Path.Combine(Engine.Instance.ConnectorBaseFolder, connectorId);
                path = Path.Combine(path, Engine.FOLDERNAME_EVENTS);
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}
