// Stand-in for the shared types of the Infragistics Windows Forms controls.
namespace Infragistics.Win
{
	public enum DefaultableBoolean
	{
		Default,
		True,
		False
	}

	public class Appearance
	{
		public object Image { get; set; }

		public System.Drawing.Color ForeColor { get; set; }
		public System.Drawing.Color BackColor { get; set; }
		public System.Drawing.Color BackColor2 { get; set; }
		public System.Drawing.Color BorderColor { get; set; }
		public string TextHAlignAsString { get; set; }
		public FontData FontData { get; } = new FontData();
	}

	public enum HeaderStyle { Default, Standard, XPThemed, WindowsXPCommand, WindowsVista }
}

namespace Infragistics
{
	/// <summary>
	/// The root namespace of the control library, which the explorer bar's users import.
	/// </summary>
	internal static class Library
	{
		internal const string Name = "Infragistics";
	}
}

namespace Infragistics.Win
{
	public enum SaveSettingsFormat { Binary, Xml }

	/// <summary>A list of values to pick from, as a combo box tool shows it.</summary>
	public class ValueList
	{
		private readonly ValueListItemsCollection valueListItems = new ValueListItemsCollection();

		public ValueList(int key) { }

		public ValueListItemsCollection ValueListItems { get { return valueListItems; } }
	}

	public class ValueListItemsCollection : System.Collections.Generic.List<ValueListItem>
	{
		/// <summary>Adds an item, or a new item for a value.</summary>
		public ValueListItem Add(object dataValue)
		{
			ValueListItem item = dataValue as ValueListItem;
			if (item == null)
			{
				item = new ValueListItem();
				item.DataValue = dataValue;
			}
			base.Add(item);
			return item;
		}

		/// <summary>The items' values.</summary>
		public object[] All { get { return ConvertAll(i => i.DataValue).ToArray(); } }
	}

	public class FontData
	{
		public string BoldAsString { get; set; }
		public string Name { get; set; }
		public float SizeInPoints { get; set; }
	}
}
