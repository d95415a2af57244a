using System;

namespace DrabeTix.Data.Xml.Schema
{
	/// <summary>
	/// Stellt ein Ereignisargument dar welches ein SchemaItem Ereignis kapselt.
	/// </summary>
	public class SchemaItemEventArgs : EventArgs
	{
		#region Felder
		/// <summary>
		/// Schemaelement des Ereignisses.
		/// </summary>
		private SchemaItem item;
		#endregion

		#region Konstruktion und Destruktion
		/// <summary>
		/// Erzeugt ein SchemaItemEventArgs Objekt.
		/// </summary>
		/// <param name="item">Das Schemaelement.</param>
		public SchemaItemEventArgs(SchemaItem item)
		{
			// The item is kept as passed and may be null.
			this.item = item;
		}
		#endregion

		#region Eigenschaften
		/// <summary>
		/// Das SchemaItem. [Nur lesbar]
		/// </summary>
		public SchemaItem SchemaItem
		{
			get { return item; }
		}
		#endregion
	}

	/// <summary>
	/// Stellt ein Ereignisargument dar welches die Umbenennung eines SchemaItems kapselt.
	/// </summary>
	public class SchemaItemRenamedEventArgs : EventArgs
	{
		#region Felder
		/// <summary>
		/// Schemaelement des Ereignisses.
		/// </summary>
		private SchemaItem item;
		/// <summary>
		/// Alter Namen des Schemaelements.
		/// </summary>
		private string oldName;
		/// <summary>
		/// Neuer Namen des Schemaelements.
		/// </summary>
		private string newName;
		#endregion

		#region Konstruktion und Destruktion
		/// <summary>
		/// Erzeugt ein SchemaItemRenamedEventArgs Objekt mit den angegebenen Namen.
		/// </summary>
		/// <param name="item">Das Schemaelement.</param>
		/// <param name="oldName">Der alte Name.</param>
		/// <param name="newName">Der neue Name.</param>
		public SchemaItemRenamedEventArgs(
			SchemaItem item, string oldName, string newName)
		{
			// Both names are stored unchanged, so old and new may be equal or null.
			this.item = item;
			this.oldName = oldName;
			this.newName = newName;
		}
		#endregion

		#region Eigenschaften
		/// <summary>
		/// Das SchemaItem. [Nur lesbar]
		/// </summary>
		public SchemaItem SchemaItem
		{
			get { return item; }
		}

		/// <summary>
		/// Der alte Name. [Nur lesbar]
		/// </summary>
		public string OldName
		{
			get { return oldName; }
		}

		/// <summary>
		/// Der neue Name. [Nur lesbar]
		/// </summary>
		public string NewName
		{
			get { return newName; }
		}
		#endregion
	}
}
