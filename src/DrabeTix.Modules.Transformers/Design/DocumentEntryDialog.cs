/*
 * A modal form edits one FieldBuildingOrder in place. The constructor binds the schema picker to
 * the order's BindedField and selects its combine order in the combo box. OK refuses to close
 * while the picker text is blank. The FieldBuildingOrder getter writes the combo selection back
 * into that same object before returning it, so callers read it after the dialog closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DrabeTix.Data.Xml.Schema.Design;

namespace DrabeTix.Modules.Transformers.Design
{
	/// <summary>DocumentEntryDialog</summary>
	public class DocumentEntryDialog : System.Windows.Forms.Form
	{
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.ComponentModel.Container components;
        private System.Windows.Forms.Label labelFieldName;
        private System.Windows.Forms.Label labelCombineOrder;
        private System.Windows.Forms.ComboBox comboBoxCombineOrder;
        private SchemaTreePicker txtFoundType;

        private FieldBuildingOrder fieldOrder;

        public DocumentEntryDialog(FieldBuildingOrder fieldOrder)
		{
			InitializeComponent();

            this.fieldOrder = fieldOrder;
            txtFoundType.SchemaProxy = fieldOrder.BindedField;
            // The enum value is used as an item index, so the combo's item order must match
            // DocumentCombineOrder.
            comboBoxCombineOrder.SelectedIndex = (int)fieldOrder.CombineOrder;
            
            // If no item ends up selected, for example an index of -1, Text is empty and the third
            // item, "firstNotEmpty", becomes the default.
            if (comboBoxCombineOrder.Text == string.Empty)
                comboBoxCombineOrder.SelectedIndex = 2;

            txtFoundType.Focus();
        }

        public FieldBuildingOrder FieldBuildingOrder
        {
            get 
            { 
                // The getter changes the passed-in object whenever it is read, even after Cancel.
                fieldOrder.CombineOrder = (DocumentCombineOrder)comboBoxCombineOrder.SelectedIndex;
                return fieldOrder; 
            }
        }

        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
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
            this.labelFieldName = new System.Windows.Forms.Label();
            this.labelCombineOrder = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.comboBoxCombineOrder = new System.Windows.Forms.ComboBox();
            this.txtFoundType = new SchemaTreePicker();

            this.SuspendLayout();

            //btnOk
            this.btnOk.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnOk.Location = new System.Drawing.Point(217, 64);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(72, 24);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);

            //btnCancel
            this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(297, 64);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 24);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";

            //labelFieldName
            this.labelFieldName.Location = new System.Drawing.Point(8, 10);
            this.labelFieldName.Name = "labelFieldName";
            this.labelFieldName.Size = new System.Drawing.Size(104, 16);
            this.labelFieldName.TabIndex = 0;
            this.labelFieldName.Text = "Field name:";

            this.labelCombineOrder.Location = new System.Drawing.Point(8, 34);
            this.labelCombineOrder.Name = "labelCombineOrder";
            this.labelCombineOrder.Size = new System.Drawing.Size(112, 16);
            this.labelCombineOrder.TabIndex = 1;
            this.labelCombineOrder.Text = "Combine order:";

            //comboBoxCombineOrder
            this.comboBoxCombineOrder.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboBoxCombineOrder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCombineOrder.Items.AddRange(new object[] {"firstPage","lastPage","firstNotEmpty", "lastNotEmpty"});
            this.comboBoxCombineOrder.Location = new Point(120, 32);
            this.comboBoxCombineOrder.Name = "comboBoxCombineOrder";
            this.comboBoxCombineOrder.Size = new System.Drawing.Size(249, 21);
            this.comboBoxCombineOrder.TabIndex = 2;

            //txtFoundType
            this.txtFoundType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtFoundType.Location = new System.Drawing.Point(120, 8);
            this.txtFoundType.Name = "txtFoundType";
            this.txtFoundType.SchemaProxy = null;
            this.txtFoundType.SelectOnlyFields = false;
            this.txtFoundType.ShowOnlyDocuments = false;
            this.txtFoundType.Size = new System.Drawing.Size(249, 20);
            this.txtFoundType.TabIndex = 1;

            //DocumentEntryDialog
            this.AcceptButton = this.btnOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(377, 96);
            this.ControlBox = false;
            this.Controls.Add(this.txtFoundType);
            this.Controls.Add(this.comboBoxCombineOrder);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.labelCombineOrder);
            this.Controls.Add(this.labelFieldName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DocumentEntryDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Please enter a field building";
            this.ResumeLayout(false);
		}
		#endregion

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Text that is empty or only whitespace blocks OK. Cancel needs no handler because
            // btnCancel carries DialogResult.Cancel.
            if (txtFoundType.Text.Trim() == string.Empty)
            {
                MessageBox.Show("Field name is empty.", "Composer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }
	}
}
