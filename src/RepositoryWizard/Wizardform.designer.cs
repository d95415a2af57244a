namespace RepositoryWizard
{
	partial class WizardForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardForm));
			this.backgroundWorkerCheckSqlServer = new System.ComponentModel.BackgroundWorker();
			this.closeTimer = new System.Windows.Forms.Timer(this.components);
			this.wizard = new DrabeTix.Ide.WizardControl.Wizard();
			this.wizardPageWelcome = new DrabeTix.Ide.WizardControl.WizardPage();
			this.wizardPageFinish = new DrabeTix.Ide.WizardControl.WizardPage();
			this.wizardPageCreateDatabase = new DrabeTix.Ide.WizardControl.WizardPage();
			this.statusUserControlCreateTables = new RepositoryWizard.StatusUserControl();
			this.statusUserControlCreateDatabase = new RepositoryWizard.StatusUserControl();
			this.statusUserControlCheckConnection = new RepositoryWizard.StatusUserControl();
			this.wizardPageConnection = new DrabeTix.Ide.WizardControl.WizardPage();
			this.configDatabaseControl = new RepositoryWizard.ConfigDatabaseControl();
			this.wizard.SuspendLayout();
			this.wizardPageCreateDatabase.SuspendLayout();
			this.wizardPageConnection.SuspendLayout();
			this.SuspendLayout();
			// 
			// backgroundWorkerCheckSqlServer
			// 
			this.backgroundWorkerCheckSqlServer.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerCheckSqlServer_DoWork);
			this.backgroundWorkerCheckSqlServer.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerCheckSqlServer_RunWorkerCompleted);
			// 
			// closeTimer
			// 
			this.closeTimer.Interval = 2000;
			this.closeTimer.Tick += new System.EventHandler(this.closeTimer_Tick);
			// 
			// wizard
			// 
			this.wizard.Controls.Add(this.wizardPageWelcome);
			this.wizard.Controls.Add(this.wizardPageFinish);
			this.wizard.Controls.Add(this.wizardPageCreateDatabase);
			this.wizard.Controls.Add(this.wizardPageConnection);
			this.wizard.Location = new System.Drawing.Point(0, 0);
			this.wizard.Name = "wizard";
			this.wizard.Pages.AddRange(new DrabeTix.Ide.WizardControl.WizardPage[] {
            this.wizardPageWelcome,
            this.wizardPageConnection,
            this.wizardPageCreateDatabase,
            this.wizardPageFinish});
			this.wizard.Size = new System.Drawing.Size(484, 328);
			this.wizard.TabIndex = 0;
			this.wizard.WelcomeImage = RepositoryWizard.Properties.Resources.WelcomeImage;
			this.wizard.AfterSwitchPages += new DrabeTix.Ide.WizardControl.Wizard.AfterSwitchPagesEventHandler(this.wizard_AfterSwitchPages);
			// 
			// wizardPageWelcome
			// 
			this.wizardPageWelcome.Description = "Create and configure repositories database";
			this.wizardPageWelcome.Location = new System.Drawing.Point(0, 0);
			this.wizardPageWelcome.Name = "wizardPageWelcome";
			this.wizardPageWelcome.Size = new System.Drawing.Size(484, 280);
			this.wizardPageWelcome.Style = DrabeTix.Ide.WizardControl.WizardPageStyle.Welcome;
			this.wizardPageWelcome.TabIndex = 10;
			this.wizardPageWelcome.Title = "Repositories wizard";
			// 
			// wizardPageFinish
			// 
			this.wizardPageFinish.Description = "Repositories database has been created successfully.";
			this.wizardPageFinish.Location = new System.Drawing.Point(0, 0);
			this.wizardPageFinish.Name = "wizardPageFinish";
			this.wizardPageFinish.Size = new System.Drawing.Size(484, 280);
			this.wizardPageFinish.Style = DrabeTix.Ide.WizardControl.WizardPageStyle.Finish;
			this.wizardPageFinish.TabIndex = 11;
			// 
			// wizardPageCreateDatabase
			// 
			this.wizardPageCreateDatabase.Controls.Add(this.statusUserControlCreateTables);
			this.wizardPageCreateDatabase.Controls.Add(this.statusUserControlCreateDatabase);
			this.wizardPageCreateDatabase.Controls.Add(this.statusUserControlCheckConnection);
			this.wizardPageCreateDatabase.Description = "Create database and tables";
			this.wizardPageCreateDatabase.Location = new System.Drawing.Point(0, 0);
			this.wizardPageCreateDatabase.Name = "wizardPageCreateDatabase";
			this.wizardPageCreateDatabase.Size = new System.Drawing.Size(428, 208);
			this.wizardPageCreateDatabase.TabIndex = 14;
			this.wizardPageCreateDatabase.Title = "Repositories";
			// 
			// statusUserControlCreateTables
			// 
			this.statusUserControlCreateTables.BackColor = System.Drawing.SystemColors.Control;
			this.statusUserControlCreateTables.Description = "Create tables";
			this.statusUserControlCreateTables.Location = new System.Drawing.Point(3, 185);
			this.statusUserControlCreateTables.Name = "statusUserControlCreateTables";
			this.statusUserControlCreateTables.Result = "";
			this.statusUserControlCreateTables.Size = new System.Drawing.Size(358, 51);
			this.statusUserControlCreateTables.TabIndex = 2;
			// 
			// statusUserControlCreateDatabase
			// 
			this.statusUserControlCreateDatabase.BackColor = System.Drawing.SystemColors.Control;
			this.statusUserControlCreateDatabase.Description = "Create database";
			this.statusUserControlCreateDatabase.Location = new System.Drawing.Point(3, 128);
			this.statusUserControlCreateDatabase.Name = "statusUserControlCreateDatabase";
			this.statusUserControlCreateDatabase.Result = "";
			this.statusUserControlCreateDatabase.Size = new System.Drawing.Size(358, 51);
			this.statusUserControlCreateDatabase.TabIndex = 1;
			// 
			// statusUserControlCheckConnection
			// 
			this.statusUserControlCheckConnection.BackColor = System.Drawing.SystemColors.Control;
			this.statusUserControlCheckConnection.Description = "Check connection";
			this.statusUserControlCheckConnection.Location = new System.Drawing.Point(3, 71);
			this.statusUserControlCheckConnection.Name = "statusUserControlCheckConnection";
			this.statusUserControlCheckConnection.Result = "";
			this.statusUserControlCheckConnection.Size = new System.Drawing.Size(358, 51);
			this.statusUserControlCheckConnection.TabIndex = 0;
			// 
			// wizardPageConnection
			// 
			this.wizardPageConnection.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.wizardPageConnection.Controls.Add(this.configDatabaseControl);
			this.wizardPageConnection.Description = "Select SQL server";
			this.wizardPageConnection.Location = new System.Drawing.Point(0, 0);
			this.wizardPageConnection.Name = "wizardPageConnection";
			this.wizardPageConnection.Size = new System.Drawing.Size(428, 208);
			this.wizardPageConnection.TabIndex = 13;
			this.wizardPageConnection.Title = "Server";
			// 
			// configDatabaseControl
			// 
			this.configDatabaseControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.configDatabaseControl.Location = new System.Drawing.Point(0, 66);
			this.configDatabaseControl.Name = "configDatabaseControl";
			this.configDatabaseControl.Size = new System.Drawing.Size(316, 142);
			this.configDatabaseControl.TabIndex = 0;
			// 
			// WizardForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(484, 328);
			this.Controls.Add(this.wizard);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "WizardForm";
			this.Text = "Repositories Database Wizard";
			this.Load += new System.EventHandler(this.WizardForm_Load);
			this.wizard.ResumeLayout(false);
			this.wizardPageCreateDatabase.ResumeLayout(false);
			this.wizardPageConnection.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
