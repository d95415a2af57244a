/*
 * Holds the culture names from which ProfileCultureKnowledge builds its culture list at static
 * construction, keeping only the names that CultureInfo.GetCultureInfo accepts.
 */
namespace IXRARIX.Base
{
	public static class FormatInterpretationList
	{
        /// <summary>
        /// Order matters: the first entry that resolves becomes ProfileCultureKnowledge.Default,
        /// and names that fail to resolve are dropped without an error.
        /// </summary>
        public static string[] formatInterpretationList = new string[]{
            "en-GB", // index 0: thus default
            "de-AT", "fr-BE", "fr-FR", "de-CH", "de-DE", "da-DK", "es-ES", "es-US", "pt-PT", "fi-FI", "it-IT", "nl-NL", "nl-BE", "nb-NO", "nn-NO", "sv-SE", "en-US", "en-AU", "en-NZ", "en-NZ", "pl-PL", "ro-RO", "tr-TR", "az-Cyrl-AZ", "az-Latn-AZ", "be-BY", "bg-BG", "bs-Cyrl-BA", "bs-Latn-BA", "cs-CZ", "el-GR", "en-ZA", "es-419", "et-EE", "fr-CH", "hr-BA", "hr-HR", "hu-HU", "id-ID", "it-CH", "ja-JP", "kk-KZ", "ko-KR", "lt-LT", "pt-BR", "ru-BY", "ru-KG", "ru-KZ", "ru-MD", "ru-RU", "ru-UA", "sk-SK", "sl-SI", "sq-AL", "sq-MK", "sq-XK", "sr-Cyrl-BA", "sr-Cyrl-ME", "sr-Cyrl-RS", "sr-Cyrl-XK", "sr-Latn-BA", "sr-Latn-ME", "sr-Latn-RS", "sr-Latn-XK", "th-TH", "tr-CY", "vi-VN", "uk-UA", "zh-CN", "zh-SG", "zh-TW", "he-IL"
        };
    }
} 
