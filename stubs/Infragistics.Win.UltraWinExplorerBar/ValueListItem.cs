// Stand-in for the Infragistics value list item (Infragistics.Win): an entry of a value list, with the value it stands for.
namespace Infragistics.Win
{
	public class ValueListItem
	{
		public object DataValue { get; set; }
		public string DisplayText { get; set; }

		public override string ToString()
		{
			return DisplayText ?? (DataValue == null ? string.Empty : DataValue.ToString());
		}
	}
}
