using System;
using System.Drawing;
using System.Windows.Forms;
using Nordaza.Scan.Export;

namespace Nordaza.Scan.Extension.SC2SAP
{
	/// <summary>
	/// The settings of archiving from a leading application: which documents are archived, whether
	/// deleted pages are removed, the note's format and default, and the export format (the
	/// export settings dialog).
	/// </summary>
	public class FormArchivingFromLeadingApp : Form
	{
		private readonly ArchivingFromLeadingAppCfg m_cfg;
		private readonly ComboBox m_selection = new ComboBox();
		private readonly CheckBox m_removeDeleted = new CheckBox();
		private readonly TextBox m_noteFormat = new TextBox();
		private readonly TextBox m_noteDefault = new TextBox();
		private ExportConfiguration m_export;

		public FormArchivingFromLeadingApp(ref ArchivingFromLeadingAppCfg cfg)
		{
			m_cfg = cfg;
			m_export = cfg.ExportConfig;
			Text = "Archiving from Leading Application";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(400, 210);
			AddLabel("Documents:", 14);
			m_selection.DropDownStyle = ComboBoxStyle.DropDownList;
			m_selection.Items.AddRange(Enum.GetNames(typeof(ArchivingSelectionEnum)));
			m_selection.SelectedItem = cfg.ArchivingSelection.ToString();
			m_selection.SetBounds(130, 12, 250, 20);
			m_removeDeleted.Text = "Remove deleted pages";
			m_removeDeleted.Checked = cfg.RemoveDeletedPages;
			m_removeDeleted.SetBounds(130, 42, 250, 20);
			AddLabel("Note format:", 74);
			m_noteFormat.Text = cfg.NoteFormat;
			m_noteFormat.SetBounds(130, 72, 250, 20);
			AddLabel("Default note:", 104);
			m_noteDefault.Text = cfg.NoteDefault;
			m_noteDefault.SetBounds(130, 102, 250, 20);
			Button format = new Button();
			format.Text = "Format...";
			format.SetBounds(130, 132, 100, 26);
			format.Click += delegate
			{
				ExportConfig export = new ExportConfig(m_export);
				if (export.ConfigureWithParent(Handle) == DialogResult.OK)
					m_export = export.ExportConfiguration;
			};
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(224, 172, 75, 26);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(308, 172, 75, 26);
			AcceptButton = ok;
			CancelButton = cancel;
			Controls.AddRange(new Control[] { m_selection, m_removeDeleted, m_noteFormat, m_noteDefault, format, ok, cancel });
			FormClosing += delegate
			{
				if (DialogResult != DialogResult.OK)
					return;
				m_cfg.ArchivingSelection = (ArchivingSelectionEnum)Enum.Parse(typeof(ArchivingSelectionEnum), (string)m_selection.SelectedItem);
				m_cfg.RemoveDeletedPages = m_removeDeleted.Checked;
				m_cfg.NoteFormat = m_noteFormat.Text;
				m_cfg.NoteDefault = m_noteDefault.Text;
				m_cfg.ExportConfig = m_export;
			};
		}

		private void AddLabel(string text, int y)
		{
			Label label = new Label();
			label.Text = text;
			label.SetBounds(12, y, 115, 20);
			Controls.Add(label);
		}
	}
}
