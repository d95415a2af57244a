/*
 * Moves profiles between the local project manager and SAP through a ProjectLink. Export writes a
 * project to a temporary file and stores it in SAP. Single import fetches one application as a
 * file or a cloud profile and hands it to ProjectManager.Import. Bulk import reconciles every
 * local descriptor against the version list SAP reports. Applications whose SAP name starts with
 * "JobClass" are known locally by their label, and SetOldAppName records the SAP name so a later
 * export writes back under it. The bulk import runs on the shared BackgroundWorker while the modal
 * wait dialog blocks the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrabeTix.Runtime.Link;
using System.Windows.Forms;
using System.IO;
using DrabeTix.Runtime;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Link.Connectors.SAP;
using DrabeTix.Runtime.Link.Connectors.SAP.Login;
using DrabeTix.Runtime.Base;
using System.ComponentModel;
using System.Threading;
using System.Globalization;

namespace DalmeVia.Common
{
    public class SapConfigurationHelper
    {
        /// <summary>
        /// Created once per helper and reused by every ImportAllFromSap call; starting it again
        /// while it still runs makes RunWorkerAsync throw InvalidOperationException.
        /// </summary>
        private BackgroundWorker workerThread;
        /// <summary>
        /// Wait dialog shown modally during the bulk import and closed only by the completion
        /// handler.
        /// </summary>
        private ImportExportWaitDialog dialog;
        private readonly ITrace trace = TraceManager.GetTracer(typeof(SapConfigurationHelper));

        public SapConfigurationHelper()
        {
            dialog = new ImportExportWaitDialog();
            workerThread = new BackgroundWorker();
            workerThread.DoWork += new DoWorkEventHandler(workerThread_DoWork);
            workerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(workerThread_RunWorkerCompleted);
        }

        ~SapConfigurationHelper()
        {
            workerThread.DoWork -= new DoWorkEventHandler(workerThread_DoWork);

            workerThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(workerThread_RunWorkerCompleted);
        }

        /// <summary>
        /// Runs when the bulk import ends. Exceptions thrown on the worker arrive here in e.Error
        /// rather than at the caller. The dialog is closed in every case, so ShowDialog in
        /// ImportAllFromSap returns whether or not the import failed.
        /// </summary>
        private void workerThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            dialog.Stop();
            dialog.Close();
            if (e.Error != null)
            {
                trace.WriteError(e.Error);
                MessageBox.Show(e.Error.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #region UI
        /// <summary>
        /// calls the overloading method
        /// </summary>
        public void ExportToSap()
        {
            ExportToSap(null, null);
        }

        /// <summary>
        /// Export to sap routine
        /// </summary>
        /// <param name="linkConfiguration">if null -> starting dialog.</param>
        /// <param name="project">if null -> starting dialog</param>
        public void ExportToSap(LinkConfiguration linkConfiguration, ProjectDescriptor project)
        {
            trace.WriteFinest("Export to sap started");
            ProjectLink pl = null;
            LinkConfiguration linkConfig = linkConfiguration;
            // Without a configuration, the login dialog repeats until a ProjectLink can be built
            // from the entered settings, and Cancel aborts the export. A construction failure
            // shows the second-level inner exception message when there is one; otherwise the
            // dialog simply reopens.
            if (linkConfiguration == null)
            {
                trace.WriteFinest("No link configuration given -> starting dialog");
                SapLogin login = new SapLogin();
                bool validConfig = false;
                while (!validConfig)
                {
                    if (login.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            linkConfig = login.LinkConfiguration;
                            pl = new ProjectLink(login.LinkConfiguration);
                            validConfig = true;
                        }
                        catch (Exception ex)
                        {
                            if (ex.InnerException != null && ex.InnerException.InnerException != null)
                            {
                                MessageBox.Show(ex.InnerException.InnerException.Message, login.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
            else
            {
                pl = new ProjectLink(linkConfiguration);
            }

            // Without a project, the user picks one; Cancel aborts before any file is written.
            if (project == null)
            {
                trace.WriteFinest("No project givn -> starting dialog");
                SelectProject sp = new SelectProject(false);
                if (sp.ShowDialog() == DialogResult.OK)
                {
                    project = sp.ProjectDescriptor;
                }
                else
                {
                    return;
                }
            }

            // The project is exported to a temporary file with only the application and the
            // recipient database; the file is deleted when the export fails.
            string fileName = Path.GetTempFileName();
            ProjectImportExportComponents components = new ProjectImportExportComponents {
                Application = true,
                DownloadedDBs = false,
                RecipientDB = true,
                TrainingData = false,
                FeedbackData = false
            };
            try
            {
                ProjectManager.Instance.Export(project, fileName, components, true, null);
            }
            catch (Exception ex)
            {
                trace.WriteError("Error exporting to SAP:" + ex.ToString());
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                trace.WriteFinest("Delete temp file");
                File.Delete(fileName);
                return;
            }

            // Defaults for the SAP entry: the project name, and a description made of the
            // modification text, a newline, then the description.
            string appName = project.Name;
            string description = project.Modification + "\n" + project.Description;

            SAPLink sapLink = (SAPLink)pl.CustomLink;
            // The flag tells the link whether the project's application strategy is a
            // BobApplicationBase.
            sapLink.ReloadSAPConnection(project.Project.ApplicationStrategy is BobApplicationBase);

            //set the appname and description right for job classes
            InvoiceApplicationStrategy iApp = project.Project.ApplicationStrategy as InvoiceApplicationStrategy;
            if (iApp != null)
            {
                //check if application was imported (we know the application name)
                if (iApp.OldAppName.StartsWith("JobClass"))
                {
                    appName = iApp.OldAppName;
                    description = project.Name;
                }
                else
                {
                    // Otherwise SAP's list is searched for a JobClass application labelled with
                    // the project name. With several matches the last one wins; with none, the
                    // defaults stay.
                    ApplicationInfoSAP[] appList = GetVersionListFromSAP(linkConfig);
                    if (appList != null)
                    {
                        foreach (ApplicationInfoSAP aInfo in appList)
                        {
                            //compare to label
                            if (aInfo.ApplicationName.StartsWith("JobClass"))
                            {
                                if (String.Compare(aInfo.ApplicationLabel, project.Name) == 0)
                                {
                                    description = project.Name;
                                    appName = aInfo.ApplicationName;
                                }
                            }
                        }
                    }
                }
            }

            // The names of the archive document types are sent along with the file.
            List<ArchiveDocumentType> archiveDocTypes = project.Project.ApplicationStrategy.ArchiveDocumentTypes;
            List<string> typeNames = new List<string>();
            foreach (ArchiveDocumentType type in archiveDocTypes)
            {
                typeNames.Add(type.Name);
            }

            // The temporary file is streamed to SAP under the chosen name and description, then
            // deleted.
            using (Stream fs = File.OpenRead(fileName))
            {
                trace.WriteFinest("Store project in sap");
                pl.StoreApplication(appName, description, typeNames.ToArray(), fs);
            }

            trace.WriteFinest("Delete temp file");
            File.Delete(fileName);
            trace.WriteFinest("Export in sap done");
            MessageBox.Show(Properties.Resources.ExportDone, Properties.Resources.ExportProfile, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

    

        /// <summary>
        /// Calls the overloading method.
        /// </summary>
        public void ImportFromSap()
        {
            ImportFromSap(null, null);
        }

        /// <param name="linkConfiguration">if null -> starting dialog</param>
        /// <param name="info">if null -> starting dialog</param>
        public void ImportFromSap(LinkConfiguration linkConfiguration, ApplicationInfoSAP info)
        {
            // Single imports pass false for skipSetupEnvironment; only the bulk import passes
            // true.
            ImportFromSap(linkConfiguration, info, false);
        }

        public void ImportFromSap(LinkConfiguration linkConfiguration, ApplicationInfoSAP info, bool skipSetupEnvironment)
        {
            trace.WriteFinest("Import from SAP started");
            string tempFileName = string.Empty;
            // This link is built on SAPLink30's current custom link plus the configuration, unlike
            // the other methods, which use the configuration alone.
            ProjectLink pl = new ProjectLink(DrabeTix.Runtime.Link.Connectors.SAP.SAPLink30.Instance.CurrentCustomLink, linkConfiguration);
            // #10857 progress dialog
            ProjectManager.Instance.onProgress(5);
            tempFileName = Path.GetTempFileName();
            

            // Cloud profiles take a separate path. The thread's culture and UI culture are
            // switched to invariant for the rest of the thread's life, the profile is fetched by
            // ProfileID as CloudProfileData and imported directly, and the method returns without
            // the descriptor lookup or save below.
            if (info.ApplicationType == ApplicationType.cloud)
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
                trace.WriteFinest("Fetch cloud application");
                var ds = pl.FetchApplication(info.ProfileID) as CloudProfileData;

                trace.WriteFinest("Import cloud data to rpj");
                ProjectManager.Instance.Import(ds, info);
                trace.WriteFinest("Import done");
                return;
            }
            // Other applications are fetched by name and type and copied whole into the temporary
            // file, which ProjectManager.Import then reads.
            using (Stream fs = pl.FetchApplication(info.ApplicationName, info.ApplicationType))
            {
                trace.WriteFinest("Get file from sap");
                byte[] file = new byte[fs.Length];
                fs.Read(file, 0, (int)fs.Length);
                System.IO.File.WriteAllBytes(tempFileName, file);
            }

            // #10857 progress dialog
            ProjectManager.Instance.onProgress(5);

            // JobClass applications are stored locally under their label, e.g. SAP name
            // "JobClass7" labelled "Invoices" imports as project "Invoices".
            string appName = info.ApplicationName;
            
            if (info != null && info.ApplicationName.StartsWith("JobClass"))
            {
                appName = info.ApplicationLabel;
            }

            // An existing descriptor with that name is passed to Import; when no project has the
            // name, null is passed instead.
            ProjectDescriptor pDescriptor = ProjectManager.Instance.GetProjectDescriptorByName(appName);
            // #10857 progress dialog
            ProjectManager.Instance.onProgress(5);


            // Only the application itself is requested; databases, training data and feedback data
            // are not.
            ProjectImportExportComponents component = new ProjectImportExportComponents
            {
                Application = true,
                DownloadedDBs = false,
                RecipientDB = false,
                TrainingData = false,
                FeedbackData = false
            };
            ProjectManager.Instance.Import(tempFileName, appName, component, pDescriptor, true, skipSetupEnvironment);
            // Only an existing descriptor gets its OldAppName recorded and its project saved, and
            // the save is skipped in the unattended role.
            if(pDescriptor != null) 
            { 
                SetOldAppName(pDescriptor, info);
                if(ProjectManager.Instance.Role != Role.Unattended) {
                    pDescriptor.Project.Save();
                }
            }
            trace.WriteFinest("Import from SAP finished");

        }

       /// <summary>
       /// Imports all projects from sap and updates those whose version differs.
       /// </summary>
        public void ImportAllFromSap(LinkConfiguration linkConfiguration, bool checkVersion)
        {
                // Both arguments are packed into one object because the worker accepts a single
                // argument.
                ConfigurationInfo info = new ConfigurationInfo();
                info.linkConfiguration = linkConfiguration;
                info.checkVersion = checkVersion;
            // The worker is started before ShowDialog, which blocks until the completion handler
            // closes the dialog.
            workerThread.RunWorkerAsync(info);
            dialog.Start();
            dialog.ShowDialog();

        }

        /// <summary>
        /// Runs on the worker thread; any exception escaping from here is delivered to
        /// workerThread_RunWorkerCompleted.
        /// </summary>
        private void workerThread_DoWork(object sender, DoWorkEventArgs e)
        {
            ImportAllFromSap((ConfigurationInfo) e.Argument);
        }

        /// <summary>
        /// Reconciles local descriptors with SAP in one of three ways: SAP lists nothing, no local
        /// project is in use, or existing projects are updated.
        /// </summary>
        private void ImportAllFromSap(ConfigurationInfo config)
        {
            trace.WriteFinest("Import all projects from sap");
            ProjectLink pl = new ProjectLink(config.linkConfiguration);

            ApplicationInfoSAP[] applications = GetVersionListFromSAP(config.linkConfiguration);

            // A null list means SAP reports no applications, so every descriptor is cleared and
            // its files removed, saving after each one.
            if (applications == null)
            {
                foreach (ProjectDescriptor pd in ProjectManager.Instance.ProjectDescriptors)
                {
                    pd.Clear();
                    //delete folder too
                    pd.ClearFiles();
                    ProjectManager.Instance.Save();
                }
                return;
            }


            int filteredCount = 0;
            // The loop stops at the first descriptor in use, so filteredCount ends as 0 or 1.
            foreach (ProjectDescriptor pd in ProjectManager.Instance.ProjectDescriptors)
            {
                if (pd.IsInUse)
                {
                    filteredCount++;
                    break;
                }
            }

            // If no existing projects are in use, register all applications from SAP
            if (filteredCount == 0)
            {
                // Each SAP application takes a free descriptor and is only registered and marked
                // ProjectNotLoaded, not downloaded. When GetFreeProjectDescriptor returns null,
                // that application is skipped.
                foreach (var item in applications)
                {
                    ProjectDescriptor projectDescriptor = ProjectManager.Instance.GetFreeProjectDescriptor();
                    if (projectDescriptor != null)
                    {
                        projectDescriptor.Configuration = config.linkConfiguration;
                        projectDescriptor.Info = item;
                        projectDescriptor.IsInUse = true;
                        projectDescriptor.ProjectNotLoaded = true;
                        // The version is normalised through int.Parse, e.g. "0004" becomes "4". A
                        // non-numeric version throws here, outside any catch, and reaches the
                        // completion handler.
                        projectDescriptor.Version = int.Parse(item.ApplicationVersion).ToString();
                        // Same naming rule as ImportFromSap: JobClass applications are named by
                        // their label with an empty description, others by their SAP name with the
                        // label as the description.
                        if (item.ApplicationName.StartsWith("JobClass"))
                        {
                            projectDescriptor.Name = item.ApplicationLabel;
                            projectDescriptor.Description = "";
                        }
                        else
                        {
                            projectDescriptor.Name = item.ApplicationName;
                            projectDescriptor.Description = item.ApplicationLabel;
                        }
                        ProjectManager.Instance.Save();
                    }
                }
            }
            else
            {
                // Errors in this branch are logged and swallowed, so the completion handler shows
                // no message for them, and the applications after the failing one are not
                // processed.
                try
                {
                    // Delete obsolete and set new or removed applications free
                    foreach (ProjectDescriptor pd in ProjectManager.Instance.ProjectDescriptors)
                    {
                        // An in-use descriptor survives only if some SAP application maps to its
                        // name; otherwise it is cleared and its files removed.
                        bool found = false;
                        foreach (var item in applications)
                        {
                            string nameToCompare = item.ApplicationName;
                            if (nameToCompare.StartsWith("JobClass"))
                            {
                                nameToCompare = item.ApplicationLabel;
                            }
                            if (pd.Name == nameToCompare && pd.IsInUse)
                            {
                                found = true;
                                break;
                            }
                        }

                        if (!found && pd.IsInUse)
                        {
                            pd.Clear();
                            //delete folder too
                            pd.ClearFiles();
                            ProjectManager.Instance.Save();
                        }
                    }

                    foreach (var application in applications)
                    {
                        // compare versions
                        int sapVersion = int.Parse(application.ApplicationVersion);
                        // Versions are compared as integers. Local "3" against SAP "0004" gives 3
                        // != 4, so the application is reimported and the descriptor stores "4". An
                        // unreadable local version counts as 0 and forces a reimport unless SAP
                        // reports 0.
                        int localVersion = 0;

                        string nameToCompare = application.ApplicationName;
                        if (application.ApplicationName.StartsWith("JobClass"))
                        {
                            nameToCompare = application.ApplicationLabel;
                        }

                        // checkIfAvailable matches by name alone, so a descriptor that is not in
                        // use but has that name also counts as available.
                        ProjectDescriptor pd = checkIfAvailable(nameToCompare);
                        if (pd != null)
                        {
                            try
                            {
                                localVersion = int.Parse(pd.Version);
                            }
                            catch (Exception)
                            {
                                trace.WriteFinest("Cannot read version from project descriptor. set version to 0.");
                            }

                            // compare the version number
                            if (localVersion != sapVersion)
                            {
                                // -> version number differs -> update it
                                ImportFromSap(config.linkConfiguration, application, true);
                                pd.Version = sapVersion.ToString();
                                ProjectManager.Instance.Save();
                                trace.WriteFinest(string.Format("Project {2} updated from {0} to {1}.",localVersion,sapVersion,nameToCompare));
                            }
                            else
                            {
                                trace.WriteFinest("No Project update needed");
                            }
                        }
                        else
                        {
                            // not available locally -> fetch new one
                            ImportFromSap(config.linkConfiguration, application, true);
                            // A new application is imported first and only then looked up by name
                            // to store its version. Here the SAP string is stored as given,
                            // without int.Parse normalisation.
                            ProjectDescriptor descriptor = ProjectManager.Instance.GetProjectDescriptorByName(nameToCompare);
                            if (descriptor != null)
                            {
                                descriptor.Version = application.ApplicationVersion;
                                ProjectManager.Instance.Save();
                                trace.WriteFinest(string.Format("Project {0} getting new.",nameToCompare));
                            }
                            
                        }
                    }
                }
                catch (Exception ex)
                {
                    trace.WriteError("Importing failed");
                    trace.WriteError(ex);
                }
            }
            trace.WriteFinest("Import all projects from sap done.");
        }

        /// <summary>
        /// Records where an invoice profile came from: the SAP name for JobClass applications,
        /// "none" otherwise. ExportToSap reads this to choose the target name. Other strategies are
        /// left untouched.
        /// </summary>
        private void SetOldAppName(ProjectDescriptor d, ApplicationInfoSAP info)
        {
            InvoiceApplicationStrategy iApp = d.Project.ApplicationStrategy as InvoiceApplicationStrategy;
            if (iApp != null)
            {
                if (info.ApplicationName.StartsWith("JobClass"))
                {
                    iApp.OldAppName = info.ApplicationName;
                }
                else
                {
                    iApp.OldAppName = "none";
                }
            }
        }

        /// <summary>
        /// Returns the first descriptor whose name equals appName, whether in use or not, or null
        /// if none matches.
        /// </summary>
        private ProjectDescriptor checkIfAvailable(string appName)
        {
            foreach (ProjectDescriptor pd in ProjectManager.Instance.ProjectDescriptors)
            {
                if (pd.Name == appName)
                {
                    return pd;
                }
            }
            return null;
        }


        /// <summary>
        /// Returns null rather than an empty array when SAP lists no applications, and
        /// ImportAllFromSap treats null as an empty SAP. Each entry is copied field by field into
        /// an ApplicationInfoSAP.
        /// </summary>
        public ApplicationInfoSAP[] GetVersionListFromSAP(LinkConfiguration linkConfiguration)
        {
            ApplicationInfoSAP[] applications = null;
            ProjectLink pl = new ProjectLink(linkConfiguration);
            ApplicationInfo[] appInfos = pl.GetApplicationVersions();
            if (appInfos.Length > 0)
            {
                applications = new ApplicationInfoSAP[appInfos.Length];
                for (int i = 0; i < appInfos.Length; i++)
                {
                    applications[i] = new ApplicationInfoSAP(appInfos[i].ProfileID, appInfos[i].ScenarioID, appInfos[i].ApplicationName, appInfos[i].ApplicationVersion, appInfos[i].ApplicationLabel, appInfos[i].ApplicationDocCount, appInfos[i].ApplicationType);
                }
            }

            return applications;
        }    

        #endregion
    }
}
