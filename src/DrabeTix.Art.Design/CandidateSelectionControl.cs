/*
 * Collects training candidates for a wizard from one of two sources, chosen by two radio buttons:
 * image files the user picks, or *.data documents in a training folder under the sitemap's base
 * path. Picking images wraps each file in its own DataPool, while the folder source loads existing
 * pools from disk through Fill_CurrentRt, and the two results live in separate dictionaries. Init
 * resets both and fills the folder dictionary, GetCandidates turns whichever dictionary the active
 * radio button names into Candidate objects, and UpdateButtons keeps the count label and enabled
 * buttons in step after every change.
 */
using Infragistics.Win.Misc;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DrabeTix.ArtClient;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Ide;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Configuration;
using DrabeTix.Runtime.Design;

namespace DrabeTix.Art.Design {
	/// <summary>
	/// Lets the wizard take training candidates either from picked image files or from the saved
	/// documents in the training folder.
	/// </summary>
	public class CandidateSelectionControl : UserControl, ICandidatesExtension {
		/// <summary>
		/// Designer container disposed in Dispose; no code here adds components to it.
		/// </summary>
		private System.ComponentModel.IContainer components; 
        private UltraButton ultraButtonSelectFolder;
        private TextBox textBoxTrainFolder;
        private UltraGroupBox ultraGroupBoxInfo;
        private Label labelImageInfo;
        private TextBox textBoxImages;
        private UltraButton ultraButtonSelectImages;
        private RadioButton radioButtonUseTrainFolder;
        private RadioButton radioButtonUseImages;
        private UltraButton ultraButtonClearMyTrainImages;

        /// <summary>
        /// Documents loaded from the training folder's *.data files, keyed by file name without
        /// extension.
        /// </summary>
        Dictionary<string, DataPool> currentRT = new Dictionary<string, DataPool>();
        /// <summary>
        /// One DataPool per picked image file, keyed by file name without extension (with
        /// extension when that key is already taken).
        /// </summary>
        Dictionary<string, DataPool> currentRT_Images = new Dictionary<string, DataPool>();

		/// <summary>
		/// UpdateButtons must follow InitializeComponent because it reads the radio buttons and
		/// writes the label and buttons created there.
		/// </summary>
		public CandidateSelectionControl() {
			InitializeComponent();
            UpdateButtons();
		}

        private void btnSelectFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog objDialog = new FolderBrowserDialog();

            // Starting the browser at the current folder only works when a path is already shown,
            // as after Init.
            if (textBoxTrainFolder.Text != string.Empty)
                objDialog.SelectedPath = textBoxTrainFolder.Text;

            objDialog.Description = "Please select your MyDocumentToTrain folder.";
            // On Cancel the folder text and currentRT stay as they were, but UpdateButtons still
            // runs below.
            if (objDialog.ShowDialog() == DialogResult.OK)
            {
                textBoxTrainFolder.Text = objDialog.SelectedPath;
                Fill_CurrentRt(textBoxTrainFolder.Text);
            }

            UpdateButtons();
        }

        private void ultraButton1_Click(object sender, EventArgs e)
        {
            OpenFileDialog objDialog = new OpenFileDialog();
            // Multiselect lets one OK add several files, each becoming its own candidate in the
            // loop below.
            objDialog.RestoreDirectory = true;
            objDialog.Multiselect = true;
            objDialog.Filter = "TIF files (*.tif)|*.tif|JPG files (*.jpg)|*.jpg|PDF files (*.pdf)|*.pdf|All files (*.*)|*.*";

            if (textBoxImages.Text != string.Empty)
                objDialog.InitialDirectory = textBoxImages.Text;

            if (objDialog.ShowDialog() == DialogResult.OK)
            {
                // The old selection is dropped only after OK; cancelling the dialog keeps the
                // previous images and text.
                currentRT_Images.Clear();
                textBoxImages.Text = "";

                // Bildpfad an die CandidateSelectionContol anhängen

                foreach (string strPfad in objDialog.FileNames)
                {
                    // Names are joined with ", ", e.g. "a.tif, b.jpg".
                    textBoxImages.Text += (string.IsNullOrEmpty(textBoxImages.Text) ? "" : ", ") + Path.GetFileName(strPfad);
                    // For "C:\scans\a.tif" the ImageSource gets name "a", the full path, and type
                    // "tif" after the dot is stripped.
                    DataPool objRT = new DataPool();

                    // Create for each Image a simple Docbase root node.
                    ImageSource objImgSource = new ImageSource(objRT, Path.GetFileNameWithoutExtension(strPfad), strPfad, Path.GetExtension(strPfad).Replace(".", ""));
                    objRT.RootNode.Sources.Add(objImgSource);

                    // Keys are file names without extension; when two picked files differ only
                    // in extension (scan.tif, scan.pdf), the later one is keyed by its full file name.
                    string strKey = Path.GetFileNameWithoutExtension(strPfad);
                    // With a.tif and a.pdf picked, keys become "a" and "a.pdf".
                    if (currentRT_Images.ContainsKey(strKey))
                        strKey = Path.GetFileName(strPfad);
                    currentRT_Images.Add(strKey, objRT);
                }
            }

            UpdateButtons();
        }

        /// <summary>
        /// Switching fires both radio handlers, so UpdateButtons runs twice; it only sets texts and
        /// flags.
        /// </summary>
        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        /// <summary>
        /// Clear the current Candidates
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ultraButtonClear_Click(object sender, EventArgs e)
        {
            // Answering No leaves the folder and currentRT untouched.
            if (MessageBox.Show("Do you want to remove all Documents?", "DrabeTix ART Training Wizard",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;

            // If the folder does not exist, nothing is deleted and no message is shown.
            if (Directory.Exists(textBoxTrainFolder.Text))
            {
                try
                {
                    // Only the "splitted" subfolder's own files are reset; files directly in the
                    // training folder or deeper in other subfolders keep their attributes.
                    string strSplitter = Path.Combine(textBoxTrainFolder.Text, "splitted");
                    if (Directory.Exists(strSplitter))
                    {
                        foreach (string strFile in Directory.GetFiles(strSplitter))
                        {
                            // Remove ReadOnly Attribute of File
                            string sas = File.GetAttributes(strFile).ToString();
                            // A recursive Directory.Delete fails on read-only files, so the files
                            // in "splitted" are reset to Normal first.
                            File.SetAttributes(strFile, FileAttributes.Normal);
                        }
                    }
					
                    // Deleting and recreating leaves an existing, empty folder for later
                    // Fill_CurrentRt calls.
                    Directory.Delete(textBoxTrainFolder.Text, true);
                    Directory.CreateDirectory(textBoxTrainFolder.Text);

                    // This runs only after delete and recreate both succeed, so on an exception
                    // currentRT and the label keep their earlier contents.
                    currentRT.Clear();
                    UpdateButtons();
                }
                catch (Exception ex)
                {
                    // Any IO or permission error is reported in a box and the method returns
                    // normally.
                    MessageBox.Show(ex.Message, "DrabeTix ART Training Wizard", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        #region ICandidatesExtension Members

        /// <summary>
        /// Both selections and the image list are reset on each Init.
        /// </summary>
        public void Init(DrabeTix.Runtime.Sitemap.ISitemap sitemap)
        {
            // Clearing the image text here keeps it matching the emptied currentRT_Images.
            currentRT.Clear();
            currentRT_Images.Clear();
            textBoxImages.Text = "";

            // E.g. BasePath "C:\Proj" gives "C:\Proj\MyDocumentsToTrain".
            textBoxTrainFolder.Text = Path.Combine(sitemap.BasePath, "MyDocumentsToTrain");
            // If the folder does not exist yet, currentRT simply stays empty and the count shows
            // zero in folder mode.
            Fill_CurrentRt(textBoxTrainFolder.Text);
            UpdateButtons();
        }

        /// <summary>
        /// The wizard hosts this same instance, so its state survives between GetSelectionControl
        /// and GetCandidates.
        /// </summary>
        public UserControl GetSelectionControl()
        {
            return this;
        }

        /// <summary>
        /// Each call builds new Candidate objects, but they wrap the same DataPool instances held
        /// in the dictionaries.
        /// </summary>
        public List<Candidate> GetCandidates()
        {
            // The unselected dictionary is kept, so switching the radio button back restores its
            // earlier selection.
            return radioButtonUseImages.Checked ? FillCandidateList(currentRT_Images) : FillCandidateList(currentRT);
        }

        public void RemoveDocument(Candidate candidate)
        {
        }

        /// <summary>
        /// Fills the current Documents.
        /// </summary>
        /// <param name="folder"></param>
        private void Fill_CurrentRt(string folder)
        {
            // Clearing first means a folder that vanished between calls leaves no stale documents
            // behind.
            currentRT.Clear();
            if (Directory.Exists(folder) == false)
            {
                // When the folder exists, the label is not refreshed here; callers call
                // UpdateButtons after this.
                UpdateButtons();
                return;
            }

            // Only the folder's top level is scanned; subfolders such as "splitted" are not
            // searched.
            string[] dataFiles = Directory.GetFiles(folder, "*.data");
            foreach (var file in dataFiles)
            {
                var p = new DataPool();
                // A file that fails to load is skipped silently, so the count can be lower than
                // the number of *.data files.
                try
                {
                    p.Load(file);
                    // Add sits inside the try, so a failure here also just drops that file and the
                    // loop moves on.
                    currentRT.Add(Path.GetFileNameWithoutExtension(file), p);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Exactly one source's controls are enabled at a time, and the label counts only the
        /// active dictionary, e.g. 3 picked images show "Number of Image files for Training: 3"
        /// even while the folder holds other documents.
        /// </summary>
        private void UpdateButtons()
        {
            // radioButtonUseImages starts checked, so the constructor's call shows image mode.
            if (radioButtonUseImages.Checked)
            {
                labelImageInfo.Text = String.Format("Number of Image files for Training: {0}", currentRT_Images.Count);
                ultraButtonSelectImages.Enabled = true;
                ultraButtonSelectFolder.Enabled = false;
                // Clear deletes the training folder, so it is offered only in folder mode where
                // that folder is the source.
                ultraButtonClearMyTrainImages.Enabled = false;

            }
            else
            {
                labelImageInfo.Text = String.Format("Number of Documents for Training: {0}", currentRT.Count);
                ultraButtonSelectImages.Enabled = false;
                ultraButtonSelectFolder.Enabled = true;
                ultraButtonClearMyTrainImages.Enabled = true;
            }
        }

        /// <summary>
        /// Static and side-effect free; it only reads the dictionary passed in, so it serves both
        /// sources.
        /// </summary>
        private static List<Candidate> FillCandidateList(Dictionary<string, DataPool> curRT)
        {
            List<Candidate> candidates = new List<Candidate>();
            // Candidates follow the dictionary's enumeration order; an empty dictionary yields an
            // empty list, never null.
            foreach (var kv in curRT)
            {
                // Keys hold no directory, so GetFileName returns the key unchanged ("invoice01"
                // stays "invoice01").
                var doc = new Candidate(kv.Value, kv.Key, Path.GetFileName(kv.Key));
                candidates.Add(doc);
            }

            return candidates;
        }

        #endregion

        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            // Only on explicit disposal are the designer components released; the base call then
            // disposes the child controls.
            if( disposing ) {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// radioButtonUseImages.Checked is set before its CheckedChanged handler is attached, so no
        /// handler runs during construction and the constructor's UpdateButtons sets the first
        /// state; both folder buttons start disabled to match image mode.
        /// </summary>
        private void InitializeComponent()
        {
            this.ultraButtonSelectFolder = new Infragistics.Win.Misc.UltraButton();
            this.textBoxTrainFolder = new System.Windows.Forms.TextBox();
            this.ultraGroupBoxInfo = new Infragistics.Win.Misc.UltraGroupBox();
            this.labelImageInfo = new System.Windows.Forms.Label();
            this.textBoxImages = new System.Windows.Forms.TextBox();
            this.ultraButtonSelectImages = new Infragistics.Win.Misc.UltraButton();
            this.radioButtonUseTrainFolder = new System.Windows.Forms.RadioButton();
            this.radioButtonUseImages = new System.Windows.Forms.RadioButton();
            this.ultraButtonClearMyTrainImages = new Infragistics.Win.Misc.UltraButton();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBoxInfo)).BeginInit();
            this.ultraGroupBoxInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraButtonSelectFolder
            // 
            this.ultraButtonSelectFolder.Anchor = ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right );
            this.ultraButtonSelectFolder.Enabled = false;
            this.ultraButtonSelectFolder.Location = new System.Drawing.Point( 345, 86 );
            this.ultraButtonSelectFolder.Name = "ultraButtonSelectFolder";
            this.ultraButtonSelectFolder.Size = new System.Drawing.Size( 32, 24 );
            this.ultraButtonSelectFolder.TabIndex = 0;
            this.ultraButtonSelectFolder.Text = "...";
            this.ultraButtonSelectFolder.Click += new System.EventHandler( this.btnSelectFolder_Click );
            // 
            // textBoxTrainFolder
            // 
            this.textBoxTrainFolder.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.textBoxTrainFolder.Location = new System.Drawing.Point( 40, 88 );
            this.textBoxTrainFolder.Name = "textBoxTrainFolder";
            this.textBoxTrainFolder.ReadOnly = true;
            this.textBoxTrainFolder.Size = new System.Drawing.Size( 297, 20 );
            this.textBoxTrainFolder.TabIndex = 1;
            // 
            // ultraGroupBoxInfo
            // 
            this.ultraGroupBoxInfo.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.ultraGroupBoxInfo.Controls.Add( this.labelImageInfo );
            this.ultraGroupBoxInfo.Location = new System.Drawing.Point( 8, 142 );
            this.ultraGroupBoxInfo.Name = "ultraGroupBoxInfo";
            this.ultraGroupBoxInfo.Size = new System.Drawing.Size( 369, 48 );
            this.ultraGroupBoxInfo.TabIndex = 3;
            this.ultraGroupBoxInfo.Text = "Information";
            // 
            // labelImageInfo
            // 
            this.labelImageInfo.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.labelImageInfo.Location = new System.Drawing.Point( 16, 24 );
            this.labelImageInfo.Name = "labelImageInfo";
            this.labelImageInfo.Size = new System.Drawing.Size( 345, 16 );
            this.labelImageInfo.TabIndex = 0;
            this.labelImageInfo.Text = "Number of Documents: -";
            // 
            // textBoxImages
            // 
            this.textBoxImages.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.textBoxImages.Location = new System.Drawing.Point( 40, 32 );
            this.textBoxImages.Name = "textBoxImages";
            this.textBoxImages.ReadOnly = true;
            this.textBoxImages.Size = new System.Drawing.Size( 297, 20 );
            this.textBoxImages.TabIndex = 7;
            // 
            // ultraButtonSelectImages
            // 
            this.ultraButtonSelectImages.Anchor = ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right );
            this.ultraButtonSelectImages.Location = new System.Drawing.Point( 345, 30 );
            this.ultraButtonSelectImages.Name = "ultraButtonSelectImages";
            this.ultraButtonSelectImages.Size = new System.Drawing.Size( 32, 24 );
            this.ultraButtonSelectImages.TabIndex = 6;
            this.ultraButtonSelectImages.Text = "...";
            this.ultraButtonSelectImages.Click += new System.EventHandler( this.ultraButton1_Click );
            // 
            // radioButtonUseTrainFolder
            // 
            this.radioButtonUseTrainFolder.Location = new System.Drawing.Point( 8, 64 );
            this.radioButtonUseTrainFolder.Name = "radioButtonUseTrainFolder";
            this.radioButtonUseTrainFolder.Size = new System.Drawing.Size( 392, 16 );
            this.radioButtonUseTrainFolder.TabIndex = 10;
            this.radioButtonUseTrainFolder.Text = "Documents from your \'MyDocumentsToTrain\' Folder";
            this.radioButtonUseTrainFolder.CheckedChanged += new System.EventHandler( this.radioButton1_CheckedChanged );
            // 
            // radioButtonUseImages
            // 
            this.radioButtonUseImages.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.radioButtonUseImages.Checked = true;
            this.radioButtonUseImages.Location = new System.Drawing.Point( 8, 8 );
            this.radioButtonUseImages.Name = "radioButtonUseImages";
            this.radioButtonUseImages.Size = new System.Drawing.Size( 369, 16 );
            this.radioButtonUseImages.TabIndex = 11;
            this.radioButtonUseImages.TabStop = true;
            this.radioButtonUseImages.Text = "Images from Harddisc, CD, DVD, ...";
            this.radioButtonUseImages.CheckedChanged += new System.EventHandler( this.radioButton2_CheckedChanged );
            // 
            // ultraButtonClearMyTrainImages
            // 
            this.ultraButtonClearMyTrainImages.Enabled = false;
            this.ultraButtonClearMyTrainImages.Location = new System.Drawing.Point( 40, 112 );
            this.ultraButtonClearMyTrainImages.Name = "ultraButtonClearMyTrainImages";
            this.ultraButtonClearMyTrainImages.Size = new System.Drawing.Size( 56, 24 );
            this.ultraButtonClearMyTrainImages.TabIndex = 12;
            this.ultraButtonClearMyTrainImages.Text = "Clear";
            this.ultraButtonClearMyTrainImages.Click += new System.EventHandler( this.ultraButtonClear_Click );
            // 
            // CandidateSelectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.ultraButtonClearMyTrainImages );
            this.Controls.Add( this.radioButtonUseImages );
            this.Controls.Add( this.radioButtonUseTrainFolder );
            this.Controls.Add( this.textBoxImages );
            this.Controls.Add( this.ultraButtonSelectImages );
            this.Controls.Add( this.ultraGroupBoxInfo );
            this.Controls.Add( this.textBoxTrainFolder );
            this.Controls.Add( this.ultraButtonSelectFolder );
            this.Name = "CandidateSelectionControl";
            this.Size = new System.Drawing.Size( 385, 198 );
            ( (System.ComponentModel.ISupportInitialize)( this.ultraGroupBoxInfo ) ).EndInit();
            this.ultraGroupBoxInfo.ResumeLayout( false );
            this.ResumeLayout( false );
            this.PerformLayout();
        }
    }
}
