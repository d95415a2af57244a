using System.Windows.Forms;

namespace DrabeTix.Transformers
{
    partial class SharePointWriterSettingsUC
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DrabeTix.Transformers.SharePointWriterSettingsUC));
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPageGeneral = new System.Windows.Forms.TabPage();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btSelectTemplate = new System.Windows.Forms.Button();
			this.btSelectLibrary = new System.Windows.Forms.Button();
			this.txtInfoPathTemplate = new System.Windows.Forms.TextBox();
			this.txtInfoPathLibrary = new System.Windows.Forms.TextBox();
			this.lbInfopathTemplate = new System.Windows.Forms.Label();
			this.lbInfopathLib = new System.Windows.Forms.Label();
			this.checkCreateInfopath = new System.Windows.Forms.CheckBox();
			this.tabPageWiring = new System.Windows.Forms.TabPage();
			this.argumentsControl = new DrabeTix.Data.Xml.WiringControl();
			this.tabControl.SuspendLayout();
			this.tabPageGeneral.SuspendLayout();
			this.tabPageWiring.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabPageGeneral);
			this.tabControl.Controls.Add(this.tabPageWiring);
			resources.ApplyResources(this.tabControl, "tabControl");
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			// 
			// tabPageGeneral
			// 
			this.tabPageGeneral.Controls.Add(this.panel1);
			this.tabPageGeneral.Controls.Add(this.btSelectTemplate);
			this.tabPageGeneral.Controls.Add(this.btSelectLibrary);
			this.tabPageGeneral.Controls.Add(this.txtInfoPathTemplate);
			this.tabPageGeneral.Controls.Add(this.txtInfoPathLibrary);
			this.tabPageGeneral.Controls.Add(this.lbInfopathTemplate);
			this.tabPageGeneral.Controls.Add(this.lbInfopathLib);
			this.tabPageGeneral.Controls.Add(this.checkCreateInfopath);
			resources.ApplyResources(this.tabPageGeneral, "tabPageGeneral");
			this.tabPageGeneral.Name = "tabPageGeneral";
			this.tabPageGeneral.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// btSelectTemplate
			// 
			resources.ApplyResources(this.btSelectTemplate, "btSelectTemplate");
			this.btSelectTemplate.Name = "btSelectTemplate";
			this.btSelectTemplate.UseVisualStyleBackColor = true;
			this.btSelectTemplate.Click += new System.EventHandler(this.btSelectTemplate_Click);
			// 
			// btSelectLibrary
			// 
			resources.ApplyResources(this.btSelectLibrary, "btSelectLibrary");
			this.btSelectLibrary.Name = "btSelectLibrary";
			this.btSelectLibrary.UseVisualStyleBackColor = true;
			this.btSelectLibrary.Click += new System.EventHandler(this.btSelectLibrary_Click);
			// 
			// txtInfoPathTemplate
			// 
			resources.ApplyResources(this.txtInfoPathTemplate, "txtInfoPathTemplate");
			this.txtInfoPathTemplate.Name = "txtInfoPathTemplate";
			this.txtInfoPathTemplate.TextChanged += new System.EventHandler(this.txtInfoPathTemplate_TextChanged);
			// 
			// txtInfoPathLibrary
			// 
			resources.ApplyResources(this.txtInfoPathLibrary, "txtInfoPathLibrary");
			this.txtInfoPathLibrary.Name = "txtInfoPathLibrary";
			this.txtInfoPathLibrary.ReadOnly = true;
			// 
			// lbInfopathTemplate
			// 
			resources.ApplyResources(this.lbInfopathTemplate, "lbInfopathTemplate");
			this.lbInfopathTemplate.Name = "lbInfopathTemplate";
			// 
			// lbInfopathLib
			// 
			resources.ApplyResources(this.lbInfopathLib, "lbInfopathLib");
			this.lbInfopathLib.Name = "lbInfopathLib";
			// 
			// checkCreateInfopath
			// 
			resources.ApplyResources(this.checkCreateInfopath, "checkCreateInfopath");
			this.checkCreateInfopath.Name = "checkCreateInfopath";
			this.checkCreateInfopath.UseVisualStyleBackColor = true;
			this.checkCreateInfopath.CheckedChanged += new System.EventHandler(this.checkCreateInfopath_CheckedChanged);
			// 
			// tabPageWiring
			// 
			this.tabPageWiring.Controls.Add(this.argumentsControl);
			resources.ApplyResources(this.tabPageWiring, "tabPageWiring");
			this.tabPageWiring.Name = "tabPageWiring";
			this.tabPageWiring.UseVisualStyleBackColor = true;
			// 
			// argumentsControl
			// 
			resources.ApplyResources(this.argumentsControl, "argumentsControl");
			this.argumentsControl.Name = "argumentsControl";
			// 
			// SharePointWriterSettingsUC
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabControl);
			this.Name = "SharePointWriterSettingsUC";
			this.Load += new System.EventHandler(this.SharePointWriterSettingsUC_Load);
			this.tabControl.ResumeLayout(false);
			this.tabPageGeneral.ResumeLayout(false);
			this.tabPageGeneral.PerformLayout();
			this.tabPageWiring.ResumeLayout(false);
			this.ResumeLayout(false);

        }

		#endregion

		private TabControl tabControl;
		private TabPage tabPageGeneral;
		private Button btSelectTemplate;
		private Button btSelectLibrary;
		private TextBox txtInfoPathTemplate;
		private TextBox txtInfoPathLibrary;
		private Label lbInfopathTemplate;
		private Label lbInfopathLib;
		private CheckBox checkCreateInfopath;
		private TabPage tabPageWiring;
		private DrabeTix.Data.Xml.WiringControl argumentsControl;
		private Panel panel1;
	}
}
