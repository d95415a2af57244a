/*
 * Holds one recognized table cell: its zone, its text, an optional trimmed value and zone,
 * normalized forms and the words to its left on the page. Normalize trims the cell's characters as
 * the column's Cut directs and stores a parsed decimal string for numeric columns. IsIdenticalWith
 * then matches two cells by comparing their value candidates and their full or trimmed zones
 * within a tolerance. CellComparerByHorPos orders cells by page, then by centre point, then by
 * name. TableCellCosts adds up weighted cost parts against a ceiling and ranks candidate cells by
 * them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace ZENRATOR.Table {
    #region Public Classes

    /// <summary>
    /// Value and Zone can be set freely, but ValueCut and ZoneCut are set only by Normalize or
    /// copied by Clone. Both act as a second identity of the cell in IsIdenticalWith and
    /// ValuesIdentical.
    /// </summary>
    public class TableCell : ICloneable {

        /// <summary>
        /// Every other constructor ends up here. A null value becomes the empty string, so Value is
        /// non-null after construction, and carriage returns are stripped, so "a\r\nb" is stored as
        /// "a\nb". OcrQuality starts at -1 and ZoneCut starts empty until a later step sets them.
        /// </summary>
        private TableCell(ColumnDescription colDescription, Rectangle zone, string value,
            string normalizedValueInside, string normalizedValueOutside, string leftKey, string leftKey2) {
            this.Zone = zone;
            this.ColumnDescription = colDescription;
            this.Value = value == null ? string.Empty : value.Replace("\r", ""); // codierungsbedingte Doppelzeilenvorschübe entfernen
            this.LeftKey = leftKey;
            this.LeftKey2 = leftKey2;
            this.OcrQuality = -1;
            this.NormalizedValueInside = normalizedValueInside;
            this.NormalizedValueOutside = normalizedValueOutside;
            this.ZoneCut = Rectangle.Empty;
        }

        /// <summary>
        /// Passes null as the inside normalized value. That value gets filled in only by Normalize
        /// or by a clone.
        /// </summary>
        public TableCell(ColumnDescription colDescription, Rectangle zone, string value, string normalizedValueOutside, string leftKey, string leftKey2)
            : this(colDescription, zone, value, null, normalizedValueOutside, leftKey, leftKey2) { }

        public TableCell(ColumnDescription colDescription, Rectangle zone, string value, string normalizedValueOutside)
            : this(colDescription, zone, value, normalizedValueOutside, null, null) { }

        public TableCell(ColumnDescription colDescription, Rectangle zone, string value)
            : this(colDescription, zone, value, null, null, null, null) { }

        /// <summary>
        /// Takes zone and text from the geoword but leaves OcrQuality at -1. The constructor that
        /// takes a geoword and left keys copies the geoword's quality instead.
        /// </summary>
        public TableCell(ColumnDescription colDescription, Geoword geoword)
            : this(colDescription, geoword.Zone, geoword.Value, null, null, null, null) { }

        /// <summary>
        /// Uses the graphical cell's inner zone, not its outer frame.
        /// </summary>
        public TableCell(GraphicalCell gCell, ColumnDescription colDescription)
            : this(colDescription, gCell.GetInnerZone(), gCell.Value) { }

        /// <summary>
        /// Builds a new ColumnDescription from the name and parameters, so the new cell shares no
        /// column object with other cells.
        /// </summary>
        public TableCell(string name, Rectangle zone, string value, TableParams parameters)
            : this(new ColumnDescription(name, false, parameters), zone, value) { }

        /// <summary>
        /// This is the only constructor that takes OcrQuality from the caller.
        /// </summary>
        public TableCell(Rectangle zone, string value, ColumnDescription colDescription,string leftKey, string leftKey2, int ocrQuality)
            : this(colDescription, zone, value, null, null, leftKey, leftKey2) {
            this.OcrQuality = ocrQuality;
        }
        public TableCell(Geoword gw, ColumnDescription colDescription, string leftKey, string leftKey2) : 
            this(gw.Zone, gw.Value, colDescription, leftKey, leftKey2, gw.OcrQuality) {      
        }

        /// <summary>
        /// OcrQuality, ValueCut and ZoneCut are copied in the initializer because the private
        /// constructor resets them. Expanded, FeatureResults and IsCut are not copied, and the
        /// ColumnDescription reference is shared, not duplicated.
        /// </summary>
        public object Clone() {
            return new TableCell(this.ColumnDescription, this.Zone, this.Value, this.NormalizedValueInside, this.NormalizedValueOutside,
                this.LeftKey, this.LeftKey2) { OcrQuality = OcrQuality, ValueCut = ValueCut, ZoneCut = ZoneCut };
        }

        /// <summary>
        /// Same copy as Clone(), but the copy is attached to the given column description.
        /// </summary>
        public TableCell Clone(ColumnDescription colDesc) {
           return new TableCell(colDesc, this.Zone, this.Value, this.NormalizedValueInside, this.NormalizedValueOutside,
                this.LeftKey, this.LeftKey2) { OcrQuality = OcrQuality, ValueCut = ValueCut, ZoneCut = ZoneCut };
        }

        public TableCell Expanded { get; set; }

        public string NormalizedValueInside { get; private set; }
        public string NormalizedValueOutside { get; internal set; }

        /// <summary>
        /// Gives null when the column is not internally normalizable. Otherwise it is true only
        /// when NormalizedValueInside is non-null, which for numeric columns means Normalize parsed
        /// the value.
        /// </summary>
        public bool? IsNormalizable {
            get {
                if (this.ColumnDescription.IsNormalizableInternal)
                    return this.NormalizedValueInside != null;
                else
                    return null;
            }
        }

        public static TableCell Construct(ColumnDescription colDescription, Rectangle zone, string value) {
            return new TableCell(colDescription, zone, value);
        }

        /// <summary>
        /// Checks ValueCut if set, else Value. A value made only of spaces parses to an empty
        /// string, not null, so it counts as numeric here.
        /// </summary>
        public bool IsNumeric() {
            return ParseDecimalString() != null;
        }

        public ColumnDescription ColumnDescription { get; private set; }
        public IFeatureResult[] FeatureResults { get; set; }
        public bool IsCut { get; set; }

        public string LeftKey { get; private set; }

        public string LeftKey2 { get; private set; }

        public string Name {
            get { return ColumnDescription.Name; }
        }

        public int OcrQuality { get; private set; }

        public bool OnFollowingPage {
            get { return ColumnDescription.OnFollowingPage; }
        }

        public string Value { get; set; }

        public string ValueCut { get; set; }

        public Rectangle Zone { get; set; }

        public Rectangle ZoneCut { get; set; }

        /// <summary>
        /// Finds the first geoword, in array order, whose zone overlaps this cell. LeftKey and
        /// LeftKey2 take the values of the one and two entries before it. A hit at index 0, or no
        /// hit, leaves both keys unchanged. A hit at index 1 sets only LeftKey and keeps the old
        /// LeftKey2.
        /// </summary>
        public void DetermineLeftKeys(Geoword[] geowordsOfPage) {
            for (int i = 0; i < geowordsOfPage.Length; i++) {
                if (geowordsOfPage[i].Zone.IntersectsWith(this.Zone)) {
                    if (i >= 1) {
                        this.LeftKey = geowordsOfPage[i - 1].Value;
                        if (i >= 2)
                            this.LeftKey2 = geowordsOfPage[i - 2].Value;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Equality looks only at Value (ordinal, case-sensitive) and Zone. Column, cut values,
        /// keys and quality are ignored.
        /// </summary>
        public override bool Equals(object obj) {
            TableCell tc = (TableCell)obj;
            return this.Value.Equals(tc.Value) && this.Zone.Equals(tc.Zone);
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        /// <summary>
        /// An empty zone never intersects. Cells whose OnFollowingPage flags differ never
        /// intersect, even if their rectangles overlap.
        /// </summary>
        public bool IntersectsWith(TableCell comp) {
            if (this.Zone.IsEmpty || comp.Zone.IsEmpty)
                return false;
            return this.OnFollowingPage == comp.OnFollowingPage && this.Zone.IntersectsWith(comp.Zone);
        }

        /// <summary>
        /// Value identity is worked out once and reused. If either cell has neither a Zone nor a
        /// ZoneCut, only the values decide. Otherwise four zone pairings are tried: full/full,
        /// cut/cut, full/cut and cut/full. Only the full/full pairing passes the column's
        /// IsNormalizable, so the normalizable shortcut in ZonesIdentical applies to that pairing
        /// alone.
        /// </summary>
        public bool IsIdenticalWith(TableCell comp, TableParams parameters) {
            bool valuesIdentical = ValuesIdentical(comp);
            if ((this.Zone.IsEmpty && this.ZoneCut.IsEmpty) || (comp.Zone.IsEmpty && comp.ZoneCut.IsEmpty))
                return valuesIdentical;
            if (ZonesIdentical(this.Zone, comp.Zone, this.OnFollowingPage == comp.OnFollowingPage, this.ColumnDescription.IsNormalizable, valuesIdentical, parameters))
                return true;
            if (ZonesIdentical(this.ZoneCut, comp.ZoneCut, this.OnFollowingPage == comp.OnFollowingPage, false, valuesIdentical, parameters))
                return true;
            if (ZonesIdentical(this.Zone, comp.ZoneCut, this.OnFollowingPage == comp.OnFollowingPage, false, valuesIdentical, parameters))
                return true;
            if (ZonesIdentical(this.ZoneCut, comp.Zone, this.OnFollowingPage == comp.OnFollowingPage, false, valuesIdentical, parameters))
                return true;
            return false;
        }

        /// <summary>
        /// Empty zones, different pages and zones that do not overlap are rejected first. After
        /// that, each edge is checked using the rectangles Inflate returns for CellTolerance. If
        /// Inflate widens each side by t, an edge counts as different once the two edges are t or
        /// more apart. For example, with t=5 and lefts 100 and 103, both 95&gt;=103 and 98&gt;=100
        /// are false, so there is no difference. With lefts 100 and 106, 101&gt;=100 is true, so
        /// that edge differs.
        /// </summary>
        private bool ZonesIdentical(Rectangle zone, Rectangle compZone, bool samePage, bool normalizable, bool valuesIdentical, TableParams parameters) {
            if (zone.IsEmpty || compZone.IsEmpty)
                return false;
            if (!samePage)
                return false;
            if (!zone.IntersectsWith(compZone))
                return false;
            Rectangle tup = zone.Inflate(parameters.CellTolerance);
            Rectangle compTup = compZone.Inflate(parameters.CellTolerance);
            // When the values match, one zone lying inside the other's tolerance box is enough,
            // whatever the edge count.
            if (valuesIdentical) { 
                    if (tup.Contains(compZone) || compTup.Contains(zone)) {
                        return true;
                    }
            }
            // Zero differing edges accept the pair even if the values differ. Up to two differing
            // edges need equal values. With three or four, only a normalizable full/full pairing
            // with equal values passes.
            int numDiffs = 0;
            if (tup.Left >= compZone.Left || compTup.Left >= zone.Left)
                numDiffs++;
            if (tup.Top >= compZone.Top || compTup.Top >= zone.Top)
                numDiffs++;
            if (tup.Right <= compZone.Right || compTup.Right <= zone.Right)
                numDiffs++;
            if (tup.Bottom <= compZone.Bottom || compTup.Bottom <= zone.Bottom)
                numDiffs++;
            if (numDiffs == 0)
                return true;
            if (numDiffs <= 2 && valuesIdentical)
                return true;
            if (normalizable && valuesIdentical)
                return true;
            return false;
        }

        /// <summary>
        /// Collects each non-empty text form of the cell with spaces, tabs and newlines stripped:
        /// Value, ValueCut, NormalizedValueOutside, and for normalizable columns
        /// NormalizedValueInside. Decimals are added only when the column is both normalizable and
        /// numeric. This lets "1.50" and "1.5" match as 1.50m == 1.5m even though their strings
        /// differ.
        /// </summary>
        private void GetValueCandidates(out string[] strings, out decimal[] decimals) {
            List<string> stringsList = new List<string>(4);
            List<decimal> decimalsList = new List<decimal>(4);
            string normalizedString = RemoveSeparators(Value);
            if (!string.IsNullOrEmpty(normalizedString))
                stringsList.Add(normalizedString);
            normalizedString = RemoveSeparators(ValueCut);
            if (!string.IsNullOrEmpty(normalizedString))
                stringsList.Add(normalizedString);
            normalizedString = RemoveSeparators(NormalizedValueOutside);
            if (!string.IsNullOrEmpty(normalizedString))
                stringsList.Add(normalizedString);
            if (this.ColumnDescription.IsNormalizable) {
                normalizedString = RemoveSeparators(NormalizedValueInside);
                if (!string.IsNullOrEmpty(normalizedString))
                    stringsList.Add(normalizedString);
                if (this.ColumnDescription.IsNumeric) {
                    foreach (string stringCandidate in stringsList) {
                        decimal decimalCandidate;
                        if (TryParseDecimalDotnet(stringCandidate, out decimalCandidate))
                            decimalsList.Add(decimalCandidate);
                    }
                }
            }
            // Distinct drops repeats, for example when ValueCut equals Value after stripping.
            strings = stringsList.Distinct().ToArray();
            decimals = decimalsList.Distinct().ToArray();
        }

        /// <summary>
        /// With no geowords there are no characters to cut, so numChars turns out zero or negative
        /// and only the numeric parse runs.
        /// </summary>
        public void Normalize() {
            Normalize(new Geoword[0]);
        }

        /// <summary>
        /// Cut.Work reports how many characters to drop from the start (numCut1) and from the end
        /// (numCut2) of the cell text. Those counts are applied to the characters of the page
        /// geowords that overlap the cell, taken in array order. For example, 8 characters with
        /// cuts 2 and 1 skip 2 and keep 5. Those 5 become ValueCut and their combined rectangle
        /// becomes ZoneCut.
        /// </summary>
        public void Normalize(Geoword[] gwCandidates) {
            if (this.ColumnDescription.Cut != null) {
                int numCut1, numCut2;
                this.ColumnDescription.Cut.Work(this.Value, out numCut1, out numCut2);
                if (numCut1 > 0 || numCut2 > 0) {
                    List<Geoword> relevantGeowords = new List<Geoword>(gwCandidates.Length);
                    foreach (Geoword gw in gwCandidates) {
                        if (gw.Zone.IntersectsWith(this.Zone))
                            relevantGeowords.Add(gw);
                    }
                    Character[] chars = relevantGeowords.SelectMany(x => x.Chars).ToArray();
                    int numChars = chars.Length - numCut1 - numCut2;
                    // numChars > 0 keeps at least one character, which UnionAllChars needs for
                    // chars[0]. If the cut would remove everything, ValueCut and ZoneCut keep
                    // whatever they held before.
                    if (numChars < chars.Length && numChars > 0) {
                        chars = chars.Skip(numCut1).Take(numChars).ToArray();
                        string unionValue;
                        Rectangle unionZone;
                        UnionAllChars(chars, out unionValue, out unionZone);
                        this.ValueCut = unionValue;
                        this.ZoneCut = unionZone;
                    }
                }
            }
            // The parse reads ValueCut when the cut step produced one, so trimmed text is what
            // gets normalized.
            if (this.ColumnDescription.IsNumeric) {
                this.NormalizedValueInside = this.ParseDecimalString();
            }
        }

        /// <summary>
        /// Needs a non-empty array. Characters are joined with no separator, and the zone grows to
        /// the bounding rectangle of all of them.
        /// </summary>
        private static void UnionAllChars(Character[] chars, out string value, out Rectangle zone) {
            value = chars[0].Value;
            zone = chars[0].Zone;
            for (int i = 1; i < chars.Length; i++) {
                value += chars[i].Value;
                zone = Rectangle.Union(zone, chars[i].Zone);
            }
        } 

        /// <summary>
        /// Uses DateTime.TryParse with the current culture and formats a success as four-digit
        /// year, two-digit month and two-digit day. A second try with spaces removed happens only
        /// if the value contained spaces, and null is returned if both tries fail.
        /// </summary>
        private static string ParseDateString(string value) {
            DateTime valueAsDateTime;
            if (DateTime.TryParse(value, out valueAsDateTime))
                return valueAsDateTime.Year.ToString("0000") + valueAsDateTime.Month.ToString("00") + valueAsDateTime.Day.ToString("00");
            else {
                string modifiedValue = value.Replace(" ", string.Empty);
                if (modifiedValue.Length < value.Length && DateTime.TryParse(modifiedValue, out valueAsDateTime))
                    return valueAsDateTime.Year.ToString("0000") + valueAsDateTime.Month.ToString("00") + valueAsDateTime.Day.ToString("00");
                else
                    return null;
            }
        }

        private string ParseDecimalString() {
            return ParseDecimalString(this.ValueCut ?? this.Value);
        }

        /// <summary>
        /// Scans right to left so a trailing ')' or currency/unit letters are seen before any
        /// digit. Only the first separator met from the right becomes the decimal point, unless
        /// the same separator occurs again further left, then all are thousands marks; earlier
        /// ones are dropped as thousands marks, so "1.234,56" gives "1234.56". Returns null for
        /// empty input, input over 20 chars, a trailing separator or any unexpected char.
        /// </summary>
        public static string ParseDecimalString(string value) {
            // Digits are prepended as the scan runs leftward, so result always holds the rightmost
            // part read so far.
            string result = string.Empty;
            // Once set, every separator further left is skipped as a thousands mark.
            bool isD = false;
            if (value.Length == 0 || value.Length > 20)
                return null;
            // Letters are skipped only in the last three positions, before any digit has been
            // read, and only when the character before them is not a space. So "12EUR" gives "12",
            // while "12 EUR" fails at 'E' unless DecimalIgnoreSymbols contains it.
            for (int i = value.Length - 1; i >= 0; i--) {
                char c = value[i];
                if (char.IsDigit(c))
                    result = c.ToString() + result;
                else if (c == ' ')
                    continue;
                else if (c == '.' || c == ',' || c == '\'') {
                    if (i == value.Length - 1) // trailing decimal point
                        return null;
                    if (isD)
                        continue;
                    // The same separator appearing again to the left marks this one as a thousands
                    // mark too. For "1.234.567" the '.' at index 5 sees IndexOf 1, sets the flag
                    // and adds no point, giving "1234567".
                    if (value.IndexOf(c) < i) {
                        isD = true;
                        continue;
                    }
                    // A leading separator gets a zero in front, so ".5" gives "0.5".
                    if (i == 0)
                        result = "0." + result;
                    else
                        result = "." + result;
                    isD = true;
                }
                else if (i == value.Length - 1 && (c == ')' || ColumnDescription.DecimalIgnoreSymbols.Contains(c))) {
                }
                else if (i == 0 && (c == '(' || ColumnDescription.DecimalIgnoreSymbols.Contains(c))) {
                }
                else if (result.Length == 0 && i > 0 && (i == value.Length - 1 || i == value.Length - 2 || i == value.Length -3) 
                         && value[i-1] != ' ' && ( char.IsUpper(c) || (char.IsLetter(c) && char.IsLetter(value[i-1]))) ) {
                }
                else if (c == '-' && (i == 0 || i == value.Length - 1))
                    result = '-' + result;
                else
                    return null;
            }
            // The result is in invariant form: digits, at most one '.', and possibly a leading
            // '-'. Parentheses around the number are dropped without adding a sign.
            return result;
        }

        /// <summary>
        /// Null passes through as null, which GetValueCandidates then skips. Carriage returns are
        /// not handled here because the constructor already removed them from Value.
        /// </summary>
        private string RemoveSeparators(string s) {
            return s?.Replace(" ", "").Replace("\t", "").Replace("\n", "");
        }

        /// <summary>
        /// When ParseDecimalString rejects the input it returns null, and decimal.TryParse then
        /// returns false with d set to zero.
        /// </summary>
        public static bool TryParseDecimal(string value, out decimal d) {
            string str = ParseDecimalString(value);
            return TryParseDecimalDotnet(str, out d);
        }

        /// <summary>
        /// InvariantCulture makes '.' the decimal point, which matches what ParseDecimalString
        /// produces. NumberStyles.Any also accepts signs, currency symbols, thousands commas and
        /// exponents.
        /// </summary>
        private static bool TryParseDecimalDotnet(string str, out decimal d) {
            return decimal.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out d);
        }

        /// <summary>
        /// Any single match between a string candidate of this cell and one of the other cell wins,
        /// and so does any match between decimal candidates. Strings are compared ordinally. A cell
        /// with no candidates, such as an empty Value and no other forms, never matches anything.
        /// </summary>
        private bool ValuesIdentical(TableCell comp) {
            string[] stringsThis;
            decimal[] decimalsThis;
            this.GetValueCandidates(out stringsThis, out decimalsThis);
            string[] stringsComp;
            decimal[] decimalsComp;
            comp.GetValueCandidates(out stringsComp, out decimalsComp);
            foreach (string sThis in stringsThis) {
                foreach (string sComp in stringsComp) {
                    if (sThis == sComp)
                        return true;
                }
            }
            foreach (decimal dThis in decimalsThis) {
                foreach (decimal dComp in decimalsComp) {
                    if (dThis == dComp)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ties favour the top. For example, a zone from 100 to 120 against a rectangle from 104 to
        /// 122 compares 4 with 2 and returns false.
        /// </summary>
        public bool TopAgreesBetter(Rectangle rectangle) {
            return Math.Abs(this.Zone.Top - rectangle.Top) <= Math.Abs(this.Zone.Bottom - rectangle.Bottom);
        }

        /// <summary>
        /// A cell with an empty zone is replaced by a cell built from the geoword, keeping this
        /// cell's column and keys. Otherwise the zones are united and the texts joined with the
        /// separator. The lower OcrQuality is kept, so 80 and 65 give 65. Cut and normalized values
        /// are not carried over.
        /// </summary>
        public TableCell Union(Geoword second, char separator) {
            if (this.Zone.IsEmpty)
                return new TableCell(second, this.ColumnDescription, this.LeftKey, this.LeftKey2);
            else {
                Rectangle union = Rectangle.Union(this.Zone, second.Zone);
                string unionValue = this.Value + separator.ToString() + second.Value;
                int unionQual = this.OcrQuality < second.OcrQuality ? this.OcrQuality : second.OcrQuality; 
                return new TableCell(union, unionValue, this.ColumnDescription, this.LeftKey, this.LeftKey2, unionQual);
            }
        }

        public override string ToString() {
            return this.Value;
        }

        /// <summary>
        /// Only Zone moves; ZoneCut keeps its old position.
        /// </summary>
        internal void MoveHorizontal(int shift) {
            this.Zone = new Rectangle(this.Zone.Left + shift, this.Zone.Top, this.Zone.Width, this.Zone.Height);
        }

        internal void MoveVertical(int shift) {
            this.Zone = new Rectangle(this.Zone.Left, this.Zone.Top + shift, this.Zone.Width, this.Zone.Height);
        }
    }

    /// <summary>
    /// A false OnFollowingPage sorts before true, so first-page cells come first. Centres use
    /// integer division, so left 10 with width 31 gives a centre of 25. Name breaks the final tie
    /// using string.CompareTo, which is culture-sensitive.
    /// </summary>
    public class CellComparerByHorPos : IComparer<TableCell> {
        #region IComparer<TableCell> Members

        public int Compare(TableCell a, TableCell b) {
            int result = a.OnFollowingPage.CompareTo(b.OnFollowingPage);
            if (result == 0) {
                result = (a.Zone.Left + a.Zone.Width / 2).CompareTo(b.Zone.Left + b.Zone.Width / 2);
                if (result == 0) {
                    result = (a.Zone.Top + a.Zone.Height / 2).CompareTo(b.Zone.Top + b.Zone.Height / 2);
                    if (result == 0) {
                        result = a.Name.CompareTo(b.Name);
                    }
                }
            }
            return result;
        }

        #endregion
    }

    /// <summary>
    /// Each Add method stores its raw part, adds the weighted part to Costs and reports whether
    /// Costs is still within MaxCosts, so a caller can stop adding once a candidate is too
    /// expensive. Calling the same Add method twice overwrites the stored part but adds to Costs
    /// both times.
    /// </summary>
    public class TableCellCosts {

        public TableCellCosts(bool isCut, bool? isNormalizable, double maxCosts, TableParams parameters) {
            this.IsCut = isCut;
            this.IsNormalizable = isNormalizable;
            this.TableParams = parameters;
            this.Costs = 0;
            this.MaxCosts = maxCosts;
            this.BoxHeightCosts = 0;
            this.BoxWidthCosts = 0;
            this.KeyCosts = 0;
            this.Key2Costs = 0;
            this.NumCharsCosts = 0;
            this.NumGeowordsCosts = 0;
            this.NumLinesCosts = 0;
            this.NumShortlinesCosts = 0;
            this.PositionCosts = 0;
            this.SyntaxCosts = 0;
            this.SyntaxSimpleCosts = 0;
            this.WhiteLeftCosts = 0;
            this.WhiteAboveCosts = 0;
            this.WhiteRightCosts = 0;
            this.WhiteBelowCosts = 0;
        }

        public double Costs { get; private set; }
        public bool IsCut { get; private set; }
        public bool? IsNormalizable { get; private set; }
        /// <summary>
        /// A null IsNormalizable counts as normalizable, so cells of columns that are not
        /// normalizable lose nothing in the comparisons.
        /// </summary>
        public bool IsNormalizableBool { get { return IsNormalizable ?? true; } }
        public double MaxCosts { get; private set; }
        public TableParams TableParams { get; private set; }
        public double BoxHeightCosts { get; private set; }
        public double BoxWidthCosts { get; private set; }
        public double KeyCosts { get; private set; }
        public double Key2Costs { get; private set; }
        public double NumCharsCosts { get; private set; }
        public double NumGeowordsCosts { get; private set; }
        public double NumLinesCosts { get; private set; }
        public double NumShortlinesCosts { get; private set; }
        public double PositionCosts { get; private set; }
        public double SyntaxCosts { get; private set; }
        public double SyntaxSimpleCosts { get; private set; }
        public double WhiteLeftCosts { get; private set; }
        public double WhiteAboveCosts { get; private set; }
        public double WhiteRightCosts { get; private set; }
        public double WhiteBelowCosts { get; private set; }

        public bool AddBoxHeightCosts(double costs) {
            this.BoxHeightCosts = costs;
            this.Costs += costs * TableParams.BoxHeightWeight;
            return this.Costs <= MaxCosts;
        }

        public bool AddBoxWidthCosts(double costs) {
            this.BoxWidthCosts = costs;
            this.Costs += costs * TableParams.BoxWidthWeight;
            return this.Costs <= MaxCosts;
        }

        public bool AddKeyCosts(double costs) {
            this.KeyCosts = costs;
            this.Costs += costs * TableParams.KeyWeight;
            return this.Costs <= MaxCosts;
        }

        public bool AddKey2Costs(double costs) {
            this.Key2Costs = costs;
            this.Costs += costs * TableParams.Key2Weight;
            return this.Costs <= MaxCosts;
        }

        public bool AddNumCharsCosts(double costs) {
            this.NumCharsCosts = costs;
            this.Costs += costs * TableParams.NumCharsWeight;
            return this.Costs <= MaxCosts;
        }

        public bool AddNumGeowordsCosts(double costs) {
            this.NumGeowordsCosts = costs;
            this.Costs += costs * TableParams.NumGeowordsWeight;
            return this.Costs <= MaxCosts;
        }

        public bool AddNumLinesCosts(double costs) {
            this.NumLinesCosts = costs;
            this.Costs += costs * TableParams.NumLinesWeight;
            return this.Costs <= MaxCosts;
        }

        public bool AddNumShortlinesCosts(double costs) {
            this.NumShortlinesCosts = costs;
            this.Costs += costs * TableParams.NumShortlinesWeight;
            return this.Costs <= MaxCosts;
        }

        /// <summary>
        /// Unlike the other parts, position costs are added without a weight.
        /// </summary>
        public bool AddPositionCosts(double costs) {
            this.PositionCosts = costs;
            this.Costs += costs;
            return this.Costs <= MaxCosts;
        }

        public bool AddSyntaxCosts(double costs) {
            this.SyntaxCosts = costs;
            this.Costs += costs * TableParams.SyntaxWeight;
            return this.Costs <= MaxCosts;
        }

        public bool AddSyntaxSimpleCosts(double costs) {
            this.SyntaxSimpleCosts = costs;
            this.Costs += costs * TableParams.SyntaxSimpleWeight;
            return this.Costs <= MaxCosts;
        }

        public bool AddWhiteLeftCosts(double costs) {
            this.WhiteLeftCosts = costs;
            this.Costs += costs * TableParams.WhiteLeftWeight;
            return this.Costs <= MaxCosts;
        }

        public bool AddWhiteAboveCosts(double costs) {
            this.WhiteAboveCosts = costs;
            this.Costs += costs * TableParams.WhiteAboveWeight;
            return this.Costs <= MaxCosts;
        }

        public bool AddWhiteRightCosts(double costs) {
            this.WhiteRightCosts = costs;
            this.Costs += costs * TableParams.WhiteRightWeight;
            return this.Costs <= MaxCosts;
        }

        public bool AddWhiteBelowCosts(double costs) {
            this.WhiteBelowCosts = costs;
            this.Costs += costs * TableParams.WhiteBelowWeight;
            return this.Costs <= MaxCosts;
        }

        /// <summary>
        /// The optional first key is negated so that a normalizable candidate sorts first. Equal
        /// totals fall back to summing the sign of each part's comparison. Three lower parts and
        /// one higher part give -2, so the result counts which side wins more parts rather than by
        /// how much.
        /// </summary>
        public int CompareTo(TableCellCosts comp, bool considerNormalizability) {
            int result = considerNormalizability ? -this.IsNormalizableBool.CompareTo(comp.IsNormalizableBool) : 0;
            if (result == 0)
                result = this.Costs.CompareTo(comp.Costs);
            if (result == 0) {
                result += this.BoxHeightCosts.CompareTo(comp.BoxHeightCosts)
                       + this.BoxWidthCosts.CompareTo(comp.BoxWidthCosts)
                       + this.KeyCosts.CompareTo(comp.KeyCosts)
                       + this.Key2Costs.CompareTo(comp.Key2Costs)
                       + this.NumCharsCosts.CompareTo(comp.NumCharsCosts)
                       + this.NumGeowordsCosts.CompareTo(comp.NumGeowordsCosts)
                       + this.NumLinesCosts.CompareTo(comp.NumLinesCosts)
                       + this.NumShortlinesCosts.CompareTo(comp.NumShortlinesCosts)
                       + this.SyntaxCosts.CompareTo(comp.SyntaxCosts)
                       + this.SyntaxSimpleCosts.CompareTo(comp.SyntaxSimpleCosts)
                       + this.PositionCosts.CompareTo(comp.PositionCosts)
                       + this.WhiteLeftCosts.CompareTo(comp.WhiteLeftCosts)
                       + this.WhiteAboveCosts.CompareTo(comp.WhiteAboveCosts)
                       + this.WhiteRightCosts.CompareTo(comp.WhiteRightCosts)
                       + this.WhiteBelowCosts.CompareTo(comp.WhiteBelowCosts);
            }
            return result;
        }

        /// <summary>
        /// Compares 2 TableCellCosts by noting different variationsof normalizability and cut
        /// if cut and costs for cutted is less
        /// </summary>
        public int CompareToSecure(TableCellCosts comp, TableParams parameters) {
            // A difference in normalizability alone decides only when the plain cost comparison
            // points the same way. Otherwise the comparison falls through to the cut-weighted
            // costs below.
            int result = -this.IsNormalizableBool.CompareTo(comp.IsNormalizableBool);
            if (result != 0) {
                int normalizableRes = this.Costs.CompareTo(comp.Costs);
                if (normalizableRes == result)
                    return normalizableRes;
            }

            // Each side's raw cost is compared against the other side's cost scaled by
            // CellCutFactor when that side is cut. For example, this side cut at 2 against uncut 3
            // with factor 1.2 gives 2.4 < 3, so the result is -1 when normalizability does not
            // favour the other side.
            double thisCompareCost = this.Costs;
            double thisCompCompareCost = this.Costs;
            double compCompareCost = comp.Costs;
            double compCompCompareCost = comp.Costs;
            if (this.IsCut) {
                // A factor of double.MaxValue makes the cut cost exactly MaxValue. No finite raw
                // cost is larger, so a cut cell can never come out ahead here.
                if (parameters.CellCutFactor == double.MaxValue) {
                    thisCompCompareCost = double.MaxValue;
                }
                else
                    thisCompCompareCost *= parameters.CellCutFactor;
            }
            if (comp.IsCut) {
                if (parameters.CellCutFactor == double.MaxValue)
                    compCompCompareCost = double.MaxValue;
                else
                    compCompCompareCost *= parameters.CellCutFactor;
            }
            if (thisCompCompareCost < compCompareCost && result <= 0)
                return -1;
            if (compCompCompareCost < thisCompareCost && result >= 0)
                return 1;
            // Zero covers costs too close to separate after weighting and cases where costs and
            // normalizability point in opposite directions.
            return 0;
        }
    }
    #endregion
}
