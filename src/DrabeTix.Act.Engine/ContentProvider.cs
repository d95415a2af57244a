using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DrabeTix.Act.Core;
using DrabeTix.Art.Repository;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Act.Engine {

  /// <summary>
  /// The ContentProvider class provides methods for extracting ACT input (text) from 
  /// <see cref="DrabeTix.Data.Xml.Document"/>s and <see cref="DrabeTix.Data.Xml.ImageSource"/>s 
  /// via <see cref="ContentProvider.ContentFromFulltext()"/> methods.
  /// </summary>
  public class ContentProvider: IContentProvider
  {
    /// <summary>
    /// Collects one OCR quality value per qualifying line during a single extraction; the median
    /// reported with the text is taken from this list, so it is reset at the start of each
    /// multi-page extraction.
    /// </summary>
    private List<int> ocrQualities;
    private static readonly ITrace trace = TraceManager.GetTracer(typeof(ContentProvider));
    private string actInputFieldName = "ACTInput";

    /// <summary>
    /// Initializes a new instance of the <see cref="ContentProvider"/> class.
    /// </summary>
    public ContentProvider() {
      ocrQualities = new List<int>();
    }

    /// <summary>
    /// Gets or sets the name of the act input field - see <see cref="ContentProvider.ContentFromFulltext(DrabeTix.Data.Xml.Document, int)"/>.
    /// </summary>
    /// <value>The name of the act input field.</value>
    /// <remarks>Default value is "ACTInput".</remarks>
    internal string ActInputFieldName {
      get { return actInputFieldName; }
      set { actInputFieldName = value; }
    }

    /// <summary>
    /// Gets a new instance of the ACT <see cref="IContentProvider"/>.
    /// </summary>
    /// <remarks>This should be the only way to instanciate a new IContentProvider.</remarks>
    public static IContentProvider GetContentProvider() {
      return new ContentProvider();
    }

    /// <summary>
    /// Gets the ACT input from <see cref="DrabeTix.Data.Xml.Document">Document</see> fulltext s.
    /// </summary>
    /// <param name="doc"><see cref="DrabeTix.Data.Xml.Document">Document</see> to retrieve the fulltext from.</param>
    /// <param name="stopReadingAfterPage">Count of documents' pages to read from.</param>
    /// <returns>Fulltext of the first 1..stopReadingAfterPage pages.</returns>
    /// <remarks>Extraneous whitespace (line feed, space) within the fulltext xml documents
    /// is skipped by <see cref="XmlNode.InnerText"/>.
    /// <para>If there is a field 'ACTInput' in node doc/drabetix_import, the contents of value/node is used as ACT input to avoid expensive parsing of the fulltext.</para>
    /// </remarks>
    public ClassificationInput ContentFromFulltext(Data.Xml.Document doc, int stopReadingAfterPage) {
      if (doc == null) {
        throw new ArgumentNullException("doc");
      }

      // When the import node carries this field, its "value" child is returned as the whole input
      // with no page limit and no quality median.
      if (doc.InnerXmlNode.SelectSingleNode(actInputFieldName) is XmlNode actInputNode) {
        // "ACTInput" field is present in document/drabetix_import: simply extract contents, don't parse fulltext
        return new ClassificationInput(actInputNode.SelectSingleNode("value").InnerText);
      }

      // Reset so qualities from a previous call on this instance do not leak into this document's
      // median.
      ocrQualities = new List<int>();
      int pageCounter = 0;

      StringBuilder fulltexts = new StringBuilder();
      Data.Xml.SourceCollection sources = doc.Sources;

      // Only image sources count toward the page limit; other source kinds are skipped without
      // being counted.
      foreach (Data.Xml.Source source in sources) {
        if (source is Data.Xml.ImageSource imageSource) {
          string fulltext = ContentFromFulltext(imageSource);
          fulltexts.Append(fulltext);
          pageCounter++;
          // With stopReadingAfterPage of 0 or less, the first image page is still read before this
          // check ends the loop.
          if (pageCounter >= stopReadingAfterPage) {
            break;
          }
        }
      }

      int ocrQualityMedian = GetOcrQualityMedian();
      return new ClassificationInput(fulltexts.ToString(), ocrQualityMedian);
    }

    /// <summary>
    /// Gets the content from <see cref="XmlDocument"/> results of DrabeTix Extraction.
    /// </summary>
    /// <param name="pages">Result xml documents of DOKudtarExtraction OCR.</param>
    /// <param name="zones">Zones to include from  result xml documents of DOKudtarExtraction OCR. (zone.Width/zone.Height == 0 -> include whole page).</param>
    /// <param name="stopReadingAfterPage">Count of documents' pages to read from.</param>
    /// <returns>Fulltext of the first 1..stopReadingAfterPage pages.</returns>
    public ClassificationInput ContentFromFulltext(XmlDocument[] pages, Rectangle[] zones, int stopReadingAfterPage) {
      // An empty zones array means whole pages; otherwise every page needs its own zone at the
      // same index.
      if (zones.Any() && pages.Length != zones.Length) {
        throw new ArgumentOutOfRangeException("GetFulltext: fulltexts and zones have different lengths.");
      }

      ocrQualities = new List<int>();
      StringBuilder fulltexts = new StringBuilder();

      for (int i = 0; i < pages.Length; i++) {
        Rectangle zone = (zones.Any() ? zones[i] : Rectangle.Empty);
        fulltexts.Append(ContentFromResultXmlDocument(pages[i], zone));
        // The check runs after appending, so pages 0..stopReadingAfterPage-1 are read; for example
        // a limit of 2 reads two pages.
        if (i + 1 >= stopReadingAfterPage) {
          break;
        }
      }

      int ocrQualityMedian = GetOcrQualityMedian();
      return new ClassificationInput(fulltexts.ToString(), ocrQualityMedian);
    }

    /// <summary>
    /// Gets the ACT input from an <see cref="DrabeTix.Data.Xml.ImageSource"/>'s fulltext.
    /// </summary>
    /// <param name="imageSource"><see cref="DrabeTix.Data.Xml.ImageSource">Imagesource</see> to retrieve the fulltext from.</param>
    public string ContentFromFulltext(Data.Xml.ImageSource imageSource) {
      if (imageSource == null) {
        throw new ArgumentNullException("imageSource");
      }

      string content = "";
      // A missing fulltext file or resource gives a null stream and an empty result rather than an
      // exception.
      using (Stream fulltextStream = GetFulltextStream(imageSource)) {
        if (fulltextStream != null) {
          XmlDocument xdoc = new XmlDocument();
          xdoc.Load(fulltextStream);
          content = ContentFromResultXmlDocument(xdoc);
        }
      }

      return content;
    }

    /// <summary>
    /// Retrievs the fulltext or its correspondant reduction from the fulltextStream according to the FulltextTypes.
    /// </summary>
    /// <param name="fulltextStream">A stream containing the fulltext xml document previously extracted from an <see cref="DrabeTix.Data.Xml.ImageSource"/>.</param>
    /// <param name="fulltextType">The FulltextType of the requested output.</param>
    /// <returns>fulltext or its correspondant reduction from the fulltextStream according to the FulltextTypes.</returns>
    public byte[] GetFulltextData(Stream fulltextStream, int fulltextType) {
      byte[] fulltextData = null;
      // Rewinds because the stream may already have been read; the stream must therefore be
      // seekable.
      fulltextStream.Position = 0;

      switch (fulltextType) {
        case (int)FulltextType.RawStream:
          fulltextData = new byte[fulltextStream.Length];
          int offset = 0;
          int read;
          while (offset < fulltextData.Length && (read = fulltextStream.Read(fulltextData, offset, fulltextData.Length - offset)) > 0) {
            offset += read;
          }
          break;

        case (int)FulltextType.Text: {
            XmlDocument xdoc = new XmlDocument();
            xdoc.Load(fulltextStream);
            string content = ContentFromResultXmlDocument(xdoc);

            UTF8Encoding enc = new UTF8Encoding();
            fulltextData = enc.GetBytes(content);
            break;
          }

        case (int)FulltextType.TextWithQualityByte: {
            XmlDocument xdoc = new XmlDocument();
            xdoc.Load(fulltextStream);
            ocrQualities = new List<int>();
            string content = ContentFromResultXmlDocument(xdoc);
            // The median is over this stream's lines only, and the cast keeps only the low 8 bits
            // of values above 255.
            byte ocrQuality = (byte)GetOcrQualityMedian();

            UTF8Encoding enc = new UTF8Encoding();
            fulltextData = new byte[enc.GetByteCount(content) + 1];
            // Layout: one quality byte, then the UTF-8 text with no terminator.
            fulltextData[0] = ocrQuality;
            enc.GetBytes(content, 0, content.Length, fulltextData, 1);
            break;
          }

        case (int)FulltextType.TextFromTextfileStream: {
            string content = ContentFromTextStream(fulltextStream);
            UTF8Encoding enc = new UTF8Encoding();
            fulltextData = new byte[enc.GetByteCount(content)];
            enc.GetBytes(content, 0, content.Length, fulltextData, 0);
            break;
          }
      }
      // An unknown fulltextType falls through the switch and returns null.
      return fulltextData;
    }

    /// <summary>
    /// Get imageSource orientation (if specified in fulltext file).
    /// </summary>
    /// <param name="source">Source.</param>
    public int GetImageSourceOrientation(Data.Xml.ImageSource source) {
      int orientation = 0;
      using (Stream fulltextStream = GetFulltextStream(source)) {
        if (fulltextStream != null) {
          using (StreamReader reader = new StreamReader(fulltextStream)) {
            string line;
            // Scans raw lines instead of parsing XML, so the open and close tags must sit on the
            // same line to be found.
            while ((line = reader.ReadLine()) != null) {
              const string orientationIndicator = "<orientation>";
              int startOri = line.IndexOf(orientationIndicator);
              int endOri = line.IndexOf("</orientation>");
              if (startOri >= 0 && endOri >= 0) {
                // A parsed value of 0 or below is returned unchanged; for example 90 becomes 270
                // and 0 stays 0.
                if (int.TryParse(line.Substring(startOri + orientationIndicator.Length, endOri - (startOri + orientationIndicator.Length)), NumberStyles.Any, CultureInfo.InvariantCulture, out orientation) && orientation > 0) {
                  //if orientation in fulltext xml is 90 then page should be rotated by 270 deg.
                  orientation = 360 - orientation;
                }
                break;
              }
            }
          }
        }
      }

      return orientation;
    }

    /// <summary>
    /// Embedded images look up a resource with the same id but an "xml" extension; external images
    /// resolve a file path. Returns null when neither exists; the caller owns and disposes the
    /// stream.
    /// </summary>
    public Stream GetFulltextStream(Data.Xml.ImageSource imageSource) {
      Stream fulltextStream = null;

      if (imageSource.IsEmbedded) {
        string fulltextResourceId = Path.ChangeExtension(imageSource.Resource.Id, "xml");
        Data.Xml.Resource resource = imageSource.OwnerDataPool.RootNode.Resources[fulltextResourceId];
        if (resource != null) {
          fulltextStream = new MemoryStream(resource.BinaryData);
        }
      }
      else {
        string fulltextFilePath = Path.GetFullPath(GetFulltextPath(imageSource));
        if (File.Exists(fulltextFilePath)) {
          fulltextStream = new FileStream(fulltextFilePath, FileMode.Open, FileAccess.Read);
        }
      }

      return fulltextStream;
    }

    // Calc median of ocrQqualities
    private int GetOcrQualityMedian() {
      int median = 0;
      if (ocrQualities.Count > 0) {
        ocrQualities.Sort();
        // Upper median for even counts: for qualities {40, 60, 70, 90}, index 2 gives 70. An empty
        // list gives 0. Sorting reorders the shared list in place.
        median = ocrQualities[ocrQualities.Count / 2];
      }
      return median;
    }

    /// <summary>
    /// Lines that are a single easily confused glyph, or consist only of '-', '.' and spaces, are
    /// kept out of the quality median. An empty line also returns false.
    /// </summary>
    private bool IsOcrQualityLine(string line) {
      // Take a line of text to use for quality determination
      switch (line) {
        case "I":
        case "1":
        case "l":
        case "|":
        case "?":
          return false;
        default:
          {
            var charArray = line.ToCharArray();
            for (int i = 0; i < charArray.Length; i++) {
              char c = charArray[i];
              if ("-. ".IndexOf(c) == -1) {
                return true;
              }
            }
          }

          return false;
      }
    }

    /// <summary>
    /// Gets the fulltext path according to the many variants of a page instance.
    /// </summary>
    private string GetFulltextPath(Data.Xml.ImageSource imageSource) {
      Data.Xml.PageInstance pageInstance = imageSource.PageInstance;
      string filename = "";

      if (pageInstance != null) {
        string variantName = Data.Xml.SourceInstance.DefaultVariantName_FullText;
        Data.Xml.FullTextVariantInstance fulltextVariantInstance = (Data.Xml.FullTextVariantInstance)pageInstance.Variants[variantName];
        if (fulltextVariantInstance != null) {
          filename = fulltextVariantInstance.Url;
        }
      }

      // Falls back to the image URL with an .xml extension when there is no page instance, no
      // fulltext variant, or an empty variant URL.
      if (filename.Length == 0) {
        filename = Path.ChangeExtension(imageSource.Url, ".xml");
      }

      return filename;
    }

    private string ContentFromResultXmlDocument(XmlDocument xdoc) {
      return ContentFromResultXmlDocument(xdoc, Rectangle.Empty);
    }

    // Get content from DrabeTixExtraction results xml document.
    // contentZone: page part to include: zone.Width/zone.Height == 0 -> include the whole page.
    private string ContentFromResultXmlDocument(XmlDocument xdoc, Rectangle contentZone) {
      // A result without OCR data yields empty text and adds no qualities.
      XmlNode ocrNode = xdoc.SelectSingleNode("/drabetix/result/belravel/ocr");
      if (ocrNode == null) {
        trace.WriteWarning("No fulltext is available in file DrabeTixExtraction result-xml document. Please enable the project setting 'Create Page Data' in your proceeding DrabeTix Extraction project.");
        return "";
      }

      XmlNodeList lineNodes = ocrNode.SelectNodes("line");
      string line;

      StringWriter fulltext = new StringWriter(CultureInfo.InvariantCulture);
      foreach (XmlNode lineNode in lineNodes) {
        // Lines without a parsable box get an empty rectangle, which does not intersect a zone, so
        // they are dropped whenever a zone is set.
        if (!contentZone.IsEmpty) {
          if (!GetBox(lineNode).IntersectsWith(contentZone)) {
            continue;
          }
        }
        line = lineNode.SelectSingleNode("value").InnerText;
        fulltext.WriteLine(line);

        if (IsOcrQualityLine(line)) {
          // Throws if a qualifying line has no numeric ocrquality child.
          int quality = int.Parse(lineNode.SelectSingleNode("ocrquality").InnerText);
          ocrQualities.Add(quality);
        }
      }

      return fulltext.ToString();
    }

    /// <summary>
    /// Takes the fulltext from a stream of an ASCII basic textfile.
    /// </summary>
    /// <param name="textStream">The text stream.</param>
    private string ContentFromTextStream(Stream textStream) {
      StringWriter fulltext = new StringWriter(CultureInfo.InvariantCulture);
      using (StreamReader sr = new StreamReader(textStream)) {
        string text = sr.ReadToEnd();
        fulltext.Write(text);
      }
      return fulltext.ToString();
    }

    private static Rectangle GetBox(XmlNode node) {
      XmlNode boxNode = node.SelectSingleNode("box");
      if (boxNode != null) {
        string boxString = boxNode.InnerText;
        if (!string.IsNullOrEmpty(boxString)) {
          // Expects exactly four space-separated integers, x y width height; any other shape gives
          // an empty box.
          string[] items = boxString.Split(' ');
          if (items.Length == 4) {
            return new Rectangle(int.Parse(items[0]), int.Parse(items[1]), int.Parse(items[2]), int.Parse(items[3]));
          }
        }
      }
      return Rectangle.Empty;
    }
  }
}
