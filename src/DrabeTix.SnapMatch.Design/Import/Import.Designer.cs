namespace DrabeTix.SnapMatch.Design.Import {
    partial class Import {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ComboBox comboBoxImportType;
        private System.Windows.Forms.BindingSource importParametersBindingSource;
        private System.Windows.Forms.Panel panelControlHolder;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panelSelectComboHolder;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Import));
            this.comboBoxImportType = new System.Windows.Forms.ComboBox();
            this.importParametersBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.panelControlHolder = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.panelSelectComboHolder = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.importParametersBindingSource)).BeginInit();
            this.panelSelectComboHolder.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxImportType
            // 
            this.comboBoxImportType.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.importParametersBindingSource, "ImportType", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.comboBoxImportType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxImportType.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxImportType, "comboBoxImportType");
            this.comboBoxImportType.Name = "comboBoxImportType";
            this.comboBoxImportType.SelectedIndexChanged += new System.EventHandler(this.comboBoxImportType_SelectedIndexChanged);
            // 
            // importParametersBindingSource
            // 
            this.importParametersBindingSource.DataSource = typeof(DrabeTix.SnapMatch.Engine.ImportParameters);
            // 
            // panelControlHolder
            // 
            this.panelControlHolder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.panelControlHolder, "panelControlHolder");
            this.panelControlHolder.Name = "panelControlHolder";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // panelSelectComboHolder
            // 
            this.panelSelectComboHolder.Controls.Add(this.label1);
            this.panelSelectComboHolder.Controls.Add(this.comboBoxImportType);
            resources.ApplyResources(this.panelSelectComboHolder, "panelSelectComboHolder");
            this.panelSelectComboHolder.Name = "panelSelectComboHolder";
            // 
            // Import
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelControlHolder);
            this.Controls.Add(this.panelSelectComboHolder);
            this.Name = "Import";
            ((System.ComponentModel.ISupportInitialize)(this.importParametersBindingSource)).EndInit();
            this.panelSelectComboHolder.ResumeLayout(false);
            this.panelSelectComboHolder.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
