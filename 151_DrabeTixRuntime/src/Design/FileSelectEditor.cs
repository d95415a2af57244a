using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// Property grid editor that opens a file dialog and stores the chosen path relative to the
	/// executing assembly's folder when it lies beneath it.
	/// </summary>
	public class FileSelectEditor : UITypeEditor
	{
		private IWindowsFormsEditorService edSvc;

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
		{
			// Non-string values, including null which throws here, are not edited; a non-string
			// value becomes an empty string.
			if (value.GetType() != typeof(string))
			{
				return string.Empty;
			}

			edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (edSvc != null)
			{
				OpenFileDialog ofDialog = new OpenFileDialog();
						ofDialog.RestoreDirectory = true;
				ofDialog.Multiselect = false;

				string localPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				// Relative values are resolved against the assembly folder so the dialog opens
				// where the stored path points.
				if (Path.IsPathRooted((string)value))
				{
					ofDialog.InitialDirectory = (string)value;
				}
				else
				{
					ofDialog.InitialDirectory = Path.Combine(localPath, (string)value);
				}
				if (ofDialog.ShowDialog() == DialogResult.OK)
				{
					// Removing the folder prefix leaves a leading backslash, for example
					// "\data\a.xml"; paths outside the folder stay absolute.
					value = ofDialog.FileName.Replace(localPath, "");
				}
			}

			return value;
		}
	}
}
