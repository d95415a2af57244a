namespace DrabeTix.SnapMatch.Design.DocumentsAdaption
    {
    partial class DocumentsAdaptionForm
        {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
            {
            if (disposing && (components != null))
                {
                components.Dispose();
                }
            base.Dispose(disposing);
            }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
            {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentsAdaptionForm));
            this.buttonAddFiles = new System.Windows.Forms.Button();
            this.labelSelectFiles = new System.Windows.Forms.Label();
            this.listViewSelectedFiles = new System.Windows.Forms.ListView();
            this.columnHeaderFileName = new System.Windows.Forms.ColumnHeader();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonClearFiles = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonAddFiles
            // 
            resources.ApplyResources(this.buttonAddFiles, "buttonAddFiles");
            this.buttonAddFiles.Name = "buttonAddFiles";
            this.buttonAddFiles.UseVisualStyleBackColor = true;
            this.buttonAddFiles.Click += new System.EventHandler(this.buttonSelectFiles_Click);
            // 
            // labelSelectFiles
            // 
            resources.ApplyResources(this.labelSelectFiles, "labelSelectFiles");
            this.labelSelectFiles.Name = "labelSelectFiles";
            // 
            // listViewSelectedFiles
            // 
            resources.ApplyResources(this.listViewSelectedFiles, "listViewSelectedFiles");
            this.listViewSelectedFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFileName});
            this.listViewSelectedFiles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewSelectedFiles.Name = "listViewSelectedFiles";
            this.listViewSelectedFiles.TabStop = false;
            this.listViewSelectedFiles.UseCompatibleStateImageBehavior = false;
            this.listViewSelectedFiles.View = System.Windows.Forms.View.Details;
            this.listViewSelectedFiles.SizeChanged += new System.EventHandler(this.listViewSelectedFiles_SizeChanged);
            // 
            // columnHeaderFileName
            // 
            resources.ApplyResources(this.columnHeaderFileName, "columnHeaderFileName");
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonClearFiles
            // 
            resources.ApplyResources(this.buttonClearFiles, "buttonClearFiles");
            this.buttonClearFiles.Name = "buttonClearFiles";
            this.buttonClearFiles.UseVisualStyleBackColor = true;
            this.buttonClearFiles.Click += new System.EventHandler(this.buttonClearFiles_Click);
            // 
            // DocumentsAdaptionForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.listViewSelectedFiles);
            this.Controls.Add(this.buttonClearFiles);
            this.Controls.Add(this.buttonAddFiles);
            this.Controls.Add(this.labelSelectFiles);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DocumentsAdaptionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

            }

        #endregion

        private System.Windows.Forms.Button buttonAddFiles;
        private System.Windows.Forms.Label labelSelectFiles;
        private System.Windows.Forms.ListView listViewSelectedFiles;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.ColumnHeader columnHeaderFileName;
        private System.Windows.Forms.Button buttonClearFiles;
        }
    }
