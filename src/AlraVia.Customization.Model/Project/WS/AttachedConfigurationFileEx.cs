/*
 * Describes an attached configuration file of one of three known kinds: Adc, Gui or
 * DocumentRouting. When built from a kind, the class looks up the entity type identifier, file
 * name and MIME type for that kind and passes them to the base AttachedFile constructor. Every
 * constructor then calls Init, which installs an XML serializer on the item type. HashKey returns
 * the file name, so instances built from the same kind share a key.
 * GetAttachedConfigurationFileType maps an identifier back to its kind.
 */
namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// Repräsentiert eine angehängte Konfigurationsdatei.
    /// </summary>
    public class AttachedConfigurationFileEx : AttachedFile
    {
        #region Default constructor

        /// <summary>
        /// Initializes a new instance of the AttachedConfigurationFileEx class.
        /// </summary>
        public AttachedConfigurationFileEx() : base()
        {
            Init();
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the AttachedConfigurationFileEx class.
        /// </summary>
        /// <param name="identifier">The identifier of the attached file.</param>
        /// <param name="attachedConfigurationFileType">Type of attached configuration file.</param>
        public AttachedConfigurationFileEx(string identifier, AttachedConfigurationFileType attachedConfigurationFileType)
            : base(identifier, GetEntityTypeIdentifier(attachedConfigurationFileType), GetFileName(attachedConfigurationFileType), GetMimeType(attachedConfigurationFileType))
        {
            Init();
        }

        /// <summary>
        /// Initializes a new instance of the AttachedConfigurationFileEx class.
        /// </summary>
        /// <param name="wsEntity">The source web service entity.</param>
        public AttachedConfigurationFileEx(AlraVia.WSService.WSEntity wsEntity)
            : base(wsEntity)
        {
            Init();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Called last by each constructor, after the base constructor has run.
        /// </summary>
        private void Init()
        {
            // Sets the serializer only when none is present, so a serializer already assigned to
            // the item type is kept.
            if (this.ItemType.Serializer == null)
                this.ItemType.Serializer = new Xml.AttachedConfigurationFileXmlSerializer();
        }

        #endregion

        #region Overwrites

        /// <summary>
        /// Gets an unique key for this objekt.
        /// </summary>
        public override string HashKey
        {
            // The key comes from the file name, not the identifier; for example, a Gui instance
            // built from its kind gets the key "GUIConfig.xml".
            get { return FileName; }
        }

        #endregion

        /// <summary>
        /// Reverses GetEntityTypeIdentifier for the three known identifiers. A null or unknown
        /// string matches no case and yields Undefined, because a switch on a null string falls
        /// through all cases.
        /// </summary>
        public static AttachedConfigurationFileType GetAttachedConfigurationFileType(string entityTypeIdentifier)
        {
            AttachedConfigurationFileType attachedConfigurationFileType = AttachedConfigurationFileType.Undefined;

            switch (entityTypeIdentifier)
            {
                case "nordaza.Customization:ADCProperties":
                    attachedConfigurationFileType = AttachedConfigurationFileType.Adc;
                    break;
                case "nordaza.Customization:GUIConfig":
                    attachedConfigurationFileType = AttachedConfigurationFileType.Gui;
                    break;
                case "nordaza.Customization:DocRouting":
                    attachedConfigurationFileType = AttachedConfigurationFileType.DocumentRouting;
                    break;
            }

            return attachedConfigurationFileType;
        }

        /// <summary>
        /// Undefined, or any kind without a case, leaves the result null, and that null is passed
        /// on to the base constructor.
        /// </summary>
        private static string GetEntityTypeIdentifier(AttachedConfigurationFileType attachedConfigurationFileType)
        {
            string entityTypeIdentifier = null;

            switch (attachedConfigurationFileType)
            {
                case AttachedConfigurationFileType.Adc:
                    entityTypeIdentifier = "nordaza.Customization:ADCProperties";
                    break;
                case AttachedConfigurationFileType.Gui:
                    entityTypeIdentifier = "nordaza.Customization:GUIConfig";
                    break;
                case AttachedConfigurationFileType.DocumentRouting:
                    entityTypeIdentifier = "nordaza.Customization:DocRouting";
                    break;
            }

            return entityTypeIdentifier;
        }

        /// <summary>
        /// Follows the same mapping as GetEntityTypeIdentifier; for example, Adc gives
        /// "ADC.properties". Undefined gives null.
        /// </summary>
        private static string GetFileName(AttachedConfigurationFileType attachedConfigurationFileType)
        {
            string fileName = null;

            switch (attachedConfigurationFileType)
            {
                case AttachedConfigurationFileType.Adc:
                    fileName = "ADC.properties";
                    break;
                case AttachedConfigurationFileType.Gui:
                    fileName = "GUIConfig.xml";
                    break;
                case AttachedConfigurationFileType.DocumentRouting:
                    fileName = "DocRouting.xml";
                    break;
            }

            return fileName;
        }

        /// <summary>
        /// Gui and DocumentRouting both map to "text/xml", while Adc maps to "text/plain".
        /// Undefined gives null.
        /// </summary>
        private static string GetMimeType(AttachedConfigurationFileType attachedConfigurationFileType)
        {
            string mimeType = null;

            switch (attachedConfigurationFileType)
            {
                case AttachedConfigurationFileType.Adc:
                    mimeType = "text/plain";
                    break;
                case AttachedConfigurationFileType.Gui:
                    mimeType = "text/xml";
                    break;
                case AttachedConfigurationFileType.DocumentRouting:
                    mimeType = "text/xml";
                    break;
            }

            return mimeType;
        }
    }
}
