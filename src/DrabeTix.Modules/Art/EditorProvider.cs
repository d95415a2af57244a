using System;
using System.Windows.Forms;
using DrabeTix.Ide;
using DrabeTix.Runtime.Design;

namespace DrabeTix.Modules.Art
{
	/// <summary>
	/// Written from its callers (the repository editor; 212's analysis editor derives from it): where
	/// the repository editor shows a sample viewer and where it offers to save sample images. By
	/// default a viewer opens as an editor of the IDE's workbench.
	/// </summary>
	public class EditorProvider
	{
		public virtual void ShowEditor(string editorName, UserControl sampleViewer)
		{
			VisualDesignerPlugin plugin = (VisualDesignerPlugin)Platform.Instance.GetPlugin(@"DrabeTix.Runtime.Design.VisualDesignerPlugin");
			plugin.Workbench.RemoveEditor(editorName);
			plugin.Workbench.AddEditor(sampleViewer, editorName);
		}

		public virtual string GetDefaultFolder()
		{
			return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		}
	}
}
