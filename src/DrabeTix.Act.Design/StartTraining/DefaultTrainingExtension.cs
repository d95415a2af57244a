/*
 * A user control that collects training items from one of three sources, chosen by radio buttons:
 * image files picked by hand, data files in a training folder, or a prepared directory tree whose
 * subfolders become classes. Each source fills its own list, and GetTrainingItems returns the list
 * for the checked mode. Init must run first with the base path, since it resets the lists and
 * scans the default training folder. Every action that changes a list or mode ends with
 * UpdateButtons, which refreshes the count label and enables only the buttons of the checked mode.
 */
#pragma warning disable CS1591

using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Act.Design.StartTraining
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.IO;
    using DrabeTix.Act.Engine;
    using System.Globalization;

    public partial class DefaultTrainingExtension : UserControl, ITrainingExtension, IClassNamesTrainingExtension
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(DefaultTrainingExtension));

        /// <summary>
        /// Backs the Text override; the base control's text is not used, so Text stays null until
        /// it is set.
        /// </summary>
        private string text;
        /// <summary>
        /// Holds the class names, the file type flag and the directory-tree scan used in auto-train
        /// mode; the ClassNames and NewClassNames properties forward to it.
        /// </summary>
        private DefaultTrainingExtensionObject defaultTrainingExtensionObject = new DefaultTrainingExtensionObject();
        /// <summary>
        /// Items from the prepared directory tree; it keeps its previous contents when a rescan
        /// fails or no tree path has been chosen.
        /// </summary>
        private List<TrainingItem> autoTrainTrainingItems = new List<TrainingItem>();

        // Contains TrainingItems for loose image files.
        private List<TrainingItem> fileTrainingItems = new List<TrainingItem>();

        // Contains TrainingItems for data files inside of the training folder.
        private List<TrainingItem> documentTrainingItems = new List<TrainingItem>();

        #region Constructors

        /// <summary>
        /// Konstruktor einer Instanz.
        /// </summary>
        public DefaultTrainingExtension()
        {
            InitializeComponent();

            // The setting only decides whether the file type choice is shown: without it the
            // control is 224 high, with it 271 so the group box fits.
            if (Configuration.DiagnoseSetting("TrainDataFiles") == null)
            {
                Height = 224;
                groupBoxFileTypes.Visible = false;
            }
            else
            {
                Height = 271;
                groupBoxFileTypes.Visible = true;
            }
        }

        #endregion

        /// <summary>Gets or sets the Text property of the object.</summary>
        /// <returns>
        /// The text associated with this control.
        /// </returns>
        public override string Text
        {
            get => text;

            set => text = value;
        }

        /// <summary>Retrieves the Text property of the object.</summary>
        /// <returns>
        /// The text associated with this control.
        /// </returns>
        public override string ToString()
        {
            return text;
        }

        #region Event handling

        #region ClearDocumentToTrainFolder

        /// <summary>
        /// Raised from the clear button after the user confirms and before the training folder is
        /// deleted.
        /// </summary>
        public event EventHandler ClearMyDocumentsToTrainFolder = null;

        protected virtual void OnClearMyDocumentsToTrainFolder()
        {
            if (ClearMyDocumentsToTrainFolder != null)
            {
                ClearMyDocumentsToTrainFolder(this, EventArgs.Empty);
            }
        }

        #endregion

        #endregion

        #region Class scope

        public ClassNames ClassNames
        {
            get => defaultTrainingExtensionObject.ClassNames;
            set => defaultTrainingExtensionObject.ClassNames = value;
        }

        /// <summary>
        /// Null until an auto-train scan sets it; UpdateButtons uses null to pick the label without
        /// a class count.
        /// </summary>
        public ClassNames NewClassNames
        {
            set => defaultTrainingExtensionObject.NewClassNames = value;

            get => defaultTrainingExtensionObject.NewClassNames;
        }

        /// <summary>
        /// Must be called before items are read: it drops earlier image and auto-train selections,
        /// points the training folder at MyDocumentsToTrain under basePath and rescans it.
        /// </summary>
        public void Init(string basePath)
        {
            // Clear up any instance of the TrainingItems in some form fields.

            fileTrainingItems = new List<TrainingItem>();
            autoTrainTrainingItems = new List<TrainingItem>();
            // Cleared so the label shows no new class count until the next tree scan.
            NewClassNames = null;

            textBoxImages.Text = "";
            textBoxPreparedDirectoryTree.Text = "";

            txtTrainFolder.Text = Path.Combine(basePath, "MyDocumentsToTrain");
            // Brings the scan flag in line with the file type button, which otherwise updates it
            // only on a change event.
            defaultTrainingExtensionObject.ScanImages = radioButtonFileTypesImages.Checked;

            // Fill_CurrentRt replaces the document list itself, so the list needs no reset here.
            Fill_CurrentRt(txtTrainFolder.Text);
            UpdateButtons();
        }

        /// <summary>
        /// Zumindest die erste Seite muss angezeigt werden.
        /// </summary>
        public UserControl GetSelectionDialog()
        {
            // The control itself serves as the selection page.
            return this;
        }

        /// <summary>
        /// Returns the live list of the checked mode, not a copy; with neither images nor
        /// auto-train checked it falls back to the document list.
        /// </summary>
        public List<TrainingItem> GetTrainingItems()
        {
            if (radioButtonImagesFromHarddisk.Checked)
            {
                return fileTrainingItems;
            }
            if (radioButtonAutoTrain.Checked)
            {
                return autoTrainTrainingItems;
            }

            return documentTrainingItems;
        }

        #endregion

        #region User Action

        /// <summary>
        /// Lets the user move the training folder; on cancel the folder and document list stay as
        /// they were, but the buttons are still refreshed.
        /// </summary>
        private void btnSelectFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowser = new FolderBrowserDialog();
            if (!string.IsNullOrEmpty(txtTrainFolder.Text))
            {
                folderBrowser.SelectedPath = txtTrainFolder.Text;
            }
            folderBrowser.Description = @"Please select your MyDocumentToTrain Folder.";
            if (folderBrowser.ShowDialog() == DialogResult.OK)
            {
                txtTrainFolder.Text = folderBrowser.SelectedPath;

                Fill_CurrentRt(txtTrainFolder.Text);
            }

            UpdateButtons();
        }

        /// <summary>
        /// Appends rather than replaces, so the caller must reset documentTrainingItems first. Only
        /// files directly in the folder matching *.data are taken, each named by its file name
        /// without extension.
        /// </summary>
        private void AddDataFilesFromDirectory(string folder)
        {
            var files = Directory.GetFiles(folder, "*.data");
            foreach (string t in files)
            {
                var item = new TrainingItem(Path.GetFileNameWithoutExtension(t), true, t, false);

                documentTrainingItems.Add(item);
            }
        }

        /// <summary>
        /// This method fills in the training items from the data files in the given folder and its GUID-named subfolders.
        /// </summary>
        /// <param name="folder">The training root folder that is scanned for data files.</param>
        private void Fill_CurrentRt(string folder)
        {
            // Reset first so a missing folder yields an empty list and a count of zero instead of
            // stale entries.
            documentTrainingItems = new List<TrainingItem>();

            if (!Directory.Exists(folder))
            {
                // Only this early exit refreshes the buttons; on the normal path the callers do
                // it.
                UpdateButtons();
                return;
            }

            try
            {
                AddDataFilesFromDirectory(folder);

                var subFolders = Directory.GetDirectories(folder);

                // Only one level of subfolders is searched, and only those with a 36-character
                // name; a subfolder named splitted (8 characters), for example, is not read.
                foreach (var folderToCheck in subFolders)
                {
                    if (Path.GetFileName(folderToCheck).Length ==
                        "2d82cb96-a228-4bb0-b228-d2e07c783871".Length) // A document folder is always a GUID string (32 HEX chars + 4 hyphens only which  means 36 chars).
                    {
                        AddDataFilesFromDirectory(folderToCheck);
                    }
                }
            }
            catch (IOException ex)
            {
                // A failure stops the scan but keeps the items already added, so the count may be
                // partial.
                trace.WriteError($"Scanning folder {folder}", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                trace.WriteError($"Scanning folder {folder}", ex);
            }
        }

        /// <summary>
        /// Rescans the prepared tree into autoTrainTrainingItems and lets the user decide on class
        /// names the scan had to change. With no tree path chosen it does nothing and the old items
        /// remain.
        /// </summary>
        private void UpdateAutoTrainTrainingItems()
        {
            if (textBoxPreparedDirectoryTree.Text == "")
            {
                return;
            }

            string classNamesAreValid = "";
            try
            {
                // No subfolders only triggers a warning; the scan still runs and, since it
                // collects only subfolder files, ends with no items.
                if (Directory.GetDirectories(textBoxPreparedDirectoryTree.Text).Length == 0)
                {
                    MessageBox.Show(
                        "Selected directory does not contain subdirectories representing classes. Thus no automated training is possible.",
                        "DrabeTix ACT");
                }

                // The assignment happens only if the scan succeeds; any exception caught below
                // leaves the previous items in place. The ref text receives one line per renamed
                // class.
                autoTrainTrainingItems =
                    defaultTrainingExtensionObject.GetFilesFromDirectory(textBoxPreparedDirectoryTree.Text,
                        ref classNamesAreValid);
            }
            catch (OverflowException overflowException)
            {
                // Thrown by the scan when the matching files or the omitted files exceed their
                // limits.
                trace.WriteError("Too many files in training directory detected.", overflowException);
                MessageBox.Show(overflowException.Message, "DrabeTix ACT");
                return;
            }

            catch (UnauthorizedAccessException ex)
            {
                trace.WriteError("Unauthorized file access.", ex);
                MessageBox.Show(ex.Message, "DrabeTix ACT");
                return;
            }

            catch (IOException ex)
            {
                trace.WriteError("IO failed.", ex);
                MessageBox.Show(ex.Message, "DrabeTix ACT");
                return;
            }

            // Non-empty text means at least one folder name had to be changed to become a class
            // name.
            if (!string.IsNullOrEmpty(classNamesAreValid))
            {
                // Accepting the changed names is offered only if no new class name is reduced to
                // an empty string by IgnoreInvalidCharacters.
                bool allowInvalidCharacters = true;
                foreach (string className in NewClassNames.GetClassNames())
                {
                    if (string.IsNullOrEmpty(ClassNames.IgnoreInvalidCharacters(className)))
                    {
                        allowInvalidCharacters = false;
                    }
                }

                InvalidClassNames invalidClassNamesForm =
                    new InvalidClassNames(allowInvalidCharacters) {ErrorMessage = classNamesAreValid};
                invalidClassNamesForm.ShowDialog();

                // Declining discards the whole scan: the engine is created anew and the new class
                // names and items are emptied.
                if (!invalidClassNamesForm.IgnoreInvalidCharacters)
                {
                    ActEngine.CreateEngine();
                    NewClassNames = new ClassNames("");
                    autoTrainTrainingItems = new List<TrainingItem>();
                }

                invalidClassNamesForm.Dispose();
            }

            // The count belongs to the scan just run, because GetFilesFromDirectory resets it at
            // its start.
            if (defaultTrainingExtensionObject.UnauthorizedDirectoriesCount > 0)
            {
                int unauthorizedDirectoriesCount = defaultTrainingExtensionObject.UnauthorizedDirectoriesCount;
                MessageBox.Show(
                    unauthorizedDirectoriesCount +
                    " directories could not be scanned due to access problems.", "DrabeTix ACT");
            }
        }

        /// <summary>
        /// Picks the prepared tree and rescans it on OK. If the dialog itself throws, the error is
        /// shown and the method returns without refreshing the buttons.
        /// </summary>
        private void buttonSelectForAutomatedTraining_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowser = new FolderBrowserDialog();
            if (!string.IsNullOrEmpty(textBoxPreparedDirectoryTree.Text))
            {
                folderBrowser.SelectedPath = textBoxPreparedDirectoryTree.Text;
            }

            folderBrowser.Description = @"Please select your Image Folder.";
            DialogResult result;
            try
            {
                result = folderBrowser.ShowDialog();
            }
            catch (Exception exception)
            {
                trace.WriteError("Exception in directory dialog.", exception);
                MessageBox.Show(exception.Message, "DrabeTix ACT");
                return;
            }

            if (result == DialogResult.OK)
            {
                textBoxPreparedDirectoryTree.Text = folderBrowser.SelectedPath;
                UpdateAutoTrainTrainingItems();
            }

            UpdateButtons();
        }

        /// <summary>
        /// Wired to the harddisk images button. The three mode buttons sit directly on the control
        /// and form one group, so a change fires for the button being checked and for the one being
        /// unchecked.
        /// </summary>
        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        /// <summary>
        /// Sets the label and enables only the select button of the checked mode; clearing is
        /// possible only in training folder mode. Example: auto-train with 120 items, 3 new classes
        /// and ScanImages true shows Number of Image files for Training: 120 in 3 new classes.
        /// </summary>
        private void UpdateButtons()
        {
            if (radioButtonImagesFromHarddisk.Checked)
            {
                labelNumberOfSamples.Text = string.Format(CultureInfo.InvariantCulture,
                    "Number of Image files for Training: {0}", fileTrainingItems.Count);
                buttonSelectImages.Enabled = true;
                buttonSelectForAutomatedTraining.Enabled = false;
                btnSelectFolder.Enabled = false;
                buttonClear.Enabled = false;
            }
            else
            {
                if (radioButtonAutoTrain.Checked)
                {
                    if (NewClassNames == null)
                    {
                        labelNumberOfSamples.Text = String.Format(CultureInfo.InvariantCulture,
                            "Number of {1} files for Training: {0}", autoTrainTrainingItems.Count,
                            defaultTrainingExtensionObject.ScanImages ? "Image" : "Data");
                    }
                    else
                    {
                        labelNumberOfSamples.Text =
                            String.Format(CultureInfo.InvariantCulture,
                                "Number of {2} files for Training: {0} in {1} new classes",
                                autoTrainTrainingItems.Count, NewClassNames.GetClassNames().Length,
                                defaultTrainingExtensionObject.ScanImages ? "Image" : "Data");
                    }

                    buttonSelectImages.Enabled = false;
                    buttonSelectForAutomatedTraining.Enabled = true;
                    btnSelectFolder.Enabled = false;
                    buttonClear.Enabled = false;
                }
                else
                {
                    labelNumberOfSamples.Text = String.Format(CultureInfo.InvariantCulture,
                        "Number of Documents for Training: {0}", documentTrainingItems.Count);
                    buttonSelectImages.Enabled = false;
                    buttonSelectForAutomatedTraining.Enabled = false;
                    btnSelectFolder.Enabled = true;
                    buttonClear.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Wired to the training folder button.
        /// </summary>
        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        /// <summary>
        /// Empties the training folder after confirmation, then rescans it. The emptiness check
        /// counts only files directly in the folder, so a folder holding only subfolders is
        /// reported as already empty and left alone.
        /// </summary>
        private void buttonClear_Click(object sender, EventArgs e)
        {
            try
            {
                if (!Directory.Exists(txtTrainFolder.Text))
                {
                    MessageBox.Show("Selected folder does not exist.", "DrabeTix ACT Training");
                    return;
                }

                string[] files = Directory.GetFiles(txtTrainFolder.Text);
                if (files.Length == 0)
                {
                    MessageBox.Show("Selected folder is already empty.", "DrabeTix ACT Training");
                    return;
                }
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "DrabeTix ACT Training", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (MessageBox.Show("Do you want to remove all Documents?", "DrabeTix ACT Training",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            // Raised before anything is deleted, and raised even if the deletion below fails.
            OnClearMyDocumentsToTrainFolder();

            // Removing file attributes of the generated splitted files.
            try
            {
                // A recursive delete fails on read-only files, so attributes are reset first; this
                // covers only the files directly in the splitted subfolder.
                string splittedDirectoryPath = Path.Combine(txtTrainFolder.Text, "splitted");
                if (Directory.Exists(splittedDirectoryPath))
                {
                    string[] files = Directory.GetFiles(splittedDirectoryPath);
                    foreach (string file in files)
                    {
                        File.SetAttributes(file, FileAttributes.Normal);
                    }
                }

                // Deleting and recreating leaves an empty folder at the same path.
                Directory.Delete(txtTrainFolder.Text, true);
                Directory.CreateDirectory(txtTrainFolder.Text);
                UpdateButtons();
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "DrabeTix ACT Training", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Runs whether or not the deletion succeeded, so the count reflects what is actually
            // left on disk.
            Fill_CurrentRt(txtTrainFolder.Text);
            UpdateButtons();
        }

        /// <summary>
        /// Replaces the image selection with the chosen files; cancelling keeps the earlier
        /// selection. The text box lists names with a trailing separator: a.tif and b.pdf give
        /// "a.tif, b.pdf, ".
        /// </summary>
        private void buttonSelectImages_Click(object sender, EventArgs e)
        {
            OpenFileDialog openDialog = new OpenFileDialog();

            openDialog.RestoreDirectory = true;
            openDialog.Multiselect = true;
            openDialog.Filter =
                "Document files (*.tif;*.pdf;*.jpg;*.jpeg;*.bmp;*.tiff)|*.tif;*.pdf;*.jpg;*.jpeg;*.bmp;*.tiff|TIF files (*.tif)|*.tif|PDF Files (*.pdf)|*.pdf|JPEG Files (*.jpg;*.jpeg)|*.jpg;*.jpeg|All files (*.*)|*.*";

            if (!string.IsNullOrEmpty(textBoxImages.Text))
            {
                openDialog.InitialDirectory = textBoxImages.Text;
            }
            try
            {
                if (openDialog.ShowDialog() == DialogResult.OK)
                {
                    fileTrainingItems = new List<TrainingItem>();
                    textBoxImages.Text = "";
                    for (int i = 0; i < (openDialog.FileNames.Length); i++)
                    {
                        textBoxImages.Text += Path.GetFileName(openDialog.FileNames[i]) + ", ";
                        TrainingItem item = new TrainingItem(Path.GetFileNameWithoutExtension(openDialog.FileNames[i]),
                            false, openDialog.FileNames[i], true);

                        fileTrainingItems.Add(item);
                    }
                }
            }

            catch (InvalidOperationException ex)
            {
                trace.WriteError("Error in selecting files.", ex);
                MessageBox.Show(ex.Message, "DrabeTix ACT");
            }


            UpdateButtons();
        }

        /// <summary>
        /// The file type choice is only usable in auto-train mode.
        /// </summary>
        private void radioButtonAutoTrain_CheckedChanged(object sender, EventArgs e)
        {
            groupBoxFileTypes.Enabled = radioButtonAutoTrain.Checked;
            UpdateButtons();
        }

        /// <summary>
        /// Both file type buttons share a group box, so switching to data files unchecks this
        /// button and also fires this handler; the scan flag and the tree scan are therefore
        /// updated for either choice.
        /// </summary>
        private void radioButtonFileTypesImages_CheckedChanged(object sender, EventArgs e)
        {
            defaultTrainingExtensionObject.ScanImages = radioButtonFileTypesImages.Checked;
            UpdateAutoTrainTrainingItems();
            UpdateButtons();
        }

        /// <summary>
        /// Nothing to do here, because the images button's handler covers both directions.
        /// </summary>
        private void radioButtonFileTypesDataFiles_CheckedChanged(object sender, EventArgs e)
        {
        }

        #endregion
    }
}

#pragma warning restore CS1591
