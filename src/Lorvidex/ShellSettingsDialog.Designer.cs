#region Using directives

using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

#endregion

namespace Lorvidex
{
    #region Class ShellSettingsDialog

    /// <summary>
    /// ShellSettingsDialog.
    /// </summary>
    public partial class ShellSettingsDialog
    {

        #region Used Controls

        private Button buttonCancel;
        private Button buttonOK;
        private Panel groupBox1;
        private Panel groupBox2;
        private CheckBox cbSAPValiInCust;
        private Button button1;
        private Button button2;
        private CheckBox cbCliclToSubmitC;
        private CheckBox cbClickToSubmitV;
        private TextBox textBox1;
        private CheckBox cbTabKey;
        private LinkLabel linkLabel1;
        private ToolTip toolTip1;
        private CheckBox cbDeactivatePolling;
        private Label label1;
        private ComboBox cmb_Language;
        private Label label2;

        #endregion
        #region Private Fields (5)

        /// <summary>
        /// The IContainer object.
        /// </summary>
        private IContainer components = null;

        #endregion Private Fields

        #region Public Methods (1)

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"><tt>true</tt> if managed resources should be disposed; otherwise, <tt>false</tt>.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Public Methods

        #region Private Methods (1)

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShellSettingsDialog));
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.Panel();
			this.cbCliclToSubmitC = new System.Windows.Forms.CheckBox();
			this.cbSAPValiInCust = new System.Windows.Forms.CheckBox();
			this.groupBox2 = new System.Windows.Forms.Panel();
			this.cmb_Language = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.cbDeactivatePolling = new System.Windows.Forms.CheckBox();
			this.cbClickToSubmitV = new System.Windows.Forms.CheckBox();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.cbTabKey = new System.Windows.Forms.CheckBox();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.cbCliclToSubmitC);
			this.groupBox1.Controls.Add(this.cbSAPValiInCust);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			// 
			// cbCliclToSubmitC
			// 
			resources.ApplyResources(this.cbCliclToSubmitC, "cbCliclToSubmitC");
			this.cbCliclToSubmitC.Name = "cbCliclToSubmitC";
			this.cbCliclToSubmitC.UseVisualStyleBackColor = true;
			// 
			// cbSAPValiInCust
			// 
			resources.ApplyResources(this.cbSAPValiInCust, "cbSAPValiInCust");
			this.cbSAPValiInCust.Name = "cbSAPValiInCust";
			this.cbSAPValiInCust.UseVisualStyleBackColor = true;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.cmb_Language);
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Controls.Add(this.cbDeactivatePolling);
			this.groupBox2.Controls.Add(this.cbClickToSubmitV);
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			// 
			// cmb_Language
			// 
			this.cmb_Language.FormattingEnabled = true;
			resources.ApplyResources(this.cmb_Language, "cmb_Language");
			this.cmb_Language.Name = "cmb_Language";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// cbDeactivatePolling
			// 
			resources.ApplyResources(this.cbDeactivatePolling, "cbDeactivatePolling");
			this.cbDeactivatePolling.Name = "cbDeactivatePolling";
			this.cbDeactivatePolling.UseVisualStyleBackColor = true;
			// 
			// cbClickToSubmitV
			// 
			resources.ApplyResources(this.cbClickToSubmitV, "cbClickToSubmitV");
			this.cbClickToSubmitV.Name = "cbClickToSubmitV";
			this.cbClickToSubmitV.UseVisualStyleBackColor = true;
			// 
			// textBox1
			// 
			resources.ApplyResources(this.textBox1, "textBox1");
			this.textBox1.Name = "textBox1";
			this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
			this.textBox1.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.textBox1_PreviewKeyDown);
			// 
			// button1
			// 
			resources.ApplyResources(this.button1, "button1");
			this.button1.Name = "button1";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			resources.ApplyResources(this.button2, "button2");
			this.button2.Name = "button2";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// cbTabKey
			// 
			resources.ApplyResources(this.cbTabKey, "cbTabKey");
			this.cbTabKey.Name = "cbTabKey";
			this.cbTabKey.UseVisualStyleBackColor = true;
			this.cbTabKey.CheckedChanged += new System.EventHandler(this.cbTabKey_CheckedChanged);
			// 
			// linkLabel1
			// 
			this.linkLabel1.ActiveLinkColor = System.Drawing.Color.Blue;
			resources.ApplyResources(this.linkLabel1, "linkLabel1");
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.TabStop = true;
			this.linkLabel1.VisitedLinkColor = System.Drawing.Color.Blue;
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// toolTip1
			// 
			this.toolTip1.AutomaticDelay = 50000;
			this.toolTip1.AutoPopDelay = 50000;
			this.toolTip1.BackColor = System.Drawing.SystemColors.InactiveCaption;
			this.toolTip1.InitialDelay = 50000;
			this.toolTip1.ReshowDelay = 100;
			this.toolTip1.UseAnimation = false;
			this.toolTip1.UseFading = false;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// ShellSettingsDialog
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.cbTabKey);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ShellSettingsDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        #endregion Private Methods
    }

    #endregion Class ShellSettingsDialog
}
