namespace DrabeTix.Runtime.Design
{
    partial class ModuleManagerControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModuleManagerControl));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.editMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.createProjectModuleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addExistingMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.explorerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.imageList2 = new System.Windows.Forms.ImageList(this.components);
			this.NewProjectModuleLabel = new System.Windows.Forms.LinkLabel();
			this.addExistingLabel = new System.Windows.Forms.LinkLabel();
			this.editLabel = new System.Windows.Forms.LinkLabel();
			this.listViewModules = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.contextMenuStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "component_available");
			this.imageList1.Images.SetKeyName(1, "component_NotAvailable");
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.FileName = "openFileDialog1";
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editMenuItem,
            this.createProjectModuleMenuItem,
            this.addExistingMenuItem,
            this.toolStripMenuItem1,
            this.explorerMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
			// 
			// editMenuItem
			// 
			this.editMenuItem.Name = "editMenuItem";
			resources.ApplyResources(this.editMenuItem, "editMenuItem");
			this.editMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
			// 
			// createProjectModuleMenuItem
			// 
			this.createProjectModuleMenuItem.Name = "createProjectModuleMenuItem";
			resources.ApplyResources(this.createProjectModuleMenuItem, "createProjectModuleMenuItem");
			this.createProjectModuleMenuItem.Click += new System.EventHandler(this.createProjectModuleMenuItem_Click);
			// 
			// addExistingMenuItem
			// 
			this.addExistingMenuItem.Name = "addExistingMenuItem";
			resources.ApplyResources(this.addExistingMenuItem, "addExistingMenuItem");
			this.addExistingMenuItem.Click += new System.EventHandler(this.addExistingMenuItem_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
			// 
			// explorerMenuItem
			// 
			this.explorerMenuItem.Name = "explorerMenuItem";
			resources.ApplyResources(this.explorerMenuItem, "explorerMenuItem");
			this.explorerMenuItem.Click += new System.EventHandler(this.explorerToolStripMenuItem_Click);
			// 
			// imageList2
			// 
			this.imageList2.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			resources.ApplyResources(this.imageList2, "imageList2");
			this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// NewProjectModuleLabel
			// 
			resources.ApplyResources(this.NewProjectModuleLabel, "NewProjectModuleLabel");
			this.NewProjectModuleLabel.Name = "NewProjectModuleLabel";
			this.NewProjectModuleLabel.TabStop = true;
			this.NewProjectModuleLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.NewCustomModuleLabel_LinkClicked);
			// 
			// addExistingLabel
			// 
			resources.ApplyResources(this.addExistingLabel, "addExistingLabel");
			this.addExistingLabel.Name = "addExistingLabel";
			this.addExistingLabel.TabStop = true;
			this.addExistingLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.addExistingLabel_LinkClicked);
			// 
			// editLabel
			// 
			resources.ApplyResources(this.editLabel, "editLabel");
			this.editLabel.Name = "editLabel";
			this.editLabel.TabStop = true;
			this.editLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.editLabel_LinkClicked);
			// 
			// listViewModules
			// 
			resources.ApplyResources(this.listViewModules, "listViewModules");
			this.listViewModules.BackColor = System.Drawing.Color.WhiteSmoke;
			this.listViewModules.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
			this.listViewModules.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listViewModules.HideSelection = false;
			this.listViewModules.MultiSelect = false;
			this.listViewModules.Name = "listViewModules";
			this.listViewModules.UseCompatibleStateImageBehavior = false;
			this.listViewModules.View = System.Windows.Forms.View.Details;
			this.listViewModules.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listViewModules_MouseDown);
			this.listViewModules.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listViewModules_ItemSelectionChanged);
			this.listViewModules.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listViewModules_ItemDrag);
			// 
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// txtDescription
			// 
			resources.ApplyResources(this.txtDescription, "txtDescription");
			this.txtDescription.BackColor = System.Drawing.SystemColors.Info;
			this.txtDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.ReadOnly = true;
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Image = global::DrabeTix.Runtime.Design.Properties.Resources.component_add;
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// pictureBox2
			// 
			resources.ApplyResources(this.pictureBox2, "pictureBox2");
			this.pictureBox2.Image = global::DrabeTix.Runtime.Design.Properties.Resources.component_new;
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.TabStop = false;
			// 
			// pictureBox3
			// 
			resources.ApplyResources(this.pictureBox3, "pictureBox3");
			this.pictureBox3.Image = global::DrabeTix.Runtime.Design.Properties.Resources.component_edit;
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.TabStop = false;
			// 
			// ModuleManagerControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ButtonHighlight;
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.pictureBox3);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.listViewModules);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.NewProjectModuleLabel);
			this.Controls.Add(this.editLabel);
			this.Controls.Add(this.addExistingLabel);
			this.Name = "ModuleManagerControl";
			this.Load += new System.EventHandler(this.ModuleManagementUC_Load);
			this.contextMenuStrip1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem editMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem explorerMenuItem;
        private System.Windows.Forms.ImageList imageList2;
        private System.Windows.Forms.LinkLabel NewProjectModuleLabel;
        private System.Windows.Forms.LinkLabel addExistingLabel;
        private System.Windows.Forms.LinkLabel editLabel;
        private System.Windows.Forms.ListView listViewModules;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ToolStripMenuItem createProjectModuleMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addExistingMenuItem;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox3;
    }
}
