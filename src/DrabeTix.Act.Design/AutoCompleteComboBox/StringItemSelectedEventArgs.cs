/*
 * Carries the text of an item chosen in a dropdown list; it is null when nothing was selected.
 */
namespace DrabeTix.Act.Design.AutoCompleteComboBox
{
	using System;

	public class StringItemSelectedEventArgs : EventArgs
	{
		private string item;
		public StringItemSelectedEventArgs(string item)
		{
			this.item = item;
		}

		public string  Item
		{
			get { return item;}
		}


	}
}
