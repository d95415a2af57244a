/*
 * Builds fulltext content from an extraction result XML together with an array of character zones
 * that stays aligned with it. ContentFromDrabeTixExtractionXmlDocument walks
 * ocr/characterdetails/line/geoword/logword/char and writes one character and one Rectangle per
 * char node. Word gaps and line ends get empty zones of their own. The finished array is appended
 * to documentRectangles and the text becomes content.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Drawing;
using System.Globalization;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Rules.DataTypeLocator
{
  public class DrabeTixFulltextData : FulltextData
  {
    static readonly ITrace tr = TraceManager.GetTracer(typeof(DrabeTixFulltextData));

    /// <summary>
    ///Loads the content using DrabeTix Extraction XmlDocument object.
    /// </summary>
    /// <param name="xmlDocument">The DrabeTix Extraction xml document to load the content from.</param>
    public void LoadContentFromDrabeTixExtractionXmlDocument(XmlDocument xmlDocument)
    {
      // Clear runs before the content is rebuilt, because building the content also appends a zone
      // array to documentRectangles.
      this.Clear();
      this.content = ContentFromDrabeTixExtractionXmlDocument(xmlDocument);
    }

    protected string ContentFromDrabeTixExtractionXmlDocument(XmlDocument xmlDocument)
    {
      XmlNode ocr = xmlDocument.SelectSingleNode(@"/drabetix/result/belravel/ocr");
      // Without an ocr node an error is traced and an empty string is returned, and no zone array
      // is added.
      if (ocr == null)
      {
        tr.WriteError("No fulltext is available in file DrabeTixExtraction result-xml document. Please enable the project setting 'Create page data' in your proceeding Capture Document Extraction project.");
        return "";
      }

      // The capacity comes from the ocr value text length plus two and is only an allocation hint.
      int capacity = ocr.SelectSingleNode("value").InnerText.Length + 2;
      List<Rectangle> zones = new List<Rectangle>();
      zones.Capacity = capacity;
      System.IO.StringWriter sw = new System.IO.StringWriter(CultureInfo.InvariantCulture);
      foreach (XmlNode ocrLine in ocr.SelectNodes("characterdetails/line"))
      {
        XmlNodeList ocrWords = ocrLine.SelectNodes("geoword");
        for (int i = 0; i < ocrWords.Count; ++i)
        {
          XmlNode ocrWord = ocrWords[i];
          foreach (XmlNode ocrChar in ocrWord.SelectNodes("logword/char"))
          {
            int choice1 = 0;
            string choices = ocrChar.SelectSingleNode("choices").InnerText;
            string[] keyChars = choices.Split(' ');
            // A choices text with no space gives one element and writes "?"; otherwise element 1
            // is the written character and element 2 is parsed as a number.
            if (keyChars.Length == 1)
              sw.Write("?");
            else
            {
              // An empty first choice writes "?" as a placeholder so that its zone stays aligned
              // with the text.
              if (keyChars[1].Length > 0)
              {
                sw.Write(keyChars[1]);
                choice1 = int.Parse(keyChars[2]);
              }
              else
                sw.Write("?");
            }

            // The box text holds four space-separated integers, used as x, y, width and height.
            string[] box = ocrChar.SelectSingleNode("box").InnerText.Split(' ');
            zones.Add(new Rectangle(int.Parse(box[0], CultureInfo.InvariantCulture), int.Parse(box[1], CultureInfo.InvariantCulture), int.Parse(box[2], CultureInfo.InvariantCulture), int.Parse(box[3], CultureInfo.InvariantCulture)));
          }
          // Between words one space and one empty zone are written; after a line's last word,
          // WriteLine is called and two empty zones stand for the line break.
          if (i + 1 < ocrWords.Count)
          {
            zones.Add(Rectangle.Empty);
            sw.Write(" ");
          }
          else
          {
            zones.Add(Rectangle.Empty);
            zones.Add(Rectangle.Empty);
            sw.WriteLine();
          }
        }
      }
      documentRectangles.Add(zones.ToArray());

      return sw.ToString();
    }
  }

}
