using System;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Model.Project.WS

{
    /// <summary>
    /// A localization configuration file.
    /// </summary>
    public class AttachedLocalizationFile : AttachedConfigurationFile, IAttachedLocalizationFile
    {
        #region IAbstractModelItem

        private const string AttrNameLanguageCode = "LanguageCode";

        private readonly string DmsPtLanguage = ImplConstants.DmsPtLanguage;

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AttachedLocalizationFile"/> class.
        /// </summary>
        public AttachedLocalizationFile ()
        {
        }

  
        /// <summary>
        /// Initializes a new instance of the <see cref="AttachedLocalizationFile"/> class.
        /// </summary>
        /// <param name="projectEntityInternal"><see cref="IProjectEntityInternal"/>.</param>
        public AttachedLocalizationFile ( IProjectEntityInternal projectEntityInternal ):
            base ( projectEntityInternal )
        {

        }

        #endregion

        #region IModelItem implementation
        /// <summary>
        /// Gets value identifier that can be used as a hash key.
        /// </summary>
        public override string HashKey
        {
            get
            {
                // The language code doubles as the hash key, so two localization files with the
                // same code collide in any keyed collection.
                return LanguageCode;
            }
        }
       
        /// <summary>
        /// Initializes the <see cref="AttachedConfigurationFile"/>'s attributes.
        /// </summary>
        /// <param name="attributeCollection">The attribute collection.</param>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            // The base attributes are registered first; the language code is then added on top of
            // them.
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute attribute = AddAttribute(attributeCollection, AttrNameLanguageCode);
            attribute.IsPersistent = true;
            attribute.Accessibility = Accessibility.ReadWrite;
            // A new localization file defaults to "en" until a code is set; the validator checks
            // any value assigned later.
            attribute.InitialValue = "en";
            attribute.Validator = new AttachedLocalizationFileEx.AttachedLocalizationFileLanguageCodeValidator();
           
        }

        #endregion

        #region IAttachedConfigurationFile implementation
        public string LanguageCode
        {
            get
            {
                   return GetAttributeValue(AttrNameLanguageCode) as String;
            }
           set
            {
                   SetAttributeValue(AttrNameLanguageCode, value);
            }
        }

        /// <summary>
        /// Reads the value of the <see cref="IModelItemAttribute"/> from its source.
        /// </summary>
        /// <param name="modelItemAttribute"><see cref="IModelItemAttribute"/>.</param>
        /// <param name="modelItemCollection"><see cref="IModelItemCollection"/>.</param>
        /// <param name="readAttributeValueMode"><see cref="ReadAttributeValueMode"/>.</param>
        /// <returns>The attribute's value.</returns>
        protected override object OnReadAttributeValueFromSource ( IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode )
        {
            object value = null;
            switch ( modelItemAttribute.SourceName )
            {

                case AttrNameLanguageCode:
                    // The language code is stored as a property of the project entity under the
                    // key from DmsPtLanguage rather than in the file's own attributes, so reading
                    // goes through the entity's property set.
                    value = ((IPropertySetInternal)EntityProjectObjectInternal).getProperty(DmsPtLanguage);
                    break;
                default:
                    value = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }           
            return value;
        }
        /// <summary>
        /// Writes the value of the <see cref="IModelItemAttribute"/> to its source.
        /// </summary>
        /// <param name="modelItemAttribute"><see cref="IModelItemAttribute"/>.</param>
        /// <param name="val">Object.</param>
        protected override void OnWriteAttributeValueToSource ( IModelItemAttribute modelItemAttribute, object val )
        {
            if (modelItemAttribute.SourceName == AttrNameLanguageCode )
            {          
                ((IPropertySetInternal)EntityProjectObjectInternal).setProperty(DmsPtLanguage, val);
                return;
            }
            base.OnWriteAttributeValueToSource(modelItemAttribute, val);
        }

        #endregion
    }
}
