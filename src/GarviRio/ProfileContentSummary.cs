using System.Xml;

namespace GarviRio
{
    /// <summary>
    /// Represents the predefined  ProfileContentSummary field within a Profile.
    /// </summary>
    public class ProfileContentSummary : ProfileListField
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileContentSummary"/> class.
        /// </summary>
        public ProfileContentSummary()
            : base(null, new ProfileFieldType(ProfileFieldTypeEnum.contentsummery), false, null)
        { } // constrcutor

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileContentSummary"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="custom">if set to <c>true</c> [custom].</param>
        /// <param name="externalName">Name of the external.</param>
        /// <param name="columns">The columns.</param>
        public ProfileContentSummary(string name, bool custom, string externalName,
            ProfileField[] columns)
            : base(name, ProfileFieldTypeEnum.contentsummery, custom, externalName, columns)
        { } // constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileContentSummary"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="custom">if set to <c>true</c> [custom].</param>
        /// <param name="columns">The columns.</param>
        public ProfileContentSummary(string name, bool custom, ProfileField[] columns)
            : base(name, ProfileFieldTypeEnum.contentsummery, custom, string.Empty, columns)
        { } // constructor

        /// <summary>
        /// Create from XML.
        /// </summary>
        /// <param name="tableNode">The table node.</param>
        public override void FromXml(XmlNode tableNode)
        {
            // The base reads the field's own name, type and external name before the subfields are
            // read from custom_operator_set.
            base.FromXml(tableNode);

            var subFieldElements = tableNode.SelectNodes("custom_operator_set/custom_operator");

            if (subFieldElements != null)
            {
                foreach (XmlNode subFieldElement in subFieldElements)
                {
                    // Parent is set before FromXml so the subfield is linked to this summary while
                    // it is read.
                    ProfileField subField = new ProfileField() { Parent = this };
                    subField.FromXml(subFieldElement);

                    //p-201, if not fileds related, do not add 
                    if (subField.Name != string.Empty)
                    {
                        SubFields.Add(subField);
                    }
                }
            }
        }

        /// <summary>
        /// Transform to XML.
        /// </summary>
        /// <param name="fieldsNode">The fields node.</param>
        /// <returns></returns>
        public override XmlNode ToXml(XmlNode fieldsNode)
        {
            XmlNode self = base.ToXml(fieldsNode);
            // Subfields are written under the node the base created, mirroring the path FromXml
            // reads them from.
            XmlNode setNode = GarviRio.ProfileHelper.GetOrCreateNode("custom_operator_set", self);

            foreach (ProfileField subField in SubFields)
            {
                subField.ToXml(setNode);
            }
            return self;
        }
    }
}
