/*
 * Settings panel for a non-table user field. It fills an operator drop-down with the dialog's
 * non-table user practices and wires a used-pages control and a normalization control to a
 * UserPlainFieldParams model. Each child control reports changes through a callback that writes
 * into the model at once. ocdialog must be set before Parameters, because the Parameters setter
 * ends in RefreshUi, which reads dia.CmbUserPractices. The refreshui flag separates rebuilding the
 * drop-down from a choice the user makes, so only a real selection sets UseDSE and the chosen
 * field name.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using DalmeVia.Common;
using DalmeVia.Backplane;
using ProjectBaseIEE;

namespace Bob
{
    /// <summary>
    /// GUI Control für allgemeinen IPJ-Felder
    /// </summary>
    public class UserPlainControl : System.Windows.Forms.UserControl, IBobControlInterface
    {
        private UserPlainFieldParams parameters;

        /// <summary>
        /// This is true only while RefreshUi rebuilds the drop-down. The selection handler returns
        /// early then, so restoring the stored selection does not set UseDSE.
        /// </summary>
        private bool refreshui;
        private IBobSettingsDialog dia;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox panel3;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.ComboBox cmb_dseMethods;
        private System.Windows.Forms.Button btn_dseEdit;
        private System.Windows.Forms.Label label3;
        private NormalizationControl normalizationControl1;
        private System.Windows.Forms.GroupBox groupBox_Normalization;
        private UsePagesControl usePagesControl1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;

        /// <summary>
        /// Index of the operator the user last picked; it stays -1 until a selection is made.
        /// </summary>
        private int lastSelectedCustomfieldIndex = -1;

        #region Constructors
        public  UserPlainControl()
        {
            // This call is required by the Windows.Forms Designer.
            this.InitializeComponent();

            // The handler is attached here rather than in InitializeComponent, and every opening
            // of the list rebuilds it.
            this.cmb_dseMethods.DropDown += new System.EventHandler(this.comboBox_DropDown);
        }
        #endregion

        #region IBobControlInterface Members

        public Practice Parameters
        {
            get { return this.parameters; }
            set 
            { 
                this.parameters = (UserPlainFieldParams)value;
                usePagesControl1.Init(this.parameters.UsedPages,OneUsePagesChanged);
                normalizationControl1.Init(parameters.IntelligentNormalization,OnNormalizationChanged);
                // The extraction group's visibility is read from the model only here; RefreshUi
                // does not change it.
                this.groupBox3.Visible = parameters.ExtractionMethodsVisible;
                RefreshUi(); 
            }
        }

        private void OneUsePagesChanged(UsedPages newUsePages)
        {
            parameters.UsedPages = newUsePages.Clone();
        }

        public object ocdialog
        {
            get { return this.dia; }
            set { this.dia = (IBobSettingsDialog)value; }
        }

        #endregion


        private void OnNormalizationChanged(IntelligentNormalization param)
        {
            parameters.IntelligentNormalization = param;
        }

        #region UpdateSettingsTree

        public event System.EventHandler UpdateSettingsTree;

        internal void OnUpdateSettingsTree()
        {
            if(UpdateSettingsTree != null)
            {
                UpdateSettingsTree(this,new System.EventArgs());
            }
        }

        #endregion

        /// <summary>
        /// UI (durch DSE-Objekte) neu bestücken
        /// </summary>
        private void RefreshUi()
        {
            this.refreshui = true;

            // alle Einträge löschen
            this.cmb_dseMethods.Items.Clear();

            // UserDSEs einfügen
            foreach(UserPractice up in this.dia.CmbUserPractices)
            {
                if(up != null && !up.TableType)
                    this.cmb_dseMethods.Items.Add(up);
            }

            // ausgewählten DSE wieder zentrieren
            foreach(object o in this.cmb_dseMethods.Items)
            {
                if(o is Practice)
                {
                    // Names are split on ':' and the second part is compared; for example,
                    // "User:Invoice" is selected when UserFieldName is "Invoice". Without a match,
                    // the list keeps no selection after Clear.
                    if(((Practice)o).Name.Split(':')[1] == ((Practice)this.parameters).UserFieldName)
                    {
                        this.cmb_dseMethods.SelectedItem = o;
                        break;
                    }
                }
            }

            // Both controls are enabled on every refresh, whatever the model state.
            setControlEnable(new Control[] { this.cmb_dseMethods}, true);
            setControlEnable(new Control[] {this.btn_dseEdit}, true);

            groupBox_Normalization.Visible = parameters.EnableIntelligentNormalization;

            // The flag is reset last, so any SelectedIndexChanged raised by Clear or by the
            // SelectedItem assignment above is ignored.
            this.refreshui = false;
        }

        /// <summary>
        /// Combobox aufgeklappt: Liste der DSEs neu laden
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBox_DropDown(object sender, System.EventArgs e)
        {
            // The tree-update event is raised before the rebuild, so any change its handlers make
            // to the dialog's practice list is seen by RefreshUi.
            OnUpdateSettingsTree();
            RefreshUi(); //Everytime the dropdowns list slides out, refresh of the list of possible dse
        }

        /// <summary>
        /// Combobox-Eingabe: wenn IPJ-Feld ausgewählt: DSE enablen und
        /// ausgewählten DSE-Index merken
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmb_customfield_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if( this.refreshui)
                return;

            ((Practice)this.parameters).UserFieldName = ((Practice)this.cmb_dseMethods.SelectedItem).Name.Split(':')[1];    
            this.parameters.UseDSE=true;
            this.lastSelectedCustomfieldIndex = this.cmb_dseMethods.SelectedIndex;
        }

        private void cmb_dseMethods_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if(this.refreshui)
                return;

            ((Practice)this.parameters).UserFieldName = ((Practice)this.cmb_dseMethods.SelectedItem).Name.Split(':')[1];
            // Picking any operator turns DSE use on; nothing in this control turns it back off.
            this.parameters.UseDSE=true;
            this.lastSelectedCustomfieldIndex = this.cmb_dseMethods.SelectedIndex;
        }

        private void setControlEnable(Control[] controls, bool enable)
        {
            foreach(Control ctrl in controls)
                ctrl.Enabled = enable;
        }

        /// <summary>
        /// DSE-Fenster aufrufen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_dseEdit_Click(object sender, System.EventArgs e)
        {
            dia.EditUserIpj();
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

        /// <summary>
        /// The groups sit in a top-down FlowLayoutPanel without wrapping, so hiding groupBox3 or
        /// the normalization group moves the groups below it up.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel3 = new System.Windows.Forms.GroupBox();
            this.usePagesControl1 = new UsePagesControl();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btn_dseEdit = new System.Windows.Forms.Button();
            this.cmb_dseMethods = new System.Windows.Forms.ComboBox();
            this.groupBox_Normalization = new System.Windows.Forms.GroupBox();
            this.normalizationControl1 = new NormalizationControl();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panel3.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox_Normalization.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.usePagesControl1);
            this.panel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.panel3.Location = new System.Drawing.Point(3, 77);
            this.panel3.Name = "panel3";
            this.panel3.Padding = new System.Windows.Forms.Padding(2);
            this.panel3.Size = new System.Drawing.Size(535, 86);
            this.panel3.TabIndex = 24;
            this.panel3.TabStop = false;
            this.panel3.Text = "Used pages";
            // 
            // usePagesControl1
            // 
            this.usePagesControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.usePagesControl1.Location = new System.Drawing.Point(2, 16);
            this.usePagesControl1.Margin = new System.Windows.Forms.Padding(0);
            this.usePagesControl1.Name = "usePagesControl1";
            this.usePagesControl1.Size = new System.Drawing.Size(531, 68);
            this.usePagesControl1.TabIndex = 0;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.btn_dseEdit);
            this.groupBox3.Controls.Add(this.cmb_dseMethods);
            this.groupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.groupBox3.Location = new System.Drawing.Point(3, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(535, 68);
            this.groupBox3.TabIndex = 25;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Extraction settings";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label3.Location = new System.Drawing.Point(38, 30);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(48, 13);
            this.label3.TabIndex = 30;
            this.label3.Text = "Operator";
            // 
            // btn_dseEdit
            // 
            this.btn_dseEdit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.btn_dseEdit.Location = new System.Drawing.Point(289, 27);
            this.btn_dseEdit.Name = "btn_dseEdit";
            this.btn_dseEdit.Size = new System.Drawing.Size(150, 21);
            this.btn_dseEdit.TabIndex = 5;
            this.btn_dseEdit.Text = "Edit Rule-Based Methods";
            this.btn_dseEdit.UseVisualStyleBackColor = true;
            this.btn_dseEdit.Click += new System.EventHandler(this.btn_dseEdit_Click);
            // 
            // cmb_dseMethods
            // 
            this.cmb_dseMethods.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_dseMethods.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.cmb_dseMethods.FormattingEnabled = true;
            this.cmb_dseMethods.Location = new System.Drawing.Point(88, 27);
            this.cmb_dseMethods.Name = "cmb_dseMethods";
            this.cmb_dseMethods.Size = new System.Drawing.Size(150, 21);
            this.cmb_dseMethods.TabIndex = 4;
            this.cmb_dseMethods.SelectedIndexChanged += new System.EventHandler(this.cmb_dseMethods_SelectedIndexChanged);
            // 
            // groupBox_Normalization
            // 
            this.groupBox_Normalization.Controls.Add(this.normalizationControl1);
            this.groupBox_Normalization.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.groupBox_Normalization.Location = new System.Drawing.Point(3, 169);
            this.groupBox_Normalization.Name = "groupBox_Normalization";
            this.groupBox_Normalization.Size = new System.Drawing.Size(535, 62);
            this.groupBox_Normalization.TabIndex = 0;
            this.groupBox_Normalization.TabStop = false;
            this.groupBox_Normalization.Text = "Normalization";
            // 
            // normalizationControl1
            // 
            this.normalizationControl1.Location = new System.Drawing.Point(31, 18);
            this.normalizationControl1.Name = "normalizationControl1";
            this.normalizationControl1.Size = new System.Drawing.Size(219, 28);
            this.normalizationControl1.TabIndex = 32;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Controls.Add(this.groupBox3);
            this.flowLayoutPanel1.Controls.Add(this.panel3);
            this.flowLayoutPanel1.Controls.Add(this.groupBox_Normalization);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 5);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(2);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(535, 246);
            this.flowLayoutPanel1.TabIndex = 1;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // UserPlainControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "UserPlainControl";
            this.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.Size = new System.Drawing.Size(535, 251);
            this.panel3.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox_Normalization.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
