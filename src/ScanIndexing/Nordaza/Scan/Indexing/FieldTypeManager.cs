/*
 * Lists the seventeen field types offered for indexing and creates field type instances by type
 * name through reflection. An overload loads the new instance's settings from a config node.
 * FieldCollection uses it to give copied fields their own field type objects.
 */
using System;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.Indexing
{
    public class FieldTypeManager
    {
        public static Type[] FieldTypes
        {
            get
            {
                // A new array is built on each call, so callers may change it without affecting
                // later calls.
                Type[] types = new Type[17];
                types[0] = typeof(Nordaza.Scan.Indexing.FieldTypes.FieldTypeString);
                types[1] = typeof(Nordaza.Scan.Indexing.FieldTypes.FieldTypeLong);
                types[2] = typeof(Nordaza.Scan.Indexing.FieldTypes.FieldTypeDecimal);
                types[3] = typeof(Nordaza.Scan.Indexing.FieldTypes.FieldTypeDateTime);
                types[4] = typeof(Nordaza.Scan.Indexing.FieldTypes.FieldTypeDate);
                types[5] = typeof(Nordaza.Scan.Indexing.FieldTypes.FieldTypeTime);
                types[6] = typeof(Nordaza.Scan.Indexing.FieldTypes.FieldTypeFlag);
                types[7] = typeof(Nordaza.Scan.Indexing.FieldTypes.FieldTypeFloat);
                types[8] = typeof(Nordaza.Scan.Indexing.FieldTypes.FieldTypeUser);
                types[9] = typeof(Nordaza.Scan.Indexing.FieldTypes.FieldTypeStringPopup);
                types[10] = typeof(Nordaza.Scan.Indexing.FieldTypes.FieldTypeStringTableKeyLookup);
                types[11] = typeof(Nordaza.Scan.Indexing.FieldTypes.FieldTypeLongPopup);
                types[12] = typeof(Nordaza.Scan.Indexing.FieldTypes.FieldTypeDatePopup);
                types[13] = typeof(Nordaza.Scan.Indexing.FieldTypes.FieldTypeDateTimePopup);
                types[14] = typeof(Nordaza.Scan.Indexing.FieldTypes.FieldTypeStringMulti);
                types[15] = typeof(Nordaza.Scan.Indexing.FieldTypes.FieldTypeSet);
                types[16] = typeof(Nordaza.Scan.Indexing.FieldTypes.FieldTypeClassification);
                return types;
            }
        }

        public static IFieldType CreateFieldType(String type)
        {
            // Type.GetType finds types outside the calling assembly and core library only by
            // assembly-qualified name. An unresolved name, or a type without a public
            // parameterless constructor, ends in a NullReferenceException.
            return (IFieldType)Type.GetType(type).GetConstructor(Type.EmptyTypes).Invoke(null);
        }

        public static IFieldType CreateFieldType(String type, IConfigNode config)
        {
            // Deserialize runs on an instance that is already fully constructed, so the config
            // settings are applied after the constructor has finished.
            IFieldType f = CreateFieldType(type);
            f.Deserialize(config);
            return f;
        }
    }
}
