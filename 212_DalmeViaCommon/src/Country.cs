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
