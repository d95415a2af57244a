#pragma warning disable CS1591

namespace DrabeTix.Act.Design.StartTraining
{
    using System;
    partial class DefaultTrainingExtension
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DefaultTrainingExtension));
            this.btnSelectFolder = new System.Windows.Forms.Button();
            this.txtTrainFolder = new System.Windows.Forms.TextBox();
            this.groupBoxInformation = new System.Windows.Forms.GroupBox();
            this.labelNumberOfSamples = new System.Windows.Forms.Label();
            this.textBoxPreparedDirectoryTree = new System.Windows.Forms.TextBox();
            this.buttonSelectForAutomatedTraining = new System.Windows.Forms.Button();
            this.radioButtonDocsFromMyDocToTrainFolder = new System.Windows.Forms.RadioButton();
            this.radioButtonImagesFromHarddisk = new System.Windows.Forms.RadioButton();
            this.buttonClear = new System.Windows.Forms.Button();
            this.radioButtonAutoTrain = new System.Windows.Forms.RadioButton();
            this.textBoxImages = new System.Windows.Forms.TextBox();
            this.groupBoxFileTypes = new System.Windows.Forms.GroupBox();
            this.radioButtonFileTypesDataFiles = new System.Windows.Forms.RadioButton();
            this.radioButtonFileTypesImages = new System.Windows.Forms.RadioButton();
            this.buttonSelectImages = new System.Windows.Forms.Button();
            this.groupBoxInformation.SuspendLayout();
            this.groupBoxFileTypes.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSelectFolder
            // 
            resources.ApplyResources(this.btnSelectFolder, "btnSelectFolder");
            this.btnSelectFolder.Name = "btnSelectFolder";
            this.btnSelectFolder.Click += new System.EventHandler(this.btnSelectFolder_Click);
            // 
            // txtTrainFolder
            // 
            resources.ApplyResources(this.txtTrainFolder, "txtTrainFolder");
            this.txtTrainFolder.Name = "txtTrainFolder";
            this.txtTrainFolder.ReadOnly = true;
            this.txtTrainFolder.TabStop = false;
            // 
            // groupBoxInformation
            // 
            resources.ApplyResources(this.groupBoxInformation, "groupBoxInformation");
            this.groupBoxInformation.Controls.Add(this.labelNumberOfSamples);
            this.groupBoxInformation.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxInformation.Name = "groupBoxInformation";
            this.groupBoxInformation.TabStop = false;
            // 
            // labelNumberOfSamples
            // 
            resources.ApplyResources(this.labelNumberOfSamples, "labelNumberOfSamples");
            this.labelNumberOfSamples.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelNumberOfSamples.Name = "labelNumberOfSamples";
            // 
            // textBoxPreparedDirectoryTree
            // 
            resources.ApplyResources(this.textBoxPreparedDirectoryTree, "textBoxPreparedDirectoryTree");
            this.textBoxPreparedDirectoryTree.Name = "textBoxPreparedDirectoryTree";
            this.textBoxPreparedDirectoryTree.ReadOnly = true;
            this.textBoxPreparedDirectoryTree.TabStop = false;
            // 
            // buttonSelectForAutomatedTraining
            // 
            resources.ApplyResources(this.buttonSelectForAutomatedTraining, "buttonSelectForAutomatedTraining");
            this.buttonSelectForAutomatedTraining.Name = "buttonSelectForAutomatedTraining";
            this.buttonSelectForAutomatedTraining.Click += new System.EventHandler(this.buttonSelectForAutomatedTraining_Click);
            // 
            // radioButtonDocsFromMyDocToTrainFolder
            // 
            resources.ApplyResources(this.radioButtonDocsFromMyDocToTrainFolder, "radioButtonDocsFromMyDocToTrainFolder");
            this.radioButtonDocsFromMyDocToTrainFolder.Name = "radioButtonDocsFromMyDocToTrainFolder";
            this.radioButtonDocsFromMyDocToTrainFolder.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // radioButtonImagesFromHarddisk
            // 
            this.radioButtonImagesFromHarddisk.Checked = true;
            resources.ApplyResources(this.radioButtonImagesFromHarddisk, "radioButtonImagesFromHarddisk");
            this.radioButtonImagesFromHarddisk.Name = "radioButtonImagesFromHarddisk";
            this.radioButtonImagesFromHarddisk.TabStop = true;
            this.radioButtonImagesFromHarddisk.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
            // 
            // buttonClear
            // 
            resources.ApplyResources(this.buttonClear, "buttonClear");
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
            // 
            // radioButtonAutoTrain
            // 
            resources.ApplyResources(this.radioButtonAutoTrain, "radioButtonAutoTrain");
            this.radioButtonAutoTrain.Name = "radioButtonAutoTrain";
            this.radioButtonAutoTrain.CheckedChanged += new System.EventHandler(this.radioButtonAutoTrain_CheckedChanged);
            // 
            // textBoxImages
            // 
            resources.ApplyResources(this.textBoxImages, "textBoxImages");
            this.textBoxImages.Name = "textBoxImages";
            this.textBoxImages.ReadOnly = true;
            this.textBoxImages.TabStop = false;
            // 
            // groupBoxFileTypes
            // 
            this.groupBoxFileTypes.Controls.Add(this.radioButtonFileTypesDataFiles);
            this.groupBoxFileTypes.Controls.Add(this.radioButtonFileTypesImages);
            resources.ApplyResources(this.groupBoxFileTypes, "groupBoxFileTypes");
            this.groupBoxFileTypes.Name = "groupBoxFileTypes";
            this.groupBoxFileTypes.TabStop = false;
            // 
            // radioButtonFileTypesDataFiles
            // 
            resources.ApplyResources(this.radioButtonFileTypesDataFiles, "radioButtonFileTypesDataFiles");
            this.radioButtonFileTypesDataFiles.Name = "radioButtonFileTypesDataFiles";
            this.radioButtonFileTypesDataFiles.TabStop = true;
            this.radioButtonFileTypesDataFiles.UseVisualStyleBackColor = true;
            this.radioButtonFileTypesDataFiles.CheckedChanged += new System.EventHandler(this.radioButtonFileTypesDataFiles_CheckedChanged);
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
            // buttonSelectImages
            // 
            resources.ApplyResources(this.buttonSelectImages, "buttonSelectImages");
            this.buttonSelectImages.Name = "buttonSelectImages";
            this.buttonSelectImages.Click += new System.EventHandler(this.buttonSelectImages_Click);
            // 
            // DefaultTrainingExtension
            // 
            this.Controls.Add(this.groupBoxFileTypes);
            this.Controls.Add(this.buttonSelectImages);
            this.Controls.Add(this.textBoxImages);
            this.Controls.Add(this.radioButtonAutoTrain);
            this.Controls.Add(this.buttonClear);
            this.Controls.Add(this.radioButtonImagesFromHarddisk);
            this.Controls.Add(this.radioButtonDocsFromMyDocToTrainFolder);
            this.Controls.Add(this.textBoxPreparedDirectoryTree);
            this.Controls.Add(this.buttonSelectForAutomatedTraining);
            this.Controls.Add(this.groupBoxInformation);
            this.Controls.Add(this.txtTrainFolder);
            this.Controls.Add(this.btnSelectFolder);

            this.Name = "DefaultTrainingExtension";
            resources.ApplyResources(this, "$this");
            this.groupBoxInformation.ResumeLayout(false);
            this.groupBoxFileTypes.ResumeLayout(false);
            this.groupBoxFileTypes.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        private System.Windows.Forms.Button btnSelectFolder;
        private System.Windows.Forms.TextBox txtTrainFolder;
        private System.Windows.Forms.GroupBox groupBoxInformation;
        private System.Windows.Forms.Label labelNumberOfSamples;
        private System.Windows.Forms.TextBox textBoxPreparedDirectoryTree;
        private System.Windows.Forms.Button buttonSelectForAutomatedTraining;
        private System.Windows.Forms.RadioButton radioButtonDocsFromMyDocToTrainFolder;
        private System.Windows.Forms.RadioButton radioButtonImagesFromHarddisk;
        private System.Windows.Forms.Button buttonClear;
        private System.Windows.Forms.RadioButton radioButtonAutoTrain;
        private System.Windows.Forms.TextBox textBoxImages;
        private System.Windows.Forms.GroupBox groupBoxFileTypes;
        private System.Windows.Forms.RadioButton radioButtonFileTypesDataFiles;
        private System.Windows.Forms.RadioButton radioButtonFileTypesImages;
        private System.Windows.Forms.Button buttonSelectImages;
        #endregion
    }
}
#pragma warning restore CS1591
