using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace RsoApi
{
	/// <summary>
	/// Not in the first commit: the language choice that the image transformer's editor places,
	/// written from its use there. It shows the selected languages; a click drops down all
	/// languages to tick, and each change hands the new selection on.
	/// </summary>
	public class MultiLanguageSelectionControl : UserControl
	{
		private readonly Button button = new Button();
		private readonly ContextMenuStrip menu = new ContextMenuStrip();
		private List<Language> allLanguages = new List<Language>();
		private List<Language> selectedLanguages = new List<Language>();

		public event EventHandler<LanguagesEventArgs> SelectionChanged;

		public MultiLanguageSelectionControl()
		{
			button.Dock = DockStyle.Fill;
			button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			button.Click += delegate { ShowLanguages(); };
			Controls.Add(button);
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<Language> AllLanguages
		{
			get { return allLanguages; }
			set { allLanguages = value ?? new List<Language>(); }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<Language> SelectedLanguages
		{
			get { return selectedLanguages; }
			set
			{
				selectedLanguages = value ?? new List<Language>();
				button.Text = string.Join(", ", selectedLanguages.ConvertAll(l => l.ToString()).ToArray());
			}
		}

		private void ShowLanguages()
		{
			menu.Items.Clear();
			foreach (Language language in allLanguages)
			{
				ToolStripMenuItem item = new ToolStripMenuItem(language.ToString());
				item.Tag = language;
				item.Checked = selectedLanguages.Exists(l => l.TechnicalId == language.TechnicalId);
				item.CheckOnClick = true;
				item.CheckedChanged += delegate { OnSelectionChanged(); };
				menu.Items.Add(item);
			}
			menu.Show(button, 0, button.Height);
		}

		private void OnSelectionChanged()
		{
			List<Language> languages = new List<Language>();
			foreach (ToolStripMenuItem item in menu.Items)
			{
				if (item.Checked)
					languages.Add((Language)item.Tag);
			}
			SelectedLanguages = languages;
			if (SelectionChanged != null)
				SelectionChanged(this, new LanguagesEventArgs(languages));
		}
	}
}
