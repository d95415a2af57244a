namespace DalmeVia.Common {
    using DrabeTix.Data.Xml.Schema;
    using DrabeTix.Data.Xml.Schema.Design;
    using DrabeTix.IO;
    using System;
    using System.Linq;

    public class SchemaGenerator
    {
        private static SchemaItem AddType(string field, string baseType, SchemaController schemaController)
        {
            var item = schemaController.DataSchema.TypeItems[field + "Type"];
            if (item == null)
            {
                item = new TypeItem(schemaController.DataSchema, field + "Type", baseType);
                schemaController.DataSchema.TypeItems.Add(item);
            }

            return item;
        }

        public static TypeItem GetDocument(SchemaItem schemaItem) {
            TypeItem father = GetParent(schemaItem);
            while(father != null && father.BaseType != "documentType") {
                father = GetParent(father);
            }
            return father;
        }

        private static TypeItem GetParent(SchemaItem schemaItem)
        {
            foreach (TypeItem ti in schemaItem.Schema.TypeItems)
            {
                if (ti.Children.Contains(schemaItem))
                {
                    return ti;
                }
            }

            return null;
        }
    }
}
