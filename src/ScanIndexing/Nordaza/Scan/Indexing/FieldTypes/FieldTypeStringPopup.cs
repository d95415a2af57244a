using System;

namespace Nordaza.Scan.Indexing.FieldTypes
{
	/// <summary>
	/// Field string with popup choices
	/// </summary>
	public class FieldTypeStringPopup : FieldTypeList
	{
		public FieldTypeStringPopup()
		{
		}

		public override Type DataType
		{
			get { return typeof( string ); }
		}

		public override string DisplayName
		{
			get { return "String Popup"; }
		}
	}
}
