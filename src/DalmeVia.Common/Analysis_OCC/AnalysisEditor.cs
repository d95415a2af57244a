/*
 * Shows editor controls in named tab pages of a shared TabControl. A page whose text matches the
 * name is reused, or else a new page is created; the page is then filled with the control and
 * selected. Workbench also removes pages by name and raises EditorClosed for the removed page.
 * AnalysisEditorProvider ignores the name it is given and puts every viewer into a single
 * "Samples" page.
 */
using DrabeTix.Act.Design;
using DrabeTix.Modules.Art;
using System;
using System.Windows.Forms;

namespace DalmeVia.Common.Analysis_OCC
{
    public class Workbench : IWorkbench
    {
        private TabControl tabcontrol;
        public Workbench(TabControl tabcontrol)
        {
            this.tabcontrol = tabcontrol;
        }

        public void AddEditor(Control client, string editorName, string sitemapName, string moduleName, object icon)
        {
            // GetTabPage already selects a matching page, but a newly created page is only
            // selected at the end of this method.
            TabPage tabPage = GetTabPage(editorName);
            // Clearing first leaves only the new client on the page, replacing whatever it showed
            // before.
            tabPage.Controls.Clear();
            tabPage.Controls.Add(client);
            client.Dock = DockStyle.Fill;
            tabcontrol.SelectedTab = tabPage;
        }

        public void AddEditor(Control client, string editorName)
        {
            // Passes empty names and a null icon, which the full overload never reads.
            AddEditor(client, editorName, "", "", null);
        }

        private TabPage GetTabPage(string editorName)
        {
            // Matching is exact and case-sensitive, and the first page with that text wins.
            foreach (TabPage komponente in tabcontrol.Controls)
            {
                if (komponente.Text == editorName)
                {
                    tabcontrol.SelectedTab = komponente;
                    return komponente;
                }
            }

            TabPage firstpage = new TabPage(editorName);
            tabcontrol.Controls.Add(firstpage);
            return firstpage;
        }

        public void RemoveEditor(string editorName)
        {
            foreach (TabPage komponente in tabcontrol.Controls)
            {
                if (komponente.Text == editorName)
                {
                    tabcontrol.Controls.Remove(komponente);
                    // The event fires only after removal, and only the first page with that name
                    // is removed.
                    OnEditorClosed(komponente);
                    break;  //  Tabpages Auflistung ist ungültig
                }
            }
        }

        #region IWorkbench Members
        public event EventHandler<EditorEventArgs> EditorClosed;
        protected virtual void OnEditorClosed(TabPage tp)
        {
            // The sender is the removed TabPage; the event args carry no data.
            if (EditorClosed != null)
                EditorClosed(tp, new EditorEventArgs());
        }
        #endregion
    }


    internal class AnalysisEditorProvider : EditorProvider
    {
        private TabControl tabControl;

        public AnalysisEditorProvider(TabControl tabControl)
        {
            this.tabControl = tabControl;
        }

        public override void ShowEditor(string editorName, UserControl sampleViewer)
        {
            // The caller's name is overwritten, so all viewers share one page.
            editorName = "Samples";
            TabPage tabPage = null;
            foreach (TabPage komponente in tabControl.TabPages)
            {
                if (komponente.Text == editorName)
                {
                    tabPage = komponente;
                    // Unlike in Workbench, a reused page is not selected until the viewer has been
                    // added.
                    tabPage.Controls.Clear();
                    break;
                }
            }

            if (tabPage == null)
            {
                tabPage = new TabPage(editorName);
                tabControl.TabPages.Add(tabPage);
            }

            tabPage.Controls.Add(sampleViewer);
            sampleViewer.Dock = DockStyle.Fill;
            tabControl.SelectedTab = tabPage;
        }
    }
}
