using System.Xml;
using System.Drawing;
using System.Diagnostics;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Stellt Container- und Datenfelder in einer strukturierten Zuordung dar.
	/// </summary>
	[XmlName(XMLNAME)]
	[DrabeTix.FieldParameter(XmlName = XMLNAME, IsComplexType = true)]
	[DebuggerDisplay("Table {Name} : {Rows.Count} rows.")]
	[DebuggerTypeProxy(typeof(TableDebugView))]
	public class Table : Field
	{
		/// <summary>
		/// Zugriff auf den XML Namen des Datenelements. [Read only]
		/// </summary>
		public static string XmlName
		{
			get { return XMLNAME; }
		}

		#region Felder
		/// <summary>
		/// Knoten <tableType>.
		/// </summary>
		private const string XMLNAME = "tableType";
		/// <summary>
		/// Die enthaltenen Zeilen.
		/// </summary>
		private FieldCollection rows;
		#endregion

		#region Konstruktion
		/// <summary>
		/// Konstruiert ein neues Feld als Tochter des Knotens containerXmlNode.
		/// </summary>
		/// <param name="dataPool">Der zugehörige Datenpool.</param>
		/// <param name="name">Der Name des Feldes.</param>
		/// <remarks>
		/// In der externenn Anwendung muss die Id vergeben werden.
		/// </remarks>
		public Table(DataPool dataPool, string name)
			: base(dataPool, name)
		{
			// Der eigene Typ muss in das Attribut baseType eingetragen werden.
			((XmlElement)InnerXmlNode).
				SetAttribute("baseType", XMLNAME);
		}

		/// <summary>
		/// Erzeugt eine Instanz der <see cref="Table"/> Klasse, die ein angegebenes XML Element stützt.
		/// </summary>
		/// <param name="dataPool">Der zugehörige Datenpool.</param>
		/// <param name="xmlNode">Das zugrunde liegende XML Element.</param>
		public Table(DataPool dataPool, XmlNode xmlNode)
			: base(dataPool, xmlNode)
		{
		}
		#endregion

		#region Eigenschaften
		/// <summary>
		/// Liefert die Collection der enthaltenen Zeilen. [read only]
		/// </summary>
		public FieldCollection Rows
		{
			get
			{
				// Created lazily; until then node change notifications are not forwarded to rows.
				if (rows == null)
					rows = new FieldCollection(dataPool, this,
						 "*[@baseType='tableRowType']");

				return rows;
			}
		}
		#endregion

		#region Hilfsmethoden
		/// <summary>
		/// Wird aufgerufen nachdem der Knoten aus der Xml Knotenstruktur entfernt wurde.
		/// </summary>
		/// <param name="e">Die Ereignisdaten.</param>
		/// <remarks>
		/// Der Zugriff auf the Collections rows schlägt fehl, falls der Variantenknoten
		/// nicht an den Datenpool angehängt ist. Siehe Doku zu <see cref="Field.Variants"/>.
		/// </remarks>
		public override void XmlNodeRemoved(XmlNodeChangedEventArgs e)
		{
			//Nach Aufruf bei Baseklasse
			base.XmlNodeRemoved(e);

			// Solange zu dieser Zeile noch keines der Felder initialisiert wurde, brauchen
			// wir hier auch nichts mehr nachzutragen.
			if (rows == null)
				return;

			//Prüfe, ob Removed für diese Klasse bestimmt ist.
			string baseType = ((XmlElement)e.Node).GetAttribute("baseType");
			// Nodes without a baseType are not rows and are ignored.
			if (baseType == null || baseType == string.Empty)
				return;

			// Only tableRowType children are forwarded to the rows collection.
			if (rows != null && baseType == "tableRowType")
				rows.XmlNodeRemoved(e.Node);
		}

		/// <summary>
		/// Wird aufgerufen nachdem der Knoten in die Xml Knotenstruktur eingehängt wurde.
		/// </summary>
		/// <param name="e">Die Ereignisdaten.</param>
		/// <remarks>
		/// Der Zugriff auf the Collections rows schlägt fehl, falls der Variantenknoten
		/// nicht an den Datenpool angehängt ist. Siehe Doku zu <see cref="Field.Variants"/>.
		/// </remarks>
		public override void XmlNodeInserted(XmlNodeChangedEventArgs e)
		{
			//Nach Aufruf bei Baseklasse
			base.XmlNodeInserted(e);

			// Solange zu dieser Zeile noch keines der Felder initialisiert wurde, brauchen
			// wir hier auch nichts mehr nachzutragen.
			if (rows == null)
				return;

			//Prüfe, ob Inserted für diese Klasse bestimmt ist.
			string baseType = ((XmlElement)e.Node).GetAttribute("baseType");
			// Nodes without a baseType are ignored for insertion.
			if (baseType == null || baseType == string.Empty)
				return;

			// Inserted rows are forwarded only once the rows collection exists.
			if (rows != null && baseType == "tableRowType")
				rows.XmlNodeInserted(e.Node);
		}

		/// <summary>
		/// Wird aufgerufen nachdem der Knoten in der Xml Knotenstruktur ersetzt wurde.
		/// </summary>
		/// <param name="oldXmlNode">Der ersetzte Knoten.</param>
		/// <param name="newXmlNode">Der neue Knoten.</param>
		/// <remarks>
		/// Der Zugriff auf the Collections rows schlägt fehl, falls der Variantenknoten
		/// nicht an den Datenpool angehängt ist. Siehe Doku zu <see cref="Field.Variants"/>.
		/// </remarks>
		protected override void XmlNodeReplaced(XmlNode oldXmlNode, XmlNode newXmlNode)
		{
			//Nach Aufruf bei Baseklasse
			base.XmlNodeReplaced(oldXmlNode, newXmlNode);

			// Solange zu dieser Zeile noch keines der Felder initialisiert wurde, brauchen
			// wir hier auch nichts mehr nachzutragen.
			if (rows == null)
				return;

			//Prüfe, ob Replaced für diese Klasse bestimmt ist.
			string baseType = ((XmlElement)newXmlNode).GetAttribute("baseType");
			// The new node's baseType decides; the old node is not checked.
			if (baseType == null || baseType == string.Empty)
				return;

			// Replacements are forwarded only for row nodes.
			if (rows != null && baseType == "tableRowType")
				rows.XmlNodeReplaced(oldXmlNode, newXmlNode);
		}

		#endregion

		#region TableDebugView Class

		/// <summary>
		/// Debugger proxy; its setters rename the table and change its state and zone.
		/// </summary>
		private class TableDebugView
		{
			private Table field;

			public TableDebugView(Table field)
			{
				this.field = field;
			}

			public string Name
			{
				get { return field.Name; }
				// Renaming goes through Rename rather than a plain assignment.
				set { field.Rename(value); }
			}

			public FieldCollection Rows
			{
				get { return field.Rows; }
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
