/*
 * Turns compiled fulltext bytes into one XML document per page. A kernel engine converter decodes
 * the bytes into page boxes, and this class builds the XML from those boxes. For each page it
 * writes fixed header, process, classify and index parts, then the page image data, an orientation
 * matrix and the OCR text at three levels: the whole page, each line, and word by character. The
 * kernel converter holds the bytes it was last given, so every public method passes its own bytes
 * with Set before asking for results.
 */
using System.Drawing;
using System.Xml;

using DrabeTix.Art.Kernel;


namespace DrabeTix.Art.Engine
{
	public class FulltextConverter
	{
		#region Data members ----------------------------------------------
		/// <summary>
		/// DPI written into every image/resolution element. Changing it through the property only
		/// affects documents built afterwards.
		/// </summary>
		private Point	   resolution;
		/// <summary>
		/// Kernel converter created once per instance in Init. Its state is the last byte array
		/// passed to Set.
		/// </summary>
		private IConvertCompiledDocument kernelFulltextConverter;
		#endregion Data members ----------------------------------------------

		#region Construction ----------------------------------------------
		/// <summary>
		/// Uses 300 by 300 when no resolution is given.
		/// </summary>
		public FulltextConverter()
		{
			this.resolution = new Point(300,300);
			this.Init(this.resolution);
		}

		public FulltextConverter( Point resolution )
		{
			this.resolution = resolution;
			this.Init(resolution);
		}

		#endregion Construction ----------------------------------------------

		#region Properties ----------------------------------------------
		public Point Resolution
		{
			get {return this.resolution;}
			set {this.resolution = value;}
		}
		#endregion Properties ----------------------------------------------

		/// <summary>
		/// Decodes the bytes through ConvertToPageBoxes, then builds one XML document per returned
		/// page, in the same order.
		/// </summary>
		public XmlDocument[] ConvertToFulltexts( byte[] compiledFullText )
		{
			PageBox[] pages = this.ConvertToPageBoxes( compiledFullText );
			return this.ConvertToFulltexts(pages);
		}

		// converts the fulltext from engine to a XmlDocument
		public XmlDocument[] ConvertToFulltexts( PageBox[] pageBoxes )
		{
			// The output array matches the input one for one: k counts pages so that fullTexts[k]
			// is the document for the k-th page box.
			XmlDocument[] fullTexts = new XmlDocument[pageBoxes.Length];
			int k = 0;
			foreach (PageBox pageBox in pageBoxes)
			{
				XmlDocument doc = new XmlDocument();

				// set the declaration
				XmlDeclaration xmldecl;
				xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
				doc.AppendChild(xmldecl);

				// set the root <drabetix>
				XmlElement root = doc.CreateElement("drabetix");
				doc.AppendChild( root );

				// set the <result>
				XmlElement result = this.CreateFulltextElement(doc, root, "result");

				// <head>
				XmlElement head = this.CreateFulltextElement( doc, result, "head");
				// The timestamp comes from the local clock and the current culture's format, so
				// the text differs between machines and runs.
				this.CreateFulltextElement( doc, head, "modified", System.DateTime.Now.ToString() ); 

				// <process>
				XmlElement process = this.CreateFulltextElement( doc, result, "process");
				this.CreateFulltextElement( doc, process, "state", "ok" );
				this.CreateFulltextElement( doc, process, "message" );
							
				// set the <image>
				XmlElement image = this.CreateFulltextElement( doc, result, "image" );
				this.CreateFulltextElement( doc, image, "name", pageBox.FileName );
				// Rectangles are written as four space-separated integers, "X Y Width Height", for
				// example "10 20 2480 3508". The same format is used for every box below.
				this.CreateFulltextElement( doc, image, "box", 
					pageBox.Rect.X.ToString() + " " +
					pageBox.Rect.Y.ToString() + " " +
					pageBox.Rect.Width.ToString() + " " +
					pageBox.Rect.Height.ToString() );

				// <resolution>
				XmlElement resolution = this.CreateFulltextElement( doc, image, "resolution" );
				this.CreateFulltextElement( doc, resolution, "x", this.resolution.X.ToString() );
				this.CreateFulltextElement( doc, resolution, "y", this.resolution.Y.ToString() );

				// <transform>
				XmlElement transform = this.CreateFulltextElement( doc, image, "transform" );
				// Fills transform with offset, stepx, stepy and reco_image_box, all derived from
				// pageBox.Orientation.
				this.TransformOrientationToMatrix( doc, transform, pageBox );
				
				// <pagenumber>
				this.CreateFulltextElement( doc, image, "pagenumber", (pageBox.PageNumber +1).ToString() );

				// <totalpages>
				this.CreateFulltextElement( doc, image, "totalpages", pageBoxes.Length.ToString() );
				
				// <orientation>
				this.CreateFulltextElement( doc, image, "orientation", pageBox.Orientation.ToString() );

				// <attributfile>
				this.CreateFulltextElement( doc, result, "attributefile" );

				// <classify>
				XmlElement classify = this.CreateFulltextElement( doc, result, "classify" );
				this.CreateFulltextElement( doc, classify, "state", "ok" );
				this.CreateFulltextElement( doc, classify, "foundclass", "Unknown" );
				this.CreateFulltextElement( doc, classify, "foundtype", "Unknown" );
				this.CreateFulltextElement( doc, classify, "foundtypepath", "Types.Unknown" );

				// <index>
				XmlElement index = this.CreateFulltextElement( doc, result, "index" );
				this.CreateFulltextElement( doc, index, "state", "ok" );

				// <belravel>
				XmlElement belravel = this.CreateFulltextElement( doc, result, "belravel" );

				// <ocr>
				XmlElement ocr = this.CreateFulltextElement( doc, belravel, "ocr" );
				this.CreateFulltextElement( doc, ocr, "name", "PageData" );
				this.CreateFulltextElement( doc, ocr, "state", "ok" );
				// The page value is every line's text joined with single spaces.
				this.CreateFulltextElement( doc, ocr, "value", this.MakeFulltextOcrValue( pageBox.LineBoxes ) );
				this.CreateFulltextElement( doc, ocr, "box", 
					pageBox.Rect.X.ToString() + " " +
					pageBox.Rect.Y.ToString() + " " +
					pageBox.Rect.Width.ToString() + " " +
					pageBox.Rect.Height.ToString() );
				this.CreateFulltextElement( doc, ocr, "source", "(Image)" );
				// The page confidence is the whole-number average of the line confidences.
				this.CreateFulltextElement( doc, ocr, "confidence", this.GetFulltextOcrConf( pageBox.LineBoxes ).ToString() );

				LineBox[] lines = pageBox.LineBoxes;
				// Start values for the union of all line rectangles. Any real coordinate is below
				// 999999, and right or bottom edges are at least 0.
				int minX = 999999;
				int minY = 999999;
				int maxX = 0;
				int maxY = 0;				
				
				int ii = 0;
				// nLines and ii are not read after this point.
				int nLines = lines.Length;
				
				foreach (LineBox lineBox in lines)
				{
					ii =ii ++;											

					// <line>
					XmlElement line1 = this.CreateFulltextElement( doc, ocr, "line");
					this.CreateFulltextElement( doc, line1, "state", "ok" );
					this.CreateFulltextElement( doc, line1, "value", lineBox.String );
					this.CreateFulltextElement( doc, line1, "box", 
						lineBox.Rect.X.ToString() + " " +
						lineBox.Rect.Y.ToString() + " " +
						lineBox.Rect.Width.ToString() + " " +
						lineBox.Rect.Height.ToString() );

					//<confidence>
					this.CreateFulltextElement( doc, line1, "confidence", lineBox.Conf.ToString() );

					// <ocrquality>
					this.CreateFulltextElement( doc, line1, "ocrquality", lineBox.Conf.ToString() );

					// Grows the bounding box to cover this line. For example, lines at
					// (100,50,400,30) and (80,120,500,30) give minX 80, minY 50, maxX 580 and maxY
					// 150, written as "80 50 500 100".
					if( lineBox.Rect.X < minX ) minX = lineBox.Rect.X;
					if( lineBox.Rect.Y < minY ) minY = lineBox.Rect.Y;
					if( lineBox.Rect.X +lineBox.Rect.Width > maxX ) maxX = lineBox.Rect.X +lineBox.Rect.Width;
					if( lineBox.Rect.Y +lineBox.Rect.Height > maxY ) maxY = lineBox.Rect.Y +lineBox.Rect.Height;

				}//foreach (LineBox lineBox in lines)

				// The XPath finds the first belravel/ocr/box, which is the page box written above,
				// since each document has only one ocr element. If there are no lines, it becomes
				// "999999 999999 -999999 -999999".
				XmlNode pageBoxNode = doc.SelectSingleNode( "//belravel/ocr/box" );
				pageBoxNode.InnerText = minX.ToString() + " " + minY.ToString() + " " + (maxX-minX).ToString() + " " + (maxY-minY).ToString();
				
				// <characterdetails>
				XmlElement charDetails = this.CreateFulltextElement( doc, ocr, "characterdetails" );

				// Second pass over the same lines. It builds characterdetails after the line
				// elements and the rewritten page box, so it appears last under ocr.
				foreach (LineBox lineBox in lines)
				{
					// <line>
					XmlElement line3 = this.CreateFulltextElement( doc, charDetails, "line");
					
					// <value>
					this.CreateFulltextElement( doc, line3, "value", lineBox.String );
					this.CreateFulltextElement( doc, line3, "box", 
						lineBox.Rect.X.ToString() + " " +
						lineBox.Rect.Y.ToString() + " " +
						lineBox.Rect.Width.ToString() + " " +
						lineBox.Rect.Height.ToString() );

					// Each word appears twice: once as a geoword and again as a logword nested
					// inside it, with the same text and box.
					foreach (WordBox wordBox in lineBox.WordBoxes)
					{
						// <geoword>
						XmlElement geoword = this.CreateFulltextElement( doc, line3, "geoword");
					
						//<value>
						this.CreateFulltextElement( doc, geoword, "value", wordBox.String );
						this.CreateFulltextElement( doc, geoword, "box", 
							wordBox.Rectangle.X.ToString() + " " +
							wordBox.Rectangle.Y.ToString() + " " +
							wordBox.Rectangle.Width.ToString() + " " +
							wordBox.Rectangle.Height.ToString() );

						//<logword>
						XmlElement logword = this.CreateFulltextElement( doc, geoword, "logword");
						this.CreateFulltextElement( doc, logword, "value", wordBox.String );
						this.CreateFulltextElement( doc, logword, "box", 
							wordBox.Rectangle.X.ToString() + " " +
							wordBox.Rectangle.Y.ToString() + " " +
							wordBox.Rectangle.Width.ToString() + " " +
							wordBox.Rectangle.Height.ToString() );

						foreach( CharBox charBox in wordBox.CharBoxes )
						{
							// <char>
							XmlElement charb = this.CreateFulltextElement( doc, logword, "char");
							this.CreateFulltextElement( doc, charb, "box", 
								charBox.Rectangle.X.ToString() + " " + 
								charBox.Rectangle.Y.ToString() + " " +
								charBox.Rectangle.Width.ToString() + " " +
								charBox.Rectangle.Height.ToString() );
							// Each character is written with exactly one choice, as "1 <char>
							// <conf>". For example, char A with confidence 95 gives "1 A 95".
							this.CreateFulltextElement( doc, charb, "choices", 
								"1 " + charBox.Char.ToString() + " " + charBox.Conf.ToString() );
						}

					}//foreach( WordBox wordBox in lineBox.WordBoxes )
				}//foreach (LineBox lineBox in lines)

				fullTexts[k] = doc;
				k ++;
			}

			return fullTexts;
		}

		public PageBox[] ConvertToPageBoxes( byte[] compiledFulltext )
		{
			// Loads the bytes into the kernel converter; Convert then reads from that loaded
			// state.
			this.kernelFulltextConverter.Set( compiledFulltext );
			
			Kernel.PageBox[] pages = this.kernelFulltextConverter.Convert();

			// Turns the kernel page boxes into this namespace's PageBox type.
			return PageBox.Convert( pages );
		}

		public WordBox[] ConvertPage(int page, byte[] compiledFulltext )
		{
			this.kernelFulltextConverter.Set( compiledFulltext );

			// The page argument goes straight to the kernel. Its indexing (zero- or one-based) is
			// whatever the kernel uses.
			Kernel.WordBox[] kpage = this.kernelFulltextConverter.ConvertPage(page );
			
			return WordBox.Convert( kpage );
		}

		public byte[] DeletePage(int page, byte[] compiledFulltext )
		{
			this.kernelFulltextConverter.Set( compiledFulltext );

			// Returns the new byte array from the kernel. The caller's array is passed to Set, not
			// edited here.
			return this.kernelFulltextConverter.DeletePage(page );
		}

		public int GetPageCount( byte[] compiledFulltext )
		{
			this.kernelFulltextConverter.Set( compiledFulltext );
			// PageCount is read after Set, so it counts pages in the bytes just passed.
			return this.kernelFulltextConverter.PageCount;
		}

		private void Init( Point resolution )
		{
			// A new engine is created for each converter instance. Only its
			// convert-compiled-document interface is kept.
			IEngine engine = DrabeTix.Art.Kernel.Engine.CreateEngine();
			this.kernelFulltextConverter = engine.GetConvertCompiledDocumentInterface();
		}

		/// <summary>
		/// Writes an affine transform for the page rotation: offset gives the origin, and stepx and
		/// stepy are the unit vectors of x and y. reco_image_box keeps the page X and Y but swaps
		/// width and height for 90 and 270.
		/// </summary>
		private void TransformOrientationToMatrix( XmlDocument doc, XmlElement element, PageBox pageBox )
		{
			XmlElement offset = this.CreateFulltextElement( doc, element, "offset");
			XmlElement stepx = this.CreateFulltextElement( doc, element, "stepx");
			XmlElement stepy = this.CreateFulltextElement( doc, element, "stepy");

			string rotateZero = "0.00000000";
			string rotateSingle = "1.00000000";
			string rotateSingle_negative = "-1.00000000";

			string offsetx = "";
			string offsety = "";
			string stepxx = "";
			string stepxy = "";
			string stepyx = "";
			string stepyy = "";

			// Width and height of the box are swapped below only for quarter turns.
			string x = pageBox.Rect.Width.ToString();
			string y = pageBox.Rect.Height.ToString(); 

			switch ( pageBox.Orientation )
			{
				case 90: 
				{					
					// For 90, a 2000 by 3000 box gives offset (2000,0), stepx (0,1) and stepy
					// (-1,0). Its reco_image_box size becomes "3000 2000".
					offsetx = pageBox.Rect.Width.ToString() + ".00000000"; 
					offsety = rotateZero;
					stepxx = rotateZero; 
					stepxy = rotateSingle; 
					stepyx = rotateSingle_negative; 
					stepyy = rotateZero;

					x = pageBox.Rect.Height.ToString();
					y = pageBox.Rect.Width.ToString();

					break; 
				}
				// For 180 the origin moves to the opposite corner, (Width, Height). Both axes flip
				// and the size stays the same.
				case 180: 
				{
					offsetx = pageBox.Rect.Width.ToString() + ".00000000"; 
					offsety = pageBox.Rect.Height.ToString() + ".00000000"; 
					stepxx = rotateSingle_negative; 
					stepxy = rotateZero; 
					stepyx = rotateZero; 
					stepyy = rotateSingle_negative;
					break; 
				}
				case 270: 
				{
					// For 270 the origin is (0, Height), with stepx (0,-1) and stepy (1,0).
					offsetx = rotateZero; 
					offsety = pageBox.Rect.Height.ToString() + ".00000000"; 
					stepxx = rotateZero; 
					stepxy = rotateSingle_negative; 
					stepyx = rotateSingle; 
					stepyy = rotateZero;

					x = pageBox.Rect.Height.ToString();
					y = pageBox.Rect.Width.ToString();

					break; 
				}
				// Any other value, 0 included, gives the identity matrix and an unchanged box
				// size.
				default:
				{
					offsetx = rotateZero; 
					offsety = rotateZero; 
					stepxx = rotateSingle; 
					stepxy = rotateZero; 
					stepyx = rotateZero; 
					stepyy = rotateSingle; 
					break; 
				} 
			}

			this.CreateFulltextElement( doc, offset, "x", offsetx);
			this.CreateFulltextElement( doc, offset, "y", offsety);

			this.CreateFulltextElement( doc, stepx, "x", stepxx);
			this.CreateFulltextElement( doc, stepx, "y", stepxy);

			this.CreateFulltextElement( doc, stepy, "x", stepyx);
			this.CreateFulltextElement( doc, stepy, "y", stepyy);

			this.CreateFulltextElement( doc, element, "reco_image_box", 
				pageBox.Rect.X.ToString() + " " + 
				pageBox.Rect.Y.ToString() + " " +
				x + " " + y);
		}

		/// <summary>
		/// Sums the line confidences and divides by the count with integer division. For example,
		/// 90 and 85 give 175 / 2 = 87. An empty array returns 0 before any division.
		/// </summary>
		private int GetFulltextOcrConf( LineBox[] lineBoxes )
		{
			int wordConfidence = 0;

			if (lineBoxes.Length == 0)
				return wordConfidence;

			foreach (LineBox lb in lineBoxes)
				wordConfidence += lb.Conf;

			wordConfidence /= lineBoxes.Length;

			return wordConfidence;
		}

		private string MakeFulltextOcrValue( LineBox[] lineBoxes )
		{
			// A line is appended with a leading space only once ocrvalue is non-empty. So leading
			// lines with empty text add no separator: lines "", "a", "b" give "a b".
			string ocrvalue = "";

			foreach (LineBox lb in lineBoxes)
				if (ocrvalue == "")
					ocrvalue = lb.String;
				else
					ocrvalue += " " + lb.String;

			return ocrvalue;
		}

		// creates a new element (no content) in xmlDocument
		private XmlElement CreateFulltextElement(XmlDocument doc, XmlElement parent, string xmlElement)
		{
			// The element is created by doc so it belongs to that document, then appended as the
			// last child of parent.
			XmlElement newElement = doc.CreateElement( xmlElement );
			parent.AppendChild( newElement );
			return newElement;
		}

		// creates a new element (with content) in xmlDocument
		private XmlElement CreateFulltextElement(XmlDocument doc, XmlElement parent, string xmlElement, string value)
		{
			XmlElement newElement = doc.CreateElement( xmlElement );
			// InnerText escapes XML special characters in OCR text.
			newElement.InnerText = value;
			parent.AppendChild( newElement );
			return newElement;
		}
	}
}
