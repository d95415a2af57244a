/*
 * Settings panel for one table item. It edits the item's type, intelligent normalization and
 * qualifier names in a TableItemParams model, and it derives the current field's ControlType from
 * the type. ocdialog must be set before Parameters, since the Parameters setter reaches
 * dia.CurrentField through Visibility. The type combo and the normalization control lock each
 * other: a type other than the first enum name disables normalization, and any normalization other
 * than None disables the type combo. Changing the type also removes the field's prefixed name from
 * the dialog's normalization field list.
 */
using System;
using System.Windows.Forms;

using DalmeVia.Common;
using ZENRATOR.Table;


namespace Bob
{
    public class TableItemControl : System.Windows.Forms.UserControl, IBobControlInterface
    {
        private TableItemParams     parameters;
        private IBobSettingsDialog  dia;

        private System.ComponentModel.IContainer components;
        private NormalizationControl normalizationControl1;
        private System.Windows.Forms.ComboBox cbTypes;
        private System.Windows.Forms.Label lblType;
        private ClassesControl classesControl1;

        #region  Constructors

        public TableItemControl()
        {
            // This call is required by the Windows.Forms Designer.
            this.InitializeComponent();

            // Items follow the enum's declaration order and hold its member names, which
            // DecideComboboxIndex and the selection handler rely on.
            foreach (string s in Enum.GetNames(typeof(TableItemType)))
            {
                this.cbTypes.Items.Add(s);
            }
        }

        #endregion

        #region  IBobControlInterface Members

        public Practice Parameters
        {
            get { return this.parameters; }
            set {
                this.parameters = (TableItemParams)value;                
                classesControl1.Init(OnClassesChanged);
                ModelToView();
            }
        }

        public object ocdialog
        {
            get { return this.dia; }
            set { this.dia = (IBobSettingsDialog)value; }
        }

        #endregion

        private void ModelToView()
        {
            normalizationControl1.Init(parameters.IntelligentNormalization, OnNormalizationChanged);
            // Setting SelectedIndex raises cbTypes_SelectedValueChanged. When the index matches
            // the current Type nothing changes, but a fallback to index 0 with a different Type
            // rewrites Type to the first enum member.
            cbTypes.SelectedIndex = DecideComboboxIndex();
            // A null name list is shown as an empty one, and the same array serves as both names
            // and display names.
            string[] names = parameters.ItemQualifierNames == null ? new string[0] {  } : parameters.ItemQualifierNames;
            classesControl1.ModelToView(names, names, false);

            Visibility();
        }

        /// <summary>
        /// The match is by name rather than by numeric value. If the name of Type is not in the
        /// list, the method returns index 0.
        /// </summary>
        private int DecideComboboxIndex()
        {
            for (int i = 0; i < cbTypes.Items.Count;i++ )
            {
                if (cbTypes.Items[i].ToString() == parameters.Type.ToString())
                    return i;
            }
            return 0;
        }

        private void Visibility()
        {
            switch (parameters.Type)
            {
                case TableItemType.Classification:
                    dia.CurrentField.PresentationProperties.ControlType = ControlType.List;
                    classesControl1.Visible = true;
                    break;
                case TableItemType.Logical:
                    dia.CurrentField.PresentationProperties.ControlType = ControlType.CheckBox;
                    classesControl1.Visible = false;
                    break;
                default:
                    dia.CurrentField.PresentationProperties.ControlType = ControlType.TextBox;
                    classesControl1.Visible = false;
                    break;
            }
            //The comboBox for Type should be dissableded if Normalization is set
            this.normalizationControl1.Enabled = (cbTypes.SelectedIndex == 0);
            cbTypes.Enabled = parameters.IntelligentNormalization == IntelligentNormalization.None;
        }

        #region  UpdateSettingsTree

        public event System.EventHandler UpdateSettingsTree;

        internal void OnUpdateSettingsTree()
        {
            if (UpdateSettingsTree != null)
            {
                UpdateSettingsTree(this,new System.EventArgs());
            }
        }

        #endregion

        private void cbTypes_SelectedValueChanged(object sender, EventArgs e)
        {
            TableItemType tableType;
            // Text that does not parse falls back to the enum default.
            if (!Enum.TryParse((sender as ComboBox).SelectedItem.ToString(), out tableType))
                tableType = default(TableItemType);
            if (this.parameters.Type != tableType)
            {
                // Parent and field names are joined with no separator; for example, "Items" +
                // "Price" gives "ItemsPrice". This entry is dropped before the new type is stored.
                string fieldNameWithPrefix = ((OutputField)dia.CurrentField.Parent).Name + dia.CurrentField.Name;
				dia.NormFields.RemoveFieldnameFromNormFields(fieldNameWithPrefix);

				this.parameters.Type=tableType;
                Visibility();
            }
        }

        private void OnNormalizationChanged(IntelligentNormalization param)
        {
            parameters.IntelligentNormalization = param;
            Visibility();
        }

        private void OnClassesChanged(string[] newClasses, string[] newClassesDisplay)
        {
            // Display names are not stored; only the class names reach the model.
            parameters.ItemQualifierNames = newClasses;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.normalizationControl1 = new NormalizationControl();
            this.cbTypes = new System.Windows.Forms.ComboBox();
            this.lblType = new System.Windows.Forms.Label();
            this.classesControl1 = new ClassesControl();
            this.SuspendLayout();
            // 
            // normalizationControl1
            // 
            this.normalizationControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.normalizationControl1.Location = new System.Drawing.Point(0, 178);
            this.normalizationControl1.Margin = new System.Windows.Forms.Padding(4);
            this.normalizationControl1.Name = "normalizationControl1";
            this.normalizationControl1.Size = new System.Drawing.Size(421, 41);
            this.normalizationControl1.TabIndex = 0;
            // 
            // cbTypes
            // 
            this.cbTypes.FormattingEnabled = true;
            this.cbTypes.Location = new System.Drawing.Point(58, 9);
            this.cbTypes.Margin = new System.Windows.Forms.Padding(2);
            this.cbTypes.Name = "cbTypes";
            this.cbTypes.Size = new System.Drawing.Size(133, 21);
            this.cbTypes.TabIndex = 1;
            this.cbTypes.SelectedValueChanged += new System.EventHandler(this.cbTypes_SelectedValueChanged);
            // 
            // lblType
            // 
            this.lblType.AutoSize = true;
            this.lblType.Location = new System.Drawing.Point(8, 12);
            this.lblType.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(34, 13);
            this.lblType.TabIndex = 2;
            this.lblType.Text = "Type:";
            // 
            // classesControl1
            // 
            this.classesControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left)));
            this.classesControl1.Location = new System.Drawing.Point(0, 49);
            this.classesControl1.Margin = new System.Windows.Forms.Padding(0);
            this.classesControl1.MinimumSize = new System.Drawing.Size(0, 120);
            this.classesControl1.Name = "classesControl1";
            this.classesControl1.Size = new System.Drawing.Size(426, 120);
            this.classesControl1.TabIndex = 3;
            // 
            // TableItemControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.classesControl1);
            this.Controls.Add(this.lblType);
            this.Controls.Add(this.cbTypes);
            this.Controls.Add(this.normalizationControl1);
            this.Name = "TableItemControl";
            this.Size = new System.Drawing.Size(425, 219);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
