// Stand-in for the Infragistics list view's item: the value it shows and the values of its
// further columns.
namespace Infragistics.Win.UltraWinListView
{
	public class UltraListViewSubItem
	{
		public object Value { get; set; }
	}

	public class UltraListViewItem
	{
		public UltraListViewItem(object value, UltraListViewSubItem[] subItems)
		{
			Value = value;
			SubItems = subItems;
		}

		public object Value { get; set; }

		public UltraListViewSubItem[] SubItems { get; private set; }
	}
}
