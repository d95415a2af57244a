/*
 * Stores three display texts per language and exposes each as a plain string for the current
 * language. Initialization swaps the inherited identifier validator, registers three archived
 * localized attributes, then adds three derived string attributes with length validators. A read
 * of a derived attribute goes through OnGetDerivedAttributeValue, which picks the text for the
 * current language name from the matching localized attribute. SourceText gives either a display
 * name taken from an external data dictionary identifier or a localized label chosen by
 * SourceType.
 */
using AlraVia.Cafe;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Utilities;
using AlraVia.Cafe.Model.Proxies;

using AlraVia.Customization.Model.Generation;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WSExternal;

namespace AlraVia.Customization.Model.Project.WS
{
    public class AbstractType : AbstractEntity, IType
    {
        #region provide parameterless contructor for attribute-based serialization

        public AbstractType()
        {
        }

        public AbstractType(string identifier, ModelItemState state)
            : base(identifier, state)
        {
        }

        #endregion

        #region IModelItemInternal Members

        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            // The base call runs first so that the Identifier attribute already exists when it is
            // looked up and its validator replaced below.
            base.OnInitAttributes(attributeCollection);

            // replace "Identifier" attribute with the deriving class defined TypeIdentifierValidator
            IModelItemAttribute identifierModelItemAttribute = attributeCollection["Identifier"];
            identifierModelItemAttribute.Validator = new CustType.TypeIdentifierValidator();

            // xml archivable attributes
            AddAttribute(attributeCollection, "ShortDisplayNameEx", typeof(LocalizedString),
                false, PersistenceMode.Archive, new LocalizedString(), false, Accessibility.PublicReadWrite, false, false, true);
            // Each localized attribute starts as a new empty LocalizedString, so its getter does
            // not return null for a fresh item.
            AddAttribute(attributeCollection, "LongDisplayNameEx", typeof(LocalizedString),
                false, PersistenceMode.Archive, new LocalizedString(), false, Accessibility.PublicReadWrite, false, false, true);
            AddAttribute(attributeCollection, "DescriptionEx", typeof(LocalizedString),
                false, PersistenceMode.Archive, new LocalizedString(), false, Accessibility.PublicReadWrite, false, false, true);


            // ShortDisplayName allows at most 40 characters and reports a missing value only as a
            // warning; the flag after the null default is true only when this instance is also an
            // IEntityContainerType.
            GenericModelItemAttributeValidator shortDisplayNameValidator = new GenericModelItemAttributeValidator() { MaxLength = 40, CheckLength = true, CheckMandatoryAsWarning = true };
            AddDerivedAttribute(attributeCollection, "ShortDisplayName", typeof(string), null, this is IEntityContainerType, false, shortDisplayNameValidator);
            // LongDisplayName allows at most 80 characters and, unlike ShortDisplayName, sets no
            // mandatory check.
            GenericModelItemAttributeValidator longDisplayNameValidator = new GenericModelItemAttributeValidator() { MaxLength = 80, CheckLength = true };
            AddDerivedAttribute(attributeCollection, "LongDisplayName", typeof(string), null, false, false, longDisplayNameValidator);
            // Description allows at most 1999 characters, with no mandatory check.
            GenericModelItemAttributeValidator descriptionValidator = new GenericModelItemAttributeValidator { MaxLength = 1999, CheckLength = true };
            AddDerivedAttribute(attributeCollection, "Description", typeof(string), null, false, false, descriptionValidator);
        }

        protected override object OnGetDerivedAttributeValue(IModelItemAttributeInternal modelItemAttribute)
        {
            object result = null;
            // Each derived name maps to its Ex attribute, and the language is looked up on every
            // read, so switching the current language changes the result without changing stored
            // values. Any other name is passed to the base class.
            switch (modelItemAttribute.Name)
            {
                case "ShortDisplayName":
                    result = ShortDisplayNameEx.GetString(LocalizedString.GetCurrentLanguageName());
                    break;
                case "LongDisplayName":
                    result = LongDisplayNameEx.GetString(LocalizedString.GetCurrentLanguageName());
                    break;
                case "Description":
                    result = DescriptionEx.GetString(LocalizedString.GetCurrentLanguageName());
                    break;
                default:
                    result = base.OnGetDerivedAttributeValue(modelItemAttribute);
                    break;
            }

            return result;
        }

        #endregion

        #region IType Members

        public string SourceText
        {
            get
            {
                string sourceText = "";
                // An external identifier takes precedence: SourceType is not consulted at all in
                // that case.
                if (ExternalDataDictionariesUtil.IsExternalIdentifier(this.Identifier))
                {
                    // A dynamic internalized external data dictionary entity type
                    sourceText = ExternalDataDictionariesUtil.ExtractExternalDataDictionaryDisplayName(this.Identifier, false);
                }
                else
                {
                    // SourceType values other than DataDictionary and EOModel leave the empty
                    // string.
                    switch (this.SourceType)
                    {
                        case SourceType.DataDictionary:
                            sourceText = Model.WS.DorraTecWS.GetString("ProjectEntityType.SourceText.DataDictionary");
                            break;
                        case SourceType.EOModel:
                            sourceText = Model.WS.DorraTecWS.GetString("ProjectEntityType.SourceText.EOModel");
                            break;
                        default:
                            break;
                    }
                }
                return sourceText;
            }
        }
        #endregion

        #region derived attribute definition

        /// <summary>
        /// The current-language text of ShortDisplayNameEx, as resolved in
        /// OnGetDerivedAttributeValue; the as cast yields null when the value is not a string.
        /// </summary>
        public string ShortDisplayName
        {
            get { return this.GetAttributeValue("ShortDisplayName") as string; }
            set { this.SetAttributeValue("ShortDisplayName", value); }
        }

        public string LongDisplayName
        {
            get { return this.GetAttributeValue("LongDisplayName") as string; }
            set { this.SetAttributeValue("LongDisplayName", value); }
        }

        public string Description
        {
            get { return this.GetAttributeValue("Description") as string; }
            set { this.SetAttributeValue("Description", value); }
        }
        #endregion

        #region xml archiveable attribute definition

        /// <summary>
        /// Holds the archived text for all languages; ShortDisplayName reads from it, and the as
        /// cast yields null for a value that is not a LocalizedString.
        /// </summary>
        public LocalizedString ShortDisplayNameEx
        {
            get { return this.GetAttributeValue("ShortDisplayNameEx") as LocalizedString; }
            set { this.SetAttributeValue("ShortDisplayNameEx", value); }
        }
        
        public LocalizedString LongDisplayNameEx
        {
            get { return this.GetAttributeValue("LongDisplayNameEx") as LocalizedString; }
            set { this.SetAttributeValue("LongDisplayNameEx", value); }
        }

        public LocalizedString DescriptionEx
        {
            get { return this.GetAttributeValue("DescriptionEx") as LocalizedString; }
            set { this.SetAttributeValue("DescriptionEx", value); }
        }
        #endregion
    }
}
