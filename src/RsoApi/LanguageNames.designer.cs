namespace RsoApi
{
    public static class LanguageNames
    {
        public const string AFRIKAANS = "Afrikaans";

        public const string ALBANIA = "Albania";

        public const string ANDORRA = "Andorra";

        public const string ARGENTINA = "Argentina";

        public const string AUSTRALIA = "Australia";

        public const string AUSTRIA = "Austria";

        public const string AZERBAIJAN_CYRILLIC = "AzerbaijanCyrillic";

        public const string AZERBAIJAN_LATIN = "AzerbaijanLatin";

        public const string BALTIC = "Baltic";

        public const string BASQUE = "Basque";

        public const string BELARUS = "Belarus";

        public const string BELGIUM = "Belgium";

        public const string BOSNIA = "Bosnia";

        public const string BRAZIL = "Brazil";

        public const string BULGARIA = "Bulgaria";

        public const string CANADA = "Canada";

        public const string CATALAN = "Catalan";

        public const string CENTRAL_AMERICA = "CentralAmerica";

        public const string CENTRAL_EUROPE = "CentralEurope";

        public const string CHILE = "Chile";

        public const string CHINA_SIMPLIFIED = "ChinaSimplified";

        public const string CHINA_TRADITIONAL = "ChinaTraditional";

        public const string CHINA_TRADITIONAL_HK = "ChinaTraditionalHK";

        public const string COLUMBIA = "Columbia";

        public const string CROATIA = "Croatia";

        public const string CYRILLIC = "Cyrillic";

        public const string CZECH_REPUBLIC = "CzechRepublic";

        public const string DENMARK = "Denmark";

        public const string ESTONIA = "Estonia";

        public const string FAROESE = "Faroese";

        public const string FINLAND = "Finland";

        public const string FRANCE = "France";

        public const string FRISIAN = "Frisian";

        public const string GERMANY = "Germany";

        public const string GREECE = "Greece";

        public const string GUARANI = "Guarani";

        public const string HANI = "Hani";

        public const string HEBREW = "Hebrew";

        public const string HUNGARY = "Hungary";

        public const string ICELAND = "Iceland";

        public const string INDONESIA = "Indonesia";

        public const string IRELAND = "Ireland";

        public const string ITALY = "Italy";

        public const string JAPAN = "Japan";

        public const string KAZAKHSTAN_CYRILLIC = "KazakhstanCyrillic";

        public const string KAZAKHSTAN_LATIN = "KazakhstanLatin";

        public const string KIRUNDI = "Kirundi";

        public const string KOREA = "Korea";

        public const string KYRGYZSTAN_CYRILLIC = "KyrgyzstanCyrillic";

        public const string LATIN = "Latin";

        public const string LATVIA = "Latvia";

        public const string LIECHTENSTEIN = "Liechtenstein";

        public const string LITHUANIA = "Lithuania";

        public const string LUXEMBOURG = "Luxembourg";

        public const string MACEDONIA = "Macedonia";

        public const string MALAYSIA = "Malaysia";

        public const string MEXICO = "Mexico";

        public const string NETHERLANDS = "Netherlands";

        public const string NEW_ZEALAND = "Newzealand";

        public const string NORWAY = "Norway";

        public const string POLAND = "Poland";

        public const string PORTUGAL = "Portugal";

        public const string QUECHUA = "Quechua";

        public const string RHAETO_ROMANIC = "RhaetoRomanic";

        public const string ROMANIA = "Romania";

        public const string RUSSIAN_FEDERATION = "RussianFederation";

        public const string RWANDA = "Rwanda";

        public const string SCANDINAVIA = "Scandinavia";

        public const string SERBIA_LATIN = "SerbiaLatin";

        public const string SERBIA_CYRILLIC = "SerbiaCyrillic";

        public const string SHONA = "Shona";

        public const string SLOVAKIA = "Slovakia";

        public const string SLOVENIA = "Slovenia";

        public const string SOMALI = "Somalia";

        public const string SORBIAN = "Sorbian";

        public const string SOUTH_AFRICA = "SouthAfrica";

        public const string SOUTH_AMERICA = "SouthAmerica";

        public const string SOUTH_AMERICA_SPANISH = "SouthAmericaSpanish";

        public const string SPAIN = "Spain";

        public const string SWAHILI = "Swahili";

        public const string SWEDEN = "Sweden";

        public const string SWITZERLAND = "Switzerland";

        public const string TAJIKISTAN_CYRILLIC = "TajikistanCyrillic";

        public const string TURKEY = "Turkey";

        public const string TURKMENISTAN_CYRILLIC = "TurkmenistanCyrillic";

        public const string TURKMENISTAN_LATIN = "TurkmenistanLatin";

        public const string THAILAND = "Thailand";

        public const string THAILAND_ENGLISH = "ThailandEnglish";

        public const string UKRAINE = "Ukraine";

        public const string UNITED_KINGDOM = "UnitedKingdom";

        public const string UNITED_STATES = "UnitedStates";

        public const string VENEZUELA = "Venezuela";

        public const string VIETNAM = "Vietnam";

        public const string VIETNAM_ENGLISH = "VietnamEnglish";

        public const string UZBEKISTAN_CYRILLIC = "UzbekistanCyrillic";

        public const string UZBEKISTAN_LATIN = "UzbekistanLatin";

        public const string WESTERN_EUROPE = "WesternEurope";

        public const string WOLOF = "Wolof";

        public const string XHOSA = "Xhosa";

        public const string ZULU = "Zulu";
    }
}
