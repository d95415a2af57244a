/*
 * Holds a page's text as lines of words of characters, loaded from XML, with hit-testing by point
 * and by rectangle. FromXml(string) decodes Base64 text, passes it to Crypter.Decrypt and parses
 * the result. FromXml(XmlElement) reads line, word and char elements with their box, value and
 * confidence attributes. Point lookups first pick the lines whose border-grown box contains the
 * point, then search the words inside them in list order.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;

using BELRAVEL.Data.Crypt;

namespace BELRAVEL.Data.Paragraphs.Text
{
  using Point = System.Drawing.Point;
  using Rectangle = System.Drawing.Rectangle;
  /// <summary>
  /// Container for Lines.
  /// </summary>
  internal class Lines: List<Line>
  {
    public Lines()
    {
    }

    private bool Intersects(System.Drawing.Rectangle box, Rectangle with)
    {
      return box.IntersectsWith(with);
    }

    public List<IParagraph> TextsFromBox(Rectangle box, bool exact)
    {
      List<IParagraph> result = new List<IParagraph>();

      // Words are tested only inside lines that intersect the box. With exact set, individual
      // characters are picked; otherwise whole words are returned.
      foreach (Line line in this)
      {
        if (Intersects(line.Box, box))
        {
          foreach (Word word in line.Words)
          {
            if (Intersects(word.Box, box))
            {
              result.Add(word.TextFromBox(box, exact));
            }
          }
        }
      }

      // No hit gives null rather than an empty list.
      if (!result.Any())
        return null;

      return result;
    }

    public Paragraph TextFromPoint(Point point, int border)
    {
      Word word = WordFromPoint(point, border);

      if (word == null)
        return null;

      Paragraph paragraph = new Paragraph(word);

      return paragraph;
    }

    /// <summary>
    /// Find the first line that contains the given point.
    /// </summary>
    public Line LineFromPoint(Point point, int border)
    {
      foreach (Line line in this)
      {
        if (line.ContainsPoint(point, border))
        {
          return line;
        }
      }
      return null;
    }

    public List<Line> LinesFromPoint(Point point, int border)
    {
      List<Line> linesInContactWithPoint = new List<Line>();

      foreach (Line line in this)
      {
        if (line.ContainsPoint(point, border))
        {
          linesInContactWithPoint.Add(line);
        }
      }

      return linesInContactWithPoint;
    }

    /// <summary>
    /// Find the first word that contains the given the point.
    /// </summary>
    public Word WordFromPoint(Point point, int border)
    {
      // Several lines may contain the point when boxes overlap or the border grows them. The first
      // line whose own word lookup returns a word wins.
      List<Line> linesInContactWithPoint = LinesFromPoint(point, border);

      if (linesInContactWithPoint == null)
        return null;

      foreach (Line line in linesInContactWithPoint)
      {
        Word Word = line.Words.WordFromPoint(point, border);

        // if a word box was found, return the word
        // otherwise try to find the word box in the next line ...
        if (Word != null)
        {
          return Word;
        }
      }
      return null;
    }

    /// <summary>
    /// Find the first character that contains the given the point.
    /// </summary>
    public Character CharacterFromPoint(Point point)
    {
      // No border grows the boxes here, and the character box must then contain the point itself.
      Word Word = WordFromPoint(point, 0);

      if (Word == null)
      {
        return null;
      }

      return Word.Characters.CharacterFromPoint(point);
    }

    /// <summary>
    /// Create 'Lines' from Xml - without locking.
    /// The caller has to ensure that no changes are made during runtime.
    /// </summary>
    public static Lines FromXml(string xml)
    {
      if (xml == null)
        return null;

      XmlDocument xmlDocument = new XmlDocument();
      xmlDocument.XmlResolver = null;

      MemoryStream inStream = new MemoryStream(Convert.FromBase64String(xml));
      uint length = (uint)inStream.Length;

      MemoryStream stream = Crypter.Decrypt(inStream, ref length);

      // A null decryption result gives an empty collection, whereas null input gives null.
      if (stream == null)
      {
        return new Lines();
      }

      xmlDocument.Load(stream);

      return FromXml(xmlDocument.DocumentElement);
    }

    public static Lines FromXml(XmlElement element)
    {
      string attributeConfidence = "confidence";

      Lines result = new Lines();

      // A running word counter across all lines, starting at 0 and stored as each word's
      // PositionInFulltext. The second line's first word continues after the first line's last
      // word.
      int wordId = 0;

      foreach (XmlNode nodeLine in element.ChildNodes)
      {
        if (nodeLine.NodeType != XmlNodeType.Element)
          continue;

        XmlElement xmlLine = (XmlElement)nodeLine;

        // Nodes that are not the expected element at their level are skipped.
        if (xmlLine.Name != "line")
          continue;

        string strLineBox = xmlLine.GetAttribute("box");

        // A missing box attribute reads as an empty string, which FromString rejects.
        Line line = new Line(xmlLine.GetAttribute("value"), FromString(strLineBox));

        result.Add(line);

        line.Confidence = Lines.ConfidenceFromString(xmlLine.GetAttribute(attributeConfidence));

        foreach (XmlNode nodeElement in xmlLine.ChildNodes)
        {
          if (nodeElement.NodeType != XmlNodeType.Element)
            continue;

          XmlElement xmlWord = (XmlElement)nodeElement;

          if (xmlWord.Name != "word")
            continue;

          string strWordBox = xmlWord.GetAttribute("box");
          string strWord = xmlWord.GetAttribute("value");

          Word Word = new Word(line, strWord, FromString(strWordBox), wordId++);

          line.Words.Add(Word);

          Word.Confidence = Lines.ConfidenceFromString(xmlWord.GetAttribute(attributeConfidence));

          foreach (XmlNode nodeChar in xmlWord.ChildNodes)
          {
            if (nodeChar.NodeType != XmlNodeType.Element)
              continue;

            XmlElement xmlChar = (XmlElement)nodeChar;

            if (xmlChar.Name != "char")
              continue;

            string strCharBox = xmlChar.GetAttribute("box");

            Character character = new Character(xmlChar.GetAttribute("value"), FromString(strCharBox));

            Word.Characters.Add(character);

            character.Confidence = Lines.ConfidenceFromString(xmlChar.GetAttribute(attributeConfidence));
          }
        }
      }

      return result;
    }

    public static System.Drawing.Rectangle FromString(string Box)
    {
      char[] seperators = new char[] { ' ' };
      // Splits on single spaces into X, Y, width and height, so "10 20 30 40" gives a rectangle at
      // 10,20 sized 30 by 40. A doubled space produces an extra empty part and fails the count
      // check.
      string[] values = Box.Split(seperators);

      if (values.Length != 4)
      {
        throw new ArgumentException("Invalid xml format: box type.", Box);
      }

      return new System.Drawing.Rectangle(Convert.ToInt32(values[0]), Convert.ToInt32(values[1]), Convert.ToInt32(values[2]), Convert.ToInt32(values[3]));
    }

    /// <summary>
    /// -1 marks a missing confidence, matching the TextBox default.
    /// </summary>
    public static int ConfidenceFromString(string value)
    {
      if (String.IsNullOrEmpty(value))
      {
        return -1;
      }

      int confidence = -1;

      if (Int32.TryParse(value, out confidence))
      {
        return confidence;
      }

      // Non-integer text is read as a float in invariant culture and truncated toward zero, so
      // "87.9" gives 87. Non-numeric text makes Convert.ToSingle throw.
      return (int)Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
    }
  }
}
