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
			// A null value is edited as an empty string. Other non-string values are not edited;
			// a non-string value becomes an empty string.
			if (value == null)
			{
				value = string.Empty;
			}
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
					// Removing the folder prefix and its leading backslash leaves, for example,
					// "data\a.xml"; paths outside the folder stay absolute.
					string relative = ofDialog.FileName.Replace(localPath, "");
					value = relative == ofDialog.FileName ? relative : relative.TrimStart(Path.DirectorySeparatorChar);
				}
			}

			return value;
		}
	}
}
