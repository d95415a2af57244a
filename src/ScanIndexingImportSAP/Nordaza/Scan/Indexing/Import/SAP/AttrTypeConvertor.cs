using System;
using System.Collections.Generic;
using System.Linq;
using Nordaza.Scan.Indexing.FieldTypes;

namespace Nordaza.Scan.Indexing.Import.SAP
{
    // Summary:
    //     Internal Type of the Attribute 
    public enum EAttributeType
    {
        C,
        N,
        D,
        T,
        X,
        I,
        b,
        s,
        P,
        F,
        g,
     	Unknown
    }


    /// <summary>
    /// Helper class to convert a character type returned from SAP / Archive Link field
    /// to a Field type that Enterprise Scan knows.
    /// </summary>
    public class AttrTypeConvertor
    {

        /// <summary>
        /// Returns the Field type for a field type string as return from SAP
        /// </summary>
        /// <param name="attrType"></param>
        /// <returns></returns>
        public static IFieldType GetFieldType( EAttributeType  attrType )
        {
            // Any type without a map entry, including Unknown, falls back to a plain string field
            // instead of failing.
            if (m_TypeMap.ContainsKey(attrType))
                return ( Activator.CreateInstance( m_TypeMap[attrType]) as IFieldType);

            // A new instance is created on every call, so callers never share a field type object.
            return (Activator.CreateInstance(DefaultFieldType) as IFieldType);
        }

        /// <summary>
        /// Returns a data time entry field type
        /// </summary>
        /// <returns></returns>
        public static IFieldType GetFieldTypeDateTime()
        {
            return new FieldTypeDateTime();
        }

        public static IFieldType GetFieldTypeDateTimePopup()
        {
            return new FieldTypeDateTimePopup();
        }

        public static IFieldType GetFieldStringMulti(int rows)
        {
            return new FieldTypeStringMulti( rows );
        }


        /// <summary>
        /// Filled once by the static constructor and only read afterwards; the enum letters are
        /// matched case-sensitively to keys here, so b, s and g differ from B, S and G.
        /// </summary>
        private static Dictionary<EAttributeType, Type> m_TypeMap;
        private static Type DefaultFieldType = typeof(FieldTypeString);
        /// <summary>
        /// Several internal types share one field type: C, X, P and g become strings, N, I, b and s
        /// become longs, and F becomes a decimal.
        /// </summary>
        static AttrTypeConvertor()
        {
            m_TypeMap = new Dictionary<EAttributeType, Type>();

            m_TypeMap[EAttributeType.C] = typeof(FieldTypeString);
            m_TypeMap[EAttributeType.N] = typeof(FieldTypeLong);
            m_TypeMap[EAttributeType.D] = typeof(FieldTypeDate);
            m_TypeMap[EAttributeType.T] = typeof(FieldTypeTime);
            m_TypeMap[EAttributeType.X] = typeof(FieldTypeString);
            m_TypeMap[EAttributeType.I] = typeof(FieldTypeLong);
            m_TypeMap[EAttributeType.b] = typeof(FieldTypeLong);
            m_TypeMap[EAttributeType.s] = typeof(FieldTypeLong);
            m_TypeMap[EAttributeType.P] = typeof(FieldTypeString);
            m_TypeMap[EAttributeType.F] = typeof(FieldTypeDecimal);
            m_TypeMap[EAttributeType.g] = typeof(FieldTypeString);

        }
    }
}
