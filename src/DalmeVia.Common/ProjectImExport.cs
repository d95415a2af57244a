/*
 * Restores a project from a zip archive. It unzips the archive into the descriptor's home
 * directory, then reloads each project table from a matching CSV file into the current database
 * connection. Start, finish and errors are written to the tracer.
 */
using DrabeTix.Art;
using DrabeTix.Data.Xml.Norm;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Base;
using DrabeTix.Runtime.Configuration;
using DrabeTix.Runtime.Design.Common;
using DrabeTix.Runtime.Interfaces;
using DrabeTix.Runtime.Project;
using System;
using System.Data.Common;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace DalmeVia.Common
{
    public class ProjectImExport
    {
        private RepositoryDeployHelper artHelper;
        /// <summary>
        /// The tracer is obtained under the BackupRestoreHelper type, so messages appear under that
        /// category.
        /// </summary>
        private ITrace trace = TraceManager.GetTracer(typeof(BackupRestoreHelper));
        public ProjectImExport() {
            artHelper = new RepositoryDeployHelper();
        }

        /// <summary>
        /// Throws if zipFile does not exist, creates the home directory when missing, and returns
        /// null whenever it completes.
        /// </summary>
        public ProjectDescriptor Import(String zipFile, ProjectDescriptor descriptor) 
        {
           
            trace.WriteFinest("Restore started");
            String targetFolder = descriptor.HomeDirectory;
            if (!File.Exists (zipFile))
            {
                trace.WriteError("File not found. " + zipFile);
                throw new Exception("File not found");
            }
            if (!Directory.Exists(targetFolder))
            {
                Directory.CreateDirectory(targetFolder);
            }

            Zipper zipper = new Zipper();

            try
            {
                zipper.UnzipToDirectory(zipFile, targetFolder);

                //restore database from csv files;
            }
            catch (Exception e)
            {

                trace.WriteError(e);
                // Extraction errors are logged and rethrown with their stack intact, and no table
                // import is attempted.
                throw;
            }
            String _DOWNLOAD_TABLES = "_DownloadTables";

            //for each table search corresponding db file;

            String downloadDirectory = Path.Combine(Path.GetDirectoryName(descriptor.RdaProjectFile), _DOWNLOAD_TABLES);
            if (Directory.Exists(downloadDirectory))
            {
                foreach (Table tableDef in descriptor.Project.Tables)
                {
                    // Each table looks for its own name plus ".csv"; tables without a file are
                    // skipped silently.
                    String importFileName = Path.Combine(downloadDirectory, tableDef.Name + ".csv");
                    if (File.Exists(importFileName))
                    {
                        //reimportieren;
                        DBImExport.importFromCSV(ProjectManager.Instance.DatabaseConnection, tableDef.Name, importFileName);
                    }
                }
            }
                      
            trace.WriteFinest("Restore finished");
            return null;
        }                  
    }

 }
