namespace DrabeTix.SnapMatch.Design.Import
{
    partial class ManageIndex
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManageIndex));
            this.tabControlManageIndex = new System.Windows.Forms.TabControl();
            this.tabPageFileImport = new System.Windows.Forms.TabPage();
            this.tabPageColumns = new System.Windows.Forms.TabPage();
            this.showColumns = new DrabeTix.SnapMatch.Design.Import.ShowColumns();
            this.tabPageReplaceText = new System.Windows.Forms.TabPage();
            this.showReplaceList = new DrabeTix.SnapMatch.Design.Import.ShowReplaceList();
            this.buttonCreateIndex = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelTabArea = new System.Windows.Forms.Panel();
            this.bindingSourceParameters = new System.Windows.Forms.BindingSource(this.components);
            this.textBoxError = new System.Windows.Forms.TextBox();
            this.tabControlManageIndex.SuspendLayout();
            this.tabPageColumns.SuspendLayout();
            this.tabPageReplaceText.SuspendLayout();
            this.panelTabArea.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceParameters)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControlManageIndex
            // 
            resources.ApplyResources(this.tabControlManageIndex, "tabControlManageIndex");
            this.tabControlManageIndex.Controls.Add(this.tabPageFileImport);
            this.tabControlManageIndex.Controls.Add(this.tabPageColumns);
            this.tabControlManageIndex.Controls.Add(this.tabPageReplaceText);
            this.tabControlManageIndex.Name = "tabControlManageIndex";
            this.tabControlManageIndex.SelectedIndex = 0;
            // 
            // tabPageFileImport
            // 
            resources.ApplyResources(this.tabPageFileImport, "tabPageFileImport");
            this.tabPageFileImport.Name = "tabPageFileImport";
            this.tabPageFileImport.UseVisualStyleBackColor = true;
            // 
            // tabPageColumns
            // 
            resources.ApplyResources(this.tabPageColumns, "tabPageColumns");
            this.tabPageColumns.Controls.Add(this.showColumns);
            this.tabPageColumns.Name = "tabPageColumns";
            this.tabPageColumns.UseVisualStyleBackColor = true;
            // 
            // showColumns
            // 
            this.showColumns.Columns = null;
            resources.ApplyResources(this.showColumns, "showColumns");
            this.showColumns.Name = "showColumns";
            this.showColumns.ReadOnly = false;
            // 
            // tabPageReplaceText
            // 
            resources.ApplyResources(this.tabPageReplaceText, "tabPageReplaceText");
            this.tabPageReplaceText.Controls.Add(this.showReplaceList);
            this.tabPageReplaceText.Name = "tabPageReplaceText";
            this.tabPageReplaceText.UseVisualStyleBackColor = true;
            // 
            // showReplaceList
            // 
            resources.ApplyResources(this.showReplaceList, "showReplaceList");
            this.showReplaceList.Name = "showReplaceList";
            this.showReplaceList.ReplaceStrings = null;
            // 
            // buttonCreateIndex
            // 
            resources.ApplyResources(this.buttonCreateIndex, "buttonCreateIndex");
            this.buttonCreateIndex.Name = "buttonCreateIndex";
            this.buttonCreateIndex.UseVisualStyleBackColor = true;
            this.buttonCreateIndex.Click += new System.EventHandler(this.buttonCreateIndex_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // panelTabArea
            // 
            resources.ApplyResources(this.panelTabArea, "panelTabArea");
            this.panelTabArea.Controls.Add(this.tabControlManageIndex);
            this.panelTabArea.Name = "panelTabArea";
            // 
            // bindingSourceParameters
            // 
            this.bindingSourceParameters.DataSource = typeof(DrabeTix.SnapMatch.Engine.Parameters);
            // 
            // textBoxError
            // 
            resources.ApplyResources(this.textBoxError, "textBoxError");
            this.textBoxError.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxError.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxError.ForeColor = System.Drawing.Color.Red;
            this.textBoxError.Name = "textBoxError";
            this.textBoxError.ReadOnly = true;
            // 
            // ManageIndex
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.textBoxError);
            this.Controls.Add(this.panelTabArea);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonCreateIndex);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ManageIndex";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.tabControlManageIndex.ResumeLayout(false);
            this.tabPageColumns.ResumeLayout(false);
            this.tabPageReplaceText.ResumeLayout(false);
            this.panelTabArea.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceParameters)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.TabControl tabControlManageIndex;
        private System.Windows.Forms.TabPage tabPageFileImport;
        private System.Windows.Forms.TabPage tabPageColumns;
        private System.Windows.Forms.TabPage tabPageReplaceText;
        private System.Windows.Forms.Button buttonCreateIndex;
        private System.Windows.Forms.Button buttonCancel;
        private ShowColumns showColumns;
        private ShowReplaceList showReplaceList;
        private System.Windows.Forms.Panel panelTabArea;
        private System.Windows.Forms.BindingSource bindingSourceParameters;
        private System.Windows.Forms.TextBox textBoxError;
    }
}
