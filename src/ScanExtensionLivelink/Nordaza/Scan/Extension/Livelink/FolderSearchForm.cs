using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.Extension.Livelink
{
    /// <summary>
    /// The search dialog of the folder browser: searches below the selected node for the text
    /// entered, among the object types that the browser shows, and gives the chosen item's name
    /// path (parts joined by ':') below that node.
    /// </summary>
    public class FolderSearchForm : Form
    {
        private readonly long m_NodeId;
        private readonly STypePair[] m_TypePairs;
        private readonly TextBox m_Text = new TextBox();
        private readonly ListBox m_Results = new ListBox();

        public FolderSearchForm(long nodeId, STypePair[] typePairs)
        {
            m_NodeId = nodeId;
            m_TypePairs = typePairs;
            Text = StringTable.GetString("Search");
            StartPosition = FormStartPosition.CenterParent;
            Button search = new Button { Text = StringTable.GetString("Search"), Dock = DockStyle.Right };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Panel top = new Panel { Dock = DockStyle.Top, Height = m_Text.Height };
            m_Text.Dock = DockStyle.Fill;
            m_Results.Dock = DockStyle.Fill;
            search.Click += new EventHandler(OnSearch);
            top.Controls.Add(m_Text);
            top.Controls.Add(search);
            Controls.Add(m_Results);
            Controls.Add(top);
            Controls.Add(ok);
            AcceptButton = search;
        }

        /// <summary>The chosen item's name path below the searched node.</summary>
        public string FolderName
        {
            get { return m_Results.SelectedItem as string ?? string.Empty; }
        }

        private void OnSearch(object sender, EventArgs e)
        {
            m_Results.Items.Clear();
            foreach (KeyValuePair<long, string> item in SessionManager.Session.SearchItem(m_NodeId, m_Text.Text, m_TypePairs))
                m_Results.Items.Add(item.Value);
        }
    }
}
