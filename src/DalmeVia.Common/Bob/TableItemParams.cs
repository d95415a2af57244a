/*
 * Holds the persisted settings for one table cell or item: its type, item qualifier names and
 * normalization mode. The column name is kept only in memory and doubles as the display text.
 */
using System.Xml.Serialization;
using ZENRATOR.Table;
using DalmeVia.Common;

namespace Bob
{
	/// <summary>
	/// Parameter specific to the cells/items of tables   
	/// </summary>
	public class TableItemParams : BobParams
	{
		public TableItemParams()
		{
			Init();
		}

		public TableItemParams( string name ) : this( name, new TableItemType() )
		{
		}

		public TableItemParams( string name, TableItemType type ) : base( name, typeof( TableFunction ).FullName + "_Item" )
		{
			// Init resets Type, so it must run before the caller's type is stored; the Date check
			// is repeated here because only now does Type hold the real value.
			Init();
			Type = type;
			if ( Type == TableItemType.Date )
				DateDataType = true;
			ColumnName = name;
		}

		private void Init()
		{
			Type = new TableItemType();
			ItemQualifierNames = new[]
			{
				"None",
			};
			Id = typeof( TableItemParams ).FullName;
			Name = "TableItem";
			IntelligentNormalization = Bob.IntelligentNormalization.None;

			// Type has just been set to a new TableItemType, so this sets DateDataType only if
			// that default equals Date.
			if ( Type == TableItemType.Date )
				DateDataType = true;
		}

		[XmlIgnore]
		public string ColumnName
		{
			get;
			set;
		}

		public IntelligentNormalization IntelligentNormalization
		{
			get;
			set;
		}

		public TableItemType Type
		{
			get;
			set;
		}

		public string[] ItemQualifierNames
		{
			get;
			set;
		}

		/// <summary>
		/// ColumnName is excluded from XML and not set by the parameterless constructor, so a
		/// deserialized instance shows null until it is set.
		/// </summary>
		public override string ToString()
		{
			return ColumnName;
		}
	}
}
