/*
 * Binds locale strings to "ShortDisplayName/Locale" elements and merges a LocalizedString into a
 * collection of them. Each language in the LocalizedString either updates the matching entry or
 * gets a new one added. Entries for languages the LocalizedString lacks stay untouched.
 */
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;
using System.Collections;
using System.Xml;

namespace AlraVia.Customization.Model.DataDict.WSExternal
{
   internal class ExternalShortDisplayNameLocaleString : ExternalLocaleString
   {
      public ExternalShortDisplayNameLocaleString()
         : base("ShortDisplayName/Locale")
      {
      }

      public ExternalShortDisplayNameLocaleString(System.Xml.XmlNode xmlNode)
         : base("ShortDisplayName/Locale", xmlNode)
      {
      }

      public ExternalShortDisplayNameLocaleString(string nodeName, System.Xml.XmlNode node)
         : base(nodeName, node)
      {
      }

      public static void UpdateExternalLocaleStrings(IModelItemCollection externalLocaleStrings, LocalizedString localizedString)
      {
         IDictionary strings = localizedString.Strings;
         // Example: entries "en" and "de" merged with strings "en" and "fr" leave "de" as it was,
         // overwrite the "en" text and add "fr".
         foreach (string language in strings.Keys)
         {
            // Search for locale entry
            ExternalShortDisplayNameLocaleString localeString = null;

            // A linear search by Language. Every element must be an
            // ExternalShortDisplayNameLocaleString, or the cast throws.
            foreach (ExternalShortDisplayNameLocaleString tmpLocaleString in externalLocaleStrings)
            {
               if (tmpLocaleString.Language == language)
               {
                  localeString = tmpLocaleString;
                  break;
               }
            }
            if (localeString == null)
            {
               localeString = new ExternalShortDisplayNameLocaleString();
               localeString.Language = language;

               externalLocaleStrings.Add(localeString);
            }

            localeString.Text = (string)strings[language];
         }
      }
   }
}
