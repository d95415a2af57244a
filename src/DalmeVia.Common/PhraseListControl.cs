using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DalmeVia.Common
{
	/// <summary>
	/// Edits a phrase list and its exclusion list, one phrase a line.
	/// </summary>
	public class PhraseListControl : UserControl
	{
		private readonly TextBox phrases = new TextBox { Multiline = true, AcceptsReturn = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
		private readonly TextBox exclusions = new TextBox { Multiline = true, AcceptsReturn = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };

		public PhraseListControl()
		{
			SplitContainer split = new SplitContainer { Dock = DockStyle.Fill };
			GroupBox phraseBox = new GroupBox { Text = "Phrases", Dock = DockStyle.Fill };
			GroupBox exclusionBox = new GroupBox { Text = "Exclusion phrases", Dock = DockStyle.Fill };
			phraseBox.Controls.Add(phrases);
			exclusionBox.Controls.Add(exclusions);
			split.Panel1.Controls.Add(phraseBox);
			split.Panel2.Controls.Add(exclusionBox);
			Controls.Add(split);
		}

		public bool PhrasesEmpty
		{
			get { return ViewToModel_Phrases().Count == 0; }
		}

		public void ModelToView(List<string> phraseList, List<string> exclusionList)
		{
			phrases.Lines = (phraseList ?? new List<string>()).ToArray();
			exclusions.Lines = (exclusionList ?? new List<string>()).ToArray();
		}

		public List<string> ViewToModel_Phrases()
		{
			return Lines(phrases);
		}

		public List<string> ViewToModel_ExclusionPhrases()
		{
			return Lines(exclusions);
		}

		private static List<string> Lines(TextBox box)
		{
			return box.Lines.Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
		}
	}

	/// <summary>
	/// A phrase list in a dialog of its own (the separation phrases).
	/// </summary>
	public class PhraseListForm : Form
	{
		public PhraseListForm()
		{
			Text = "Phrases";
			ClientSize = new System.Drawing.Size(480, 320);
			StartPosition = FormStartPosition.CenterParent;
			Control.Dock = DockStyle.Fill;
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			Controls.Add(Control);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public PhraseListControl Control { get; } = new PhraseListControl();
	}
}
