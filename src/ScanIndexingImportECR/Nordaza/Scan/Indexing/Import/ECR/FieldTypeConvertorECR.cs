/*
 * Maps a data dictionary primitive's DataType to an indexing field type and creates an instance of
 * it with Activator.CreateInstance. For relation fields, Date, DateTime, Double and String choose
 * popup variants, while Boolean, Decimal and Time map the same either way. Entity and any unlisted
 * DataType give null, which DmsImport treats as not importable.
 */
using System;
using Nordaza.Scan.Indexing.FieldTypes;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WS;

namespace Nordaza.Scan.Indexing.Import.ECR
{
    public class FieldTypeConvertorECR
    {
        public FieldTypeConvertorECR() { }

        public static IFieldType GetFieldType(PrimitiveType type, bool isRelation)
        {
            Type t;
            switch (type.DataType)
            {
                case DataType.Boolean:
                    t = typeof(FieldTypeFlag);
                    break;
                case DataType.Date:
                    t = isRelation ? typeof(FieldTypeDatePopup) : typeof(FieldTypeDate);
                    break;
                case DataType.DateTime:
                    t = isRelation ? typeof(FieldTypeDateTimePopup) : typeof(FieldTypeDateTime);
                    break;
                case DataType.Decimal:
                    t = typeof(FieldTypeDecimal);
                    break;
                case DataType.Double:
                    // Double maps to the float field type so fractional values are kept.
                    t = isRelation ? typeof(FieldTypeLongPopup) : typeof(FieldTypeFloat);
                    break;
                case DataType.String:
                    t = isRelation ? typeof(FieldTypeStringPopup) : typeof(FieldTypeString);
                    break;
                case DataType.Entity:
                    return null;
                case DataType.Time:
                    t = typeof(FieldTypeTime);
                    break;
                default:
                    return null;
            }



            // CreateInstance needs a public parameterless constructor on t, and the as cast yields
            // null if the type does not implement IFieldType.
            IFieldType ift = Activator.CreateInstance(t) as IFieldType;

            return ift;
        }
    }
}
