/*
 * Converts OCR full-text XML into the table library's geoword objects, and converts data-pool
 * table rows into TableLine objects and back. Page XML is read from an image source's full-text
 * variant, each geoword node becomes a Geoword with its characters, and the resulting list becomes
 * a GeowordStore. ToTableLine and ToTableRow map cells to fields and back, carrying raw and
 * normalized values, zones, page offsets and the creating model id. The two ToRectangle overloads
 * translate between the local Rectangle and System.Drawing.Rectangle.
 */
using System.Xml;

using System.IO;
using System;
using System.Collections.Generic;
using System.Linq;

using DrabeTix.Data.Xml;

using Rect = ZENRATOR.Table.Rectangle;

namespace ZENRATOR.Table
{
    public class DataTranslator
    {
        /// <summary>
        /// Static trace callback that ToTableLine uses to report skipped rows; it is shared by all
        /// callers.
        /// </summary>
        public static TraceDelegate Trace { get; set; }
        public static Geoword CreateGeoword(XmlNode node, int pageNumber)
        {
            Rect zone = Rect.ReadZone(node.SelectSingleNode("box").InnerText);
            XmlNode val = node.SelectSingleNode("value");

            XmlNodeList chars = node.SelectNodes("logword/char");

            List<Character> characters = new List<Character>(chars.Count);
            foreach (XmlNode c in chars)
            {
                // Characters whose choices text had fewer than three space-separated fields come
                // back with the value '\0' and are dropped here, so a geoword may keep fewer
                // characters than there are char nodes.
                Character character = CreateCharacter(c);
                if (character.Value[0] != '\0')
                {
                    characters.Add(character);
                }
            }
            return Geoword.Construct(zone, pageNumber, val.InnerText, characters.ToArray());
        }

        private static Character CreateCharacter(XmlNode node)
        {
            XmlNode box = node.SelectSingleNode("box");
            XmlNode choices = node.SelectSingleNode("choices");

            char value = '\0';
            int quality = -1;
            // The choices text is split on single spaces; field 1 must be exactly one character
            // for char.Parse and field 2 must be an integer, otherwise parsing throws. Example:
            // the text "x A 87" yields 'A' with quality 87.
            string[] fields = choices.InnerText.Split(' ');
            if (fields.Length > 2)
            {
                value = char.Parse(fields[1]);
                quality = int.Parse(fields[2]);
            }

            return new Character( value, quality, Rect.ReadZone(box.InnerText));
        }

        internal static ColumnDescription[] GetColumnDescriptions(TableLine line)
        {
            // The descriptions are returned in the line's cell order.
            var colDescriptions = new ColumnDescription[line.Cells.Length];
            for (var i = 0; i < line.Cells.Length; i++)
            {
                colDescriptions[i] = line.Cells[i].ColumnDescription;
            }

            return colDescriptions;
        }

        /// <summary>
        /// Marks, in place, each description whose column lies on the page after the row's first
        /// page, and returns the same array. pageNumbers is indexed in step with row.Columns, and
        /// Single throws unless exactly one description carries the column's name. Example: pages
        /// [4, 5, 4] mark only the second column.
        /// </summary>
        internal static ColumnDescription[] UpdateColumnDescriptions(ColumnDescription[] colDescriptions, TableRow row)
        {
            var pageNumbers = TableWrapper.GetPageNumbers(row);
            var minPageNumber = pageNumbers.Min();

            for (var i = 0; i < row.Columns.Count; i++)
            {
                colDescriptions.Where(x => x.Name == row.Columns[i].Name).Single().OnFollowingPage = pageNumbers[i] == minPageNumber + 1;
            }

            return colDescriptions;
        }

        public static GeowordStore ToGeowords(XmlDocument fulltext, int pageNumber, TableParams parameters)
        {
            // Geoword nodes whose construction throws ArgumentOutOfRangeException are skipped; any
            // other exception propagates.
            XmlNodeList geowordNodes = fulltext.SelectNodes("//drabetix/result/belravel/ocr/characterdetails/line/geoword");
            List<Geoword> geowords = new List<Geoword>(geowordNodes.Count);
            foreach (XmlNode node in geowordNodes)
            {
                try
                {
                    geowords.Add(DataTranslator.CreateGeoword(node, pageNumber));
                }
                catch (ArgumentOutOfRangeException){}
            }
            return new GeowordStore(geowords.ToArray(), pageNumber, parameters);
        }

        public static GeowordStore ToGeowords(ImageSource image, int pageNumber, TableParams parameters)
        {
            XmlDocument fulltext = DataTranslator.ToXml(image);

            return DataTranslator.ToGeowords(fulltext, pageNumber, parameters);
        }

        public static XmlDocument ToXml(ImageSource image)
        {
            // When the page has no full-text variant, an empty document is returned, which yields
            // no geoword nodes and so an empty store.
            FullTextVariantInstance fulltextInstance = ((FullTextVariantInstance)image.PageInstance.SelectInstance(SourceInstance.DefaultVariantName_FullText));
            XmlDocument toReturn = new XmlDocument();
            if (fulltextInstance != null)
            {
                using (MemoryStream ms = new MemoryStream(fulltextInstance.ReadBytes()))
                {
                    toReturn.Load(ms);
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Builds a line of cells sorted by horizontal position. When normedValue is false, the
        /// raw-value annotation is preferred if present, and a cell whose chosen value differs from
        /// the field value keeps the field value as its normalized value. Cell types come from the
        /// configured column of the same name, which must exist exactly once.
        /// </summary>
        public static TableLine ToTableLine(TableRow row, ColumnDescription[] configuredColumns, bool normedValue, string creatorModelId, TableParams parameters)
        {
            var pageNumbers = TableWrapper.GetPageNumbers(row);

            var startPageNumber = pageNumbers.Min();
            var cells = new TableCell[row.Columns.Count];

            for (var i = 0; i < row.Columns.Count; i++)
            {
                var pageNumber = TableWrapper.GetPageNumber(row.Columns[i]);

                // Example: start page 2 admits cells on pages 2 and 3, but a cell on page 4 makes
                // the whole row return a line with no cells.
                if (pageNumber < startPageNumber || pageNumber > startPageNumber + 1)
                {
                    Trace("Skipping table row for learning because it extends over more than 2 pages", 3);
                    return new TableLine(new TableCell[0], startPageNumber, creatorModelId);
                }
                string value = "";
                if (normedValue)
                {
                    value = row.Columns[i].Value;
                }
                else
                {
                    var rawValueAnnotation = row.Columns[i].Annotations[TableWrapper.RawValueAnnotationName];
                    if (rawValueAnnotation != null)
                    {
                        value = rawValueAnnotation.Value;
                    }
                    else
                    {
                        value = row.Columns[i].Value;
                    }
                }

                var onFollowingPage = pageNumber == startPageNumber + 1;
                var cd = configuredColumns.Where(x => x.Name == row.Columns[i].Name).Single();

                var colDescription = new ColumnDescription(row.Columns[i].Name, cd.Type, onFollowingPage, parameters);

                if (value != row.Columns[i].Value)
                {
                    cells[i] = new TableCell(colDescription, ToRectangle(row.Columns[i].Zone), value, row.Columns[i].Value);
                }
                else
                {
                    cells[i] = new TableCell(colDescription, ToRectangle(row.Columns[i].Zone), value);
                }
            }

            var colCells = cells.ToList();
            colCells.Sort(new CellComparerByHorPos());
            // Rows still in the New state give an unconfirmed line; any other state confirms it.
            return new TableLine(colCells.ToArray(), startPageNumber, creatorModelId)
            {
                Confirmed = row.State != DataState.New
            };
        }

        /// <summary>
        /// Reverse of ToTableLine: each cell becomes a field carrying the normalized value, and the
        /// raw value is kept as an annotation only when it differs. The field's source is cloned
        /// from the next-page source for cells flagged OnFollowingPage and from this page's source
        /// otherwise. The new row is marked Conflicting.
        /// </summary>
        public static TableRow ToTableRow(TableLine line, DataPool pool, Source sourceThisPage, Source sourceNextPage)
        {
            var toReturn = new TableRow(pool)
            {
                State = DataState.Conflicting,
                Zone = System.Drawing.Rectangle.Empty
            };

            for (var i = 0; i < line.Cells.Length; i++)
            {
                var cell = line.Cells[i];

                var name = cell.Name;
                string unnormedValue = null;
                string normedValue;

                if (cell.NormalizedValueOutside != null)
                {
                    normedValue = cell.NormalizedValueOutside;
                    if (cell.NormalizedValueOutside != cell.Value)
                    {
                        unnormedValue = cell.Value;
                    }
                }
                else
                {
                    normedValue = cell.Value;
                }
                var field = new DrabeTix.Data.Xml.Field(pool, name, normedValue, ToRectangle(line.Cells[i].Zone));

                if (unnormedValue != null)
                {
                    TableWrapper.AddAnnotation(field, TableWrapper.RawValueAnnotationName, unnormedValue);
                }

                var source = cell.OnFollowingPage ?  sourceNextPage : sourceThisPage;
                if (source != null)
                {
                    field.Sources.Add(source.Clone() as Source);
                }

                toReturn.Columns.Add(field);

                // The row zone is the union of all non-empty field zones, and it stays empty if
                // every field zone is empty.
                if (field.Zone != System.Drawing.Rectangle.Empty)
                {
                    if (toReturn.Zone == System.Drawing.Rectangle.Empty)
                    {
                        toReturn.Zone = field.Zone;
                    }
                    else
                    {
                        toReturn.Zone = System.Drawing.Rectangle.Union(toReturn.Zone, field.Zone);
                    }
                }
            }
            // Falls back to this page's source when the row has no source yet, then tags the row
            // with the creating model id.
            if(toReturn.Sources.Count == 0)
            {
                toReturn.Sources.Add(sourceThisPage.Clone() as Source);
            }
            TableWrapper.AddAnnotation(toReturn, TableWrapper.ModelIdAnnotationName, line.CreatorModelId);
            return toReturn;
        }

        /// <summary>
        /// Both overloads copy left, top, width and height unchanged.
        /// </summary>
        public static Rect ToRectangle(System.Drawing.Rectangle rect)
        {
            return new Rect(rect.Left, rect.Top, rect.Width, rect.Height);
        }

        public static System.Drawing.Rectangle ToRectangle(Rect rect)
        {
            return new System.Drawing.Rectangle(rect.Left, rect.Top, rect.Width, rect.Height);
        }
    }
}
