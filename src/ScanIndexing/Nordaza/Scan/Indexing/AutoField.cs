/*
 * Wraps one named field of an IIndexingValues store so its value can be read and written as a
 * plain object. The field's type name is fetched once at construction, while the value setter asks
 * the store for the field's current value type on each write and routes to the matching Set
 * method. Each Set method converts the input with System.Convert and stores it as a one-element
 * ArrayList tagged with that value type.
 */
using System;
using System.Collections;

namespace Nordaza.Scan.Indexing
{
public class AutoField
{
	private ScanProcessing.IIndexingValues m_indexingValues;
	private string m_fieldID;
	private string m_fieldType;

#region construction
	public AutoField(ScanProcessing.IIndexingValues indexingValues, string fieldID, string fieldType)
	{
		m_indexingValues = indexingValues;
		m_fieldID = fieldID;

		// sometimes values are added where no previous object is in the library
		// In this case the array is empty.
		// But FieldType helps to solve this problem...
		try
		{
			m_fieldType = indexingValues.GetTypeName(fieldID);
		}
		catch 
		{
			m_fieldType = fieldType;
		}
	}

	public AutoField(ScanProcessing.IIndexingValues indexingValues, string fieldID)
	{
		m_indexingValues = indexingValues;
		m_fieldID = fieldID;

		// Unlike the other constructor, an exception from GetTypeName propagates to the caller.
		m_fieldType = indexingValues.GetTypeName(fieldID);
	}
#endregion
#region public API
	public string Name
	{
		get{return m_fieldID;}
	}
	public string Type
	{
		get{return m_fieldType;}
	}
	public object Value
	{
		set
		{
			Object theValue;
			ScanProcessing.EIndexingValueType theType;
			int nofAttributes;
			m_indexingValues.GetRealValue(m_fieldID, out theValue, out theType, out nofAttributes);
			// The target setter is chosen by the type already stored for the field, not by the
			// runtime type of the assigned value: for an IVT_INTEGER field, assigning the string
			// "42" goes to SetInt and stores 42 as a long. A type not listed here leaves the field
			// unchanged.
			switch (theType)
			{
				case ScanProcessing.EIndexingValueType.IVT_STRING:
				{
					SetString(value);
					break;
				}
				case ScanProcessing.EIndexingValueType.IVT_TABLE_LOOKUP_KEY:
				{
					SetStringTableKeyLookup(value);
					break;
				}
				case ScanProcessing.EIndexingValueType.IVT_BOOLEAN:
				{
					SetBool(value);
					break;
				}
				case ScanProcessing.EIndexingValueType.IVT_INTEGER:
				{
					SetInt(value);
					break;
				}
				case ScanProcessing.EIndexingValueType.IVT_DECIMAL:
				{
					SetDecimal(value);
					break;
				}
				case ScanProcessing.EIndexingValueType.IVT_DATE:
				{
					SetDate(value);
					break;
				}
				case ScanProcessing.EIndexingValueType.IVT_DATETIME:
				{
					SetDateTime(value);
					break;
				}
				case ScanProcessing.EIndexingValueType.IVT_TIME:
				{
					SetTime(value);
					break;
				}
			}
		}
		get
		{
			object theValue;
			ScanProcessing.EIndexingValueType theType;
			int nofAttributes;
			m_indexingValues.GetRealValue(m_fieldID, out theValue, out theType, out nofAttributes);
			// Reads only the first list element, so an empty list throws; an IndexingPair is
			// unwrapped to its Value.
			object theItem = ((ArrayList)theValue)[0];
			if(theItem is IndexingPair)
				return (theItem as IndexingPair).Value;
			else
				return theItem;
		}
	}

#endregion
#region set value methods
	public void SetBool(object val)
	{
		// A string is accepted only as "true" or "false" in any letter case; any other string
		// throws InvalidCastException before the later write.
		if (val.GetType() == typeof(System.String))
		{
			string tmpVal = ((string)val).ToLower();
			if("true" == tmpVal)
			{
				m_indexingValues.SetValue(m_fieldID, true, ScanProcessing.EIndexingValueType.IVT_BOOLEAN);
			}
			else if("false" == tmpVal)
			{
				m_indexingValues.SetValue(m_fieldID, false, ScanProcessing.EIndexingValueType.IVT_BOOLEAN);
			}
			else
				throw new System.InvalidCastException();
		}
		ArrayList values = new ArrayList(new bool[] { System.Convert.ToBoolean(val) });
		m_indexingValues.SetValue(m_fieldID, values, ScanProcessing.EIndexingValueType.IVT_BOOLEAN);
	}
	public void SetString(object val)
	{
		ArrayList values = new ArrayList(new string[] {System.Convert.ToString(val)});
		m_indexingValues.SetValue(m_fieldID, values, ScanProcessing.EIndexingValueType.IVT_STRING);
	}
	public void SetStringTableKeyLookup(object val)
	{
		ArrayList values = new ArrayList(new string[] { System.Convert.ToString(val) });
		m_indexingValues.SetValue(m_fieldID, values, ScanProcessing.EIndexingValueType.IVT_TABLE_LOOKUP_KEY);
	}
	public void SetInt(object val)
	{
		// Integers are widened to long; a value outside the long range makes Convert.ToInt64 throw
		// OverflowException.
		ArrayList values = new ArrayList(new long[] {System.Convert.ToInt64(val)});
		m_indexingValues.SetValue(m_fieldID, values, ScanProcessing.EIndexingValueType.IVT_INTEGER);
	}
	public void SetDecimal(object val)
	{
		ArrayList values = new ArrayList(new decimal[] { System.Convert.ToDecimal(val) });
		m_indexingValues.SetValue(m_fieldID, values, ScanProcessing.EIndexingValueType.IVT_DECIMAL);
	}
	public void SetDate(object val)
	{
		// SetDate, SetDateTime and SetTime parse the same way through Convert.ToDateTime and
		// differ only in the value type tag.
		ArrayList values = new ArrayList(new DateTime[] { System.Convert.ToDateTime(val) });
		m_indexingValues.SetValue(m_fieldID, values, ScanProcessing.EIndexingValueType.IVT_DATE);
	}
	public void SetDateTime(object val)
	{
		ArrayList values = new ArrayList(new DateTime[] { System.Convert.ToDateTime(val) });
		m_indexingValues.SetValue(m_fieldID, values, ScanProcessing.EIndexingValueType.IVT_DATETIME);
	}
	public void SetTime(object val)
	{
		ArrayList values = new ArrayList(new DateTime[] { System.Convert.ToDateTime(val) });
		m_indexingValues.SetValue(m_fieldID, values, ScanProcessing.EIndexingValueType.IVT_TIME);
	}
#endregion
}
}
