/*
 * A form for entering a class name in three modes: adding a new class, renaming one with the text
 * box prefilled, or choosing an existing class from a combo box that omits the old class. The
 * changeClass flag picks which control supplies the name. The text box is validated as it changes,
 * and OK validates again before storing the name and closing. NewClassName stays null unless OK
 * accepts a name.
 */
using DrabeTix.Act.Engine;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrabeTix.Act.Design.Training
{
    /// <summary>
    /// Dialog to enter a new class name or to select an existing class.
    /// </summary>
    public class NewClassEditor : System.Windows.Forms.Form
    {
        internal System.Windows.Forms.TextBox textBoxNewClass;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        /// <summary>
        /// True in select-existing mode, where the combo box supplies the name and existing names
        /// are accepted; false means the text box and new names only.
        /// </summary>
        bool changeClass;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;

        private ClassNames classNames;
        private System.Windows.Forms.Label labelNewClassName;
        private System.Windows.Forms.ComboBox comboBoxClassNames;
        private System.Windows.Forms.Label labelError;
        private string newClassName;

        /// <summary>
        /// Get the added new class.
        /// </summary>
        public string NewClassName
        {
            get
            {
                return newClassName;
            }
        }

        /// <summary>
        /// Add mode: only the text box is visible, and the title stays as the resources set it.
        /// </summary>
        public NewClassEditor(DrabeTix.Act.Engine.ClassNames classNames) // add new class
        {
            InitializeComponent();
            comboBoxClassNames.Visible = false;
            this.classNames = classNames;
        }

        /// <summary>
        /// Shared setup for the rename and select constructors; changeClass must already be set
        /// because it chooses which control is shown and focused.
        /// </summary>
        private void ConstructRenameDialog(DrabeTix.Act.Engine.ClassNames classNames)
        {
            InitializeComponent();
            if (classNames == null)
            {
                throw new ArgumentNullException("classNames");
            }
            this.classNames = classNames;
            if (changeClass)
            {
                this.Text = "Change Class";
                labelNewClassName.Text = "Class name";
                comboBoxClassNames.Items.AddRange(classNames.GetClassNames());
                comboBoxClassNames.Visible = true;
                textBoxNewClass.Visible = false;
                comboBoxClassNames.Focus();
            }
            else
            {
                this.Text = "Rename class";
                labelNewClassName.Text = "Class name";
                comboBoxClassNames.Visible = false;
                textBoxNewClass.Visible = true;
                textBoxNewClass.Focus();
            }
        }

        public NewClassEditor(DrabeTix.Act.Engine.ClassNames classNames,
            string oldClassName) // rename class.
        {
            ConstructRenameDialog(classNames);
            comboBoxClassNames.Text = oldClassName;
        }

        /// <summary>
        /// Used to merge two existing classes or to move a document into another class
        /// </summary>
        public NewClassEditor(DrabeTix.Act.Engine.ClassNames classNames,
            string oldClassName, bool selectFromExistingClassesOnly)
        {
            // Set before ConstructRenameDialog, which reads it to configure the controls.
            changeClass = selectFromExistingClassesOnly;

            ConstructRenameDialog(classNames);
            if (selectFromExistingClassesOnly)
            {
                if (oldClassName != "")
                {
                    // An empty old name keeps the 'Change Class' title.
                    this.Text = string.Format("Merge class '{0}' to", oldClassName);
                }
                if (comboBoxClassNames.Items.Contains(oldClassName))
                {
                    // The old class is removed so it cannot be picked as its own target, and
                    // DropDownList then limits input to the listed names.
                    comboBoxClassNames.Items.Remove(oldClassName);
                }
                comboBoxClassNames.DropDownStyle = ComboBoxStyle.DropDownList;
            }
            else
            {
                // Rename mode: appends the quoted old name to the 'Rename class' title and
                // prefills it for editing.
                this.Text += string.Format(" '{0}'", oldClassName);
                textBoxNewClass.Text = oldClassName;
            }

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

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewClassEditor));
            this.textBoxNewClass = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelNewClassName = new System.Windows.Forms.Label();
            this.comboBoxClassNames = new System.Windows.Forms.ComboBox();
            this.labelError = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBoxNewClass
            // 
            resources.ApplyResources(this.textBoxNewClass, "textBoxNewClass");
            this.textBoxNewClass.Name = "textBoxNewClass";
            this.textBoxNewClass.TextChanged += new System.EventHandler(this.textBoxNewClass_TextChanged);
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // labelNewClassName
            // 
            this.labelNewClassName.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.labelNewClassName, "labelNewClassName");
            this.labelNewClassName.Name = "labelNewClassName";
            // 
            // comboBoxClassNames
            // 
            resources.ApplyResources(this.comboBoxClassNames, "comboBoxClassNames");
            this.comboBoxClassNames.FormattingEnabled = true;
            this.comboBoxClassNames.Name = "comboBoxClassNames";
            // 
            // labelError
            // 
            resources.ApplyResources(this.labelError, "labelError");
            this.labelError.ForeColor = System.Drawing.Color.Red;
            this.labelError.Name = "labelError";
            // 
            // NewClassEditor
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.labelError);
            this.Controls.Add(this.comboBoxClassNames);
            this.Controls.Add(this.labelNewClassName);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.textBoxNewClass);
            this.Controls.Add(this.buttonCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewClassEditor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.NewClassEditor_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion



        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            string myNewClassName = changeClass ? comboBoxClassNames.Text : textBoxNewClass.Text;
            // ClassNameIsValid returns an error text, with null or empty meaning the name is
            // valid.
            string error = DrabeTix.Act.Engine.ClassNames.ClassNameIsValid(myNewClassName);
            if (string.IsNullOrEmpty(error))
            {
                // In select mode a name already in the list is accepted; otherwise an existing
                // name is refused with a message box and the dialog stays open.
                if (classNames.Contains(myNewClassName) && !changeClass)
                {
                    MessageBox.Show("Class '" + myNewClassName + "' already exists.",
                        "DrabeTix ACT - Create New Local Class to Train");
                }
                else
                {
                    newClassName = myNewClassName;
                    // NewClassName is set only here, so every other way of closing leaves it null.
                    this.Close();
                }
            }
            else
            {
                MessageBox.Show(error, "Invalid Class Name");
            }
        }

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            newClassName = null;
            this.Close();
        }

        private void NewClassEditor_Load(object sender, System.EventArgs e)
        {

        }

        private void textBoxNewClass_TextChanged(object sender, System.EventArgs e)
        {
            string error = DrabeTix.Act.Engine.ClassNames.ClassNameIsValid(textBoxNewClass.Text);

            if (error != "")
            {
                // Line breaks are stripped so the error fits the one-line label, and OK stays
                // disabled until the text is both valid and new.
                this.labelError.Text = error.Replace("\r\n", "");
                this.buttonOK.Enabled = false;
            }
            else if (this.classNames.Contains(this.textBoxNewClass.Text))
            {
                // Existing names are refused here too, matching the check OK makes in add and
                // rename mode.
                this.labelError.Text = string.Format("Class {0} already exists.", this.textBoxNewClass.Text);
                this.buttonOK.Enabled = false;
            }
            else
            {
                this.labelError.Text = "";
                this.buttonOK.Enabled = true;
            }

        }
    }
}
