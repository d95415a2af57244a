using System.Windows.Forms;
using System.Resources;
using DrabeTix.Runtime.Link.Connectors.SAP;
namespace DrabeTix.Runtime.Link.Connectors.SAP
{
    partial class SAPLoginControl
    {
        private System.ComponentModel.IContainer components;
        private TextBox textBox_SapLanguage;
        private TextBox textBox_SapClient;
        private TextBox textBox_SapPassword;
        private TextBox textBox_SapUsername;
        private Label label_SapLanguage;
        private Label label_SapPassword;
        private Label label_SapUsername;
        private Label label_SapSystems;
        private ComboBox comboBox_SapSystems;
        private BindingSource sapLogonDestinationBindingSource;
        private Button button_CheckLogin;
        private LinkLabel linkLabel_ShowAdvanced;
        private Panel panel_User;
        private Label label_SapClient;
        private CheckBox cb_ticketHandling;
        private Label lb_ticketIssuerUrl;
        private TextBox tb_ticketIssuerUrl;
        private Panel panel1;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SAPLoginControl));
            this.textBox_SapLanguage = new System.Windows.Forms.TextBox();
            this.sapLogonDestinationBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.textBox_SapClient = new System.Windows.Forms.TextBox();
            this.textBox_SapPassword = new System.Windows.Forms.TextBox();
            this.textBox_SapUsername = new System.Windows.Forms.TextBox();
            this.label_SapLanguage = new System.Windows.Forms.Label();
            this.label_SapPassword = new System.Windows.Forms.Label();
            this.label_SapUsername = new System.Windows.Forms.Label();
            this.label_SapSystems = new System.Windows.Forms.Label();
            this.comboBox_SapSystems = new System.Windows.Forms.ComboBox();
            this.button_CheckLogin = new System.Windows.Forms.Button();
            this.linkLabel_ShowAdvanced = new System.Windows.Forms.LinkLabel();
            this.panel_User = new System.Windows.Forms.Panel();
            this.lb_ticketIssuerUrl = new System.Windows.Forms.Label();
            this.label_SapClient = new System.Windows.Forms.Label();
            this.tb_ticketIssuerUrl = new System.Windows.Forms.TextBox();
            this.cb_ticketHandling = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.sapLogonDestinationBindingSource)).BeginInit();
            this.panel_User.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBox_SapLanguage
            // 
            resources.ApplyResources(this.textBox_SapLanguage, "textBox_SapLanguage");
            this.textBox_SapLanguage.Name = "textBox_SapLanguage";
            this.textBox_SapLanguage.TextChanged += new System.EventHandler(this.textBox_SapLanguage_TextChanged);
            // 
            // sapLogonDestinationBindingSource
            // 
            this.sapLogonDestinationBindingSource.AllowNew = false;
            // 
            // textBox_SapClient
            // 
            resources.ApplyResources(this.textBox_SapClient, "textBox_SapClient");
            this.textBox_SapClient.Name = "textBox_SapClient";
            this.textBox_SapClient.TextChanged += new System.EventHandler(this.textBox_SapClient_TextChanged);
            // 
            // textBox_SapPassword
            // 
            resources.ApplyResources(this.textBox_SapPassword, "textBox_SapPassword");
            this.textBox_SapPassword.Name = "textBox_SapPassword";
            this.textBox_SapPassword.TextChanged += new System.EventHandler(this.textBox_SapPassword_TextChanged);
            // 
            // textBox_SapUsername
            // 
            resources.ApplyResources(this.textBox_SapUsername, "textBox_SapUsername");
            this.textBox_SapUsername.Name = "textBox_SapUsername";
            this.textBox_SapUsername.TextChanged += new System.EventHandler(this.textBox_SapUsername_TextChanged);
            // 
            // label_SapLanguage
            // 
            resources.ApplyResources(this.label_SapLanguage, "label_SapLanguage");
            this.label_SapLanguage.Name = "label_SapLanguage";
            // 
            // label_SapPassword
            // 
            resources.ApplyResources(this.label_SapPassword, "label_SapPassword");
            this.label_SapPassword.Name = "label_SapPassword";
            // 
            // label_SapUsername
            // 
            resources.ApplyResources(this.label_SapUsername, "label_SapUsername");
            this.label_SapUsername.Name = "label_SapUsername";
            // 
            // label_SapSystems
            // 
            resources.ApplyResources(this.label_SapSystems, "label_SapSystems");
            this.label_SapSystems.Name = "label_SapSystems";
            // 
            // comboBox_SapSystems
            // 
            resources.ApplyResources(this.comboBox_SapSystems, "comboBox_SapSystems");
            this.comboBox_SapSystems.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_SapSystems.Name = "comboBox_SapSystems";
            this.comboBox_SapSystems.SelectedIndexChanged += new System.EventHandler(this.comboBox_SapSystems_SelectedIndexChanged);
            // 
            // button_CheckLogin
            // 
            resources.ApplyResources(this.button_CheckLogin, "button_CheckLogin");
            this.button_CheckLogin.Name = "button_CheckLogin";
            this.button_CheckLogin.UseVisualStyleBackColor = true;
            this.button_CheckLogin.Click += new System.EventHandler(this.button_Test_Click);
            // 
            // linkLabel_ShowAdvanced
            // 
            resources.ApplyResources(this.linkLabel_ShowAdvanced, "linkLabel_ShowAdvanced");
            this.linkLabel_ShowAdvanced.Name = "linkLabel_ShowAdvanced";
            this.linkLabel_ShowAdvanced.TabStop = true;
            this.linkLabel_ShowAdvanced.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_ShowAdvanced_LinkClicked);
            // 
            // panel_User
            // 
            resources.ApplyResources(this.panel_User, "panel_User");
            this.panel_User.Controls.Add(this.lb_ticketIssuerUrl);
            this.panel_User.Controls.Add(this.label_SapUsername);
            this.panel_User.Controls.Add(this.button_CheckLogin);
            this.panel_User.Controls.Add(this.textBox_SapUsername);
            this.panel_User.Controls.Add(this.label_SapPassword);
            this.panel_User.Controls.Add(this.label_SapClient);
            this.panel_User.Controls.Add(this.label_SapLanguage);
            this.panel_User.Controls.Add(this.textBox_SapPassword);
            this.panel_User.Controls.Add(this.textBox_SapClient);
            this.panel_User.Controls.Add(this.textBox_SapLanguage);
            this.panel_User.Controls.Add(this.tb_ticketIssuerUrl);
            this.panel_User.Name = "panel_User";
            // 
            // lb_ticketIssuerUrl
            // 
            resources.ApplyResources(this.lb_ticketIssuerUrl, "lb_ticketIssuerUrl");
            this.lb_ticketIssuerUrl.Name = "lb_ticketIssuerUrl";
            // 
            // label_SapClient
            // 
            resources.ApplyResources(this.label_SapClient, "label_SapClient");
            this.label_SapClient.Name = "label_SapClient";
            // 
            // tb_ticketIssuerUrl
            // 
            resources.ApplyResources(this.tb_ticketIssuerUrl, "tb_ticketIssuerUrl");
            this.tb_ticketIssuerUrl.Name = "tb_ticketIssuerUrl";
            this.tb_ticketIssuerUrl.TextChanged += new System.EventHandler(this.Tb_ticketIssuerUrl_TextChanged);
            // 
            // cb_ticketHandling
            // 
            resources.ApplyResources(this.cb_ticketHandling, "cb_ticketHandling");
            this.cb_ticketHandling.Name = "cb_ticketHandling";
            this.cb_ticketHandling.UseVisualStyleBackColor = true;
            this.cb_ticketHandling.CheckedChanged += new System.EventHandler(this.cb_ticketHandling_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.comboBox_SapSystems);
            this.panel1.Controls.Add(this.label_SapSystems);
            this.panel1.Controls.Add(this.cb_ticketHandling);
            this.panel1.Controls.Add(this.linkLabel_ShowAdvanced);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // SAPLoginControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel_User);
            this.Name = "SAPLoginControl";
            this.Load += new System.EventHandler(this.SAPLoginControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.sapLogonDestinationBindingSource)).EndInit();
            this.panel_User.ResumeLayout(false);
            this.panel_User.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
