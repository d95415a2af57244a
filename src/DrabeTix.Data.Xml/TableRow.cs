using System.Xml;
using System.Drawing;
using System.Diagnostics;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Stellt Zeilen für in Tabellen zusammengefasste Felder bereit.
	/// </summary>
	[XmlName(XMLNAME)]
	[DrabeTix.FieldParameter(XmlName = XMLNAME, IsComplexType = true, 
		 ParentType = "tableType")]
	[DebuggerDisplay("Table Row {Fields.Count} columns.")]
	[DebuggerTypeProxy(typeof(TableRowDebugView))]
	public class TableRow : Field
	{
		#region Felder
		/// <summary>
		/// Knoten <tableRowType>.
		/// </summary>
		private const string XMLNAME = "tableRowType";
		#endregion

		#region Konstruktion und Destruktion
		/// <summary>
		/// Konstruiert ein neues Feld als Tochter des Knotens containerXmlNode.
		/// </summary>
		/// <param name="dataPool">Der zugehörige Datenpool.</param>
		/// <remarks>
		/// In der externenn Anwendung muss die Id vergeben werden.
		/// </remarks>
		public TableRow(DataPool dataPool)
			: base(dataPool, "row")
		{
			// Der eigene Typ muss in das Attribut baseType eingetragen werden.
			((XmlElement)InnerXmlNode).
				SetAttribute("baseType", XMLNAME);
		}

		/// <summary>
		/// Konstruiert ein neues Feld als Tochter des Knotens containerXmlNode.
		/// </summary>
		/// <param name="dataPool">Der zugehörige Datenpool.</param>
		/// <param name="name">Der Namen des Knotens.</param>
		/// <remarks>
		/// In der externenn Anwendung muss die Id vergeben werden.
		/// </remarks>
		public TableRow(DataPool dataPool, string name)
			: base(dataPool, name)
		{
			// Der eigene Typ muss in das Attribut baseType eingetragen werden.
			((XmlElement)InnerXmlNode).
				SetAttribute("baseType", XMLNAME);
		}

		/// <summary>
		/// Erzeugt eine Instanz der <see cref="TableRow"/> Klasse, die ein angegebenes XML Element stützt.
		/// </summary>
		/// <param name="dataPool">Der zugehörige Datenpool.</param>
		/// <param name="xmlNode">Das zugrunde liegende XML Element.</param>
		public TableRow(DataPool dataPool, XmlNode xmlNode)
			: base(dataPool, xmlNode)
		{
		}
		#endregion

		#region Eigenschaften
		/// <summary>
		/// Die Felder der Zeile. [Read only]
		/// </summary>
		public FieldCollection Columns
		{
			// Columns is the same collection as Fields, not a copy.
			get { return Fields; }
		}

		#endregion

		#region TableRowDebugView Class

		/// <summary>
		/// Debugger proxy; its setters write through to the row.
		/// </summary>
		private class TableRowDebugView
		{
			private TableRow field;

			public TableRowDebugView(TableRow field)
			{
				this.field = field;
			}

			public string Name
			{
				get { return field.Name; }
				set { field.Rename(value); }
			}

			public string Value
			{
				get { return field.Value; }
				set { field.Value = value; }
			}

			public DataState State
			{
				get { return field.State; }
				set { field.State = value; }
			}

			public Rectangle Zone
			{
				get { return field.Zone; }
				set { field.Zone = value; }
			}

			public SourceCollection Sources
			{
				get { return field.Sources; }
			}

			public DataNodeCollection Alternatives
			{
				get { return field.Alternatives; }
			}

			public AnnotationCollection Annotations
			{
				get { return field.Annotations; }
			}

			public FieldCollection Columns
			{
				get { return field.Columns; }
			}

			public string OuterXml
			{
				get { return field.InnerXmlNode.OuterXml; }
			}

			public IDataNode ParentNode
			{
				get { return field.ParentNode; }
			}
		}
		#endregion
	}

}
