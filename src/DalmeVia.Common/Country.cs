using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace DalmeVia.Common
{
    /// <summary>
    /// The country a document type reads documents of: its name and id, its culture, and the
    /// language (name and DSE classifier code, see ProjectManager.DSEClassifiers) the recognition
    /// uses. The countries stand in Country.xml (embedded), one Country node each, as this class
    /// serialises.
    /// </summary>
    [Serializable]
    public class Country
    {
        private static XmlDocument countries;
        private string multiCountryParseCultures;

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
        /// Space separated cultures values are parsed in; a country of one culture parses in its
        /// own.
        /// </summary>
        public string MultiCountryParseCultures
        {
            get { return string.IsNullOrEmpty(multiCountryParseCultures) ? Windows : multiCountryParseCultures; }
            set { multiCountryParseCultures = value; }
        }

        /// <summary>
        /// The culture the country's own texts are in (its Windows culture).
        /// </summary>
        [XmlIgnore]
        public string BaseCulture { get { return Windows; } }

        /// <summary>
        /// The space separated cultures documents are received in (MultiCountryParseCultures).
        /// </summary>
        [XmlIgnore]
        public string ReceivingCultures { get { return MultiCountryParseCultures; } }

        /// <summary>
        /// The currencies documents of the country are written in, as the currency translation saves them.
        /// </summary>
        public List<Currency> Currencies { get; set; } = new List<Currency>();

        /// <summary>
        /// The country's VAT rates, which its invoice application strategy hands its document type; none
        /// where Country.xml lists none.
        /// </summary>
        public List<decimal> VatRates { get; set; } = new List<decimal>();

        /// <summary>
        /// The countries of Country.xml as display items (name and Windows culture), in the file's order.
        /// </summary>
        public static CountryDisplayItem[] CountryDisplayList
        {
            get
            {
                List<CountryDisplayItem> items = new List<CountryDisplayItem>();
                foreach (XmlNode node in LoadCountryXML(false).SelectNodes("/CountryData/Country"))
                {
                    items.Add(new CountryDisplayItem(node.SelectSingleNode("Name").InnerText, node.SelectSingleNode("Windows").InnerText));
                }
                return items.ToArray();
            }
        }

        /// <summary>
        /// The country node of the culture, or null when Country.xml has no country of it.
        /// </summary>
        public static XmlNode GetCountryNode(string culture)
        {
            return LoadCountryXML().SelectSingleNode("/CountryData/Country[Windows='" + culture + "']");
        }

        /// <summary>
        /// A multi-country item has no node of its own: one is made from the cultures it stands for,
        /// in the language of the first of them.
        /// </summary>
        public static XmlNode GetCountryNode(CountryDisplayItem item)
        {
            if (!item.IsMultiCountry)
            {
                return GetCountryNode(item.CountryCulture);
            }
            Country first = GetCountry(item.MultiCulture.Split(' ')[0]);
            Country country = new Country
            {
                Name = item.CountryDisplayName,
                Id = item.GroupID ?? item.CountryDisplayName,
                Windows = first.Windows,
                CountryCulture = first.CountryCulture,
                LanguageName = item.MultiFieldLang ?? first.LanguageName,
                Drabetix = first.Drabetix,
                MultiCountryParseCultures = item.MultiCulture
            };
            XmlDocument doc = new XmlDocument();
            using (XmlWriter writer = doc.CreateNavigator().AppendChild())
            {
                new XmlSerializer(typeof(Country)).Serialize(writer, country);
            }
            return doc.DocumentElement;
        }

        /// <summary>
        /// A field's visibility that a country sets, as a FieldVisibility/Field element of its node
        /// in Country.xml holds it (attributes Name and Visible).
        /// </summary>
        public class Visibility
        {
            public string Name;
            public bool visibility;
        }

        /// <summary>
        /// A field's display name that a country sets, as a FieldSettings/Field element of its node in
        /// Country.xml holds it (attributes type, Name, Sub and Display).
        /// </summary>
        public class FieldSettings
        {
            public string type;
            public string Name;
            public string Sub;
            public string Display;
        }

        /// <summary>
        /// The field visibilities of the countries of the cultures (a space-separated list), in
        /// their order; none for a culture Country.xml does not hold.
        /// </summary>
        public static List<Visibility> GetFieldVisbility(string cultures)
        {
            List<Visibility> list = new List<Visibility>();
            foreach (XmlElement field in FieldElements(cultures, "FieldVisibility"))
            {
                list.Add(new Visibility { Name = field.GetAttribute("Name"), visibility = field.GetAttribute("Visible") != "false" });
            }
            return list;
        }

        /// <summary>
        /// The field display names of the countries of the cultures (a space-separated list).
        /// </summary>
        public static List<FieldSettings> GetFieldSettings(string cultures)
        {
            List<FieldSettings> list = new List<FieldSettings>();
            foreach (XmlElement field in FieldElements(cultures, "FieldSettings"))
            {
                list.Add(new FieldSettings { type = field.GetAttribute("type"), Name = field.GetAttribute("Name"), Sub = field.GetAttribute("Sub"), Display = field.GetAttribute("Display") });
            }
            return list;
        }

        private static IEnumerable<XmlElement> FieldElements(string cultures, string kind)
        {
            foreach (string culture in (cultures ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                XmlNode node = GetCountryNode(culture);
                if (node == null)
                {
                    continue;
                }
                foreach (XmlElement field in node.SelectNodes(kind + "/Field"))
                {
                    yield return field;
                }
            }
        }

        public static Country GetCountry(XmlNode node)
        {
            return CreateCountry(node);
        }

        public static Country CreateCountry(XmlNode node)
        {
            return (Country)new XmlSerializer(typeof(Country)).Deserialize(new XmlNodeReader(node));
        }

        /// <summary>
        /// The country of the culture; throws when Country.xml has none.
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

        /// <summary>
        /// The country data; when it cannot be read, an error, or with throwOnError false an
        /// empty list of countries.
        /// </summary>
        public static XmlDocument LoadCountryXML(bool throwOnError = true)
        {
            if (countries == null)
            {
                XmlDocument doc = new XmlDocument();
                try
                {
                    using (Stream s = typeof(Country).Assembly.GetManifestResourceStream("DalmeVia.Common.Country.xml"))
                    {
                        doc.Load(s);
                    }
                }
                catch (Exception)
                {
                    if (throwOnError)
                    {
                        throw;
                    }
                    doc.LoadXml("<CountryData />");
                    return doc;
                }
                countries = doc;
            }
            return countries;
        }
    }
}
