namespace DrabeTix.SnapMatch.Design
{
    partial class DuplicatesDetectionForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListView listViewRecords;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Button buttonIsDuplicate;
        private System.Windows.Forms.Button buttonNoDuplicate;
        private System.Windows.Forms.Button buttonWriteReport;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.CheckBox checkBoxIsDuplicate;
        private System.Windows.Forms.Button buttonBack;
        private System.Windows.Forms.Button buttonReadReport;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DuplicatesDetectionForm));
            this.listViewRecords = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.buttonIsDuplicate = new System.Windows.Forms.Button();
            this.buttonNoDuplicate = new System.Windows.Forms.Button();
            this.buttonWriteReport = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.labelTitle = new System.Windows.Forms.Label();
            this.checkBoxIsDuplicate = new System.Windows.Forms.CheckBox();
            this.buttonBack = new System.Windows.Forms.Button();
            this.buttonReadReport = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listViewRecords
            // 
            resources.ApplyResources(this.listViewRecords, "listViewRecords");
            this.listViewRecords.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeader1,
            this.columnHeader2});
            this.listViewRecords.MultiSelect = false;
            this.listViewRecords.Name = "listViewRecords";
            this.listViewRecords.UseCompatibleStateImageBehavior = false;
            this.listViewRecords.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderName
            // 
            resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // buttonIsDuplicate
            // 
            resources.ApplyResources(this.buttonIsDuplicate, "buttonIsDuplicate");
            this.buttonIsDuplicate.Name = "buttonIsDuplicate";
            this.buttonIsDuplicate.UseVisualStyleBackColor = true;
            this.buttonIsDuplicate.Click += new System.EventHandler(this.buttonIsDuplicate_Click);
            // 
            // buttonNoDuplicate
            // 
            resources.ApplyResources(this.buttonNoDuplicate, "buttonNoDuplicate");
            this.buttonNoDuplicate.Name = "buttonNoDuplicate";
            this.buttonNoDuplicate.UseVisualStyleBackColor = true;
            this.buttonNoDuplicate.Click += new System.EventHandler(this.buttonNoDuplicate_Click);
            // 
            // buttonWriteReport
            // 
            resources.ApplyResources(this.buttonWriteReport, "buttonWriteReport");
            this.buttonWriteReport.Name = "buttonWriteReport";
            this.buttonWriteReport.UseVisualStyleBackColor = true;
            this.buttonWriteReport.Click += new System.EventHandler(this.buttonWriteReport_Click);
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            // 
            // checkBoxIsDuplicate
            // 
            resources.ApplyResources(this.checkBoxIsDuplicate, "checkBoxIsDuplicate");
            this.checkBoxIsDuplicate.Name = "checkBoxIsDuplicate";
            this.checkBoxIsDuplicate.UseVisualStyleBackColor = true;
            this.checkBoxIsDuplicate.CheckedChanged += new System.EventHandler(this.checkBoxIsDuplicate_CheckedChanged);
            // 
            // buttonBack
            // 
            resources.ApplyResources(this.buttonBack, "buttonBack");
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.UseVisualStyleBackColor = true;
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            // 
            // buttonReadReport
            // 
            resources.ApplyResources(this.buttonReadReport, "buttonReadReport");
            this.buttonReadReport.Name = "buttonReadReport";
            this.buttonReadReport.UseVisualStyleBackColor = true;
            this.buttonReadReport.Click += new System.EventHandler(this.buttonReadReport_Click);
            // 
            // DuplicatesDetectionForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxIsDuplicate);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.buttonReadReport);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonBack);
            this.Controls.Add(this.buttonWriteReport);
            this.Controls.Add(this.buttonNoDuplicate);
            this.Controls.Add(this.buttonIsDuplicate);
            this.Controls.Add(this.listViewRecords);
            this.MinimizeBox = false;
            this.Name = "DuplicatesDetectionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Shown += new System.EventHandler(this.DuplicatesDetectionForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
