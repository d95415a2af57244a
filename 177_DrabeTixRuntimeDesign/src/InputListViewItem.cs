using System.Windows.Forms;
using DrabeTix.Runtime.Yn;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// A list view row for one input item of a test run: its name, description and, once run, its outcome.
	/// </summary>
	public class InputListViewItem : ListViewItem
	{
		private readonly InputItem inputItem;

		public InputListViewItem(InputItem inputItem)
		{
			this.inputItem = inputItem;
			this.SubItems.Add(string.Empty);
			this.SubItems.Add(string.Empty);
			this.RefreshItem();
		}

		public InputItem InputItem
		{
			get { return this.inputItem; }
		}

		/// <summary>
		/// Shows the item's name, its description and its outcome (Error, Done, or empty before a run).
		/// </summary>
		public void RefreshItem()
		{
			OutputItem output = this.inputItem.OutputItem;
			this.Text = this.inputItem.Name;
			this.SubItems[1].Text = this.inputItem.Description;
			this.SubItems[2].Text = output == null ? string.Empty
				: output.Exception != null ? "Error" : output.Result != null ? "Done" : string.Empty;
		}
	}
}
