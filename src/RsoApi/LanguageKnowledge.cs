/*
 * Holds the catalogue of recognition languages known to this API, each indexed both by technical
 * ID and by internal name in two dictionaries filled once in the constructor. One lazily created
 * instance serves every caller, including Language's own lookup of a missing technical ID. Besides
 * single lookups, it converts between Language lists and semicolon-separated strings of technical
 * IDs or names, and it narrows the catalogue to the countries the recognition engine reports.
 * Unknown IDs and names are skipped or returned as null, never added.
 */
using System;
using System.Collections.Generic;

using RecoStar;

namespace RsoApi
{
    /// <summary>
    /// Language knowledge
    /// </summary>
    public class LanguageKnowledge
    {
        /// <summary>
        /// Process-wide, so the engine's library path is set only on the first
        /// GetSupportedLanguages call, however often it is called.
        /// </summary>
        private static bool recoInitialized = false;
        /// <summary>
        /// Created on the first read of Instance; the constructor is protected, so other code
        /// reaches the catalogue through Instance.
        /// </summary>
        private static LanguageKnowledge instance;

        /// <summary>
        /// Keys are upper-case technical IDs such as "GERMANY"; lookups are case-sensitive, so
        /// "germany" is not found.
        /// </summary>
        private Dictionary<string, Language> technicalIdDictionary = new Dictionary<string, Language>();
        /// <summary>
        /// Keys are internal names such as "UnitedKingdom", not display names like "United
        /// Kingdom".
        /// </summary>
        private Dictionary<string, Language> nameDictionary = new Dictionary<string, Language>();

        /// <summary>
        /// Constructor
        /// </summary>
        protected LanguageKnowledge()
        {
            // Each entry must be unique by technical ID and by name, because Dictionary.Add throws
            // ArgumentException on a duplicate key and the singleton would then fail to build. Two
            // strings make the name the display name, as with "Germany"; three strings give a
            // separate display name, as "CentralEurope" shown as "Central Europe".
            Add("ANDORRA", "Andorra");
            Add("AFRIKAANS", "Afrikaans");
            Add("ALBANIAN", "Albania");
            Add("ARGENTINA", "Argentina");
            Add("AUSTRALIA", "Australia");
            Add("AUSTRIA", "Austria");
            Add("AZERBAIJAN_CYRILLIC", "AzerbaijanCyrillic", "Azerbaijan Cyrillic");
            Add("AZERBAIJAN_LATIN", "AzerbaijanLatin", "Azerbaijan Latin");
            Add("BALTIC", "Baltic");
            Add("BASQUE", "Basque");
            Add("BELARUS", "Belarus");
            Add("BELGIUM", "Belgium");
            Add("BOSNIA_LATIN", "Bosnia");
            Add("BRAZIL", "Brazil");
            Add("BULGARIA", "Bulgaria");
            Add("CANADA", "Canada");
            Add("CATALAN", "Catalan");
            Add("CENTRAL_AMERICA", "CentralAmerica", "Central America");
            Add("CENTRAL_EUROPE", "CentralEurope", "Central Europe");
            Add("CHILE", "Chile");
            Add("CHINA_SIMPLIFIED", "ChinaSimplified", "China Simplified");
            Add("CHINA_TRADITIONAL", "ChinaTraditional", "China Traditional");
            Add("CHINA_TRADITIONAL_HK", "ChinaTraditionalHK", "Hong Kong");
            Add("COLOMBIA", "Columbia");
            Add("CROATIA", "Croatia");
            Add("CYRILLIC", "Cyrillic");
            Add("CZECH_REPUBLIC", "CzechRepublic", "Czech Republic");
            Add("DENMARK", "Denmark");
            Add("ESTONIA", "Estonia");
            Add("FAROESE", "Faroese", "Faroe Islands");
            Add("FINLAND", "Finland");
            Add("FRANCE", "France");
            Add("FRISIAN", "Frisian");
            Add("GERMANY", "Germany");
            Add("GREECE", "Greece");
            Add("GUARANI", "Guarani");
            Add("HANI", "Hani");
            Add("HEBREW", "Hebrew");
            Add("HUNGARY", "Hungary");
            Add("ICELAND", "Iceland");
            Add("INDONESIAN", "Indonesia");
            Add("IRELAND", "Ireland");
            Add("ITALY", "Italy");
            Add("JAPAN", "Japan");
            Add("KAZAKHSTAN_CYRILLIC", "KazakhstanCyrillic", "Kazakhstan Cyrillic");
            Add("KAZAKHSTAN_LATIN", "KazakhstanLatin", "Kazakhstan Latin");
            Add("KIRUNDI", "Kirundi");
            Add("KOREA", "Korea");
            Add("KYRGYZSTAN_CYRILLIC", "KyrgyzstanCyrillic", "Kyrgyzstan Cyrillic");
            Add("LATIN", "Latin");
            Add("LATVIA", "Latvia");
            Add("LIECHTENSTEIN", "Liechtenstein");
            Add("LITHUANIA", "Lithuania");
            Add("LUXEMBOURG", "Luxembourg");
            Add("MACEDONIA", "Macedonia");
            Add("MALAY", "Malaysia");
            Add("MEXICO", "Mexico");
            Add("NETHERLANDS", "Netherlands");
            Add("NEW_ZEALAND", "Newzealand", "New Zealand");
            Add("NORWAY", "Norway");
            Add("POLAND", "Poland");
            Add("PORTUGAL", "Portugal");
            Add("QUECHUA", "Quechua");
            Add("RHAETO_ROMANIC", "RhaetoRomanic", "Rhaeto-Romanic");
            Add("ROMANIA", "Romania");
            Add("RUSSIAN_FEDERATION", "RussianFederation", "Russian Federation");
            Add("RWANDA", "Rwanda");
            Add("SCANDINAVIA", "Scandinavia");
            Add("SERBIA_LATIN", "SerbiaLatin", "Serbia Latin");
            Add("SERBIA_CYRILLIC", "SerbiaCyrillic", "Serbia Cyrillic");
            Add("SHONA", "Shona");
            Add("SLOVAKIA", "Slovakia");
            Add("SLOVENIA", "Slovenia");
            Add("SOMALI", "Somalia");
            Add("SORBIAN", "Sorbian");
            Add("SOUTH_AFRICA", "SouthAfrica", "South Africa");
            Add("SOUTH_AMERICA", "SouthAmerica", "South America");
            Add("SOUTH_AMERICA_SPANISH", "SouthAmericaSpanish", "South America Spanish");
            Add("SPAIN", "Spain");
            Add("SWAHILI", "Swahili");
            Add("SWEDEN", "Sweden");
            Add("SWITZERLAND", "Switzerland");
            Add("TAJIKISTAN_CYRILLIC", "TajikistanCyrillic", "Tajikistan Cyrillic");
            Add("THAILAND", "Thailand");
            Add("THAILAND_ENGLISH", "ThailandEnglish", "Thailand English");
            Add("TURKEY", "Turkey");
            Add("TURKMENISTAN_CYRILLIC", "TurkmenistanCyrillic", "Turkmenistan Cyrillic");
            Add("TURKMENISTAN_LATIN", "TurkmenistanLatin", "Turkmenistan Latin");
            Add("UKRAINE", "Ukraine");
            Add("UNITED_KINGDOM", "UnitedKingdom", "United Kingdom");
            Add("UNITED_STATES", "UnitedStates", "United States");
            Add("UZBEKISTAN_CYRILLIC", "UzbekistanCyrillic", "Uzbekistan Cyrillic");
            Add("UZBEKISTAN_LATIN", "UzbekistanLatin", "Uzbekistan Latin");
            Add("VIETNAM", "Vietnam");
            Add("VIETNAM_ENGLISH", "VietnamEnglish", "Vietnam English");
            Add("VENEZUELA", "Venezuela");
            Add("WESTERN_EUROPE", "WesternEurope", "Western Europe");
            Add("WOLOF", "Wolof");
            Add("XHOSA", "Xhosa");
            Add("ZULU", "Zulu");
        }

        /// <summary>
        /// Instance
        /// </summary>
        public static LanguageKnowledge Instance
        {
            get
            {
                // Built on the first access and reused afterwards.
                if (instance == null) instance = new LanguageKnowledge();
                return instance;
            }
        }
        
        private void Add(string technicalId, string name)
        {
            // Shortcut for entries whose display name equals their name.
            Add(technicalId, name, name);
        }

        private void Add(string technicalId, string name, string displayName)
        {
            // The same Language object goes into both dictionaries, so a change made through one
            // lookup is visible through the other.
            Language lan = new Language(technicalId, name, displayName);
            technicalIdDictionary.Add(technicalId, lan);
            nameDictionary.Add(name, lan);
        }

        /// <summary>
        /// Gets all supported languages
        /// </summary>
        /// <returns>Array of supported languages</returns>
        public Language[] GetSupportedLanguages()
        {
            if (!recoInitialized)
            {
                // Called with null once, before the first RsoEngine is created here.
                RsoEngine.SetRecoLibraryPath(null);
                recoInitialized = true;
            }

            IRsoEngine engine = new RsoEngine();
            // The engine reports technical IDs; the result keeps the engine's order and drops IDs
            // missing from the catalogue, so engine IDs GERMANY, XYZ and FRANCE yield Germany and
            // France.
            List<string> countryList = engine.GetCountryList();

            List<Language> list = new List<Language>();
            foreach (string countryTechnicalId in countryList)
            {
                Language language = Instance.GetLanguageByTechnicalId(countryTechnicalId);
                if (language != null) list.Add(language);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Gets the default language US
        /// </summary>
        /// <returns></returns>
        public Language GetDefaultLanguage()
        {
            // Depends on the UNITED_STATES entry registered in the constructor.
            return GetLanguageByTechnicalId("UNITED_STATES");
        }

        /// <summary>
        /// Gets the language by technical ID
        /// </summary>
        /// <param name="technicalId">technicalId</param>
        /// <returns>Language</returns>
        public Language GetLanguageByTechnicalId(string technicalId)
        {
            Language lan = null;
            // A missing ID leaves lan null, which is returned; a null ID makes TryGetValue throw
            // ArgumentNullException.
            technicalIdDictionary.TryGetValue(technicalId, out lan);
            return lan;
        }

        /// <summary>
        /// Gets the language by name
        /// </summary>
        /// <param name="languageName">languageName</param>
        /// <returns>Language</returns>
        public Language GetLanguageByName(string languageName)
        {
            Language lan = null;
            // Same contract as the technical-ID lookup, keyed by internal name.
            nameDictionary.TryGetValue(languageName, out lan);
            return lan;
        }

        /// <summary>
        /// Gets the languages from names string
        /// </summary>
        /// <param name="namesString">namesString</param>
        /// <returns>Language list</returns>
        public List<Language> GetLanguagesFromNamesString(string namesString)
        {
            List<Language> list = new List<Language>();

            // Empty pieces from ";;" or a trailing ";" are removed, but spaces are not trimmed, so
            // " France" does not match. Example: "Germany;;France;Foo" gives Germany and France;
            // unknown names are skipped silently and repeated names appear repeatedly.
            string[] names = namesString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string name in names)
            {
                Language language;
                if (nameDictionary.TryGetValue(name, out language)) list.Add(language);
            }

            return list;
        }

        /// <summary>
        /// Gets languages from technicalId string
        /// </summary>
        /// <param name="technicalIdsString">technicalIdsString</param>
        /// <returns>Language list</returns>
        public List<Language> GetLanguagesFromTechnicalIdsString(string technicalIdsString)
        {
            List<Language> list = new List<Language>();

            // Same rules as the names variant, keyed by technical ID instead.
            string[] technicalIds = technicalIdsString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string technicalId in technicalIds)
            {
                Language language;
                if (technicalIdDictionary.TryGetValue(technicalId, out language)) list.Add(language);
            }

            return list;
        }

        /// <summary>
        /// Gets display string from technicalIds string
        /// </summary>
        /// <param name="technicalIdsString">technicalIdsString</param>
        /// <returns>Display string</returns>
        public string GetDisplayStringFromTechnicalIdsString(string technicalIdsString)
        {
            string displayString = string.Empty;

            // Example: "GERMANY;CENTRAL_EUROPE" gives "Germany;Central Europe", with a separator
            // placed before every entry after the first.
            foreach (Language language in GetLanguagesFromTechnicalIdsString(technicalIdsString))
            {
                if (displayString != string.Empty) displayString += ";";
                displayString += language.DisplayName;
            }

            return displayString;
        }

        /// <summary>
        /// Gets the technical IDs string
        /// </summary>
        /// <returns>Technical IDs string</returns>
        public string GetTechnicalIdsString(List<Language> languages)
        {
            // Inverse of GetLanguagesFromTechnicalIdsString for catalogue languages, so Germany
            // and Central Europe give "GERMANY;CENTRAL_EUROPE"; reading TechnicalId may resolve a
            // name-only Language through this catalogue.
            string idsString = string.Empty;
            foreach (Language language in languages)
            {
                if (idsString != string.Empty) idsString += ";";
                idsString += language.TechnicalId;
            }
            return idsString;
        }
    }
}
