/*
 * Gives scripts the value a table-key lookup field resets to: the single allowed value for the
 * given index, or an empty string.
 */
using System;
using System.Collections.Generic;
using Nordaza.Scan.Indexing.FieldTypes;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.App.Scripting;

namespace Nordaza.Scan.Indexing
{
	/// <summary>
	/// Summary description for TableKeyLookupProxy.
	/// </summary>
	public class TableKeyLookupProxy
	{
		public TableKeyLookupProxy()
		{
		}

		public String GetResetValue(FieldProxy field, int index)
		{
			FieldTypeStringTableKeyLookup fieldType = field.Field.FieldType as FieldTypeStringTableKeyLookup;
			if (fieldType == null)
				return String.Empty;
			List<string> values = fieldType.GetAllowedValues(index);
			// E.g. allowed values ["A"] give "A"; no values, several values or a field of another
			// type give an empty string.
			if (values != null && values.Count == 1)
				return values[0];
			return String.Empty;
		}
	}
}
