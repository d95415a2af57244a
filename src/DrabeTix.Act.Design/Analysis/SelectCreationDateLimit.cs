/*
 * A dialog that chooses between all documents and those created since a date. The constructor
 * checks the matching radio button and loads the date, and the caller reads Since and CreatedSince
 * after the dialog closes with OK.
 */
namespace DrabeTix.Act.Design.Analysis
{
    using System;
    using System.Windows.Forms;

    public class SelectCreationDateLimit : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Button buttonOK;
        private Button buttonCancel;
        private GroupBox groupBoxFilter;
        private RadioButton radioButtonCreatedSince;
        private RadioButton radioButtonAll;
        private DateTimePicker dateTimePicker;

        public SelectCreationDateLimit(bool since, DateTime createdSince)
        {
            InitializeComponent();
            if (since)
            {
                radioButtonCreatedSince.Checked = true;
            }
            else
            {
                radioButtonAll.Checked = true;
            }
            // The date is loaded even when "all" is chosen, so switching to "created since" later
            // starts from it.
            dateTimePicker.Value = createdSince;
        }

        public DateTime CreatedSince
        {
            // Returns the picker's date whatever Since says; callers check Since first.
            get { return dateTimePicker.Value; }
        }

        public bool Since
        {
            get { return radioButtonCreatedSince.Checked; }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // OK sets DialogResult in code, while Cancel gets its result from the button's
            // DialogResult set in InitializeComponent.
            DialogResult = DialogResult.OK;
            Close();

        }

        private void radioButtonCreatedSince_CheckedChanged(object sender, EventArgs e)
        {
            // The date can be edited only while "created since" is checked.
            dateTimePicker.Enabled = radioButtonCreatedSince.Checked;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectCreationDateLimit));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxFilter = new System.Windows.Forms.GroupBox();
            this.dateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.radioButtonCreatedSince = new System.Windows.Forms.RadioButton();
            this.radioButtonAll = new System.Windows.Forms.RadioButton();
            this.groupBoxFilter.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // groupBoxFilter
            // 
            this.groupBoxFilter.Controls.Add(this.dateTimePicker);
            this.groupBoxFilter.Controls.Add(this.radioButtonCreatedSince);
            this.groupBoxFilter.Controls.Add(this.radioButtonAll);
            resources.ApplyResources(this.groupBoxFilter, "groupBoxFilter");
            this.groupBoxFilter.Name = "groupBoxFilter";
            this.groupBoxFilter.TabStop = false;
            // 
            // dateTimePicker
            // 
            resources.ApplyResources(this.dateTimePicker, "dateTimePicker");
            this.dateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePicker.Name = "dateTimePicker";
            // 
            // radioButtonCreatedSince
            // 
            resources.ApplyResources(this.radioButtonCreatedSince, "radioButtonCreatedSince");
            this.radioButtonCreatedSince.Name = "radioButtonCreatedSince";
            this.radioButtonCreatedSince.UseVisualStyleBackColor = true;
            this.radioButtonCreatedSince.CheckedChanged += new System.EventHandler(this.radioButtonCreatedSince_CheckedChanged);
            // 
            // radioButtonAll
            // 
            resources.ApplyResources(this.radioButtonAll, "radioButtonAll");
            this.radioButtonAll.Checked = true;
            this.radioButtonAll.Name = "radioButtonAll";
            this.radioButtonAll.TabStop = true;
            this.radioButtonAll.UseVisualStyleBackColor = true;
            // 
            // SelectCreationDateLimit
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.groupBoxFilter);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectCreationDateLimit";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.groupBoxFilter.ResumeLayout(false);
            this.groupBoxFilter.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
