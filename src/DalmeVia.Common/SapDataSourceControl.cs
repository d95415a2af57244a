/*
 * Edits the output folder of a file writer settings object and passes checking on to a
 * FileWriterControl, which is kept as a field and never added to the form. Setting
 * DataSourceSettings loads the settings into that control and shows their path in the text box.
 * Each path change, from typing, the folder button or the advanced button, is written back into
 * control.Settings. Reading DataSourceSettings syncs once more and then returns control.Save().
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DrabeTix.Runtime;

namespace DalmeVia.Common
{
    public class SapDataSourceControl : UserControl,
        IDataSourceControl,
        IComponentDesigner2,
        IComponentDesigner
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnSelectFolder;
        private System.Windows.Forms.Button btnAdvanced;
        private System.Windows.Forms.TextBox txtFolder;

        DrabeTix.Modules.FileWriter.FileWriterControl control =
            new DrabeTix.Modules.FileWriter.FileWriterControl();


        public SapDataSourceControl()
        {
            InitializeComponent();
        }


        public object DataSourceSettings
        {
            get
            {
                control.Settings.CommonSettings.OutputPath = txtFolder.Text;
                // Passing the settings back through the property runs its setter again after the
                // path change.
                control.Settings = control.Settings;

                return control.Save();
            }
            set
            {
                // value must be a FileWriterSettings, which SapDataSourceSettings is; any other
                // value makes control.Settings null before the next line reads its path.
                control.Settings =
                    value as DrabeTix.Modules.FileWriter.FileWriterSettings;
                txtFolder.Text =
                    control.Settings.CommonSettings.OutputPath;
            }
        }


        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(SapDataSourceControl));
            this.label1 = new System.Windows.Forms.Label();
            this.btnSelectFolder = new System.Windows.Forms.Button();
            this.btnAdvanced = new System.Windows.Forms.Button();
            this.txtFolder = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnSelectFolder
            // 
            resources.ApplyResources(this.btnSelectFolder, "btnSelectFolder");
            this.btnSelectFolder.Name = "btnSelectFolder";
            this.btnSelectFolder.UseVisualStyleBackColor = true;
            this.btnSelectFolder.Click += new System.EventHandler(this.btnSelectFolder_Click);
            // 
            // btnAdvanced
            // 
            resources.ApplyResources(this.btnAdvanced, "btnAdvanced");
            this.btnAdvanced.Name = "btnAdvanced";
            this.btnAdvanced.UseVisualStyleBackColor = true;
            this.btnAdvanced.Click += new System.EventHandler(this.btnAdvanced_Click);
            // 
            // txtFolder
            // 
            resources.ApplyResources(this.txtFolder, "txtFolder");
            this.txtFolder.Name = "txtFolder";
            this.txtFolder.TextChanged += new System.EventHandler(this.txtFolder_TextChanged);
            // 
            // SapDataSourceControl
            // 
            this.Controls.Add(this.txtFolder);
            this.Controls.Add(this.btnAdvanced);
            this.Controls.Add(this.btnSelectFolder);
            this.Controls.Add(this.label1);
            this.Name = "SapDataSourceControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }


        private void btnAdvanced_Click(object sender, EventArgs e)
        {
            control.Settings.CommonSettings.OutputPath = txtFolder.Text;
            control.Settings = control.Settings;
            // Reading the path back shows in the text box any change the Settings setter made to
            // it.
            txtFolder.Text =
                control.Settings.CommonSettings.OutputPath;
        }


        private void btnSelectFolder_Click(object sender, EventArgs e)
        {
            var dialog = new FolderBrowserDialog();
            // The dialog opens on the current path, and a cancelled dialog changes nothing.
            dialog.SelectedPath =
                control.Settings.CommonSettings.OutputPath;
            if(dialog.ShowDialog() == DialogResult.OK)
            {
                // Setting the text raises TextChanged when the text differs, and that handler
                // performs the same sync.
                txtFolder.Text = dialog.SelectedPath;
                control.Settings.CommonSettings.OutputPath =
                    dialog.SelectedPath;
                control.Settings = control.Settings;
            }
        }


        public bool Check()
        {
            return control.Check();
        }


        public string ErrorText
        {
            get { return control.ErrorText; }
        }


        public void Configure(object settings, SettingsContext context)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }


        public object Save()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }


        private void txtFolder_TextChanged(object sender, EventArgs e)
        {
            control.Settings.CommonSettings.OutputPath = txtFolder.Text;
            control.Settings = control.Settings;
        }

        bool IComponentDesigner.Validate()
        {
            // Forwards to ContainerControl.Validate, which validates the child control that has
            // focus.
            return this.Validate();
        }
    }
}
