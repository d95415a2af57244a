/*
 * Learns a statistical profile of one table column from example cells and scores how well new text
 * fits it. Train feeds each cell into StatisticsNumber and Keyword accumulators: box size,
 * character, word and line counts, digit share, text syntax, left keys and, when a GeowordStore is
 * given, the square-rooted surrounding whitespace. FinishTrain must then recompute the numeric
 * statistics before they are read. The static Get helpers compute the same measures for candidate
 * text, so callers can compare them with the trained values. Serialize joins the accumulators with
 * '‡', and Deserialize also reads older layouts, synthesizing plausible statistics for fields
 * those versions lack.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using ZENRATOR.IntelligentNormalization;

namespace ZENRATOR.Table {
    /// <summary>
    /// A statistical data container derived from a number of instances of this column.
    /// </summary>
    public class ColumnModel {
        /// <summary>
        /// syntax learns from the raw cell values, and leftKey and leftKey2 from the cell's LeftKey
        /// and LeftKey2 strings; Deserialize replaces these instances with the ones it reads.
        /// </summary>
        Keyword syntax;
        Keyword leftKey;
        Keyword leftKey2;
        #region Constructors
        /// <summary>
        /// Creates a new instance for this column.
        /// </summary>
        /// <param name="columnDescription">ColumnDescription instance describing the column</param>
        public ColumnModel(ColumnDescription columnDescription, TableParams parameters) {
            // Every accumulator starts from its own start deviation in parameters; the three count
            // statistics get the extra true argument, and whitespace above and below are marked
            // NoCostsForLargerValue.
            Description = columnDescription;
            DigitPercentage = new StatisticsNumber(parameters.StartDeviationSyntax);
            Height = new StatisticsNumber(parameters.StartDeviationHeight);
            NumChars = new StatisticsNumber(parameters.StartDeviationNumChars);
            NumGeowords = new StatisticsNumber(parameters.StartDeviationNumGeowords, true);
            NumLines = new StatisticsNumber(parameters.StartDeviationNumLines, true);
            NumShortlines = new StatisticsNumber(parameters.StartDeviationNumShortlines, true);
            Width = new StatisticsNumber(parameters.StartDeviationWidth);
            WhiteLeft = new StatisticsNumber(parameters.StartDeviationWhitespace);
            WhiteAbove = new StatisticsNumber(parameters.StartDeviationWhitespace);
            WhiteAbove.NoCostsForLargerValue = true;
            WhiteRight = new StatisticsNumber(parameters.StartDeviationWhitespace);
            WhiteBelow = new StatisticsNumber(parameters.StartDeviationWhitespace);
            WhiteBelow.NoCostsForLargerValue = true;
            syntax = new Keyword(parameters);
            leftKey = new Keyword(parameters);
            leftKey2 = new Keyword(parameters);
        }
        #endregion
        #region Properties
        /// <summary>
        /// The description of this column.
        /// </summary>
        public ColumnDescription Description { get; private set; }
        /// <summary>
        /// The average percentage of digits in the values of this column.
        /// </summary>
        public StatisticsNumber DigitPercentage { get; private set; }
        /// <summary>
        /// The average height of the value zones of this column.
        /// </summary>
        public StatisticsNumber Height { get; private set; }
        /// <summary>
        /// The average whitespace left of the value zones of this column.
        /// </summary>
        public StatisticsNumber WhiteLeft { get; private set; }
        /// <summary>
        /// The average whitespace above the value zones of this column.
        /// </summary>
        public StatisticsNumber WhiteAbove { get; private set; }
        /// <summary>
        /// The average whitespace right of the value zones of this column.
        /// </summary>
        public StatisticsNumber WhiteRight { get; private set; }
        /// <summary>
        /// The average whitespace below the value zones of this column.
        /// </summary>
        public StatisticsNumber WhiteBelow { get; private set; }
        /// <summary>
        /// The average width of the value zones of this column.
        /// </summary>
        public StatisticsNumber Width { get; private set; }
        /// <summary>
        /// The average number of characters of the value cells of this column.
        /// </summary>
        public StatisticsNumber NumChars { get; private set; }
        /// <summary>
        /// The average number of words of the value cells of this column.
        /// </summary>
        public StatisticsNumber NumGeowords { get; private set; }
        /// <summary>
        /// The average number of text lines of the value cells of this column.
        /// </summary>
        public StatisticsNumber NumLines { get; private set; }
        /// <summary>
        /// The average number of text lines + words of the value cells of this column.
        /// </summary>
        public StatisticsNumber NumShortlines { get; private set; }
        /// <summary>
        /// The area used by value cells for this column.
        /// </summary>
        public double Size { get { return Width.Average * Height.Average; } }
        /// <summary>
        /// Some measure of total variability of the character properties
        /// passed to the train method.
        /// </summary>
        public double Variability { get { double horOffset = Description.HorOffsetL.Count == 0 ? 0 : Description.HorOffsetL.StdDev; return Width.StdDev + Height.StdDev + horOffset; } }
        #endregion
        #region Internal methods
        /// <summary>
        /// Writes a tab-indented, human-readable report of every statistic and keyword model; pages
        /// is passed only to the keyword dumps.
        /// </summary>
        public void Dump(StreamWriter sw, FulltextContainer pages) {
            sw.WriteLine("\t\tColumn '{0}'", Description.Name);
            sw.WriteLine("\t\t\tWidth: " + Width.Dump());
            sw.WriteLine("\t\t\tHeight: " + Height.Dump());
            sw.WriteLine("\t\t\tDigitPercentage: " + DigitPercentage.Dump());
            sw.WriteLine("\t\t\tNumChars: " + NumChars.Dump());
            sw.WriteLine("\t\t\tNumGeowords: " + NumGeowords.Dump());
            sw.WriteLine("\t\t\tNumShortlines: " + NumShortlines.Dump());
            sw.WriteLine("\t\t\tNumLines: " + NumLines.Dump());
            sw.WriteLine("\t\t\tWhiteLeft: " + WhiteLeft.Dump());
            sw.WriteLine("\t\t\tWhiteAbove: " + WhiteAbove.Dump());
            sw.WriteLine("\t\t\tWhiteRight: " + WhiteRight.Dump());
            sw.WriteLine("\t\t\tWhiteBelow: " + WhiteBelow.Dump());
            sw.WriteLine("\t\t\tSyntax: " + syntax.Dump(pages));
            sw.WriteLine("\t\t\tLeftKey: " + leftKey.Dump(pages));
            sw.WriteLine("\t\t\tLeftKey2: " + leftKey2.Dump(pages));
        }

        /// <summary>
        /// Share of digits among the non-separator characters, from 0 to 1. Example: "12 ab"
        /// becomes "12ab", giving 2 / 4 = 0.5; an empty or separator-only string returns 0 instead
        /// of dividing by zero.
        /// </summary>
        public static double GetDigitPercentage(string str) {
            str = RemoveWordBoundaries(str);
            if (str.Length == 0) {
                return 0;
            }
            else {
                int digits = 0;
                foreach (char c in str) {
                    if (Char.IsDigit(c)) {
                        ++digits;
                    }
                }
                return ((double) digits) / ((double) str.Length);
            }
        }

        /// <summary>
        /// Counts characters after removing spaces, tabs and newlines, so "12 34" gives 4.
        /// </summary>
        public static int GetNumChars(string value) {
            value = RemoveWordBoundaries(value);
            var numChars = value.Length;
            return numChars;
        }

        /// <summary>
        /// Starts at 1 and adds one per separator, so "a b\nc" gives 3, an empty string gives 1,
        /// and two adjacent spaces count as two boundaries.
        /// </summary>
        public static int GetNumGeowords(string value) {
            int numGeowords = 1;
            foreach (var c in value) {
                if (Character.IsSeparatorSymbol(c)) {
                    ++numGeowords;
                }
            }
            return numGeowords;
        }

        /// <summary>
        /// One more than the number of newlines, so an empty string counts as one line.
        /// </summary>
        public static int GetNumLines(string value) {
            int numLines = 1;
            foreach (var c in value) {
                if (c == '\n') {
                    ++numLines;
                }
            }
            return numLines;
        }

        /// <summary>
        /// Counts newlines and tabs as breaks, so "a\tb\nc" gives 3; spaces do not split.
        /// </summary>
        public static int GetNumShortlines(string value) {
            int numShortlines = 1;
            foreach (var c in value) {
                if (c == '\n' || c == '\t') {
                    ++numShortlines;
                }
            }
            return numShortlines;
        }

        /// <summary>
        /// Both key lookups delegate to the Keyword models that Train fills from the cell's LeftKey
        /// and LeftKey2.
        /// </summary>
        public double GetKeyLikelihood(string key, TableParams parameters) {
            return leftKey.GetLikelihood(key, parameters);
        }

        public double GetKey2Likelihood(string key, TableParams parameters) {
            return leftKey2.GetLikelihood(key, parameters);
        }

        /// <summary>
        /// Separators are stripped before the text is scored.
        /// </summary>
        public double GetSyntaxLikelihood(string str, TableParams parameters) {
            str = RemoveWordBoundaries(str);
            return syntax.GetLikelihood(str, parameters);
        }

        public static double GetWhiteLeft(Rectangle zone, GeowordStore store, TableParams parameters) {
            // Using the square root here compensates the influence of extreme
            // white values -> better results with few examples.
            return Math.Sqrt(store.GetWhiteLeft(zone, parameters));
        }

        public static double GetWhiteAbove(Rectangle zone, GeowordStore store, TableParams parameters) {
            // Using the square root here compensates the influence of extreme
            // white values -> better results with few examples.
            return Math.Sqrt(store.GetWhiteAbove(zone, parameters));
        }

        public static double GetWhiteRight(Rectangle zone, GeowordStore store, TableParams parameters) {
            // Using the square root here compensates the influence of extreme
            // white values -> better results with few examples.
            return Math.Sqrt(store.GetWhiteRight(zone, parameters));
        }

        public static double GetWhiteBelow(Rectangle zone, GeowordStore store, TableParams parameters) {
            // Using the square root here compensates the influence of extreme
            // white values -> better results with few examples.
            return Math.Sqrt(store.GetWhiteBelow(zone, parameters));
        }

        /// <summary>
        /// Copies the non-separator characters into a buffer of the original length and builds the
        /// string from the filled prefix only, so "a b\tc" becomes "abc".
        /// </summary>
        internal static string RemoveWordBoundaries(string str) {
            var temp = new char[str.Length];
            var i = 0;
            for (var j = 0; j < str.Length; ++j) {
                if (!Character.IsSeparatorSymbol(str[j])) {
                    temp[i] = str[j];
                    ++i;
                }
            }
            return new string(temp, 0, i);
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Adds one cell as a sample to every accumulator. Whitespace samples are skipped when
        /// store is null, so those statistics can hold fewer samples than the others. FinishTrain
        /// must run after the last cell.
        /// </summary>
        public void Train(TableCell cell, GeowordStore store, TableParams parameters) {
            TrainBox(cell.Zone);
            TrainCounters(cell.Value);
            TrainSyntaxSimple(cell.Value);
            TrainSyntax(cell.Value);
            TrainKey(cell.LeftKey);
            TrainKey2(cell.LeftKey2);
            if (store != null) {
                WhiteLeft.Add(GetWhiteLeft(cell.Zone, store, parameters));
                WhiteAbove.Add(GetWhiteAbove(cell.Zone, store, parameters));
                WhiteRight.Add(GetWhiteRight(cell.Zone, store, parameters));
                WhiteBelow.Add(GetWhiteBelow(cell.Zone, store, parameters));
            }
        }

        /// <summary>
        /// Recomputes every StatisticsNumber from its samples; the Keyword models are not touched
        /// here.
        /// </summary>
        public void FinishTrain(TableParams parameters) {
            Height.Update(parameters);
            Width.Update(parameters);
            NumChars.Update(parameters);
            NumGeowords.Update(parameters);
            NumLines.Update(parameters);
            NumShortlines.Update(parameters);
            WhiteLeft.Update(parameters);
            WhiteAbove.Update(parameters);
            WhiteRight.Update(parameters);
            WhiteBelow.Update(parameters);
            DigitPercentage.Update(parameters);
        }
        #endregion
        #region Private methods
        private void TrainBox(Rectangle zone) {
            Height.Add(zone.Height);
            Width.Add(zone.Width);
        }

        /// <summary>
        /// Uses the same static helpers that measure candidate text, so trained and measured counts
        /// are comparable.
        /// </summary>
        private void TrainCounters(string value) {
            int numChars = GetNumChars(value);
            NumChars.Add(numChars);
            int numGeowords = GetNumGeowords(value);
            NumGeowords.Add(numGeowords);
            int numLines = GetNumLines(value);
            NumLines.Add(numLines);
            int numShortlines = GetNumShortlines(value);
            NumShortlines.Add(numShortlines);
        }

        private void TrainKey(string key) {
            leftKey.AddString(key);
        }

        private void TrainKey2(string key) {
            leftKey2.AddString(key);
        }

        private void TrainSyntax(string value) {
            syntax.AddString(value);
        }

        private void TrainSyntaxSimple(string value) {
            double digitPercentage = GetDigitPercentage(value);
            DigitPercentage.Add(digitPercentage);
        }
        #endregion
        #region Public methods
        public override string ToString() {
            return Description.ToString();
        }
        #endregion
        #region Serialization
        /// <summary>
        /// Fourteen fields in a fixed order that Deserialize relies on; the counts go NumChars,
        /// NumGeowords, NumShortlines, NumLines, which differs from their declaration order.
        /// </summary>
        public string Serialize() {
            var result = new StringBuilder();
            result.Append(DigitPercentage.Serialize()); result.Append('‡');
            result.Append(Height.Serialize()); result.Append('‡');
            result.Append(Width.Serialize()); result.Append('‡');
            result.Append(syntax.Serialize()); result.Append('‡');
            result.Append(leftKey.Serialize()); result.Append('‡');
            result.Append(leftKey2.Serialize()); result.Append('‡');
            result.Append(NumChars.Serialize()); result.Append('‡');
            result.Append(NumGeowords.Serialize()); result.Append('‡');
            result.Append(NumShortlines.Serialize()); result.Append('‡');
            result.Append(NumLines.Serialize()); result.Append('‡');
            result.Append(WhiteLeft.Serialize()); result.Append('‡');
            result.Append(WhiteAbove.Serialize()); result.Append('‡');
            result.Append(WhiteRight.Serialize()); result.Append('‡');
            result.Append(WhiteBelow.Serialize());
            return result.ToString();
        }

        public static ColumnModel Deserialize(int modelVersion, string str, ColumnDescription columnDescription, TableParams parameters) {
            // Each model version has a fixed field count: 14 from version 10, 11 for 8 and 9, 9
            // for 7, 6 for 5 and 6, 5 for 4, 4 for 3, and 3 for 2 and earlier. A mismatch throws
            // before anything is read.
            string[] strList = str.Split('‡');
            if (modelVersion >= 10 && strList.Length != 14) {
                throw new ArgumentOutOfRangeException("Cannot deserialize to ColumnModel: " + str);
            }
            if ((modelVersion == 8 || modelVersion == 9) && strList.Length != 11) {
                throw new ArgumentOutOfRangeException("Cannot deserialize to ColumnModel: " + str);
            }
            if (modelVersion == 7 && strList.Length != 9) {
                throw new ArgumentOutOfRangeException("Cannot deserialize to ColumnModel: " + str);
            }
            if ((modelVersion == 5 || modelVersion == 6) && strList.Length != 6) {
                throw new ArgumentOutOfRangeException("Cannot deserialize to ColumnModel: " + str);
            }
            if (modelVersion == 4 && strList.Length != 5) {
                throw new ArgumentOutOfRangeException("Cannot deserialize to ColumnModel: " + str);
            }
            if (modelVersion == 3 && strList.Length != 4) {
                throw new ArgumentOutOfRangeException("Cannot deserialize to ColumnModel: " + str);
            }
            if (modelVersion <= 2 && strList.Length != 3) {
                throw new ArgumentOutOfRangeException("Cannot deserialize to ColumnModel: " + str);
            }
            // Starts from fresh accumulators, so anything a version does not carry keeps its
            // constructor state, for example an empty syntax model below version 4.
            var result = new ColumnModel(columnDescription, parameters);
            var i = 0;
            result.DigitPercentage.Deserialize(modelVersion, strList[i++], parameters);
            result.Height.Deserialize(modelVersion, strList[i++], parameters);
            result.Width.Deserialize(modelVersion, strList[i++], parameters);
            // The checks run in field order, so a version 3 string (no syntax, but leftKey) still
            // lines up with index i.
            if (modelVersion >= 4) {
                result.syntax = Keyword.Deserialize(modelVersion, strList[i++], parameters);
            }
            if (modelVersion >= 3) {
                result.leftKey = Keyword.Deserialize(modelVersion, strList[i++], parameters);
            }
            if (modelVersion >= 5) {
                result.leftKey2 = Keyword.Deserialize(modelVersion, strList[i++], parameters);
            }

            if (modelVersion >= 8) {
                result.NumChars.Deserialize(modelVersion, strList[i++], parameters);
                result.NumGeowords.Deserialize(modelVersion, strList[i++], parameters);
                result.NumShortlines.Deserialize(modelVersion, strList[i++], parameters);
                result.NumLines.Deserialize(modelVersion, strList[i++], parameters);
            }
            else if (modelVersion <= 7) {
                if (modelVersion == 7) {
                    result.NumChars.Deserialize(modelVersion, strList[i++], parameters);
                    result.NumGeowords.Deserialize(modelVersion, strList[i++], parameters);
                    result.NumLines.Deserialize(modelVersion, strList[i++], parameters);
                }
                else {
                    var minimumHeight = 60d;
                    var numLinesFactor = result.Height.Average / minimumHeight;
                    var numGeowordsFactor = Math.Max(1, numLinesFactor) * result.Width.Average / 80;
                    var numCharsFactor = 5 * numGeowordsFactor;
                    result.NumChars.Add(Math.Max(1, numCharsFactor));
                    result.NumChars.Add(Math.Max(1, numCharsFactor - 5));
                    result.NumChars.Add(Math.Max(1, numCharsFactor + 5));
                    result.NumChars.Update(parameters);
                    result.NumGeowords.Add(Math.Max(1, numGeowordsFactor));
                    result.NumGeowords.Add(Math.Max(1, numGeowordsFactor - 2));
                    result.NumGeowords.Add(Math.Max(1, numGeowordsFactor + 2));
                    result.NumGeowords.Update(parameters);
                    result.NumLines.Add(Math.Max(1, numLinesFactor));
                    result.NumLines.Add(Math.Max(1, numLinesFactor - 1));
                    result.NumLines.Add(Math.Max(1, numLinesFactor + 1));
                    result.NumLines.Update(parameters);
                }
                // NumShortlines is stored only from version 8, so it is estimated as the mean of
                // the word and line averages, with samples one below and one above; averages of 10
                // and 2 give 6, 5 and 7.
                var geowordsLinesFactor = (result.NumGeowords.Average + result.NumLines.Average) * 0.5;
                result.NumShortlines.Add(Math.Max(1, geowordsLinesFactor));
                result.NumShortlines.Add(Math.Max(1, geowordsLinesFactor - 1));
                result.NumShortlines.Add(Math.Max(1, geowordsLinesFactor + 1));
                result.NumShortlines.Update(parameters);
            }
            if (modelVersion >= 10) {
                result.WhiteLeft.Deserialize(modelVersion, strList[i++], parameters);
                result.WhiteAbove.Deserialize(modelVersion, strList[i++], parameters);
                result.WhiteRight.Deserialize(modelVersion, strList[i++], parameters);
                result.WhiteBelow.Deserialize(modelVersion, strList[i++], parameters);
            }
            else { // old model versions, models get overwritten sooner or later anyway
                // These versions stored no whitespace, so each side gets the same fixed spread of
                // samples instead of staying empty.
                SetPseudoRealisticWhitespace(result.WhiteLeft, parameters);
                SetPseudoRealisticWhitespace(result.WhiteAbove, parameters);
                SetPseudoRealisticWhitespace(result.WhiteRight, parameters);
                SetPseudoRealisticWhitespace(result.WhiteBelow, parameters);
            }
            // Version 10 is included, so whitespace statistics read from that version are widened
            // as well, while later versions are used as stored.
            if (modelVersion <= 10) {
                result.WhiteLeft.IncreaseVariance(parameters);
                result.WhiteAbove.IncreaseVariance(parameters);
                result.WhiteRight.IncreaseVariance(parameters);
                result.WhiteBelow.IncreaseVariance(parameters);
            }
            if (modelVersion == 8 || modelVersion == 9) {
                // serialized whiteline path, not used since boxes are trained
                i++;
            }
            return result;
        }

        /// <summary>
        /// Adds eight samples from 1 up to parameters.WhitespaceMax and recomputes, giving a broad
        /// distribution instead of an empty one.
        /// </summary>
        private static void SetPseudoRealisticWhitespace(StatisticsNumber sn, TableParams parameters) {
            sn.Add(1);
            sn.Add(5);
            sn.Add(10);
            sn.Add(15);
            sn.Add(20);
            sn.Add(30);
            sn.Add(50);
            sn.Add(parameters.WhitespaceMax);
            sn.Update(parameters);
        }
        #endregion
    }
}
