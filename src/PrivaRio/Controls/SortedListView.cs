/*
 * Lets a ListView sort its rows by whichever column header is clicked, switching between ascending
 * and descending on each click. The comparer reads the view's Sorting setting at every comparison
 * to apply the direction.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace AlraVia.Cafe.Controls
{
	/// <summary>
	/// A Sorted ListView that allows to sort the data  
	/// in ascending and descending order.
	/// </summary>
	public class SortedListView : System.Windows.Forms.ListView
	{
		public SortedListView()
		{
		}

		protected override void OnColumnClick(ColumnClickEventArgs e)
		{
			base.OnColumnClick (e);
			this.ListViewItemSorter = new ListViewItemComparer(this, e.Column);

			// Any state other than Ascending, including None, switches to Ascending, so the first
			// click sorts ascending.
			if (this.Sorting == System.Windows.Forms.SortOrder.Ascending)
			{
				this.Sorting = System.Windows.Forms.SortOrder.Descending;
			}
			else
			{
				this.Sorting = System.Windows.Forms.SortOrder.Ascending;
			}

			this.Sort();
		}
	}

	class ListViewItemComparer : System.Collections.IComparer 
	{
		private ListView listView;
		private int column;

		public ListViewItemComparer(ListView listView, int column) 
		{
			this.listView = listView;
			this.column = column;
		}

		public int Compare(object x, object y) 
		{
			int result = 0;

			// Items that are not ListViewItems, or that lack the clicked column, compare equal.
			// Otherwise the subitem texts are compared with culture-aware string.Compare.
			if (x is ListViewItem && y is ListViewItem &&
				(x as ListViewItem).SubItems.Count > column && 
				(y as ListViewItem).SubItems.Count > column)
			{
				result = string.Compare((x as ListViewItem).SubItems[column].Text,
					(y as ListViewItem).SubItems[column].Text);
			}	

			if (listView.Sorting == SortOrder.Descending)
			{
				result *= -1;
			}

			return result;
		}
	}
}
