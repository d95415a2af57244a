using System;
using System.Drawing;
using System.Windows.Forms;

namespace Nordaza.Scan.ScanCore.Operations
{
	/// <summary>
	/// Asks where the selected documents go: the target document (counted from 1) and whether
	/// they go before or after it; OK writes both into the configuration.
	/// </summary>
	public class SortConfigForm : Form
	{
		private readonly NumericUpDown m_target = new NumericUpDown();
		private readonly RadioButton m_before = new RadioButton();
		private readonly RadioButton m_after = new RadioButton();

		public SortConfigForm(SortCommandConfig config, int documentCount, int firstSelected)
		{
			Text = "Move Documents";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(280, 130);
			Label label = new Label();
			label.Text = "Target document:";
			label.SetBounds(12, 14, 120, 20);
			m_target.SetBounds(140, 12, 80, 20);
			m_target.Minimum = 1;
			m_target.Maximum = Math.Max(1, documentCount);
			m_target.Value = Math.Max(1, Math.Min(documentCount, config.TargetIndex > 0 ? config.TargetIndex : firstSelected + 1));
			m_before.Text = "Before";
			m_before.SetBounds(12, 44, 100, 20);
			m_before.Checked = config.PositionBefore;
			m_after.Text = "After";
			m_after.SetBounds(140, 44, 100, 20);
			m_after.Checked = !config.PositionBefore;
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(104, 90, 75, 26);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(190, 90, 75, 26);
			AcceptButton = ok;
			CancelButton = cancel;
			Controls.AddRange(new Control[] { label, m_target, m_before, m_after, ok, cancel });
			FormClosing += delegate
			{
				if (DialogResult == DialogResult.OK)
				{
					config.TargetIndex = (int)m_target.Value;
					config.PositionBefore = m_before.Checked;
				}
			};
		}
	}
}
