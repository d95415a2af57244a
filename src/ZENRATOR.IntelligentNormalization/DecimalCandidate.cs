/*
 * Wraps a number found on a page together with its format, zone and page, and groups such numbers
 * by right edge to find vertically nearby numbers in the same column. CreateIfDecimal builds a
 * candidate from a fulltext XML node's "value" and "box" children and keeps it only if
 * DecimalNormalizer classifies it as a number. DecimalCandidateStore then keys the candidates by
 * PositionRight for GetNeighbours.
 */
using DrabeTix.Diagnostics.Tracing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;

namespace ZENRATOR.IntelligentNormalization
{
  /// <summary>
  /// Candidate representing a decimal number found on a document.
  /// </summary>
  public class DecimalCandidate
  {
    public DecimalCandidate(string value, Rectangle zone, int page)
    {
      Value = value;
      Zone = zone;
      Page = page;
      Format = DecimalNormalizer.Classify(Value);
    }

    /// <summary>
    /// Value-only candidates get an empty zone and page -1.
    /// </summary>
    public DecimalCandidate(string value) : this(value, Rectangle.Empty, -1)
    {
    }

    public static DecimalCandidate CreateIfDecimal(XmlNode fulltextNode, int page)
    {
      var valueNode = fulltextNode.SelectSingleNode("value");
      var fullTextCandidate = new DecimalCandidate(valueNode?.InnerText); // employ DecimalNormalizer
      if (fullTextCandidate.Format != DecimalFormat.none)
      {
        fullTextCandidate.Zone = GetGeometry(fulltextNode);
        fullTextCandidate.Page = page;
        return fullTextCandidate;
      }
      return null;
    }

    public string Value { get; private set; }
    public Rectangle Zone { get; private set; }
    public int Page { get; private set; }
    public DecimalFormat Format { get; private set; }

    /// <summary>
    /// Folds page and right edge into one key; e.g. page 2 with Right 1530 gives 2001530. Keys stay
    /// distinct across pages while Right is below 1,000,000.
    /// </summary>
    public int PositionRight { get { return (Page * 1000000) + Zone.Right; } }

    public bool ShouldUpgrade { get; set; }

    public void Upgrade()
    {
      if (ShouldUpgrade)
      {
        // upgrade xcxxx to xcxxxcxxx and xdxxx to xdxxxdxxx
        if (Format == DecimalFormat.xcxxx)
        {
          Format = DecimalFormat.xcxxxcxxx;
        }
        else if (Format == DecimalFormat.xdxxx)
        {
          Format = DecimalFormat.xdxxxdxxx;
        }
      }
    }

    /// <summary>
    /// Expects four space-separated integers, read as x, y, width and height. Any other part count
    /// or a missing box gives Rectangle.Empty, while non-numeric parts throw.
    /// </summary>
    public static Rectangle GetGeometry(XmlNode fulltextNode)
    {
      var box = fulltextNode.SelectSingleNode("box");
      if (box != null)
      {
        var parts = box.InnerText.Split(new char[] { ' ' });
        if (parts.Length == 4)
        {
          var bounds = new Rectangle(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), int.Parse(parts[3]));
          return bounds;
        }
      }
      return Rectangle.Empty;
    }

    public override string ToString()
    {
      return Value;
    }
  }

  public class DecimalCandidateStore
  {
    private readonly Dictionary<int, List<DecimalCandidate>> dictionary; // position (pseudo) key, candidate value

    public DecimalCandidateStore(DecimalCandidate[] decimals)
    {
      this.dictionary = new Dictionary<int, List<DecimalCandidate>>(); // store decimal numbers by position key
      foreach (var curCand in decimals)
      {
        // Candidates with an empty zone or a right edge below 1 are left out.
        if (curCand.Zone.Right >= 1) // right border, x-coordinate
        {
          if (this.dictionary.ContainsKey(curCand.PositionRight))
          {
            this.dictionary[curCand.PositionRight].Add(curCand);
          }
          else
          {
            var newList = new List<DecimalCandidate> { curCand };
            this.dictionary.Add(curCand.PositionRight, newList);
          }
        }
      }
    }

    /// <summary>
    /// Collects candidates whose right edge lies within one unit of cand's on the same page, drops
    /// cand itself by reference, and keeps those overlapping a band 200 units above and below it.
    /// For example, Top 1000 and Bottom 1040 keep neighbours with Bottom above 800 and Top below
    /// 1240.
    /// </summary>
    public DecimalCandidate[] GetNeighbours(DecimalCandidate cand)
    {
      var list = new List<DecimalCandidate>();
      for (int i = cand.PositionRight - 1; i <= cand.PositionRight + 1; ++i)
      {
        if (this.dictionary.ContainsKey(i))
        {
          list.AddRange(this.dictionary[i]);
        }
      }
      list = list.Where(x => x != cand).ToList(); // remove current candidate

      // find neighbours in vertical range
      list = list.Where(x => x.Zone.Bottom > cand.Zone.Top - 200 && x.Zone.Top < cand.Zone.Bottom + 200).ToList();

      return list.ToArray();
    }
  }
}
