using System.ComponentModel;

namespace DrabeTix.SharePoint.Adapter
{
	/// <summary>
	/// The folders the items of a list go into: none, one a day ("2009-7-28"), a year/month/day
	/// path ("2009/07/28"), or a base folder that gets "_1", "_2" ... when it is full.
	/// </summary>
	public enum HierarchyMode
	{
		None,
		ByDay,
		ByYearMonthDay,
		ByCapacity
	}

	public class HierarchySettings : INotifyPropertyChanged
	{
		private HierarchyMode mode = HierarchyMode.None;
		private string baseFolderName = "Documents";
		private int folderCapacity = 1000;
		private bool controlFolderLoad;

		public event PropertyChangedEventHandler PropertyChanged;

		public HierarchyMode Mode { get { return mode; } set { if (mode != value) { mode = value; OnPropertyChanged("Mode"); } } }

		/// <summary>The folder of the by-capacity mode.</summary>
		public string BaseFolderName { get { return baseFolderName; } set { if (baseFolderName != value) { baseFolderName = value; OnPropertyChanged("BaseFolderName"); } } }

		/// <summary>The items a folder holds before the next one is begun.</summary>
		public int FolderCapacity { get { return folderCapacity; } set { if (folderCapacity != value) { folderCapacity = value; OnPropertyChanged("FolderCapacity"); } } }

		/// <summary>Whether a day's folder also gets a next one when it is full.</summary>
		public bool ControlFolderLoad { get { return controlFolderLoad; } set { if (controlFolderLoad != value) { controlFolderLoad = value; OnPropertyChanged("ControlFolderLoad"); } } }

		private void OnPropertyChanged(string name)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(name));
		}
	}
}
