using System;
using System.Drawing;
using System.Windows.Forms;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.View
{
	/// <summary>
	/// The tree view's rename dialog for a batch or folder node (written from its caller,
	/// ViewWindowTree's Rename command): offers the configured batches or folders, and on OK hands
	/// the chosen name to the view (m_nodeName), which gives it to the selected documents.
	/// </summary>
	public class EditNodeDlg : Form
	{
		private readonly ViewWindowTree m_view;
		private readonly ComboBox m_name = new ComboBox();

		public EditNodeDlg(string nodeText, string fullPath, bool isBatch, ViewWindowTree view, int documentCount,
			string[] batches, string[] folders, IDocument[] documents)
		{
			m_view = view;
			Text = fullPath;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(300, 90);

			Label label = new Label { Text = Nordaza.Clients.CommonLibrary.StringTable.GetString(isBatch ? "ScanBatch" : "ScanFolder"), Location = new Point(10, 12), AutoSize = true };
			m_name.Location = new Point(10, 30);
			m_name.Width = 280;
			string[] names = isBatch ? batches : folders;
			if (names != null) m_name.Items.AddRange(names);
			m_name.Text = nodeText;

			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(134, 60) };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(215, 60) };
			AcceptButton = ok;
			CancelButton = cancel;
			Controls.AddRange(new Control[] { label, m_name, ok, cancel });
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				if (m_name.Text.Trim().Length == 0)
				{
					e.Cancel = true;
					return;
				}
				m_view.m_nodeName = m_name.Text.Trim();
			}
			base.OnFormClosing(e);
		}
	}
}
