using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace GarviRio
{
    /// <summary>
    /// Provides information about available culture infos for IEE.
    /// </summary>
    public class ProfileCultureKnowledge
    {
        /// <summary>
        /// Holds only the listed cultures that the runtime could resolve, in list order.
        /// </summary>
        private static List<CultureInfo> cultures;

        /// <summary>
        /// Static constructor.
        /// </summary>
        static ProfileCultureKnowledge()
        {
            string[] allcultures = IXRARIX.Base.FormatInterpretationList.formatInterpretationList;

            // Unresolvable culture names are dropped silently, so indexes here need not match the
            // source list.
            cultures = new List<CultureInfo>(allcultures.Length);
            foreach (string culture in allcultures)
            {
                CultureInfo cultureInfo = GetCultureInfo(culture);
                if (cultureInfo != null)
                {
                    cultures.Add(cultureInfo);
                }
            }
        }

        /// <summary>
        /// Gets the cultures.
        /// </summary>
        /// <value>
        /// The cultures.
        /// </value>
        public static CultureInfo[] Cultures
        {
            get
            {
                // A copy is returned, so callers cannot change the cached list.
                return cultures.ToArray();
            }
        }

        /// <summary>
        /// Gets the default.
        /// </summary>
        /// <value>
        /// The default.
        /// </value>
        public static CultureInfo Default
        {
            get
            {
                // Throws when no culture resolved, including when the first listed entry fails,
                // since the next one then moves into slot 0.
                return cultures[0];
            }
        }

        /// <summary>
        /// Gets the current culture.
        /// </summary>
        /// <returns></returns>
        public static CultureInfo GetCurrentCulture()
        {
            // Falls back to the default when the current culture is not in the supported list.
            return GetCultureById(CultureInfo.CurrentCulture.Name) ?? Default;
        }

        /// <summary>
        /// Gets the culture by id.
        /// </summary>
        /// <param name="cultureID">The culture identifier.</param>
        /// <returns></returns>
        public static CultureInfo GetCultureById(string cultureID)
        {
            // Exact, case-sensitive name match; returns null when not found.
            return cultures.Find(x => x.Name == cultureID);
        }

        /// <summary>
        /// Gets the culture information.
        /// </summary>
        /// <param name="cultureID">The culture identifier.</param>
        /// <returns></returns>
        private static CultureInfo GetCultureInfo(string cultureID)
        {
            try
            {
               // Returns null instead of throwing for names the runtime does not know.
               return CultureInfo.GetCultureInfo(cultureID);
            }
            catch
            {
                return null;
            }
        }
    }


    /// <summary>
    /// Represents a field (column) of a profile table.
    /// </summary>
    public class ProfileField
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileField"/> class.
        /// </summary>
        public ProfileField()
        {
            Name = string.Empty;
            Type = ProfileFieldType.Default;
            Custom = false;
            ExternalName = string.Empty;
        } // constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileField" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        /// <param name="custom">The custom.</param>
        /// <param name="externalName">Name of the external.</param>
        public ProfileField(string name, ProfileFieldType type, bool custom, string externalName)
        {
            Name = name;
            Type = type;
            Custom = custom;
            ExternalName = externalName;
        } // constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileField"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        /// <param name="custom">if set to <c>true</c> [custom].</param>
        /// <param name="externalName">Name of the external.</param>
        /// <param name="noofsentences">The noofsentences.</param>
        /// <param name="percentage">The percentage.</param>
        public ProfileField(string name, ProfileFieldType type, bool custom, string externalName, string noofsentences,string percentage)
        {
            Name = name;
            Type = type;
            Custom = custom;
            ExternalName = externalName;
            NoofSentences = noofsentences;
            Percentage = percentage;
        } // constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileField" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        /// <param name="custom">if set to <c>true</c> [custom].</param>
        /// <param name="externalName">Name of the external.</param>
        public ProfileField(string name, ProfileFieldTypeEnum type, bool custom, string externalName)
            : this(name, new ProfileFieldType(type), custom, externalName)
        { } // constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileField"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        /// <param name="custom">if set to <c>true</c> [custom].</param>
        public ProfileField(string name, ProfileFieldType type, bool custom)
            : this(name, type, custom, string.Empty)
        { } // constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileField"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        /// <param name="custom">if set to <c>true</c> [custom].</param>
        public ProfileField(string name, ProfileFieldTypeEnum type, bool custom)
            : this(name, new ProfileFieldType(type), custom, string.Empty)
        { } // constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileField"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        public ProfileField(string name, ProfileFieldTypeEnum type)
            : this(name, type, false, string.Empty)
        { } // constructor

        /// <summary>
        /// Gets or sets the name of the field.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public ProfileFieldType Type { get; set; }

        /// <summary>
        /// Gets or sets the external name.
        /// </summary>
        /// <value>
        /// The external name.
        /// </value>
        public string ExternalName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ProfileField"/> is custom.
        /// </summary>
        /// <value>
        ///   <c>true</c> if custom; otherwise, <c>false</c>.
        /// </value>
        public bool Custom { get; set; }

        /// <summary>
        /// Gets or sets the percentage.
        /// </summary>
        /// <value>
        /// The percentage.
        /// </value>
        public string Percentage { get; set; }

        /// <summary>
        /// Gets or sets the noofsentences.
        /// </summary>
        /// <value>
        /// The noofsentences.
        /// </value>
        public string NoofSentences { get; set; }

        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        /// <value>
        /// The parent.
        /// </value>
        public ProfileField Parent { get; set; }

        /// <summary>
        /// Initializes this ProfileField from the specified XML node.
        /// </summary>
        /// <param name="fieldNode">The field node.</param>
        public virtual void FromXml(XmlNode fieldNode)
        {
            string name = ProfileHelper.GetNodeText("operator_name", fieldNode);
            string type = ProfileHelper.GetNodeText("operator_type", fieldNode);

            // Both name and type must be present, otherwise the field keeps its defaults and the
            // callers drop it for its empty name.
            if ((name.Length > 0) && (type.Length > 0))
            {
                Name = name;
                // Enum.Parse is case-sensitive here and throws on an unknown type name.
                Type = new ProfileFieldType((ProfileFieldTypeEnum)Enum.Parse(typeof(ProfileFieldTypeEnum), type));
                // Anything read from XML is treated as custom.
                Custom = true;
                string externalName = ProfileHelper.GetNodeText("operator_extname", fieldNode);

                ExternalName = externalName.Length > 0 ? externalName : string.Empty;
                Percentage = ProfileHelper.GetNodeText("percentage", fieldNode);
                NoofSentences = ProfileHelper.GetNodeText("no_of_sentences", fieldNode);
                                
            }
        } // FromXml()

        /// <summary>
        /// Transforms this ProfileField into its XML representation.
        /// </summary>
        /// <param name="fieldsNode">The fields node.</param>
        /// <returns></returns>
        public virtual XmlNode ToXml(XmlNode fieldsNode)
        {
            XmlNode fieldNode = ProfileHelper.CreateNode("custom_operator", fieldsNode);
            ProfileHelper.CreateNode("operator_name", fieldNode, Name);
            ProfileHelper.CreateNode("operator_type", fieldNode, Type.Type.ToString());

            if (ExternalName.Length > 0)
            {
                ProfileHelper.CreateNode("operator_extname", fieldNode, ExternalName);
            }

            if(!string.IsNullOrEmpty(NoofSentences))
            {
                ProfileHelper.CreateNode("no_of_sentences", fieldNode, NoofSentences.ToString());
            }

            if (!string.IsNullOrEmpty(Percentage) )
            {
                ProfileHelper.CreateNode("percentage", fieldNode, Percentage.ToString());
            }

            return fieldNode;
        } // ToXml()

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return Name + " : " + Type?.ToString();
        } // ToString()

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            ProfileField f = obj as ProfileField;
            // Equality ignores Percentage, NoofSentences, Parent and subfields.
            return (f != null && this.Name == f.Name && this.Type.Type == f.Type.Type && this.Custom == f.Custom && this.ExternalName == f.ExternalName);
        } // Equals()

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // The hash stays reference-based while Equals is value-based, so equal fields can hash
            // differently in hashed collections.
            return base.GetHashCode();
        } // GetHashCode()
    } // class ProfileField
} // namespace GarviRio
