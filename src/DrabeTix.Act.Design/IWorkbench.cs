/*
 * Lets modules place editor controls in a workbench under a name, remove them by name, and be
 * notified when an editor closes.
 */
using System;
using System.Windows.Forms;

namespace DrabeTix.Act.Design
{
	public interface IWorkbench
	{
        void AddEditor(Control control, string name, string sitemapName, string moduleName, object image);
        void RemoveEditor(string name);
        event System.EventHandler<EditorEventArgs> EditorClosed;
	}
}
