namespace DrabeTix.Modules.Art.ClassifyAnalysis
{
    partial class ClassifyAnalysisForm
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelButtons = new System.Windows.Forms.Panel();
            this.btnExport = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.tabControlViews = new System.Windows.Forms.TabControl();
            this.tabPageClusters = new System.Windows.Forms.TabPage();
            this.clusterView = new DrabeTix.Modules.Art.ClassifyAnalysis.ClusterView();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorkerRemoveAllInsertedCenters = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorkerRemoveAllUnusedCenters = new System.ComponentModel.BackgroundWorker();
            this.panelButtons.SuspendLayout();
            this.tabControlViews.SuspendLayout();
            this.tabPageClusters.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.btnExport);
            this.panelButtons.Controls.Add(this.buttonCancel);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(0, 675);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(896, 43);
            this.panelButtons.TabIndex = 0;
            // 
            // btnExport
            // 
            this.btnExport.Location = new System.Drawing.Point(12, 10);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(160, 25);
            this.btnExport.TabIndex = 2;
            this.btnExport.Text = "Export results to folder";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(804, 10);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(80, 25);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Exit";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // tabControlViews
            // 
            this.tabControlViews.Controls.Add(this.tabPageClusters);
            this.tabControlViews.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlViews.Location = new System.Drawing.Point(0, 0);
            this.tabControlViews.Name = "tabControlViews";
            this.tabControlViews.SelectedIndex = 0;
            this.tabControlViews.Size = new System.Drawing.Size(896, 675);
            this.tabControlViews.TabIndex = 1;
            // 
            // tabPageClusters
            // 
            this.tabPageClusters.Controls.Add(this.clusterView);
            this.tabPageClusters.Location = new System.Drawing.Point(4, 22);
            this.tabPageClusters.Name = "tabPageClusters";
            this.tabPageClusters.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageClusters.Size = new System.Drawing.Size(888, 649);
            this.tabPageClusters.TabIndex = 0;
            this.tabPageClusters.Text = "Clusters";
            this.tabPageClusters.UseVisualStyleBackColor = true;
            // 
            // clusterView
            // 
            this.clusterView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.clusterView.Location = new System.Drawing.Point(3, 3);
            this.clusterView.Name = "clusterView";
            this.clusterView.Size = new System.Drawing.Size(882, 643);
            this.clusterView.TabIndex = 0;
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
            // 
            // backgroundWorkerRemoveAllInsertedCenters
            // 
            this.backgroundWorkerRemoveAllInsertedCenters.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerRemoveAllInsertedCenters_DoWork);
            this.backgroundWorkerRemoveAllInsertedCenters.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerRemoveAllInsertedCenters_RunWorkerCompleted);
            // 
            // backgroundWorkerRemoveAllUnusedCenters
            // 
            this.backgroundWorkerRemoveAllUnusedCenters.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerRemoveAllUnusedCenters_DoWork);
            this.backgroundWorkerRemoveAllUnusedCenters.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerRemoveAllUnusedCenters_RunWorkerCompleted);
            // 
            // ClassifyAnalysisForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(896, 718);
            this.Controls.Add(this.tabControlViews);
            this.Controls.Add(this.panelButtons);
            this.Name = "ClassifyAnalysisForm";
            this.Text = "Classification Analysis";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ClassifyAnalysisForm_FormClosing);
            this.Shown += new System.EventHandler(this.ClassifyAnalysisForm_Shown);
            this.panelButtons.ResumeLayout(false);
            this.tabControlViews.ResumeLayout(false);
            this.tabPageClusters.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.TabControl tabControlViews;
        private System.Windows.Forms.TabPage tabPageClusters;
        private ClusterView clusterView;
        private System.ComponentModel.BackgroundWorker backgroundWorker;
        private System.ComponentModel.BackgroundWorker backgroundWorkerRemoveAllInsertedCenters;
        private System.ComponentModel.BackgroundWorker backgroundWorkerRemoveAllUnusedCenters;
        private System.Windows.Forms.Button btnExport;
    }
}
