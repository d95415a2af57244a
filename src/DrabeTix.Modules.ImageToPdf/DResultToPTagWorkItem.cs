/*
 * Builds a RecoStar read-result Document from an image file and an optional DResult fulltext XML
 * file, then writes it to memory and reloads it as a PTagWorkItem. The image is opened only for
 * its metadata; the fulltext is parsed through GetFulltext into one ReadArea holding one Block.
 * Each OCR line becomes a TextLine, each geo word a TextLineSegment and each log word a Word.
 * Segment and word boxes are recomputed as unions of their character boxes, and every pixel box is
 * mapped by BoxToGeometry using the image source's resolution and orientation. When finer tracing
 * is on, the resulting work item is parsed back and dumped.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Extraction.Result;
using System.Drawing;

using RecoStar;
using RecoStar.Result.IO;
using RecoStar.Result.Parser;
using DrabeTix.Diagnostics.Tracing;

using Geometry = RecoStar.Result.IO.Geometry;
using Document = RecoStar.Result.IO.Document;

namespace DrabeTix.Modules.ImageToPdf
{
    /// <summary>
    /// Transforms an image and its fulltext result into a RecoStar PTagWorkItem.
    /// </summary>
    public class DResultToPTagWorkItem
    {
        /// <summary>
        /// The tracer is registered under ImageToPdfTransformer's type, so this class's output
        /// appears under that name.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(ImageToPdfTransformer));

        public static PTagWorkItem Convert(IImageSource imageSource, ISource fulltextSource, string country)
        {
            // These source resolutions scale all the geometry below; the resolution read from the
            // image file is stored in the document but is not used for scaling.
            double resolutionX = imageSource.XResolution;
            double resolutionY = imageSource.YResolution;

            // Create read result document
            Document readResult = new Document();
            readResult.CountryList = country;

            // Load image
            if (!File.Exists(imageSource.Url))
            {
                // The image must exist even when there is no fulltext source, because its pixel
                // size and resolution are always written into the document.
                throw new FileNotFoundException(string.Format("DResultToPTagWorkItem.Convert: Image file {0} does not exist!", imageSource.Url));
            }

            // The image is loaded only for its metadata and is released when the using block ends;
            // its resolution is truncated to whole numbers by the int casts.
            using (PImageWorkItem image = PImageWorkItem.LoadFromFile(imageSource.Url, string.Empty))
            {
                readResult.ImageName = imageSource.Url;
                readResult.PixelSize = image.PixelSize;
                readResult.Resolution = new Point((int) image.ResolutionX, (int) image.ResolutionY);
                readResult.Orientation = imageSource.Orientation;
            }

            // Load fulltext
            if (fulltextSource != null)
            {
                // Load DResult from file
                if (!File.Exists(fulltextSource.Url))
                {
                    throw new FileNotFoundException(string.Format("DResultToPTagWorkItem.Convert: Fulltext file {0} does not exist!", fulltextSource.Url));
                }

                XmlDocument xmlDocument = new XmlDocument();
                // With a null resolver, loading does not fetch external resources such as a DTD,
                // and PreserveWhitespace keeps whitespace-only text nodes, so a value made only of
                // spaces is not read back as empty.
                xmlDocument.XmlResolver = null;
                xmlDocument.PreserveWhitespace = true;
                xmlDocument.Load(fulltextSource.Url);

                DResult dseResult = new DResult();
                dseResult.LoadXml(xmlDocument);

                int orientation = imageSource.Orientation;

                // Get fulltext from result
                DFulltext fulltext = dseResult.GetFulltext();

                if (fulltext != null)
                {
                    // Read area
                    ReadArea readArea = new ReadArea();
                    // Encoding is set to 20 if any space-separated country token is one of the
                    // four listed names; for example "Germany Vietnam" sets it. Otherwise the read
                    // area keeps its default encoding.
                    foreach (string countryName in country.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (countryName == "Thailand" || countryName == "ThailandEnglish"
                            || countryName == "Vietnam" || countryName == "VietnamEnglish")
                        {
                            readArea.Encoding = 20;
                        }
                    }
                    // There is always exactly one read area and one block, so every OCR line ends
                    // up in the same block.
                    readResult.Add(readArea);

                    // Block
                    Block block = new Block();
                    readArea.Add(block);

                    foreach (CharacterDetailsLine characterDetailsLine in fulltext.CharacterDetailsLines)
                    {
                        // Create line
                        Geometry characterDetailsLineGeometry = BoxToGeometry(characterDetailsLine.Zone, resolutionX, resolutionY, orientation);

                        // The line keeps its own DResult box, unlike segments and words, which use
                        // character unions.
                        TextLine textLine = new TextLine();
                        textLine.Geometry = characterDetailsLineGeometry;
                        block.Add(textLine);

                        foreach (GeoWord geoWord in characterDetailsLine.GeoWords)
                        {
                            // The geo word's own box is replaced by the union of its character
                            // boxes.
                            Rectangle geoWordZone = OptimizeGeoWordZone(geoWord);

                            // Create line's text line segment
                            TextLineSegment textLineSegment = new TextLineSegment();
                            textLineSegment.Geometry = BoxToGeometry(geoWordZone, resolutionX, resolutionY, orientation);
                            // The same box is converted a second time, so Geometry and
                            // CapitalHeightGeometry are separate objects; the capital height is
                            // then derived from this box's vertical extent.
                            textLineSegment.CapitalHeightGeometry = BoxToGeometry(geoWordZone, resolutionX, resolutionY, orientation);
                            textLineSegment.CapitalHeight = CalculateCapitalHeight(textLineSegment.CapitalHeightGeometry, resolutionX, resolutionY, orientation);
                            textLine.Add(textLineSegment);

                            foreach (LogWord logWord in geoWord.LogWords)
                            {
                                Rectangle logWordZone = OptimizeLogWordZone(logWord);

                                // Create line segment's word
                                Word word = new Word();
                                word.Geometry = BoxToGeometry(logWordZone, resolutionX, resolutionY, orientation);

                                // Any DEL character (0x7F) in the word text is written as '~'.
                                string value = logWord.Value.Replace('\x7f', '~');
                                word.BestWordString = value;
                                textLineSegment.Add(word);
                            }
                        }
                    }
                }
                else
                {
                    // The document is still produced, but without a read area, so it carries image
                    // metadata only.
                    trace.WriteFine(String.Format("Recognition result is missing in fulltext file {0}.", fulltextSource.Url));
                }
            }


            // Save DResult to tagworkitem
            using (MemoryStream memoryStream = new MemoryStream())
            {
                readResult.Write(memoryStream);
                memoryStream.Flush();
                // Flush and rewinding are needed so that LoadFromMemoryStream reads the serialized
                // document from its start.
                memoryStream.Position = 0;

                PTagWorkItem tagWorkItem = PTagWorkItem.LoadFromMemoryStream(memoryStream);

                TraceTagWorkItem(tagWorkItem);

                return tagWorkItem;
            }
        }

        /// <summary>
        /// Geoworks zone are calculate by the union set of logword zones, because geoword zones' height are for the caps height.
        /// </summary>
        /// <param name="geoWord"></param>
        /// <returns></returns>
        private static Rectangle OptimizeGeoWordZone(GeoWord geoWord)
        {
            // Gathers the boxes of every character in every log word; a geo word without
            // characters yields an empty rectangle at the origin, and its own box is ignored.
            List<Rectangle> zones = new List<Rectangle>();

            foreach (LogWord logWord in geoWord.LogWords)
            {
                foreach (Character character in logWord.Characters)
                {
                    zones.Add(character.Zone);
                }
            }

            Rectangle unionSet = new Rectangle();
            // The union starts from the first zone rather than from the default rectangle, which
            // would otherwise stretch the result to (0,0). For example, (10,20,5,8) and
            // (18,19,6,9) give (10,19,14,9); uniting the first zone with itself changes nothing.
            if (zones.Count > 0)
            {
                unionSet = zones[0];
            }

            foreach (Rectangle zone in zones)
            {
                unionSet = Rectangle.Union(unionSet, zone);
            }

            return unionSet;
        }

        /// <summary>
        /// Logwords zone are calculate by the union set of char zones, because sometimes logwords' height are for the caps height.
        /// </summary>
        /// <param name="logWord"></param>
        /// <returns></returns>
        private static Rectangle OptimizeLogWordZone(LogWord logWord)
        {
            // Same union as for geo words, but over one log word's characters; with no characters
            // the result is an empty rectangle at the origin.
            List<Rectangle> zones = new List<Rectangle>();

            foreach (Character character in logWord.Characters)
            {
                zones.Add(character.Zone);
            }

            Rectangle unionSet = new Rectangle();
            if (zones.Count > 0)
            {
                unionSet = zones[0];
            }

            foreach (Rectangle zone in zones)
            {
                unionSet = Rectangle.Union(unionSet, zone);
            }

            return unionSet;
        }

        /// <summary>
        /// Each pixel coordinate is multiplied by resolution/254 and rounded by adding 0.5 before
        /// the int cast. For example, at 300 dpi the factor is about 1.181, so box (100,200,50,20)
        /// at orientation 0 gives position (118,236), horizontal (59,0) and vertical (0,24).
        /// </summary>
        private static Geometry BoxToGeometry(Rectangle box, double resolutionX, double resolutionY, int orientation)
        {
            const double MmPerInch = 254.0;
            double resolutionFactorX = resolutionX / MmPerInch;
            double resolutionFactorY = resolutionY / MmPerInch;

            double geometryPositionX;
            double geometryPositionY;
            double geometryHorizontalX;
            double geometryHorizontalY;
            double geometryVerticalX;
            double geometryVerticalY;

            switch (orientation)
            {
                // For 90 the origin is the top-right corner, the horizontal vector runs down the Y
                // axis with the box height, and the vertical vector points left with the box
                // width; 180 and 270 rotate the same scheme further.
                case 90:
                    geometryPositionX = box.Right * resolutionFactorX;
                    geometryPositionY = box.Top * resolutionFactorY;
                    geometryHorizontalX = 0;
                    geometryHorizontalY = box.Height * resolutionFactorY;
                    geometryVerticalX = -box.Width * resolutionFactorX;
                    geometryVerticalY = 0;
                    break;

                case 180:
                    geometryPositionX = box.Right * resolutionFactorX;
                    geometryPositionY = box.Bottom * resolutionFactorY;
                    geometryHorizontalX = -box.Width * resolutionFactorX;
                    geometryHorizontalY = 0;
                    geometryVerticalX = 0;
                    geometryVerticalY = -box.Height * resolutionFactorY;
                    break;

                case 270:
                    geometryPositionX = box.Left * resolutionFactorX;
                    geometryPositionY = box.Bottom * resolutionFactorY;
                    geometryHorizontalX = 0;
                    geometryHorizontalY = -box.Height * resolutionFactorY;
                    geometryVerticalX = box.Width * resolutionFactorX;
                    geometryVerticalY = 0;
                    break;

                // Orientation 0 and any unlisted value use an axis-aligned parallelogram anchored
                // at the top-left corner.
                default:
                    geometryPositionX = box.Left * resolutionFactorX;
                    geometryPositionY = box.Top * resolutionFactorY;
                    geometryHorizontalX = (box.Right - box.Left) * resolutionFactorX;
                    geometryHorizontalY = 0;
                    geometryVerticalX = 0;
                    geometryVerticalY = (box.Bottom - box.Top) * resolutionFactorY;
                    break;
            }

            return new Geometry(
                (int) (geometryPositionX + 0.5),
                (int) (geometryPositionY + 0.5),
                (int) (geometryHorizontalX + 0.5),
                (int) (geometryHorizontalY + 0.5),
                (int) (geometryVerticalX + 0.5),
                (int) (geometryVerticalY + 0.5)
                );
        }

        /// <summary>
        /// Takes the vertical vector's length along X for 90/270 and along Y otherwise, then
        /// multiplies it by 2540/resolution. Continuing the 300 dpi example, a vertical length of
        /// 24 gives 24 * 8.4667 ≈ 203.2, which rounds to 203.
        /// </summary>
        private static short CalculateCapitalHeight(Geometry geometry, double resolutionX, double resolutionY, int orientation)
        {
            // Get primary side size
            int heightPixels;
            double resolution;

            if (orientation == 90 || orientation == 270)
            {
                heightPixels = Math.Abs(geometry.Vertical.X);
                resolution = resolutionX;
            }
            else
            {
                heightPixels = Math.Abs(geometry.Vertical.Y);
                resolution = resolutionY;
            }

            // Calculate capital height
            double capitalHeight = heightPixels * (2540.0 / resolution);

            // Cut of too small values
            short capitalHeightShort = (short) (capitalHeight + 0.5);
            // Results that round to zero or below are raised to 1, so the capital height is always
            // positive.
            if (capitalHeightShort <= 0)
            {
                capitalHeightShort = 1;
            }

            return capitalHeightShort;
        }

        private static void TraceTagWorkItem(PTagWorkItem tagWorkItem)
        {
            // The dump is built only at finer level; it parses the finished work item, so it shows
            // what RecoStar reads back rather than the Document objects as built.
            if (trace.IsFinerEnabled)
            {
                StringBuilder text = new StringBuilder();
                text.AppendLine("TagWorkItem:");

                using (DocumentParser parser = DocumentParser.LoadFromTagWorkItem(tagWorkItem))
                {
                    foreach (ReadAreaParser readArea in parser.ReadAreas)
                    {
                        text.AppendLine("  ReadArea.Geometry: " + TraceGeometry(readArea.Geometry));

                        foreach (TextLineParser textLine in readArea.TextLines)
                        {
                            text.AppendLine("    TextLine.Geometry: " + TraceGeometry(textLine.Geometry));
                            text.AppendLine("    TextLine.BestString: " + textLine.BestString);

                            foreach (TextLineSegmentParser textLineSegment in textLine.TextLineSegments)
                            {
                                text.AppendLine("    TextLineSegment.Geometry: " + TraceGeometry(textLineSegment.Geometry));
                                text.AppendLine("    TextLineSegment.CapitalHeightGeometry: " + TraceGeometry(textLineSegment.CapitalHeightGeometry));
                                text.AppendLine("    TextLineSegment.CapitalHeight: " + textLineSegment.CapitalHeight);

                                foreach (WordParser word in textLineSegment.Words)
                                {
                                    text.AppendLine("      Word.Geometry: " + TraceGeometry(word.Geometry));
                                    text.AppendLine("      Word.BestWordString: " + word.BestWordString);
                                }
                            }
                        }
                    }
                }

                trace.WriteFiner(text);
            }
        }
        private static string TraceGeometry(RecoStar.Result.Parser.Geometry geometry)
        {
            // Every geometry is cast to Parallelogram; a geometry of any other type would throw
            // InvalidCastException here.
            return string.Format("{0}, {1}, {2}, {3}, {4}, {5}",
                ((Parallelogram)geometry).Position.X,
                ((Parallelogram)geometry).Position.Y,
                ((Parallelogram)geometry).Horizontal.X,
                ((Parallelogram)geometry).Horizontal.Y,
                ((Parallelogram)geometry).Vertical.X,
                ((Parallelogram)geometry).Vertical.Y);
        }
    }
}
