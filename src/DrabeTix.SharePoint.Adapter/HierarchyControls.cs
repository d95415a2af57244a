using System;
using System.Windows.Forms;

namespace DrabeTix.SharePoint.Adapter
{
	/// <summary>A control that edits the hierarchy settings of one mode.</summary>
	public interface IHierarchyConfigure
	{
		HierarchyMode ResponsibleMode { get; }

		void Init(HierarchySettings settings);

		void SaveSettingsTo(HierarchySettings settings);
	}

	/// <summary>An entry of the hierarchy drop-down: the control of a mode, shown by the mode's text.</summary>
	public class ComboData
	{
		public ComboData(UserControl userControl)
		{
			UserControlRef = userControl;
		}

		public UserControl UserControlRef { get; private set; }

		public HierarchyMode ResponsibleMode
		{
			get { return ((IHierarchyConfigure)UserControlRef).ResponsibleMode; }
		}

		public override string ToString()
		{
			return UserControlRef.Text;
		}
	}

	/// <summary>
	/// The hierarchy control of one mode: a folder name for the by-capacity mode, a folder
	/// capacity for it and the day's folders, and whether the day's folders are checked for it.
	/// </summary>
	public class HierarchyUC : UserControl, IHierarchyConfigure
	{
		private readonly HierarchyMode mode;
		private readonly TextBox baseFolderName = new TextBox();
		private readonly NumericUpDown folderCapacity = new NumericUpDown();
		private readonly CheckBox controlFolderLoad = new CheckBox();

		protected HierarchyUC(HierarchyMode mode, string text, bool withBaseFolder, bool withCapacity, bool withFolderLoad)
		{
			this.mode = mode;
			Text = text;
			int top = 4;
			if (withBaseFolder)
				top = AddRow("Folder name:", baseFolderName, top);
			if (withFolderLoad)
			{
				controlFolderLoad.Text = "Limit the number of documents in a folder";
				controlFolderLoad.AutoSize = true;
				controlFolderLoad.Top = top;
				Controls.Add(controlFolderLoad);
				top += 26;
			}
			if (withCapacity)
			{
				folderCapacity.Minimum = 1;
				folderCapacity.Maximum = 100000;
				AddRow("Documents per folder:", folderCapacity, top);
			}
		}

		private int AddRow(string label, Control control, int top)
		{
			Controls.Add(new Label { Text = label, Top = top + 3, Left = 0, AutoSize = true });
			control.Top = top;
			control.Left = 140;
			Controls.Add(control);
			return top + 26;
		}

		public HierarchyMode ResponsibleMode
		{
			get { return mode; }
		}

		public void Init(HierarchySettings settings)
		{
			baseFolderName.Text = settings.BaseFolderName;
			folderCapacity.Value = Math.Max(folderCapacity.Minimum, Math.Min(folderCapacity.Maximum, settings.FolderCapacity));
			controlFolderLoad.Checked = settings.ControlFolderLoad;
		}

		public void SaveSettingsTo(HierarchySettings settings)
		{
			settings.Mode = mode;
			settings.BaseFolderName = baseFolderName.Text;
			settings.FolderCapacity = (int)folderCapacity.Value;
			settings.ControlFolderLoad = controlFolderLoad.Checked;
		}
	}

	public class HierarchyDisabledUC : HierarchyUC
	{
		public HierarchyDisabledUC() : base(HierarchyMode.None, "No folders", false, false, false) { }
	}

	public class HierarchyByDayUC : HierarchyUC
	{
		public HierarchyByDayUC() : base(HierarchyMode.ByDay, "A folder a day", false, true, true) { }
	}

	public class HierarchyByCapacityUC : HierarchyUC
	{
		public HierarchyByCapacityUC() : base(HierarchyMode.ByCapacity, "Folders by capacity", true, true, false) { }
	}

	public class HierarchyByYearMonthDayUC : HierarchyUC
	{
		public HierarchyByYearMonthDayUC() : base(HierarchyMode.ByYearMonthDay, "Year/month/day folders", false, false, false) { }
	}

}
