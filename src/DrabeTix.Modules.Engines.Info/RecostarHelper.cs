/*
 * Translates between ETextProcessingMode and RecoStar's EProcessingMode and holds shared name
 * constants. The two methods are inverses for the three listed values.
 */
using RecoStar.Parameter.Recognition.FullPageField;

namespace DrabeTix.Modules.Engines.Info {
    public static class RecostarHelper {
        public static string FullPageFieldNameForms = "FullPageField";
        public static string FullPageFieldNameFpr = "TextField";
        /// <summary>
        /// Upper-case name prefixes; "CHIN" appears in both arrays, so a name starting with it
        /// matches a prefix in each list.
        /// </summary>
        public static string[] AsianCountryStarts = new string[] { "CHIN", "JAPAN", "KOREA", "THAI", "VIETNAM" };
        public static string[] ChineseCountryStarts = new string[] { "CHIN" };

        /// <summary>
        /// ETextOnly and OcrOnly map one to one and Vote maps to Hybrid; any other value also gives
        /// Hybrid.
        /// </summary>
        public static EProcessingMode GetRecoStarFieldProcessingMode(ETextProcessingMode etextMode) {
            EProcessingMode fieldProcessingMode = EProcessingMode.Hybrid;
            switch (etextMode) {
                case ETextProcessingMode.ETextOnly: fieldProcessingMode = EProcessingMode.ETextOnly; break;
                case ETextProcessingMode.OcrOnly: fieldProcessingMode = EProcessingMode.OCROnly; break;
                case ETextProcessingMode.Vote: fieldProcessingMode = EProcessingMode.Hybrid; break;
            }
            return fieldProcessingMode;
        }

        /// <summary>
        /// Reverse mapping; any value outside the three cases gives Vote.
        /// </summary>
        public static ETextProcessingMode GetETextMode(EProcessingMode processingMode) {
            ETextProcessingMode etextProcessingMode = ETextProcessingMode.Vote;
            switch (processingMode) {
                case EProcessingMode.ETextOnly: etextProcessingMode = ETextProcessingMode.ETextOnly; break;
                case EProcessingMode.OCROnly: etextProcessingMode = ETextProcessingMode.OcrOnly; break;
                case EProcessingMode.Hybrid: etextProcessingMode = ETextProcessingMode.Vote; break;
            }
            return etextProcessingMode;
        }

    }
}
