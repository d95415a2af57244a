/*
 * A modal property-grid editor that lets the user pick the Visual Studio executable through
 * frmAskVsExe.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System;

namespace DrabeTix.Runtime.Design
{
	class VisualStudioFilePickerEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal; 
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			frmAskVsExe f = new frmAskVsExe();
			if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				value = f.Filename;

			// If the dialog is not confirmed, the previous value is returned unchanged.
			return value;
		}
	}
}
