/*
 * Modal property-grid editor for an OperationTypeBagList. It opens a dialog on the list and, when
 * the dialog is accepted, writes the list's operation types back into the list's Configuration.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;

namespace DrabeTix.Cluster.Gui
{
    public class OperationTypesEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Values of any other type are handed back unchanged, without a dialog.
            if (!(value is OperationTypeBagList))
            {
                return value;
            }

            OperationTypeEditorDialog operationTypeEditorDialog = new OperationTypeEditorDialog((OperationTypeBagList)value);
            if (operationTypeEditorDialog.ShowDialog() == DialogResult.OK)
            {
                OperationTypeBagList list = (OperationTypeBagList)value;

                // Clearing before refilling leaves Configuration.OperationTypes holding exactly
                // the bags' types in list order, with no duplicates from earlier entries.
                list.Configuration.OperationTypes.Clear();

                foreach (OperationTypeBag operationTypeBag in list)
                {
                    list.Configuration.OperationTypes.Add(operationTypeBag.OperationType);
                }
            }
            // The same list object is returned whether the dialog was accepted or cancelled.
            return value;
        }
    }
}
