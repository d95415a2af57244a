namespace DrabeTix.Algorithms.TextSorter {
    /// <summary>
    /// The despeckling and line-merging values of TextSorter and TextSegment.
    /// </summary>
    public static class Constants {
        // constants for the despeckling

        public const double StampInclinationThreshold = 0.10; // everything above is the inclination of a stamp
        /// <summary>
        /// A value compared against the speckle confidence from GetSpeckleConf, which lies between
        /// 0 and 1.
        /// </summary>
        public const double SpeckleConfThreshold = 0.29; // above this threshold we have a speckle (or brackets
        // from table borders

        public const double SpeckleFormFactor = 0.16; // cause formfactor is 1 for a black rectangle / like of [|]
        // unless black border is placed around the words
        public const double SpeckleBorderFactor = 10.0; // if word is on border, this factor must weight somehow
        public const double OcrConsiderationFactor = 0.2; // limits value of badness over quotient from ocr

        public const double DespeckleHeightCriterionFactor = 14.0;
        public const double DespecklePositionCriterionFactor = 30.0;

        public const double DespeckleOcrCriterionFactor = 2.9;
        public const double DespeckleThreshold1 = 1.5;
        public const double DespeckleThreshold2 = 6.6; // Threshold for Speckle removal of a single segment

        public const double SpeckleSingleSegmentThreshold = 0.07; // despeckling of a single segment

        public const int MinCharsForInclinationDetermination = 3;


        /// <summary>
        /// A pair of lines is merged only when its same-line probability is strictly above this
        /// value.
        /// </summary>
        public const double LineProbThreshold = 0.62;
        public const double TextlineExponent = 2.0;
        public const double TextlineHorposExponent = 0.52;

        public const double TextlineCompareParam1 = 0.52;
        public const double TextlineCompareParam2 = 0.45;

        public const double MaxTextlineInclinationDiff = 0.22;
    } // class Constants
} // namespace
