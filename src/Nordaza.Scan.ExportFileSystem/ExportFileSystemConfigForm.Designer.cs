namespace Nordaza.Scan.ExportFileSystem
{
	partial class ExportFileSystemConfigForm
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
			this.lblBaseFolder = new System.Windows.Forms.Label();
			this.lblSubFolder = new System.Windows.Forms.Label();
			this.lblDocName = new System.Windows.Forms.Label();
			this.chbOverwriteFiles = new System.Windows.Forms.CheckBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnAdvanced = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.tbBaseFolder = new System.Windows.Forms.TextBox();
			this.btnBaseFolderBrowse = new System.Windows.Forms.Button();
			this.tbSubFolder = new System.Windows.Forms.TextBox();
			this.tbDocName = new System.Windows.Forms.TextBox();
			this.btnSubFolderInsert = new System.Windows.Forms.Button();
			this.btnDocNameInsert = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblBaseFolder
			// 
			this.lblBaseFolder.AutoSize = true;
			this.lblBaseFolder.Location = new System.Drawing.Point(11, 16);
			this.lblBaseFolder.Name = "lblBaseFolder";
			this.lblBaseFolder.Size = new System.Drawing.Size(66, 13);
			this.lblBaseFolder.TabIndex = 0;
			this.lblBaseFolder.Text = "&Base Folder:";
			// 
			// lblSubFolder
			// 
			this.lblSubFolder.AutoSize = true;
			this.lblSubFolder.Location = new System.Drawing.Point(11, 67);
			this.lblSubFolder.Name = "lblSubFolder";
			this.lblSubFolder.Size = new System.Drawing.Size(99, 13);
			this.lblSubFolder.TabIndex = 3;
			this.lblSubFolder.Text = "&Dynamic Subfolder:";
			// 
			// lblDocName
			// 
			this.lblDocName.AutoSize = true;
			this.lblDocName.Location = new System.Drawing.Point(11, 118);
			this.lblDocName.Name = "lblDocName";
			this.lblDocName.Size = new System.Drawing.Size(90, 13);
			this.lblDocName.TabIndex = 6;
			this.lblDocName.Text = "Document &Name:";
			// 
			// chbOverwriteFiles
			// 
			this.chbOverwriteFiles.AutoSize = true;
			this.chbOverwriteFiles.Location = new System.Drawing.Point(13, 171);
			this.chbOverwriteFiles.Name = "chbOverwriteFiles";
			this.chbOverwriteFiles.Size = new System.Drawing.Size(134, 17);
			this.chbOverwriteFiles.TabIndex = 9;
			this.chbOverwriteFiles.Text = "&Overwrite Existing Files";
			this.chbOverwriteFiles.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(134, 236);
			this.btnOK.Margin = new System.Windows.Forms.Padding(2);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 10;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(216, 236);
			this.btnCancel.Margin = new System.Windows.Forms.Padding(2);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 11;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnAdvanced
			// 
			this.btnAdvanced.Location = new System.Drawing.Point(298, 236);
			this.btnAdvanced.Margin = new System.Windows.Forms.Padding(2);
			this.btnAdvanced.Name = "btnAdvanced";
			this.btnAdvanced.Size = new System.Drawing.Size(75, 23);
			this.btnAdvanced.TabIndex = 12;
			this.btnAdvanced.Text = "&Advanced...";
			this.btnAdvanced.UseVisualStyleBackColor = true;
			this.btnAdvanced.Click += new System.EventHandler(this.btnAdvanced_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Location = new System.Drawing.Point(380, 236);
			this.btnHelp.Margin = new System.Windows.Forms.Padding(2);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(75, 23);
			this.btnHelp.TabIndex = 13;
			this.btnHelp.Text = "Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// tbBaseFolder
			// 
			this.tbBaseFolder.Location = new System.Drawing.Point(13, 33);
			this.tbBaseFolder.Name = "tbBaseFolder";
			this.tbBaseFolder.Size = new System.Drawing.Size(359, 20);
			this.tbBaseFolder.TabIndex = 1;
			// 
			// btnBaseFolderBrowse
			// 
			this.btnBaseFolderBrowse.Location = new System.Drawing.Point(380, 32);
			this.btnBaseFolderBrowse.Name = "btnBaseFolderBrowse";
			this.btnBaseFolderBrowse.Size = new System.Drawing.Size(75, 23);
			this.btnBaseFolderBrowse.TabIndex = 2;
			this.btnBaseFolderBrowse.Text = "B&rowse...";
			this.btnBaseFolderBrowse.UseVisualStyleBackColor = true;
			this.btnBaseFolderBrowse.Click += new System.EventHandler(this.btnBaseFolderBrowse_Click);
			// 
			// tbSubFolder
			// 
			this.tbSubFolder.Location = new System.Drawing.Point(13, 84);
			this.tbSubFolder.Name = "tbSubFolder";
			this.tbSubFolder.Size = new System.Drawing.Size(359, 20);
			this.tbSubFolder.TabIndex = 4;
			// 
			// tbDocName
			// 
			this.tbDocName.Location = new System.Drawing.Point(13, 135);
			this.tbDocName.Name = "tbDocName";
			this.tbDocName.Size = new System.Drawing.Size(359, 20);
			this.tbDocName.TabIndex = 7;
			this.tbDocName.TextChanged += new System.EventHandler(this.tbDocName_TextChanged);
			// 
			// btnSubFolderInsert
			// 
			this.btnSubFolderInsert.Location = new System.Drawing.Point(380, 83);
			this.btnSubFolderInsert.Name = "btnSubFolderInsert";
			this.btnSubFolderInsert.Size = new System.Drawing.Size(75, 23);
			this.btnSubFolderInsert.TabIndex = 5;
			this.btnSubFolderInsert.Text = "&Insert >";
			this.btnSubFolderInsert.UseVisualStyleBackColor = true;
			this.btnSubFolderInsert.Click += new System.EventHandler(this.btnSubFolderInsert_Click);
			// 
			// btnDocNameInsert
			// 
			this.btnDocNameInsert.Location = new System.Drawing.Point(380, 134);
			this.btnDocNameInsert.Name = "btnDocNameInsert";
			this.btnDocNameInsert.Size = new System.Drawing.Size(75, 23);
			this.btnDocNameInsert.TabIndex = 8;
			this.btnDocNameInsert.Text = "In&sert >";
			this.btnDocNameInsert.UseVisualStyleBackColor = true;
			this.btnDocNameInsert.Click += new System.EventHandler(this.btnDocNameInsert_Click);
			// 
			// ExportFileSystemConfigForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(465, 269);
			this.Controls.Add(this.btnDocNameInsert);
			this.Controls.Add(this.btnSubFolderInsert);
			this.Controls.Add(this.tbDocName);
			this.Controls.Add(this.tbSubFolder);
			this.Controls.Add(this.btnBaseFolderBrowse);
			this.Controls.Add(this.tbBaseFolder);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnAdvanced);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.chbOverwriteFiles);
			this.Controls.Add(this.lblDocName);
			this.Controls.Add(this.lblSubFolder);
			this.Controls.Add(this.lblBaseFolder);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Margin = new System.Windows.Forms.Padding(2);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExportFileSystemConfigForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Configure Export to File System";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label lblBaseFolder;
		private System.Windows.Forms.Label lblSubFolder;
		private System.Windows.Forms.Label lblDocName;
		private System.Windows.Forms.CheckBox chbOverwriteFiles;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnAdvanced;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.TextBox tbBaseFolder;
		private System.Windows.Forms.Button btnBaseFolderBrowse;
		private System.Windows.Forms.TextBox tbSubFolder;
		private System.Windows.Forms.TextBox tbDocName;
		private System.Windows.Forms.Button btnSubFolderInsert;
		private System.Windows.Forms.Button btnDocNameInsert;
	}
}
