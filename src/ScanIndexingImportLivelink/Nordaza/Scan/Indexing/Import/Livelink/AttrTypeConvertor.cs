/*
 * Maps each attribute type to an indexing field type. A static table, built once, pairs known
 * attribute types with field type classes. A lookup creates a new instance by reflection and falls
 * back to the string field type for unmapped values. Date-time and multi-line string types are not
 * in the table and have their own factory methods, which callers use after checking other
 * attribute properties.
 */
#region Using
using System;
using System.Collections.Generic;
using Nordaza.Scan.Extension.Livelink;
using Nordaza.Scan.Indexing;
using Nordaza.Scan.Indexing.FieldTypes;
#endregion

namespace Nordaza.Scan.Indexing.Import.Livelink
{
    /// <summary>
    /// Provides methods for mapping attribute types of Livelink to field types.
    /// </summary>
    public class AttrTypeConvertor
    {
        /// <summary>
        /// Filled once by the static constructor and only read afterwards. The values are Type
        /// objects, not instances, so every lookup yields a separate field type object.
        /// </summary>
        private static Dictionary<EAttributeType, Type> m_TypeMap;
        private static Type DefaultFieldType = typeof(FieldTypeString);

        static AttrTypeConvertor()
        {
            m_TypeMap = new Dictionary<EAttributeType, Type>();
            m_TypeMap[EAttributeType.Boolean] = typeof(FieldTypeFlag);
            m_TypeMap[EAttributeType.Date] = typeof(FieldTypeDate);
            m_TypeMap[EAttributeType.DatePopup] = typeof(FieldTypeDatePopup);
            m_TypeMap[EAttributeType.Integer] = typeof(FieldTypeLong);
            m_TypeMap[EAttributeType.IntegerPopup] = typeof(FieldTypeLongPopup);
            m_TypeMap[EAttributeType.Lookup] = typeof(FieldTypeSet);
            m_TypeMap[EAttributeType.String] = typeof(FieldTypeString);
            m_TypeMap[EAttributeType.StringPopup] = typeof(FieldTypeStringPopup);
            m_TypeMap[EAttributeType.StringTableLeftKeyRightSelect] = typeof(FieldTypeStringTableKeyLookup);
            m_TypeMap[EAttributeType.User] = typeof(FieldTypeUser);
            m_TypeMap[EAttributeType.Real] = typeof(FieldTypeDecimal);
            m_TypeMap[EAttributeType.Classification] = typeof(FieldTypeClassification);
        }

        /// <summary>
        /// Returns a indexing field type for the given Livelink attribute type.
        /// </summary>
        /// <param name="attrType">Livelink attribute type.</param>
        /// <returns>Indexing field type.</returns>
        public static IFieldType GetFieldType(EAttributeType attrType)
        {
            // Attribute types missing from the map, such as StringMultiLine or ChildLink, fall
            // through to the string field type.
            if (m_TypeMap.ContainsKey(attrType))
            {
                // The 'as' cast yields null rather than throwing if a mapped type does not
                // implement IFieldType.
                return Activator.CreateInstance(m_TypeMap[attrType]) as IFieldType;
            }
            else
            {
                return Activator.CreateInstance(DefaultFieldType) as IFieldType;
            }
        }
        public static IFieldType GetFieldTypeDateTime()
        {
            return new FieldTypeDateTime();
        }
        public static IFieldType GetFieldTypeDateTimePopup()
        {
            return new FieldTypeDateTimePopup();
        }

        /// <summary>
        /// The row count goes to the constructor unchanged. Callers pass either the attribute's own
        /// row count or a fixed 3.
        /// </summary>
        public static IFieldType GetFieldStringMulti(int rows)
        {
            return new FieldTypeStringMulti(rows);
        }
    }
}
