using System;
using System.Collections;
using Nordaza.Scan.Indexing.FieldTypes;

namespace Nordaza.Scan.Indexing.Import.Oracle
{
	/// <summary>
	/// Summary description for AttrTypeConvertor.
	/// </summary>
	public class AttrTypeConvertor
	{
		#region Data Members

		/// <summary>Holds mapping</summary>
		private static Hashtable m_TypeMap;

		/// <summary>Holds mapping</summary>
		private static Hashtable m_TypeStringMap;		

		private static Type DefaultFieldType = typeof(FieldTypeString);

		#endregion

		/// <summary>
		/// Keys are full type names as returned by Type.ToString(), for example "System.Int32".
		/// </summary>
		static AttrTypeConvertor()
		{
			m_TypeMap = new Hashtable();
			m_TypeMap["System.Boolean"] = typeof(FieldTypeFlag);
			m_TypeMap["System.DateTime"] = typeof(FieldTypeDateTime);
			m_TypeMap["System.Int32"] = typeof(FieldTypeLong);
			m_TypeMap["System.String"] = typeof(FieldTypeString);

			m_TypeStringMap = new Hashtable();
			m_TypeStringMap["System.Boolean"] = "Boolean";
			m_TypeStringMap["System.DateTime"] = "DateTime";
			m_TypeStringMap["System.Int32"] = "Intiger";
			m_TypeStringMap["System.String"] = "String";
		}


		/// <summary>
		/// Gets the index field type for the named field type.
		/// </summary>
		/// <param name="attrType">The runtime type of the selected txProperty.</param>
		/// <returns>The equivalent index field type.</returns>
		public static IFieldType GetFieldType(Type attrType)
		{			
			// Any type not in the map, including nullable types, falls back to the default field
			// type.
			if(m_TypeMap.ContainsKey(attrType.ToString()))
			{
				// A new instance is created on every call, so callers never share a field type
				// object.
				return Activator.CreateInstance(m_TypeMap[attrType.ToString()] as Type) as IFieldType;
			}

			return Activator.CreateInstance(DefaultFieldType) as IFieldType;
			
		}

		/// <summary>
		/// Gets the name of the index field type for the given type.
		/// </summary>
		/// <param name="attrType">The runtime type of the selected txProperty.</param>
		/// <returns>The name of the equivalent index field type.</returns>
		public static string GetFieldTypeString(Type attrType)
		{
			if(m_TypeStringMap.ContainsKey(attrType.ToString()))
			{
				return m_TypeStringMap[attrType.ToString()].ToString();
			}
			// This default matches DefaultFieldType, so unmapped types get a string name and a
			// string field type.
			return "String";
		}
	}
}
