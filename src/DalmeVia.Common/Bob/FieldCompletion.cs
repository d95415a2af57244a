/*
 * Fills in missing location and raw OCR text for extraction results. Complete recurses into list
 * results and then picks one of two cases. A field with a value but no zone is located by
 * searching OCR geowords for a candidate whose normalised text equals the value. A field with a
 * zone and a page but no raw text gets that text rebuilt from the page's character details,
 * keeping only characters near the zone. Candidates are produced lazily: runs of one to three
 * adjacent geowords first, then prefix and suffix slices of longer geowords, and the first match
 * ends the search.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using DrabeTix.Diagnostics.Tracing;
using ContSelfAdapt;
using DalmeVia.Common;
using System.Runtime.Serialization.Json;
using DrabeTix.Data.Xml;
using DrabeTix.Extraction.Result;

namespace Bob
{
    public class FieldCompletion
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(FieldCompletion));

        public FieldCompletion()
        {
        }

        public static BobResult Complete(BobResult field, string tableName, ZENRATOR_TempReaderExt tempReader, DalmeVia.Common.BobFieldRuleTransform fieldNormalizer)
        {
            // Null input is returned as is.
            if (field == null) return field;

            var listResult = field as BobListResult;
            if (listResult != null)
            {
                // Each list element is replaced by its completed version. Elements are completed
                // with an empty table name.
                for (int i = 0; i < listResult.Elements.Length; ++i)
                {
                    listResult.Elements[i] = Complete(listResult.Elements[i], "", tempReader, fieldNormalizer);
                }
                return field;
            }

            // A zone is only looked up for fields that have a text value. A zone-bearing field
            // with PageNumber -1 has no page to read characters from, so it is left unchanged.
            if (field.Zone.IsEmpty)
            {
                if (!string.IsNullOrEmpty(field.ToString()))
                {
                    field = CompleteZoneAndRawvalue(field, tableName, tempReader, fieldNormalizer);
                    trace.WriteFinest(string.Format("FieldCompletion added zone and rawValue '{0}' for normedValue '{1}' to field {2}", field.RawResult, field.ToString(), field.Name));
                }
            }
            else if (string.IsNullOrEmpty(field.RawResult) && field.PageNumber != -1)
            {
                field = CompleteRawvalue(field, tempReader);
                trace.WriteFinest(string.Format("FieldCompletion added rawValue '{0}' for normedValue '{1}' to field {2}", field.RawResult, field.ToString(), field.Name));
            }

            return field;
        }

        /// <summary>
        /// Without normalisation rules no candidate can be compared, so the field is returned
        /// untouched. Only btFound fields are searched. The first matching candidate supplies zone,
        /// page and raw value, and if none match the field keeps its empty zone.
        /// </summary>
        public static BobResult CompleteZoneAndRawvalue(BobResult field, string tableName, ZENRATOR_TempReaderExt tempReader, DalmeVia.Common.BobFieldRuleTransform fieldNormalizer)
        {
            if (fieldNormalizer == null)
            {
                trace.WriteWarning("Could not get normalization rules from rpj.");
                return field;
            }

            if (field.State == BobResultState.btFound)
            {
                var candidates = GetMatchingCandidates(field, tableName, tempReader, fieldNormalizer);
                foreach (var candidate in candidates)
                {
                    field.Zone = candidate.Rect;
                    field.PageNumber = candidate.Page;
                    field.RawResult = candidate.RawValue;
                    break;
                }
            }

            return field;
        }

        /// <summary>
        /// A single DataPool is shared by every candidate's normalisation. The slice length is the
        /// length of the field's text, so a 5-character value only produces 5-character slices.
        /// </summary>
        public static IEnumerable<CompactField> GetMatchingCandidates(BobResult field, string tableName, ZENRATOR_TempReaderExt tempReader, DalmeVia.Common.BobFieldRuleTransform fieldNormalizer)
        {
            DataPool pool = new DataPool();
            CompactField[] words = tempReader.GetGeowords();
            var candidates = GetCandidatesFromGeowords(words.ToList()).Concat(GetCandidatesFromGeowordParts(field.ToString().Length));
            foreach (var candidate in candidates)
            {
                if (MatchesAfterNormalization(field, candidate, tableName, fieldNormalizer, pool))
                {
                    yield return candidate;
                }
            }
        }

        /// <summary>
        /// Reads the character details of the field's own page and delegates to the XML overload.
        /// </summary>
        public static BobResult CompleteRawvalue(BobResult field, ZENRATOR_TempReaderExt tempReader)
        {
            XmlNode characterdetailsNode = tempReader.GetCharacterdetailsOfPage(field.PageNumber);
            return CompleteRawvalue(field, characterdetailsNode);
        }

        /// <summary>
        /// Accepts lines and geowords whose boxes intersect the field zone. A character is kept
        /// only if its box lies wholly inside the zone grown by 6 pixels on every side. For
        /// example, zone (100,50,40,10) gives a search area of (94,44,52,22). Afterwards the zone
        /// is replaced by the union of the kept characters' boxes, or by an empty rectangle if none
        /// were kept.
        /// </summary>
        public static BobResult CompleteRawvalue(BobResult field, XmlNode characterdetailsNode)
        {
            if (characterdetailsNode == null)
            {
                trace.WriteWarning("CompleteRawvalue: Could not get characterdetails");
            }
            else
            {
                Rectangle shrinkedZone = Rectangle.Empty;
                Rectangle expandedZone = field.Zone;
                Rectangle searchZone = new Rectangle(expandedZone.X - 6, expandedZone.Y - 6, expandedZone.Width + 12, expandedZone.Height + 12);
                StringBuilder rawValue = new StringBuilder();
                // The initial '\0' is never written. A separator is appended only once rawValue
                // already holds a word, and by then it has been set to a space or a newline.
                char lineSeparator = '\0';
                foreach (XmlNode line in characterdetailsNode.SelectNodes("line"))
                {
                    Rectangle lineRect = GetBox(line);
                    if (expandedZone.IntersectsWith(lineRect))
                    {
                        foreach (XmlNode word in line.SelectNodes("geoword"))
                        {
                            Rectangle wordRect = GetBox(word);
                            if (expandedZone.IntersectsWith(wordRect))
                            {
                                string rawWord = AddWord(word, searchZone, ref shrinkedZone);
                                if (rawWord.Length > 0)
                                {
                                    if (rawValue.Length > 0)
                                    {
                                        rawValue.Append(lineSeparator);
                                    }
                                    rawValue.Append(rawWord);
                                    lineSeparator = ' ';
                                }
                            }
                        }
                        // Any intersecting line switches the separator to a newline. The newline
                        // only appears if a later line contributes a word.
                        lineSeparator = '\n';
                    }
                }

                string rawVal = rawValue.ToString().Trim();

                field.RawResult = rawVal;
                field.Zone = shrinkedZone;
            }

            return field;
        }

        /// <summary>
        /// Only characters that have a "choices" node grow shrinkedZone. The character appended is
        /// the second space-separated token of that node, so text "a B" appends "B". A choices node
        /// with a single token still widens the zone but adds no text.
        /// </summary>
        private static string AddWord(XmlNode word, Rectangle searchZone, ref Rectangle shrinkedZone)
        {
            StringBuilder rawWord = new StringBuilder();
            foreach (XmlNode ch in word.SelectNodes("logword/char"))
            {
                Rectangle charRect = GetBox(ch);

                if (!searchZone.Contains(charRect))
                {
                    continue;
                }

                XmlNode charNode = ch.SelectSingleNode("choices");
                if (charNode != null)
                {
                    if (shrinkedZone.IsEmpty)
                    {
                        shrinkedZone = charRect;
                    }
                    else
                    {
                        shrinkedZone = Rectangle.Union(charRect, shrinkedZone);
                    }

                    string[] possibleChars = charNode.InnerText.Split(' ');
                    if (possibleChars.Length > 1)
                    {
                        rawWord.Append(possibleChars[1]);
                    }
                }
            }

            return rawWord.ToString();
        }

        /// <summary>
        /// Expects a "box" child holding four space-separated integers read as X, Y, width and
        /// height. For example, "10 20 30 40" gives a rectangle whose right edge is 40. A missing
        /// box or a different token count gives Rectangle.Empty, and a non-numeric token makes
        /// int.Parse throw.
        /// </summary>
        private static Rectangle GetBox(XmlNode node)
        {
            XmlNode box = node.SelectSingleNode("box");
            if (box != null)
            {
                string sBox = box.InnerText;
                if (!string.IsNullOrEmpty(sBox))
                {
                    string[] coords = sBox.Split(' ');
                    if (coords.Length == 4)
                    {
                        return new Rectangle(int.Parse(coords[0]), int.Parse(coords[1]), int.Parse(coords[2]), int.Parse(coords[3]));
                    }
                }
            }

            return Rectangle.Empty;
        }

        /// <summary>
        /// Passed to every candidate's normalisation in MatchesAfterNormalization.
        /// </summary>
        private static readonly NormActionPoint[] normActionPoints = new NormActionPoint[]{ NormActionPoint.ltNoCheck, NormActionPoint.ltUseAsIs };


        /// <summary>
        /// Normalize is called on the candidate itself, so its state and normed value change. For
        /// decimal fields both sides are compared as decimals parsed with the invariant culture and
        /// only a decimal point allowed, so "12.50" matches 12.5. A candidate whose normed text has
        /// a sign or a thousands separator fails to parse and does not match.
        /// </summary>
        private static bool MatchesAfterNormalization(BobResult field, CompactField candidate, string tableName, DalmeVia.Common.BobFieldRuleTransform fieldNormalizer, DataPool pool)
        {
            string fieldName = field.Name;
            string value = field.ToString();
            candidate.Normalize(fieldName, tableName, fieldNormalizer, pool, normActionPoints);
            if (candidate.State == DataState.Normalized)
            {
                //poor man's double-normalization for decimal fields
                var decimalResult = field as BobDecimalResult;
                if (decimalResult != null)
                {
                    decimal normedDecimalValue;
                    if (decimal.TryParse(candidate.NormedValue, System.Globalization.NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out normedDecimalValue))
                    {
                        return normedDecimalValue == decimalResult.DecimalValue;
                    }
                }
                else
                {
                    return candidate.NormedValue == value;
                }
            }
            return false;
        }

        /// <summary>
        /// Yields every window of 1, 2 and then 3 consecutive words, so single words are tried
        /// first. For example, 5 words give 5 + 4 + 3 = 12 windows, less any that Concatenate
        /// rejects.
        /// </summary>
        private static IEnumerable<CompactField> GetCandidatesFromGeowords(List<CompactField> words)
        {
            const int maxWordsToConcatenate = 3;
            for (int conc = 1; conc <= maxWordsToConcatenate; ++conc)
            {
                for (int i = 0; i <= words.Count - conc; ++i)
                {
                    CompactField candidate = Concatenate(words.GetRange(i, conc));
                    if (candidate != null)
                    {
                        yield return candidate;
                    }
                }
            }
        }

        /// <summary>
        /// Pages are read through a new reader instance. Only geowords longer than the slice
        /// length, and with one char node per character of their value, are used. Two candidates
        /// are built for each, with start offsets 0 and value.Length - length; a value of 8
        /// characters and a length of 5 give offsets 0 and 3.
        /// </summary>
        private static IEnumerable<CompactField> GetCandidatesFromGeowordParts(int length)
        {
            var tempReader = new ZENRATOR_TempReaderExt();
            for (int p = 0; p < tempReader.GetD_PageDataCount(); p++)
            {
                var geowords = tempReader.GetPageDataXml(p).SelectNodes("/drabetix/result/belravel/ocr/characterdetails/line/geoword");
                foreach (XmlNode node in geowords)
                {
                    string value = node.SelectSingleNode("value").InnerText;
                    if (value.Length > length)
                    {
                        var chars = node.SelectNodes("logword/char");
                        if (value.Length == chars.Count)
                        {
                            CompactField field = new CompactField(value, chars, 0, length, p);
                            yield return field;
                            field = new CompactField(value, chars, value.Length - length, length, p);
                            yield return field;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Two candidates count as equal when their normed values match and their rectangles
        /// overlap.
        /// </summary>
        private static bool CandidatesAreEqual(CompactField a, CompactField b)
        {
            return a.NormedValue == b.NormedValue && a.Rect.IntersectsWith(b.Rect);
        }

        /// <summary>
        /// Words with an empty rectangle are skipped, and their text too. The first non-empty word
        /// fixes the page. A run is rejected with null as soon as a word is on another page or
        /// starts below the area gathered so far. The raw values are joined with single spaces.
        /// </summary>
        private static CompactField Concatenate(List<CompactField> fields)
        {
            Rectangle zone = Rectangle.Empty;
            int pageNn = 0;
            string rawValue = string.Empty;

            foreach (var field in fields)
            {
                var rect = field.Rect;
                if (!rect.IsEmpty)
                {
                    if (zone.IsEmpty)
                    {
                        zone = rect;
                        pageNn = field.Page;
                    }
                    else
                    {
                        if (pageNn != field.Page || LineBreak(zone, rect))
                        {// zones not adjacent
                            return null;
                        }
                        zone = Rectangle.Union(zone, rect);
                    }
                    if (rawValue.Length > 0)
                    {
                        rawValue += " ";
                    }
                    rawValue += field.RawValue;
                }
            }
            return new CompactField((string)null, rawValue, zone, (short)pageNn);

        }

        /// <summary>
        /// Only a top edge strictly below the other rectangle's bottom counts as a break. For
        /// example, rect1 at Y 10 with height 20 has bottom 30, so a top of 31 is a break and a top
        /// of 30 is not.
        /// </summary>
        private static bool LineBreak(Rectangle rect1, Rectangle rect2)
        {
            if (rect2.Top > rect1.Bottom)
            {
                return true;
            }
            return false;
        }
    }
}
