namespace DrabeTix.Modules.Art.ClassifyAnalysis
{
    partial class ClusterView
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

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.treeViewClusters = new System.Windows.Forms.TreeView();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.propertyGridDocument = new System.Windows.Forms.PropertyGrid();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.checkBoxShowCenter = new System.Windows.Forms.CheckBox();
            this.panelDocument = new System.Windows.Forms.Panel();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeViewClusters
            // 
            this.treeViewClusters.Dock = System.Windows.Forms.DockStyle.Left;
            this.treeViewClusters.HideSelection = false;
            this.treeViewClusters.Location = new System.Drawing.Point(0, 0);
            this.treeViewClusters.Name = "treeViewClusters";
            this.treeViewClusters.Size = new System.Drawing.Size(165, 641);
            this.treeViewClusters.TabIndex = 0;
            this.treeViewClusters.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewClusters_AfterSelect);
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(165, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 641);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // propertyGridDocument
            // 
            this.propertyGridDocument.Dock = System.Windows.Forms.DockStyle.Top;
            this.propertyGridDocument.Location = new System.Drawing.Point(168, 0);
            this.propertyGridDocument.Name = "propertyGridDocument";
            this.propertyGridDocument.Size = new System.Drawing.Size(508, 201);
            this.propertyGridDocument.TabIndex = 2;
            // 
            // splitter2
            // 
            this.splitter2.Cursor = System.Windows.Forms.Cursors.HSplit;
            this.splitter2.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter2.Location = new System.Drawing.Point(168, 201);
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new System.Drawing.Size(508, 5);
            this.splitter2.TabIndex = 3;
            this.splitter2.TabStop = false;
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.checkBoxShowCenter);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(168, 609);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(508, 32);
            this.panelButtons.TabIndex = 4;
            // 
            // checkBoxShowCenter
            // 
            this.checkBoxShowCenter.AutoSize = true;
            this.checkBoxShowCenter.Location = new System.Drawing.Point(8, 10);
            this.checkBoxShowCenter.Name = "checkBoxShowCenter";
            this.checkBoxShowCenter.Size = new System.Drawing.Size(87, 17);
            this.checkBoxShowCenter.TabIndex = 0;
            this.checkBoxShowCenter.Text = "Show Center";
            this.checkBoxShowCenter.UseVisualStyleBackColor = true;
            this.checkBoxShowCenter.CheckedChanged += new System.EventHandler(this.checkBoxShowCenter_CheckedChanged);
            // 
            // panelDocument
            // 
            this.panelDocument.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDocument.Location = new System.Drawing.Point(168, 206);
            this.panelDocument.Name = "panelDocument";
            this.panelDocument.Size = new System.Drawing.Size(508, 403);
            this.panelDocument.TabIndex = 5;
            // 
            // ClusterView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelDocument);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.splitter2);
            this.Controls.Add(this.propertyGridDocument);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.treeViewClusters);
            this.Name = "ClusterView";
            this.Size = new System.Drawing.Size(676, 641);
            this.panelButtons.ResumeLayout(false);
            this.panelButtons.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TreeView treeViewClusters;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.PropertyGrid propertyGridDocument;
        private System.Windows.Forms.Splitter splitter2;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Panel panelDocument;
        private System.Windows.Forms.CheckBox checkBoxShowCenter;
    }
}
