using System;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Die TableRowCollection ist die Collection von TableRow-Instanzen einer TableRow-Instanz.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{Count} table rows.")]
	[System.Diagnostics.DebuggerTypeProxy(typeof(TableRowCollectionDebugView))]
	internal class TableRowCollection : DataNodeMergedCollection
	{
		#region Konstruktion
		/// <summary>
		/// Erzeuge eine Merged Collection mit den Elementen, die unter dem angegebenen XPath liegen.
		/// </summary>
		/// <param name="dataPool"><see cref="DataNode"/></param>
		/// <param name="containerDataNode"><see cref="DataNode"/></param>
		/// <param name="xpath">XPath zum gemergten Knoten</param>
		/// <remarks>
		///	<see cref="DataNodeCollection"/>
		/// </remarks>
		internal TableRowCollection(DataPool dataPool, DataNode containerDataNode, string xpath)
			: base(dataPool, containerDataNode, xpath)
		{
		}
		#endregion

		#region Methoden

		/// <summary>
		///	<see cref="Add(IDataNode)"/>
		///	</summary>
		public new TableRow Add()
		{
			// New rows created through this overload are always named "row".
			return (TableRow)Add("row");
		}

		/// <summary>
		///	<see cref="Add(IDataNode)"/>
		///	</summary>
		/// <param name="element">Die hinzuzufügende Zeile.</param>
		/// <returns>Die Position der Zeile in der Sammlung.</returns>
		public new int Add(TableRow element)
		{
			return base.Add(element);
		}
		/// <summary>
		///	<see cref="DataNodeCollection.this[int]"/>
		///	</summary>
		/// <param name="index"><see cref="DataNodeCollection.this[int]"/></param>
		/// <returns><see cref="DataNodeCollection.this[int]"/></returns>
		public new TableRow this[int index]
		{
			get
			{
				return (TableRow)base[index];
			}
			set
			{
				base[index] = value;
			}
		}

		/// <summary>
		///	<see cref="Remove(IDataNode)"/>
		///	</summary>
		/// <param name="element">Die zu entfernende Zeile.</param>
		public new void Remove(TableRow element)
		{
			base.Remove(element);
		}

		/// <summary>
		///	<see cref="DataNodeCollection.this[string]"/>
		///	</summary>
		/// <param name="name"><see cref="DataNodeCollection.this[string]"/></param>
		/// <returns><see cref="DataNodeCollection.this[string]"/></returns>
		public new TableRow this[string name]
		{
			get
			{
				return (TableRow)base[name];
			}
			set
			{
				base[name] = value;
			}
		}

		/// <summary>
		///		<see cref="DataNodeCollection.Contains(IDataNode)"/>
		///	</summary>
		/// <param name="element"><see cref="DataNodeCollection.Contains(IDataNode)"/></param>
		/// <returns><see cref="DataNodeCollection.Contains(IDataNode)"/></returns>
		public new bool Contains(TableRow element)
		{
			return base.Contains(element);
		}
		/// <summary>
		///		<see cref="DataNodeCollection.IndexOf(IDataNode)"/>
		///	</summary>
		/// <param name="element"><see cref="DataNodeCollection.IndexOf(IDataNode)"/></param>
		/// <returns><see cref="DataNodeCollection.IndexOf(IDataNode)"/></returns>
		public new int IndexOf(TableRow element)
		{
			return base.IndexOf(element);
		}
		/// <summary>
		///		<see cref="DataNodeCollection.Insert(int, IDataNode)"/>
		///	</summary>
		/// <param name="index"><see cref="DataNodeCollection.Insert(int, IDataNode)"/></param>
		/// <param name="element"><see cref="DataNodeCollection.Insert(int, IDataNode)"/></param>
		public new void Insert(int index, TableRow element)
		{
			base.Insert(index, element);
		}

		/// <summary>
		///	<see cref="DataNodeCollection.OnValidate"/>
		///	</summary>
		/// <param name="element"><see cref="DataNodeCollection.OnValidate"/></param>
		protected override void OnValidate(object element)
		{
			base.OnValidate(element);
			// The base check runs first, then the element must be a TableRow.
			if (!(element is TableRow))
				throw new ArgumentException("Element is not of type TableRow.");
		}

		#endregion

		#region TableRowCollectionDebugView Class

		/// <summary>
		/// Provides a better debug view of Xml Nodes.
		/// </summary>
		private class TableRowCollectionDebugView
		{
			private TableRowCollection tableRowCollection;

			public TableRowCollectionDebugView(TableRowCollection tableRowCollection)
			{
				this.tableRowCollection = tableRowCollection;
			}

			[System.Diagnostics.DebuggerBrowsable(
				System.Diagnostics.DebuggerBrowsableState.RootHidden)]
			public TableRow[] TableRows
			{
				// Gives the debugger a typed snapshot array of the rows.
				get { return (TableRow[])tableRowCollection.ToArray(typeof(TableRow)); }
			}
		}
		#endregion
	}
}
