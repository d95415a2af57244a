/*
 * Describes a recognition language by technical ID, internal name and display name, and classifies
 * it as Asian or Chinese by technical-ID prefix. When only a name is known, the technical ID is
 * filled in on first read from the LanguageKnowledge catalogue. LanguageCombinationInfo decides
 * whether two languages may be used together, handling the Thailand and Vietnam English variants
 * itself and passing the rest to CountryInfo.
 */
using System;

using RecoStar.Parameter.Recognition;

namespace RsoApi
{
    /// <summary>
    /// Language definition
    /// </summary>
    public class Language
    {
        protected string name;
        protected string displayName;
        protected string technicalId;

        /// <summary>
        /// Prefixes rather than full IDs: "CHINA_TRADITIONAL_HK" matches "CHIN" and
        /// "THAILAND_ENGLISH" matches "THAI", so these variants count as Asian too.
        /// </summary>
        private static string[] AsianCountryStarts = { "CHIN", "JAPAN", "KOREA", "THAI", "VIETNAM" };
        private static string[] ChineseCountryStarts = { "CHIN"};

        /// <summary>
        /// Empty constructor
        /// </summary>
        public Language()
        {
            // Empty strings rather than null let TechnicalId, IsAsian and IsChinese work on an
            // empty Language; an empty ID matches no prefix.
            name = displayName = technicalId = String.Empty;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="technicalId">technicalId</param>
        /// <param name="name">name</param>
        public Language(string technicalId, string name)
        {
            this.name = name;
            this.displayName = name;
            this.technicalId = technicalId;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="technicalId">technicalId</param>
        /// <param name="name">name</param>
        /// <param name="displayName">displayName</param>
        public Language(string technicalId, string name, string displayName)
        {
            this.name = name;
            this.displayName = displayName;
            this.technicalId = technicalId;
        }

        /// <summary>
        /// Technical ID
        /// </summary>
        public string TechnicalId
        {
            get {
                // Runs only when no ID is stored but a name is; the catalogue is keyed by the
                // exact, case-sensitive name, so "UnitedStates" resolves to "UNITED_STATES", which
                // is then cached in the field. An unknown name returns the empty ID and the lookup
                // repeats on the next read.
                if (string.IsNullOrEmpty(technicalId) && !string.IsNullOrEmpty(name)) {
                    Language language = LanguageKnowledge.Instance.GetLanguageByName(name);
                    if (language != null) technicalId = language.TechnicalId;
                 }
                return technicalId; 
            }
            set { technicalId = value; }
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Display name
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        /// <summary>
        /// Goes through the TechnicalId getter, so a name-only language is resolved before the
        /// prefix test.
        /// </summary>
        public bool IsAsian
        {
            get { 
                foreach (string country in AsianCountryStarts ) {
                    if (TechnicalId.StartsWith(country)) return true;
                }
                return false;
            }
        }
        public bool IsChinese
        {
            get
            {
                foreach (string country in ChineseCountryStarts)
                {
                    if (TechnicalId.StartsWith(country)) return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Display name
        /// </summary>
        /// <returns>Diplay name</returns>
        public override string ToString()
        {
            // Lists and combo boxes that show Language objects display this text.
            return displayName;
        }
    }

    /// <summary>
    /// Combination info
    /// </summary>
    internal class LanguageCombinationInfo
    {
        /// <summary>
        /// Can combine
        /// </summary>
        /// <param name="languageA">languageA</param>
        /// <param name="languageB">languageB</param>
        /// <returns>If true, can combine</returns>
        public bool CanCombine(Language languageA, Language languageB)
        {
            // Identical names always combine, including each English variant with itself.
            if (languageA.Name == languageB.Name) return true;

            // ThailandEnglish pairs only with Thailand and VietnamEnglish only with Vietnam; for
            // example ThailandEnglish with Germany returns false before CountryInfo is consulted.
            if (languageA.Name == "ThailandEnglish" && languageB.Name != "Thailand") return false;
            else if (languageB.Name == "ThailandEnglish" && languageA.Name != "Thailand") return false;
            if (languageA.Name == "VietnamEnglish" && languageB.Name != "Vietnam") return false;
            else if (languageB.Name == "VietnamEnglish" && languageA.Name != "Vietnam") return false;

            // Both are looked up again by name so their technical IDs come from the catalogue;
            // both names must be registered in LanguageKnowledge.
            Language lanA = LanguageKnowledge.Instance.GetLanguageByName(languageA.Name);
            Language lanB = LanguageKnowledge.Instance.GetLanguageByName(languageB.Name);

            return CountryInfo.IsCombinable(lanA.TechnicalId, lanB.TechnicalId);
        }
    }



}
