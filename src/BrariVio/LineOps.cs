/*
 * Matches field rectangles to table rows by vertical overlap and returns the matches as a flat
 * list of name pairs. Fields come either from add or from a path tree built by addField and read
 * back through selectFieldSet, while addRow groups rectangles by name into FieldSet boxes, with
 * names starting with "#" reserved for header, footer, check and first-row sets.
 * assignFieldsToRows sorts fields and rows by bottom edge, walks the rows, and removes or nulls
 * each field once it is placed, so later rows only see what is left. Results accumulate in
 * FieldsInRows across calls, and setDebugHints can switch on an SVG dump of the layout.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace BrariVio
{
    [Guid("247A1AFC-E5BE-4c3c-947F-64986CC589D2")]
    public class LineOps : ILineOps
    {
        /// <summary>
        /// Working list of fields waiting for a row; filled by add or replaced by
        /// assignTableToTable, and shrunk during assignment, so a later call sees only leftovers.
        /// </summary>
        ArrayList Fields;
        /// <summary>
        /// Taken from the "#CheckHeader" row on each assignFieldsToRows call and read by
        /// ConditionalAddNamesRemoveField; null when no such row exists.
        /// </summary>
        FieldSet CheckHeader;

        //interface ILineOps
        public void setDebugHints
            (string DebugHints)
        {
            // Items are split on spaces into at most 10 parts, so a tenth item keeps the rest of
            // the string, spaces included. ListDictionary.Add throws ArgumentException on a key
            // already present, including one set by an earlier call.
            if (DebugHints.IndexOf("=") > 0)
            {
                foreach(string item in DebugHints.Split(" ".ToCharArray(), 10))
                {
                    if(item.Split("=".ToCharArray(), 2).Length > 1)
                    {
                        debugDir.Add(item.Split("=".ToCharArray(), 2)[0], item.Split("=".ToCharArray(), 2)[1]);
                    }
                }
            }
        }

        //interface ILineOps
        public void add
            (string FieldName,
             int x, int y,
             int w, int h)
        {
            if (Fields == null)
            {
                // Created on first use; while it is still null, assignFieldsToRows returns an
                // empty array.
                Fields = new ArrayList();
            }
            Fields.Add(new Field(FieldName, x, y, w, h));
        }
        //interface ILineOps
        public void addRow
            (string RowName,
             string FieldName,
             int x, int y,
             int w, int h)
        {
            // Each call adds one rectangle to the named FieldSet, whose box grows to the union of
            // all its rectangles.
            if (TableRows.Contains(RowName))
            {
                ((FieldSet)TableRows[RowName]).add(new Field(FieldName, x, y, w, h));
            }
            else
            {
                FieldSet fs = new FieldSet(RowName);
                fs.add(new Field(FieldName, x, y, w, h));
                TableRows.Add(RowName, fs);
            }
        }
        //interface ILineOps
        public void addField
            (string Path,
             string FieldName,
             int x, int y, int w, int h)
        {
            if (!Regex.IsMatch(Path, child + "*"))
            {
                throw new ArgumentException("BrariVio.addField: Path not valid", "Path");
            }
            if (!Regex.IsMatch(FieldName, @"\w+"))
            {
                throw new ArgumentException("BrariVio.addField: FieldName not valid", "FieldName");
            }
            // Keys form a path tree such as "/t/r1/a" that selectFieldSet walks by prefix; the
            // same path and name again replaces the earlier field.
            AllFields[Path + "/" + FieldName] = new Field(FieldName, x, y, w, h);
        }

        /// <summary>
        /// A key that equals path yields a set holding that one field; otherwise each distinct next
        /// segment under path becomes a nested set built by recursion. For keys "/t/r1/a",
        /// "/t/r1/b" and "/t/r2/a", path "/t" gives set "t" holding "r1" (with sets "a" and "b")
        /// and "r2".
        /// </summary>
        private FieldSet selectFieldSet(string path)
        {
            FieldSet fs = null;
            ListDictionary subpaths = new ListDictionary();

            if (Regex.IsMatch(path, child + "*"))
            {
                // $+ is the last captured group, so the set is named after the final segment:
                // "/t/r1" becomes "r1".
                fs = new FieldSet(Regex.Replace(path, "(" + child + "*\\/)(\\w+)$", "$+"));

                if (AllFields.Contains(path))
                {
                    fs.add((Field)AllFields[path]);
                }
                else
                {
                    foreach (DictionaryEntry entry in AllFields)
                    {
                        // Prefix match up to a "/" boundary, so "/a/b" matches keys under
                        // "/a/b/" but not under "/a/bc".
                        if(((string)entry.Key).IndexOf(path + "/") == 0)
                        {
                            // Cuts the key to path plus one segment: with path "/t", "/t/r1/a"
                            // becomes "/t/r1". A key only one segment deeper does not match and is
                            // returned whole, so the recursive call takes the exact-key branch.
                            string subpath = Regex.Replace((string)entry.Key, "(" + path + child + ")" + childs, "$1");
                            // subpaths serves as a set so each child segment is built once even
                            // when many keys share it.
                            if (! subpaths.Contains(subpath))
                            {
                                fs.add(selectFieldSet(subpath));
                            }
                            subpaths[subpath] = null;
                        }
                    }
                }
            }
            return fs;
        }

        public string[] assignTableToTable
            (string FieldsPath,
             string AssignHints)
        {
            // Only the direct children of the selected set are placed, each matched by its union
            // box rather than its leaf rectangles.
            Fields = selectFieldSet(FieldsPath).Fields;
            assignFieldsToRows(AssignHints);
            // Returns the whole accumulated list, including entries from earlier calls, even when
            // assignFieldsToRows returned early.
            return (string[])FieldsInRows.ToArray(typeof(string));
        }

        //interface ILineOps
        public string[] assignFieldsToRows(string AssignHints)
        {
            if (TableRows.Count == 0 ||
                Fields == null)
            {
                return new string[] { };
            }

            ListDictionary assignHints = new ListDictionary();
            // Parsed like setDebugHints; the keys read below are FieldLoc and #OpMode, and a
            // missing #OpMode reads as null, so its checks stay false.
            if (AssignHints.IndexOf("=") > 0)
            {
                foreach (string item in AssignHints.Split(" ".ToCharArray(), 10))
                {
                    if (item.Split("=".ToCharArray(), 2).Length > 1)
                    {
                        assignHints.Add(item.Split("=".ToCharArray(), 2)[0], item.Split("=".ToCharArray(), 2)[1]);
                    }
                }
            }
            ArrayList Rows = new ArrayList(TableRows.Values);

            // The check-header and first-row sets never receive fields; if one was not added the
            // lookup yields null and Remove finds nothing.
            CheckHeader = (FieldSet)TableRows["#CheckHeader"];
            Rows.Remove(CheckHeader);

            FieldSet FieldsInFirstRow = (FieldSet)TableRows["#FieldsInFirstRow"];
            Rows.Remove(FieldsInFirstRow);

            if (Rows.Count == 0)
            {
                return new string[] { };
            }

            // Both lists are ordered top to bottom by bottom edge through Field.CompareTo; the
            // scans below rely on this, and the exclude sets are only recognised when their
            // bottoms are the smallest or largest.
            Fields.Sort();
            Rows.Sort();

            // Rows in [firstRow, lastRow) receive fields: for header, r1, r2, footer, firstRow is
            // 1 and lastRow is 3.
            int firstRow = (((FieldSet)Rows[0]).Name == "#ExcludeHeader") ? 1 : 0;
            int lastRow = (((FieldSet)Rows[Rows.Count-1]).Name == "#ExcludeFooter") ? Rows.Count-1 : Rows.Count;

            if(! assignHints.Contains("FieldLoc"))
            {
                assignHints["FieldLoc"] = "";
            }

            // Only the first header field whose name starts with "Item" triggers the test: if any
            // first-row rectangle overlaps the span of the header and first data row but not the
            // header itself, aboveLine is chosen; otherwise FieldLoc ends up empty. Rows[1] exists
            // because lastRow exceeds 1.
            if ((string)assignHints["FieldLoc"] == "auto" &&
                firstRow == 1 &&
                lastRow > firstRow &&
                FieldsInFirstRow != null)
            {
                assignHints["FieldLoc"] = "";
                foreach (Field f in ((FieldSet)Rows[0]).Fields)
                {
                    if (f.Name.IndexOf("Item") == 0)
                    {
                        foreach (Field fr in FieldsInFirstRow.Fields)
                        {
                            if (fr.Box.IntersectsWith(Rectangle.Union(((FieldSet)Rows[0]).Box, ((FieldSet)Rows[1]).Box)) &&
                                ! fr.Box.IntersectsWith(((FieldSet)Rows[0]).Box))
                            {
                                assignHints["FieldLoc"] = "aboveLine";
                                break;
                            }
                        }
                        break;
                    }
                }
            }
            // Draws all fields and rows before assignment, one colour per kind, to the SvgFilename
            // hint; coordinates are tenths of a millimetre, so page height is the last row's
            // bottom divided by 10.
            if ((string)debugDir["enabled"] == "true")
            {
                StreamWriter sw = File.CreateText((string)debugDir["SvgFilename"]);
                sw.WriteLine("<?xml version='1.0' encoding='UTF-8'?>");
                sw.WriteLine("<!DOCTYPE svg PUBLIC '-//W3C//DTD SVG 1.1//EN'");
                sw.WriteLine("'http://www.w3.org/Graphics/SVG/1.1/DTD/svg11-flat-20030114.dtd'>");
                sw.WriteLine("<svg xmlns='http://www.w3.org/2000/svg' width='300mm' height='" +
                    ((((FieldSet)Rows[Rows.Count - 1]).Box.Y + ((FieldSet)Rows[Rows.Count - 1]).Box.Height) / 10).ToString() + "mm'>");
                sw.WriteLine("<desc>" + DateTime.Now.ToString() + " FieldLoc=" + (string)assignHints["FieldLoc"] + " </desc>");
                sw.WriteLine("<g>");
                foreach(Field f in Fields)
                {
                    sw.WriteLine(f.ToSVGString("fill: none; stroke: black;",""));
                }
                foreach (FieldSet fs in Rows)
                {
                    sw.WriteLine(fs.ToSVGString("fill: none; stroke: red;",""));
                }
                if(TableRows.Contains("#ExcludeHeader"))
                {
                    foreach (Field f in ((FieldSet)TableRows["#ExcludeHeader"]).Fields)
                    {
                        sw.WriteLine(f.ToSVGString("fill: none; stroke: green;", "ExcludeHeader"));
                    }
                }
                if (TableRows.Contains("#ExcludeFooter"))
                {
                    foreach (Field f in ((FieldSet)TableRows["#ExcludeFooter"]).Fields)
                    {
                        sw.WriteLine(f.ToSVGString("fill: none; stroke: green;", "ExcludeFooter"));
                    }
                }
                if(TableRows.Contains("#CheckHeader"))
                {
                    foreach (Field f in ((FieldSet)TableRows["#CheckHeader"]).Fields)
                    {
                        sw.WriteLine(f.ToSVGString("fill: none; stroke: blue;", "CheckHeader"));
                    }
                }
                if (TableRows.Contains("#FieldsInFirstRow"))
                {
                    foreach (Field f in ((FieldSet)TableRows["#FieldsInFirstRow"]).Fields)
                    {
                        sw.WriteLine(f.ToSVGString("fill: none; stroke: yellow;", "FieldsInFirstRow"));
                    }
                }
                sw.WriteLine("</g>");
                sw.WriteLine("</svg>");
                sw.Close();
            }


            // Each row takes at most one field, because every match breaks out of the field loop.
            for (int i=firstRow; i < lastRow; i++)
            {
                FieldSet r = (FieldSet)Rows[i];
                if ((string)assignHints["FieldLoc"] == "aboveLine")
                {
                    // Scans upward from the lowest field, so a row takes the lowest remaining
                    // field that overlaps it or lies in the gap between the previous row and this
                    // one.
                    for (int j=Fields.Count-1; j >= 0; j--)
                    {
                        Field f = (Field)Fields[j];
                        if (f != null)
                        {
                            // Moving the row box to the field's x leaves only vertical position
                            // deciding the overlap; the row's stored box stays shifted.
                            r.Box.X = f.Box.X;
                            if (fieldIntersectsRowBox(f,r))
                            {
                                // The break also matters because the match removed f from Fields,
                                // shifting this loop's indices.
                                break;
                            }
                            if(i > 0)
                            {
                                FieldSet pr = (FieldSet)Rows[i-1];
                                pr.Box.X = f.Box.X;
                                if (fieldIntersectsExtendedRowBox(f,r,pr))
                                {
                                    break;
                                }
                            }
                            // A field whose top lies below this row's top without overlapping it
                            // is reported as unassignable and nulled.
                            if (((string)assignHints["#OpMode"] == "insertNotAssignable") &&
                                    f.Box.Y > r.Box.Y && 
                                    !f.Box.IntersectsWith(r.Box))
                            {
                                notAssignable(f);
                            }

                        }
                    }
                }
                else
                {
                    // Scans top down; a field between this row and the next but outside the next
                    // belongs to this row, tested before plain overlap.
                    for (int j=0; j < Fields.Count; j++)
                    {
                        Field f = (Field)Fields[j];
                        if (f != null)
                        {
                            r.Box.X = f.Box.X;
                            if (i < Rows.Count - 1)
                            {
                                FieldSet nr = (FieldSet)Rows[i + 1];
                                nr.Box.X = f.Box.X;
                                if (fieldIntersectsExtendedRowBox(f, r, nr))
                                {
                                    break;
                                }
                            }
                            if (fieldIntersectsRowBox(f,r))
                            {
                                break;
                            }
                            // Here the skipped case is a field above the row's top that does not
                            // overlap it.
                            if (((string)assignHints["#OpMode"] == "insertNotAssignable") &&
                                    f.Box.Y < r.Box.Y && 
                                    !f.Box.IntersectsWith(r.Box))
                            {
                                notAssignable(f);
                            }
                        }
                    }
                }
            }
            // Leftover fields become "#Empty" pairs, put before the results in aboveLine mode and
            // after them otherwise.
            if ((string)assignHints["#OpMode"] == "insertNotAssignable")
            {
                ArrayList FieldsNotInRows = new ArrayList();
                foreach(Field f in Fields)
                {
                    if(f != null)
                    {
                        FieldsNotInRows.Add("#Empty");
                        FieldsNotInRows.Add(f.Name);
                    }
                }
                if((string)assignHints["FieldLoc"] == "aboveLine")
                {
                    FieldsInRows.InsertRange(0, FieldsNotInRows);
                }
                else
                {
                    FieldsInRows.AddRange(FieldsNotInRows);
                }
            }
            return (string[])FieldsInRows.ToArray(typeof(string));
        }
        /// <summary>
        /// Nulls the slot instead of removing it so index loops over Fields keep their positions;
        /// the loops skip null entries.
        /// </summary>
        private void notAssignable(Field f)
        {
            FieldsInRows.Add("#Empty");
            FieldsInRows.Add(f.Name);
            Fields[Fields.IndexOf(f)] = null;
        }
        /// <summary>
        /// True when f lies inside the box spanning both rows but outside pr, which covers r and
        /// the gap between the two rows.
        /// </summary>
        private bool fieldIntersectsExtendedRowBox(Field f, FieldSet r, FieldSet pr)
        {
            return ConditionalAddNamesRemoveField(f, r,
                                                        f.Box.IntersectsWith(Rectangle.Union(pr.Box, r.Box)) &&
                                                        !f.Box.IntersectsWith(pr.Box));
        }

        private bool fieldIntersectsRowBox(Field f, FieldSet r)
        {
            return ConditionalAddNamesRemoveField(f, r,
                                                f.Box.IntersectsWith(r.Box));
        }
        /// <summary>
        /// On a match records row and field names, then a "#CheckHeader" pair for each check-header
        /// rectangle overlapping the field's own box, and drops the field so no later row can take
        /// it.
        /// </summary>
        private bool ConditionalAddNamesRemoveField(Field f, FieldSet r, bool condition)
        {
            if(condition)
            {
                FieldsInRows.Add(r.Name);
                FieldsInRows.Add(f.Name);
                if(CheckHeader != null)
                {
                    foreach (Field ch in CheckHeader.Fields)
                    {
                        if (ch.Box.IntersectsWith(f.Box))
                        {
                            FieldsInRows.Add("#CheckHeader");
                            FieldsInRows.Add(ch.Name);
                        }
                    }
                }
                Fields.Remove(f);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Path plus field name to Field, filled by addField and read by selectFieldSet.
        /// </summary>
        ListDictionary AllFields = new ListDictionary();
        /// <summary>
        /// Flat output of name pairs; nothing here clears it, so results from every call
        /// accumulate.
        /// </summary>
        ArrayList FieldsInRows = new ArrayList();
        ListDictionary TableRows = new ListDictionary();
        ListDictionary Tables = new ListDictionary();
        ListDictionary debugDir = new ListDictionary();
        /// <summary>
        /// One path segment, a slash followed by word characters; childs is one or more segments.
        /// </summary>
        static string child = @"(\/\w+)";
        static string childs = child + "+";
    }

    /// <summary>
    /// Being a Field itself, a set can nest inside another set and be sorted and placed by its
    /// union box.
    /// </summary>
    class FieldSet : Field
    {
        public ArrayList Fields = new ArrayList();
        public FieldSet(string FieldSetName) : base(FieldSetName)
        {
            this.Name = FieldSetName;
        }
        public void add (Field FieldSetField)
        {
            Fields.Add(FieldSetField);
            // IsEmpty is true only when all four values are zero, so the first child's box is
            // copied instead of being unioned with the zero rectangle at the origin.
            if(Box.IsEmpty)
            {
                Box = new Rectangle(FieldSetField.Box.Location, FieldSetField.Box.Size);
            }
            else
            {
                Box = Rectangle.Union(Box, FieldSetField.Box);
            }
        }
    }

    class Field:IComparable
    {
        // Class body
        public string Name;
        public Rectangle Box;

        // Interface implementation
        public int CompareTo(object obj)
        {
            // Compares bottom edges only; fields with equal bottoms compare equal, and
            // ArrayList.Sort does not keep their insertion order.
            if (obj is Field)
            {
                Rectangle comparate = ((Field)obj).Box;
                return this.Box.Bottom.CompareTo(comparate.Bottom);
            }
            else
            {
                throw new ArgumentException("BrariVio.Field: object is not a Field");
            }
        }

        /// <summary>
        /// Leaves Box as the zero rectangle, which FieldSet.add uses to detect its first child.
        /// </summary>
        public Field(string FieldName)
        {
            this.Name = FieldName;
        }
        public Field(string FieldName, int x, int y, int w, int h)
        {
            this.Name = FieldName;
            this.Box = new Rectangle(x, y, w, h);
        }
        public override string ToString()
        {
            return this.Name.ToString() + this.Box.ToString();
        }
        /// <summary>
        /// Formats tenths as millimetre strings, so X=123 becomes "12.3mm"; the label shows name,
        /// box and Suffix at the rectangle's corner.
        /// </summary>
        public string ToSVGString(string Style, string Suffix)
        {
            return "<g>" +
                "<rect x='" + (this.Box.X/10).ToString() + "." + (this.Box.X%10).ToString() + "mm' "  +
                    "y='" + (this.Box.Y / 10).ToString() + "." + (this.Box.Y % 10).ToString()+ "mm' " +
                    "width='" + (this.Box.Width / 10).ToString() + "." + (this.Box.Width % 10).ToString()+ "mm' " +
                    "height='" + (this.Box.Height / 10).ToString() + "." + (this.Box.Height % 10).ToString()+ "mm' " +
                    "style='" + Style + "'/>" +
                "<text x='" + (this.Box.X / 10).ToString() + "." + (this.Box.X % 10).ToString() + "mm' " +
                    "y='" + (this.Box.Y / 10).ToString() + "." + (this.Box.Y % 10).ToString() + "mm'>" +
                    this.Name + " " + this.Box.ToString() + Suffix + "</text>"+
                "</g>";
        }
    }
}
