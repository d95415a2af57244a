/*
 * Matches positioned fields on a page to table rows by their rectangles, and reports which field
 * belongs to which row. Callers register rows with addRow, and register candidate fields either
 * with add or with addField; path-keyed fields from addField are used through assignTableToTable,
 * which picks a subtree with selectFieldSet. setDebugHints can switch on an SVG dump.
 * assignFieldsToRows sorts fields and rows, takes out the special '#' sets, finds the first and
 * last body rows, then walks each row and lets it claim at most one field. Each claim or rejection
 * is appended as a pair to FieldsInRows, and claimed fields leave the shared Fields list.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Runtime.InteropServices;

namespace InvoiceCENTER
{
    /// <summary>
    /// Holds the state of one assignment run: the candidate fields, the named row sets and the pair
    /// list that assignFieldsToRows returns.
    /// </summary>
    [Guid("247A1AFC-E5BE-4c3c-947F-64986CC589D2")]
    public class LineOps : ILineOps
    {

        /// <summary>
        /// Candidate fields in working order. Assignment removes claimed fields and sets rejected
        /// slots to null, so any loop over it must skip nulls. After assignTableToTable this is the
        /// selected set's own list, so those changes also show up in that set.
        /// </summary>
        private ArrayList Fields;
        /// <summary>
        /// Set from the '#CheckHeader' row on each assignFieldsToRows call; its fields that overlap
        /// a claimed field are reported along with it.
        /// </summary>
        private myFieldSet CheckHeader;
        /// <summary>
        /// Fields from addField, keyed by full path: '/inv/items' plus 'amount' gives
        /// '/inv/items/amount'. A repeated key replaces the earlier field.
        /// </summary>
        private ListDictionary AllFields = new ListDictionary();
        /// <summary>
        /// Result as a flat list of pairs: a row's PoolRow then a pool field for a claim, or null
        /// then a pool field for a rejected or header-check field. For example, [R1, F1, null, F2].
        /// </summary>
        private ArrayList FieldsInRows = new ArrayList();
        /// <summary>
        /// Row sets keyed by row name; names starting with '#' mark sets that the assignment treats
        /// apart from body rows.
        /// </summary>
        private ListDictionary TableRows = new ListDictionary();
        private ListDictionary Tables = new ListDictionary();
        /// <summary>
        /// Key/value settings from setDebugHints; assignFieldsToRows reads 'enabled' and
        /// 'SvgFilename'.
        /// </summary>
        private ListDictionary debugDir = new ListDictionary();

        public void setDebugHints(string DebugHints)
        {
            // Hints are space-separated key=value pairs, and a string with no '=' after its first
            // character is ignored. Split caps the pieces at 10, so the tenth piece keeps the rest
            // of the string. ListDictionary.Add throws on a key given twice, including across
            // calls.
            if (DebugHints.IndexOf("=") > 0)
            {
                foreach (string hint in DebugHints.Split(" ".ToCharArray(), 10))
                {
                    if (hint.Split("=".ToCharArray(), 2).Length > 1)
                    {
                        debugDir.Add(hint.Split("=".ToCharArray(), 2)[0], hint.Split("=".ToCharArray(), 2)[1]);
                    }
                }
            }
        }
        public void add(string FieldName, Field poolField, int x, int y, int w, int h)
        {
            // Fields is created lazily, so it stays null until the first add or
            // assignTableToTable.
            if (Fields == null)
            {
                Fields = new ArrayList();
            }
            Fields.Add(new myField(FieldName, poolField, x, y, w, h));
        }
        public void addRow(string RowName, TableRow poolRow, string FieldName, int x, int y, int w, int h)
        {
            // Fields with the same row name collect into one set whose box grows to cover them
            // all. The set keeps the TableRow from its first call; later calls pass their TableRow
            // only to the new field.
            if (TableRows.Contains(RowName))
            {
                ((myFieldSet)(TableRows[RowName])).add(new myField(FieldName, poolRow, x, y, w, h));
            }
            else
            {
                myFieldSet rowSet = new myFieldSet(RowName, poolRow);
                rowSet.add(new myField(FieldName, poolRow, x, y, w, h));
                TableRows.Add(RowName, rowSet);
            }
        }
        /// <summary>
        /// child matches one '/word' path step, and childs matches one or more such steps.
        /// </summary>
        private static string child = @"(\/\w+)";
        private static string childs = child + "+";
        public void addField(string Path, string FieldName, int x, int y, int w, int h)
        {
            if (!Regex.IsMatch(Path, child + "*"))
            {
                throw new ArgumentException("BrariVio.addField: Path not valid", "Path");
            }
            if (!Regex.IsMatch(FieldName, @"\w+"))
            {
                throw new ArgumentException("BrariVio.addField: FieldName not valid", "FieldName");
            }
            // The stored field carries no pool field; only its name and rectangle are used.
            AllFields[Path + "/" + FieldName] = new myField(FieldName, (Field)null, x, y, w, h);
        }
        /// <summary>
        /// Builds a nested set for a path. An exact key gives a set holding that one field;
        /// otherwise each distinct next step under the path becomes a child set, built recursively.
        /// The set is named after the path's last step, so '/inv/items' gives 'items'. For path
        /// '/inv', the key '/inv/items/amount' reduces to subPath '/inv/items'. The key
        /// '/inv/total' has no deeper step, so it stays unchanged and is found as a leaf on
        /// recursion. A path with no matching keys yields an empty set.
        /// </summary>
        private myFieldSet selectFieldSet(string path)
        {
            myFieldSet fieldSet = null;
            ListDictionary visited = new ListDictionary();
            if (Regex.IsMatch(path, child + "*"))
            {
                fieldSet = new myFieldSet(Regex.Replace(path, "(" + child + "*\\/)(\\w+)$", "$+"), null);
                if (AllFields.Contains(path))
                {
                    fieldSet.add((myField)(AllFields[path]));
                }
                else
                {
                    foreach (DictionaryEntry entry in AllFields)
                    {
                        if (((string)(entry.Key)).IndexOf(path + "/") == 0)
                        {
                            string subPath = Regex.Replace((string)(entry.Key), "(" + path + child + ")" + childs, "$1");
                            // visited stops a second key under the same step from building that
                            // subtree again.
                            if (!visited.Contains(subPath))
                            {
                                fieldSet.add(selectFieldSet(subPath));
                            }
                            visited[subPath] = null;
                        }
                    }
                }
            }
            return fieldSet;
        }
        public string[] assignTableToTable(string FieldsPath, string AssignHints)
        {
            // The top-level children of the selected set become the candidates; the pairs built by
            // assignFieldsToRows stay in FieldsInRows.
            Fields = selectFieldSet(FieldsPath).Fields;
            assignFieldsToRows(AssignHints);
            return new string[10];
        }
        public ArrayList assignFieldsToRows(string AssignHints)
        {
            // The result list is replaced on every call, so a list returned earlier is not changed
            // by later runs.
            FieldsInRows = new ArrayList();
            if (TableRows.Count == 0 || Fields == null || Fields.Count == 0)
            {
                return FieldsInRows;
            }
            ListDictionary hints = new ListDictionary();
            // Same key=value format as setDebugHints; the keys read below are 'FieldLoc' and
            // '#OpMode'.
            if (AssignHints.IndexOf("=") > 0)
            {
                foreach (string hint in AssignHints.Split(" ".ToCharArray(), 10))
                {
                    if (hint.Split("=".ToCharArray(), 2).Length > 1)
                    {
                        hints.Add(hint.Split("=".ToCharArray(), 2)[0], hint.Split("=".ToCharArray(), 2)[1]);
                    }
                }
            }
            ArrayList rows = new ArrayList(TableRows.Values);
            // The check-header and first-row sets are taken out before sorting so they never count
            // as body rows. The indexer returns null for a missing name. '#ExcludeHeader' and
            // '#ExcludeFooter' stay in rows.
            CheckHeader = (myFieldSet)(TableRows["#CheckHeader"]);
            rows.Remove(CheckHeader);
            myFieldSet firstRowFields = (myFieldSet)(TableRows["#FieldsInFirstRow"]);
            rows.Remove(firstRowFields);
            if (rows.Count == 0)
            {
                return FieldsInRows;
            }
            Fields.Sort();
            rows.Sort();
            int excludeHeaderIndex = -1;
            // After sorting, an '#ExcludeHeader' set in front makes the body start at the next
            // row.
            if (((myFieldSet)(rows[0])).Name == "#ExcludeHeader")
            {
                excludeHeaderIndex = 0;
            }
            int firstRow;
            if (excludeHeaderIndex >= 0)
            {
                firstRow = excludeHeaderIndex + 1;
            }
            else
            {
                firstRow = 0;
            }
            if (firstRow >= rows.Count)
            {
                return FieldsInRows;
            }
            int footerIndex = -1;
            // The first row at or after firstRow whose pool ItemType is expenses, net, vat or
            // total starts the footer, and the body ends just before it. For example, rows 0..5
            // with row 4 typed 'net' give lastRow 3.
            for (int i = firstRow; i < rows.Count; i++)
            {
                string itemType = ((myFieldSet)(rows[i])).PoolRow.Fields["ItemType"].Value;
                if ((itemType == "expenses") || (itemType == "net") || (itemType == "vat") || (itemType == "total"))
                {
                    footerIndex = i;
                }
                if (footerIndex >= 0)
                {
                    break;
                }
            }
            int lastRow;
            if (footerIndex >= 0)
            {
                lastRow = footerIndex - 1;
            }
            else
            {
                lastRow = rows.Count - 1;
            }
            if (!hints.Contains("FieldLoc"))
            {
                hints["FieldLoc"] = "";
            }
            // A first field whose Bottom is smaller than the first row's Bottom forces the
            // 'aboveLine' strategy, overriding any FieldLoc hint.
            if (((myField)(Fields[0])).Box.Bottom < ((myFieldSet)(rows[firstRow])).Box.Bottom)
            {
                hints["FieldLoc"] = "aboveLine";
            }
            // The debug dump writes fields in black, rows in red, exclude sets in green,
            // check-header fields in blue and first-row fields in yellow. It goes to the file
            // named by SvgFilename, replacing any existing file. The page height in mm is the last
            // row's bottom divided by 10.
            if ((string)(debugDir["enabled"]) == "true")
            {
                StreamWriter streamWriter = File.CreateText((string)(debugDir["SvgFilename"]));
                streamWriter.WriteLine("<?xml version='1.0' encoding='UTF-8'?>");
                streamWriter.WriteLine("<!DOCTYPE svg PUBLIC '-//W3C//DTD SVG 1.1//EN'");
                streamWriter.WriteLine("'http://www.w3.org/Graphics/SVG/1.1/DTD/svg11-flat-20030114.dtd'>");
                myFieldSet lastSet = (myFieldSet)(rows[rows.Count - 1]);
                int height = (lastSet.Box.Y + lastSet.Box.Height) / 10;
                streamWriter.WriteLine("<svg xmlns='http://www.w3.org/2000/svg' width='300mm' height='" + height.ToString() + "mm'>");
                streamWriter.WriteLine("<desc>" + DateTime.Now.ToString() + " FieldLoc=" + hints["FieldLoc"]?.ToString() + " </desc>");
                streamWriter.WriteLine("<g>");
                foreach (myField item in Fields)
                {
                    streamWriter.WriteLine(item.ToSVGString("fill: none; stroke: black;", ""));
                }
                foreach (myFieldSet row in rows)
                {
                    streamWriter.WriteLine(row.ToSVGString("fill: none; stroke: red;", ""));
                }
                if (TableRows.Contains("#ExcludeHeader"))
                {
                    foreach (myField field in ((myFieldSet)(TableRows["#ExcludeHeader"])).Fields)
                    {
                        streamWriter.WriteLine(field.ToSVGString("fill: none; stroke: green;", "ExcludeHeader"));
                    }
                }
                if (TableRows.Contains("#ExcludeFooter"))
                {
                    foreach (myField field in ((myFieldSet)(TableRows["#ExcludeFooter"])).Fields)
                    {
                        streamWriter.WriteLine(field.ToSVGString("fill: none; stroke: green;", "ExcludeFooter"));
                    }
                }
                if (TableRows.Contains("#CheckHeader"))
                {
                    foreach (myField field in ((myFieldSet)(TableRows["#CheckHeader"])).Fields)
                    {
                        streamWriter.WriteLine(field.ToSVGString("fill: none; stroke: blue;", "CheckHeader"));
                    }
                }
                if (TableRows.Contains("#FieldsInFirstRow"))
                {
                    foreach (myField field in ((myFieldSet)(TableRows["#FieldsInFirstRow"])).Fields)
                    {
                        streamWriter.WriteLine(field.ToSVGString("fill: none; stroke: yellow;", "FieldsInFirstRow"));
                    }
                }
                streamWriter.WriteLine("</g>");
                streamWriter.WriteLine("</svg>");
                streamWriter.Close();
            }
            // Each body row claims at most one field, because every successful claim breaks out of
            // the field loop.
            for (int i = firstRow; i <= lastRow; i++)
            {
                myFieldSet row = (myFieldSet)(rows[i]);
                // In aboveLine mode, fields are tried from last to first. A field can be claimed
                // when it lies in the gap between the previous row and this row.
                if ((string)(hints["FieldLoc"]) == "aboveLine")
                {
                    for (int fieldIndex = Fields.Count - 1; fieldIndex >= 0; fieldIndex--)
                    {
                        myField field = (myField)(Fields[fieldIndex]);
                        if (field == null)
                        {
                            continue;
                        }
                        // Moving the row to the field's X makes the rectangle test depend only on
                        // vertical overlap, as long as both widths are positive; the neighbour row
                        // is moved the same way.
                        row.Box.X = field.Box.X;
                        if (fieldIntersectsRowBox(field, row))
                        {
                            break;
                        }
                        // rows[i - 1] can be the '#ExcludeHeader' set, which then bounds the gap
                        // for the first body row.
                        if (i > 0)
                        {
                            myFieldSet neighbourRow = (myFieldSet)(rows[i - 1]);
                            neighbourRow.Box.X = field.Box.X;
                            if (fieldIntersectsExtendedRowBox(field, row, neighbourRow))
                            {
                                break;
                            }
                        }
                        // Only the first body row, and only without an exclude header, takes a
                        // field that starts above its bottom. The claim call comes last so that it
                        // runs only when the other tests pass.
                        if (i == firstRow && excludeHeaderIndex < 0 && field.Box.Top < row.Box.Bottom && ConditionalAddNamesRemoveField(field, row, true))
                        {
                            break;
                        }
                        // With '#OpMode=insertNotAssignable', a field lower than this row that
                        // misses it is reported with a null row.
                        if ((string)(hints["#OpMode"]) == "insertNotAssignable" && field.Box.Y > row.Box.Y && !field.Box.IntersectsWith(row.Box))
                        {
                            notAssignable(field);
                        }
                    }
                    continue;
                }
                // Default mode tries fields first to last. The gap test uses the next row, which
                // can be the footer row.
                for (int fieldIndex = 0; fieldIndex < Fields.Count; fieldIndex++)
                {
                    myField field = (myField)(Fields[fieldIndex]);
                    if (field == null)
                    {
                        continue;
                    }
                    row.Box.X = field.Box.X;
                    if (i < rows.Count - 1)
                    {
                        myFieldSet neighbourRow = (myFieldSet)(rows[i + 1]);
                        neighbourRow.Box.X = field.Box.X;
                        if (fieldIntersectsExtendedRowBox(field, row, neighbourRow))
                        {
                            break;
                        }
                    }
                    // On the last body row with no footer, any field whose bottom reaches the
                    // row's top is claimed. fieldIntersectsRowBox is evaluated first because both
                    // calls claim as a side effect.
                    if (fieldIntersectsRowBox(field, row) || (i == lastRow && footerIndex < 0 && field.Box.Bottom >= row.Box.Top && ConditionalAddNamesRemoveField(field, row, true)))
                    {
                        break;
                    }
                    if ((string)(hints["#OpMode"]) == "insertNotAssignable" && field.Box.Y < row.Box.Y && !field.Box.IntersectsWith(row.Box))
                    {
                        notAssignable(field);
                    }
                }
            }
            return FieldsInRows;
        }
        private void notAssignable(myField f)
        {
            // The slot is set to null rather than removed, which keeps the ascending loop aligned.
            // Removing would shift the next field onto the current index and skip it.
            FieldsInRows.Add(null);
            FieldsInRows.Add(f.poolField);
            Fields[Fields.IndexOf(f)] = null;
        }
        private bool fieldIntersectsExtendedRowBox(myField f, myFieldSet r, myFieldSet pr)
        {
            // Returns true, and claims f for r, when f touches the union of both row boxes but not
            // pr itself, meaning f sits in r or between r and pr.
            return ConditionalAddNamesRemoveField(f, r, f.Box.IntersectsWith(Rectangle.Union(pr.Box, r.Box)) && !f.Box.IntersectsWith(pr.Box));
        }
        private bool fieldIntersectsRowBox(myField f, myFieldSet r)
        {
            return ConditionalAddNamesRemoveField(f, r, f.Box.IntersectsWith(r.Box));
        }
        /// <summary>
        /// On a true condition, appends the row/field pair, then a null/field pair for each
        /// check-header field that overlaps f, and removes f from Fields. A false condition changes
        /// nothing.
        /// </summary>
        private bool ConditionalAddNamesRemoveField(myField f, myFieldSet r, bool condition)
        {
            if (condition)
            {
                FieldsInRows.Add(r.PoolRow);
                FieldsInRows.Add(f.poolField);
                if (CheckHeader != null)
                {
                    foreach (myField item in CheckHeader.Fields)
                    {
                        if (item.Box.IntersectsWith(f.Box))
                        {
                            FieldsInRows.Add(null);
                            FieldsInRows.Add(item.poolField);
                        }
                    }
                }
                Fields.Remove(f);
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// A named group of fields whose Box is the union of its members' boxes; sets can nest because
    /// a set is itself a field.
    /// </summary>
    internal class myFieldSet : myField
    {
        public TableRow PoolRow;
        public ArrayList Fields;
        public myFieldSet(string FieldSetName, TableRow row) : base(FieldSetName, row)
        {
            Fields = new ArrayList();
            Name = FieldSetName;
            PoolRow = row;
        }
        public void add(myField FieldSetField)
        {
            Fields.Add(FieldSetField);
            // The first member's box is copied instead of united, since a union with the empty box
            // would stretch it to the origin. For example, (10,20,5,5) then (30,10,5,5) gives
            // (10,10,25,15).
            if (Box.IsEmpty)
            {
                Box = new Rectangle(FieldSetField.Box.Location, FieldSetField.Box.Size);
                return;
            }
            Box = Rectangle.Union(Box, FieldSetField.Box);
        }
    }
}
