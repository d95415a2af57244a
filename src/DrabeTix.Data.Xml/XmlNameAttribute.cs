using System;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Legt den XML Namen einer Datenklasse fest.
	/// </summary>
	public class XmlNameAttribute : Attribute
	{
		#region Felder
		/// <summary>
		/// Der Name der Eigenschaft.
		/// </summary>
		private string name;
		#endregion

		#region Konstruktion und Destruktion
		/// <summary>
		/// Erzeugt ein XmlName Attribut.
		/// </summary>
		/// <param name="name">Der XML Name.</param>
		public XmlNameAttribute(string name)
		{
			// The name is stored as given; null is not rejected.
			this.name = name;
		}
		#endregion

		#region Eigenschaften
		/// <summary>
		/// Der XML Name. [Lese- und schreibbar]
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		#endregion
	}
}
