/*
 * Edits a string property through a modal folder browser: the current value, if relative, is
 * resolved against the executing assembly's folder to preselect a folder, and a chosen folder
 * inside that folder is returned relative to it.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace DrabeTix.Runtime.Design
{
	public class FolderSelectEditor : UITypeEditor
	{
		private IWindowsFormsEditorService edSvc;

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
		{
			value = value ?? string.Empty;
			// Null becomes an empty string; a non-string value is replaced by an empty string
			// without showing the dialog.
			if (value.GetType() != typeof(string))
			{
				return string.Empty;
			}

			edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			// If the provider offers no editor service, the value is returned unchanged.
			if (edSvc != null)
			{
				FolderBrowserDialog browser = new FolderBrowserDialog();

				string localPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				if (Path.IsPathRooted((string)value))
				{
					browser.SelectedPath = (string)value;
				}
				else
				{
					browser.SelectedPath = Path.Combine(localPath, (string)value);
				}

				if (browser.ShowDialog() == DialogResult.OK)
				{
					// Removing the folder prefix and its leading separator leaves a relative path;
					// folders outside the assembly folder stay absolute.
					string relative = browser.SelectedPath.Replace(localPath, "");
					value = relative == browser.SelectedPath ? relative : relative.TrimStart(Path.DirectorySeparatorChar);
				}
			}

			return value;
		}
	}
}
