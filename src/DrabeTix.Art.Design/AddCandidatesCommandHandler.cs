/*
 * Handles two commands that load candidate documents into the Art client: one picks image files
 * from disk, the other picks a folder of .data files. Both first offer to finish and clear the
 * current candidates, then build a map from file path to DataPool and pass it to CreateCandidates.
 * CreateCandidates wraps each entry in a Candidate, starts a CreateCandidateProxiesAction tied to
 * a progress dialog, and forwards each ready proxy to a MarshallToMainThreadControl. The handler
 * counts as busy while the progress dialog field is set, and StopProgress and the dialog's Closed
 * handler both reset it. ClearTrainingFolder deletes the files behind trained candidates that came
 * from a training folder.
 */
using DrabeTix.ArtClient;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Ide;
using DrabeTix.Runtime.Design;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BELRAVEL;
using DrabeTix.Art.Design.Properties;
using DrabeTix.Data.Xml;

namespace DrabeTix.Art.Design
{
    internal class AddCandidatesCommandHandler : CommandHandlerBase, IBusyOperator
    {
        /// <summary>
        /// Created anew for each CreateCandidates run and disposed and nulled by StopProgress,
        /// progressDialog_Closed or the next run; while null, ready proxies are dropped.
        /// </summary>
        private MarshallToMainThreadControl marshallToMainThreadControl;
        /// <summary>
        /// Non-null only while a candidate run is open, so IsBusy is derived from it alone.
        /// </summary>
        private ProgressDialog progressDialog;
        private CandidatesProvider candidatesProvider;
        private ITrace trace;

        /// <summary>
        /// Editors and SitemapProject are set only through their properties and must be assigned
        /// before the commands run: CreateCandidates reads editors.Current and the training-folder
        /// command reads sitemapProject.Sitemap.
        /// </summary>
        private EditorCollection editors;
        private SitemapProject sitemapProject;
        private UsedFolders usedFolders;
        private ArtPlugin artPlugin;

        public AddCandidatesCommandHandler(ArtClientManager artClientManager, ArtPlugin artPlugin, UsedFolders usedFolders, ITrace trace)
            : base(artClientManager)
        {
            this.trace = trace;
            this.usedFolders = usedFolders;
            this.artPlugin = artPlugin;
        }

        #region IBusyOperator Members

        public bool IsBusy
        {
            get { return progressDialog != null; }
        }

        #endregion

        public CandidatesProvider CandidatesProvider
        {
            get { return this.candidatesProvider; }
            set { this.candidatesProvider = value; }
        }

        public EditorCollection Editors
        {
            get { return this.editors; }
            set { this.editors = value; }
        }

        public SitemapProject SitemapProject
        {
            get { return this.sitemapProject; }
            set { this.sitemapProject = value; }
        }

        /// <summary>
        /// Closed is unhooked before Close, so progressDialog_Closed does not run here; that is why
        /// this method disposes the marshalling control itself, and any exception held by the
        /// dialog is not reported.
        /// </summary>
        public void StopProgress()
        {
            if (IsBusy)
            {
                if (progressDialog.ProgressAction != null)
                    progressDialog.ProgressAction.Stop();
                if (marshallToMainThreadControl != null)
                    marshallToMainThreadControl.Dispose();
                marshallToMainThreadControl = null;
                progressDialog.Closed -= new EventHandler(progressDialog_Closed);
                progressDialog.Visible = false;
                progressDialog.Close();
                progressDialog = null;
            }
        }

        [CommandUIHandler("command://Plugin/Art/Client/Candidate/AddFromHardDisc")]
        protected void OnCandidateAddFromHardDisc(object sender, CommandUIEventArgs args)
        {
            // Both commands are enabled only with an open session and no run in progress.
            args.Enabled = this.ArtClientManager.Session != null && !IsBusy;
            args.Handled = true;
        }

        [CommandHandler("command://Plugin/Art/Client/Candidate/AddFromHardDisc")]
        protected void OnCandidateAddFromHardDisc(object sender, CommandRoutedEventArgs args)
        {
            // If the user declines to finish the current candidates, nothing is loaded and the
            // existing list stays as it is.
            if (!AskForFinishCandidates())
            {
                args.Handled = true;
                return;
            }

            // The imaging assembly is loaded at most once per process, before the file dialog
            // opens.
            LoadImagingDll();

            OpenFileDialog fileChooser = new OpenFileDialog();

            // Starts in the last folder used for disk candidates, otherwise in the folder of the
            // current sitemap project file.
            string initialDir = this.usedFolders.CandidateHardDisc;
            if (!string.IsNullOrEmpty(initialDir))
            {
                fileChooser.InitialDirectory = initialDir;
            }
            else
            {
                fileChooser.InitialDirectory = Path.GetDirectoryName(artPlugin.CurrentSitemapProject.GetFileName());
            }
            fileChooser.RestoreDirectory = true;
            fileChooser.Multiselect = true;
            fileChooser.Title = Resources.SelectCandidatesCaption;
            fileChooser.Filter = Resources.SelectCandidatesFromHDFileFilter;
            if (fileChooser.ShowDialog() == DialogResult.OK)
            {
                string[] selectedFiles = fileChooser.FileNames;

                // A single .data file in the selection aborts the whole command with a message,
                // before the remembered folder is updated or any candidate is built.
                foreach (string filename in selectedFiles)
                {
                        if (Path.GetExtension(filename).Equals(".data", StringComparison.InvariantCultureIgnoreCase))
                        {
                            MessageBox.Show("Please select an image file.", "DrabeTix Professional", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                        }
                }

                // After OK the selection holds at least one file, so the folder of the first file
                // is remembered.
                usedFolders.CandidateHardDisc = Path.GetDirectoryName(selectedFiles[0]);

                Dictionary<string, DataPool> images = new Dictionary<string, DataPool>();
                foreach (string file in selectedFiles)
                {
                    DataPool dataPool = new DataPool();
                    // Name and format come from the path; for example "C:\scan\p1.TIF" gives the
                    // name "p1" and the format "TIF", because GetExtension returns ".TIF" and its
                    // dot is removed.
                    DrabeTix.Data.Xml.ImageSource source = new DrabeTix.Data.Xml.ImageSource(dataPool, Path.GetFileNameWithoutExtension(file), file, Path.GetExtension(file).Replace(".", ""));
                    dataPool.RootNode.Sources.Add(source);
                    images.Add(file, dataPool);
                }
                CreateCandidates(images, CandidateDataSource.Sources.SinglePagesFromRepository);
            }
            args.Handled = true;
        }

        [CommandUIHandler("command://Plugin/Art/Client/Candidate/AddFromTrainFolder")]
        protected void OnCandidateAddFromTrainFolder(object sender, CommandUIEventArgs args)
        {
            args.Enabled = this.ArtClientManager.Session != null && !IsBusy;
            args.Handled = true;
        }

        [CommandHandler("command://Plugin/Art/Client/Candidate/AddFromTrainFolder")]
        protected void OnCandidateAddFromTrainFolder(object sender, CommandRoutedEventArgs args)
        {
            if (!AskForFinishCandidates())
            {
                args.Handled = true;
                return;
            }

            // Candidates of repository train folder
            String repTrainFolder = Path.Combine(sitemapProject.Sitemap.BasePath, "MyDocumentsToTrain");
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            if (!Directory.Exists(repTrainFolder))
            {
                repTrainFolder = this.usedFolders.CandidateTrainFolder;
            }
            if (Directory.Exists(repTrainFolder))
            {
                dlg.SelectedPath = repTrainFolder;
            }
            dlg.Description = Resources.SelectCandidatesFromTrainFolderCaption;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string candidatesFolder = dlg.SelectedPath;

                if (Directory.Exists(candidatesFolder))
                {
                    usedFolders.CandidateTrainFolder = candidatesFolder;

                    // Only .data files directly in the chosen folder are read, not files in
                    // subfolders.
                    string[] files = Directory.GetFiles(candidatesFolder, "*.data");
                    if (files.Length == 0)
                    {
                        ShowWarning(Resources.NoDataFilesFound);
                    }
                    else
                    {
                        Dictionary<string, DataPool> candidates = new Dictionary<string, DataPool>();
                        foreach (string file in files)
                        {
                            DataPool pool = new DataPool();
                            try
                            {
                                pool.Load(file);

                                // Keeps only the first child document of the first root document,
                                // so each file yields one single page candidate. A load failure or
                                // an empty Documents list throws, and the catch below skips that
                                // file without notice.
                                if (pool.RootNode.Documents[0].Documents != null && pool.RootNode.Documents[0].Documents.Count > 0)
                                {
                                    // Only use first document
                                    DrabeTix.Data.Xml.Document doc = pool.RootNode.Documents[0].Documents[0];
                                    pool.RootNode.Documents.Clear();
                                    pool.RootNode.Documents.Add(doc);
                                }

                                candidates.Add(file, pool);
                            }
                            catch { }
                        }
                        // If every file failed, the map is empty and CreateCandidates only records
                        // the source.
                        CreateCandidates(candidates, CandidateDataSource.Sources.SinglePagesFromTrainingFolder);
                    }
                }
            }
            args.Handled = true;            
        }

        private void CreateCandidates(Dictionary<string, DataPool> currentImages, CandidateDataSource.Sources source)
        {
            // The source is recorded even for an empty map, because ClearTrainingFolder later
            // decides on it alone whether files are deleted.
            ArtClientManager.CandidateDataSource.Source = source;

            if (currentImages.Count == 0)
                return;

            List<Candidate> candidates = new List<Candidate>();
            foreach (KeyValuePair<string, DataPool> pair in currentImages)
            {
                candidates.Add(new Candidate(pair.Value, System.IO.Path.GetFileNameWithoutExtension(pair.Key), pair.Key));
            }

            // Enabled labels are collected before the run starts and switched on again at the end
            // of this method.
            List<INavigatorLabel> navigatorLabels = ArtPlugin.CollectEnabledLabels(editors.Current);

            // Assigning the dialog makes IsBusy true, which disables both commands until the
            // dialog closes or StopProgress runs.
            this.progressDialog = new ProgressDialog();
            CreateCandidateProxiesAction action = new CreateCandidateProxiesAction(candidatesProvider, candidates, this.progressDialog);
            action.CandidateReady += new EventHandler<CandidateReadyEventArgs>(action_CandidateReady);

            if (marshallToMainThreadControl != null)
                marshallToMainThreadControl.Dispose();
            marshallToMainThreadControl = new MarshallToMainThreadControl(ArtClientManager);
            // Shown modeless, owned by the first open form, so this method returns while the
            // action reports candidates through CandidateReady.
            progressDialog.Show(Application.OpenForms[0]);
            progressDialog.Closed += new EventHandler(progressDialog_Closed);

            foreach (INavigatorLabel navigatorLabel in navigatorLabels)
            {
                navigatorLabel.Enable = true;
            }
        }

        private bool AskForFinishCandidates()
        {
            // The prompt appears only when candidates exist. On Yes, ClearTrainingFolder must run
            // before Clear, because it walks the same candidate list to find the files to delete.
            if (ArtClientManager.CandidateDataSource.Candidates.Count > 0)
            {
                if (MessageBox.Show(Resources.FinishCandidatesQuestion,
                    Resources.Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    ClearTrainingFolder();
                    ArtClientManager.CandidateDataSource.Candidates.Clear();
                }
                else
                {
                    return false;
                }
            }            
            return true;
        }

        public void ClearTrainingFolder()
        {
            // Only candidates loaded from a training folder have files deleted; images picked from
            // disk are never touched.
            if (ArtClientManager.CandidateDataSource.Source != CandidateDataSource.Sources.SinglePagesFromTrainingFolder)
                return;

            foreach (CandidateBindingViewProxy proxy in ArtClientManager.CandidateDataSource.Candidates)
            {
                // Untrained candidates keep their files.
                if (proxy.WasTrained)
                {
                    string @file = proxy.Proxy.Candidate.OriginalFile;
                    if (File.Exists(@file))
                    {
                        try
                        {
                            DataPool pool = new DataPool();
                            pool.Load(@file);
                            if (pool.RootNode.Documents.Count > 0)
                            {
                                // 1. Delete Images
                                string backupImageFile = string.Empty;
                                // For each image source of the first document, the image and the
                                // .xml file of the same name are deleted, and the first image path
                                // is kept to find the backup image.
                                foreach (DrabeTix.Data.Xml.ImageSource source in pool.RootNode.Documents[0].Sources)
                                {
                                    string imageFile = source.Url;
                                    string layoutFile = Path.ChangeExtension(imageFile, ".xml");
                                    if (string.IsNullOrEmpty(backupImageFile))
                                        backupImageFile = imageFile;
                                    SafeFileDelete(imageFile);
                                    SafeFileDelete(layoutFile);
                                }
                                // 2. Delete backup Images
                                if (!string.IsNullOrEmpty(backupImageFile))
                                {
                                    string fileExtension = Path.GetExtension(backupImageFile);
                                    // Doubled braces make Format emit {5}, so for
                                    // "D:\train\doc_00012.tif" the pattern is .+_([0-9]{5}).tif$
                                    // and group 1 captures "00012".
                                    string fileNameRegex = string.Format(@".+_([0-9]{{5}}){0}$", fileExtension);
                                    Regex r = new Regex(fileNameRegex);
                                    Match m = r.Match(backupImageFile);
                                    if (m.Groups.Count > 1)
                                    {
                                        Group page = m.Groups[1];
                                        // Replaces the five-digit page number with BACKUP, so the
                                        // example above deletes "D:\train\doc_BACKUP.tif".
                                        string backupFile = backupImageFile.Remove(page.Index, page.Length).Insert(page.Index, "BACKUP");
                                        SafeFileDelete(backupFile);
                                    }
                                }
                            }
                        }
                        catch { }
                        // The .data file itself is deleted even when reading or cleaning its
                        // images failed.
                        SafeFileDelete(@file);
                    }
                }
            }
        }

        /// <summary>
        /// Missing files and delete errors are ignored, so one locked file does not stop the rest
        /// of the cleanup.
        /// </summary>
        private void SafeFileDelete(string @file)
        {
            try { if (File.Exists(@file)) File.Delete(@file); }
            catch { }
        }

        private void ShowWarning(string warning)
        {
            MessageBox.Show(warning, Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void progressDialog_Closed(object sender, EventArgs e)
        {
            if (marshallToMainThreadControl != null)
            {
                marshallToMainThreadControl.Dispose();
                marshallToMainThreadControl = null;
            }
            // An exception captured by the dialog during the run is shown only after the dialog
            // has closed.
            if (progressDialog.Exception != null)
            {
                ArtPlugin.ShowException(progressDialog.Exception, Resources.ErrorReadingCandidates, this.trace);
            }
            progressDialog.Closed -= new EventHandler(progressDialog_Closed);
            // Clearing the field ends the busy state and enables both commands again.
            progressDialog = null;
        }

        private void action_CandidateReady(object sender, CandidateReadyEventArgs e)
        {
            // Proxies that arrive after the control has been disposed are silently dropped.
            if (marshallToMainThreadControl != null)
                marshallToMainThreadControl.AddProxy(e.CandidateProxy);
        }

        /// <summary>
        /// Static, so it is shared by every handler instance; it is set before LoadFile, so a
        /// failed load is not tried again.
        /// </summary>
        private static bool ImagingLoaded = false;

        private void LoadImagingDll()
        {
            if (!ImagingLoaded)
            {
                ImagingLoaded = true;

                String imagingName = "RecoStar";
                // The assembly path is built from the folder of the executing assembly plus the
                // DSE\bin subfolder.
                String binDir = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location),
                    "DSE\\bin");

                String imagingFilename = Path.Combine(binDir, imagingName + ".dll");
                System.Reflection.Assembly.LoadFile(imagingFilename);
            }
        }
    }
}
