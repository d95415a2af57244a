using System;
using System.Drawing;
using System.Text;
using System.Xml;

using DrabeTix.Data.Xml;

using RecoStar;
using RecoStar.Result.IO;
using RecoStar.Result.Parser;
using Geometry = RecoStar.Result.Parser.Geometry;
using System.IO;



namespace DrabeTix.Modules.Recognition
{
	/// <summary>
	/// Writes one page as XML into a buffer and then uprights it. Call Open before each Write; a
	/// second Write without a new Open appends to the same buffer.
	/// </summary>
	public class PELRETOXmlWriter
	{
		protected StringBuilder pageContent;
		protected XmlWriterSettings xmlWriterSettings;
		protected int resolutionX;
		protected int resolutionY;

		public PELRETOXmlWriter() { }

		/// <summary>
		/// Creates a fresh buffer and the settings shared by every nested writer.
		/// ConformanceLevel.Auto lets the nested writers hold fragments with no single root
		/// element.
		/// </summary>
		public void Open()
		{
			this.pageContent = new StringBuilder();
			xmlWriterSettings = new XmlWriterSettings();
			xmlWriterSettings.Indent = true;
			xmlWriterSettings.NewLineHandling = NewLineHandling.Entitize;
			xmlWriterSettings.ConformanceLevel = ConformanceLevel.Auto;
			xmlWriterSettings.Encoding = Encoding.Unicode;
		}

		public void Close()
		{
			pageContent = null;
		}

		/// <summary>
		/// Throws on a null work item and disposes the parser after writing, even if writing
		/// throws.
		/// </summary>
		public FulltextResult Write(PTagWorkItem tagWorkItem, Transformation uprightTrafo)
		{
			if (tagWorkItem == null)
				throw new ArgumentNullException();

			using (DocumentParser docParser = DocumentParser.LoadFromTagWorkItem(tagWorkItem))
			{
				if (docParser == null)
					throw new ArgumentNullException();

				FulltextResult fullTextResult = WriteDocument(docParser, uprightTrafo);

				return fullTextResult;
			}
		}

		/// <summary>
		/// The order of steps matters: every element must be closed and the writer closed before
		/// pageContent is read. Until then the buffer may still lack flushed output.
		/// </summary>
		protected FulltextResult WriteDocument(DocumentParser document, Transformation uprightTrafo)
		{
			XmlWriter docWriter = XmlWriter.Create(pageContent, xmlWriterSettings);
			docWriter.WriteStartDocument();
			docWriter.WriteStartElement("drabetix");
			docWriter.WriteStartElement("result");
			WriteGlobalImageData(document, docWriter);

			docWriter.WriteStartElement("index");
			docWriter.WriteElementString("state", "ok");
			docWriter.WriteEndElement(); // Element index

			// Only full-page read areas are written; each one becomes its own "belravel" element, and
			// pages with none give a result with no "belravel".
			foreach (ReadAreaParser readArea in document.ReadAreas)
			{
				if (RecostarEngine.IsFullPageField(readArea))
				{
					docWriter.WriteStartElement("belravel");
					WriteFullPage(readArea, docWriter);
					docWriter.WriteEndElement(); // Element belravel
				}
			}

			docWriter.WriteEndElement(); // Element result
			docWriter.WriteEndElement(); // Element drabetix
			docWriter.WriteEndDocument();
			docWriter.Close();
			docWriter = null;

			// Boxes are already in tenth millimetres at this point, so the upright transformation
			// is applied in that unit.
			FulltextResult uprightedFulltext = UprightFulltext(this.pageContent.ToString(), uprightTrafo);

			return uprightedFulltext;
		}

		protected void WriteGlobalImageData(DocumentParser document, XmlWriter docWriter)
		{
			string info = string.Empty;
			string state;

			// Only states other than OK and reject carry the document info as a message; for those
			// two the message stays empty.
			if (document.Info == DocumentParser.EDocumentInfo.IS_OK)
				state = "ok";
			else if (document.Info == DocumentParser.EDocumentInfo.IS_REJECT)
				state = "reject";
			else
			{
				state = "error";
				info = document.Info.ToString();
			}
			docWriter.WriteElementString("state", state);
			docWriter.WriteElementString("name", document.ImageName);
			docWriter.WriteElementString("projectname", "(RecoStar Project)");


			docWriter.WriteStartElement("head");
			docWriter.WriteElementString("version", "3");
			// Written with the current culture's date format, so this value depends on the
			// machine's settings.
			docWriter.WriteElementString("modified", DateTime.Now.ToString());
			docWriter.WriteElementString("classifier", string.Empty);
			docWriter.WriteElementString("codepage", string.Empty);
			docWriter.WriteEndElement(); // Element head

			docWriter.WriteStartElement("process");
			docWriter.WriteElementString("state", state);
			docWriter.WriteElementString("message", info);
			docWriter.WriteEndElement(); // Element process

			docWriter.WriteStartElement("image");
			docWriter.WriteElementString("name", document.ImageName);
			docWriter.WriteElementString("no", "1");
			string fieldBox = "0 0 0 0";
			docWriter.WriteElementString("box", fieldBox);
			// These fields must be set here, before any box is written, because
			// TransformGeometryTo10thMM divides by them.
			this.resolutionX = document.Resolution.X;
			this.resolutionY = document.Resolution.Y;
			docWriter.WriteStartElement("resolution");
			docWriter.WriteElementString("x", resolutionX.ToString());
			docWriter.WriteElementString("y", resolutionY.ToString());
			docWriter.WriteEndElement(); // Element resolution

			// A new Transformation is written as the image transform, so the image data starts
			// untransformed and uprighting happens later.
			Transformation identity = new Transformation();
			docWriter.WriteStartElement("transform");
			docWriter.WriteStartElement("offset");
			WriteTransformationValue("x", identity.Dx, docWriter);
			WriteTransformationValue("y", identity.Dy, docWriter);
			docWriter.WriteEndElement(); // Element offset
			docWriter.WriteStartElement("stepx");
			WriteTransformationValue("x", identity.M11, docWriter);
			WriteTransformationValue("y", identity.M21, docWriter);
			docWriter.WriteEndElement(); // Element stepx
			docWriter.WriteStartElement("stepy");
			WriteTransformationValue("x", identity.M12, docWriter);
			WriteTransformationValue("y", identity.M22, docWriter);
			docWriter.WriteEndElement(); // Element stepy
			// This box is converted with the plain ToString, not WriteBox, so it stays in pixels.
			System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(0, 0, document.PixelSize.Width, document.PixelSize.Height);
			docWriter.WriteElementString("reco_image_box", ToString(rectangle));
			docWriter.WriteEndElement(); // Element transform
			docWriter.WriteElementString("orientation", document.Orientation.ToString());
			docWriter.WriteElementString("textfloworientation", document.Orientation.ToString());
			docWriter.WriteElementString("type", "binary");

			docWriter.WriteEndElement(); // Element image

			docWriter.WriteStartElement("attributefile");
			docWriter.WriteElementString("no", "2");
			docWriter.WriteElementString("name", string.Empty);
			docWriter.WriteEndElement(); // Element attributefile

			docWriter.WriteStartElement("classify");
			docWriter.WriteElementString("state", "ok");
			docWriter.WriteElementString("foundclass", document.Name);
			docWriter.WriteElementString("foundtype", document.Name);
			docWriter.WriteElementString("foundtypepath", "Types." + document.Name);
			docWriter.WriteEndElement(); // Element classify
		}

		public void WriteFullPage(ReadAreaParser fullPage, XmlWriter docWriter)
		{
			docWriter.WriteStartElement("ocr");
			docWriter.WriteElementString("name", "PageData");
			StringBuilder ocrSB = new StringBuilder();									// sb for contents of xml element "ocr"
			StringBuilder linesSB = new StringBuilder();								// subelement of "ocr" which contains all lines
			StringBuilder detailsSB = new StringBuilder();								// subelement of "ocr": contains characterdetails + words
			// Separate writers are used because the ocr state, value, box and confidence are only
			// known after all lines have been visited. The buffers are joined in fixed order: ocr,
			// lines, then details.
			XmlWriter xmlWriterOcr = XmlWriter.Create(ocrSB, xmlWriterSettings);		// writer to write contents of xml element "ocr" (because we have to calculate values before setting them, e.g. ocrquality)
			XmlWriter xmlWriterLines = XmlWriter.Create(linesSB, xmlWriterSettings);	// writer for "Line"-Element; we need to write into this by ourselves, because RecoStar offers no method to produce element "Line", as in PELRETO output
			XmlWriter xmlWriterDetails = XmlWriter.Create(detailsSB, xmlWriterSettings);// writer for "charactedetails"-Element; we need to write into this by ourselves, because RecoStar offers no method to produce element "CharacterDetails" or "Box"
			StringBuilder sbValue = new StringBuilder();								// contains value of textfield = concatenation of the values of each textline
			// Starts empty so that CombineRectangles takes the first line box unchanged; Union
			// with an empty rectangle would stretch the box to the origin.
			Rectangle rectOverall = Rectangle.Empty;									// box-geometry of field, is updated with every textline (note: in pixel-size)
			int minimumTextLineConfidence = int.MaxValue;								// minimum of confidences of each textline; this is the ocr-confidence of the field
			bool hasTotalReject = false;												// flag, which is set, if a textline contains a letter, which is missing in its alternatives (character "total reject")

			// open characterdetails element
			xmlWriterDetails.WriteStartElement("characterdetails");

			// Lines with an empty best string are skipped completely, so they change neither the
			// confidence minimum nor the box.
			foreach(TextLineParser textLine in fullPage.TextLines)
			{
				// skip if text is empty, since we cannot provide geometry-information if we have no information of chars/wordsion which the characters belong to (is not directly provided by FullPageField)
				if(textLine.BestString.Length > 0)
				{
					// write one textline, get value and box of textline (unpacking RecoStar data)
					WriteLine(textLine, xmlWriterLines, xmlWriterDetails, ref hasTotalReject, ref minimumTextLineConfidence);

					// update global value and box
					sbValue.AppendLine(textLine.BestString);
					// Combined in pixels; WriteBox converts the result to tenth millimetres later.
					rectOverall = RecognitionHelper.CombineRectangles(rectOverall, textLine.Geometry.ToRectangle());
				}
			}
			// close characterdetails element
			xmlWriterDetails.WriteEndElement();

			// The state is "reject" only if some character had no alternatives.
			xmlWriterOcr.WriteElementString("state", hasTotalReject ? "reject" : "ok");
			xmlWriterOcr.WriteElementString("value", sbValue.ToString());
			WriteBox(xmlWriterOcr, rectOverall);
			xmlWriterOcr.WriteElementString("source", "(Image)");
			// If no line was written, the field confidence is reported as 0 instead of
			// int.MaxValue.
			if (minimumTextLineConfidence == int.MaxValue)
				minimumTextLineConfidence = 0; // default
			xmlWriterOcr.WriteElementString("cache_used", "");
			xmlWriterOcr.WriteElementString("confidence", minimumTextLineConfidence.ToString());
			// The nested writers must be closed before their buffers are read, or buffered output
			// may be missing from the raw copy.
			xmlWriterOcr.Close();
			xmlWriterOcr = null;
			xmlWriterLines.Close();
			xmlWriterLines = null;
			xmlWriterDetails.Close();
			xmlWriterDetails = null;

			// write contents of element ocr
			docWriter.WriteRaw(ocrSB.ToString());
			// WriteRaw inserts the text unchecked, so the nested writers must produce well-formed
			// fragments.
			docWriter.WriteRaw(linesSB.ToString());
			docWriter.WriteRaw(detailsSB.ToString());
			docWriter.WriteElementString("ocrquality", minimumTextLineConfidence.ToString());
			docWriter.WriteEndElement(); // Element "ocr"
		}

		protected void WriteLine(TextLineParser textLine, XmlWriter linesWriter, XmlWriter detailsWriter, ref bool readAreaContainsTotalRejects, ref int minimumTextLineConfidence)
		{
			Rectangle textLineGeometry = textLine.Geometry.ToRectangle();
			// The line confidence is rescaled from 0..255 to 0..100, e.g. 128 becomes 50.
			int recoConfidence = TransformConfidence(textLine.BestStringConfidence);
			bool containsTotalReject = false;

			// write one line in element characterdetails and get box of textLine
			detailsWriter.WriteStartElement("line");
			detailsWriter.WriteElementString("value", textLine.BestString);
			WriteBox(detailsWriter, textLineGeometry);
			WriteWords(textLine, detailsWriter, ref containsTotalReject);

			detailsWriter.WriteEndElement(); // eClosing "Line" of element CharacterDetailsTag

			// check if textline is totalReject; textline is totalReject when containing a character which is totalReject
			// if textline is totalReject, readarea is also totalReject (but readarea can also have other reasons being a total reject, therefore no "else" )
			if (containsTotalReject)
				readAreaContainsTotalRejects = true;

			// write one line in element ocr

			// write textline to "Line"-element of  element OCR-Tag (NO geostrechtuning!)
			linesWriter.WriteStartElement("line");
			// This uses the flag for this line only, not the flag for the whole area.
			linesWriter.WriteElementString("state", containsTotalReject ? "reject" : "ok");
			linesWriter.WriteElementString("value", textLine.BestString);
			WriteBox(linesWriter, textLineGeometry);
			linesWriter.WriteElementString("confidence", recoConfidence.ToString());
			linesWriter.WriteElementString("ocrquality", recoConfidence.ToString());
			linesWriter.WriteEndElement(); // Closing "Line" of element OCR-Tag

			// update minimumTextLineConfidence
			if (recoConfidence < minimumTextLineConfidence)
				minimumTextLineConfidence = recoConfidence;
		}

		/// <summary>
		/// Write words to DrabeTix xml-element characterdetails. Words are either "Words" or "TextLineSegments", which are geostretchings, we have to count on the fly!
		/// A word is a geostretch. This means, we have to count/stack all characters, until a keymark (SPACE, DOT, LESS, MORE) is reached. After that the geostretch value has displacment added, and afterwards
		/// we can write the word using element "GeoWord".
		/// </summary>
		/// <param name="textLine">TextLine to be written as  element "LogWord" or "Geoword"</param>
		/// <param name="detailsWriter">Writer, which shall get characterdetails</param>
		/// <param name="hasTotalReject">flag will be set if the word contains any total reject</param>
		protected void WriteWords(TextLineParser textLine, XmlWriter detailsWriter, ref bool hasTotalReject)
		{
			StringBuilder stblLogWord = null;
			XmlWriter xmlWriterLogWord = null;
			stblLogWord = new StringBuilder();
			xmlWriterLogWord = XmlWriter.Create(stblLogWord, xmlWriterSettings);

			string geoWordValue = string.Empty;
			Rectangle geoWordGeometry = Rectangle.Empty;
			int thickness = 0;

			// Words come from segments if there are any; only then is thickness set. Without
			// segments it stays 0.
			if (textLine.TextLineSegments.Count > 0)
			{
				// Words are contained in geostretches (TextLineSegments)
				foreach (TextLineSegmentParser textLineSegment in textLine.TextLineSegments)
				{
					thickness = textLineSegment.Thickness;
					foreach (WordParser word in textLineSegment.Words)
					{
						// geo stretch finished
						if (word.Type == WordParser.EWordType.GEO_STRETCH)
						{
							// A GEO_STRETCH word closes the current geoword; its own text and box
							// are not added.
							WriteGeoWord(detailsWriter, ref xmlWriterLogWord, ref stblLogWord, ref geoWordGeometry, ref geoWordValue, thickness);
						}
						else
						{
							// geo stretch not finished
							geoWordValue += word.BestWordString;
							geoWordGeometry = RecognitionHelper.CombineRectangles(geoWordGeometry, word.Geometry.ToRectangle());
							WriteLogWord(word, xmlWriterLogWord, ref hasTotalReject);
						}
					}
				}
			}
			else // no geostretches contained
			{
				foreach (WordParser word in textLine.Words)
				{
					if (word.Type == WordParser.EWordType.GEO_STRETCH)
					{
						// geo stretch finished
						WriteGeoWord(detailsWriter, ref xmlWriterLogWord, ref stblLogWord, ref geoWordGeometry, ref geoWordValue, thickness);
					}
					else
					{
						// geo stretch not finished
						geoWordValue += word.BestWordString;
						geoWordGeometry = RecognitionHelper.CombineRectangles(geoWordGeometry, word.Geometry.ToRectangle());
						WriteLogWord(word, xmlWriterLogWord, ref hasTotalReject);
					}
				}
			}

			// write remaining word (which is contained in a geostretch)
			WriteGeoWord(detailsWriter, ref xmlWriterLogWord, ref stblLogWord, ref geoWordGeometry, ref geoWordValue, thickness);	// Now "geostretch" is finished, write it!
		}

		/// <summary>
		/// Write a logword to element characterdetails;
		/// In RecoStar, a word is belt by "Box"-elements, and all logwords already contain their charactedetails. Therefore we simple have to pack the information contained in a logword into "LogWord-Element".
		/// A LogWord contains of a string in attribute "value" and several characters. Characters are contained in Element "CharacterDetails" and belong it.
		/// Each character is also contained in a box and contains "Choices", i.e. each UnicodeCharacter along its confidence.
		/// For TotalReject characters ( only way to find out is to check is to test if "character.Alternatives.Count" is 0?) , recostar reports an empty string which is filled with "0 ? 0".
		/// </summary>
		/// <param name="word">Word to be decomposed into box-elements and written to element LogWord</param>
		/// <param name="logWordWriter">Writer inside the element "CharacterDetails", which we are writing to</param>
		/// <param name="hasTotalReject">flag will be set if the word contains any total reject</param>
		protected void WriteLogWord(WordParser word, XmlWriter logWordWriter, ref bool hasTotalReject)
		{
			StringBuilder stbCharacters = null;
			XmlWriter xmlWriterCharacters = null;
			stbCharacters = new StringBuilder();
			// A separate buffer is used because each logword's value and box must be written
			// before its characters.
			xmlWriterCharacters = XmlWriter.Create(stbCharacters, xmlWriterSettings);

			ParseCharacters(word, xmlWriterCharacters, ref hasTotalReject);

			// write Element "LogWord" along Attribute "Value"
			if (xmlWriterCharacters != null)
			{
				logWordWriter.WriteStartElement("logword");
				logWordWriter.WriteElementString("value", word.BestWordString);
				// Uses the word geometry overload, which converts the word box to tenth
				// millimetres.
				WriteBox(logWordWriter, word.Geometry);
				xmlWriterCharacters.Close();
				xmlWriterCharacters = null;
				logWordWriter.WriteRaw(stbCharacters.ToString());
				logWordWriter.WriteEndElement(); // Element LogWord
			}
		}

		protected void ParseCharacters(WordParser word, XmlWriter logWordDetailsWriter, ref bool hasTotalReject)
		{
			foreach (CharacterParser character in word.Characters)
			{
				// blanks are already reconstructed via line-geometry
				// write no "CharacterDetails" for blanks
				if (character.UnicodeChar != ' ')
				{
					string choices = ParseCharacter(character, ref hasTotalReject);

					if (logWordDetailsWriter != null)
					{
						logWordDetailsWriter.WriteStartElement("char");
						WriteBox(logWordDetailsWriter, character.Geometry);
						// A write failure is rethrown with "throw ex", so the original stack trace
						// is replaced.
						try
						{
							logWordDetailsWriter.WriteElementString("choices", choices);
						}
						catch (Exception ex)
						{
							choices = ParseCharacter(character, ref hasTotalReject);
							throw ex;
						}
						logWordDetailsWriter.WriteEndElement(); // Element char
					}
				}
			}
		}

		protected string ParseCharacter(CharacterParser character, ref bool hasTotalReject)
		{
			// Alternatives give "1 a c1 b c2 ...", e.g. "1 A 98 B 2". Blank alternatives are left
			// out.
			string charElementValue = string.Empty; // should not be empty because then another field "Choices" has to be used

			// CharacterDetails are written, when character has alternatives
			// alternatives don't contain geometry-information; that means: we always need CharacterDetails to write characters and their geometry
			if (character.Alternatives.Count > 0)
			{
				charElementValue = "1";
				foreach (AlternativeCharacter altCharacter in character.Alternatives)
				{
					if (altCharacter.UnicodeChar != ' ')
						charElementValue += " " + altCharacter.UnicodeChar + " " + TransformConfidence(altCharacter.Confidence);
				}
			}
			else
			{
				// if character has no alternatives, this is -as far as I know- meaning, that it has no value assigned (what would mean, it is a total reject)
				// (OCR-Choice lists contain no spaces!)
				charElementValue = "0 ? 0";
				hasTotalReject = true;
			}
			return charElementValue;
		}

		protected void WriteGeoWord(XmlWriter xmlWriterCharacterDetails, ref XmlWriter xmlWriterLogWord, ref StringBuilder sbLogWord, ref Rectangle geoWordGeometry, ref string geoWordValue, int thickness)
		{
			// Closes the logword writer so its buffer is complete before it is copied raw into the
			// geoword. Afterwards a fresh buffer and writer are made for the next group.
			xmlWriterLogWord.Close();

			xmlWriterCharacterDetails.WriteStartElement("geoword");
			xmlWriterCharacterDetails.WriteElementString("value", geoWordValue);
			WriteBox(xmlWriterCharacterDetails, geoWordGeometry);
			xmlWriterCharacterDetails.WriteElementString("thickness", thickness.ToString());
			xmlWriterCharacterDetails.WriteRaw(sbLogWord.ToString());
			xmlWriterCharacterDetails.WriteEndElement(); // Element GeoWord

			// next geostretch
			geoWordValue = string.Empty;
			geoWordGeometry = Rectangle.Empty;
			sbLogWord = new StringBuilder();
			xmlWriterLogWord = XmlWriter.Create(sbLogWord, xmlWriterSettings);
		}

		protected void WriteBox(XmlWriter xmlWriter, Geometry geometry)
		{
			Rectangle rect = geometry.ToRectangle();
			WriteBox(xmlWriter, rect);
		}

		protected void WriteBox(XmlWriter xmlWriter, Rectangle rect)
		{
			// boxNative is never written; only the tenth millimetre box goes into the XML.
			string boxNative = ToString(rect);
			// transform pixel-geometry to 10thMM, so we can use upright-trafo on object
			rect = TransformGeometryTo10thMM(rect);
			string box = ToString(rect);
			xmlWriter.WriteElementString("box", box);
		}

		/// <summary>
		/// Helper method, called by WriteDocument to do upright-trafo on FullTextResult
		/// </summary>
		/// <param name="pageResultStr">xml string to be uprighted</param>
		/// <param name="uprightTrafoTenthMM">trafo containing unrighted rects (filled with transfering function "GetRectWithPageOffset(...)" )</param>
		/// <returns></returns>
		private FulltextResult UprightFulltext(string pageResultStr, Transformation uprightTrafoTenthMM)
		{
			FulltextResult fulltext = new FulltextResult(pageResultStr);
			fulltext.TransformZones(uprightTrafoTenthMM);
			fulltext.SetImageDataUpright();
			return fulltext;
		}

		/// <summary>
		/// One inch is 254 tenth millimetres, so at 300 dpi a pixel value of 300 becomes 254. Each
		/// value is rounded half up, which is correct for non-negative values only. A resolution of
		/// 0 gives infinite factors.
		/// </summary>
		protected System.Drawing.Rectangle TransformGeometryTo10thMM(System.Drawing.Rectangle rect)
		{
			double mFactorX = 254d / resolutionX;
			double mFactorY = 254d / resolutionY;
			double newLeft = rect.Left * mFactorX;
			double newWidth = rect.Width * mFactorX;
			double newTop = rect.Top * mFactorY;
			double newHeight = rect.Height * mFactorY;

			return new Rectangle((int)(newLeft + 0.5), (int)(newTop + 0.5), (int)(newWidth + 0.5), (int)(newHeight + 0.5));
		}

		protected static string ToString(System.Drawing.Rectangle rect)
		{
			return string.Format("{0} {1} {2} {3}", rect.Left, rect.Top, rect.Width, rect.Height);
		}

		protected static void WriteTransformationValue(string label, double transValue, XmlWriter writer)
		{
			writer.WriteElementString(label, MatrixValueToString(transValue));
		}

		/// <summary>
		/// Convert a matrix value from an double into a string obeying RecoStar format
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		protected static string MatrixValueToString(double val)
		{
			// The invariant culture keeps the decimal point whatever the machine's settings; seven
			// decimals are always written, e.g. 1 becomes "1.0000000".
			return val.ToString("0.0000000", System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Transform confidence value obeying RecoStar format.
		/// The following sample from RecoStar's confidence code generation functions
		/// float cf = d / 256;
		/// int confidence = (int) (cf * 100 + 0.01);
		/// does not work for some values due to to saturation. Therefore the formula in "RecognitionHelper.TransformConfidence(...)" is used.
		/// </summary>
		/// <param name="confidence"></param>
		/// <returns></returns>
		protected static int TransformConfidence(int confidence)
		{
			// Rounds half up on the 0..255 to 0..100 scale, e.g. 255 gives 100 and 1 gives 0.
			return (int)(confidence * 100d / 255 + 0.5d);
		}

	}
}
