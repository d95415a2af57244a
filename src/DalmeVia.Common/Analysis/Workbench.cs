/*
 * Shows editors as pages of a tab control, one page per editor name. AddEditor reuses the page
 * whose text equals the name, or adds one, swaps in the new control and selects it; RemoveEditor
 * removes the first page with that text and raises EditorClosed with the page as sender and its
 * stored names as arguments.
 */
using System;
using DrabeTix.Act.Design;
using System.Windows.Forms;

namespace DalmeVia.Common.Analysis
{
	public class Workbench: IWorkbench
	{
		private TabControl tabcontrol;

		public Workbench(TabControl tabcontrol)
		{
			this.tabcontrol =tabcontrol;			
		}
	
		public void AddEditor(Control client, string editorName, string sitemapName, string moduleName, object icon)
		{
			TabPage tp = GetTabPage(editorName);
			// The page keeps the names its closing reports (ActManager finds the sitemap's editors by them).
			tp.Tag = new EditorEventArgs { EditorName = editorName, SitemapName = sitemapName, ModuleName = moduleName };
			// Any earlier control on a reused page is removed, so one name never shows two
			// editors.
			tp.Controls.Clear();
			tp.Controls.Add(client);
			client.Dock = DockStyle.Fill;
		
			tabcontrol.SelectedTab = tp;
		}

		public void AddEditor(Control client, string editorName)
		{
			// Editors opened this way report empty sitemap and module names when closed.
			AddEditor(client, editorName, "", "", null);
		}
		
		/// <summary>
		/// Matching is by exact page text; a found page is selected as a side effect.
		/// </summary>
		TabPage GetTabPage(string editorName)
		{
			foreach (TabPage t in tabcontrol.Controls)
				if (t.Text == editorName)
				{
					tabcontrol.SelectedTab = t;
					return t;
				}
		
			TabPage tp = new TabPage(editorName);
			tabcontrol.Controls.Add(tp);
			return tp;			
		}

		public void RemoveEditor(string editorName)
		{
			foreach (TabPage t in tabcontrol.Controls)
				if (t.Text == editorName)
				{
					tabcontrol.Controls.Remove(t);
					// The page is removed before the event fires, so handlers see it already gone
					// from the control.
					OnEditorClosed(t);
					return;
				}
		}

		public event EventHandler<EditorEventArgs> EditorClosed;

		protected virtual void OnEditorClosed(TabPage tp)
        {
			if (EditorClosed != null)
			{
				this.EditorClosed(tp, (EditorEventArgs)tp.Tag);
			}
        }
    }
}
