using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DrabeTix.Art.Repository.Gui.Retrieval;

namespace DrabeTix.Modules.Art
{
	/// <summary>
	/// Written from its caller (the repository editor's "filter" menu): chooses which columns of the
	/// repository grid are shown; on OK the choice goes back into the grid's model.
	/// </summary>
	public class ColumnsAndFiltersForm : Form
	{
		private readonly Model model;
		private readonly CheckedListBox listColumns = new CheckedListBox();
		private RetrievalSettings settings;
		private readonly List<ColumnSettings> columns = new List<ColumnSettings>();

		public ColumnsAndFiltersForm(Model model)
		{
			this.model = model;
			Text = "Columns";
			listColumns.CheckOnClick = true;
			listColumns.SetBounds(12, 12, 260, 200);
			Button buttonOK = new Button() { Text = "OK", DialogResult = DialogResult.OK };
			buttonOK.SetBounds(116, 222, 75, 23);
			Button buttonCancel = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel };
			buttonCancel.SetBounds(197, 222, 75, 23);
			Controls.AddRange(new Control[] { listColumns, buttonOK, buttonCancel });
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
			ClientSize = new Size(284, 257);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
		}

		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
			settings = model.RetrievalSettings;
			columns.Clear();
			listColumns.Items.Clear();
			FixedSettings fixedSettings = settings.FixedSettings;
			columns.AddRange(new ColumnSettings[] { fixedSettings.DocIdSettings, fixedSettings.NameSettings, fixedSettings.DocTypeSettings, fixedSettings.DocStateSettings, fixedSettings.CreationDateSettings, fixedSettings.LastUsageDateSettings, fixedSettings.UsageCountSettings });
			columns.AddRange(settings.VariableSettings.ColumnSettingsArray);
			foreach (ColumnSettings column in columns)
			{
				listColumns.Items.Add(column.DisplayName ?? column.Name, column.Show);
			}
		}

		protected override void OnClosed(System.EventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				for (int i = 0; i < columns.Count; i++)
				{
					columns[i].Show = listColumns.GetItemChecked(i);
				}
				model.SetRetrievalSettings(settings, model.DocumentType);
			}
			base.OnClosed(e);
		}
	}
}
