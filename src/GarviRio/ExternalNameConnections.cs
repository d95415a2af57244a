using System.Collections.Generic;
using System.Xml;
using System.Text;

namespace GarviRio
{
    /// <summary>
    /// Represents the connection between a field name path and an external name.
    /// </summary>
    public class ExternalNameConnection
    {
        /// <summary>
        /// Gets or sets the external name.
        /// </summary>
        /// <value>
        /// The external name.
        /// </value>
        public string ExternalName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the name of the field.
        /// </summary>
        /// <value>
        /// The name of the field.
        /// </value>
        public string FieldNamePath { get; set; } = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalNameConnection"/> class.
        /// </summary>
        /// <param name="externalName">Name of the external.</param>
        /// <param name="fieldNamePath">The fieldnames path.</param>
        public ExternalNameConnection(string externalName, string fieldNamePath)
        {
            this.ExternalName = externalName;
            this.FieldNamePath = fieldNamePath;
        }
    }

    /// <summary>
    /// Represents a bunch of connections between internal field names
    /// and exernal names for the predifined scenario fields.
    /// </summary>
    public class ExternalNameConnections : List<ExternalNameConnection>
    {
        /// <summary>
        /// Fetches the external name values from the specified fields.
        /// </summary>
        /// <param name="fields">The fields.</param>
        public void Fetch(GarviRio.ProfileField[] fields)
        {
            foreach (GarviRio.ProfileField field in fields)
            {
                Fetch(field, field.Name);
            }
        } // Fetch

        /// <summary>
        /// Changes the external names within the specified fields
        /// according to the ExternalNameConnection list.
        /// </summary>
        /// <param name="fields">The fields.</param>
        public void Change(GarviRio.ProfileField[] fields)
        {
            foreach (ExternalNameConnection connection in this)
            {
                Change(fields, connection.FieldNamePath, connection.ExternalName);
            }
        } // Change

        /// <summary>
        /// Changes the external fields within the specified fields according to
        /// the field name path and the specified external name.
        /// </summary>
        /// <param name="fields">The fields.</param>
        /// <param name="fieldNamePath">The name of the field.</param>
        /// <param name="externalName">Name of the external.</param>
        public static void Change(GarviRio.ProfileField[] fields,
            string fieldNamePath, string externalName)
        {
            // The first component picks the top-level field; every field with that name is
            // changed, not just the first match.
            string[] fieldNameComponents = fieldNamePath.Split(GarviRio.ProfileHelper.ItemSeparatorSymbol);
            foreach (GarviRio.ProfileField field in fields)
            {
                if (field.Name == fieldNameComponents[0])
                {
                    Change(field, fieldNamePath, externalName);
                }
            }
        } // Change
        /// <summary>
        /// Walks one path component per level. For "A°B°C" it strips "A°", recurses on "B°C", then
        /// on "C", and sets the external name on the field that name reaches.
        /// </summary>
        public static void Change(GarviRio.ProfileField field,
            string fieldNamePath, string externalName)
        {
            string[] fieldNameComponents = fieldNamePath.Split(GarviRio.ProfileHelper.ItemSeparatorSymbol);
            if (fieldNameComponents.Length == 1)
            {
                field.ExternalName = externalName; // set field external name
            }
            else
            {
                // A path with more than one component assumes the field is a list field; otherwise
                // listField is null and the loop throws.
                GarviRio.ProfileListField listField = field as GarviRio.ProfileListField;
                foreach (GarviRio.ProfileField subfield in listField.SubFields)
                {
                    if (subfield.Name == fieldNameComponents[1])
                    {
                        // Drops this field's name plus one separator, so the recursive call sees
                        // the subfield name as its first component.
                        string path = fieldNamePath.Substring(field.Name.Length + 1);
                        Change(subfield, path, externalName);
                    }
                }
            }
        } // Change

        /// <summary>
        /// Loads the external name values from the specified XML document.
        /// </summary>
        /// <param name="xmlDoc">The XML doc.</param>
        public void Load(XmlDocument xmlDoc)
        {
            // The descendant search finds the set anywhere in the document, matching where Write
            // places it under scenario_parameter_set.
            XmlNode externalNameSet = xmlDoc.SelectSingleNode("//external_name_set");
            if (externalNameSet != null)
            {
                foreach (XmlNode externalName in externalNameSet.SelectNodes("external_name"))
                {
                    XmlNode path = externalName.SelectSingleNode("path");
                    if (path != null)
                    {
                        XmlNodeList parts = path.SelectNodes("part");
                        StringBuilder partpath = new StringBuilder();
                        // An entry without parts or without a value is skipped silently rather
                        // than added with an empty path.
                        if (parts.Count > 0)
                        {
                            for (int i = 0; i < parts.Count; i++)
                            {
                                if (i > 0)
                                {
                                    // Parts are joined with the same symbol that Write splits on,
                                    // so a path round-trips through save and load.
                                    partpath.Append('°');
                                } // if
                                partpath.Append(parts[i].InnerText);
                            } // for
                            XmlNode value = externalName.SelectSingleNode("./value");
                            if (value != null)
                            {
                                Add(value.InnerText, partpath.ToString());
                            } // if
                        } // if
                    } // if path
                } // foreach
            } // if
        } // Load()

        /// <summary>
        /// Writes the external name values into the specified XML document.
        /// </summary>
        /// <param name="xmlDoc">The XML doc.</param>
        public void Write(XmlDocument xmlDoc)
        {
            // No empty external_name_set element is written when there are no connections.
            if (Count > 0)
            {
                XmlNode create_profile_node = xmlDoc.SelectSingleNode("/create_profile");
                XmlNode scenario_parameter_set = GarviRio.ProfileHelper.GetOrCreateNode("scenario_parameter_set", create_profile_node);
                XmlNode externalNameSet = GarviRio.ProfileHelper.CreateNode("external_name_set", scenario_parameter_set);
                foreach (ExternalNameConnection connection in this)
                {
                    XmlNode externalName = GarviRio.ProfileHelper.CreateNode("external_name", externalNameSet);
                    string[] parts = connection.FieldNamePath.Split('°');
                    // Split always returns at least one element, so every connection gets a path
                    // and a value.
                    if (parts.Length > 0)
                    {
                        XmlNode pathNode = GarviRio.ProfileHelper.CreateNode("path", externalName);
                        foreach (string part in parts)
                        {
                            GarviRio.ProfileHelper.CreateNode("part", pathNode, part);
                        }
                        GarviRio.ProfileHelper.CreateNode("value", externalName, connection.ExternalName);
                    } // if
                } // foreach
            } // if
        } // Write()

        /// <summary>
        /// Resets the external naming (to empty strings) for the specifed fields and their subfields.
        /// </summary>
        /// <param name="fields">The fields.</param>
        public static void Reset(GarviRio.ProfileField[] fields)
        {
            foreach (GarviRio.ProfileField field in fields)
            {
                Reset(field);
            }
        } // Reset()

        /// <summary>
        /// Fetches the external name of the specified field
        /// and its subfields using the specified fieldNamePath.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="fieldNamePath">The path off the field name built of field name and subfields names separated by a defined symbol.</param>
        private void Fetch(GarviRio.ProfileField field, string fieldNamePath)
        {
            // Only fields with a non-empty external name are recorded, but subfields are still
            // visited, so a nested name is found under an unnamed parent.
            if (field.ExternalName.Length > 0)
            {
                Add(field.ExternalName, fieldNamePath);
            }
            if (GarviRio.ProfileListField.IsTrueListField(field))
            {
                GarviRio.ProfileListField listField = field as GarviRio.ProfileListField;
                foreach (GarviRio.ProfileField subfield in listField.SubFields)
                {
                    // Builds the path as parent path, separator, subfield name, the same form that
                    // Change and Load take apart.
                    string path = string.Format("{0}{1}{2}", fieldNamePath,
                        GarviRio.ProfileHelper.ItemSeparatorSymbol,
                        subfield.Name);
                    Fetch(subfield, path);
                }
            }
        } // Fetch

        /// <summary>
        /// Resets the external naming (to empty strings) for the specified field
        /// and its subfields.
        /// </summary>
        /// <param name="field">The field.</param>
        private static void Reset(GarviRio.ProfileField field)
        {
            if (field.ExternalName.Length > 0)
            {
                field.ExternalName = string.Empty;
            }
            if (GarviRio.ProfileListField.IsTrueListField(field))
            {
                GarviRio.ProfileListField listField = field as GarviRio.ProfileListField;
                foreach (GarviRio.ProfileField subfield in listField.SubFields)
                {
                    Reset(subfield);
                }
            }
        } // Reset

        /// <summary>
        /// Appends a new external name connection to the list.
        /// </summary>
        /// <param name="externalName">Name of the external.</param>
        /// <param name="fieldNamePath">The field name path.</param>
        private void Add(string externalName, string fieldNamePath)
        {
            // Keeps insertion order and allows duplicate paths; Change applies them in order, so a
            // later entry wins.
            Add(new ExternalNameConnection(externalName, fieldNamePath));
        } // Add
    } // class ExternalNameConnections
} // namespace GarviRio
