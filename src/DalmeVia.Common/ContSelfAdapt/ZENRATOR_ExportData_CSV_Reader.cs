/*
 * Queries tab-separated export text held in ExportDataCSV, which must be set before any query.
 * Field lines use the columns part, name, normed value, raw value, state, page, x, y, width,
 * height and source. Raw OCR lines use the columns kind, "Raw", text, state, page, x, y, width,
 * height and text direction. GetCField fetches one field and applies its raw-value annotation.
 * GetIntersectingRawWords and GetRawWords pick out raw Word lines by page and geometry, and each
 * call splits the whole text again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrabeTix.Data.Xml;
using System.Drawing;
using DrabeTix.Diagnostics.Tracing;

namespace ContSelfAdapt
{
    public class ZENRATOR_ExportData_CSV_Reader
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(ZENRATOR_ExportData_CSV_Reader));

        ///////////////Properties
        string exportDataCSV;
        public string ExportDataCSV
        {
            get
            {
                return exportDataCSV;
            }
            set
            {
                trace.WriteFinest("ExportDataCSV set: " + value);
                exportDataCSV = value;
            }
        }

        public ZENRATOR_ExportData_CSV_Reader()
        {

        }

        public ZENRATOR_ExportData_CSV_Reader(string rx)
        {
            ExportDataCSV = rx;
        }
        
        /// <summary>
        /// DocPart is the first column, such as "Header" or "Item". With no match the result is a
        /// default, empty CompactField. With more than one match, Single throws.
        /// </summary>
        public CompactField GetCField(String DocPart, String Fieldname)
        {
            CompactField result;
            var line = ExportDataCSV.Split('\n').Where(e => e.Split('\t')[0] == DocPart && e.Split('\t')[1] == Fieldname);
            // Where never returns null, so whether a line was found rests on Any.
            if (line == null || !line.Any())
            {
                result = new CompactField();
            }
            else
            {
                result = ZENRATOR_ExportData_CSV_Reader.CreateCfldFromCSVline(line.Single().Split('\t'));
                var rawVal = ExportDataCSV.Split('\n').Where(e => e.Split('\t')[0] == "Annotation" && e.Split('\t')[1] == Fieldname + "@" + CompactField.RawValueAnnotation);
                if (rawVal.Any())
                {
                    result.RawValue = Project.StandardString(rawVal.Single().Split('\t')[2]);
                }
            }
            return result;
            
        }

        /// <summary>
        /// Column 3, the raw value, is not read; RawValue equals the normalized value until an
        /// annotation replaces it. The line needs at least 11 columns, and coordinates must fit in
        /// a short or short.Parse throws.
        /// </summary>
        public static CompactField CreateCfldFromCSVline(string[] Line)
        {
            string fieldname = Project.StandardString(Line[1]);
            string fieldvalue = Project.StandardString(Line[2]);
            string fieldstate = Project.StandardString(Line[3]);
            short pg = short.Parse(Line[5]);
            short x = short.Parse(Line[6]);
            short y = short.Parse(Line[7]);
            short w = short.Parse(Line[8]);
            short h = short.Parse(Line[9]);
            string source = Line[10];

            CompactField cfld = new CompactField(fieldname, fieldvalue, new Rectangle(x, y, w, h), pg);
            cfld.SetState(Line[4]);
            cfld.Source = source;
               
            return cfld;
        }

        /// <summary>
        /// Raw OCR lines have no separate raw-value column, so page and box sit one column to the
        /// left of a field line's. Source stays null and the text direction column is ignored.
        /// </summary>
        private static CompactField CreateCfldFromCSVlineRaw(string[] Line)
        {
            string fieldvalue = Project.StandardString(Line[2]);
            short pg = short.Parse(Line[4]);
            short x = short.Parse(Line[5]);
            short y = short.Parse(Line[6]);
            short w = short.Parse(Line[7]);
            short h = short.Parse(Line[8]);

            CompactField cfld = new CompactField(Project.StandardString(Line[1]), fieldvalue, new Rectangle(x, y, w, h), pg);
            cfld.SetState(Line[3]);

            return cfld;
        }

        /// <summary>
        /// The first filter keeps lines with more than 6 columns whose columns 4 and 6 are numeric.
        /// This drops field and annotation lines, where column 4 holds a state or is blank. The
        /// second filter keeps raw Word lines on CFld.Page whose box intersects CFld.Rect. For
        /// example, Rect (100,50,80,20) meets a word at (170,60,30,10) because 170 &lt; 180. An
        /// empty CFld.Rect intersects nothing.
        /// </summary>
        public List<CompactField> GetIntersectingRawWords(CompactField CFld)
        {
            var intersectingRects = new List<CompactField>();
            foreach (string f in ExportDataCSV.Split('\n').Where(e => e.Split('\t').Length > 6 && Int32.TryParse(e.Split('\t')[4], out int res) && Int32.TryParse(e.Split('\t')[6], out res)).ToArray().Where(e => (e.Split('\t')[0] == "Word" && e.Split('\t')[1] == "Raw")
            && (Int32.Parse(e.Split('\t')[4]) == CFld.Page) && (CFld.Rect.IntersectsWith(new Rectangle(Int32.Parse(e.Split('\t')[5]), Int32.Parse(e.Split('\t')[6]), Int32.Parse(e.Split('\t')[7]), Int32.Parse(e.Split('\t')[8]))))))
            {
                intersectingRects.Add(CreateCfldFromCSVlineRaw(f.Split('\t')));
            }
            return intersectingRects;
        }

        /// <summary>
        /// The first line that fails the numeric pre-filter is only logged at finest level; the
        /// same filter below excludes it.
        /// </summary>
        public List<CompactField> GetRawWords(int MinPg, int MaxPg, int MaxY)
        {
            var Words = new List<CompactField>();

            string testS = ExportDataCSV.Split('\n').FirstOrDefault(e => e.Split('\t').Length <= 6 || !Int32.TryParse(e.Split('\t')[4], out int res) || !Int32.TryParse(e.Split('\t')[6], out res));
            if (testS != null)
                trace.WriteFinest("ExportDataCSV line with error " + testS);


            // Keeps raw Word and Line lines with a page from MinPg to MaxPg inclusive and a top y
            // strictly below MaxY.
            string[] result = ExportDataCSV.Split('\n').Where(e => e.Split('\t').Length > 6 && Int32.TryParse(e.Split('\t')[4], out int res) && Int32.TryParse(e.Split('\t')[6], out res)).ToArray().Where(e => (e.Split('\t')[0] == "Word" || e.Split('\t')[0] == "Line") 
                && (e.Split('\t')[1] == "Raw") 
                && (Int32.Parse(e.Split('\t')[4]) >= MinPg) 
                && (Int32.Parse(e.Split('\t')[4]) <= MaxPg)
                && (Int32.Parse(e.Split('\t')[6]) < MaxY)).ToArray();
            int i = -1;
            // Line entries pass the filter, but only Word entries are returned, in text order.
            foreach (string s in result)
            {
                if (s.Split('\t')[0] == "Line")
                    i++;
                else
                    Words.Add(CreateCfldFromCSVlineRaw(s.Split('\t')));
            }
            return Words;
        }

    }
}
