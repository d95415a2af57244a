using System.IO;
using System.Windows.Forms;

namespace DrabeTix.Diagnostics.Tracing.UI
{
	/// <summary>
	/// Shows the messages of one trace file, one row each; the Tag of a row is its TraceMessage,
	/// which TraceListViewDetails reads.
	/// </summary>
	public class TraceListView : ListView
	{
		/// <summary>
		/// The search of FindNext and FindPrevious; the FindDialog sets it.
		/// </summary>
		public FindFilter find = new FindFilter();

		public TraceListView()
		{
			View = View.Details;
			FullRowSelect = true;
			HideSelection = false;
			Columns.Add("DateTime");
			Columns.Add("TraceType");
			Columns.Add("Category");
			Columns.Add("Message");
		}

		/// <summary>
		/// Adds the messages of the trace file to the rows.
		/// </summary>
		public void Open(string fileName)
		{
			using (StreamReader reader = new StreamReader(fileName))
			{
				BeginUpdate();
				try
				{
					TraceMessage message;
					while ((message = TraceMessage.Parse(reader)) != null)
					{
						ListViewItem item = new ListViewItem(message.GetValueOf("DateTime"));
						item.SubItems.Add(message.TraceType.ToString());
						item.SubItems.Add(message.Category);
						item.SubItems.Add(message.Message);
						item.Tag = message;
						Items.Add(item);
					}
				}
				finally
				{
					EndUpdate();
				}
			}
		}

		/// <summary>
		/// Removes the rows and keeps the columns.
		/// </summary>
		public new void Clear()
		{
			Items.Clear();
		}

		public bool FindNext()
		{
			return Find(1);
		}

		public bool FindPrevious()
		{
			return Find(-1);
		}

		/// <summary>
		/// Selects the first row after (step 1) or before (step -1) the selected one whose message
		/// matches the search; false when there is none.
		/// </summary>
		private bool Find(int step)
		{
			int index = SelectedIndices.Count > 0 ? SelectedIndices[0] : (step > 0 ? -1 : Items.Count);
			for (index += step; index >= 0 && index < Items.Count; index += step)
			{
				TraceMessage message = Items[index].Tag as TraceMessage;
				if (message != null && find.IsVisible(message))
				{
					SelectedItems.Clear();
					Items[index].Selected = true;
					Items[index].EnsureVisible();
					return true;
				}
			}
			return false;
		}
	}
}
