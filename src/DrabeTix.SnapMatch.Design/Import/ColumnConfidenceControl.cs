using System.ComponentModel;
using System.Windows.Forms;
using DrabeTix.SnapMatch.Engine;
using DrabeTix.SnapMatch.Engine.Filter;

namespace DrabeTix.SnapMatch.Design.Import
{
	/// <summary>
	/// Not in the first commit: the filters page of the parameter editor, written from its place
	/// there. It edits the column priorities a found record must fill (the runtime parameters'
	/// field priority settings): the priority of each index column and, per priority, how many of
	/// its columns must be found and whether exactly.
	/// </summary>
	public class ColumnConfidenceControl : UserControl
	{
		private readonly DataGridView gridColumns = new DataGridView();
		private readonly DataGridView gridPriorities = new DataGridView();
		private Parameters parameters;

		public ColumnConfidenceControl()
		{
			SplitContainer split = new SplitContainer();
			split.Dock = DockStyle.Fill;
			split.Orientation = Orientation.Horizontal;
			gridColumns.Dock = DockStyle.Fill;
			gridPriorities.Dock = DockStyle.Fill;
			split.Panel1.Controls.Add(gridColumns);
			split.Panel2.Controls.Add(gridPriorities);
			Controls.Add(split);
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Parameters Parameters
		{
			get { return parameters; }
			set
			{
				parameters = value;
				if (parameters == null)
					return;
				FieldPrioritySettings settings = parameters.RuntimeParameters.FieldPrioritySettings;
				if (settings == null)
					parameters.RuntimeParameters.FieldPrioritySettings = settings = new FieldPrioritySettings();
				foreach (DrabeTix.SnapMatch.Core.Column column in parameters.CoreParameters.Columns)
				{
					if (!settings.ColumnSettings.Exists(c => c.ColumnName == column.Name))
						settings.ColumnSettings.Add(new ColumnSetting(column.Name, 0));
				}
				gridColumns.DataSource = new BindingList<ColumnSetting>(settings.ColumnSettings);
				gridPriorities.DataSource = new BindingList<PrioritySetting>(settings.PrioritySettings);
			}
		}
	}
}
