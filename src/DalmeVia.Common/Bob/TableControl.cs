/*
 * Settings panel for a table field. It shows two flags from a TableParams model and a drop-down of
 * table-type user practices, and it writes each user change straight back into that model. The
 * host must assign ocdialog before Parameters, because the Parameters setter rebuilds the
 * drop-down from dia.CmbUserPractices. Assigning ocdialog also reads the dialog's current
 * OutputField and keeps its ControlType in step with two view check boxes that exclude each other.
 */
using System;
using System.Windows.Forms;

using DalmeVia.Common;


namespace Bob
{
	public class TableControl : System.Windows.Forms.UserControl, IBobControlInterface
	{
		/// <summary>
		/// The model being edited; every handler writes into this instance directly, with no
		/// separate apply step.
		/// </summary>
		private TableParams parameters;

		
		private IBobSettingsDialog dia;
		/// <summary>
		/// Stays null when the dialog type has no CurrentField property; the view check boxes then
		/// change nothing in any model.
		/// </summary>
		private OutputField ofld;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox gbAlgorithm;
		private System.Windows.Forms.Label lblOperator;
		private System.Windows.Forms.ComboBox cmb_dseMethods;
		private System.Windows.Forms.Button btn_dseEdit;
		private System.Windows.Forms.CheckBox cbExtraction;
		private System.Windows.Forms.CheckBox cbFeedback;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox cbDataGrid;
		private System.Windows.Forms.CheckBox cbClassicView;

		#region Constructors
		public  TableControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		#endregion

		#region IBobControlInterface Members

		public Practice Parameters
		{
			get {	return parameters; }
			set {
				parameters = (TableParams)value;
				ModelToView(parameters);
			}	
		}

		public object ocdialog
		{
			get {	return dia; }
			set 
			{
				dia=(IBobSettingsDialog)value; 
				// The property is looked up on the runtime type, so a dialog without CurrentField
				// is accepted and simply skips the view sync.
				System.Reflection.PropertyInfo pi = ocdialog.GetType().GetProperty("CurrentField");
				if(pi != null)
				{
					ofld = (OutputField)pi.GetValue(ocdialog);
					// The designer leaves both boxes unchecked, so the first assignment raises a
					// CheckedChanged handler that writes ControlType back. For example, a field
					// whose ControlType is neither DataGrid nor TableClassicView gets
					// cbClassicView checked and is stored as TableClassicView.
					if(ofld.PresentationProperties.ControlType == ControlType.DataGrid)
					{
						cbDataGrid.Checked = true;
					}
					else
						cbClassicView.Checked = true;	
				}
			}
		}

		#endregion

		private void ModelToView(TableParams parameters)
		{
			cbExtraction.Checked = parameters.UseExtraction;
			cbFeedback.Checked = parameters.UseFeedback;
			// This call is needed because setting Checked above raises cbExtraction_CheckedChanged
			// only when the value actually changes.
			UpdateDSEEnabling();
			RefreshDSEMethod();
		}


		private void RefreshDSEMethod()
		{
			// alle Einträge löschen
			this.cmb_dseMethods.Items.Clear();

			// TableDSEs einfügen
			foreach(UserPractice up in this.dia.CmbUserPractices)
			{
				if(up != null && up.TableType)
					this.cmb_dseMethods.Items.Add(up);
			}

			// ausgewählten DSE wieder zentrieren
			foreach(object o in this.cmb_dseMethods.Items)
			{
				if(o is Practice)
				{
					// Only the text between the first and second ':' is compared. For example, the
					// name "Table:Amount" matches the UserFieldName "Amount".
					if(((Practice)o).Name.Split(':')[1] == ((Practice)this.parameters).UserFieldName)
					{
						this.cmb_dseMethods.SelectedItem = o;
						break;
					}
				}
			}
		}

		#region UpdateSettingsTree

		public event System.EventHandler UpdateSettingsTree;

		internal void OnUpdateSettingsTree()
		{
			if(UpdateSettingsTree != null)
			{
				UpdateSettingsTree.Invoke(this, new System.EventArgs());
			}
		}

		#endregion UpdateSettingsTree

		private void cbFeedback_CheckedChanged(object sender, System.EventArgs e)
		{
			parameters.UseFeedback = cbFeedback.Checked;
		}

		private void cbExtraction_CheckedChanged(object sender, System.EventArgs e)
		{
			parameters.UseExtraction = cbExtraction.Checked;
			UpdateDSEEnabling();
		}
		private void btn_dseEdit_Click(object sender, System.EventArgs e)
		{
			dia.EditUserIpj();
		}

		private void UpdateDSEEnabling()
		{
			cmb_dseMethods.Enabled = parameters.UseExtraction;
			btn_dseEdit.Enabled = parameters.UseExtraction;
		}

		private void cmb_dseMethods_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			((Practice)this.parameters).UserFieldName = ((Practice)this.cmb_dseMethods.SelectedItem).Name.Split(':')[1];	
		}

		private void cmb_dseMethods_DropDown(object sender, System.EventArgs e)
		{
			OnUpdateSettingsTree();
			RefreshDSEMethod(); //Everytime the dropdowns list slides out, refresh of the list of possible dse
		}

		/// <summary>
		/// The two view boxes mirror each other, and only this handler writes the model. Checking
		/// cbDataGrid unchecks cbClassicView, whose handler then stores DataGrid. Setting
		/// cbDataGrid again to its current value raises no event, so the back-and-forth stops after
		/// one round.
		/// </summary>
		private void cbClassicView_CheckedChanged(object sender, EventArgs e)
		{
			cbDataGrid.Checked = !cbClassicView.Checked;
			if(ofld != null)
			{
				if(cbClassicView.Checked)
				{
					ofld.PresentationProperties.ControlType = ControlType.TableClassicView;
				}
				else
					ofld.PresentationProperties.ControlType = ControlType.DataGrid;
			}
		}

		private void cbDataGrid_CheckedChanged(object sender, EventArgs e)
		{
			cbClassicView.Checked = !cbDataGrid.Checked;
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.gbAlgorithm = new System.Windows.Forms.GroupBox();
			this.btn_dseEdit = new System.Windows.Forms.Button();
			this.cmb_dseMethods = new System.Windows.Forms.ComboBox();
			this.lblOperator = new System.Windows.Forms.Label();
			this.cbExtraction = new System.Windows.Forms.CheckBox();
			this.cbFeedback = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.cbDataGrid = new System.Windows.Forms.CheckBox();
			this.cbClassicView = new System.Windows.Forms.CheckBox();
			this.gbAlgorithm.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbAlgorithm
			// 
			this.gbAlgorithm.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gbAlgorithm.Controls.Add(this.btn_dseEdit);
			this.gbAlgorithm.Controls.Add(this.cmb_dseMethods);
			this.gbAlgorithm.Controls.Add(this.lblOperator);
			this.gbAlgorithm.Controls.Add(this.cbExtraction);
			this.gbAlgorithm.Controls.Add(this.cbFeedback);
			this.gbAlgorithm.Location = new System.Drawing.Point(17, 16);
			this.gbAlgorithm.Name = "gbAlgorithm";
			this.gbAlgorithm.Size = new System.Drawing.Size(488, 96);
			this.gbAlgorithm.TabIndex = 2;
			this.gbAlgorithm.TabStop = false;
			this.gbAlgorithm.Text = "Extraction methods";
			// 
			// btn_dseEdit
			// 
			this.btn_dseEdit.Location = new System.Drawing.Point(312, 53);
			this.btn_dseEdit.Name = "btn_dseEdit";
			this.btn_dseEdit.Size = new System.Drawing.Size(150, 21);
			this.btn_dseEdit.TabIndex = 32;
			this.btn_dseEdit.Text = "Edit Rule-Based Methods";
			this.btn_dseEdit.UseVisualStyleBackColor = true;
			this.btn_dseEdit.Click += new System.EventHandler(this.btn_dseEdit_Click);
			// 
			// cmb_dseMethods
			// 
			this.cmb_dseMethods.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmb_dseMethods.FormattingEnabled = true;
			this.cmb_dseMethods.Location = new System.Drawing.Point(156, 53);
			this.cmb_dseMethods.Name = "cmb_dseMethods";
			this.cmb_dseMethods.Size = new System.Drawing.Size(150, 21);
			this.cmb_dseMethods.TabIndex = 27;
			this.cmb_dseMethods.DropDown += new System.EventHandler(this.cmb_dseMethods_DropDown);
			this.cmb_dseMethods.SelectedIndexChanged += new System.EventHandler(this.cmb_dseMethods_SelectedIndexChanged);
			// 
			// lblOperator
			// 
			this.lblOperator.AutoSize = true;
			this.lblOperator.Location = new System.Drawing.Point(102, 56);
			this.lblOperator.Name = "lblOperator";
			this.lblOperator.Size = new System.Drawing.Size(48, 13);
			this.lblOperator.TabIndex = 31;
			this.lblOperator.Text = "Operator";
			// 
			// cbExtraction
			// 
			this.cbExtraction.AutoSize = true;
			this.cbExtraction.Location = new System.Drawing.Point(29, 55);
			this.cbExtraction.Name = "cbExtraction";
			this.cbExtraction.Size = new System.Drawing.Size(48, 17);
			this.cbExtraction.TabIndex = 35;
			this.cbExtraction.Text = "CDE";
			this.cbExtraction.UseVisualStyleBackColor = true;
			this.cbExtraction.CheckedChanged += new System.EventHandler(this.cbExtraction_CheckedChanged);
			// 
			// cbFeedback
			// 
			this.cbFeedback.AutoSize = true;
			this.cbFeedback.Location = new System.Drawing.Point(29, 29);
			this.cbFeedback.Name = "cbFeedback";
			this.cbFeedback.Size = new System.Drawing.Size(47, 17);
			this.cbFeedback.TabIndex = 34;
			this.cbFeedback.Text = "ZENRATOR";
			this.cbFeedback.UseVisualStyleBackColor = true;
			this.cbFeedback.CheckedChanged += new System.EventHandler(this.cbFeedback_CheckedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.cbDataGrid);
			this.groupBox1.Controls.Add(this.cbClassicView);
			this.groupBox1.Location = new System.Drawing.Point(17, 118);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(488, 96);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Validation control";
			this.groupBox1.Visible = false;
			// 
			// cbDataGrid
			// 
			this.cbDataGrid.AutoSize = true;
			this.cbDataGrid.Location = new System.Drawing.Point(29, 55);
			this.cbDataGrid.Name = "cbDataGrid";
			this.cbDataGrid.Size = new System.Drawing.Size(66, 17);
			this.cbDataGrid.TabIndex = 1;
			this.cbDataGrid.Text = "Datagrid";
			this.cbDataGrid.UseVisualStyleBackColor = true;
			this.cbDataGrid.CheckedChanged += new System.EventHandler(this.cbDataGrid_CheckedChanged);
			// 
			// cbClassicView
			// 
			this.cbClassicView.AutoSize = true;
			this.cbClassicView.Location = new System.Drawing.Point(29, 29);
			this.cbClassicView.Name = "cbClassicView";
			this.cbClassicView.Size = new System.Drawing.Size(85, 17);
			this.cbClassicView.TabIndex = 0;
			this.cbClassicView.Text = "Classic table";
			this.cbClassicView.UseVisualStyleBackColor = true;
			this.cbClassicView.CheckedChanged += new System.EventHandler(this.cbClassicView_CheckedChanged);
			// 
			// TableControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.gbAlgorithm);
			this.Name = "TableControl";
			this.Size = new System.Drawing.Size(519, 234);
			this.gbAlgorithm.ResumeLayout(false);
			this.gbAlgorithm.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
