/*
 * A catalog of languages, each a triple of display name, Drabetix code and culture string.
 * Languages assembles a new list from the static properties on every read, so changing an item or
 * the list affects no other caller. Western Europe takes its culture string from
 * MemberParams.formatInterpretationList at the moment of the read; the other entries use fixed
 * strings. Equals is not overridden, so Languages.Contains(Language.Japan) is false even though a
 * Japan entry is present.
 */
using IXRARIX.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace DalmeVia.Common
{
    /// <summary>
    /// Pairs a display name with a Drabetix code and a culture string. Every static property
    /// returns a new instance, so compare languages by Name, not by reference.
    /// </summary>
    [Serializable]
    public class Language
    {

        /// <summary>
        /// Also the ToString result, so controls that show items by ToString display this name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Excluded from XML, so a deserialized Language has Cultures "" from the initializer,
        /// whatever value it had when saved.
        /// </summary>
        [Obsolete("Use DocumentStrategy.Cultures instead")]
        [XmlIgnore]
        public string Cultures { get; set; } = "";

        /// <summary>
        /// Parameterless, as XmlSerializer requires; it leaves Name and Drabetix null.
        /// </summary>
        public Language()
        {
        }

        /// <summary>
        /// All three arguments are stored as given, without validation; null is accepted for each.
        /// </summary>
        public Language(string name, string drabetix, string cultures)
        {
            Name = name;
            Drabetix = drabetix;
            Cultures = cultures;
        }

        /// <summary>
        /// Kept as text, so codes compare as strings, not as numbers.
        /// </summary>
        public string Drabetix { get; set; }

        /// <summary>
        /// Returns null for an instance built with the parameterless constructor whose Name was
        /// never set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Reads each listed static property, so each call costs a new list of new instances; to
        /// pick one language, search the result by Name.
        /// </summary>
        public static List<Language> Languages
        {
            get => new List<Language> {
                Westeuropa,
                Japan,
                Thailand,
                Korea,
                China,
                USA,
                Cyrillic,
                Poland,
                Turkey,
                CentralEurope,
                Croatia,
                Argentinia,
                Azberbeijan,
                Bosnia,
                Brazil,
                Chile,
                Estonia,
                Greek,
                Hongkong,
                Iceland,
                Ireland,
                Liechtenstein,
                Lithuania,
                Luxembourg,
                Mexico,
                Newzealand,
                RussiaCyrillic,
                Serbia,
                SouthAfrica,
                UkraineCyrillic,
                SouthAfrica,
                UkraineCyrillic,
                Venezuela,
                BelarusCyrillic,
                SouthAmerica,
                Baltic,
                Andorra,
                Scandinavia

            };
        }

        public static Language Westeuropa
        {
            // The list is read and joined with single spaces on every access, so later changes to
            // it show up in later reads.
            get => new Language("Western-Europe", "350", string.Join(" ", MemberParams.formatInterpretationList));
        }

        public static Language Japan
        {
            get => new Language("Japan", "999", "ja");
        }

        /// <summary>
        /// China and USA share the Drabetix code "1", so that code alone does not identify a
        /// language.
        /// </summary>
        public static Language China
        {
            get => new Language("China", "1", "zh-CN");
        }
        public static Language USA
        {
            get => new Language("USA", "1", "en-US");
        }
        public static Language Brazil
        {
            get => new Language("Brazil", "55", "pt-BR");
        }
        public static Language Cyrillic
        {
            get => new Language("Cyrillic", "75", "cs-CZ");
        }
        public static Language Poland
        {
            get => new Language("Poland", "48", "pl-PL");
        }
        public static Language Turkey
        {
            get => new Language("Turkey", "90", "cs-CZ");
        }
        public static Language CentralEurope
        {
            get => new Language("CentralEurope", "295", "cs-CZ");
        }
        public static Language Croatia
        {
            get => new Language("Croatia", "385", "cs-CZ");
        }
        public static Language Argentinia
        {
            get => new Language("Argentinia", "54", "cs-CZ");
        }
        public static Language Azberbeijan
        {
            get => new Language("Azberbeijan", "994", "cs-CZ");
        }
        public static Language Bosnia
        {
            get => new Language("Bosnia", "387", "cs-CZ");
        }
        public static Language Chile
        {
            get => new Language("Chile", "56", "cs-CZ");
        }
        public static Language Colombia
        {
            get => new Language("Colombia", "57", "cs-CZ");
        }
        public static Language Estonia
        {
            get => new Language("Estonia", "372", "cs-CZ");
        }
        public static Language Greek
        {
            get => new Language("Greek", "30", "cs-CZ");
        }
        public static Language Hongkong
        {
            get => new Language("Hongkong", "852", "cs-CZ");
        }
        public static Language Iceland
        {
            get => new Language("Iceland", "354", "cs-CZ");
        }
        public static Language Ireland
        {
            get => new Language("Ireland", "371", "cs-CZ");
        }
        public static Language Liechtenstein
        {
            get => new Language("Liechtenstein", "423", "cs-CZ");
        }
        public static Language Lithuania
        {
            get => new Language("Lithuania", "370", "cs-CZ");
        }
        public static Language Luxembourg
        {
            get => new Language("Luxembourg", "352", "cs-CZ");
        }
        public static Language Mexico
        {
            get => new Language("Mexico", "52", "cs-CZ");
        }
        public static Language Newzealand
        {
            get => new Language("Newzealand", "64", "cs-CZ");
        }
        public static Language RussiaCyrillic
        {
            get => new Language("RussiaCyrillic", "7", "cs-CZ");
        }
        public static Language Serbia
        {
            get => new Language("Serbia", "381", "cs-CZ");
        }
        public static Language SouthAfrica
        {
            get => new Language("SouthAfrica", "27", "cs-CZ");
        }
        public static Language UkraineCyrillic
        {
            get => new Language("UkraineCyrillic", "380", "cs-CZ");
        }
        public static Language Venezuela
        {
            get => new Language("Venezuela", "58", "cs-CZ");
        }
        public static Language BelarusCyrillic
        {
            get => new Language("BelarusCyrillic", "375", "cs-CZ");
        }
        public static Language SouthAmerica
        {
            get => new Language("SouthAmerica", "555", "cs-CZ");
        }
        public static Language Malaysia
        {
            get => new Language("Malaysia", "60", "cs-CZ");
        }
        public static Language Thailand
        {
            get => new Language("Thailand", "66", "cs-CZ");
        }
        public static Language Korea
        {
            get => new Language("Korea", "67", "cs-CZ");
        }
        public static Language SouthAmericaSpanish
        {
            get => new Language("SouthAmericaSpanish", "556", "cs-CZ");
        }
        public static Language CentralAmerica
        {
            get => new Language("CentralAmerica", "585", "cs-CZ");
        }
        public static Language Baltic
        {
            get => new Language("Baltic", "379", "cs-CZ");
        }
        public static Language Andorra
        {
            get => new Language("Andorra", "376", "cs-CZ");
        }
        public static Language Scandinavia
        {
            get => new Language("Scandinavia", "46", "cs-CZ");
        }

        /// <summary>
        /// Static, so it belongs to no instance and is never part of a serialized Language; any
        /// code in the process can change it.
        /// </summary>
        [XmlIgnore]
        public static String ciSAPName = "login-SAP";

    }
}
