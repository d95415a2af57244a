using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;

namespace GarviRio
{
    /// <summary>
    /// A class representing a IEE profile file.
    /// </summary>
    public class Profile
    {
        /// <summary>
        /// Gets or sets the scenario version.
        /// </summary>
        /// <value>
        /// The scenario version.
        /// </value>
        public int ScenarioVersion { get; set; }
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string ID { get; set; }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get => ID; set => ID = value; }
        /// <summary>
        /// Gets or sets the scenario.
        /// </summary>
        /// <value>
        /// The scenario.
        /// </value>
        public ProfileScenario Scenario { get; set; }
        /// <summary>
        /// Gets or sets the format cultures.
        /// </summary>
        /// <value>
        /// The format cultures.
        /// </value>
        public List<string> FormatCultures { get; set; }
        /// <summary>
        /// Gets or sets the custom fields.
        /// </summary>
        /// <value>
        /// The custom fields.
        /// </value>
        public List<ProfileField> CustomFields { get; set; } = new List<ProfileField>();
        /// <summary>
        /// Gets the predefined fields.
        /// </summary>
        /// <value>
        /// The predefined fields.
        /// </value>
        public ProfileField[] PredefinedFields
        {
            // Null when no scenario is set; callers such as GetAllProfileItems check for it.
            get { return Scenario?.PredefinedFields; }
        }
        /// <summary>
        /// Gets or sets the preferred cultures count.
        /// </summary>
        /// <value>
        /// The preferred cultures count.
        /// </value>
        public int PreferredCulturesCount { get; set; } = -1;
        /// <summary>
        /// Gets or sets the parameters.
        /// </summary>
        /// <value>
        /// The parameters.
        /// </value>
        public ProfileParameters Parameters { get; set; } = new ProfileParameters();
        /// <summary>
        /// Gets or sets the reset field names.
        /// </summary>
        /// <value>
        /// The reset field names.
        /// </value>
        public List<string> ResetFieldNames { get; set; } = new List<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Profile"/> class.
        /// This kind of profile is intendent to be used for batch operations
        /// including multiple profiles refering to arbitrary scenarios of the
        /// Content Analysis family or even beyond.
        /// </summary>
        public Profile()
        {
            // A profile starts with the default scenario so PredefinedFields has a source before
            // any load.
            Scenario = ProfileScenarioKnowledge.Default;
            FormatCultures = new List<string>();
            ID = string.Empty;
        } // constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Profile"/> class.
        /// </summary>
        /// <param name="scenario">The scenario.</param>
        public Profile(ProfileScenario scenario)
            : this()
        {
            Scenario = scenario;
        } // constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Profile"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="scenario">The scenario.</param>
        public Profile(string id, ProfileScenario scenario)
            : this(scenario)
        {
            ID = id;
        } // constructor

        /// <summary>
        /// Loads the specified profile path.
        /// </summary>
        /// <param name="profilePath">The profile path.</param>
        public void Load(string profilePath)
        {
            XmlDocument profileXml = new XmlDocument();
            profileXml.Load(profilePath);
            FromXml(profileXml);
        } // Load()

        /// <summary>
        /// Froms the XML.
        /// </summary>
        /// <param name="profileXml">The profile XML.</param>
        public void FromXml(XmlDocument profileXml)
        {
            // The scenario must load first: ApplyExternalNames writes into its predefined fields,
            // and the later steps assume it is there.
            GetScenarioFromXml(profileXml);
            GetCustomFieldsFromXml(profileXml);
            // Format cultures and reset names are appended to the current lists, so loading twice
            // into one instance duplicates them.
            GetFormatCulturesFromXml(profileXml);
            Parameters.FromXml(profileXml);
            GetIDFromXml(profileXml);
            GetScenarioVersionFromXml(profileXml);
            LoadResetFields(profileXml);
        }

        /// <summary>
        /// Saves the specified profile path.
        /// </summary>
        /// <param name="profilePath">The profile path.</param>
        public void Save(string profilePath)
        {
            XmlDocument profileXml = ToXml();
            profileXml.Save(profilePath);
        } // Save

        /// <summary>
        /// Transforms profile to XML.
        /// </summary>
        /// <returns></returns>
        public XmlDocument ToXml()
        {
            // The template supplies profile_id and scenario_id for the Set methods to fill.
            // scenario_version stays at this fixed value, because ScenarioVersion is never written
            // back.
            string initialDocument =
@"<?xml version=""1.0""?>
<create_profile>
  <custom_operator_set/>
  <profile_id/>
  <scenario_id/>
  <scenario_parameter_set/>
  <scenario_version>0003</scenario_version>
</create_profile>
";
            XmlDocument profileXml = new XmlDocument();
            profileXml.LoadXml(initialDocument);
            SetScenarioInXml(profileXml);
            SetCustomFieldsInXml(profileXml);
            SetFormatCulturesInXml(profileXml);
            Parameters.ToXml(profileXml);
            SetIDInXml(profileXml);
            WriteResetFields(profileXml);
            return profileXml;
        }

        /// <summary>
        /// Adds the custom field.
        /// </summary>
        /// <param name="field">The field.</param>
        public void AddCustomField(GarviRio.ProfileField field)
        {
            // Any field added here is marked custom, whatever its previous flag was.
            field.Custom = true;
            CustomFields.Add(field);
        } // AddCustomField

        /// <summary>
        /// Clears the custom fields.
        /// </summary>
        public void ClearCustomFields()
        {
            CustomFields.Clear();
        } // ClearCustomFields()

        /// <summary>
        /// Gets the profile field from specified field list
        /// by using the full field name path.
        /// </summary>
        /// <param name="fields">The fields.</param>
        /// <param name="fieldNamePath">The field name path.</param>
        /// <returns></returns>
        public static ProfileField GetProfileField(List<ProfileField> fields, string fieldNamePath)
        {
            // Returns null when no field matches. When several share a name, the last match wins,
            // because the loop does not stop.
            string[] parts = fieldNamePath.Split(GarviRio.ProfileHelper.ItemSeparatorSymbol);
            ProfileField result = null;
            foreach (GarviRio.ProfileField field in fields)
            {
                if (field.Name == parts[0])
                {
                    if (parts.Length == 1)
                    {
                        result = field;
                    }
                    else
                    {
                        var listField = field as GarviRio.ProfileListField;
                        // Assumes a multi-part path goes through a list field; otherwise listField
                        // is null and the next line throws.
                        string path = fieldNamePath.Substring(field.Name.Length + 1);
                        result = GetProfileField(listField.SubFields.ToList(), path);
                    } // else
                } // if
            } // foreach
            return result;
        } // GetProfileField

        /// <summary>
        /// Gets the external fieldname path from teh scenario/profile fields using the
        /// specified field name path. This path may point to an entity/type field or a
        /// effective field (with external name).
        /// </summary>
        /// <param name="fields">The fields.</param>
        /// <param name="fieldNamePath">The field name path.</param>
        /// <param name="externalFieldNamePath">The external field name path.</param>
        public static void GetExternalFieldNamePath(List<ProfileField> fields, string fieldNamePath, ref string externalFieldNamePath)
        {
            // Accumulates into the ref argument across recursion. An external name on any level
            // replaces everything built so far, e.g. "A°B" with B named "X" yields "X".
            string[] parts = fieldNamePath.Split(GarviRio.ProfileHelper.ItemSeparatorSymbol);
            foreach (GarviRio.ProfileField field in fields)
            {
                if (field.Name == parts[0])
                {
                    if (field.ExternalName.Length == 0)
                    {
                        externalFieldNamePath = externalFieldNamePath
                            + (externalFieldNamePath.Length > 0
                                ? GarviRio.ProfileHelper.ItemSeparatorSymbol + field.Name
                                : field.Name);
                    }
                    else
                    {
                        externalFieldNamePath = field.ExternalName;
                    }
                    if (parts.Length > 1)
                    {
                        var listField = field as GarviRio.ProfileListField;
                        string path = fieldNamePath.Substring(field.Name.Length + 1);
                        GetExternalFieldNamePath(listField.SubFields.ToList(), path, ref externalFieldNamePath);
                    } // if
                } // if
            } // foreach
        } // GetExternalFieldNamePath()

        /// <summary>
        /// Gets the field infos.
        /// </summary>
        /// <returns></returns>
        public ProfileFieldInfos GetFieldInfos()
        {
            return GetFieldInfos(GarviRio.ProfileHelper.ItemSeparatorSymbol);
        } // GetFieldInfos()

        /// <summary>
        /// Gets the field infos.
        /// </summary>
        /// <param name="delimiter">The delimiter.</param>
        /// <returns></returns>
        public ProfileFieldInfos GetFieldInfos(char delimiter)
        {
            ProfileFieldInfos infos = new ProfileFieldInfos(delimiter);
            infos.Add(CustomFields.ToArray());
            // Throws when Scenario is null, because PredefinedFields is then null and Add iterates
            // it.
            infos.Add(PredefinedFields);
            return infos;
        } // GetFieldInfos

        /// <summary>
        /// Gets all profile items. Returns a IList of ProfileItems or an empty IList 
        /// if the method is called for a ProfileTable.
        /// </summary>
        public List<GarviRio.ProfileField> GetAllProfileItems(bool includePredefinedFields, bool includeSubitemsAndColumns)
        {
            List<GarviRio.ProfileField> result = new List<GarviRio.ProfileField>();
            foreach (GarviRio.ProfileField customProfileItem in this.CustomFields)
            {
                //child field level
                AppendWithChildrenRecursively(customProfileItem, result, includeSubitemsAndColumns);
            } // foreach

            if (includePredefinedFields && this.PredefinedFields != null)
            {
                foreach (GarviRio.ProfileField item in this.PredefinedFields)
                {
                    //child field level
                    AppendWithChildrenRecursively(item, result, includeSubitemsAndColumns);
                }
            }
            return result;
        } // GetAllProfileItems

        private void AppendWithChildrenRecursively(GarviRio.ProfileField item, List<ProfileField> collectTo, bool includeSubitemsAndColumns)
        {
            collectTo.Add(item);
            var listItem = item as GarviRio.ProfileListField;
            // The non-short-circuit & still evaluates the right side, and && then reads SubFields
            // on a null listItem for plain fields whenever the flag is true.
            if (listItem != null & includeSubitemsAndColumns && listItem.SubFields.Any<ProfileField>())
            {
                foreach (GarviRio.ProfileField childItem in listItem.SubFields)
                {
                    AppendWithChildrenRecursively(childItem, collectTo, includeSubitemsAndColumns);
                }
            }
        }

        /// <summary>
        /// Calculates the list of fields between the current and the modified profile that are removed in the changed profile.
        /// </summary>
        public List<GarviRio.ProfileField> GetRemovedFields(Profile changedProfile, bool includePredefinedFields, bool includeSubitemsAndColumns)
        {
            List<GarviRio.ProfileField> originalFields = GetAllProfileItems(includePredefinedFields, includeSubitemsAndColumns);
            List<GarviRio.ProfileField> changedFields = changedProfile.GetAllProfileItems(includePredefinedFields, includeSubitemsAndColumns);

            // Matching uses ProfileHelper.IsEqualToProfileItem, not Equals; this is quadratic in
            // field count.
            return originalFields
                .Where(original => changedFields.FirstOrDefault(changed => GarviRio.ProfileHelper.IsEqualToProfileItem(changed, original)) == null)
                .ToList();
        }

        /// <summary>
        /// Extracts the fields from the XML.
        /// </summary>
        /// <param name="fieldsNode">The fields node.</param>
        private void FieldsFromXml(XmlNode fieldsNode)
        {
            CustomFields = new List<ProfileField>();
            XmlNodeList fieldElements = fieldsNode.SelectNodes("custom_operator");
            if (fieldElements != null)
            {
                foreach (XmlNode fieldElement in fieldElements)
                {
                    // A plain field is read first only to learn the type, then a specialised
                    // instance is built for types that need one.
                    ProfileField field = new ProfileField();
                    field.FromXml(fieldElement);

                    //p-201, name of field must not be empty or custom table will be corrupted 
                    if (field.Name != string.Empty)
                    {
                        if (field.Type.Type == ProfileFieldTypeEnum.table)
                        {
                            ProfileTable table = new ProfileTable();
                            table.FromXml(fieldElement);
                            CustomFields.Add(table);
                        }
                        else if (field.Type.Type == ProfileFieldTypeEnum.amount)
                        {
                            // Amount and address fields are rebuilt from name and external name
                            // only, so any subfield XML under them is not read here.
                            ProfileAmountField amount = new ProfileAmountField(field.Name, true, field.ExternalName);
                            CustomFields.Add(amount);
                        }
                        //p-259, special handling for address type profilefield
                        else if (field.Type.Type == ProfileFieldTypeEnum.address)
                        {
                            ProfileAddressField address = new ProfileAddressField(field.Name, true, field.ExternalName);
                            CustomFields.Add(address);
                        }
                        else if (field.Type.Type == ProfileFieldTypeEnum.namedentityrecognition)
                        {
                            ProfileNer ner = new ProfileNer();
                            ner.FromXml(fieldElement);
                            CustomFields.Add(ner);
                        }
                        else if (field.Type.Type == ProfileFieldTypeEnum.contentsummery)
                        {
                            ProfileContentSummary summary = new ProfileContentSummary();
                            summary.FromXml(fieldElement);
                            CustomFields.Add(summary);
                        }
                        else
                        {
                            CustomFields.Add(field);
                        }
                    } // if
                } // foreach
            } // if
        } // FieldsFromXml

        /// <summary>
        /// Transforms the fields into XML.
        /// </summary>
        /// <param name="rootNode">The fields node.</param>
        private void FieldsToXml(XmlNode rootNode)
        {
            XmlNode customOperatorSetNode = GarviRio.ProfileHelper.GetOrCreateNode("custom_operator_set", rootNode);
            foreach (ProfileField field in CustomFields)
            {
                field.ToXml(customOperatorSetNode);
            } // foreach
        } // FieldsToXml

        /// <summary>
        /// Extracts the scenario from the XML.
        /// </summary>
        /// <param name="xmlDoc">The XML doc.</param>
        private void GetScenarioFromXml(XmlDocument xmlDoc)
        {
            XmlNode scenarioIDNode = xmlDoc.SelectSingleNode("//scenario_id");
            // Throws when scenario_id is missing. An unknown id leaves Scenario null, so
            // PredefinedFields is null afterwards.
            Scenario = ProfileScenarioKnowledge.GetScenarioById(scenarioIDNode.InnerText);
            // if there are external names, apply them
            if (Scenario != null)
            {
                Scenario.ApplyExternalNames(xmlDoc);
            }
        } // GetScenarioFromXml

        /// <summary>
        /// Transforms the scenario into XML.
        /// </summary>
        /// <param name="xmlDoc">The XML doc.</param>
        private void SetScenarioInXml(XmlDocument xmlDoc)
        {
            XmlNode scenarioIDNode = xmlDoc.SelectSingleNode("//scenario_id");
            if (scenarioIDNode == null)
            {
                scenarioIDNode = xmlDoc.CreateElement("scenario_id");
                XmlNode rootNode = xmlDoc.SelectSingleNode("/create_profile");
                rootNode.AppendChild(scenarioIDNode);
            } // if
            // An empty element is written when there is no scenario, so the element is always
            // present for loading.
            scenarioIDNode.InnerText = (Scenario != null && Scenario.ID != null ? Scenario.ID : "");
            // if there are external names, save them in the profile
            if (Scenario != null)
            {
                Scenario.SaveExternalNames(xmlDoc);
            }
        } // SetScenarioInXml

        /// <summary>
        /// Extracts the custom fields from the XML.
        /// </summary>
        /// <param name="xmlDoc">The XML doc.</param>
        private void GetCustomFieldsFromXml(XmlDocument xmlDoc)
        {
            XmlNode fieldsNode = xmlDoc.SelectSingleNode("/create_profile").
                SelectSingleNode("custom_operator_set");
            FieldsFromXml(fieldsNode);
        } // GetCustomFieldsFromXml

        /// <summary>
        /// Transforms the custom fields into XML.
        /// </summary>
        /// <param name="xmlDoc">The XML doc.</param>
        private void SetCustomFieldsInXml(XmlDocument xmlDoc)
        {
            XmlNode rootNode = xmlDoc.SelectSingleNode("/create_profile");
            FieldsToXml(rootNode);
        } // SetCustomFieldsInXml

        /// <summary>
        /// Extracts the format cultures from the XML.
        /// </summary>
        /// <param name="xmlDoc">The XML doc.</param>
        private void GetFormatCulturesFromXml(XmlDocument xmlDoc)
        {
            var formatInterpretationList = xmlDoc.SelectSingleNode("//list[@name=\"FormatInterpretationList\"]");
            if (formatInterpretationList != null)
            {
                // Every child node, including comments or whitespace, if preserved, becomes a
                // culture entry.
                foreach (XmlNode culture in formatInterpretationList)
                {
                    FormatCultures.Add(culture.InnerXml);
                }
            }

            var preferredCulturesCount = xmlDoc.SelectSingleNode("//preferred_cultures_count");
            if (preferredCulturesCount != null)
            {
                // int.Parse throws on non-numeric text and aborts the rest of FromXml.
                PreferredCulturesCount = int.Parse(preferredCulturesCount.InnerText);
            }
        } // GetFormatCulturesFromXml

        /// <summary>
        /// Transforms the format cultures into XML.
        /// </summary>
        /// <param name="xmlDoc">The XML doc.</param>
        private void SetFormatCulturesInXml(XmlDocument xmlDoc)
        {
            if (FormatCultures.Count > 0)
            {
                XmlNode rootNode = xmlDoc.SelectSingleNode("/create_profile");
                XmlNode scenario_parameter_set = GarviRio.ProfileHelper.GetOrCreateNode("scenario_parameter_set", rootNode);
                XmlNode list = GarviRio.ProfileHelper.CreateNode("list", scenario_parameter_set);
                GarviRio.ProfileHelper.AddAttribute("name", "FormatInterpretationList", list);
                for (int i = 0; i < FormatCultures.Count; i++)
                {
                    XmlNode stringItem = GarviRio.ProfileHelper.CreateNode("string", list, FormatCultures[i]);
                    // Each entry is named by its index to record the order of cultures.
                    GarviRio.ProfileHelper.AddAttribute("name", i.ToString(), stringItem);
                }
            }

            if (PreferredCulturesCount > 0)
            {
                XmlNode create_profile_node = xmlDoc.SelectSingleNode("/create_profile");
                XmlNode scenario_parameter_set = GarviRio.ProfileHelper.GetOrCreateNode("scenario_parameter_set", create_profile_node);
                GarviRio.ProfileHelper.CreateNode("preferred_cultures_count", scenario_parameter_set, PreferredCulturesCount.ToString());
            }
        } // SetFormatCulturesInXml

        /// <summary>
        /// Extracts the scenario version from the XML.
        /// </summary>
        /// <param name="xmlDoc">The XML doc.</param>
        private void GetScenarioVersionFromXml(XmlDocument xmlDoc)
        {
            XmlNode scenarioVersionNode = xmlDoc.SelectSingleNode("//scenario_version");
            // The node is required and must be numeric; the template's value parses to 3.
            ScenarioVersion = int.Parse(scenarioVersionNode.InnerText);
        } // GetScenarioVersionFromXml

        /// <summary>
        /// Extracts the profile identifier from the XML.
        /// </summary>
        /// <param name="xmlDoc">The XML doc.</param>
        private void GetIDFromXml(XmlDocument xmlDoc)
        {
            XmlNode IDNode = xmlDoc.SelectSingleNode("//profile_id");
            // Throws when profile_id is missing.
            ID = IDNode.InnerText;
        } // GetIDFromXml

        /// <summary>
        /// Transforms the identifier into XML.
        /// </summary>
        /// <param name="xmlDoc">The XML doc.</param>
        private void SetIDInXml(XmlDocument xmlDoc)
        {
            XmlNode IDNode = xmlDoc.SelectSingleNode("//profile_id");
            IDNode.InnerText = ID;
        } // SetIDInXml

        /// <summary>
        /// Gets the names of the reset fields from the XML.
        /// </summary>
        /// <param name="xmlDoc">The XML doc.</param>
        private void LoadResetFields(XmlDocument xmlDoc)
        {
            XmlNode resetFieldsListNode = xmlDoc.SelectSingleNode("//list[@name=\"ResetFields\"]");
            if (resetFieldsListNode != null)
            {
                // Children are read by inner text, regardless of their element name.
                foreach (XmlNode fieldNameNode in resetFieldsListNode)
                {
                    ResetFieldNames.Add(fieldNameNode.InnerText);
                }
            }
        } // LoadResetFields

        /// <summary>
        /// Transforms the names of the reset fields into XML.
        /// </summary>
        /// <param name="xmlDoc">The XML doc.</param>
        private void WriteResetFields(XmlDocument xmlDoc)
        {
            if (ResetFieldNames.Count > 0)
            {
                XmlNode rootNode = xmlDoc.SelectSingleNode("/create_profile");
                XmlNode actionsNode = GarviRio.ProfileHelper.GetOrCreateNode("actions", rootNode);
                // Reset fields live under actions, outside scenario_parameter_set, but Load finds
                // them by attribute anywhere.
                XmlNode resetFieldsListNode = GarviRio.ProfileHelper.CreateNode("list", actionsNode);
                GarviRio.ProfileHelper.AddAttribute("name", "ResetFields", resetFieldsListNode);
                foreach (string resetFieldName in ResetFieldNames)
                {
                    GarviRio.ProfileHelper.CreateNode("field_name", resetFieldsListNode, resetFieldName);
                }
            }
        } // WriteResetFields
    } // class Profile
} // namespace GarviRio
