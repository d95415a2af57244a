/*
 * Turns a result XML document into smaller UTF-8 XML streams and a set of metadata values.
 * ReadLines walks the characterdetails lines and writes one line element per line, with box, value
 * and confidence attributes, then a word element per geoword and a char element per char inside
 * it. ReadDataTypes copies each accepted child of the index element into a datatype element that
 * holds a single word, and goes one level deeper into alternatives. Each Stream overload rewinds
 * its input to zero before loading, and each returned MemoryStream is rewound to zero so the
 * caller can read it at once.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using BELRAVEL.Data.Xml.Document;


namespace BELRAVEL.Data.Provider.Converter.DrabeTix
{
	/// <summary>
	/// The class keeps no fields, so one instance can serve any number of calls.
	/// </summary>
	internal class DrabeTixResultReader
  {
    #region Public methods
    public MemoryStream ReadLines(Stream stream, out Encoding encoding)
    {
      XmlDocument doc = new XmlDocument();
      stream.Flush();
      stream.Position = 0;
      doc.Load(stream);
      return ReadLines(doc, out encoding);
    }
   
    public MemoryStream ReadLines(XmlDocument document, out Encoding encoding)
    {
      // The out encoding matches the utf-8 declaration written just below, so callers decode the
      // returned bytes the same way the declaration states.
      encoding = new UTF8Encoding();
      XmlDocument outDoc = new XmlDocument();
      outDoc.AppendChild(outDoc.CreateProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\""));

      XmlElement lines = outDoc.CreateElement("lines");
      outDoc.AppendChild(lines);

      // When this path is missing, the result is still a valid document holding an empty lines
      // element rather than an error.
      XmlElement details = (XmlElement)document.SelectSingleNode("./drabetix/result/belravel/ocr/characterdetails");
      if (details != null)
      {
        foreach (XmlElement el in details.SelectNodes("./line"))
        {
          XmlElement lineNode = outDoc.CreateElement("line");
          lines.AppendChild(lineNode);
          // Attributes go on in the order box, value, confidence, and word children follow them.
          WriteBoxAndValue(el, lineNode);
          WriteConfidence(el, lineNode);
          WriteWords(el, lineNode);
        }
      }
      
      MemoryStream stream = new MemoryStream();
      outDoc.Save(stream);
      stream.Position = 0;
      return stream;
    }

    public MemoryStream ReadDataTypes(Stream stream, out Encoding encoding)
    {
      XmlDocument doc = new XmlDocument();
      stream.Flush();
      stream.Position = 0;
      doc.Load(stream);
      return ReadDataTypes(doc, out encoding);
    }

    public MemoryStream ReadDataTypes(XmlDocument document, out Encoding encoding)
    {
      encoding = new UTF8Encoding();
      XmlDocument outDoc = new XmlDocument();
      outDoc.AppendChild(outDoc.CreateProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\""));

      XmlElement dataTypes = outDoc.CreateElement("datatypes");
      outDoc.AppendChild(dataTypes);

      XmlElement index = (XmlElement)document.SelectSingleNode("./drabetix/result/index");
      if (index != null)
      {
        CollectDataTypes(outDoc, index, false, null);
      }
      
      MemoryStream stream = new MemoryStream();
      outDoc.Save(stream);
      stream.Position = 0;
      return stream;
    }
    #endregion

    internal TextMeta GetMetaInformation(MemoryStream decrypted)
    {
      // load document from stream
      XmlDocument doc = new XmlDocument();
      // The caller's stream is rewound here and is left at its end after loading.
      decrypted.Flush();
      decrypted.Position = 0;
      doc.Load(decrypted);

      TextMeta ret = new TextMeta();
      SetMetaValue(ret, "DrabeTix.Extraction.TypePath", doc, "/drabetix/result/classify/foundtypepath");
      SetMetaValue(ret, "DrabeTix.Extraction.TypeState", doc, "/drabetix/result/classify/state");
      SetMetaValue(ret, "DrabeTix.Extraction.Class", doc, "/drabetix/result/classify/foundclass");
      SetMetaValue(ret, "DrabeTix.Extraction.ClassState", doc, "/drabetix/result/index/state");
      return ret;
    }

    private void SetMetaValue(TextMeta textMeta, string name, XmlDocument document, string xPath)
    {
      // A missing node or empty text leaves the key unset on the TextMeta rather than storing an
      // empty value.
      XmlNode typePath = document.SelectSingleNode(xPath);
      if ((typePath != null) && !string.IsNullOrEmpty(typePath.InnerText))
      {
        textMeta.SetValue(name, typePath.InnerText);
      }
    }

    /// <summary>
    /// A child is kept only if it is not itself named state, has a state of exactly ok, a name
    /// node, and non-empty value and box nodes. Text or comment nodes among the children have no
    /// state child, so they are skipped before the cast to XmlElement. When name is non-empty it
    /// replaces the child's own name, so alternatives carry their parent's name.
    /// </summary>
    private void CollectDataTypes(XmlDocument outDocument, XmlElement parent, bool alternatives, string name)
    {
      foreach (XmlNode datatype in parent.ChildNodes)
      {
        if (datatype.Name == "state")
          continue;

        XmlNode state = datatype.SelectSingleNode("./state");
        if ((state == null) || (state.InnerText != "ok"))
          continue;

        XmlNode datatypeName = datatype.SelectSingleNode("./name");
        if (datatypeName == null)
          continue;

        XmlNode value = datatype.SelectSingleNode("./value");
        if ((value == null) || (value.InnerText == string.Empty))
          continue;

        XmlNode box = datatype.SelectSingleNode("./box");
        if ((box == null) || (box.InnerText == string.Empty))
          continue;

        // Every entry, alternatives included, is appended to the root datatypes element, so the
        // output is flat and alternatives follow right after their parent. For example, a Date
        // entry with two accepted alternatives gives three datatype elements named Date, and only
        // the last two carry alternative="1".
        XmlElement outRoot = outDocument.DocumentElement;

        XmlElement el = outDocument.CreateElement("datatype");
        XmlAttribute attributeName = outDocument.CreateAttribute("name");
        attributeName.Value = string.IsNullOrEmpty(name) ? datatypeName.InnerText : name;
        el.Attributes.Append(attributeName);
        outRoot.AppendChild(el);

        XmlElement words = outDocument.CreateElement("words");
        el.AppendChild(words);

        XmlElement word = outDocument.CreateElement("word");
        WriteBoxAndValue((XmlElement)datatype, word);
        words.AppendChild(word);

        WriteConfidence((XmlElement)datatype, word);
        
        // Inside alternatives no further recursion happens, so nesting never goes deeper than one
        // level.
        if (alternatives)
        {
          WriteAttribute(word, "alternative", "1");
        }
        else
        {
          // The descendant axis finds an alternatives element at any depth, and only the first
          // match is used.
          XmlNode childAlternatives = datatype.SelectSingleNode(".//alternatives");
          // Collect all child (alternatives) data types
          if (childAlternatives != null)
          {
            CollectDataTypes(outDocument, (XmlElement)childAlternatives, true, attributeName.Value);
          }
        }
      }
    }

    private void WriteWords(XmlElement elLine, XmlElement lineNode)
    {
      foreach (XmlElement el in elLine.SelectNodes("./geoword"))
      {
        XmlElement wordNode = lineNode.OwnerDocument.CreateElement("word");
        lineNode.AppendChild(wordNode);
        WriteBoxAndValue(el, wordNode);
        WriteCharacters(el, wordNode);
        WriteConfidence(el, wordNode);
      }
    }

    private void WriteCharacters(XmlElement elGeoWord, XmlElement wordNode)
    {
      // The descendant axis picks up char elements at any depth below the geoword, not only direct
      // children.
      foreach (XmlElement elCharacter in elGeoWord.SelectNodes(".//char"))
      {
        XmlElement charNode = wordNode.OwnerDocument.CreateElement("char");
        wordNode.AppendChild(charNode);

        WriteChar(elCharacter, charNode);
        WriteBox(elCharacter, charNode);
        WriteConfidence(elCharacter, charNode);
      }
    }

    private void WriteBoxAndValue(XmlElement el, XmlElement node)
    {
      WriteBox(el, node);
      WriteValue(el, node);
    }

    private void WriteValue(XmlElement el, XmlElement node)
    {
      WriteInnerText(el, node, "./value", "value");
    }

    private void WriteBox(XmlElement el, XmlElement node)
    {
      WriteInnerText(el, node, "./box", "box");
    }

    private void WriteInnerText(XmlElement el, XmlElement node, string xpath, string attributeName)
    {
      XmlElement elValue = (XmlElement)el.SelectSingleNode(xpath);
      if (elValue != null)
      {
        WriteAttribute(node, attributeName, elValue.InnerText);
      }
    }

    private void WriteChar(XmlElement elCharacter, XmlElement node)
    {
      // The char value is the token at index 1 of the space-separated choices, and confidence
      // falls back to index 2. For choices "x A 87", value is A and confidence is 87.
      WriteAttribute(node, "value", GetChoiceValue(elCharacter, 1));
    }

    private static void WriteAttribute(XmlElement node, string name, string value)
    {
      // A null or empty value adds no attribute, so absent source nodes simply leave the attribute
      // out.
      if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(name))
      {
        XmlAttribute attribute = node.OwnerDocument.CreateAttribute(name);
        attribute.Value = value;
        node.Attributes.Append(attribute);
      }
    }

    private void WriteConfidence(XmlElement el, XmlElement node)
    {
      string confidence = null;
      XmlElement elConf = (XmlElement)el.SelectSingleNode("./confidence");
      if (elConf != null)
      {
        confidence = elConf.InnerText;
      }
      // The choices fallback is used only when the confidence node is absent or its text is empty.
      if (string.IsNullOrEmpty(confidence))
      {
        confidence = GetChoiceValue(el, 2);
      }
      
      if(!string.IsNullOrEmpty(confidence))
      {
        long result = 0;
        // The text must parse as a long under the invariant culture, or no attribute is written.
        // When it does parse, the original string is stored, not the parsed number.
        if (long.TryParse(confidence, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
        {
          XmlAttribute attribute = node.OwnerDocument.CreateAttribute("confidence");
          attribute.Value = confidence;
          node.Attributes.Append(attribute);
        }
      }
    }

    private string GetChoiceValue(XmlElement el, int part)
    {
      XmlElement elChar = (XmlElement)el.SelectSingleNode("./choices");
      if (elChar == null)
      {
        return null;
      }
      string choices = elChar.InnerText;
      if(string.IsNullOrEmpty(choices))
        return null;

      // Splitting on single spaces turns a double space into an empty token. The callers then drop
      // an empty token just as they drop a null.
      string[] parts = choices.Split(new char[] { ' ' });
      // If there are too few tokens the method returns null, for example part 2 of "x A".
      if (part >= parts.Length)
      {
        return null;
      }
      return parts[part];
    }
  }
}
