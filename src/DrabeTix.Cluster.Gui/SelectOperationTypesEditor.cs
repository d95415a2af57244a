/*
 * Modal property-grid editor for choosing operation types. It offers the names from the owning
 * node's Configuration and, when the dialog is accepted, replaces the property value with the
 * dialog's selection string.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;

namespace DrabeTix.Cluster.Gui
{
    public class SelectOperationTypesEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(
            ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // A null value is replaced by the empty string, which is also what comes back when the
            // dialog is cancelled.
            if (value == null) value = string.Empty;

            // The edited object must be a PropertyBag whose Container is a
            // ClusterBaseTreeNodeController; anything else makes these casts throw.
            PropertyBag propertyBag = (PropertyBag)context.Instance;
            ClusterBaseTreeNodeController treeNodeController = (ClusterBaseTreeNodeController)propertyBag.Container;
            Configuration configuration = treeNodeController.Configuration;
            List<string> operationTypeNames = new List<string>();
            foreach(OperationType operationType in configuration.OperationTypes)
            {
                operationTypeNames.Add(operationType.Name);
            }
            // A value that is not a StringArrayProperty, such as the empty string from a null
            // value, becomes null through as before the conversion to string[].
            SelectOperationTypesDialog selectOperationTypesDialog = new SelectOperationTypesDialog(operationTypeNames, (string[])(value as StringArrayProperty));
            if (selectOperationTypesDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Only an accepted dialog changes the value.
                value = selectOperationTypesDialog.SelectedItemsString;
            }
            return value;
        }
    }

}
