namespace DrabeTix.SnapMatch.Design.Import {
    partial class FileImport {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonSelectFile;
        private System.Windows.Forms.Label labelImportFileName;
        private System.Windows.Forms.TextBox textBoxFileImport;
        private System.Windows.Forms.BindingSource bindingSourceImportParams;
        private System.Windows.Forms.Label labelEncoding;
        private System.Windows.Forms.ComboBox comboBoxEncoding;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxTextDelimiter;
        private System.Windows.Forms.GroupBox groupBoxSeparator;
        private System.Windows.Forms.TextBox textBoxSeparatorOther;
        private System.Windows.Forms.RadioButton radioButtonOther;
        private System.Windows.Forms.RadioButton radioButtonBlank;
        private System.Windows.Forms.RadioButton radioButtonComma;
        private System.Windows.Forms.RadioButton radioButtonSemicolon;
        private System.Windows.Forms.RadioButton radioButtonTab;

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileImport));
            this.buttonSelectFile = new System.Windows.Forms.Button();
            this.labelImportFileName = new System.Windows.Forms.Label();
            this.textBoxFileImport = new System.Windows.Forms.TextBox();
            this.bindingSourceImportParams = new System.Windows.Forms.BindingSource(this.components);
            this.labelEncoding = new System.Windows.Forms.Label();
            this.comboBoxEncoding = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxTextDelimiter = new System.Windows.Forms.ComboBox();
            this.groupBoxSeparator = new System.Windows.Forms.GroupBox();
            this.textBoxSeparatorOther = new System.Windows.Forms.TextBox();
            this.radioButtonOther = new System.Windows.Forms.RadioButton();
            this.radioButtonBlank = new System.Windows.Forms.RadioButton();
            this.radioButtonComma = new System.Windows.Forms.RadioButton();
            this.radioButtonSemicolon = new System.Windows.Forms.RadioButton();
            this.radioButtonTab = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceImportParams)).BeginInit();
            this.groupBoxSeparator.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonSelectFile
            // 
            resources.ApplyResources(this.buttonSelectFile, "buttonSelectFile");
            this.buttonSelectFile.Name = "buttonSelectFile";
            this.buttonSelectFile.UseVisualStyleBackColor = true;
            this.buttonSelectFile.Click += new System.EventHandler(this.buttonSelectFile_Click);
            // 
            // labelImportFileName
            // 
            resources.ApplyResources(this.labelImportFileName, "labelImportFileName");
            this.labelImportFileName.Name = "labelImportFileName";
            // 
            // textBoxFileImport
            // 
            resources.ApplyResources(this.textBoxFileImport, "textBoxFileImport");
            this.textBoxFileImport.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSourceImportParams, "ImportFileName", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.textBoxFileImport.Name = "textBoxFileImport";
            // 
            // bindingSourceImportParams
            // 
            this.bindingSourceImportParams.DataSource = typeof(DrabeTix.SnapMatch.Engine.FileImportParameters);
            // 
            // labelEncoding
            // 
            resources.ApplyResources(this.labelEncoding, "labelEncoding");
            this.labelEncoding.Name = "labelEncoding";
            // 
            // comboBoxEncoding
            // 
            resources.ApplyResources(this.comboBoxEncoding, "comboBoxEncoding");
            this.comboBoxEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEncoding.FormattingEnabled = true;
            this.comboBoxEncoding.Name = "comboBoxEncoding";
            this.comboBoxEncoding.SelectedIndexChanged += new System.EventHandler(this.comboBoxEncoding_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // comboBoxTextDelimiter
            // 
            resources.ApplyResources(this.comboBoxTextDelimiter, "comboBoxTextDelimiter");
            this.comboBoxTextDelimiter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTextDelimiter.FormattingEnabled = true;
            this.comboBoxTextDelimiter.Name = "comboBoxTextDelimiter";
            this.comboBoxTextDelimiter.SelectedIndexChanged += new System.EventHandler(this.comboBoxTextDelimiter_SelectedIndexChanged);
            // 
            // groupBoxSeparator
            // 
            this.groupBoxSeparator.Controls.Add(this.textBoxSeparatorOther);
            this.groupBoxSeparator.Controls.Add(this.radioButtonOther);
            this.groupBoxSeparator.Controls.Add(this.radioButtonBlank);
            this.groupBoxSeparator.Controls.Add(this.radioButtonComma);
            this.groupBoxSeparator.Controls.Add(this.radioButtonSemicolon);
            this.groupBoxSeparator.Controls.Add(this.radioButtonTab);
            resources.ApplyResources(this.groupBoxSeparator, "groupBoxSeparator");
            this.groupBoxSeparator.Name = "groupBoxSeparator";
            this.groupBoxSeparator.TabStop = false;
            // 
            // textBoxSeparatorOther
            // 
            resources.ApplyResources(this.textBoxSeparatorOther, "textBoxSeparatorOther");
            this.textBoxSeparatorOther.Name = "textBoxSeparatorOther";
            this.textBoxSeparatorOther.TextChanged += new System.EventHandler(this.textBoxSeparatorOther_TextChanged);
            // 
            // radioButtonOther
            // 
            resources.ApplyResources(this.radioButtonOther, "radioButtonOther");
            this.radioButtonOther.Name = "radioButtonOther";
            this.radioButtonOther.UseVisualStyleBackColor = true;
            this.radioButtonOther.CheckedChanged += new System.EventHandler(this.radioButtonOther_CheckedChanged);
            // 
            // radioButtonBlank
            // 
            resources.ApplyResources(this.radioButtonBlank, "radioButtonBlank");
            this.radioButtonBlank.Name = "radioButtonBlank";
            this.radioButtonBlank.UseVisualStyleBackColor = true;
            this.radioButtonBlank.CheckedChanged += new System.EventHandler(this.radioButtonBlank_CheckedChanged);
            // 
            // radioButtonComma
            // 
            resources.ApplyResources(this.radioButtonComma, "radioButtonComma");
            this.radioButtonComma.Name = "radioButtonComma";
            this.radioButtonComma.UseVisualStyleBackColor = true;
            this.radioButtonComma.CheckedChanged += new System.EventHandler(this.radioButtonComma_CheckedChanged);
            // 
            // radioButtonSemicolon
            // 
            resources.ApplyResources(this.radioButtonSemicolon, "radioButtonSemicolon");
            this.radioButtonSemicolon.Name = "radioButtonSemicolon";
            this.radioButtonSemicolon.UseVisualStyleBackColor = true;
            this.radioButtonSemicolon.CheckedChanged += new System.EventHandler(this.radioButtonSemicolon_CheckedChanged);
            // 
            // radioButtonTab
            // 
            resources.ApplyResources(this.radioButtonTab, "radioButtonTab");
            this.radioButtonTab.Checked = true;
            this.radioButtonTab.Name = "radioButtonTab";
            this.radioButtonTab.TabStop = true;
            this.radioButtonTab.UseVisualStyleBackColor = true;
            this.radioButtonTab.CheckedChanged += new System.EventHandler(this.radioButtonTab_CheckedChanged);
            // 
            // FileImport
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxSeparator);
            this.Controls.Add(this.comboBoxTextDelimiter);
            this.Controls.Add(this.comboBoxEncoding);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelEncoding);
            this.Controls.Add(this.buttonSelectFile);
            this.Controls.Add(this.labelImportFileName);
            this.Controls.Add(this.textBoxFileImport);
            this.Name = "FileImport";
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceImportParams)).EndInit();
            this.groupBoxSeparator.ResumeLayout(false);
            this.groupBoxSeparator.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
