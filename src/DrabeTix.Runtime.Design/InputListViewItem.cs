using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using DrabeTix.Runtime.Yn;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// A list view row for one input item of a test run: its name, its outcome once run (Done, Error, or
	/// the reason it could not run), and the text that each custom column's XPath selects in its result.
	/// </summary>
	public class InputListViewItem : ListViewItem
	{
		public enum ItemState { None, Done, Error }

		private readonly InputItem inputItem;
		private readonly IList<NavigationColumnDefinition> columns;
		private ItemState state = ItemState.None;
		private string stateText = string.Empty;

		public InputListViewItem(InputItem inputItem)
			: this(inputItem, null)
		{
		}

		public InputListViewItem(InputItem inputItem, IList<NavigationColumnDefinition> columns)
		{
			this.inputItem = inputItem;
			this.columns = columns;
			this.SubItems.Add(string.Empty);
			this.RefreshItem();
		}

		public InputItem InputItem
		{
			get { return this.inputItem; }
		}

		public ItemState State
		{
			get { return this.state; }
		}

		/// <summary>Shows a state the row got without a run, e.g. Error "File is missing".</summary>
		public void SetState(ItemState state, string text)
		{
			this.state = state;
			this.stateText = text;
			this.RefreshItem();
		}

		/// <summary>Clears the row's state; it shows the item's result again.</summary>
		public void Reset()
		{
			this.SetState(ItemState.None, string.Empty);
		}

		/// <summary>
		/// Shows the item's name, its outcome and its custom columns (from the UI thread when the row is in
		/// a list view, since a test run refreshes it from its worker).
		/// </summary>
		public void RefreshItem()
		{
			if (this.ListView != null && this.ListView.InvokeRequired)
			{
				this.ListView.Invoke(new MethodInvoker(this.RefreshItem));
				return;
			}
			OutputItem output = this.inputItem.OutputItem;
			this.Text = this.inputItem.Name;
			if (this.state != ItemState.None)
				this.SubItems[1].Text = this.stateText;
			else
				this.SubItems[1].Text = output == null ? string.Empty
					: output.Exception != null ? "Error" : output.Result != null ? "Done" : string.Empty;
			int count = this.columns == null ? 0 : this.columns.Count;
			while (this.SubItems.Count > count + 2)
				this.SubItems.RemoveAt(this.SubItems.Count - 1);
			for (int i = 0; i < count; i++)
			{
				string text = string.Empty;
				if (this.state == ItemState.None && output != null && output.Result != null)
				{
					XmlNode node = output.Result.XmlDocument.SelectSingleNode(this.columns[i].XPath);
					if (node != null)
						text = node.InnerText;
				}
				if (this.SubItems.Count > i + 2)
					this.SubItems[i + 2].Text = text;
				else
					this.SubItems.Add(text);
			}
		}
	}
}
