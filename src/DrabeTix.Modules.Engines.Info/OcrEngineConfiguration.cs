/*
 * Base for engine configurations that maps older language names to current ones and checks project
 * files on disk. The list form of Migrate first scans with NeedsMigrate and builds a new list only
 * when at least one entry matches; the single form does the mapping itself via LanguageKnowledge
 * lookups. Subclasses also get the file check and the assembly directory helper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using RsoApi;
using DrabeTix.Runtime;

namespace DrabeTix.Modules.Engines.Info {
    public class OcrEngineConfiguration {
        /// <summary>
        /// Protected, so only subclasses construct it; the assembly resolver is initialized before
        /// any other member runs.
        /// </summary>
        protected OcrEngineConfiguration() {
            DrabeTix.Runtime.AssemblyResolver.Instance.Initialize();
        }

        public List<Language> Migrate(List<Language> languages) {
            if (languages == null) {
                throw new ArgumentNullException("NeedsMigrate: Argument languages is null!");
            }

            bool needsMigrate = false;

            foreach (Language language in languages) {
                if (NeedsMigrate(language)) {
                    needsMigrate = true;
                }
            }

            // With no match the caller gets back the very same list instance, not a copy.
            if (needsMigrate == false) {
                return languages;
            }

            // Once any entry matches, every entry is passed through Migrate, so unmatched names
            // are carried over as they are and entries whose lookup gives null are left out.
            List<Language> migratedLanguages = new List<Language>();

            foreach (Language language in languages) {
                Language migratedLanguage = Migrate(language);
                if (migratedLanguage != null) {
                    migratedLanguages.Add(Migrate(language));
                }
            }

            return migratedLanguages;
        }

        public bool NeedsMigrate(Language language) {
            if (language == null) {
                throw new ArgumentNullException("NeedsMigrate: Argument language is null!");
            }

            // Only these names count as needing migration. They are the names that Migrate maps.
            List<string> sourceLanguages = new List<string> { "ChineseSimplified", "ChineseTraditional", "Czechia", "England", "Singapore", "Hongkong", "USA", "Serbia", "Western-Europe", "ChinaTraditional_HK" };
            return sourceLanguages.Contains(language.Name);
        }

        public Language Migrate(Language language) {
            if (language == null) {
                throw new ArgumentNullException("Migrate: Argument language is null!");
            }

            // Names not in the switch fall through and the input object is returned unchanged; for
            // example "England" and "Singapore" both become the UnitedKingdom language, and
            // "Hongkong" and "ChinaTraditional_HK" both become ChinaTraditionalHK.
            Language newLanguage = language;

            switch (language.Name) {
                case "ChineseSimplified": newLanguage = LanguageKnowledge.Instance.GetLanguageByName("ChinaSimplified"); break;
                case "ChineseTraditional": newLanguage = LanguageKnowledge.Instance.GetLanguageByName("ChinaTraditional"); break;
                case "Czechia": newLanguage = LanguageKnowledge.Instance.GetLanguageByName("CzechRepublic"); break;
                case "England":
                case "Singapore": newLanguage = LanguageKnowledge.Instance.GetLanguageByName("UnitedKingdom"); break;
                case "Hongkong": newLanguage = LanguageKnowledge.Instance.GetLanguageByName("ChinaTraditionalHK"); break;
                case "USA": newLanguage = LanguageKnowledge.Instance.GetLanguageByName("UnitedStates"); break;
                case "Serbia": newLanguage = LanguageKnowledge.Instance.GetLanguageByName("SerbiaLatin"); break;
                case "Western-Europe": newLanguage = LanguageKnowledge.Instance.GetLanguageByName("WesternEurope"); break;
                case "ChinaTraditional_HK": newLanguage = LanguageKnowledge.Instance.GetLanguageByName("ChinaTraditionalHK"); break;
            }

            return newLanguage;
        }

        /// <summary>
        /// A null or empty path throws InvalidOperationException; a set path to a missing file
        /// throws FileNotFoundException.
        /// </summary>
        protected void AssertFileExists(string filePath) {
            if (String.IsNullOrEmpty(filePath)) {
                throw new InvalidOperationException("Project file not set");
            }
            if (File.Exists(filePath) == false) {
                throw new FileNotFoundException("Project file '" + filePath + "' does not exist.");
            }
        }

        /// <summary>
        /// Returns the directory that holds the executing assembly's file.
        /// </summary>
        internal static string GetAssemblyDir() {
            string assemblyLocation = Assembly.GetExecutingAssembly().Location;
            string assemblyDir = Path.GetDirectoryName(assemblyLocation);

            return assemblyDir;
        }
    }
}
