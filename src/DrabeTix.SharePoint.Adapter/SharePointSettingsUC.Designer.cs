namespace DrabeTix.SharePoint.Adapter
{
	partial class SharePointSettingsUC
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
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( SharePointSettingsUC ) );
			this.btnSelectSharepointFolder = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this.txtSourceList = new System.Windows.Forms.TextBox();
			this.RBtLoginCustomUser = new System.Windows.Forms.RadioButton();
			this.RBtLoginCurrentUser = new System.Windows.Forms.RadioButton();
			this.lbPassword = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.groupBoxHierarchy = new System.Windows.Forms.GroupBox();
			this.hierarchyPanel = new System.Windows.Forms.Panel();
			this.lbHierarchy = new System.Windows.Forms.Label();
			this.cbHierarchies = new System.Windows.Forms.ComboBox();
			this.groupBoxHierarchy.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnSelectSharepointFolder
			// 
			resources.ApplyResources( this.btnSelectSharepointFolder, "btnSelectSharepointFolder" );
			this.btnSelectSharepointFolder.Name = "btnSelectSharepointFolder";
			this.btnSelectSharepointFolder.UseVisualStyleBackColor = true;
			this.btnSelectSharepointFolder.Click += new System.EventHandler( this.btnSelectSharepointFolder_Click );
			// 
			// label5
			// 
			resources.ApplyResources( this.label5, "label5" );
			this.label5.Name = "label5";
			// 
			// txtSourceList
			// 
			resources.ApplyResources( this.txtSourceList, "txtSourceList" );
			this.txtSourceList.Name = "txtSourceList";
			this.txtSourceList.ReadOnly = true;
			// 
			// RBtLoginCustomUser
			// 
			resources.ApplyResources( this.RBtLoginCustomUser, "RBtLoginCustomUser" );
			this.RBtLoginCustomUser.Name = "RBtLoginCustomUser";
			this.RBtLoginCustomUser.TabStop = true;
			this.RBtLoginCustomUser.UseVisualStyleBackColor = true;
			this.RBtLoginCustomUser.CheckedChanged += new System.EventHandler( this.RBtLoginCustomUser_CheckedChanged );
			// 
			// RBtLoginCurrentUser
			// 
			resources.ApplyResources( this.RBtLoginCurrentUser, "RBtLoginCurrentUser" );
			this.RBtLoginCurrentUser.Name = "RBtLoginCurrentUser";
			this.RBtLoginCurrentUser.TabStop = true;
			this.RBtLoginCurrentUser.UseVisualStyleBackColor = true;
			this.RBtLoginCurrentUser.CheckedChanged += new System.EventHandler( this.RBtLoginCurrentUser_CheckedChanged );
			// 
			// lbPassword
			// 
			resources.ApplyResources( this.lbPassword, "lbPassword" );
			this.lbPassword.Name = "lbPassword";
			// 
			// txtName
			// 
			resources.ApplyResources( this.txtName, "txtName" );
			this.txtName.Name = "txtName";
			this.txtName.TextChanged += new System.EventHandler( this.txtName_TextChanged );
			// 
			// txtPassword
			// 
			resources.ApplyResources( this.txtPassword, "txtPassword" );
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.UseSystemPasswordChar = true;
			this.txtPassword.TextChanged += new System.EventHandler( this.txtPassword_TextChanged );
			// 
			// groupBoxHierarchy
			// 
			resources.ApplyResources( this.groupBoxHierarchy, "groupBoxHierarchy" );
			this.groupBoxHierarchy.Controls.Add( this.hierarchyPanel );
			this.groupBoxHierarchy.Controls.Add( this.lbHierarchy );
			this.groupBoxHierarchy.Controls.Add( this.cbHierarchies );
			this.groupBoxHierarchy.Name = "groupBoxHierarchy";
			this.groupBoxHierarchy.TabStop = false;
			// 
			// hierarchyPanel
			// 
			resources.ApplyResources( this.hierarchyPanel, "hierarchyPanel" );
			this.hierarchyPanel.Name = "hierarchyPanel";
			// 
			// lbHierarchy
			// 
			resources.ApplyResources( this.lbHierarchy, "lbHierarchy" );
			this.lbHierarchy.Name = "lbHierarchy";
			// 
			// cbHierarchies
			// 
			resources.ApplyResources( this.cbHierarchies, "cbHierarchies" );
			this.cbHierarchies.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbHierarchies.FormattingEnabled = true;
			this.cbHierarchies.Name = "cbHierarchies";
			this.cbHierarchies.SelectedIndexChanged += new System.EventHandler( this.cbHierarchies_SelectedIndexChanged );
			// 
			// SharePointSettingsUC
			// 
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.groupBoxHierarchy );
			this.Controls.Add( this.RBtLoginCustomUser );
			this.Controls.Add( this.RBtLoginCurrentUser );
			this.Controls.Add( this.lbPassword );
			this.Controls.Add( this.txtName );
			this.Controls.Add( this.txtPassword );
			this.Controls.Add( this.btnSelectSharepointFolder );
			this.Controls.Add( this.label5 );
			this.Controls.Add( this.txtSourceList );
			this.Name = "SharePointSettingsUC";
			this.Load += new System.EventHandler( this.SharePointSettingsUC_Load );
			this.groupBoxHierarchy.ResumeLayout( false );
			this.groupBoxHierarchy.PerformLayout();
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		#endregion

		protected System.Windows.Forms.Button btnSelectSharepointFolder;
		protected System.Windows.Forms.Label label5;
		protected System.Windows.Forms.TextBox txtSourceList;
		protected System.Windows.Forms.RadioButton RBtLoginCustomUser;
		protected System.Windows.Forms.RadioButton RBtLoginCurrentUser;
		protected System.Windows.Forms.Label lbPassword;
		protected System.Windows.Forms.TextBox txtName;
		protected System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.GroupBox groupBoxHierarchy;
		private System.Windows.Forms.Panel hierarchyPanel;
		protected System.Windows.Forms.Label lbHierarchy;
		protected System.Windows.Forms.ComboBox cbHierarchies;
	}
}
