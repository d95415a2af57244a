using System.Xml;

namespace GarviRio
{
    // A field for tables.
    public class ProfileTable : ProfileListField
    {
        // Default constructor
        public ProfileTable() : base(null, new ProfileFieldType(ProfileFieldTypeEnum.table), false, null)
        {
        }

        public ProfileTable(string name, bool custom, string externalName, ProfileField[] columns) :
            base(name, ProfileFieldTypeEnum.table, custom, externalName, columns)
        {
        }

        public ProfileTable(string name, bool custom, ProfileField[] columns) :
            base(name, ProfileFieldTypeEnum.table, custom, string.Empty, columns)
        {
        }

        // Reads the table configuration and its column fields from the given XML node
        public override void FromXml(XmlNode tableNode)
        {
            // parse all table columns
            base.FromXml(tableNode);

            // import custom tables columns
            XmlNodeList customOperators = tableNode.SelectNodes("custom_operator_set/custom_operator");

            // SelectNodes returns an empty list when nothing matches, so an empty table leaves
            // only the columns parsed by the base class.
            if (customOperators != null)
            {
                foreach (XmlNode node in customOperators)
                {
                    // Parent is set before FromXml so the column is already linked to this table
                    // while it reads its own node.
                    var column = new ProfileField() { Parent = this };
                    column.FromXml(node);

                    // a column without a name is considered invalid
                    if (column.Name != string.Empty)
                    {
                        // Columns read here are appended after any sub-fields that base.FromXml
                        // already added, and duplicate names are not filtered.
                        SubFields.Add(column);
                    }
                }
            }
        }

        // Adds the table field configuration and its columns to the given fields XML node
        public override XmlNode ToXml(XmlNode fieldsNode)
        {
            // create the field node for the table
            var fieldNode = base.ToXml(fieldsNode);

            // create the node for storing the table columns
            var customOperators = ProfileHelper.GetOrCreateNode("custom_operator_set", fieldNode);

            // save the table columns
            foreach (var column in SubFields)
            {
                column.ToXml(customOperators);
            }

            return fieldNode;
        }
    }
}
