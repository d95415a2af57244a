using System.Collections.Generic;
using System.Xml;

namespace DrabeTix.SharePoint.Adapter
{
	/// <summary>A column of a list, from its field definition in the list's schema.</summary>
	public class Column
	{
		public Column(XmlElement field)
		{
			Name = field.GetAttribute("Name");
			DisplayName = field.GetAttribute("DisplayName");
			Id = field.GetAttribute("ID");
			Type = field.GetAttribute("Type");
			Hidden = field.GetAttribute("Hidden") == "TRUE";
			ReadOnly = field.GetAttribute("ReadOnly") == "TRUE";
		}

		/// <summary>The internal name.</summary>
		public string Name { get; private set; }
		public string DisplayName { get; private set; }
		/// <summary>The column's guid.</summary>
		public string Id { get; private set; }
		/// <summary>The SharePoint type name, such as "Text", "Boolean" or "DateTime".</summary>
		public string Type { get; private set; }
		public bool Hidden { get; private set; }
		public bool ReadOnly { get; private set; }
	}

	/// <summary>The columns of a list's schema: all, or those a user sees and may write.</summary>
	public class ColumnList : List<Column>
	{
		public enum Range
		{
			All,
			VisibleAndWriteable
		}

		public ColumnList(XmlNode fields, Range range)
		{
			if (fields == null)
				return;
			foreach (XmlNode node in fields.ChildNodes)
			{
				XmlElement field = node as XmlElement;
				if (field == null || field.LocalName != "Field")
					continue;
				Column column = new Column(field);
				if (range == Range.All || (!column.Hidden && !column.ReadOnly))
					Add(column);
			}
		}

		/// <summary>The column of the internal name, or null.</summary>
		public Column GetColumn(string name)
		{
			return Find(c => c.Name == name);
		}
	}
}
