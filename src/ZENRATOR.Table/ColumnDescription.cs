/*
 * Describes one table column: its name, content type, page placement, alignment and horizontal
 * edge statistics learned from training zones. During training, TrainHorOffset collects left and
 * right edges, and FinishTrain then updates the edge statistics and the four expansion parameters.
 * Normalize turns numeric cell text into a plain decimal string, trimming it first through the
 * optional Cut and then stripping brackets, one currency or percent symbol and thousands marks.
 * Serialize writes the learned state as '◇'-separated fields, and Deserialize reads them back,
 * expecting a field count that depends on the model version.
 */
using System;
using System.Linq;
using System.Text;
using ZENRATOR.IntelligentNormalization;
using System.Globalization;

namespace ZENRATOR.Table {
    /// <summary>
    /// Description of a column of a table.
    /// </summary>
    public class ColumnDescription {
        #region Constructors
        /// <summary>
        /// The main constructor, which all other overloads reach. The column starts active with
        /// undetermined alignment, both edge statistics seeded from
        /// parameters.StartDeviationVectorHor, and untrained expansion parameters.
        /// </summary>
        public ColumnDescription(string name, TableItemType type, bool onFollowingPage, bool shared, TableParams parameters) {
            Name = name;
            Type = type;
            OnFollowingPage = onFollowingPage;
            Shared = shared;
            Active = true;
            Alignment = Alignment.Undetermined;
            HorOffsetL = new StatisticsNumber(parameters.StartDeviationVectorHor);
            HorOffsetR = new StatisticsNumber(parameters.StartDeviationVectorHor);
            InitExpansions();
        }

        /// <summary>
        /// Shortcut constructors: any omitted type becomes Generic, shared becomes false, and
        /// omitted parameters become a new default TableParams.
        /// </summary>
        public ColumnDescription(string name, TableItemType type, bool onFollowingPage, TableParams parameters)
            : this(name, type, onFollowingPage, false, parameters) {
        }

        public ColumnDescription(string name)
            : this(name, false) {
        }

        public ColumnDescription(string name, bool onFollowingPage)
            : this(name, TableItemType.Generic, onFollowingPage, new TableParams()) {
        }

        public ColumnDescription(string name, bool onFollowingPage, TableParams parameters)
            : this(name, TableItemType.Generic, onFollowingPage, parameters) {
        }

        public ColumnDescription(string name, TableItemType type, TableParams parameters)
            : this(name, type, false, parameters) {
        }
        #endregion
        #region Static methods
        /// <summary>
        /// Same result as the (name, onFollowingPage) constructor, which also passes a new default
        /// TableParams.
        /// </summary>
        public static ColumnDescription Construct(string name, bool onFollowingPage) {
            return new ColumnDescription(name, onFollowingPage, new TableParams());
        }
        #endregion
        #region Properties
        public string Name { get; private set; }
        public bool Active { get; set; }
        public Alignment Alignment { get; set; }
        public Cut Cut { get; set; }
        /// <summary>
        /// Expansion parameters are replaced wholesale by InitExpansions, Clone and the
        /// constructor, so references held elsewhere may go stale.
        /// </summary>
        internal BooleanModelParam ExpandBottom { get; private set; }
        internal BooleanModelParam ExpandLeft { get; private set; }
        internal BooleanModelParam ExpandRight { get; private set; }
        internal BooleanModelParam ExpandTop { get; private set; }
        internal StatisticsNumber HorOffsetL { get; private set; }
        internal StatisticsNumber HorOffsetR { get; private set; }
        /// <summary>
        /// If true, this column contains means that normalization with an
        /// internal normalization model is possible.
        /// </summary>
        public bool IsNormalizableInternal { get { return IsNumeric; } }
        /// <summary>
        /// If true, this column contains a type that can be normalized (internally
        /// or externally).
        /// </summary>
        public bool IsNormalizable { get { return IsNormalizableInternal || Type == TableItemType.Date || Type == TableItemType.Unit; } }
        /// <summary>
        /// If true, this column contains a numeric type.
        /// </summary>
        public bool IsNumeric { get { return Type == TableItemType.Decimal || Type == TableItemType.Amount || Type == TableItemType.UnitAmount; } }
        /// <summary>
        /// If true, the cells of this column are located on the following page
        /// of the table.
        /// </summary>
        public bool OnFollowingPage { get; set; }
        /// <summary>
        /// If true, there is a useful regexp for this column type available.
        /// </summary>
        public bool PreconfiguredRegexpAvailable { get { return IsNumeric; } }
        /// <summary>
        /// Search order for the parameters search. Lower values are tried first.
        /// </summary>
        public int SearchOrder { get; set; }
        /// <summary>
        /// If this column is 'shared' (this is constant and cannot be changed).
        /// </summary>
        public bool Shared { get; private set; }
        /// <summary>
        /// Content type of this column.
        /// </summary>
        public TableItemType Type { get; set; }
        #endregion
        #region Public static properties
        /// <summary>
        /// Read by PreprocessDecimalString, which removes at most one of these characters, either
        /// at the start or at the end of the value.
        /// </summary>
        public static string DecimalIgnoreSymbols { get { return "%$€£₺¥₽₩원฿₫₹"; } }
        #endregion
        #region Public methods
        /// <summary>
        /// Builds a fresh column from parameters, then overwrites its learned state with copies.
        /// Cut and SearchOrder are not carried over, and Active is reset to true by the
        /// constructor.
        /// </summary>
        public ColumnDescription Clone(TableParams parameters) {
            var clone = new ColumnDescription(Name, Type, OnFollowingPage, Shared, parameters);
            clone.Alignment = Alignment;
            clone.HorOffsetL = HorOffsetL.Clone(parameters);
            clone.HorOffsetR = HorOffsetR.Clone(parameters);
            clone.ExpandBottom = ExpandBottom.Clone();
            clone.ExpandLeft = ExpandLeft.Clone();
            clone.ExpandRight = ExpandRight.Clone();
            clone.ExpandTop = ExpandTop.Clone();
            return clone;
        }

        /// <summary>
        /// Non-numeric columns return the value unchanged. For numeric ones, Cut.Work reports how
        /// many characters to drop at the start and at the end, and the rest goes to
        /// ParseDecimalString, which may return null.
        /// </summary>
        public string Normalize(string value) {
            if (IsNumeric) {
                if (Cut != null) {
                    int start, end;
                    Cut.Work(value, out start, out end);
                    value = value.Substring(start, value.Length - start - end);
                }
                return ParseDecimalString(value);
            }
            else
                return value;
        }

        /// <summary>
        /// Two columns match on name and page placement alone, so type, alignment and trained
        /// statistics play no part.
        /// </summary>
        public bool Equals(ColumnDescription cd) {
            return Name == cd.Name && OnFollowingPage == cd.OnFollowingPage;
        }

        /// <summary>
        /// Compares position by position, so the same columns in another order do not match.
        /// </summary>
        public static bool Equals(ColumnDescription[] a, ColumnDescription[] b) {
            if (a.Length != b.Length)
                return false;
            for (int i = 0; i < a.Length; i++)
                if (!a[i].Equals(b[i]))
                    return false;
            return true;
        }

        /// <summary>
        /// Replaces all four expansion parameters with new untrained ones, which discards anything
        /// learned so far.
        /// </summary>
        public void InitExpansions() {
            ExpandBottom = new BooleanModelParam();
            ExpandLeft = new BooleanModelParam();
            ExpandRight = new BooleanModelParam();
            ExpandTop = new BooleanModelParam();
        }
        #endregion
        #region Static methods
        /// <summary>
        /// Returns the date as four-digit year, two-digit month and two-digit day with no
        /// separators. If the first parse fails, it retries without spaces, but only if the value
        /// actually contained spaces; otherwise it returns null.
        /// </summary>
        private static string ParseDateString(string value) {
            DateTime dt;
            if (DateTime.TryParse(value, out dt)) {
                return dt.Year.ToString("0000") + dt.Month.ToString("00") + dt.Day.ToString("00");
            }
            else {
                var value2 = value.Replace(" ", String.Empty);
                if (value2.Length < value.Length) {
                    if (DateTime.TryParse(value2, out dt)) {
                        return dt.Year.ToString("0000") + dt.Month.ToString("00") + dt.Day.ToString("00");
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the normalized decimal representation.
        /// Since the result string will be converted to double-pricision numeric value,
        /// rejects any string longer than 20 characters.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ParseDecimalString(string value) {
            // The length limit applies to the raw input, before brackets and symbols are stripped.
            if (value.Length > 20) {
                return null;
            }
            value = PreprocessDecimalString(value);
            // parse '0'-'9' '.' ',' '\'' '-' ' '
            string result = String.Empty;
            bool GotDecimalSeparator = false;
            // Scans from the right so that the first separator found can be judged against earlier
            // occurrences of the same character. Example "1,234.56": '.' is the only '.', so it
            // becomes the decimal point; the later ',' is skipped, giving "1234.56".
            for (var i = value.Length - 1; i >= 0; i--) {
                char ch = value[i];
                if (Char.IsDigit(ch)) {
                    result = ch.ToString() + result;
                    continue;
                }
                else if (ch == ' ') {
                    continue;
                }
                else if (ch == '.' || ch == ',' || ch == '\'') {
                    // A trailing '.', ',' or apostrophe makes the whole value invalid, so "12."
                    // yields null.
                    if (i == value.Length - 1) { // If '.' or ',' is in the last position, it's no valid Decimal value
                        return null;
                    }
                    // If the rightmost separator also occurs further left, every separator is read
                    // as a thousands mark. Example "1.234.567": the '.' at index 5 has another at
                    // index 1, so no decimal point is emitted and the result is "1234567".
                    if (GotDecimalSeparator == false && value.IndexOf(ch) < i) {
                        GotDecimalSeparator = true; // the same separator further left: all are thousands marks
                        continue;
                    }
                    if (GotDecimalSeparator == false) {
                        // A separator at index 0 gets a leading zero, so ",5" becomes "0.5".
                        if (i == 0) {
                            result = "0." + result;
                        }
                        else {
                            result = "." + result;
                        }
                        GotDecimalSeparator = true;
                        continue;
                    }
                    else { // further separators are skipped, unless in the first position
                        // Once the decimal point is placed, other separators are dropped, but one
                        // at index 0 still makes the value invalid.
                        if (i == 0) {
                            return null;
                        }
                        continue;
                    }
                }
                else if (ch == '-') {
                    // A minus is accepted only as the first or last character; anywhere else it
                    // falls through to the null return, as does any letter or other symbol.
                    if (i == 0 || i == value.Length - 1) {
                        result = "-" + result;
                        continue;
                    }
                }
                return null;
            }
            return result;
        }

        /// <summary>
        /// Strips at most one '(' at the start and one ')' at the end, each on its own, then at
        /// most one ignore symbol. A leading symbol takes priority, so a trailing one is kept when
        /// both are present.
        /// </summary>
        private static string PreprocessDecimalString(string value) {
            // strip a leading '(' and a trailing ')'
            if (value.Length > 0 && value[0] == '(') {
                value = value.Substring(1);
            }
            if (value.Length > 0 && value[value.Length - 1] == ')') {
                value = value.Substring(0, value.Length - 1);
            }
            // remove a currency or percent symbol
            if (value.Length > 0 && DecimalIgnoreSymbols.Contains(value[0])) {
                value = value.Substring(1);
            }
            else if (value.Length > 0 && DecimalIgnoreSymbols.Contains(value[value.Length - 1])) {
                value = value.Substring(0, value.Length - 1);
            }
            return value;
        }
        #endregion
        #region Internal methods
        /// <summary>
        /// Call once per training zone, before FinishTrain.
        /// </summary>
        public void TrainHorOffset(Rectangle zone) {
            HorOffsetL.Add(zone.Left);
            HorOffsetR.Add(zone.Right);
        }

        /// <summary>
        /// Turns the accumulated edges and expansion observations into their final values; it
        /// should follow all TrainHorOffset calls for the training run.
        /// </summary>
        internal void FinishTrain(TableParams parameters) {
            HorOffsetL.Update(parameters);
            HorOffsetR.Update(parameters);
            ExpandBottom.Update();
            ExpandLeft.Update();
            ExpandRight.Update();
            ExpandTop.Update();
        }
        #endregion
        #region Public methods
        public override string ToString() {
            return Name;
        }
        #endregion
        #region Serialization
        /// <summary>
        /// Writes nine fields in a fixed order: name, alignment as an invariant integer, page flag,
        /// left and right offsets, then the bottom, left, top and right expansions. Deserialize
        /// reads them in the same order. Type and Shared are not written, and a name containing '◇'
        /// would change the field count.
        /// </summary>
        public string Serialize() {
            var s = new StringBuilder();
            s.Append(Name);
            s.Append('◇');
            s.Append(((int) Alignment).ToString(CultureInfo.InvariantCulture));
            s.Append('◇');
            s.Append(OnFollowingPage ? "p1" : "p0");
            s.Append('◇');
            s.Append(HorOffsetL.Serialize());
            s.Append('◇');
            s.Append(HorOffsetR.Serialize());
            s.Append('◇');
            s.Append(ExpandBottom.Serialize());
            s.Append('◇');
            s.Append(ExpandLeft.Serialize());
            s.Append('◇');
            s.Append(ExpandTop.Serialize());
            s.Append('◇');
            s.Append(ExpandRight.Serialize());
            return s.ToString();
        }

        public static ColumnDescription Deserialize(int modelVersion, string str, TableParams parameters) {
            string[] strList = str.Split('◇');
            // The model version fixes the field count: version 10 and later has nine fields,
            // versions 5 to 9 have three (name, alignment, page flag), and older versions have
            // two.
            int expected = modelVersion >= 10 ? 9 :
                           modelVersion >= 5 ? 3 : 2;
            if (strList.Length != expected) {
                throw new ArgumentOutOfRangeException("Cannot deserialize to ColumnDescription: " + str);
            }
            // The result is always a Generic, non-shared column, since type and shared state are
            // not stored.
            var result = new ColumnDescription(strList[0], false, parameters);
            var i = 1;
            result.Alignment = (Alignment) int.Parse(strList[i++]);
            if (modelVersion >= 5) {
                result.OnFollowingPage = (strList[i++] == "p1");
            }
            if (modelVersion >= 10) {
                // The offset fields are read into the statistics the constructor created from
                // parameters; older versions keep those seeded, untrained values.
                result.HorOffsetL.Deserialize(modelVersion, strList[i++], parameters);
                result.HorOffsetR.Deserialize(modelVersion, strList[i++], parameters);
                result.ExpandBottom.Deserialize(modelVersion, strList[i++]);
                result.ExpandLeft.Deserialize(modelVersion, strList[i++]);
                result.ExpandTop.Deserialize(modelVersion, strList[i++]);
                result.ExpandRight.Deserialize(modelVersion, strList[i++]);
            }
            return result;
        }
        #endregion
    }
}
