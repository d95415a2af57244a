/*
 * Builds and walks a DataSchema for a profile. GenerateXsd creates one type per output channel
 * through AddType and fills it with one element per bound output field. GetDocument climbs from
 * any schema item through GetParent to the enclosing document type.
 */
namespace DalmeVia.Common {
    using DrabeTix.Data.Xml.Schema;
    using DrabeTix.Data.Xml.Schema.Design;
    using System;
    using System.Linq;

    public class SchemaGenerator
    {
        /// <summary>
        /// Finds or creates the type named field + "Type", so repeated names share one type, and
        /// baseType only applies when the type is first created. Example: channel "Invoice" yields
        /// "InvoiceType" with base "documentType".
        /// </summary>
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

        /// <summary>
        /// The data schema of a profile: one document type per output channel, named after the
        /// channel, with one element per output field of its data source (a group as a table).
        /// </summary>
        public static DataSchema GenerateXsd(ProjectBaseBCC.Project project)
        {
            var schemaController = new SchemaController { DataSchema = new DataSchema() };
            foreach (OutputChannel channel in project.OutputChannels)
            {
                SchemaItem document = AddType(channel.Name, "documentType", schemaController);
                // Output fields without a data source field are skipped.
                foreach (OutputField field in channel.OutputFields.Where(f => f.DataSourceField != null))
                {
                    document.Children.Add(new ElementItem(schemaController.DataSchema, field.DataSourceField.Name, field is OutputGroup ? "tableType" : "fieldType"));
                }
            }
            return schemaController.DataSchema;
        }

        /// <summary>
        /// The search starts at the item's parent, not the item itself, and returns null when no
        /// ancestor has base type documentType.
        /// </summary>
        public static TypeItem GetDocument(SchemaItem schemaItem) {
            TypeItem father = GetParent(schemaItem);
            while(father != null && father.BaseType != "documentType") {
                father = GetParent(father);
            }
            return father;
        }

        /// <summary>
        /// Linear scan over all type items: the first one whose children contain the item is
        /// returned, or null if none does.
        /// </summary>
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
