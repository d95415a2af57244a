using System;
using System.Xml;
using System.Collections.Generic;

namespace DrabeTix.Art.Repository.Gui.Retrieval
{
    /// <summary>
    /// Represents the settings for one column in a ResultList.
    /// </summary>
    public abstract class ColumnSettings : ICloneable
    {
        /// <summary>
        /// Name of the column.
        /// </summary>
        /// <remarks>
        /// Use the name to identify a column.
        /// </remarks>
        private string name;

        /// <summary>
        /// Display-Name of the column.
        /// </summary>
        /// <remarks>
        /// Use this name as DisplayText in the ResultSetView.
        /// </remarks>
        private string displayName;

        /// <summary>
        /// Filter as Object e.g. ArtObject or double[].
        /// </summary>
        /// <returns>Returns object which is used as Filter Criteria</returns>
        /// <remarks>Null if not Filter is present or Filter is not valid</remarks>
        internal abstract object Filter();
        
        /// <summary>
        /// Filter as string
        /// </summary>
        /// <returns>Returns filter criteria in string representation</returns>
        internal abstract string FilterAsString();
 
        /// <summary>
        /// Creates a new ColumnSettings-Object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new ColumnsSetting-Object that is a copy of this instance.</returns>
        public abstract object Clone();

        /// <summary>
        /// Serializes the Settings como node of a XMLDocument
        /// </summary>
        /// <param name="parentNode">The parent node of the Settings node.</param>
        public abstract void Serialize(XmlNode parentNode);

        /// <summary>
        /// Deserialize the settings from the given XmlNode.
        /// </summary>
        /// <param name="parentNode">The XmlNode to which the Settings are serialized.</param>
        public abstract void Deserialize(XmlNode parentNode);
        
        /// <summary>
        /// Indicates that this column should be shown.
        /// </summary>
        /// <remarks>
        /// This can be used to implement dynamic columns 
        /// (user can choose what columns are seen at what time)
        /// </remarks>
        private bool show = true;

        /// <summary>
        /// ColumnSettings private constructor.
        /// </summary>
        private ColumnSettings()
        {
        }

        /// <summary>
        /// Gets or sets the name of the column.
        /// </summary>
        /// <remarks>
        /// Use the name to identify a column.
        /// There is no proper checking on PropertyType- or 
        /// PropertyDefinitionName-existance.
        /// </remarks>
        public string Name
        {
            // The setter is protected, so only subclasses can rename a column; Merge below also
            // assigns the backing field directly.
            get { return name; }
            protected set { name = value; }
        }

        /// <summary>
        /// Gets or sets the display-name of the column.
        /// </summary>
        /// <remarks>
        /// Use this name as DisplayText in the ResultSetView.
        /// </remarks>
        public string DisplayName
        {
            get { return displayName; }
            protected set { displayName = value; }
        }

        /// <summary>
        /// Gets or sets the show column property.
        /// </summary>
        public bool Show
        {
            get { return show; }
            set { show = value; }
        }


        /// <summary>
        /// Creates a new ColumnDefinition instance.
        /// </summary>
        /// <param name="name">The column-name to display.</param>
        /// <param name="dictionary">
        /// A dictionary key-value pairs where key is the internal name used
        /// to identify a PropertyDefinition ('88' for Title) and value is the 
        /// PropertyDefinitionName-text from the resultset (e.g. 'Header' for Title)
        /// </param>
        protected ColumnSettings(string name, Dictionary<string, string> dictionary)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name",
                    "Name of ResultSet-Column must not be NULL");
            }
            else if (name.Length == 0)
            {
                throw new ArgumentOutOfRangeException("name",
                    "Name of ResultSet-Column must not be empty");
            }
            
            this.name = name;
            // The dictionary is optional. Without it, or without a matching key, the display name
            // is the internal name, e.g. name "88" with no entry displays as "88".
            if (dictionary != null && dictionary.ContainsKey(name))
            {
                displayName = dictionary[name];
            }
            else
            {
                displayName = name;
            }
        }

        /// <summary>
        /// Creates a new ColumnDefinition instance.
        /// </summary>
        /// <param name="name">The column-name to display.</param>
        /// <param name="displayName">The display-name of the column.</param>
        protected ColumnSettings(string name, string displayName)
        {
            // This overload is stricter than the dictionary one: the display name must also be
            // non-null and non-empty.
            if (name == null)
            {
                throw new ArgumentNullException("name",
                    "Name of ResultSet-Column must not be NULL");
            }
            else if (name.Length == 0)
            {
                throw new ArgumentOutOfRangeException("name",
                    "Name of ResultSet-Column must not be empty");
            }

            if (displayName == null)
            {
                throw new ArgumentNullException("displayName",
                    "Display-Name of Column must not be NULL");
            }
            else if (displayName.Length == 0)
            {
                throw new ArgumentOutOfRangeException("displayName",
                    "Display-Name of Column must not be empty");
            }
            
            this.name = name;
            this.displayName = displayName;
        }

        /// <summary>
        /// Merges another instance of ColumnSettings with this one.
        /// </summary>
        /// <param name="newSettings">The column-settings to merge with.  Must not be NULL.</param>
        /// <returns>Returns TRUE if something merged into this instance otherwise FALSE if equivalent</returns>
        public virtual bool Merge(ColumnSettings newSettings)
        {
            if (newSettings == null)
            {
                throw new ArgumentNullException("newSettings");
            }

            // Only name and visibility are merged. displayName is never taken from newSettings,
            // and subclasses add their own fields by overriding.
            bool changed = false;
            // CompareTo is culture-sensitive, so names that differ only in ways the culture treats
            // as equal count as unchanged.
            if (name.CompareTo(newSettings.name) != 0)
            {
                name = newSettings.name;
                changed = true;
            }

            if (show != newSettings.show)
            {
                show = newSettings.show;
                changed = true;
            }

            return changed;
        }
    
        /// <summary>
        /// Gets XML-save version of provided name.
        /// </summary>
        /// <param name="name">Caption to get XML-save version for.</param>
        /// <returns>Returns XML-save version of the provided caption.</returns>
        public static string GetXmlCompatibleName(string name)
        {
            if (name == null )
            {
                throw new ArgumentNullException("name");
            }

            // The degree sign is replaced with "_._" so the name can be stored in XML;
            // GetInternalFromXmlCompatibleName reverses this. Example: "Temp°C" becomes
            // "Temp_._C".
            return XmlConvert.EncodeLocalName(name
                .Replace("°", "_._"));
        }
     
        /// <summary>
        /// Gets the caption from XML-save version.
        /// </summary>
        /// <param name="name">Caption to convert.</param>
        /// <returns>Returns the "displayable" version of the provided XML-save name.</returns>
        public static string GetInternalFromXmlCompatibleName(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            // Every "_._" becomes a degree sign, so a name that already contained "_._" does not
            // survive a round trip unchanged.
            return XmlConvert.DecodeName(name)
                .Replace("_._", "°");
        }
	}
}
