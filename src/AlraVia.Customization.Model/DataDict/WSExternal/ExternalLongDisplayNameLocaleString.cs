/*
 * Locale string stored under the "LongDisplayName/Locale" node path. It comes with a helper that
 * copies the texts of a LocalizedString into a collection of such items.
 */
using System.Xml;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.DataDict.WSExternal
{
    internal class ExternalLongDisplayNameLocaleString : ExternalLocaleString
    {
		#region Constructor
        public ExternalLongDisplayNameLocaleString()
			:
			base("LongDisplayName/Locale")
		{}

		public ExternalLongDisplayNameLocaleString(XmlNode xmlNode)
			:
			base("LongDisplayName/Locale", xmlNode)
		{}

		public ExternalLongDisplayNameLocaleString(string nodeName, XmlNode node)
			:
			base(nodeName, node)
		{}
        #endregion
        #region Public static methods
        /// <summary>
        /// Merges by language. For each language in the localized string, the first item with that
        /// Language gets the new Text, and a new item is created and added when none matches. Items
        /// for languages not in the dictionary are left unchanged. Every item in the collection
        /// must be of this type, or the inner foreach cast throws. Example: a collection holding
        /// en, with strings for en and de, updates en and adds de.
        /// </summary>
        public static void UpdateExternalLocaleStrings(
            IModelItemCollection externalLocaleStrings, LocalizedString localizedString)
        {
            System.Collections.IDictionary localeStrings = localizedString.Strings;
            
            foreach (string languageCode in localeStrings.Keys)
            {
                ExternalLongDisplayNameLocaleString externalLocaleString = null;
                
                foreach (ExternalLongDisplayNameLocaleString existingLocaleString
                            in externalLocaleStrings)
                {
                    if (existingLocaleString.Language == languageCode)
                    {
                        externalLocaleString = existingLocaleString;
                        break;
                    }
                }

                if (externalLocaleString == null)
                {
                    externalLocaleString = new ExternalLongDisplayNameLocaleString();
                    externalLocaleString.Language = languageCode;
                    externalLocaleStrings.Add(externalLocaleString);
                }
                
                externalLocaleString.Text = (string) localeStrings[languageCode];
            }
        }
        #endregion
    }
}
