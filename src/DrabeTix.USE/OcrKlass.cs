/*
 * Builds an OCR object tree of page, lines, words and characters from an XML fulltext, and maps
 * boxes between original and upright image coordinates. The DrabeTixOcrPage constructor first
 * reads the affine transform and orientation, then walks the line, geoword and char nodes. It
 * transforms each box into upright coordinates, keeps what touches its definition zone, and
 * inserts blank and optional line-feed characters between the kept ones. A final Update aggregates
 * Content, Zone and Confidence from the characters up to the page, so the other queries on the
 * tree rely on it having run. Transformation turns a rectangle into four corners, moves each
 * corner and returns the bounding rectangle again, while restricted pages are rebuilt from the
 * same XML and cached per rectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using DrabeTix;
using DrabeTix.USE;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.USE
{
    /// <summary>
    /// Toplevel Objekt.
    /// </summary>
    public class DrabeTixOcrPage : OcrPage
    {
        /// <summary>
        /// Tracer obtained for the runtime type in the constructor; the missing-fulltext warning
        /// and the timing output of updateTimes both go through it.
        /// </summary>
        private DrabeTix.Diagnostics.Tracing.ITrace trace;

        /// <summary>
        /// Fügt am Ende jeder Zeile einen Zeilenumbruch ein.
        /// </summary>
        public bool LineFeeds { get; set; }
        /// <summary>
        /// Kept after construction so restrict2Rectangle can build further pages from the same XML
        /// document instead of from this page's already filtered sons.
        /// </summary>
        private XmlDocument DSEFulltext;

        /// <summary>
        /// Bereits auf eine Zone eingeschränkte Seiten.
        /// </summary>
        protected List<OcrPage> restrictedPages;

        /// <summary>
        /// Static, so these sums grow over every page built in the process; updateTimes adds to
        /// them and nothing in this class resets them.
        /// </summary>
        private static TimeSpan totalLoadSpan;
        private static TimeSpan totalOcrModelSpan;
        private static TimeSpan totalSumSpan;

        /// <summary>
        /// Element names and XPath expressions for reading the fulltext XML; plain names are
        /// resolved relative to a context node, while the entries starting with /drabetix/result
        /// are absolute and work from the document root.
        /// </summary>
        internal const string NODE_NAME = "name";
        internal const string NODE_BOX = "box";
        internal const string NODE_SOURCE = "source";
        internal const string NODE_STATE = "state";
        internal const string NODE_VALUE = "value";
        internal const string NODE_CONFIDENCE = "confidence";
        internal const string NODE_RESULT = "/drabetix/result";
        internal const string NODE_HEAD = "/drabetix/result/head";
        internal const string NODE_CLASSIFY = "/drabetix/result/classify";
        internal const string NODE_IMAGE = "/drabetix/result/image";
        internal const string NODE_INDEX = "/drabetix/result/index";
        internal const string NODE_PROCESS = "/drabetix/result/process";
        internal const string NODE_PROCESS_MESSAGE = "message";
        internal const string NODE_HEAD_VERSION = "version";
        internal const string NODE_HEAD_MODIFIED = "modified";
        internal const string NODE_HEAD_CLASSIFIER = "classifier";
        internal const string NODE_HEAD_CODEPAGE = "codepage";

        internal const string NODE_NO = "no";
        /// <summary>
        /// Relative to the image node: GetTransFromDOM joins them to NODE_IMAGE with a slash,
        /// giving /drabetix/result/image/resolution/x.
        /// </summary>
        internal const string NODE_XRESOLUTION = "resolution/x";
        internal const string NODE_YRESOLUTION = "resolution/y";
        internal const string NODE_TEXTFLOWORIENTATION = "textfloworientation";
        internal const string NODE_IMAGE_TEXTFLOWORIENTATION = "/drabetix/result/image/textfloworientation";
        internal const string NODE_IMAGE_ORIENTATION = "/drabetix/result/image/orientation";
        internal const string NODE_IMAGE_NAME = "/drabetix/result/image/name";
        internal const string NODE_IMAGE_BOX = "/drabetix/result/image/box";
        internal const string NODE_IMAGE_TRANSFORM = "/drabetix/result/image/transform";
        /// <summary>
        /// These begin with a slash because they are appended directly to NODE_IMAGE_TRANSFORM, so
        /// NODE_IMAGE_TRANSFORM + NODE_OFFSET_X gives /drabetix/result/image/transform/offset/x.
        /// </summary>
        internal const string NODE_OFFSET_X = "/offset/x";
        internal const string NODE_OFFSET_Y = "/offset/y";
        internal const string NODE_STEPX_X = "/stepx/x";
        internal const string NODE_STEPX_Y = "/stepx/y";
        internal const string NODE_STEPY_X = "/stepy/x";
        internal const string NODE_STEPY_Y = "/stepy/y";

        internal const string NODE_ADDRESS = "address";
        internal const string NODE_AMOUNT = "amount";
        internal const string NODE_BARCODE = "barcode";
        internal const string NODE_CHECKBOXGROUP = "checkboxgroup";
        internal const string NODE_DATE = "date";
        internal const string NODE_DATERANGE = "daterange";
        internal const string NODE_DBRECORD = "dbrecord";
        internal const string NODE_DBLINE = "dbline";
        internal const string NODE_FIRSTOF = "firstof";
        internal const string NODE_FIELDRESULT = "fieldresult";
        internal const string NODE_FOLLOWINGPAGE = "followingpage";
        internal const string NODE_FUZZYDB = "fuzzydb";
        internal const string NODE_INHOUSEADDRESSEE = "inhouseaddressee";
        internal const string NODE_INVOICETOTALS = "invoicetotals";
        internal const string NODE_KEYVALUE = "keyvalue";
        internal const string NODE_KEYWORD = "keyword";
        internal const string NODE_PAGENUMBER = "pagenumber";
        internal const string NODE_PHRASE = "phrase";
        internal const string NODE_PIXELCOUNT = "pixelcount";
        internal const string NODE_ITEMCOUNT = "itemcount";
        internal const string NODE_REGEXP = "regexp";    
        internal const string NODE_TABLE = "table";
        internal const string NODE_OCR = "ocr";
        internal const string NODE_USADDRESS = "usaddress";
        internal const string NODE_WORDSET = "wordset";

        //documenttype
        internal const string NODE_FOUNDCLASS = "foundclass";
        internal const string NODE_FOUNDTYPE = "foundtype";
        internal const string NODE_FOUNDTYPEPATH = "foundtypepath";
        public const string NODE_DOCUMENTTYPE = "documenttype";

        //usaddress
        internal const string NODE_NAMELINE = "nameline";
        internal const string NODE_FIRSTNAME = "firstname";
        internal const string NODE_LASTNAME = "lastname";
        internal const string NODE_DEPARTMENT = "department";
        internal const string NODE_STREETLINE = "streetline";
        internal const string NODE_STREETNAME = "streetname";
        internal const string NODE_STREETNUMBER = "streetnumber";
        internal const string NODE_CITYLINE = "cityline";
        internal const string NODE_ZIPCODE = "zipcode";
        internal const string NODE_CITY = "city";

        //CheckboxGroup
        internal const string NODE_DBINDEX = "dbindex"; //SelectedItemIndex
        internal const string NODE_NOFINDICES = "nofindices"; //NumberIndex
        internal const string NODE_DBCOLUMN = "dbcolumn"; //SelectedColumnInDB
        internal const string NODE_REVERTREADING = "revertreadingresults"; //IsPixelReadingReverted

        //inhouseaddressee
        internal const string NODE_RECIPIENT = "recipient";
        internal const string NODE_DELIVERYLINE = "deliveryline";
        internal const string NODE_DELIVERYNO = "deliverynumber";
        internal const string NODE_DELIVERYNAME = "deliveryname";
        internal const string NODE_SECONDARYDELIVERYUNIT = "secondarydeliveryunit";
        internal const string NODE_LASTLINE = "lastline";
        internal const string NODE_POSTOFFICE = "postoffice";
        internal const string NODE_USSTATE = "usstate";

        //amount
        internal const string NODE_CURRENCY = "currency";
        internal const string NODE_RAWAMOUNT = "rawamount";

        //date
        internal const string NODE_MAJOR = "major";
        internal const string NODE_MINOR = "minor";

        //barcode
        internal const string NODE_BARCODETYPE = "type";
        internal const string NODE_REVERSED = "reversed";

        //daterange
        internal const string NODE_DAY = "day";
        internal const string NODE_MONTH = "month";
        internal const string NODE_YEAR = "year";

        //DBRecord
        internal const string NODE_TOTAL = "total";

        //TaxGroup
        internal const string NODE_TAXGROUP = "taxgroup";

        //InvoiceTotals
        internal const string NODE_TOTALAMOUNT = "amount[name='TotalAmount']";
        /// <summary>
        /// These XPath predicates pick an element by the text of its name child, so the amounts
        /// under an invoice totals node are told apart by name rather than by position.
        /// </summary>
        internal const string NODE_NETAMOUNT = "amount[name='NetAmount']";
        internal const string NODE_VATAMOUNT = "amount[name='VatAmount']";
        internal const string NODE_VATRATE = "fieldresult[name='VatRate']";
        internal const string NODE_TOTALCURRENCY = "fieldresult[name='Currency']";
        internal const string NODE_EXPENSES = "amount[name='Expenses']";

        //keyvalue
        internal const string NODE_KEYNODE = "keynode";
        internal const string NODE_VALUENODE = "valuenode";

        //table
        internal const string NODE_OCRQUALITY = "ocrquality";
        internal const string NODE_LINE = "line";
        internal const string NODE_NUMBER = "number";
        internal const string NODE_COUNT = "count";
        internal const string NODE_FORMATTEDVALUE = "formattedvalue";
        internal const string NODE_RAWVALUE = "rawvalue";

        //table with structure
        internal const string NODE_COLNAMESSETUP = "colnamessetup";
        internal const string NODE_ROW = "row";
        internal const string NODE_COLUMN = "column";
        internal const string NODE_ROWCOUNT = "rowcount"; //RowIndex
        internal const string NODE_COLCOUNT = "colcount"; //ColIndex
        internal const string NODE_CELL = "cell";
        internal const string NODE_READFROMBOX = "readfrombox";

        /// <summary>
        /// Expected InnerText values of nodes; GetTransFromDOM compares the text flow orientation
        /// against NODETEXT_UNKNOWN before parsing it as a number.
        /// </summary>
        internal const string NODETEXT_YES = "yes";
        internal const string NODETEXT_NO = "no";
        internal const string NODETEXT_UNKNOWN = "unknown";
        internal const string NODETEXT_OK = "ok";
        internal const string NODETEXT_ERROR = "error";
        internal const string NODETEXT_EMPTY = "empty";
        internal const string NODETEXT_REJECT = "reject";

        internal const string NODETEXT_TABLEHEADER = "tableHeader";
        internal const string NODETEXT_TABLEROW = "tableRow";
        internal const string NODETEXT_UNCERTAINTABLEROW = "uncertainTableRow";

        internal const string NODETEXT_INVALIDSTATE = "invalid state";
        internal const string NODETEXT_TOTALROW = "totalRow";
        internal const string NODETEXT_NETROW = "netRow";
        internal const string NODETEXT_VATROW = "vatRow";
        internal const string NODETEXT_EXPENSESROW = "expensesRow";
        internal const string NODETEXT_SUBTOTALROW = "subtotalRow";
        internal const string NODETEXT_CARRYOVERROW = "carryOverRow";
        internal const string NODETEXT_CONFIRMEDROW = "confirmedRow";
        internal const string NODETEXT_UNCERTAININVOICEROW = "uncertainInvoiceRow";
        internal const string NODETEXT_DISCOUNTROW =
            "discountRow"; // weder subTotalRow noch carryOverRow, eine Erkennungsposition, die nicht verwendet wird

        //choices
        internal const string NODE_CHOICES = "choices";

        /// <summary>
        /// NODEFILTER_FIELDS matches any child that has a state child, while NODEFILTER_BOX starts
        /// with // and therefore searches the whole document for elements with a box child,
        /// whatever the context node is.
        /// </summary>
        internal const string NODEFILTER_FIELDS = "*[state]";
        internal const string NODEFILTER_BOX = "//*[box]";
        internal const string NODEFILTER_ALTERNATIVES = "alternatives/*";
        internal const string NODEFILTER_VALUEDETAILS = "valuedetails/*";
        internal const string NODEFILTER_DBALTERNATIVES = "dbalternatives/*";

        /// <summary>
        /// rect limits the page to lines and characters whose transformed box intersects it;
        /// Rectangle.Empty keeps the whole page. With useTransformation false both transformations
        /// stay the identity, so boxes keep their XML coordinates. LineFeeds is set before any line
        /// is built because the loop below reads it.
        /// </summary>
        public DrabeTixOcrPage(XmlDocument dseFulltext, Rectangle rect, bool _lineFeeds, bool useTransformation = true)
        {
            this.DSEFulltext = dseFulltext;
            // DefinitionZone also serves as the key that restrict2Rectangle compares against when
            // it looks for a cached page.
            DefinitionZone = rect;
            LineFeeds = _lineFeeds;
            // Each page has its own cache; pages created by restrict2Rectangle start with an empty
            // one.
            restrictedPages = new List<OcrPage>();
            trace = DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer(GetType());


            // Identity: offsets 0, steps 1 on the diagonal and 0 across, so the boxes keep
            // their original coordinates. Without useTransformation or a transform node in the
            // XML both transformations keep it.
            transOrg2Upright = new Transformation(0, 0, 1, 0, 0, 1);
            // The first transformation is built with the default invers = true, but the inverse of
            // the identity is the identity again (determinant 1), so both start equal.
            transUpright2Org = new Transformation(0, 0, 1, 0, 0, 1);
            if (useTransformation)
                GetTransFromDOM(DSEFulltext, ref transOrg2Upright, ref transUpright2Org);

            // A missing orientation node leaves Orientation at 0; text that is not an integer
            // makes int.Parse throw.
            XmlNode node = DSEFulltext.SelectSingleNode(NODE_IMAGE_ORIENTATION);
            if (node != null)
                Orientation = int.Parse(node.InnerText);

            //Achtung derzeit wird immer das gedrehte Bild als Ocr-Page geholt, da die transOrg2Upright Transformation außerhalb von Ocr ist!
            XmlNode ocrNode = DSEFulltext.SelectSingleNode("/drabetix/result/belravel/ocr");
            // Without an ocr node the page stays without sons and Update leaves Content empty.
            if (ocrNode == null)
            {
                trace.WriteWarning("No fulltext is available in the fulltext. Please enable the project setting 'Create Page Data' in your proceeding DrabeTix Extraction project.");
                Update();
                return;
            }

            foreach (XmlNode lineNode in ocrNode.SelectNodes("characterdetails/line"))
            {
                // The box text must hold four integers, X, Y, width and height, separated by
                // single spaces; they are parsed culture-independently and turned into upright
                // coordinates before the zone test, so rect is compared in upright coordinates.
                string[] boxString = lineNode.SelectSingleNode(NODE_BOX).InnerText.Split(' ');
                Rectangle zone = transOrg2Upright.transformZone(new Rectangle(int.Parse(boxString[0], System.Globalization.CultureInfo.InvariantCulture), int.Parse(boxString[1],
                    CultureInfo.InvariantCulture), int.Parse(boxString[2], System.Globalization.CultureInfo.InvariantCulture), int.Parse(boxString[3],
                    CultureInfo.InvariantCulture)));
                // A line whose box only partly touches rect is still taken; its characters are
                // filtered again one by one below.
                if ((rect.IsEmpty) || (rect.IntersectsWith(zone)))
                {
                    XmlNodeList wordSonNodeList = lineNode.SelectNodes("geoword");
                    OcrLine line = new OcrLine();
                    // Right and bottom edge of the last kept character of this line; 0 marks that
                    // none has been kept yet, which stops insertBlanks from putting a blank at the
                    // start of a line. Because they are reset per line, blanks never span two
                    // lines.
                    int lastXMax = 0;
                    int lastYMax = 0;
                    for (int iWord = 0; iWord < wordSonNodeList.Count; iWord++)
                    {
                        OcrWord word = new OcrWord();
                        XmlNode geoWordNode = wordSonNodeList[iWord];
                        // Counts the characters kept for this word, so the blank goes only in
                        // front of its first kept character, even when earlier characters of the
                        // word lie outside rect.
                        int textSonsAdded = 0;

                        foreach (XmlNode textNode in geoWordNode.SelectNodes("logword/char"))
                        {
                            OcrChar textSon = new OcrChar();

                            string choices = textNode.SelectSingleNode(NODE_CHOICES).InnerText;
                            // Text without a space, "0" included, yields a placeholder "?" with
                            // confidence 0 and leaves OcrQuality at -1. Otherwise the
                            // space-separated fields are read by position and at least three are
                            // needed: for "1 A 87" Content is "A" and both Confidence and
                            // OcrQuality are 87; field 0 is not read here.
                            if ((choices == "0") || (!choices.Contains(" ")))
                            {
                                textSon.Content = "?";
                                textSon.Confidence = 0;
                                textSon.Choices = choices;
                            }
                            else
                            {
                                string[] cChoices = choices.Split(' ');
                                textSon.Content = cChoices[1].ToString();
                                textSon.Confidence = int.Parse(cChoices[2]);
                                textSon.OcrQuality = int.Parse(cChoices[2]);
                                textSon.Choices = choices;
                            }

                            // Characters are transformed and tested on their own box, so a line
                            // that intersects rect can still lose the characters that lie outside
                            // it.
                            string[] pZone = textNode.SelectSingleNode(NODE_BOX).InnerText.Split(' ');
                            textSon.Zone = transOrg2Upright.transformZone(new Rectangle(int.Parse(pZone[0], System.Globalization.CultureInfo.InvariantCulture),
                                int.Parse(pZone[1], CultureInfo.InvariantCulture), int.Parse(pZone[2], System.Globalization.CultureInfo.InvariantCulture),
                                int.Parse(pZone[3], CultureInfo.InvariantCulture)));
                            if ((rect.IsEmpty) || (rect.IntersectsWith(textSon.Zone)))
                            {
                                if (textSonsAdded == 0)
                                {
                                    // Only before a word's first kept character, so the blank
                                    // falls between words and never into the middle of one.
                                    insertBlanks(lastXMax, lastYMax, textSon, ref word);
                                }
                                word.Sons.Add(textSon);
                                textSonsAdded++;
                                // These edges feed the blank of the next word and the zone of the
                                // closing line feed.
                                lastXMax = textSon.Zone.X + textSon.Zone.Width;
                                lastYMax = textSon.Zone.Y + textSon.Zone.Height;
                            }
                        }
                        // Words without kept characters are dropped; a blank is only added
                        // together with a character, so no word consists of a blank alone.
                        if (word.Sons.Count > 0)
                        {
                            line.Sons.Add(word);
                        }
                    }
                    // The line feed is its own word with one character, confidence 100 and a
                    // 1-wide, 0-high zone ending at the last character's bottom-right corner: a
                    // last character ending at x 500, y 120 gives Rectangle(499, 119, 1, 0). Being
                    // zero-high it does not widen a line zone that already has height, but it
                    // counts as 100 in the line's confidence average.
                    if ((LineFeeds) && (line.Sons.Count > 0))
                    {
                        OcrWord newLine = new OcrWord();
                        OcrChar newChar = new OcrChar { Content = "\n", Confidence = 100, Choices = string.Format("1 {0} 100", "\n"), Zone = new Rectangle(lastXMax - 1, lastYMax - 1, 1, 0) };
                        newLine.Sons.Add(newChar);
                        line.Sons.Add(newLine);
                    }
                    // A line that intersects rect is added even when none of its characters
                    // survive; it then has empty Content and Confidence 0 and still counts in the
                    // page's confidence average.
                    Sons.Add(line);
                }
            }

            // Must run after all sons are in place: it fills Content, Zone and Confidence of every
            // word, line and of the page from the characters up, and each OcrWord builds its
            // phrase features there.
            Update();
        }

        /// <summary>
        /// Splits one page build into two phases: with loadStart at 0 s, loadEnd at 2 s and
        /// ocrModelReady at 5 s the load span is 2 s, the model span 3 s and the sum 5 s. These are
        /// added to the static totals and written as warnings for this page and for all pages so
        /// far.
        /// </summary>
        private void updateTimes(DateTime loadStart, DateTime loadEnd, DateTime ocrModelReady)
        {
            TimeSpan loadSpan = loadEnd - loadStart;
            TimeSpan ocrModelSpan = ocrModelReady - loadEnd;
            TimeSpan sumSpan = ocrModelReady - loadStart;
            totalLoadSpan += loadSpan;
            totalOcrModelSpan += ocrModelSpan;
            totalSumSpan += sumSpan;
            trace.WriteWarning(string.Format("actPage:   load xml: {0}, build object model: {1}, sum: {2}", loadSpan,
                ocrModelSpan, sumSpan));
            trace.WriteWarning(string.Format("allPages:  load xml: {0}, build object model: {1}, sum: {2}", totalLoadSpan,
                totalOcrModelSpan, totalSumSpan));
        }

        /// <summary>
        /// Fügt vor dem ersten Zeichen eines Wortes ein Leerzeichen ein, das die Lücke zum vorigen Zeichen überdeckt.
        /// </summary>
        /// <param name="lastXMax">Rechter Rand des vorigen Zeichens.</param>
        /// <param name="lastYMax">Unterer Rand des vorigen Zeichens.</param>
        /// <param name="ocrChar">Erstes Zeichen des Wortes.</param>
        /// <param name="ocrWord">Wort, in das das Leerzeichen eingefügt wird.</param>
        /// <returns>Anzahl der eingefügten Zeichen.</returns>
        private int insertBlanks(int lastXMax, int lastYMax, OcrChar ocrChar, ref OcrWord ocrWord)
        {
            // A zero edge means no character has been kept on this line yet, so nothing is
            // inserted and 0 is returned.
            if (lastXMax == 0)
            {
                return 0;
            }
            OcrChar blanke = new OcrChar();
            // The blank spans the horizontal gap from the previous character's right edge to this
            // character's left edge, placed at the previous bottom edge: right edge 120 and next
            // left edge 135 give X 120 and width 15, and overlapping characters give a negative
            // width. Its height is 0, so Add2Zone drops it from the word's zone once the real
            // character follows.
            blanke.Zone = new Rectangle(lastXMax, lastYMax, ocrChar.Zone.X - lastXMax, 0);
            blanke.Content = " ";
            blanke.Confidence = 100;
            blanke.Choices = "1   100"; //for layoutpreservingactions
            ocrWord.Sons.Add(blanke);
            return 1;
        }

        /// <summary>
        /// Returns the cached page whose DefinitionZone equals rect, otherwise parses the stored
        /// XML again with rect, caches the new page and returns it. A cached page keeps the
        /// LineFeeds value it was built with, and new pages always use the transformation from the
        /// XML.
        /// </summary>
        public override OcrPage restrict2Rectangle(Rectangle rect)
        {
            foreach (OcrPage page in restrictedPages)
            {
                if (rect.Equals(page.DefinitionZone))
                {
                    return page;
                }
            }
            // Built from the full XML rather than from this page's sons, so a rect reaching
            // outside this page's own zone still gets content from there.
            DrabeTixOcrPage newHotPage = new DrabeTixOcrPage(this.DSEFulltext, rect, LineFeeds);
            restrictedPages.Add(newHotPage);
            return newHotPage;
        }


        /// <summary>
        /// Delivers its result only through the two ref parameters and returns null. Both stay
        /// untouched when the XML has no image box or no transform node, so the caller's identity
        /// transformations remain in place.
        /// </summary>
        private static Transformation GetTransFromDOM(XmlNode m_node, ref Transformation transOrg2Upright,
            ref Transformation transUpright2Org)
        {
            int imageWidth = 0;          // Bildbreite
            int imageHeight;         // Bildhöhe

            // The text "unknown" is skipped before parsing; any other text must be an integer or
            // int.Parse throws.
            if (m_node.SelectSingleNode(NODE_IMAGE_TEXTFLOWORIENTATION) != null)
            {
                string sTextFlowOrientation =
                    m_node.SelectSingleNode(NODE_IMAGE_TEXTFLOWORIENTATION).InnerText;
                if (sTextFlowOrientation != NODETEXT_UNKNOWN)
                    int.Parse(sTextFlowOrientation);
            }

            if (m_node.SelectSingleNode(NODE_IMAGE_BOX) != null)
            {
                // Once an image box is present, the x and y resolution nodes must exist too; both
                // are parsed with the current culture.
                int resXImage =
                    int.Parse(m_node.SelectSingleNode(NODE_IMAGE + "/" + NODE_XRESOLUTION).InnerText);
                int resYImage =
                    int.Parse(m_node.SelectSingleNode(NODE_IMAGE + "/" + NODE_YRESOLUTION).InnerText);

                string[] tempString = m_node.SelectSingleNode(NODE_IMAGE_BOX).InnerText.Split(' ');
                int offsetX = int.Parse(tempString[0]);
                int offsetY = int.Parse(tempString[1]);
                imageWidth = int.Parse(tempString[2]);
                imageHeight = int.Parse(tempString[3]);

                // Integer division, so a resolution of 0 throws DivideByZeroException here.
                long pageWidth = imageWidth / resXImage;
                long pageHeight = imageHeight / resYImage;

                if (m_node.SelectSingleNode(NODE_IMAGE_TRANSFORM) != null)
                {
                    GetTransformValue(m_node.SelectSingleNode(NODE_IMAGE_TRANSFORM + NODE_OFFSET_X).InnerText);
                    // Offsets are divided by the resolution and multiplied by 254: a raw offset of
                    // 600 at resolution 300 becomes 508. The four step values below are taken as
                    // they are.
                    double offsetXMm = GetTransformValue(m_node.SelectSingleNode(NODE_IMAGE_TRANSFORM + NODE_OFFSET_X).InnerText) / resXImage * (double)254;
                    double offsetYMm = GetTransformValue(m_node.SelectSingleNode(NODE_IMAGE_TRANSFORM + NODE_OFFSET_Y).InnerText) / resYImage * (double)254;
                    double stepXX = GetTransformValue(m_node.SelectSingleNode(NODE_IMAGE_TRANSFORM + NODE_STEPX_X).InnerText);
                    double stepXY = GetTransformValue(m_node.SelectSingleNode(NODE_IMAGE_TRANSFORM + NODE_STEPX_Y).InnerText);
                    double stepYX = GetTransformValue(m_node.SelectSingleNode(NODE_IMAGE_TRANSFORM + NODE_STEPY_X).InnerText);
                    double stepYY = GetTransformValue(m_node.SelectSingleNode(NODE_IMAGE_TRANSFORM + NODE_STEPY_Y).InnerText);

                    // transOrg2Upright receives the inverse of the stored matrix through the
                    // default invers = true, while transUpright2Org gets the stored values
                    // unchanged, so the XML values are used as the upright-to-original mapping.
                    transOrg2Upright = new Transformation(offsetXMm, offsetYMm, stepXX, stepXY, stepYX, stepYY);
                    transUpright2Org = new Transformation(offsetXMm, offsetYMm, stepXX, stepXY, stepYX, stepYY, false);
                }
            }

            return null;
        }

        /// <summary>
        /// Commas become dots before the invariant parse, so "1,25" and "1.25" both give 1.25.
        /// </summary>
        private static double GetTransformValue(string innertext)
        {
            return double.Parse(innertext.Replace(",", "."),
                NumberFormatInfo.InvariantInfo); //use "." as NumberDecimalSeparator
        }
    }

    /// <summary>
    /// Objetkt dass die Werte <see cref="https://de.wikipedia.org/wiki/Transformationsmatrix">Translations- und Scalierungsmatrix</see> enthaelt.
    /// Aus einem Punkt wird durch Matrixmultiplikation ein anderer Punkt.
    /// </summary>
    public class Transformation
    {
        /// <summary>
        /// A point (x, y) maps to (OffsetX + x·StepXx + y·StepYx, OffsetY + x·StepXy + y·StepYy),
        /// as transformPoint computes it.
        /// </summary>
        private double m_OffsetX;
        private double m_OffsetY;
        private double m_StepXx;
        private double m_StepXy;
        private double m_StepYx;
        private double m_StepYy;

        /// <summary>
        /// Constructor of the affine transformation.
        /// </summary>
        /// <param name="offX">X offset of the translation.</param>
        /// <param name="offY">Y offset of the translation.</param>
        /// <param name="sxX">The scaling in X in the X axis.</param>
        /// <param name="sxY">The scaling in X in the Y axis.</param>
        /// <param name="syX">The scaling in Y in the X axis.</param>
        /// <param name="syY">The scaling in Y in the Y axis.</param>
        /// <param name="invers">True if the inverse transformation is to be used.(=> Rotated to Upright</param>
        public Transformation(double offX, double offY, double sxX, double sxY, double syX, double syY, bool invers = true)
        {
            // With invers the 2x2 step matrix is inverted and the offset moved through it. Offsets
            // (100, 0) with sxX 0, sxY 1, syX -1, syY 0 describe (x, y) to (100 - y, x); det is 1,
            // StepXx, StepXy, StepYx, StepYy become 0, -1, 1, 0 and the offsets 0 and 100, giving
            // (X, Y) to (Y, 100 - X), which undoes it. A determinant of 0 yields infinite or NaN
            // steps in double arithmetic rather than an exception.
            if (invers)
            {
                double det = sxX * syY - syX * sxY;
                m_StepXx = syY / det;
                m_StepXy = -sxY / det;
                m_StepYx = -syX / det;
                m_StepYy = sxX / det;
                m_OffsetX = -(offX * m_StepXx) - (offY * m_StepYx);
                m_OffsetY = -(offX * m_StepXy) - (offY * m_StepYy);
            }
            else
            {
                m_StepXx = sxX;
                m_StepXy = sxY;
                m_StepYx = syX;
                m_StepYy = syY;
                m_OffsetX = offX;
                m_OffsetY = offY;
            }
        }

        /// <summary>
        /// Transform a rectangle zone.
        /// </summary>
        /// <param name="zone">The rectangle to be transformed.</param>
        /// <returns>The transformed rectangle.</returns>
        public Rectangle transformZone(Rectangle zone)
        {
            // All four corners are transformed because under rotation any of them can become the
            // new top-left. With the (100 - y, x) mapping, the rectangle (10, 20, 30, 5) has
            // corners (10,20), (40,20), (40,25), (10,25), which move to (80,10), (80,40), (75,40),
            // (75,10), so getZone returns (75, 10, 5, 30).
            Box4Corner cBox = new Box4Corner(zone);
            transformBox(ref cBox);
            return getZone(cBox);
        }

        /// <summary>
        /// Changes the box in place: transformPoint takes each Point field by ref, so the corners
        /// of the passed object are overwritten.
        /// </summary>
        internal void transformBox(ref Box4Corner b)
        {
            transformPoint(ref b.x0);
            transformPoint(ref b.x1);
            transformPoint(ref b.x2);
            transformPoint(ref b.x3);
        }

        internal void transformPoint(ref Point g)
        {
            // The cast to int truncates toward zero, so 12.9 becomes 12 and -0.5 becomes 0.
            int x = (int)(m_OffsetX + (g.X * m_StepXx + g.Y * m_StepYx));
            int y = (int)(m_OffsetY + (g.X * m_StepXy + g.Y * m_StepYy));
            g.X = x;
            g.Y = y;
        }

        /// <summary>
        /// Swaps X and Y in every corner, a reflection across the diagonal; this reverses the order
        /// in which the corners run around the box.
        /// </summary>
        internal static void mirrorBox(ref Box4Corner b)
        {
            int tmp = b.x0.Y;
            b.x0.Y = b.x0.X;
            b.x0.X = tmp;
            tmp = b.x1.Y;
            b.x1.Y = b.x1.X;
            b.x1.X = tmp;
            tmp = b.x2.Y;
            b.x2.Y = b.x2.X;
            b.x2.X = tmp;
            tmp = b.x3.Y;
            b.x3.Y = b.x3.X;
            b.x3.X = tmp;
        }

        /// <summary>
        /// After mirrorBox, x1 lies below x0 and x3 to its right; swapping them restores the order
        /// top-left, top-right, bottom-right, bottom-left that Box4Corner builds.
        /// </summary>
        internal static void swapPosition(ref Box4Corner b)
        {
            int tmp = b.x1.X;
            b.x1.X = b.x3.X;
            b.x3.X = tmp;
            tmp = b.x1.Y;
            b.x1.Y = b.x3.Y;
            b.x3.Y = tmp;
        }

        /// <summary>
        /// Converts a rectangle.
        /// </summary>
        /// <param name="b">Any rectangle of the page.</param>
        /// <returns>A rectangle least fitting around the specified rectangle.</returns>
        internal Rectangle getZone(Box4Corner b)
        {
            int w, h;
            // Start from corner x0 and widen to the extremes of the other three, since after a
            // transformation any corner may hold a minimum or maximum.
            int xMin = b.x0.X, yMin = b.x0.Y, xMax = b.x0.X, yMax = b.x0.Y;

            if (b.x1.X < xMin)
                xMin = b.x1.X;
            if (b.x2.X < xMin)
                xMin = b.x2.X;
            if (b.x3.X < xMin)
                xMin = b.x3.X;
            if (b.x1.Y < yMin)
                yMin = b.x1.Y;
            if (b.x2.Y < yMin)
                yMin = b.x2.Y;
            if (b.x3.Y < yMin)
                yMin = b.x3.Y;
            if (b.x1.X > xMax)
                xMax = b.x1.X;
            if (b.x2.X > xMax)
                xMax = b.x2.X;
            if (b.x3.X > xMax)
                xMax = b.x3.X;
            if (b.x1.Y > yMax)
                yMax = b.x1.Y;
            if (b.x2.Y > yMax)
                yMax = b.x2.Y;
            if (b.x3.Y > yMax)
                yMax = b.x3.Y;

            w = (xMax - xMin);
            h = (yMax - yMin);
            // Negative coordinates are clipped to 0 and the size shrinks by the part cut off: xMin
            // -10 and xMax 30 give width 40, cut to 30 at X 0, while a box lying entirely left of
            // 0, such as -50 to -20, ends with width 0. Nothing is clipped at the right or bottom.
            if (xMin < 0)
            {
                w = w + xMin;
                if (w < 0)
                    w = 0;
                xMin = 0;
            }
            if (yMin < 0)
            {
                h = h + yMin;
                if (h < 0)
                    h = 0;
                yMin = 0;
            }
            return new Rectangle(xMin, yMin, w, h);
        }
    }

    /// <summary>
    /// Holds a rectangle as four separate points so a transformation can move each one, even when
    /// the result is no longer axis-parallel.
    /// </summary>
    internal class Box4Corner
    {
        #region Attribut: x0 x1 x2 x3
        public Point x0;
        public Point x1;
        public Point x2;
        public Point x3;
        #endregion

        /// <summary>
        /// Erzeugt aus einem Rectangle einen <code>Box4Corner</code>
        /// </summary>
        /// <param name="zone"></param>
        public Box4Corner(Rectangle zone)
        {
            int pXMin = zone.X;
            int pYMin = zone.Y;
            int pWidth = zone.Width;
            int pHeight = zone.Height;

            // Corners run clockwise on screen with y pointing down: x0 top-left, x1 top-right, x2
            // bottom-right, x3 bottom-left.
            x0 = new Point(pXMin, pYMin);
            x1 = new Point(pXMin + pWidth, pYMin);
            x2 = new Point(pXMin + pWidth, pYMin + pHeight);
            x3 = new Point(pXMin, pYMin + pHeight);
        }

        /// <summary>
        /// Equal only when each corner matches its counterpart at the same position, so the same
        /// rectangle with corners in a different order compares unequal.
        /// </summary>
        internal bool Compare(Box4Corner cornerBox)
        {
            if (cornerBox.x0 != x0)
            {
                return false;
            }
            if (cornerBox.x1 != x1)
            {
                return false;
            }
            if (cornerBox.x2 != x2)
            {
                return false;
            }
            if (cornerBox.x3 != x3)
            {
                return false;
            }

            return true;
        }
    }
    /// <summary>
    /// Basisobjekt.
    /// </summary>
    public class OcrObject
    {
        /// <summary>
        /// Herkunft.
        /// </summary>
        protected string sourceName;

        /// <summary>
        /// Vater.
        /// </summary>
        protected OcrObject father;

        /// <summary>
        /// Söhne.
        /// </summary>
        protected List<OcrObject> sons;

        /// <summary>
        /// OCR Qualität.
        /// </summary>
        public int OcrQuality { get; set; } = -1;

        /// <summary>
        /// Initialisiert <see cref="OcrObject"/>.
        /// </summary>
        public OcrObject()
        {
            // Every object starts with an empty son list; OcrChar never gets sons, so the tree
            // ends there.
            sons = new List<OcrObject>();
        }

        /// <summary>
        /// Inhalt.
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Söhne.
        /// </summary>
        public List<OcrObject> Sons
        {
            get { return sons; }
        }

        /// <summary>
        /// Pruefbereich.
        /// </summary>
        public Rectangle Zone { get; set; }

        /// <summary>
        /// Confidence.
        /// </summary>
        public int Confidence { get; set; }

        /// <summary>
        /// Erweitert einen <see cref="Rectangle"/> so, dass auch noch <see cref="rect"/> mit abgedeckt wird.
        /// </summary>
        /// <param name="rect">Rechteck welches hinzugefügt werden soll.</param>
        /// <param name="toBeExtended">Rechteck das erweitert werden soll.</param>
        /// <returns>Erweitertes Rechteck.</returns>
        public Rectangle Add2Zone(Rectangle rect, Rectangle toBeExtended)
        {
            // Zones with height 0, such as blanks and line feeds, only count while nothing taller
            // is there: an Empty rect changes nothing, an Empty accumulator takes rect, two
            // zero-height zones are unioned, a zero-height accumulator is replaced by the first
            // taller rect, and a zero-height rect added to a taller accumulator matches no branch
            // and leaves it unchanged. For example (10, 20, 5, 0) followed by (30, 15, 8, 12)
            // gives (30, 15, 8, 12).
            if (rect == Rectangle.Empty)
            {
                return toBeExtended;
            }
            if (toBeExtended == Rectangle.Empty)
            {
                toBeExtended = rect;
            }
            else if ((toBeExtended.Height == 0) && (rect.Height == 0)) //if rect ist a vertical line
            {
                toBeExtended = Rectangle.Union(toBeExtended, rect);
            }
            else if ((toBeExtended.Height == 0) && (rect.Height != 0)) //if rect is not a line
            {
                toBeExtended = rect;
            }
            else if ((toBeExtended.Height != 0) && (rect.Height != 0)) //if both aren't lines
            {
                toBeExtended = Rectangle.Union(toBeExtended, rect);
            }
            return toBeExtended;
        }

        /// <summary>
        /// Aktualisiert <see cref="Content"/>, <see cref="Zone"/> und <see cref="Confidence"/> anhand einem <see cref="OcrObject"/>.
        /// </summary>
        public virtual void Update()
        {
            // Rebuilds from scratch, updating every son first, so calling it on the page refreshes
            // the whole tree. Confidence is the integer mean over all sons, blanks and line feeds
            // included: a word of blank 100 and characters 90 and 81 gets 271 / 3 = 90. With no
            // sons Content stays "", Zone Empty and Confidence 0.
            Content = "";
            Zone = Rectangle.Empty;
            Confidence = 0;

            foreach (OcrObject child in Sons)
            {
                child.Update();

                Content += child.Content;

                //Zone berechnen
                Zone = Add2Zone(child.Zone, Zone);

                //Confidence berechnen
                Confidence += child.Confidence;
            }

            if (Sons.Count != 0)
            {
                Confidence = Confidence / Sons.Count;
            }
        }

        /// <summary>
        /// Schränkt ein <see cref="OcrObject"/> auf der Zone ein.
        /// </summary>
        /// <param name="restrictedZone">Zone die im <see cref="OcrObject"/> noch enthalten sein soll.</param>
        public virtual void Restrict(Rectangle restrictedZone)
        {
            // Sons outside the zone are collected first and removed after the loop, because
            // removing from Sons while enumerating it would throw. Intersecting sons are
            // restricted recursively, so the tree is changed in place, and the closing Update
            // refreshes the aggregates.
            List<OcrObject> notInRestrictedZone = new List<OcrObject>();
            foreach (OcrObject son in Sons)
            {
                if (son.Zone.IntersectsWith(restrictedZone) == true)
                {
                    son.Restrict(restrictedZone);
                }
                else
                {
                    notInRestrictedZone.Add(son);
                }
            }

            foreach (OcrObject son in notInRestrictedZone)
            {
                Sons.Remove(son);
            }
            Update();
        }

        /// <summary>
        /// Gibt den Content auf dem, auf einem <see cref="Rectangle"/> eingeschraenken, <see cref="OcrObject"/>  zurück.
        /// </summary>
        /// <param name="restrictedZone">Zone in der der Content zurückgegeben werden soll.</param>
        /// <returns>Content.</returns>
        public virtual string RestrictedContent(Rectangle restrictedZone)
        {
            // Convenience overload that discards the enclosing box.
            Rectangle restrictedBox = new Rectangle();
            return RestrictedContent(restrictedZone, ref restrictedBox);
        }

        /// <summary>
        /// Gibt den Content auf dem, auf einem <see cref="Rectangle"/> eingeschraenken, <see cref="OcrObject"/> zurück.
        /// </summary>
        /// <param name="restrictedZone">Zone in der der Content zurückgegeben werden soll.</param>
        /// <param name="restrictedBox">Zone, die den zurückgegebenen Content umschließt.</param>
        /// <returns>Content.</returns>
        public virtual string RestrictedContent(Rectangle restrictedZone, ref Rectangle restrictedBox)
        {
            // Unlike Restrict this leaves the tree unchanged. It descends only into sons
            // intersecting the zone and concatenates what they return; an OcrChar returns its
            // whole Content and Zone, so a character that only touches the zone counts completely.
            // The box is gathered with Add2Zone, so blanks and line feeds do not widen it.
            string restrictedContent = "";
            restrictedBox = Rectangle.Empty;
            foreach (OcrObject son in Sons)
            {
                if (son.Zone.IntersectsWith(restrictedZone))
                {
                    Rectangle sonsRestrictedBox = new Rectangle();
                    string sonsRestrictedContent = son.RestrictedContent(restrictedZone, ref sonsRestrictedBox);
                    if (sonsRestrictedContent != "")
                        restrictedContent += sonsRestrictedContent;
                    if (!sonsRestrictedBox.IsEmpty)
                        restrictedBox = Add2Zone(sonsRestrictedBox, restrictedBox);
                }
            }
            return restrictedContent;
        }

        /// <summary>
        /// Liefert die im <see cref="OcrObject"/> enthaltenen <see cref="OcrChar"/>.
        /// </summary>
        /// <returns><see cref="OcrChar"/> im <see cref="OcrObject"/>.</returns>
        public List<OcrChar> GetChars()
        {
            // Capacity is taken from Content, which is null until Update or the constructor has
            // set it, so calling this too early throws a NullReferenceException.
            List<OcrChar> OcrChars = new List<OcrChar>(Content.Length);
            // On an OcrChar itself the list is empty; otherwise characters are gathered
            // depth-first in son order, the same order in which Update concatenates Content.
            if (this is OcrChar)
            {
                return OcrChars;         //Abbruchbedingung
            }
            foreach (OcrObject son in Sons)
            {
                if (son is OcrChar)
                {
                    OcrChars.Add((OcrChar)son);
                }
                else
                {
                    OcrChars.AddRange(son.GetChars());
                }
            }
            return OcrChars;
        }

        /// <summary>
        /// Liefert die Position aus einem Ocrstring aus ascii-Koordinaten heraus.
        /// </summary>
        /// <param name="start">Index im <see cref="OcrObject"/> an dem das Werkzeug beginnt.</param>
        /// <param name="length">Länge des Werkzeugs im <see cref="OcrObject"/>.</param>
        /// <param name="ocrQuality">Niedrigste Ocrqualitaet innerhalb des Werkzeugs.</param>
        /// <returns>Position des Werkzeugs.</returns>
        public Rectangle GetPositionFromAsciiCoordinates(int start, int length, out int ocrQuality)
        {
            // Indices count OcrChar objects, blanks and line feeds included, so they match
            // positions in Content as long as each character holds exactly one letter. ocrQuality
            // is the lowest known quality in the range, ignoring -1: qualities -1, 70 and 55 give
            // 55. A range running past the last character returns Rectangle.Empty with -1, and
            // length 0 does the same.
            ocrQuality = -1;
            List<OcrChar> OcrChars = GetChars();

            if (OcrChars.Count < (start + length))
                return Rectangle.Empty;

            Rectangle result = Rectangle.Empty;
            for (int i = start; i < start + length; i++)
            {
                result = Add2Zone(OcrChars[i].Zone, result);
                if (OcrChars[i].OcrQuality != -1)
                {
                    if (ocrQuality == -1)
                        ocrQuality = OcrChars[i].OcrQuality;
                    else if (OcrChars[i].OcrQuality < ocrQuality)
                        ocrQuality = OcrChars[i].OcrQuality;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Objekt für die einzelnen Buchstaben.
    /// </summary>
    public class OcrChar : OcrObject
    {
        /// <summary>
        /// Buchstabenersetzungsmöglichkeiten.
        /// </summary>
        public string Choices { get; set; }

        /// <summary>
        /// Ein <see cref="OcrChar"/> hat keine Söhne, seine Werte bleiben unverändert.
        /// </summary>
        public override void Update()
        {
        }

        /// <summary>
        /// The caller has already tested the intersection, so the character answers with its full
        /// content and box without checking the zone again.
        /// </summary>
        public override string RestrictedContent(Rectangle restrictedZone, ref Rectangle restrictedBox)
        {
            restrictedBox = Zone;
            return Content;
        }
    }

    /// <summary>
    /// Objekt für die einzelnen Worte.
    /// </summary>
    public class OcrWord : OcrObject
    {
        /// <summary>
        /// Merkmale des Wortinhalts.
        /// </summary>
        public PhraseFeatures phrFeat;

        /// <summary>
        /// Aktualisiert das Wort.
        /// </summary>
        public override void Update()
        {
            // base.Update must come first because the phrase features are built from the freshly
            // concatenated Content.
            base.Update();
            phrFeat = new PhraseFeatures(Content);
        }
    }

    /// <summary>
    /// Objekt für die einzelnen Zeilen.
    /// </summary>
    public class OcrLine : OcrObject
    {
    }

    /// <summary>
    /// Objekt für die einzelnen Seiten.
    /// </summary>
    public class OcrPage : OcrObject
    {
        /// <summary>
        /// Transformation vom Originalbild in das aufgerichtete Bild.
        /// </summary>
        public Transformation transOrg2Upright;
        /// <summary>
        /// Transformation vom aufgerichteten Bild in das Originalbild.
        /// </summary>
        public Transformation transUpright2Org;

        /// <summary>
        /// Ausrichtung des Bildes.
        /// </summary>
        public int Orientation { get; set; }

        /// <summary>
        /// Einschränken von <see cref="OcrPage"/> auf ein <see cref="Rectangle"/>.
        /// </summary>
        /// <param name="rect">Zone auf der <see cref="OcrPage"/> eingeschränkt werden soll.</param>
        /// <returns><see cref="OcrPage"/> mit eingeschränkten Zone.</returns>
        public virtual OcrPage restrict2Rectangle(Rectangle rect)
        {
            // The base version only returns a fresh page with no sons and an Empty DefinitionZone;
            // DrabeTixOcrPage overrides it with parsing and caching.
            return new OcrPage();
        }

        /// <summary>
        /// Zone, auf die die Seite eingeschränkt ist.
        /// </summary>
        public Rectangle DefinitionZone { get; set; } = Rectangle.Empty;
    }
}
