/*
 * Turns recognition result XML into SnapMatch match input, one page per image source, each adding
 * a page zone and a character stream. The XML comes either from an embedded resource or from a
 * fulltext file on disk. Characters come from the optional belravel OCR block and from each index
 * OCR node whose name starts with DseFieldNameStart. These are walked line by line and word by
 * word, with space and CR/LF separators inserted. UsedPages limits how many image sources are
 * read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using System.Xml;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using DrabeTix.SnapMatch.Core;
using System.Globalization;

namespace DrabeTix.SnapMatch.Engine.Implementation
{
	public class ContentProvider
	{
		private ITrace tr;
		private string dseFieldNameStart;
		private bool useBelravelData;
		private int usedPages = 1;

		public ContentProvider()
		{
			tr = DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer(GetType());
		}

		/// <summary>
		/// determines how many pages of a source are used for document classification
		/// </summary>
		public int UsedPages
		{
			get { return usedPages; }
			set { usedPages = value; }
		}

		/// <summary>
		/// Determines which index fileds of the source are used as document content.
		/// </summary>
		public string DseFieldNameStart
		{
			get { return dseFieldNameStart; }
			set { dseFieldNameStart = value; }
		}

		public bool UseBelravelData
		{
			get { return useBelravelData; }
			set { useBelravelData = value; }
		}

		#region content from xml-files produced by DrabeTix extraction

		public DrabeTix.SnapMatch.Core.MatchInput ContentFromDrabeTixExtraction(List<DrabeTix.Data.Xml.Source> sources)
		{
			if (sources == null)
				throw new ArgumentNullException("sources");
			DrabeTix.SnapMatch.Core.MatchInput ret = new DrabeTix.SnapMatch.Core.MatchInput();
			int pageIndex = 0;
			// Only ImageSource items count as pages; the check comes after the increment, so
			// UsedPages of 1 reads only the first image and even 0 or less still reads one.
			foreach (DrabeTix.Data.Xml.Source source in sources)
			{
				DrabeTix.Data.Xml.ImageSource imageSource = source as DrabeTix.Data.Xml.ImageSource;
				if (imageSource != null)
				{
					ret.Append(ContentFromDrabeTixExtraction(imageSource, pageIndex));
					pageIndex++;


					if (pageIndex >= usedPages)						
						break; //consider only the first x pages.
				}
			}
			return ret;
		}

		public DrabeTix.SnapMatch.Core.MatchInput ContentFromDrabeTixExtraction(DrabeTix.Data.Xml.ImageSource imageSource, 
			int pageIndex)
		{
			DrabeTix.SnapMatch.Core.MatchInput ret = new DrabeTix.SnapMatch.Core.MatchInput();

			XmlDocument xdoc = new XmlDocument();
			if (imageSource.IsEmbedded)
			{
				// Embedded results are looked up in the root node's resources under the image
				// resource id with its extension changed to xml.
				string resourceId = Path.ChangeExtension(imageSource.Resource.Id, "xml");
				using (MemoryStream ms = new MemoryStream(imageSource.OwnerDataPool.RootNode.Resources[resourceId].BinaryData))
				{
					xdoc.Load(ms);
				}

				ret = ContentFromXmlDocument(xdoc, pageIndex);
			}
			else
			{
				string path = GetFulltextPath(imageSource);

				if (File.Exists(path))
				{
					xdoc.Load(path);
					ret = ContentFromXmlDocument(xdoc, pageIndex);
				}
				else
				{
					// A missing file is only traced; the caller then gets an empty MatchInput with
					// no page zone and no characters for that page.
					tr.WriteError("Expected fulltext file " + path + " does not exist. " +
						"Please make sure that the StopReadingAfterPage parameter in the predecessor fulltext reading module " +
						"is higher than the UsedPages parameter in the SnapMatch module.");
				}
			}

			return ret;
		}

		private const string InchXPath = "/drabetix/result/image/transform/reco_image_box";

		private DrabeTix.SnapMatch.Core.MatchInput ContentFromXmlDocument(XmlDocument xdoc, int pageIndex)
		{

			DrabeTix.SnapMatch.Core.MatchInput ret = new MatchInput();

			// Each of these nodes must exist, as a missing one makes InnerText throw on null;
			// values are parsed with invariant culture, so a decimal point is expected.
			float k11 = ConvertToSingle(xdoc.SelectSingleNode("/drabetix/result/image/transform/stepx/x").InnerText);
			float k12 = ConvertToSingle(xdoc.SelectSingleNode("/drabetix/result/image/transform/stepx/y").InnerText);
			float k21 = ConvertToSingle(xdoc.SelectSingleNode("/drabetix/result/image/transform/stepy/x").InnerText);
			float k22 = ConvertToSingle(xdoc.SelectSingleNode("/drabetix/result/image/transform/stepy/y").InnerText);
			float m1 = ConvertToSingle(xdoc.SelectSingleNode("/drabetix/result/image/transform/offset/x").InnerText);
			float m2 = ConvertToSingle(xdoc.SelectSingleNode("/drabetix/result/image/transform/offset/y").InnerText);
			float resx = ConvertToSingle(xdoc.SelectSingleNode("/drabetix/result/image/resolution/x").InnerText);
			float resy = ConvertToSingle(xdoc.SelectSingleNode("/drabetix/result/image/resolution/y").InnerText);

			//Construct a single matrix out of the result values
			float trmx = (m1 / resx * 254);
			// The offsets are divided by the resolution and scaled by 254 to form the translation;
			// for example m1 = 600 with resx = 300 gives trmx = 508.
			float trmy = (m2 / resy * 254);
			Matrix matrix = new Matrix(k11, k12, k21, k22, trmx, trmy);

			// Exactly one page zone is added per page: the recognition box when present, otherwise
			// Rectangle.Empty.
			XmlNode n = xdoc.SelectSingleNode(InchXPath);
			if (n != null)
			{
				Rectangle recoRect = ConvertToRectangle(n.InnerText);
				ret.PageZones.Add(new Zone(recoRect, pageIndex));
			}
			else
			{
				ret.PageZones.Add(new Zone(Rectangle.Empty, pageIndex));
			}

			if(UseBelravelData)
			{
			    // /drabetix/result/belravel/ocr
			    XmlNode ndBelravelOcr = xdoc.SelectSingleNode("/drabetix/result/belravel/ocr");
			    AppendContentFromTextFieldNode(ndBelravelOcr, ret.Characters, pageIndex, matrix);
			}

			// load each index with known content
			foreach (XmlNode ndIndexOcr in xdoc.SelectNodes(String.Format("/drabetix/result/index/ocr[name[starts-with(.,{0})]]", ToXPathLiteral(dseFieldNameStart))))
			{
				// Each index ocr node whose name starts with the prefix contributes; the prefix
				// goes through ToXPathLiteral so quotes in it still yield a valid query.
				AppendContentFromTextFieldNode(ndIndexOcr, ret.Characters, pageIndex, matrix);
			}

			if (ret.Characters.Count == 0)
				tr.WriteWarning("Fulltext is empty in the recognition result file.");

			return ret;
		}

		/// <summary>
		/// Only the path ocr, characterdetails, line, geoword, logword, char is followed; other
		/// child elements at each level are skipped.
		/// </summary>
		private void AppendContentFromTextFieldNode(XmlNode ndBelravelOcr, List<Character> characters, int pageIndex, Matrix transformMatrix)
		{
			if (ndBelravelOcr == null)
				return;
			foreach (XmlNode ndCharDetails in ndBelravelOcr.ChildNodes)
			{
				if (ndCharDetails.Name != "characterdetails")
					continue;

				foreach (XmlNode ndLine in ndCharDetails.ChildNodes)
				{
					if (ndLine.Name != "line")
						continue;

					// Geowords are gathered first so the loop can tell the last word of a line
					// from the others.
					List<XmlNode> nodesGeoword = new List<XmlNode>();

					foreach (XmlNode xnode1 in ndLine.ChildNodes)
					{
						if (xnode1.Name != "geoword")
							continue;

						nodesGeoword.Add(xnode1);
					}

					for (int i = 0; i < nodesGeoword.Count; i++)
					{
						foreach (XmlNode ndLogWord in nodesGeoword[i].ChildNodes)
						{
							if (ndLogWord.Name != "logword")
								continue;

							foreach (XmlNode ndChar in ndLogWord.ChildNodes)
							{
								if (ndChar.Name == "char")
								{
									string choices = "";
									string box = "";

									foreach (XmlNode ndCharDetail in ndChar.ChildNodes)
									{
										if (ndCharDetail.Name == "choices")
											choices = ndCharDetail.InnerText;
										else if (ndCharDetail.Name == "box")
											box = ndCharDetail.InnerText;
									}

									Character character = new Character();
									// A one-character choices string yields '?'; otherwise the
									// second space-separated token supplies the character, e.g.
									// choices "a b c" gives 'b'.
									if (choices.Length == 1) // no alternatives given, only response char
										character.Ch = '?';
									else // one or more alternatives given, first char is response char
										character.Ch = choices.Split(' ')[1][0];
									Rectangle rect = ConvertToRectangle(box);
									character.Zone.Rect = rect;
									character.Zone.PageIndex = pageIndex;

									characters.Add(character);
								}
							}
						}

						// Words within a line are joined by a space, and the last word of each
						// line is followed by CR and LF, all with empty zones on the current page.
						if (i + 1 < nodesGeoword.Count) // inline paragraph
						{
							Character delimiterCharacter = new Character(' ', Rectangle.Empty, pageIndex);
							characters.Add(delimiterCharacter);
						}
						else // end of paragraph
						{
							Character lineFeedCharacter1 = new Character('\r', Rectangle.Empty, pageIndex);
							characters.Add(lineFeedCharacter1);
							Character lineFeedCharacter2 = new Character('\n', Rectangle.Empty, pageIndex);
							characters.Add(lineFeedCharacter2);
						}
					}
				}
			}
		}

		/// <summary>
		/// Prefers the URL of the page's default fulltext variant; with no page instance, no such
		/// variant or an empty URL it falls back to the image URL with .xml, e.g. p1.tif becomes
		/// p1.xml.
		/// </summary>
		private string GetFulltextPath(ImageSource imageSource)
		{
			PageInstance pi = imageSource.PageInstance;
			string fulltextFilePath = "";
			if (pi != null)
			{
				string filterId = SourceInstance.DefaultVariantName_FullText;
				FullTextVariantInstance fulltextInstance = (FullTextVariantInstance)pi.Variants[filterId];

				if (fulltextInstance != null)
				{
					fulltextFilePath = fulltextInstance.Url;
				}
			}

			if (fulltextFilePath.Length == 0)
			{
				fulltextFilePath = Path.ChangeExtension(imageSource.Url, ".xml");
			}

			return fulltextFilePath;
		}

		/// <summary>
		/// Transforms the top-left and bottom-right corners and rebuilds an axis-aligned rectangle
		/// from their minima and absolute differences, so a matrix that flips an axis still gives
		/// non-negative width and height.
		/// </summary>
		private Rectangle TransformRectangle(Rectangle rect, Matrix transformMatrix)
		{

			Point[] pts = new Point[2];
			pts[0] = rect.Location;
			pts[1] = rect.Location + rect.Size;
			transformMatrix.TransformPoints(pts);
			int x = Math.Min(pts[0].X, pts[1].X);
			int y = Math.Min(pts[0].Y, pts[1].Y);
			int width = Math.Abs(pts[0].X - pts[1].X);
			int height = Math.Abs(pts[0].Y - pts[1].Y);
			Rectangle transformedRect = new Rectangle(x, y, width, height);
			return transformedRect;
		}


		#region helper methods

		/// <summary>
		/// Expects four space-separated integers x y width height, e.g. "10 20 30 40"; fewer parts
		/// throw.
		/// </summary>
		private static Rectangle ConvertToRectangle(string boxString)
		{
			string[] parts = boxString.Split(' ');
			return new Rectangle(ConvertToInt(parts[0]), ConvertToInt(parts[1]), ConvertToInt(parts[2]), ConvertToInt(parts[3]));
		}
		private static float ConvertToSingle(string str)
		{
			return Convert.ToSingle(str, System.Globalization.CultureInfo.InvariantCulture);
		}
		private static int ConvertToInt(string str)
		{
			return int.Parse(str, CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// XPath 1.0 literals cannot escape quotes, so the value is wrapped in single quotes, else
		/// double quotes, else split with concat: it's"x becomes concat('it',"'",'s"x'). Null is
		/// treated as an empty string.
		/// </summary>
		private static string ToXPathLiteral(string value)
		{
			if (value == null)
				value = "";
			if (value.IndexOf('\'') < 0)
				return "'" + value + "'";
			if (value.IndexOf('"') < 0)
				return "\"" + value + "\"";
			return "concat('" + value.Replace("'", "',\"'\",'") + "')";
		}
		#endregion

		#endregion


	}
}
