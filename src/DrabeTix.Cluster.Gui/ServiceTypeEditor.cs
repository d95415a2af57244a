/*
 * Drop-down property-grid editor that lists service types from matching assemblies and returns the
 * picked type's string form, also setting the owning node settings' assembly. EditValue keeps the
 * editor service in a field so the selection handler can close the drop-down.
 */
namespace DrabeTix.Cluster
{
	using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using DrabeTix.Diagnostics.Tracing;

    public class ServiceTypeEditor : UITypeEditor
    {
        private IWindowsFormsEditorService edSvc = null;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Anything that is not a string is replaced by an empty string; a null value is
            // passed on to the editor.
            if (value != null && value.GetType() != typeof(string))
                return string.Empty;

            // If no editor service is available, the incoming value is returned unchanged.
            edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc != null)
            {
                // The edited instance must be a PropertyBag; its Container is used only when it is
                // ClusterNodeSettings, otherwise the assembly is left unset.
                var nodeSettings = ((PropertyBag)context.Instance).Container as ClusterNodeSettings;

                ListBox listBox = new ListBox();

                var types = ClusterNodeAssemblies.GetAllServiceTypes("DrabeTix*.dll");
                foreach (Type serviceType in types)
                    listBox.Items.Add(serviceType);

                // Closing on the first selection change makes a single click commit the choice.
                listBox.SelectedIndexChanged += new EventHandler(this.listBox_SelectedIndexChanged);

                // Blocks until the drop-down closes, whether by selection or by dismissal.
                edSvc.DropDownControl(listBox);
                if (listBox.SelectedItem != null)
                {
                    Type serviceType = (listBox.SelectedItem as Type);

                    if (nodeSettings != null)
                        nodeSettings.Assembly = ClusterNodeAssemblies.GetAssemblyName(serviceType);

                    // Type.ToString gives the full type name, not the assembly-qualified name.
                    value = listBox.SelectedItem.ToString();
                }
            }

            return value;
        }

        private void listBox_SelectedIndexChanged(object sender, EventArgs args)
        {
            edSvc.CloseDropDown();
        }
    }
}
