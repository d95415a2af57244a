/*
 * Holds a compact copy of one extracted field: name, page, state, confidence, raw and normalized
 * text, rectangle and source. Every constructor chains back to the parameterless one, which sets
 * the defaults, and then overwrites the parts it knows from an IField, from OCR fulltext XML
 * nodes, from a run of characters or from plain values. A table cell keeps its location in Name as
 * "table[row].column", and AsTableField splits that into a CompactTableField. ToCompactFields
 * rebuilds fields from tab-separated export text: first the Header lines, then the Item lines,
 * then any "@__RawValue" Annotation lines, which replace RawValue.
 */
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using System.Drawing;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using DalmeVia.Common;
using System.Xml;

namespace ContSelfAdapt
{
    public class CompactField
    {
        /// <summary>
        /// Used only by AsTableField, to log a parse failure before the exception is rethrown.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(CompactField));

        /// <summary>
        /// Annotation key whose value replaces RawValue when present; the export text stores it
        /// under the key "fieldName@__RawValue".
        /// </summary>
        public static string RawValueAnnotation = "__RawValue";

        public string Name { get; set; }

        public short Page { get; set; }

        public DataState State { get; set; }

        public int Confidence { get; set; }

        /// <summary>
        /// -1 means no quality is known; ComputeOcrQuality also returns -1 when it finds no scores.
        /// </summary>
        public int OcrQuality { get; set; }

        public int Freq { get; set; }

        public string RawValue { get; set; }

        public string NormedValue { get; set; }

        public Rectangle Rect { get; set; }

        public string Source { get; set; }


        /// <summary>
        /// Filled only by the fulltext XML constructor and null otherwise; XmlIgnore keeps these
        /// nodes out of XML serialization.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public XmlNode[] CharacterDetails { get; private set; }


        /// <summary>
        /// Defaults are page 0, empty raw and normed text, OcrQuality -1 and state Empty, while
        /// Confidence stays 0 and Rect stays Rectangle.Empty.
        /// </summary>
        public CompactField()
        {
            Page = 0;
            RawValue = "";
            NormedValue = "";
            OcrQuality = -1;
            State = DataState.Empty;
        }

        /// <summary>
        /// The same text becomes both the raw and the normalized value, and the state becomes New.
        /// </summary>
        public CompactField(string value) : this()
        {
            RawValue = value;
            NormedValue = value;
            State = DataState.New;
        }

        public CompactField(string name, string value) : this(value)
        {
            Name = name;
        }

        public CompactField(string name, string value, Rectangle rect) : this(name, value)
        {            
            Rect = rect;
        }

        /// <summary>
        /// Leaves the name null and the rectangle empty; only the XML-based constructors use it,
        /// and they fill Rect afterwards.
        /// </summary>
        private CompactField(string value, short page) : this(null, value, Rectangle.Empty, page)
        {
        }

        public CompactField(string name, string value, Rectangle rect, short page) : this(name, value, rect)
        {
            Page = page;
        }

        /// <summary>
        /// The page is the first source's PageNumber minus one, so a source on page 3 gives page 2;
        /// with no sources the page is -1.
        /// </summary>
        public CompactField(IField field) : this(field, field.Name, field.Sources.Count == 0 ? -1 : field.Sources[0].PageNumber -1)
        {
        }

        /// <summary>
        /// The chained constructor sets State to New, and the field's own state then overwrites it.
        /// OcrQuality is copied from Confidence. A __RawValue annotation, when the field has one,
        /// replaces the raw text taken from field.Value.
        /// </summary>
        public CompactField(IField field, string name, int page) : this(name, field.Value, field.Zone)
        {
            State = field.State;
            Confidence = field.Confidence;
            OcrQuality = field.Confidence;
            Page = (short)page;

            Annotation raw = field.Annotations[RawValueAnnotation];
            if (raw != null)
            {
                RawValue = raw.Value;
            }
        }

        /// <summary>
        /// The node must have a "value" child, because InnerText is read directly from the result
        /// of SelectSingleNode.
        /// </summary>
        public CompactField(XmlNode fulltextNode, int page) : this(fulltextNode.SelectSingleNode("value").InnerText, (short)page)
        {
            // Copies the logword/char nodes into an array in document order.
            XmlNodeList chars = fulltextNode.SelectNodes("logword/char");
            CharacterDetails = new XmlNode[chars.Count];
            for (int i = 0; i < CharacterDetails.Length; i++)
            {
                CharacterDetails[i] = chars[i];
            }

            // The rectangle comes from the node's own "box" child, not from its characters.
            Rect = GetGeometry(fulltextNode);
        }

        /// <summary>
        /// The character nodes are indexed in parallel with fieldValue, so from=2 and length=3
        /// unite the boxes of chars 2, 3 and 4. While the running box is still empty it is replaced
        /// rather than united. With length 0, Rect stays empty.
        /// </summary>
        public CompactField(string fieldValue, XmlNodeList chars, int from, int length, int page) : this(fieldValue.Substring(from, length), (short)page)
        {
            Rectangle geom = Rectangle.Empty;
            for (int i = from; i < from + length; i++)
            {
                Rectangle charGeom = GetGeometry(chars[i]);
                if (geom.IsEmpty)
                {
                    geom = charGeom;
                }
                else
                {
                    geom = Rectangle.Union(geom, charGeom);
                }
            }
            Rect = geom;
        }

        /// <summary>
        /// Reads "box" as four space-separated integers x, y, width and height, so "10 20 30 40"
        /// gives Rectangle(10,20,30,40). Any other token count, or no box, gives Rectangle.Empty,
        /// and a non-numeric token makes int.Parse throw.
        /// </summary>
        public static Rectangle GetGeometry(XmlNode fulltextNode)
        {
            XmlNode geom = fulltextNode.SelectSingleNode("box");
            if (geom != null)
            {
                string[] coordinates = geom.InnerText.Split(' ');
                if (coordinates.Length == 4)
                {
                    return new Rectangle(int.Parse(coordinates[0]), int.Parse(coordinates[1]), int.Parse(coordinates[2]), int.Parse(coordinates[3]));
                }
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Takes the third space-separated token of each character's "choices" text as its score
        /// and returns the lowest one. Scores 80, 65 and 90 give 65. Characters without choices, or
        /// with fewer than three tokens, are skipped.
        /// </summary>
        public static int ComputeOcrQuality(XmlNode[] characters)
        {
            int q = -1;

            foreach (XmlNode cNode in characters)
            {
                XmlNode choices = cNode.SelectSingleNode("choices");
                if (choices != null)
                {
                    string[] conf = choices.InnerText.Split(' ');
                    if (conf.Length > 2)
                    {
                        int cQual = int.Parse(conf[2]);
                        if (q == -1)
                        {
                            q = cQual;
                        }
                        else if (cQual < q)
                        {
                            q = cQual;
                        }
                    }
                }
            }

            return q;
        }

        /// <summary>
        /// The text "Ok" maps to DataState.New. Any text not listed leaves State unchanged.
        /// </summary>
        public void SetState(string state)
        {
            switch (state)
            {
                case "Empty": { State = DataState.Empty; break; }
                case "Error": { State = DataState.Error; break;}
                case "None": { State = DataState.None; break;}
                case "Ok": { State = DataState.New; break; }
                case "Reject": { State = DataState.Reject; break; }
            }
        }

        /// <summary>
        /// One Field is built from RawValue, and the transform runs on it once per action point in
        /// array order, so each step sees the previous step's result. Only the final value and
        /// state are copied back.
        /// </summary>
        public void Normalize(string fieldName, string tableName, BobFieldRuleTransform fieldNormalizer, DataPool pool, NormActionPoint[] actionPoints)
        {
            Field f = new Field(pool, fieldName, RawValue);
            foreach (NormActionPoint ap in actionPoints)
            {
                fieldNormalizer.Transform(f, tableName, ap);
            }
            NormedValue = f.Value;
            State = f.State;
        }


        /// <summary>
        /// Returns null when Name has no "]." table part. Source, Confidence, RawValue and State
        /// are carried over, and NormedValue becomes the cell value. OcrQuality is not copied, so
        /// it falls back to -1. Parse errors, such as a null Name or a non-numeric row, are logged
        /// and rethrown.
        /// </summary>
        public CompactTableField AsTableField()
        {
            try
            {
                string tableName;
                int row;
                string colName;
                ParseTableCellName(Name, out tableName, out row, out colName);
                if (tableName == null)
                {
                    return null;
                }
                else
                {
                    var ret = new CompactTableField(colName, tableName, row, NormedValue, Rect, Page)
                    {
                        Source = Source,
                        Confidence = this.Confidence,
                        RawValue = this.RawValue,
                        State = this.State
                    };
                    return ret;
                }
            }
            catch (System.Exception ex)
            {
                trace.WriteError("Could not read as table field: " + Name + ": " + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// For "Invoice[3].Amount": "]." is found at index 9 and "[" at index 7, which gives table
        /// "Invoice", row 3 and column "Amount". A name whose "]." comes first leaves every output
        /// at null or 0.
        /// </summary>
        private static void ParseTableCellName(string str, out string tableName, out int row, out string colName)
        {
            tableName = null;
            row = 0;
            colName = null;
            int tableSeparator = str.IndexOf("].");
            if (tableSeparator > 0)
            {
                int rowStart = str.IndexOf("[");
                tableName = str.Substring(0, rowStart);
                colName = str.Substring(tableSeparator + 2);
                rowStart++;
                string rowIdx = str.Substring(rowStart, tableSeparator - rowStart);
                row = int.Parse(rowIdx);
            }
        }

        /// <summary>
        /// Header lines are collected before Item lines, so headers come first in the result
        /// whatever the line order in the text.
        /// </summary>
        public static CompactField[] ToCompactFields(string csvData)
        {

            var cflds = new List<CompactField>();
            string[] lines = csvData.Split('\n');
            foreach (string line in lines.Where(x => x.Split('\t')[0] == "Header"))
            {
                var fld = ZENRATOR_ExportData_CSV_Reader.CreateCfldFromCSVline(line.Split('\t'));
                cflds.Add(fld);
            }

            foreach (string line in lines.Where(x => x.Split('\t')[0] == "Item"))
            {
                var fld = ZENRATOR_ExportData_CSV_Reader.CreateCfldFromCSVline(line.Split('\t'));
                var ctfld = fld.AsTableField();
                // AsTableField can return null here for an Item name without a table part, which
                // is skipped.
                if (ctfld != null)
                {
                    cflds.Add(ctfld);
                }
            }
            var annotations = lines.Where(x => x.Split('\t')[0] == "Annotation");
            foreach (var cfld in cflds)
            {
                // Table cells look up annotations by NameCSV, which rebuilds the
                // "table[row].column" key that the writer used.
                string nameToLoadFor = (cfld is CompactTableField) ? (cfld as CompactTableField).NameCSV : cfld.Name;
                // Single throws if more than one annotation line matches the same field.
                var i = annotations.Where(x => x.Split('\t')[1] == nameToLoadFor + "@__RawValue");
                if (i.Any())
                {
                    cfld.RawValue = Project.StandardString(i.Single().Split('\t')[2]);
                }
            }

            return cflds.ToArray();
        }

        public override string ToString()
        {
            return RawValue;
        }
    }
}
