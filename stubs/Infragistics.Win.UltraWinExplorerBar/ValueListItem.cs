// Stand-in for the Infragistics value list item (Infragistics.Win): an entry of a value list with the value it stands for.
namespace Infragistics.Win
{
	public class ValueListItem
	{
		public ValueListItem(object dataValue, string displayText)
		{
			DataValue = dataValue;
			DisplayText = displayText;
		}

		public object DataValue { get; set; }
		public string DisplayText { get; set; }
	}
}
