using System;
using System.Collections;
using System.Xml;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;
using AlraVia.Cafe.Model.DataDict;

namespace AlraVia.Customization.Model.DataDict.WSExternal
{
	/// <summary>
	/// This class represents the data in a Locale element.
	/// The intent of this class is to model data in an external locale string resource.
	/// A collection of these objects holds one for each interface language.
	/// Each piece of data is an attribute with the same name as the XML element/attribute.
	/// Then you can access them with the GetAttributeValue() and SetAttributeValue() methods.
	/// </summary>
	class ExternalLocaleString : XmlModelItem, ILocaleString
	{
		public ExternalLocaleString(String nodeName) : base(nodeName)
		{
		}

		public ExternalLocaleString(String nodeName, XmlNode node) : base(nodeName, node)
		{
		}

		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			base.OnInitAttributes (attributeCollection);
			
			AbstractAttribute a;
			
			// Identifier: not persisted, its value is the language
			a = base.AddAttribute(attributeCollection, ATTR_IDENTIFIER, true);
			// Not persisted because its value is derived from Language and never read from the XML
			// node.
			a.IsPersistent = false;
			a.Accessibility = Accessibility.Required;

			// Text: the actual localized value
			a = base.AddXmlAttribute(attributeCollection, ATTR_TEXT);
			a.Accessibility = Accessibility.Required;
			a.IsPersistent = true;
			// A new entry starts with empty text rather than null until Text is set.
			a.InitialValue = "";

			// Language: the language code for the value
			a = base.AddXmlAttribute(attributeCollection, ATTR_LANGUAGE, XML_ATTR_LANGUAGE);
			a.Accessibility = Accessibility.Required;
			a.IsPersistent = true;
			a.InitialValue = "";
		}

		//=================================================================================//
		// Read the values of attributes that are not taken from the XML source
		//=================================================================================//

		protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute,
			IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
		{
			// Identifier is never stored in XML; it is read back as the Language, so each entry is
			// identified by its language code.
			if (modelItemAttribute.SourceName == ATTR_IDENTIFIER)
			{
				return Language;
			}
			return base.OnReadAttributeValueFromSource (modelItemAttribute,
				modelItemCollection, readAttributeValueMode);
		}
		
		//=================================================================================//
		// ILocaleString Members
		// These are to implement the ILocaleString interface.
		//=================================================================================//
		public String Language
		{
			get { return (String)(GetAttributeValue(ATTR_LANGUAGE)); }
			set { SetAttributeValue(ATTR_LANGUAGE, value); }
		}

		public String Text
		{
			get { return (String)(GetAttributeValue(ATTR_TEXT)); }
			set { SetAttributeValue(ATTR_TEXT, value); }
		}

		//=================================================================================//
		// More ILocaleString Members
		// These are to provide a helper interface for users of ILocaleString
		//=================================================================================//
		public static String GetLocalizableText(AbstractModelItem abstractModelItem, String attributeName)
		{
			// Stays empty when the attribute is not an entry collection or no entry matches the
			// current language.
			String result = "";
			String currentLanguage = LocalizedString.GetCurrentLanguageName();
			
			XmlModelItemCollectionValue modelItemCollectionValue = abstractModelItem.Attributes[attributeName] as XmlModelItemCollectionValue;
			if (modelItemCollectionValue != null)
			{
				IModelItemCollection<ILocaleString> localeStrings = modelItemCollectionValue.Value as IModelItemCollection<ILocaleString>;
				// The first entry with the current language wins; any later entry with the same
				// language is ignored.
				foreach (ExternalLocaleString myLocaleString in localeStrings)
				{
					if (myLocaleString.Language == currentLanguage)
					{
						result = myLocaleString.Text;
						break;
					}
				}
			}
			return result;
		}
		public static void SetLocalizableText(AbstractModelItem abstractModelItem, String attributeName, String attributeNameEx, String text)
		{
			ExternalLocaleString myLocaleString = null;
			String currentLanguage = LocalizedString.GetCurrentLanguageName();
			
			// The entries are looked up under attributeNameEx, while the plain text goes to
			// attributeName below, so callers pass both names.
			XmlModelItemCollectionValue modelItemCollectionValue = abstractModelItem.Attributes[attributeNameEx] as XmlModelItemCollectionValue;
			if (modelItemCollectionValue != null)
			{
				IModelItemCollection<ILocaleString> localeStrings = modelItemCollectionValue.Value as IModelItemCollection<ILocaleString>;
				// The first entry with the current language is updated; any others with that
				// language keep their old text.
				foreach (ExternalLocaleString s in localeStrings)
				{
					if (s.Language == currentLanguage)
					{
						myLocaleString = s;
						break;
					}
				}
				if (myLocaleString == null)
				{
					// Didn't find matching interface language, so need to create more locales
					if (attributeNameEx == ATTR_SHORT_DISPLAY_NAME_EX)
					{
						myLocaleString = new ExternalShortDisplayNameLocaleString();
					}
					else if (attributeNameEx == ATTR_LONG_DISPLAY_NAME_EX)
					{
						myLocaleString = new ExternalLongDisplayNameLocaleString();
					}
					else if (attributeNameEx == ATTR_DESCRIPTION_EX)
					{
						myLocaleString = new ExternalDescriptionLocaleString();
					}
					// The new entry gets the current language so a later lookup for the same
					// language finds it instead of adding a duplicate.
					myLocaleString.Language = currentLanguage;
					((IModelItemCollection)localeStrings).Add(myLocaleString);
				}
				
				// Update the locale string
				myLocaleString.Text = text;

				// Update the string attribute
				XmlSingleValue xmlSingleValue = abstractModelItem.Attributes[attributeName] as XmlSingleValue;
				if (xmlSingleValue != null)
				{
					xmlSingleValue.Value = text;
				}
			}
		}

		/// <summary>
		/// Builds one multi-language string with a pair for each entry's language and text.
		/// </summary>
		public static LocalizedString ConvertToLocalizedString(IModelItemCollection externalLocaleStrings)
		{
			LocalizedString result = new LocalizedString();
			
			foreach (ExternalLocaleString externalLocaleString in externalLocaleStrings)
			{
				result.SetString(externalLocaleString.Language, externalLocaleString.Text);
			}

			return result;
		}

		public const String NODE_DESCRIPTION_LOCALE	= "Description/Locale";

		public const String XML_ATTR_LANGUAGE			= "language";

		public const String ATTR_IDENTIFIER = "Identifier";
		public const String ATTR_SHORT_DISPLAY_NAME_EX = "ShortDisplayNameEx";
		public const String ATTR_LONG_DISPLAY_NAME_EX = "LongDisplayNameEx";
		public const String ATTR_DESCRIPTION_EX = "DescriptionEx";

		public const String ATTR_LANGUAGE = "Language";	// ILocaleString attribute
		public const String ATTR_TEXT = "Text";				// ILocaleString attribute

	}

	/// <summary>
	/// This class represents the data in a Description Locale element.
	/// The intent of this class is to model data in an external description string resource.
	/// A collection of these objects holds one for each interface language.
	/// Each piece of data is an attribute with the same name as the XML element/attribute.
	/// Then you can access them with the GetAttributeValue() and SetAttributeValue() methods.
	/// </summary>
	class ExternalDescriptionLocaleString : ExternalLocaleString
	{
		public ExternalDescriptionLocaleString() : base(NODE_DESCRIPTION_LOCALE)
		{
		}

		public ExternalDescriptionLocaleString(XmlNode xmlNode) : base(NODE_DESCRIPTION_LOCALE, xmlNode)
		{
		}
		public ExternalDescriptionLocaleString(String nodeName, XmlNode xmlNode) : base(nodeName, xmlNode)
		{
		}

		public static void UpdateExternalLocaleStrings(IModelItemCollection externalLocaleStrings, LocalizedString localizedString)
		{
			IDictionary locs = localizedString.Strings;
			// Languages missing from localizedString leave their existing entries untouched, so
			// this adds and updates but never removes.
			foreach (String language in locs.Keys)
			{
				ExternalDescriptionLocaleString myLocalizedString = null;

				// Every item in the collection must be an ExternalDescriptionLocaleString, or the
				// cast in this loop throws.
				foreach (ExternalDescriptionLocaleString s in externalLocaleStrings)
				{
					if (s.Language == language)
					{
						myLocalizedString = s;
						break;
					}
				}
				if (myLocalizedString == null)
				{
					// A language with no entry yet gets a new description entry. For example, a
					// "de" text with no "de" entry adds one.
					myLocalizedString = new ExternalDescriptionLocaleString();
					myLocalizedString.Language = language;
					externalLocaleStrings.Add(myLocalizedString);
				}
				myLocalizedString.Text = (String)locs[language];
			}
		}
	}
}
