/*
 * Builds an OCR page model of lines, words and characters from an XML extraction result, in either
 * of two ways: from a loaded document, or by loading a file. The setup code reads the image
 * transform from the document and maps every line and character box into upright coordinates. It
 * then keeps only the characters whose upright boxes meet the definition rectangle; an empty
 * rectangle keeps the whole page. Blank characters are inserted between words, and with LineFeeds
 * on, linefeed characters mark the start of the text and each line end. restrict2Rectangle builds
 * sub-pages from the same XML document and caches them by rectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Linq;

using DrabeTix.Diagnostics.Tracing;

namespace FENVABEX
{
	/// <summary>
	/// simple class representing an OCR page as a data structure
	/// </summary>
	public class DrabeTixOcrPage : OcrPage
	{
		/// <summary>
		/// Per-instance tracer, named after the declaring type, that receives the warnings and info
		/// messages written while a page is built.
		/// </summary>
		ITrace                        trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Cumulative spans shared by all instances; only updateTimes adds to them, so they grow
		/// over every page it is called for.
		/// </summary>
		private static TimeSpan        totalLoadSpan;
		private static TimeSpan        totalOcrModelSpan;
		private static TimeSpan        totalSumSpan;

		/// <summary>
		/// The parsed result document; restrict2Rectangle passes this same instance to each
		/// sub-page it builds.
		/// </summary>
		internal XmlDocument                          XDoc;
		private string                                ImageSourceFileName;
		/// <summary>
		/// Cache of sub-pages built by restrict2Rectangle, searched by exact DefinitionZone
		/// equality before a new page is built.
		/// </summary>
		protected  List<OcrPage>                      restrictedPages;
		/// <summary>
		/// When true, each kept line ends with a linefeed word, and one extra line holding a single
		/// linefeed is placed before the first line that meets the rectangle.
		/// </summary>
		public    bool                                LineFeeds { get; set; }

		#region node names
		// NODE_PROCESS/NODE_PROCESS_MESSAGE describe an error while processing, e.g. if load of profile fails
		// Those errors may occur while batch processing. After the batch is done, the error may be retrieved 
		// from the document by SearchDOM.FindProcessError(), if present.
		internal const string NODE_NAME             = "name";
		/// <summary>
		/// Element names without a leading slash are relative and are resolved against a context
		/// node.
		/// </summary>
		internal const string NODE_BOX              = "box";
		internal const string NODE_SOURCE           = "source";
		internal const string NODE_STATE            = "state";
		internal const string NODE_VALUE            = "value";
		internal const string NODE_CONFIDENCE       = "confidence";

		// node paths without search filters:
		internal const string NODE_RESULT           = "/drabetix/result";
		/// <summary>
		/// Absolute paths, evaluated from the document root.
		/// </summary>
		internal const string NODE_HEAD             = "/drabetix/result/head";
		internal const string NODE_CLASSIFY         = "/drabetix/result/classify";
		internal const string NODE_IMAGE            = "/drabetix/result/image";
		internal const string NODE_INDEX            = "/drabetix/result/index";
		internal const string NODE_PROCESS          = "/drabetix/result/process";
		internal const string NODE_PROCESS_MESSAGE  = "message";

		// head
		internal const string NODE_HEAD_VERSION     = "version";
		internal const string NODE_HEAD_MODIFIED    = "modified";
		internal const string NODE_HEAD_CLASSIFIER  = "classifier";
		internal const string NODE_HEAD_CODEPAGE    = "codepage";

		// image
		internal const string NODE_NO               = "no";

		// image/resolution
		internal const string NODE_XRESOLUTION      = "resolution/x";
		/// <summary>
		/// Relative to the image node; GetTransFromDOM joins them as NODE_IMAGE + "/" + this.
		/// </summary>
		internal const string NODE_YRESOLUTION      = "resolution/y";

		// image/textfloworientation
		internal const string NODE_TEXTFLOWORIENTATION      = "textfloworientation";
		/// <summary>
		/// Read by GetTransFromDOM; the text "unknown" is skipped, and any other text must parse as
		/// an integer.
		/// </summary>
		internal const string NODE_IMAGE_TEXTFLOWORIENTATION = "/drabetix/result/image/textfloworientation";

		/// <summary>
		/// Read during setup; when present, its text must be an integer or Int32.Parse throws.
		/// </summary>
		internal const string NODE_IMAGE_ORIENTATION      = "/drabetix/result/image/orientation";

		// image/name
		internal const string NODE_IMAGE_NAME       = "/drabetix/result/image/name";

		// image/box
		internal const string NODE_IMAGE_BOX        = "/drabetix/result/image/box";

		// image/transform
		internal const string NODE_IMAGE_TRANSFORM  = "/drabetix/result/image/transform";
		/// <summary>
		/// These start with a slash, so they are appended directly to NODE_IMAGE_TRANSFORM without
		/// a separator.
		/// </summary>
		internal const string NODE_OFFSET_X         = "/offset/x";
		internal const string NODE_OFFSET_Y         = "/offset/y";
		internal const string NODE_STEPX_X          = "/stepx/x";
		internal const string NODE_STEPX_Y          = "/stepx/y";
		internal const string NODE_STEPY_X          = "/stepy/x";
		internal const string NODE_STEPY_Y          = "/stepy/y";

		// fields
		internal const string NODE_ADDRESS          = "address";
		internal const string NODE_AMOUNT           = "amount";
		internal const string NODE_BARCODE          = "barcode";
		internal const string NODE_CHECKBOXGROUP    = "checkboxgroup";
		internal const string NODE_DATE             = "date";
		internal const string NODE_DATERANGE        = "daterange";
		internal const string NODE_DBRECORD         = "dbrecord";
		internal const string NODE_DBLINE           = "dbline";
		internal const string NODE_FIRSTOF          = "firstof";
		internal const string NODE_FIELDRESULT      = "fieldresult";
		internal const string NODE_FOLLOWINGPAGE    = "followingpage";
		internal const string NODE_FUZZYDB          = "fuzzydb";
		internal const string NODE_INHOUSEADDRESSEE = "inhouseaddressee";
		internal const string NODE_INVOICETOTALS    = "invoicetotals";
		internal const string NODE_KEYVALUE         = "keyvalue";
		internal const string NODE_KEYWORD          = "keyword";
		internal const string NODE_PAGENUMBER       = "pagenumber";
		internal const string NODE_PHRASE           = "phrase";
		internal const string NODE_PIXELCOUNT       = "pixelcount";
		internal const string NODE_ITEMCOUNT        = "itemcount";
		internal const string NODE_REGEXP           = "regexp";
		internal const string NODE_TABLE            = "table";
		internal const string NODE_OCR              = "ocr";
		internal const string NODE_USADDRESS        = "usaddress";
		internal const string NODE_WORDSET          = "wordset";

		// classify
		internal const string NODE_FOUNDCLASS       = "foundclass";
		internal const string NODE_FOUNDTYPE        = "foundtype";
		internal const string NODE_FOUNDTYPEPATH    = "foundtypepath";
		public const string NODE_DOCUMENTTYPE       = "documenttype"; // moved to public for PostVerif

		// field "address", "inhouseaddressee", "usaddress"
		internal const string NODE_NAMELINE         = "nameline";
		internal const string NODE_FIRSTNAME        = "firstname";
		internal const string NODE_LASTNAME         = "lastname";
		internal const string NODE_DEPARTMENT       = "department";
		internal const string NODE_STREETLINE       = "streetline";
		internal const string NODE_STREETNAME       = "streetname";
		internal const string NODE_STREETNUMBER     = "streetnumber";
		internal const string NODE_CITYLINE         = "cityline";
		internal const string NODE_ZIPCODE          = "zipcode";
		internal const string NODE_CITY             = "city";

		// field "dbrecord", "fuzzydb"
		internal const string NODE_DBINDEX          = "dbindex";
		internal const string NODE_NOFINDICES       = "nofindices";
		internal const string NODE_DBCOLUMN         = "dbcolumn";
		internal const string NODE_REVERTREADING    = "revertreadingresults";

		// field "usaddress"
		internal const string NODE_RECIPIENT        = "recipient";
		internal const string NODE_DELIVERYLINE     = "deliveryline";
		internal const string NODE_DELIVERYNO       = "deliverynumber";
		internal const string NODE_DELIVERYNAME     = "deliveryname";
		internal const string NODE_SECONDARYDELIVERYUNIT = "secondarydeliveryunit";
		internal const string NODE_LASTLINE         = "lastline";
		internal const string NODE_POSTOFFICE       = "postoffice";
		internal const string NODE_USSTATE          = "usstate";

		// field "amount"
		internal const string NODE_CURRENCY         = "currency";
		internal const string NODE_RAWAMOUNT        = "rawamount";
		internal const string NODE_MAJOR            = "major";
		internal const string NODE_MINOR            = "minor";

		// field "barcode"
		internal const string NODE_BARCODETYPE      = "type";
		internal const string NODE_REVERSED         = "reversed";

		// field "date"
		internal const string NODE_DAY              = "day";
		internal const string NODE_MONTH            = "month";
		internal const string NODE_YEAR             = "year";

		// field "invoicetotals"
		internal const string NODE_TOTAL            = "total";
		internal const string NODE_TAXGROUP         = "taxgroup";
		/// <summary>
		/// XPath predicates that select the amount or fieldresult child whose own "name" child has
		/// the given text.
		/// </summary>
		internal const string NODE_TOTALAMOUNT      = "amount[name='TotalAmount']";
		internal const string NODE_NETAMOUNT        = "amount[name='NetAmount']";         // sum of line items not including taxes
		internal const string NODE_VATAMOUNT        = "amount[name='VatAmount']";
		internal const string NODE_VATRATE          = "fieldresult[name='VatRate']";
		internal const string NODE_TOTALCURRENCY    = "fieldresult[name='Currency']";
		internal const string NODE_EXPENSES         = "amount[name='Expenses']";          // expenses in this tax group not including taxes

		// field "keyvalue"
		internal const string NODE_KEYNODE          = "keynode";
		internal const string NODE_VALUENODE        = "valuenode";

		// field "pagenumber"
		internal const string NODE_OCRQUALITY       = "ocrquality";

		// field "table"
		internal const string NODE_LINE             = "line";
		internal const string NODE_NUMBER           = "number";
		internal const string NODE_COUNT            = "count";
		internal const string NODE_FORMATTEDVALUE   = "formattedvalue";
		internal const string NODE_RAWVALUE         = "rawvalue";
		internal const string NODE_COLNAMESSETUP    = "colnamessetup";
		internal const string NODE_ROW              = "row";
		internal const string NODE_COLUMN           = "column";
		internal const string NODE_ROWCOUNT         = "rowcount";
		internal const string NODE_COLCOUNT         = "colcount";
		internal const string NODE_CELL             = "cell";
		internal const string NODE_READFROMBOX      = "readfrombox";

		// states
		internal const string NODETEXT_YES          = "yes";        // Node has been found, is present. (auch für "Confidence" benutzt)
		internal const string NODETEXT_NO           = "no";         // Node has not been found. (auch für "Confidence" benutzt)
		internal const string NODETEXT_UNKNOWN      = "unknown";    // Node has not been evaluated. (auch für "Confidence" benutzt))
		internal const string NODETEXT_OK           = "ok";         // Node has been evaluated without errors. (auch für "Confidence" benutzt)
		internal const string NODETEXT_ERROR        = "error";      // Node has been evaluated with errors.
		internal const string NODETEXT_EMPTY        = "empty";
		internal const string NODETEXT_REJECT       = "reject";
		internal const string NODETEXT_TABLEHEADER  = "tableHeader";
		internal const string NODETEXT_TABLEROW           = "tableRow";           
		internal const string NODETEXT_UNCERTAINTABLEROW  = "uncertainTableRow";  
		internal const string NODETEXT_INVALIDSTATE       = "invalid state";      
		internal const string NODETEXT_TOTALROW           = "totalRow";           
		internal const string NODETEXT_NETROW             = "netRow";             
		internal const string NODETEXT_VATROW             = "vatRow";             
		internal const string NODETEXT_EXPENSESROW        = "expensesRow";        
		internal const string NODETEXT_SUBTOTALROW        = "subtotalRow";        
		internal const string NODETEXT_CARRYOVERROW       = "carryOverRow";       
		internal const string NODETEXT_CONFIRMEDROW       = "confirmedRow";       
		internal const string NODETEXT_UNCERTAININVOICEROW= "uncertainInvoiceRow";
		internal const string NODETEXT_DISCOUNTROW        = "discountRow";        
		internal const string NODE_CHOICES          = "choices";

		// various filters
		internal const string NODEFILTER_FIELDS     = "*[state]";
		/// <summary>
		/// Selects every element in the document that has a "box" child.
		/// </summary>
		internal const string NODEFILTER_BOX        = "//*[box]";
		internal const string NODEFILTER_ALTERNATIVES = "alternatives/*";
		internal const string NODEFILTER_VALUEDETAILS = "valuedetails/*";
		internal const string NODEFILTER_DBALTERNATIVES = "dbalternatives/*";
		#endregion

		/// <summary>
		/// Builds the page from a document that is already parsed; an empty rect keeps every line
		/// and character.
		/// </summary>
		public DrabeTixOcrPage(XmlDocument xdoc, string imageSourceFileName, Rectangle rect, bool _lineFeeds)
		{
			InitDrabeTixOcrPage(xdoc, imageSourceFileName, rect, _lineFeeds);
    }

		/// <summary>
		/// If the file is missing, only a warning is written and the page stays empty. XDoc becomes
		/// a blank document, no transform is read, and the image name and zone are not set.
		/// </summary>
		public DrabeTixOcrPage(string drabeTixExtractionFileName, string imageSourceFileName, Rectangle rect, bool _lineFeeds)
		{
			if (!File.Exists(drabeTixExtractionFileName))
			{
				trace.WriteWarning("Expected DrabeTix Extraction result file " + drabeTixExtractionFileName + " didn't exist.");
				restrictedPages = new List<OcrPage>();
				XDoc = new XmlDocument();
				return;
			}
			XmlDocument xdoc = new XmlDocument();
			// Load throws on a file that is not well-formed XML, so the constructor fails instead
			// of producing an empty page.
			xdoc.Load(drabeTixExtractionFileName);
			InitDrabeTixOcrPage(xdoc, imageSourceFileName, rect, _lineFeeds);
		}

		/// <summary>
		/// The transform must be read before any box is mapped. All later filtering compares the
		/// transformed, upright boxes with rect.
		/// </summary>
		private void InitDrabeTixOcrPage(XmlDocument xdoc, string imageSourceFileName, Rectangle rect, bool _lineFeeds)
		{
			ImageSourceFileName = imageSourceFileName;
			XDoc = xdoc;
			this.sourceName = imageSourceFileName;
			this.DefinitionZone = rect;
			this.LineFeeds = _lineFeeds;
			restrictedPages = new List<OcrPage>();

			// The transforms come back through the ref arguments. If the document lacks an image
			// box or transform node, both are left as they were.
			GetTransFromDOM(xdoc, ref transOrg2Upright, ref transUpright2Org);

			XmlNode nodeOrientation = xdoc.SelectSingleNode(NODE_IMAGE_ORIENTATION);
			if (nodeOrientation != null)
			{
				Orientation = Int32.Parse(nodeOrientation.InnerText);
			}

			// Full text lives only under this node; without it the page keeps no lines and Update
			// is not called.
			XmlNode ocrResult = xdoc.SelectSingleNode("/drabetix/result/belravel/ocr");
			if (ocrResult == null)
			{
				trace.WriteWarning("No fulltext is available in result doc for "+imageSourceFileName+". Please enable the project setting 'Create Page Data' in your proceeding DrabeTix Extraction project.");
				return;
			}

			// read lines from result document
			foreach (XmlNode ndTextdirection in ocrResult.SelectNodes("line/textdirection"))
			{
				if (ndTextdirection.InnerText == "RTL")
				{
					this.ReadingOrderRTL = true;
					trace.WriteInfo("line with readingorder RTL detected at "+imageSourceFileName);
					break;
				}
			}
			// Makes sure the leading linefeed line is added only once per page.
			bool firstLFInserted = false;
			foreach (XmlNode ndLine in ocrResult.SelectNodes("characterdetails/line"))
			{
				// The box text is "X Y W H" separated by single blanks, for example "100 200 50
				// 20". Fewer than four parts, or a missing box node, throws.
				string[] xyzs = ndLine.SelectSingleNode(NODE_BOX).InnerText.Split(' ');
				Rectangle lineBoundsFromXml = new Rectangle()
				{
					X = Int32.Parse(xyzs[0], CultureInfo.InvariantCulture),
					Y = Int32.Parse(xyzs[1], CultureInfo.InvariantCulture),
					Width = Int32.Parse(xyzs[2], CultureInfo.InvariantCulture),
					Height = Int32.Parse(xyzs[3], CultureInfo.InvariantCulture),
				};
				// Maps the line box into upright coordinates, the same space as rect, so the
				// intersection test below is meaningful.
				Rectangle lineZone = this.transOrg2Upright.transformZone(lineBoundsFromXml);

				// Filters whole lines first; characters inside a line that passes are tested again
				// one by one.
				if (rect.IsEmpty || rect.IntersectsWith(lineZone))
				{
					XmlNodeList nodes = ndLine.SelectNodes("geoword");
					OcrLine ocrLine = new OcrLine();
					// lastXMax and lastYMax hold the right and bottom edge of the last kept
					// character in this line, across all its words. Zero means none has been kept
					// yet.
					int lastXMax = 0;
					int lastYMax = 0;
					int firstX = 0;
					int firstY = 0;
					for (int j = 0; j < nodes.Count; j++)
					{
						OcrWord ocrWord = new OcrWord();
						XmlNode ndWord = nodes[j];
						// Counts the characters kept in the current word, so a blank is inserted
						// only before the first one. Blanks therefore fall between words, never
						// inside one.
						int c = 0;
						foreach (XmlNode ndChar in ndWord.SelectNodes("logword/char"))
						{
							OcrChar ocrChar = new OcrChar();

							// Text that is "0" or has no blank becomes "?" with quality 0.
							// Otherwise it is split on blanks, for example " A 85 B 10" gives "",
							// "A", "85", …, so Content becomes "A" and OcrQuality 85. That branch
							// needs at least three tokens.
							string choices = ndChar.SelectSingleNode(NODE_CHOICES).InnerText;
							if (choices == "0" || !choices.Contains(" "))
							{
								ocrChar.Content = "?";
								ocrChar.OcrQuality = 0;
								ocrChar.Choices = choices;
							}
							else
							{
								// characterdetails/line/geoword/logword[0]/char/choices = " 32 0 1" // only blank
								// characterdetails/line/geoword/logword[0]/char/choices = " 97 33 94 b 118 e 70 17 101 16 99 16 98 15 100 15"
								string[] tokens = choices.Split(' '); // first is blank
								ocrChar.Content = tokens[1].ToString();
								ocrChar.OcrQuality = Int32.Parse(tokens[2]);
								ocrChar.Choices = choices;
							}
							// Each character box is mapped the same way as the line box and
							// filtered against rect by itself. A line may therefore contribute
							// only part of its characters.
							string[] xyz = ndChar.SelectSingleNode(NODE_BOX).InnerText.Split(' ');
							ocrChar.Zone = this.transOrg2Upright.transformZone(new Rectangle()
							{
								X = Int32.Parse(xyz[0],CultureInfo.InvariantCulture),
								Y = Int32.Parse(xyz[1],CultureInfo.InvariantCulture),
								Width = Int32.Parse(xyz[2],CultureInfo.InvariantCulture),
								Height = Int32.Parse(xyz[3],CultureInfo.InvariantCulture),
							});
							if (rect.IsEmpty || rect.IntersectsWith(ocrChar.Zone))
							{
								// Damit am Zeilenanfang eine ganze Zeile gelöscht werden kann, wird ein spezielles whitespace in den Raum gelegt.
								if (c == 0)
								{
									// At the first word of a line lastXMax is still 0, so no blank
									// is added; later words get a blank that spans the gap from
									// the previous character.
									this.insertBlanks(lastXMax, lastYMax, ocrChar, ref ocrWord);
								}
								// add char to word
								ocrWord.Sons.Add(ocrChar);
								c++;

								// True only at the first kept character of the line, so firstX and
								// firstY record where the line's kept text starts.
								if (lastXMax == 0)
								{
									firstX = ocrChar.Zone.X;
									firstY = ocrChar.Zone.Y;
								}
								lastXMax = ocrChar.Zone.X + ocrChar.Zone.Width;
								lastYMax = ocrChar.Zone.Y + ocrChar.Zone.Height;
							}
						}
						// Words with no character inside rect are dropped, so a line may end up
						// with fewer words than the XML holds.
						if (ocrWord.Sons.Count > 0)
						{
							ocrLine.Sons.Add(ocrWord);
						}
					}
					// The linefeed gets a 1-pixel-wide, zero-height zone whose right edge is at
					// the last kept character's right edge, one pixel above its bottom edge.
					if (this.LineFeeds && (ocrLine.Sons.Count > 0)) // add linefeed, if necessary
					{
						OcrWord wordLF = new OcrWord();
						OcrChar charLF = new OcrChar()
						{
							Content = "\n",
							OcrQuality = 100,
							Choices = string.Format("1 {0} 100", "\n"),
							Zone = new Rectangle(lastXMax - 1, lastYMax - 1, 1, 0),
						};
						wordLF.Sons.Add(charLF);
						ocrLine.Sons.Add(wordLF);
					}

					// Runs for the first line that passes the line filter, even if none of its
					// characters were kept. In that case firstX and firstY are still 0 and the
					// zone starts at (-1, -1).
					if (this.LineFeeds && !firstLFInserted)
					{
						firstLFInserted = true;
						OcrLine firstLine = new OcrLine();
						OcrWord firstWord = new OcrWord();
						OcrChar firstChar = new OcrChar()
						{
							Content = "\n",
							OcrQuality = 100,
							Choices = string.Format("1 {0} 100", "\n"),
							Zone = new Rectangle(firstX - 1, firstY - 1, 1, 0),
						};
						firstWord.Sons.Add(firstChar);
						firstLine.Sons.Add(firstWord);
						// The linefeed line is added before the current line, so it comes first in
						// Sons.
						this.Sons.Add(firstLine);
					}
					this.Sons.Add(ocrLine);
				}
			}
			// Called once, after every kept line has been appended to Sons.
			this.Update();
		}

		/// <summary>
		/// span1 is the XML load time and span2 the time to build the model. span3 covers both, so
		/// it equals span1 + span2. Each call also adds to the shared static totals.
		/// </summary>
		private void updateTimes(DateTime loadStart, DateTime loadEnd, DateTime ocrModelReady)
		{
			TimeSpan span1 = loadEnd - loadStart;
			TimeSpan span2 = ocrModelReady - loadEnd;
			TimeSpan span3 = ocrModelReady - loadStart;
			totalLoadSpan     += span1;
			totalOcrModelSpan += span2;
			totalSumSpan      += span3;
			trace.WriteWarning(string.Format("actPage:   load xml: {0}, build object model: {1}, sum: {2}", span1, span2, span3));
			trace.WriteWarning(string.Format("allPages:  load xml: {0}, build object model: {1}, sum: {2}", totalLoadSpan, totalOcrModelSpan, totalSumSpan));
		}

		/// <summary>
		/// If the area between 2 consecutive chars isn't empty, a space OcrChar is created and inserted.
		/// That way a continuous line of OcrChars is created.
		/// </summary>
		/// <param name="lastXMax"></param>
		/// <param name="lastYMax"></param>
		/// <param name="ocrChar"></param>
		/// <param name="ocrWord"></param>
		/// <returns></returns>
		private int insertBlanks(int lastXMax, int lastYMax, OcrChar ocrChar, ref OcrWord ocrWord)
		{
			// Zero means no character has been kept in this line yet, so there is no gap to fill.
			// The return value counts the blanks added: 0 or 1.
			if (lastXMax == 0)
			{
				return 0;
			}
			// The blank starts at the previous character's bottom-right corner and reaches the new
			// character's left edge with zero height. For example, lastXMax 120 and a next X of
			// 135 give a blank at X 120 with width 15.
			OcrChar blankChar = new OcrChar()
			{
				Zone = new Rectangle(lastXMax, lastYMax, ocrChar.Zone.X - lastXMax, 0),
				Content = " ",     // normales Blank
				OcrQuality = 100,   // white space always with 100
				Choices = "1   100"
			};
			ocrWord.Sons.Add(blankChar);
			return 1;
		}

		/// <summary>
		/// Returns the cached page when one has exactly the same rectangle. Otherwise it builds a
		/// new page from the same XDoc and current LineFeeds setting and caches it. Repeated calls
		/// with the same rect therefore return the same object.
		/// </summary>
		public override OcrPage restrict2Rectangle(Rectangle rect)
		{
			foreach(OcrPage restrictedPage in this.restrictedPages)
			{
				if (rect.Equals(restrictedPage.DefinitionZone))
				{
					return restrictedPage;
				}
			}
			DrabeTixOcrPage ret = new DrabeTixOcrPage(this.XDoc, this.ImageSourceFileName, rect, LineFeeds);
			this.restrictedPages.Add(ret);
			return ret;
		}

		/*** OCR Transformation ***/

		private static Transformation GetTransFromDOM(XmlNode m_node, ref Transformation transOrg2Upright, ref Transformation transUpright2Org)
		{
			// The result comes back only through the ref parameters; the return value is always
			// null. The transforms are built only when both the image box and the transform node
			// exist.
			string s;
			int width = 0, height = 0, orgW = 0, orgH = 0, Orientation = 0;
			if (m_node.SelectSingleNode(NODE_IMAGE_TEXTFLOWORIENTATION) != null)
			{
				s = m_node.SelectSingleNode(NODE_IMAGE_TEXTFLOWORIENTATION).InnerText;
				if (s != NODETEXT_UNKNOWN)
				{
					Orientation = int.Parse(s);
				}
			}
			if (m_node.SelectSingleNode(NODE_IMAGE_BOX) != null)
			{
				// When an image box exists, both resolution nodes must exist too, or the lookup
				// dereferences null. A zero resolution throws on the integer divisions below.
				int resX = Int32.Parse(m_node.SelectSingleNode(NODE_IMAGE + "/" + NODE_XRESOLUTION).InnerText);
				int resY = Int32.Parse(m_node.SelectSingleNode(NODE_IMAGE + "/" + NODE_YRESOLUTION).InnerText);
				s = m_node.SelectSingleNode(NODE_IMAGE_BOX).InnerText;
				string[] xyz = s.Split(' ');
				int.Parse(xyz[0]);                // X
				int.Parse(xyz[1]);                // Y
				width = int.Parse(xyz[2]);        // W
				height = int.Parse(xyz[3]);       // H
				orgW = width / resX;              // [px] width
				orgH = height / resY;             // [px] height

				if (m_node.SelectSingleNode(NODE_IMAGE_TRANSFORM) != null)
				{
					GetTransformValue(m_node.SelectSingleNode(NODE_IMAGE_TRANSFORM + NODE_OFFSET_X).InnerText);
					var offX = GetTransformValue(m_node.SelectSingleNode(NODE_IMAGE_TRANSFORM + NODE_OFFSET_X).InnerText);
					double offY = GetTransformValue(m_node.SelectSingleNode(NODE_IMAGE_TRANSFORM + NODE_OFFSET_Y).InnerText);
					// Offsets are divided by the matching resolution and multiplied by 254.0 in
					// floating point. For example, an offset of 50 with resolution 200 becomes
					// 63.5.
					offX = offX / resX * 254.0;
					offY = offY / resY * 254.0;
					double sxX = GetTransformValue(m_node.SelectSingleNode(NODE_IMAGE_TRANSFORM + NODE_STEPX_X).InnerText);
					double sxY = GetTransformValue(m_node.SelectSingleNode(NODE_IMAGE_TRANSFORM + NODE_STEPX_Y).InnerText);
					double syX = GetTransformValue(m_node.SelectSingleNode(NODE_IMAGE_TRANSFORM + NODE_STEPY_X).InnerText);
					double syY = GetTransformValue(m_node.SelectSingleNode(NODE_IMAGE_TRANSFORM + NODE_STEPY_Y).InnerText);

					// Built with the default inverse flag, so this one stores the inverted matrix
					// of the read coefficients.
					transOrg2Upright = new Transformation(offX, offY, sxX, sxY, syX, syY);
					// Built with inversion off, so it applies the read coefficients as given.
					transUpright2Org = new Transformation(offX, offY, sxX, sxY, syX, syY, false);
				}
			}

			return null;
		}

		private static double GetTransformValue(string innertext)
		{
			// Commas become dots before an invariant-culture parse, so both "1,5" and "1.5" yield
			// 1.5.
			return Double.Parse(innertext.Replace(",", "."), CultureInfo.InvariantCulture);
		}

	} // class DrabeTixOcrPage
}
