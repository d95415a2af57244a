/*
 * A WinForms panel lets the user pick a folder whose subdirectories stand for classes, scans it
 * through a DefaultTrainingExtensionObject and shows how many image or data files it found. Init
 * resets the result list and fills the read-only path box, either with the last folder chosen in
 * the dialog or with basePath plus "MyDocumentsToTrain", but it does not scan. A scan runs only
 * when a folder is confirmed in the dialog or the image radio button toggles. Both paths go
 * through UpdateAutoTrainTrainingItems to CreateTrainingItems, which replaces
 * autoTrainTrainingItems, the list that GetTrainingItems returns and the count label shows. Scan
 * failures are traced and shown in a message box, and the previous list is kept.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using System.Globalization;
using BELRAVEL.Imaging;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Act.Design.StartTraining
{
    public class DefaultAnalyzeCandidatesExtension : UserControl, ITrainingExtension
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(DefaultAnalyzeCandidatesExtension));

        public DefaultAnalyzeCandidatesExtension()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Backing value for both Text and ToString, so "Files" is what this control shows wherever
        /// it is turned into a string, until Text is set.
        /// </summary>
        private string text = "Files";

        public override string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }

        /// <summary>
        /// Runs the directory scan and holds its settings: ScanImages is kept equal to the image
        /// radio button, and MaxDocumentsPerFolder is passed straight through to it.
        /// </summary>
        private DefaultTrainingExtensionObject defaultTrainingExtensionObject = new DefaultTrainingExtensionObject();
        /// <summary>
        /// Result of the last successful scan. Init empties it, a successful scan replaces it with
        /// a new list, and a scan that throws leaves it unchanged.
        /// </summary>
        List<TrainingItem> autoTrainTrainingItems = new List<TrainingItem>();

        public override string ToString()
        {
            return text;
        }

        public int MaxDocumentsPerFolder
        {
            get { return defaultTrainingExtensionObject.MaxDocumentsPerFolder; }
            set { defaultTrainingExtensionObject.MaxDocumentsPerFolder = value; }
        }

        public void Init(string basePath)
        {
            autoTrainTrainingItems = new List<TrainingItem>();

            textBoxDirectoryTreePath.Text = "";
           
            // ScanImages is synced here because UpdateButtons reads it to choose between "Image"
            // and "Data" in the label.
            defaultTrainingExtensionObject.ScanImages = this.radioButtonFileTypesImages.Checked;

            // SelectedDirectory is set only when the folder dialog returns OK, so a folder the
            // user chose survives later Init calls and wins over the default path.
            if (SelectedDirectory != null)
            {
                textBoxDirectoryTreePath.Text = SelectedDirectory;
            }
            else
            {
                //File system for image/document inbox
                textBoxDirectoryTreePath.Text = System.IO.Path.Combine(basePath, "MyDocumentsToTrain");
            }

            // The list was just emptied and no scan runs here, so the label shows 0 until a folder
            // is picked or the file type changes.
            UpdateButtons();
        }

        public UserControl GetSelectionDialog()
        {
            return this;
        }

        /// <summary>
        /// Returns the field's list object itself. A later scan assigns a new list, so a list
        /// fetched earlier does not see later results.
        /// </summary>
        public List<TrainingItem> GetTrainingItems()
        {
            return this.autoTrainTrainingItems;
        }

        private void UpdateAutoTrainTrainingItems()
        {
            // An empty path means no folder is set, so no scan and no message boxes are triggered.
            if (textBoxDirectoryTreePath.Text == "")
                return;


            CreateTrainingItems(textBoxDirectoryTreePath.Text);
        }


        public void CreateTrainingItems(string directory)
        {
            string UnauthorizedDirectories = "";

            try
            {
                // Only a warning, and the scan still runs. A missing directory makes
                // GetDirectories throw a DirectoryNotFoundException, which is an IOException and
                // is handled below.
                if (System.IO.Directory.GetDirectories(directory).Length == 0)
                {
                    MessageBox.Show(
                        "Selected directory does not contain subdirectories representing classes. Thus no analysis is possible.",
                        "DrabeTix ACT"
                    );
                }
                // The list is assigned only if the scan returns. Each catch below returns before
                // the assignment, so the previous items and count stay in place.
                this.autoTrainTrainingItems = this.defaultTrainingExtensionObject.GetFilesFromDirectory(directory, ref UnauthorizedDirectories);
            }
            catch (OverflowException oe)
            {
                trace.WriteError("Too many files in training directory detected.",oe);

                MessageBox.Show(
                    oe.Message,
                    "DrabeTix ACT"
                );

                return;
            }
            catch (UnauthorizedAccessException uae)
            {
                trace.WriteError("Unauthorized file access.",uae);

                MessageBox.Show(
                    uae.Message,
                    "DrabeTix ACT"
                );
                return;
            }
            catch (IOException ioe)
            {
                trace.WriteError("IO failed.",ioe);

                MessageBox.Show(
                    ioe.Message,
                    "DrabeTix ACT" );
                return;
            }

            // A nonzero count of unreadable directories is reported after a scan that succeeded,
            // and the partial result is kept.
            if (defaultTrainingExtensionObject.UnauthorizedDirectoriesCount > 0)
            {
                MessageBox.Show(defaultTrainingExtensionObject.UnauthorizedDirectoriesCount.ToString() + " directories could not be scanned due to access problems.", "DrabeTix ACT");
            }
        }


        private void buttonSelectForAutomatedTraining_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            
            // Opens the dialog on the current path when there is one.
            if (!string.IsNullOrEmpty(textBoxDirectoryTreePath.Text))
            {
                dlg.RootFolder = Environment.SpecialFolder.MyComputer;
                dlg.SelectedPath = textBoxDirectoryTreePath.Text;
            }
            
            dlg.Description = "Please select your Image Folder.";
            DialogResult res;

            try 
            {
                 // Exceptions from the dialog are traced and shown, and the handler returns
                 // without touching the list or the label.
                 res = dlg.ShowDialog();
            }
            catch(Exception ex) 
            {
                trace.WriteError("Exception in directory dialog.", ex);
                MessageBox.Show(ex.Message, "DrabeTix ACT");
                return;
            }

            if (res == DialogResult.OK)
            {
                // Stores the choice both in the text box and in SelectedDirectory, so Init can
                // restore it later.
                this.SelectedDirectory = textBoxDirectoryTreePath.Text = dlg.SelectedPath;
                UpdateAutoTrainTrainingItems();
            }

            // Runs even when the dialog is cancelled, which just redraws the current count.
            UpdateButtons();
        }


        private void UpdateButtons()
        {
            // Argument {0} is the count and {1} the type word. For example, 12 items with
            // ScanImages true gives "Number of Image files to analyze: 12".
            labelNumberOfCandidates.Text = string.Format(CultureInfo.InvariantCulture, "Number of {1} files to analyze: {0}", autoTrainTrainingItems.Count, this.defaultTrainingExtensionObject.ScanImages ? "Image" : "Data");
        }

        private void radioButtonFileTypesImages_CheckedChanged(object sender, EventArgs e)
        {
            // Both buttons share one group box, so choosing the data option unchecks the image
            // button and fires this handler too. ScanImages then becomes false and the folder is
            // rescanned.
            this.defaultTrainingExtensionObject.ScanImages = this.radioButtonFileTypesImages.Checked;
            UpdateAutoTrainTrainingItems();
            UpdateButtons();
        }

        private void radioButtonFileTypesDataFiles_CheckedChanged(object sender, EventArgs e)
        {
        }

        public string SelectedDirectory { get => selectedDirectory; set => selectedDirectory = value; }

        private string selectedDirectory;

        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private RadioButton radioButtonFileTypesDataFiles;
        private GroupBox groupBoxFileTypes;
        private RadioButton radioButtonFileTypesImages;
        /// <summary>
        /// The designer makes this box read-only, so the path changes only through Init or the
        /// folder dialog.
        /// </summary>
        private TextBox textBoxDirectoryTreePath;
        private Button buttonSelectForAutomatedTraining;
        private GroupBox groupBoxInformation;
        private Label labelNumberOfCandidates;
        private Label labelSelectFromPreparedDirectoryTree;


        public event System.EventHandler ClearMyDocumentsToTrainFolder;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DefaultAnalyzeCandidatesExtension));
            this.radioButtonFileTypesDataFiles = new System.Windows.Forms.RadioButton();
            this.groupBoxFileTypes = new System.Windows.Forms.GroupBox();
            this.radioButtonFileTypesImages = new System.Windows.Forms.RadioButton();
            this.textBoxDirectoryTreePath = new System.Windows.Forms.TextBox();
            this.buttonSelectForAutomatedTraining = new System.Windows.Forms.Button();
            this.groupBoxInformation = new System.Windows.Forms.GroupBox();
            this.labelNumberOfCandidates = new System.Windows.Forms.Label();
            this.labelSelectFromPreparedDirectoryTree = new System.Windows.Forms.Label();
            this.groupBoxFileTypes.SuspendLayout();
            this.groupBoxInformation.SuspendLayout();
            this.SuspendLayout();
            // 
            // radioButtonFileTypesDataFiles
            // 
            resources.ApplyResources(this.radioButtonFileTypesDataFiles, "radioButtonFileTypesDataFiles");
            this.radioButtonFileTypesDataFiles.Name = "radioButtonFileTypesDataFiles";
            this.radioButtonFileTypesDataFiles.TabStop = true;
            this.radioButtonFileTypesDataFiles.UseVisualStyleBackColor = true;
            this.radioButtonFileTypesDataFiles.CheckedChanged += new System.EventHandler(this.radioButtonFileTypesDataFiles_CheckedChanged);
            // 
            // groupBoxFileTypes
            // 
            this.groupBoxFileTypes.Controls.Add(this.radioButtonFileTypesDataFiles);
            this.groupBoxFileTypes.Controls.Add(this.radioButtonFileTypesImages);
            resources.ApplyResources(this.groupBoxFileTypes, "groupBoxFileTypes");
            this.groupBoxFileTypes.Name = "groupBoxFileTypes";
            this.groupBoxFileTypes.TabStop = false;
            // 
            // radioButtonFileTypesImages
            // 
            resources.ApplyResources(this.radioButtonFileTypesImages, "radioButtonFileTypesImages");
            this.radioButtonFileTypesImages.Checked = true;
            this.radioButtonFileTypesImages.Name = "radioButtonFileTypesImages";
            this.radioButtonFileTypesImages.TabStop = true;
            this.radioButtonFileTypesImages.UseVisualStyleBackColor = true;
            this.radioButtonFileTypesImages.CheckedChanged += new System.EventHandler(this.radioButtonFileTypesImages_CheckedChanged);
            // 
            // textBoxDirectoryTreePath
            // 
            resources.ApplyResources(this.textBoxDirectoryTreePath, "textBoxDirectoryTreePath");
            this.textBoxDirectoryTreePath.Name = "textBoxDirectoryTreePath";
            this.textBoxDirectoryTreePath.ReadOnly = true;
            this.textBoxDirectoryTreePath.TabStop = false;
            // 
            // buttonSelectForAutomatedTraining
            // 
            resources.ApplyResources(this.buttonSelectForAutomatedTraining, "buttonSelectForAutomatedTraining");
            this.buttonSelectForAutomatedTraining.Name = "buttonSelectForAutomatedTraining";
            this.buttonSelectForAutomatedTraining.Click += new System.EventHandler(this.buttonSelectForAutomatedTraining_Click);
            // 
            // groupBoxInformation
            // 
            resources.ApplyResources(this.groupBoxInformation, "groupBoxInformation");
            this.groupBoxInformation.Controls.Add(this.labelNumberOfCandidates);
            this.groupBoxInformation.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxInformation.Name = "groupBoxInformation";
            this.groupBoxInformation.TabStop = false;
            // 
            // labelNumberOfCandidates
            // 
            resources.ApplyResources(this.labelNumberOfCandidates, "labelNumberOfCandidates");
            this.labelNumberOfCandidates.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelNumberOfCandidates.Name = "labelNumberOfCandidates";
            // 
            // labelSelectFromPreparedDirectoryTree
            // 
            resources.ApplyResources(this.labelSelectFromPreparedDirectoryTree, "labelSelectFromPreparedDirectoryTree");
            this.labelSelectFromPreparedDirectoryTree.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelSelectFromPreparedDirectoryTree.Name = "labelSelectFromPreparedDirectoryTree";
            // 
            // DefaultAnalyzeCandidatesExtension
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelSelectFromPreparedDirectoryTree);
            this.Controls.Add(this.buttonSelectForAutomatedTraining);
            this.Controls.Add(this.textBoxDirectoryTreePath);
            this.Controls.Add(this.groupBoxFileTypes);
            this.Controls.Add(this.groupBoxInformation);
            this.Name = "DefaultAnalyzeCandidatesExtension";
            this.groupBoxFileTypes.ResumeLayout(false);
            this.groupBoxFileTypes.PerformLayout();
            this.groupBoxInformation.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
