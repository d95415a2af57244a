/*
 * Collects highlight boxes for a set of data types on one page. Regular-expression types are
 * matched against the flattened text of a DataTypeSource, and each match is mapped back to a
 * rectangle by uniting the boxes of the source characters at the matched indexes. Proposal types
 * instead take ready-made boxes from the page's proposal data. The nested ProposalReader decodes
 * that data for the page before any type is added. All results gather in one list exposed by
 * TextBoxes.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Collections.Generic;
using System.Text.RegularExpressions;

// external
using BELRAVEL.Data.Xml.Configuration;

// internal
using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Data.Paragraphs.Text;
using BELRAVEL.Data.Crypt;

namespace BELRAVEL.Data.Paragraphs.DataTypes
{
  using Rectangle = System.Drawing.Rectangle;
  using Character = BELRAVEL.Data.Paragraphs.Text.Character;
  internal class DataTypeResult
  {
    protected List<TextBox> textBoxes = new List<TextBox>();

    private readonly ProposalReader proposalReader = new ProposalReader();

    public DataTypeResult(IField field, Page page, DataTypeSource source)
    {
      // The reader must be filled before the loop, because proposal types look their boxes up in
      // it.
      this.proposalReader.Read(page);

      foreach (IDataType datatype in field.DataTypes)
      {
        Add(datatype, source);
      }
    }

    public DataTypeResult(Page page, DataTypeSource source, IDataType[] datatypes)
    {
      this.proposalReader.Read(page);

      foreach (IDataType datatype in datatypes)
      {
        Add(datatype, source);
      }
    }

    public List<TextBox> TextBoxes
    {
      get
      {
        return this.textBoxes;
      }
    }

    protected void Add(IDataType datatype, DataTypeSource source)
    {
      // The three checks are separate ifs, so a type implementing more than one interface
      // contributes results from each.
      if (datatype is IRegularExpressionDataType)
      {
        Add((IRegularExpressionDataType)datatype, source);
      }
      if (datatype is IProposalDataType)
      {
        foreach (string name in ((IProposalDataType)datatype).Names)
        {
          // Null means the proposal data held no usable word for this name.
          List<TextBox> textBoxes = this.proposalReader.TextBoxes(name);

          if (textBoxes != null)
          {
            foreach (TextBox textBox in textBoxes)
            {
              this.textBoxes.Add(textBox);
            }
          }
        }
      }
      // Only inner regular-expression types are used, and any other inner type is ignored. With
      // FirstOf set, the loop stops at the first inner expression that matched at least once, so
      // later alternatives add nothing.
      if (datatype is ICompositeDataType)
      {
        ICompositeDataType compositeDataType = (ICompositeDataType)datatype;

        foreach (IDataType innerDataType in compositeDataType.DataTypes)
        {
          if (innerDataType is IRegularExpressionDataType)
          {
            if (Add((IRegularExpressionDataType)innerDataType, source))
            {
              if (compositeDataType.FirstOf)
              {
                break;
              }
            }
          }
        }
      }

    }

    private bool Add(IRegularExpressionDataType regexManifest, DataTypeSource source)
    {
      Regex regex = new Regex(regexManifest.Expression, RegexOptions.Singleline | RegexOptions.Multiline);
      MatchCollection matches = regex.Matches(source.FullText);

      for (int i = 0; i < matches.Count; i++)
      {
        Add(regexManifest, matches[i], source);
      }
      return (matches.Count > 0);
    }

    protected void Add(IRegularExpressionDataType regexManifest, Match match, DataTypeSource source)
    {
      string text = match.Value;

      // An output format rewrites the match through substitution syntax such as "$2-$1". A result
      // that becomes empty yields no box.
      if (regexManifest.OutputFormat.Length > 0)
      {
        text = match.Result(regexManifest.OutputFormat);
      }

      if (text.Length == 0)
      {
        return;
      }

      string strHightlightFormat = regexManifest.HighlightFormat;

      // HighlightFormat lists groups separated by whitespace or commas, and each successful group
      // gives its own box carrying the full output text. For "1, year", group 1 is taken by number
      // and "year" by name, giving up to two boxes.
      if (strHightlightFormat != null)
      {
        Regex regex = new Regex(@"[^\s,]+", RegexOptions.Singleline | RegexOptions.Multiline);
        MatchCollection matches = regex.Matches(strHightlightFormat);

        for (int i = 0; i < matches.Count; i++)
        {
          System.Drawing.Rectangle boundry = System.Drawing.Rectangle.Empty;

          string value = matches[i].Value;

          try
          {
            // Convert.ToInt32 throws FormatException for a non-numeric token, which sends that
            // token to the lookup by name below.
            int index = Convert.ToInt32(value);
            Group captureGroup = match.Groups[index];

            if (captureGroup.Success)
            {
              boundry = Combine(captureGroup, source, boundry);
            }
          }
          catch (FormatException)
          {
            Group captureGroup = match.Groups[value];

            if (captureGroup.Success)
            {
              boundry = Combine(captureGroup, source, boundry);
            }
          }

          // An empty rectangle means the group failed or covered only padding characters with
          // empty boxes, so nothing is added.
          if (boundry != System.Drawing.Rectangle.Empty)
          {
            this.textBoxes.Add(new TextBox(text, boundry));
          }
        }
      }
      else
      {
        System.Drawing.Rectangle boundry = System.Drawing.Rectangle.Empty;

        this.textBoxes.Add(new TextBox(text, Combine(match, source, boundry)));
      }
    }

    protected Rectangle Combine(Group match, DataTypeSource source, Rectangle box)
    {
      // Match indexes are positions in FullText and stay valid character indexes, because the
      // source keeps one character entry per text character. For example, a match at 4 with length
      // 3 unites the boxes of characters 4, 5 and 6.
      for (int i = match.Index + match.Length, index = match.Index; index < i; index++)
      {
        Character character = source.GetCharacter(index);

        box = CombineBox(box, character.Box);
      }
      return box;
    }

    protected Rectangle CombineBox(Rectangle box, Rectangle matchbox)
    {
      // Empty boxes, such as those of padding spaces, are skipped. The first real box is taken as
      // it is, since a union with Rectangle.Empty would stretch to the origin.
      if (matchbox.Equals(Rectangle.Empty))
      {
        return box;
      }
      if (box.Equals(Rectangle.Empty))
      {
        return matchbox;
      }
      else
      {
        return System.Drawing.Rectangle.Union(box, matchbox);
      }
    }

    /// <summary>
    /// Caches the proposal words of one page, grouped by datatype name; reading the same page id
    /// again keeps the cache, and a null page empties it.
    /// </summary>
    private class ProposalReader
    {
      readonly Dictionary<string, List<TextBox>> textBoxes = new Dictionary<string, List<TextBox>>();

      private string lastPageId = string.Empty;

      public void Read(Page page)
      {
        if (page == null)
        {
          this.lastPageId = string.Empty;
          this.textBoxes.Clear();

          return;
        }

        if (page.Id == this.lastPageId)
          return;

        this.lastPageId = page.Id;
        this.textBoxes.Clear();

        // The data is Base64 text that is decoded and handed to Crypter.Decrypt. Missing data or a
        // null result leaves the cache empty.
        string data = page.Text.Proposal.Data;

        if (data == null)
          return;

        MemoryStream inStream = new MemoryStream(Convert.FromBase64String(data));

        uint length = (uint)inStream.Length;

        MemoryStream stream = Crypter.Decrypt(inStream, ref length);

        if (stream == null)
          return;

        XmlDocument xmlDocument = new XmlDocument();
        // With no resolver, loading does not fetch external resources.
        xmlDocument.XmlResolver = null;

        xmlDocument.Load(stream);

        if (xmlDocument.DocumentElement == null)
          return;

        foreach (XmlNode nodeDatatype in xmlDocument.DocumentElement.ChildNodes)
        {
          if (nodeDatatype.NodeType != XmlNodeType.Element)
            continue;

          XmlElement xmlDatatype = (XmlElement)nodeDatatype;

          if (xmlDatatype.Name != "datatype")
            continue;

          string name = xmlDatatype.GetAttribute("name");

          if (string.IsNullOrEmpty(name))
            continue;

          // Words anywhere below the datatype element count. A word needs both a box and a value,
          // and the box is parsed by Lines.FromString.
          foreach (XmlElement xmlWord in xmlDatatype.SelectNodes(".//word"))
          {
            string strWordBox = xmlWord.GetAttribute("box");

            if (string.IsNullOrEmpty(strWordBox))
              continue;

            string value = xmlWord.GetAttribute("value");

            if (string.IsNullOrEmpty(value))
              continue;

            List<TextBox> boxes;

            // A name's list is created only when its first valid word arrives, so a name without
            // such a word stays absent.
            if (this.textBoxes.ContainsKey(name))
            {
              boxes = this.textBoxes[name];
            }
            else
            {
              boxes = new List<TextBox>();
              this.textBoxes.Add(name, boxes);
            }

            Rectangle box = Lines.FromString(strWordBox);

            boxes.Add(new TextBox(value, box));
          }
        }
      }

      public List<TextBox> TextBoxes(string name)
      {
        // Returns the cached list itself, or null for an unknown name.
        if (this.textBoxes.ContainsKey(name))
        {
          return this.textBoxes[name];
        }

        return null;
      }
    }
  }
}
