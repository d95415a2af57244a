/*
 * A WinForms panel lets the user pick a folder whose subdirectories stand for classes and collects
 * training items from it through a DefaultTrainingExtensionObject. It also acts as a class-names
 * extension: ClassNames and NewClassNames are handed to that object, and after each successful
 * scan every item whose ClassName appears in NewClassNames is removed and counted. The count label
 * then shows the remaining items, and a warning plus a trace entry when unknown classes were
 * dropped. Init always points the path box at basePath plus "MyDocumentsToTrain" and does not
 * scan. A scan runs only when a folder is confirmed in the dialog. Scan errors are traced and
 * shown, and the previous list is kept.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using DrabeTix.Act.Engine;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Act.Design.StartTraining
{
    public class ImportDirectoryTreeTrainingExtension : UserControl, ITrainingExtension, IClassNamesTrainingExtension
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(ImportDirectoryTreeTrainingExtension));
        /// <summary>
        /// Number of items dropped by the last ComputeUnknownClassesFileCount run. Init does not
        /// reset it, and a failed scan leaves it as it was.
        /// </summary>
        private int unknownClassesFileCount;

        public ImportDirectoryTreeTrainingExtension()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Label labelNumberOfCandidates;
        private Label labelSelectFromPreparedDirectoryTree;
        private Button buttonSelectForAutomatedTraining;
        private TextBox textBoxDirectoryTreePath;
        private GroupBox groupBoxInformation;

        public event System.EventHandler ClearMyDocumentsToTrainFolder;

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
        /// Performs the scan and holds ClassNames, NewClassNames and ScanImages. No control here
        /// changes ScanImages, so it only picks "image" or "data" in the label.
        /// </summary>
        private DefaultTrainingExtensionObject defaultTrainingExtensionObject = new DefaultTrainingExtensionObject();
        List<TrainingItem> autoTrainTrainingItems = new List<TrainingItem>();

        public DrabeTix.Act.Engine.ClassNames ClassNames
        {
            get { return this.defaultTrainingExtensionObject.ClassNames; }
            set { this.defaultTrainingExtensionObject.ClassNames = value; }
        }

        /// <summary>
        /// Reading this property always gives null, even after a set. The value that was set is
        /// read directly from defaultTrainingExtensionObject.NewClassNames.
        /// </summary>
        public DrabeTix.Act.Engine.ClassNames NewClassNames
        {
            get { return null; }
            set { this.defaultTrainingExtensionObject.NewClassNames = value; }
        }

        private void buttonSelectForAutomatedTraining_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            // Opens the dialog on the current path when there is one.
            if (!string.IsNullOrEmpty(textBoxDirectoryTreePath.Text))
            {
                dlg.SelectedPath = textBoxDirectoryTreePath.Text;
            }
            dlg.Description = "Please select your Image Folder.";
            DialogResult res;

            try 
            {
                 res = dlg.ShowDialog();
            }
            catch(Exception ex) 
            {
                trace.WriteError("Exception in directory dialog.", ex);
                MessageBox.Show(ex.Message, "DrabeTix ACT");
                return;
            }
            // Only a confirmed choice rescans. A cancel or a dialog exception leaves the list as
            // it was.
            if (res == DialogResult.OK)
            {
                textBoxDirectoryTreePath.Text = dlg.SelectedPath;
                UpdateAutoTrainTrainingItems();
            }

            UpdateButtons();
        }

        /// <summary>
        /// Unlike the dialog, Init does not scan and does not reset unknownClassesFileCount, so the
        /// label shows 0 items until a folder is chosen.
        /// </summary>
        public void Init(string basePath)
        {
            autoTrainTrainingItems = new List<TrainingItem>();

            textBoxDirectoryTreePath.Text = System.IO.Path.Combine(basePath, "MyDocumentsToTrain");

            UpdateButtons();
        }

        public UserControl GetSelectionDialog()
        {
            return this;
        }

        public List<TrainingItem> GetTrainingItems()
        {
            // Returns the field's list object itself, already without items of unknown classes. A
            // later scan replaces it with a new list.
            return this.autoTrainTrainingItems;
        }

        public override string ToString()
        {
            return text;
        }

        private void UpdateAutoTrainTrainingItems()
        {
            // An empty path means no folder is set, so nothing is scanned.
            if (textBoxDirectoryTreePath.Text == "")
                return;

            string UnauthorizedDirectories = "";

            try
            {
                // Only a warning, and the scan still runs. A missing directory throws an
                // IOException subclass, which is caught below.
                if (System.IO.Directory.GetDirectories(textBoxDirectoryTreePath.Text).Length == 0)
                {
                    MessageBox.Show(
                        "Selected directory does not contain subdirectories representing classes. Thus no analysis is possible.",
                        "DrabeTix ACT"
                    );
                }
                // Assigned only if the scan returns. Each catch returns first, so the filtering
                // below runs only on a fresh result.
                autoTrainTrainingItems = defaultTrainingExtensionObject.GetFilesFromDirectory(textBoxDirectoryTreePath.Text, ref UnauthorizedDirectories);
            }
            catch (OverflowException oe)
            {
                trace.WriteError("Too many files in training directory detected.", oe);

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
                    "DrabeTix ACT" 
                );
                return;
            }
            // Filtering runs before the access warning and before the caller's UpdateButtons, so
            // the label counts only the items that were kept.
            ComputeUnknownClassesFileCount();

            if (defaultTrainingExtensionObject.UnauthorizedDirectoriesCount > 0)
            {
                MessageBox.Show(defaultTrainingExtensionObject.UnauthorizedDirectoriesCount.ToString() + " directories could not be scanned due to access problems.", "DrabeTix ACT" );
            }

        }


        /// <summary>
        /// Requires NewClassNames to have been set on the scan object. With no new class names it
        /// only zeroes the count. For example, classes [A, X, B, X] with NewClassNames {X} leave
        /// [A, B] and a count of 2.
        /// </summary>
        private void ComputeUnknownClassesFileCount()
        {
            unknownClassesFileCount = 0;
            if (defaultTrainingExtensionObject.NewClassNames.GetClassNames().Length != 0)
            {
                for (int i = 0; i < autoTrainTrainingItems.Count; i++)
                {
                    if (defaultTrainingExtensionObject.NewClassNames.Contains(autoTrainTrainingItems[i].ClassName))
                    {
                        autoTrainTrainingItems.RemoveAt(i);
                        // Stepping back after RemoveAt puts the loop on the element that just
                        // moved into slot i. Without it, the second of two adjacent matches would
                        // be skipped.
                        i--;
                        unknownClassesFileCount++;
                    }
                }
            }
        }

        private void UpdateButtons()
        {
            // With no NewClassNames set, only the plain count is shown.
            if ((defaultTrainingExtensionObject.NewClassNames == null))
            {
                labelNumberOfCandidates.Text = string.Format(CultureInfo.InvariantCulture, "Number of {1} files for training: {0}", autoTrainTrainingItems.Count, this.defaultTrainingExtensionObject.ScanImages ? "image" : "data");
            }
            else
            {
                labelNumberOfCandidates.Text = string.Format(CultureInfo.InvariantCulture, "Number of {1} files for training: {0}.", autoTrainTrainingItems.Count,this.defaultTrainingExtensionObject.ScanImages ? "image" : "data" );
                // The warning also appears when new class names exist but matched no file, for
                // example "0 images in 1 unknown class(es)".
                if (unknownClassesFileCount > 0 || defaultTrainingExtensionObject.NewClassNames.GetClassNames().Length != 0)
                {
                    // Appended without a separator. For example, 40 kept, 5 dropped and 2 names
                    // give "Number of image files for training: 40.Warning: 5 images in 2 unknown
                    // class(es) ignored".
                    labelNumberOfCandidates.Text += string.Format(CultureInfo.InvariantCulture, "Warning: {0} images in {1} unknown class(es) ignored", unknownClassesFileCount, defaultTrainingExtensionObject.NewClassNames.GetClassNames().Length);
                    string names = "";
                    foreach (string name in defaultTrainingExtensionObject.NewClassNames.GetClassNames())
                    {
                        names += " " + name;
                    }
                    // Each name is added with a leading space, so names X and Y produce "5 images
                    // in 2 unknown class(es) ignored: X Y" in the trace.
                    TraceManager.GetTracer(this.GetType()).WriteWarning(string.Format("{0} images in {1} unknown class(es) ignored:{2}", unknownClassesFileCount, defaultTrainingExtensionObject.NewClassNames.GetClassNames().Length, names));
                }
            }
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportDirectoryTreeTrainingExtension));
            this.labelNumberOfCandidates = new System.Windows.Forms.Label();
            this.labelSelectFromPreparedDirectoryTree = new System.Windows.Forms.Label();
            this.buttonSelectForAutomatedTraining = new System.Windows.Forms.Button();
            this.textBoxDirectoryTreePath = new System.Windows.Forms.TextBox();
            this.groupBoxInformation = new System.Windows.Forms.GroupBox();
            this.groupBoxInformation.SuspendLayout();
            this.SuspendLayout();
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
            // buttonSelectForAutomatedTraining
            // 
            resources.ApplyResources(this.buttonSelectForAutomatedTraining, "buttonSelectForAutomatedTraining");
            this.buttonSelectForAutomatedTraining.Name = "buttonSelectForAutomatedTraining";
            this.buttonSelectForAutomatedTraining.Click += new System.EventHandler(this.buttonSelectForAutomatedTraining_Click);
            // 
            // textBoxDirectoryTreePath
            // 
            resources.ApplyResources(this.textBoxDirectoryTreePath, "textBoxDirectoryTreePath");
            this.textBoxDirectoryTreePath.Name = "textBoxDirectoryTreePath";
            this.textBoxDirectoryTreePath.ReadOnly = true;
            this.textBoxDirectoryTreePath.TabStop = false;
            // 
            // groupBoxInformation
            // 
            resources.ApplyResources(this.groupBoxInformation, "groupBoxInformation");
            this.groupBoxInformation.Controls.Add(this.labelNumberOfCandidates);
            this.groupBoxInformation.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxInformation.Name = "groupBoxInformation";
            this.groupBoxInformation.TabStop = false;
            // 
            // ImportDirectoryTreeTrainingExtension
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelSelectFromPreparedDirectoryTree);
            this.Controls.Add(this.buttonSelectForAutomatedTraining);
            this.Controls.Add(this.textBoxDirectoryTreePath);
            this.Controls.Add(this.groupBoxInformation);
            this.Name = "ImportDirectoryTreeTrainingExtension";
            this.groupBoxInformation.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
