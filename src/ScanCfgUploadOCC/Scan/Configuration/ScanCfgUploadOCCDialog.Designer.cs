namespace Scan.Configuration
{
	partial class ScanCfgUploadOCCDialog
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
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScanCfgUploadOCCDialog));
			this.lblConfigurationServer = new System.Windows.Forms.Label();
			this.lblCaptureCenterServer = new System.Windows.Forms.Label();
			this.lbConfigurations = new System.Windows.Forms.ListBox();
			this.lblAvailableConfigs = new System.Windows.Forms.Label();
			this.lblDownload = new System.Windows.Forms.Label();
			this.btnDownload = new System.Windows.Forms.Button();
			this.btnRefresh = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.lblActiveConfiguration = new System.Windows.Forms.Label();
			this.lblConfigurationName = new System.Windows.Forms.Label();
			this.btnUpload = new System.Windows.Forms.Button();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.btnClose = new System.Windows.Forms.Button();
			this.lblPort = new System.Windows.Forms.Label();
			this.lblServerPort = new System.Windows.Forms.Label();
			this.comboBoxUploadConfiguration = new System.Windows.Forms.ComboBox();
			this.lblRemoveConfig = new System.Windows.Forms.Label();
			this.btnRemove = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.btnHelp = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.SuspendLayout();
			// 
			// lblConfigurationServer
			// 
			resources.ApplyResources(this.lblConfigurationServer, "lblConfigurationServer");
			this.lblConfigurationServer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblConfigurationServer.Name = "lblConfigurationServer";
			// 
			// lblCaptureCenterServer
			// 
			resources.ApplyResources(this.lblCaptureCenterServer, "lblCaptureCenterServer");
			this.lblCaptureCenterServer.Name = "lblCaptureCenterServer";
			// 
			// lbConfigurations
			// 
			resources.ApplyResources(this.lbConfigurations, "lbConfigurations");
			this.lbConfigurations.FormattingEnabled = true;
			this.lbConfigurations.Items.AddRange(new object[] {
			resources.GetString("lbConfigurations.Items")});
			this.lbConfigurations.Name = "lbConfigurations";
			// 
			// lblAvailableConfigs
			// 
			resources.ApplyResources(this.lblAvailableConfigs, "lblAvailableConfigs");
			this.lblAvailableConfigs.Name = "lblAvailableConfigs";
			// 
			// lblDownload
			// 
			resources.ApplyResources(this.lblDownload, "lblDownload");
			this.lblDownload.Name = "lblDownload";
			// 
			// btnDownload
			// 
			resources.ApplyResources(this.btnDownload, "btnDownload");
			this.btnDownload.Name = "btnDownload";
			this.btnDownload.UseVisualStyleBackColor = true;
			this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
			// 
			// btnRefresh
			// 
			resources.ApplyResources(this.btnRefresh, "btnRefresh");
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.UseVisualStyleBackColor = true;
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// groupBox2
			// 
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.BackColor = System.Drawing.SystemColors.Control;
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// lblActiveConfiguration
			// 
			resources.ApplyResources(this.lblActiveConfiguration, "lblActiveConfiguration");
			this.lblActiveConfiguration.Name = "lblActiveConfiguration";
			// 
			// lblConfigurationName
			// 
			resources.ApplyResources(this.lblConfigurationName, "lblConfigurationName");
			this.lblConfigurationName.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblConfigurationName.Name = "lblConfigurationName";
			// 
			// btnUpload
			// 
			resources.ApplyResources(this.btnUpload, "btnUpload");
			this.btnUpload.Name = "btnUpload";
			this.btnUpload.UseVisualStyleBackColor = true;
			this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
			// 
			// groupBox3
			// 
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.BackColor = System.Drawing.SystemColors.Control;
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// btnClose
			// 
			resources.ApplyResources(this.btnClose, "btnClose");
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Name = "btnClose";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// lblPort
			// 
			resources.ApplyResources(this.lblPort, "lblPort");
			this.lblPort.Name = "lblPort";
			// 
			// lblServerPort
			// 
			resources.ApplyResources(this.lblServerPort, "lblServerPort");
			this.lblServerPort.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblServerPort.Name = "lblServerPort";
			// 
			// comboBoxUploadConfiguration
			// 
			resources.ApplyResources(this.comboBoxUploadConfiguration, "comboBoxUploadConfiguration");
			this.comboBoxUploadConfiguration.FormattingEnabled = true;
			this.comboBoxUploadConfiguration.Name = "comboBoxUploadConfiguration";
			this.toolTip1.SetToolTip(this.comboBoxUploadConfiguration, resources.GetString("comboBoxUploadConfiguration.ToolTip"));
			// 
			// lblRemoveConfig
			// 
			resources.ApplyResources(this.lblRemoveConfig, "lblRemoveConfig");
			this.lblRemoveConfig.Name = "lblRemoveConfig";
			// 
			// btnRemove
			// 
			resources.ApplyResources(this.btnRemove, "btnRemove");
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.UseVisualStyleBackColor = true;
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// toolTip1
			// 
			this.toolTip1.AutoPopDelay = 10000;
			this.toolTip1.InitialDelay = 500;
			this.toolTip1.ReshowDelay = 100;
			// 
			// btnHelp
			// 
			resources.ApplyResources(this.btnHelp, "btnHelp");
			this.btnHelp.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.BackColor = System.Drawing.SystemColors.Control;
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// ScanCfgUploadOCCDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.comboBoxUploadConfiguration);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnUpload);
			this.Controls.Add(this.lblActiveConfiguration);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.btnRefresh);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.btnDownload);
			this.Controls.Add(this.lblRemoveConfig);
			this.Controls.Add(this.lblDownload);
			this.Controls.Add(this.lblConfigurationName);
			this.Controls.Add(this.lblServerPort);
			this.Controls.Add(this.lblConfigurationServer);
			this.Controls.Add(this.lblPort);
			this.Controls.Add(this.lblCaptureCenterServer);
			this.Controls.Add(this.lbConfigurations);
			this.Controls.Add(this.lblAvailableConfigs);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ScanCfgUploadOCCDialog";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(this.ScanCfgUploadOCCDialog_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label lblConfigurationServer;
		private System.Windows.Forms.Label lblCaptureCenterServer;
		private System.Windows.Forms.ListBox lbConfigurations;
		private System.Windows.Forms.Label lblAvailableConfigs;
		private System.Windows.Forms.Label lblDownload;
		private System.Windows.Forms.Button btnDownload;
		private System.Windows.Forms.Button btnRefresh;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label lblActiveConfiguration;
		private System.Windows.Forms.Label lblConfigurationName;
		private System.Windows.Forms.Button btnUpload;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Label lblPort;
		private System.Windows.Forms.Label lblServerPort;
		private System.Windows.Forms.ComboBox comboBoxUploadConfiguration;
		private System.Windows.Forms.Label lblRemoveConfig;
		private System.Windows.Forms.Button btnRemove;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.GroupBox groupBox1;
	}
}
