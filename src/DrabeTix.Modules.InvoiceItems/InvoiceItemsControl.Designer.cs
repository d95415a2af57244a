using System.Windows.Forms;

namespace DrabeTix.Modules.InvoiceItems
{
    partial class InvoiceItemsControl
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
            this.checkBoxDeleteNonItems = new System.Windows.Forms.CheckBox();
            this.checkBoxDeleteUncertainItems = new System.Windows.Forms.CheckBox();
            this.checkBoxDeleteUncertainCells = new System.Windows.Forms.CheckBox();
            this.checkBoxKeepDeletedItems = new System.Windows.Forms.CheckBox();
            this.checkBoxCleanNonItemCells = new System.Windows.Forms.CheckBox();
            this.groupBoxOptions = new System.Windows.Forms.GroupBox();
            this.labelInvoiceItems = new System.Windows.Forms.Label();
            this.labelInvoiceTotals = new System.Windows.Forms.Label();
            this.textBoxInvoiceItemsField = new System.Windows.Forms.TextBox();
            this.textBoxInvoiceTotalsField = new System.Windows.Forms.TextBox();
            this.groupBoxFields = new System.Windows.Forms.GroupBox();
            this.radioButtonSpecify = new System.Windows.Forms.RadioButton();
            this.radioButtonAuto = new System.Windows.Forms.RadioButton();
            this.groupBoxOptions.SuspendLayout();
            this.groupBoxFields.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxDeleteNonItems
            // 
            this.checkBoxDeleteNonItems.AutoSize = true;
            this.checkBoxDeleteNonItems.Location = new System.Drawing.Point(16, 25);
            this.checkBoxDeleteNonItems.Name = "checkBoxDeleteNonItems";
            this.checkBoxDeleteNonItems.Size = new System.Drawing.Size(105, 17);
            this.checkBoxDeleteNonItems.TabIndex = 0;
            this.checkBoxDeleteNonItems.Text = "Delete non items";
            this.checkBoxDeleteNonItems.UseVisualStyleBackColor = true;
            // 
            // checkBoxDeleteUncertainItems
            // 
            this.checkBoxDeleteUncertainItems.AutoSize = true;
            this.checkBoxDeleteUncertainItems.Location = new System.Drawing.Point(16, 48);
            this.checkBoxDeleteUncertainItems.Name = "checkBoxDeleteUncertainItems";
            this.checkBoxDeleteUncertainItems.Size = new System.Drawing.Size(131, 17);
            this.checkBoxDeleteUncertainItems.TabIndex = 1;
            this.checkBoxDeleteUncertainItems.Text = "Delete uncertain items";
            this.checkBoxDeleteUncertainItems.UseVisualStyleBackColor = true;
            // 
            // checkBoxDeleteUncertainCells
            // 
            this.checkBoxDeleteUncertainCells.AutoSize = true;
            this.checkBoxDeleteUncertainCells.Location = new System.Drawing.Point(16, 71);
            this.checkBoxDeleteUncertainCells.Name = "checkBoxDeleteUncertainCells";
            this.checkBoxDeleteUncertainCells.Size = new System.Drawing.Size(128, 17);
            this.checkBoxDeleteUncertainCells.TabIndex = 2;
            this.checkBoxDeleteUncertainCells.Text = "Delete uncertain cells";
            this.checkBoxDeleteUncertainCells.UseVisualStyleBackColor = true;
            // 
            // checkBoxKeepDeletedItems
            // 
            this.checkBoxKeepDeletedItems.AutoSize = true;
            this.checkBoxKeepDeletedItems.Location = new System.Drawing.Point(16, 94);
            this.checkBoxKeepDeletedItems.Name = "checkBoxKeepDeletedItems";
            this.checkBoxKeepDeletedItems.Size = new System.Drawing.Size(116, 17);
            this.checkBoxKeepDeletedItems.TabIndex = 3;
            this.checkBoxKeepDeletedItems.Text = "Keep deleted items";
            this.checkBoxKeepDeletedItems.UseVisualStyleBackColor = true;
            // 
            // checkBoxCleanNonItemCells
            // 
            this.checkBoxCleanNonItemCells.AutoSize = true;
            this.checkBoxCleanNonItemCells.Location = new System.Drawing.Point(16, 117);
            this.checkBoxCleanNonItemCells.Name = "checkBoxCleanNonItemCells";
            this.checkBoxCleanNonItemCells.Size = new System.Drawing.Size(120, 17);
            this.checkBoxCleanNonItemCells.TabIndex = 4;
            this.checkBoxCleanNonItemCells.Text = "Clean non item cells";
            this.checkBoxCleanNonItemCells.UseVisualStyleBackColor = true;
            // 
            // groupBoxOptions
            // 
            this.groupBoxOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxOptions.Controls.Add(this.checkBoxDeleteUncertainCells);
            this.groupBoxOptions.Controls.Add(this.checkBoxCleanNonItemCells);
            this.groupBoxOptions.Controls.Add(this.checkBoxDeleteNonItems);
            this.groupBoxOptions.Controls.Add(this.checkBoxKeepDeletedItems);
            this.groupBoxOptions.Controls.Add(this.checkBoxDeleteUncertainItems);
            this.groupBoxOptions.Location = new System.Drawing.Point(3, 133);
            this.groupBoxOptions.Name = "groupBoxOptions";
            this.groupBoxOptions.Size = new System.Drawing.Size(365, 145);
            this.groupBoxOptions.TabIndex = 5;
            this.groupBoxOptions.TabStop = false;
            this.groupBoxOptions.Text = "Options";
            this.groupBoxOptions.Visible = false;
            // 
            // labelInvoiceItems
            // 
            this.labelInvoiceItems.AutoSize = true;
            this.labelInvoiceItems.Location = new System.Drawing.Point(28, 71);
            this.labelInvoiceItems.Name = "labelInvoiceItems";
            this.labelInvoiceItems.Size = new System.Drawing.Size(94, 13);
            this.labelInvoiceItems.TabIndex = 6;
            this.labelInvoiceItems.Text = "Invoice items field:";
            // 
            // labelInvoiceTotals
            // 
            this.labelInvoiceTotals.AutoSize = true;
            this.labelInvoiceTotals.Location = new System.Drawing.Point(28, 97);
            this.labelInvoiceTotals.Name = "labelInvoiceTotals";
            this.labelInvoiceTotals.Size = new System.Drawing.Size(90, 13);
            this.labelInvoiceTotals.TabIndex = 7;
            this.labelInvoiceTotals.Text = "Invoice total field:";
            // 
            // textBoxInvoiceItemsField
            // 
            this.textBoxInvoiceItemsField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxInvoiceItemsField.Enabled = false;
            this.textBoxInvoiceItemsField.Location = new System.Drawing.Point(128, 68);
            this.textBoxInvoiceItemsField.Name = "textBoxInvoiceItemsField";
            this.textBoxInvoiceItemsField.Size = new System.Drawing.Size(231, 20);
            this.textBoxInvoiceItemsField.TabIndex = 8;
            // 
            // textBoxInvoiceTotalsField
            // 
            this.textBoxInvoiceTotalsField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxInvoiceTotalsField.Enabled = false;
            this.textBoxInvoiceTotalsField.Location = new System.Drawing.Point(128, 94);
            this.textBoxInvoiceTotalsField.Name = "textBoxInvoiceTotalsField";
            this.textBoxInvoiceTotalsField.Size = new System.Drawing.Size(231, 20);
            this.textBoxInvoiceTotalsField.TabIndex = 9;
            // 
            // groupBoxFields
            // 
            this.groupBoxFields.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxFields.Controls.Add(this.radioButtonSpecify);
            this.groupBoxFields.Controls.Add(this.radioButtonAuto);
            this.groupBoxFields.Controls.Add(this.labelInvoiceTotals);
            this.groupBoxFields.Controls.Add(this.textBoxInvoiceTotalsField);
            this.groupBoxFields.Controls.Add(this.labelInvoiceItems);
            this.groupBoxFields.Controls.Add(this.textBoxInvoiceItemsField);
            this.groupBoxFields.Location = new System.Drawing.Point(3, 3);
            this.groupBoxFields.Name = "groupBoxFields";
            this.groupBoxFields.Size = new System.Drawing.Size(365, 124);
            this.groupBoxFields.TabIndex = 10;
            this.groupBoxFields.TabStop = false;
            this.groupBoxFields.Text = "Fields";
            // 
            // radioButtonSpecify
            // 
            this.radioButtonSpecify.AutoSize = true;
            this.radioButtonSpecify.Location = new System.Drawing.Point(10, 42);
            this.radioButtonSpecify.Name = "radioButtonSpecify";
            this.radioButtonSpecify.Size = new System.Drawing.Size(87, 17);
            this.radioButtonSpecify.TabIndex = 11;
            this.radioButtonSpecify.Text = "Specify fields";
            this.radioButtonSpecify.UseVisualStyleBackColor = true;
            // 
            // radioButtonAuto
            // 
            this.radioButtonAuto.AutoSize = true;
            this.radioButtonAuto.Checked = true;
            this.radioButtonAuto.Location = new System.Drawing.Point(10, 19);
            this.radioButtonAuto.Name = "radioButtonAuto";
            this.radioButtonAuto.Size = new System.Drawing.Size(47, 17);
            this.radioButtonAuto.TabIndex = 10;
            this.radioButtonAuto.TabStop = true;
            this.radioButtonAuto.Text = "Auto";
            this.radioButtonAuto.UseVisualStyleBackColor = true;
            this.radioButtonAuto.CheckedChanged += new System.EventHandler(this.radioButtonAuto_CheckedChanged);
            // 
            // InvoiceItemsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxFields);
            this.Controls.Add(this.groupBoxOptions);
            this.MinimumSize = new System.Drawing.Size(257, 225);
            this.Name = "InvoiceItemsControl";
            this.Size = new System.Drawing.Size(374, 290);
            this.groupBoxOptions.ResumeLayout(false);
            this.groupBoxOptions.PerformLayout();
            this.groupBoxFields.ResumeLayout(false);
            this.groupBoxFields.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private CheckBox checkBoxDeleteNonItems;
        private CheckBox checkBoxDeleteUncertainItems;
        private CheckBox checkBoxDeleteUncertainCells;
        private CheckBox checkBoxKeepDeletedItems;
        private CheckBox checkBoxCleanNonItemCells;
        private GroupBox groupBoxOptions;
        private Label labelInvoiceItems;
        private Label labelInvoiceTotals;
        private TextBox textBoxInvoiceItemsField;
        private TextBox textBoxInvoiceTotalsField;
        private GroupBox groupBoxFields;
        private RadioButton radioButtonSpecify;
        private RadioButton radioButtonAuto;
    }
}
