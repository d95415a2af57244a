using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace DalmeVia.Common
{
    /// <summary>
    /// The country a document type reads documents of: its culture, its name and id, and the
    /// language (name and DSE classifier code, see ProjectManager.DSEClassifiers) the recognition
    /// uses. The countries stand in Countries.xml (embedded), one Country node each.
    /// </summary>
    [Serializable]
    public class Country
    {
        private static XmlDocument countries;

        public string Name { get; set; }
        public string Id { get; set; }

        /// <summary>
        /// The Windows culture of the country, for example "en-GB".
        /// </summary>
        public string Windows { get; set; }

        public string CountryCulture { get; set; }
        public string LanguageName { get; set; }

        /// <summary>
        /// The recognition language's classifier code, for example "44" for England.
        /// </summary>
        public string Drabetix { get; set; }

        /// <summary>
        /// Space separated cultures values are parsed in for a country that stands for several.
        /// </summary>
        public string MultiCountryParseCultures { get; set; }

        /// <summary>
        /// The country node of the culture, or null when Countries.xml has no country of it.
        /// </summary>
        public static XmlNode GetCountryNode(string culture)
        {
            return LoadCountryXML().SelectSingleNode("/Countries/Country[@culture='" + culture + "']");
        }

        /// <summary>
        /// A multi-country item has no node of its own: one is made from the cultures it stands for.
        /// </summary>
        public static XmlNode GetCountryNode(CountryDisplayItem item)
        {
            if (!item.IsMultiCountry)
            {
                return GetCountryNode(item.CountryCulture);
            }
            XmlElement node = LoadCountryXML().CreateElement("Country");
            string first = item.MultiCulture.Split(' ')[0];
            XmlNode firstNode = GetCountryNode(first);
            node.SetAttribute("culture", first);
            node.SetAttribute("name", item.CountryDisplayName);
            node.SetAttribute("id", item.GroupID ?? item.CountryDisplayName);
            node.SetAttribute("language", item.MultiFieldLang ?? firstNode?.Attributes["language"].Value);
            node.SetAttribute("drabetix", firstNode?.Attributes["drabetix"].Value);
            node.SetAttribute("cultures", item.MultiCulture);
            return node;
        }

        public static Country CreateCountry(XmlNode node)
        {
            Country country = new Country();
            country.Windows = node.Attributes["culture"].Value;
            country.CountryCulture = country.Windows;
            country.Name = node.Attributes["name"].Value;
            country.Id = node.Attributes["id"].Value;
            country.LanguageName = node.Attributes["language"].Value;
            country.Drabetix = node.Attributes["drabetix"].Value;
            XmlAttribute cultures = node.Attributes["cultures"];
            country.MultiCountryParseCultures = cultures == null ? country.Windows : cultures.Value;
            return country;
        }

        /// <summary>
        /// The country of the culture; throws when Countries.xml has none.
        /// </summary>
        public static Country GetCountry(string culture)
        {
            XmlNode node = GetCountryNode(culture);
            if (node == null)
            {
                throw new ArgumentException("Unknown country culture '" + culture + "'.");
            }
            return CreateCountry(node);
        }

        public static XmlDocument LoadCountryXML()
        {
            if (countries == null)
            {
                XmlDocument doc = new XmlDocument();
                using (Stream s = typeof(Country).Assembly.GetManifestResourceStream("DalmeVia.Common.Countries.xml"))
                {
                    doc.Load(s);
                }
                countries = doc;
            }
            return countries;
        }
    }
}
