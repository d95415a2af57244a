/*
 * Copies a document's field values into the same-named public properties of any object using
 * reflection. A property named DocumentType receives the document's name instead of a field value.
 * Enum properties are parsed case-insensitively, and all other properties are converted with
 * Convert.ChangeType under NormFormat.DefaultCulture. Failures while converting or setting a field
 * value are swallowed, so the affected property keeps its previous value.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace DrabeTix.Data.Xml
{
    /// <summary>
    /// Maps a .NET object to a DataPool structure.
    /// </summary>
    public class ObjectDataPoolMapper
    {
        public const string DocTypeProperty = "DocumentType";

        public static void Map(object obj, Document doc)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }

            // fill the properties of obj
            foreach (PropertyInfo info in obj.GetType().GetProperties())
            {
                string name = info.Name;
                if (name == DocTypeProperty)
                {
                    // set DocumentType property if it exists
                    info.SetValue(obj, doc.Name, BindingFlags.SetProperty, null, null, CultureInfo.InvariantCulture);
                    continue;
                }
                // map all fields which matches to property names
                IField field = doc.Fields[name];
                // A property with no matching field, where doc.Fields[name] returns null, is left
                // untouched.
                if (field != null)
                {
                    try
                    {
                        object propertyValue = null;
                        // BaseType equals Enum only for enum types themselves; a nullable enum has
                        // ValueType as its base and so goes through ChangeType. For example, the
                        // field value "red" sets an enum member named Red.
                        if (info.PropertyType.BaseType == typeof(Enum))
                        {
                            // call Enum.Parse for a value of type Enum
                            propertyValue = Enum.Parse(info.PropertyType, field.Value, true);
                        }
                        else
                        {
                            // just map the string
                            propertyValue = Convert.ChangeType(field.Value, info.PropertyType, NormFormat.DefaultCulture);
                        }
                        if (propertyValue != null)
                        {
                            info.SetValue(obj, propertyValue,
                                BindingFlags.SetProperty, null, null,
                                CultureInfo.InvariantCulture);
                        }
                    }
                    catch
                    {
                        // ignore
                    }
                }
            }
        }
    }
}
