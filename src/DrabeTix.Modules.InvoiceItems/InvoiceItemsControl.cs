/*
 * Edits an InvoiceItemsSettings object in place through Windows Forms data binding, and Save hands
 * back that same object. Configure must run before the radio buttons change, because the mode
 * handler writes straight to the settings field. The two field-name text boxes are enabled only
 * while "Specify fields" is selected.
 */
using System;
using DrabeTix.Runtime;
using DrabeTix.Data.Xml;
using System.Windows.Forms;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Modules.InvoiceItems
{
    public partial class InvoiceItemsControl : UserControl, IComponentDesigner
    {
        private SettingsContext context;
        private InvoiceItemsSettings settings;

        #region IComponentDesigner Member
        public InvoiceItemsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other settings type. Setting
        /// radioButtonAuto.Checked fires radioButtonAuto_CheckedChanged only when it differs from
        /// the designer default of true. With AutoMode false it becomes false, the handler stores
        /// false again and enables both text boxes. With AutoMode true nothing fires and the boxes
        /// stay disabled.
        /// </summary>
        public void Configure(Object settings, SettingsContext context)
        {
            this.context = context;
            this.settings = (InvoiceItemsSettings)settings;

            textBoxInvoiceItemsField.DataBindings.Add("Text", this.settings, "InvoiceItemsField");
            textBoxInvoiceTotalsField.DataBindings.Add("Text", this.settings, "InvoiceTotalField");
   
            checkBoxDeleteNonItems.DataBindings.Add("Checked", this.settings, "DeleteNonItems");
            checkBoxCleanNonItemCells.DataBindings.Add("Checked", this.settings, "CleanNonItemCells");

            checkBoxDeleteUncertainItems.DataBindings.Add("Checked", this.settings, "DeleteUncertainItems");
            checkBoxDeleteUncertainCells.DataBindings.Add("Checked", this.settings, "DeleteUncertainCells");

            checkBoxKeepDeletedItems.DataBindings.Add("Checked", this.settings, "KeepDeletedItems");
            
            // Change the mode
            this.radioButtonAuto.Checked = this.settings.AutoMode;
            this.radioButtonSpecify.Checked = !this.settings.AutoMode;

            ToolTip tt = new ToolTip();
            tt.SetToolTip(this.checkBoxDeleteNonItems, "Remove items after EOT (end of table), netto, carryover ...");
            tt.SetToolTip(this.checkBoxCleanNonItemCells, @"?????");
            tt.SetToolTip(this.checkBoxDeleteUncertainItems, "Remove uncertain items.");
            tt.SetToolTip(this.checkBoxDeleteUncertainCells, "Remove uncertain cells e.g. a price cell contains non numeric numbers.");
            tt.SetToolTip(this.checkBoxKeepDeletedItems, "?????");
        }

        /// <summary>
        /// Returns the instance given to Configure, as already changed by the bindings and the mode
        /// handler; no copy is made.
        /// </summary>
        public object Save()
        {
            return settings;
        }

        private void radioButtonAuto_CheckedChanged(object sender, EventArgs e)
        {
            settings.AutoMode = this.radioButtonAuto.Checked;
            this.textBoxInvoiceItemsField.Enabled = !this.radioButtonAuto.Checked;
            this.textBoxInvoiceTotalsField.Enabled = !this.radioButtonAuto.Checked;
        }

        /// <summary>
        /// Calls the inherited container Validate, which validates the active child control; that
        /// is when bindings in their default update mode write edited values back.
        /// </summary>
        bool IComponentDesigner.Validate()
        {
            return (Validate());
        }

        #endregion
    }
}
