namespace Nordaza.Scan.Statistics
{
    partial class ArcLogViewer
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArcLogViewer));
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.m_AppMenu = new System.Windows.Forms.MenuStrip();
            this.m_MenuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.m_MenuFile_OpenOld = new System.Windows.Forms.ToolStripMenuItem();
            this.m_MenuFile_Save = new System.Windows.Forms.ToolStripMenuItem();
            this.m_MenuFile_Exit = new System.Windows.Forms.ToolStripMenuItem();
            this.m_MenuView = new System.Windows.Forms.ToolStripMenuItem();
            this.m_MenuView_JobDetails = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_MenuView_Documents = new System.Windows.Forms.ToolStripMenuItem();
            this.m_MenuView_Jobs = new System.Windows.Forms.ToolStripMenuItem();
            this.m_MenuWarning = new System.Windows.Forms.ToolStripMenuItem();
            this.m_MenuWarning_InvalidData = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.m_StatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_StatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.m_AppMenu.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellDoubleClick);
            this.dataGridView1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPressed);
            // 
            // m_AppMenu
            // 
            this.m_AppMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MenuFile,
            this.m_MenuView,
            this.m_MenuWarning});
            resources.ApplyResources(this.m_AppMenu, "m_AppMenu");
            this.m_AppMenu.Name = "m_AppMenu";
            this.m_AppMenu.Stretch = false;
            // 
            // m_MenuFile
            // 
            this.m_MenuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MenuFile_OpenOld,
            this.m_MenuFile_Save,
            this.m_MenuFile_Exit});
            this.m_MenuFile.Name = "m_MenuFile";
            resources.ApplyResources(this.m_MenuFile, "m_MenuFile");
            // 
            // m_MenuFile_OpenOld
            // 
            this.m_MenuFile_OpenOld.Name = "m_MenuFile_OpenOld";
            resources.ApplyResources(this.m_MenuFile_OpenOld, "m_MenuFile_OpenOld");
            this.m_MenuFile_OpenOld.Click += new System.EventHandler(this.m_MenuFile_OpenOld_Click);
            // 
            // m_MenuFile_Save
            // 
            this.m_MenuFile_Save.Name = "m_MenuFile_Save";
            resources.ApplyResources(this.m_MenuFile_Save, "m_MenuFile_Save");
            this.m_MenuFile_Save.Click += new System.EventHandler(this.m_MenuFile_Save_Click);
            // 
            // m_MenuFile_Exit
            // 
            this.m_MenuFile_Exit.Name = "m_MenuFile_Exit";
            resources.ApplyResources(this.m_MenuFile_Exit, "m_MenuFile_Exit");
            this.m_MenuFile_Exit.Click += new System.EventHandler(this.m_MenuFile_Exit_Click);
            // 
            // m_MenuView
            // 
            this.m_MenuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MenuView_JobDetails,
            this.toolStripSeparator1,
            this.m_MenuView_Documents,
            this.m_MenuView_Jobs});
            this.m_MenuView.Name = "m_MenuView";
            resources.ApplyResources(this.m_MenuView, "m_MenuView");
            // 
            // m_MenuView_JobDetails
            // 
            this.m_MenuView_JobDetails.Name = "m_MenuView_JobDetails";
            resources.ApplyResources(this.m_MenuView_JobDetails, "m_MenuView_JobDetails");
            this.m_MenuView_JobDetails.Click += new System.EventHandler(this.m_MenuView_JobDetails_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // m_MenuView_Documents
            // 
            this.m_MenuView_Documents.Name = "m_MenuView_Documents";
            resources.ApplyResources(this.m_MenuView_Documents, "m_MenuView_Documents");
            this.m_MenuView_Documents.Click += new System.EventHandler(this.m_MenuView_Documents_Click);
            // 
            // m_MenuView_Jobs
            // 
            this.m_MenuView_Jobs.Checked = true;
            this.m_MenuView_Jobs.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_MenuView_Jobs.Name = "m_MenuView_Jobs";
            resources.ApplyResources(this.m_MenuView_Jobs, "m_MenuView_Jobs");
            this.m_MenuView_Jobs.Click += new System.EventHandler(this.m_MenuView_Group_Click);
            // 
            // m_MenuWarning
            // 
            this.m_MenuWarning.BackColor = System.Drawing.Color.Yellow;
            this.m_MenuWarning.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MenuWarning_InvalidData});
            this.m_MenuWarning.Image = global::Nordaza.Scan.Statistics.Properties.Resources.warning;
            this.m_MenuWarning.Name = "m_MenuWarning";
            resources.ApplyResources(this.m_MenuWarning, "m_MenuWarning");
            // 
            // m_MenuWarning_InvalidData
            // 
            this.m_MenuWarning_InvalidData.Image = global::Nordaza.Scan.Statistics.Properties.Resources.warning;
            this.m_MenuWarning_InvalidData.Name = "m_MenuWarning_InvalidData";
            resources.ApplyResources(this.m_MenuWarning_InvalidData, "m_MenuWarning_InvalidData");
            this.m_MenuWarning_InvalidData.Click += new System.EventHandler(this.m_MenuWarning_InvalidData_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_StatusLabel1,
            this.m_StatusLabel2});
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            // 
            // m_StatusLabel1
            // 
            this.m_StatusLabel1.Name = "m_StatusLabel1";
            resources.ApplyResources(this.m_StatusLabel1, "m_StatusLabel1");
            // 
            // m_StatusLabel2
            // 
            this.m_StatusLabel2.Name = "m_StatusLabel2";
            resources.ApplyResources(this.m_StatusLabel2, "m_StatusLabel2");
            // 
            // ArcLogViewer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.m_AppMenu);
            this.MainMenuStrip = this.m_AppMenu;
            this.Name = "ArcLogViewer";
            this.Shown += new System.EventHandler(this.OnShown);
            this.ResizeEnd += new System.EventHandler(this.OnResizeEnd);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnHelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.m_AppMenu.ResumeLayout(false);
            this.m_AppMenu.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.MenuStrip m_AppMenu;
        private System.Windows.Forms.ToolStripMenuItem m_MenuFile;
        private System.Windows.Forms.ToolStripMenuItem m_MenuFile_Save;
        private System.Windows.Forms.ToolStripMenuItem m_MenuFile_Exit;
        private System.Windows.Forms.ToolStripMenuItem m_MenuWarning;
        private System.Windows.Forms.ToolStripMenuItem m_MenuWarning_InvalidData;
        private System.Windows.Forms.ToolStripMenuItem m_MenuView;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel m_StatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel m_StatusLabel2;
        private System.Windows.Forms.ToolStripMenuItem m_MenuView_Jobs;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem m_MenuView_Documents;
        private System.Windows.Forms.ToolStripMenuItem m_MenuFile_OpenOld;
        private System.Windows.Forms.ToolStripMenuItem m_MenuView_JobDetails;
    }
}
