/*
 * Builds and serializes a character trie of learned affixes, with a signed count on each node.
 * Deserialize parses "path▫count" entries separated by '●' and trims them to at most 200 via
 * Cleanup. InsertAffix then threads each entry down from a root whose char is '\0', creating
 * zero-count intermediate nodes as needed. Serialize walks the trie depth-first and writes back
 * only nodes with a nonzero count, so intermediate nodes are rebuilt on load. Children lists stay
 * sorted by Char so binary search with AffixComparerByContent works.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace ZENRATOR.IntelligentNormalization
{
  public class Affix
  {
    const char SeparatorFine = '●';
    public const char SeparatorFinest = '▫';

    public Affix(char c)
    {
      this.Char = c;
      this.Children = new List<Affix>();
    }

    public Affix(string path) : this(path[0])
    {
      this.Path = path;
    }

    /// <summary>
    /// The node's Char is the last path character, because InsertAffix consumes the path one
    /// character per tree level until only that character remains.
    /// </summary>
    public Affix(string path, int count) : this(path[path.Length - 1])
    {
      this.Path = path;
      this.Count = count;
    }

    public List<Affix> Children { get; set; }
    public char Char { get; private set; }
    public int Count { get; set; }
    public string Path { get; private set; }

    void ReducePath()
    {
      this.Path = this.Path.Substring(1);
    }

    private static readonly int maxCntAffixes = 200;

    /// <summary>
    /// Sorting ascending by AbsCount puts counts nearest zero first, and each pass removes the back
    /// half; e.g. 250 entries keep 125, and 201 entries keep 101.
    /// </summary>
    static void Cleanup(List<Affix> affixes)
    {
      while (affixes.Count > maxCntAffixes)
      {
        affixes.Sort(new AffixComparerBySignificance());
        affixes.RemoveRange((affixes.Count + 1) / 2, affixes.Count / 2); // keep (1/2) highest values, drop (1/2) lowest values
      }
    }

    public int CountLeaves(string modelStr)
    {
      return modelStr.Split(SeparatorFine).Length;
    }

    /// <summary>
    /// Precondition: affixes is sorted by Char. With a one-character path the child becomes the
    /// node itself. If a node for that char already exists as an intermediate, the child adopts its
    /// Children so longer paths inserted earlier survive. Example: "ab▫3" creates an 'a' node with
    /// count 0 and places 'b' with count 3 under it.
    /// </summary>
    static void InsertAffix(List<Affix> affixes, Affix child)
    {
      if (child.Path.Length == 1)
      {
        int idx = affixes.BinarySearch(child, new AffixComparerByContent());
        if (idx < 0)
        {
          affixes.Insert(~idx, child);
        }
        else
        {
          child.Children = affixes[idx].Children;
          affixes[idx] = child;
        }
      }
      else
      {
        var reduced = new Affix(child.Path);
        int idx = affixes.BinarySearch(reduced, new AffixComparerByContent());
        if (idx < 0)
        {
          affixes.Insert(~idx, reduced);
        }
        else
        {
          reduced = affixes[idx];
        }
        child.ReducePath();
        InsertAffix(reduced.Children, child);
      }
    }

    /// <summary>
    /// Empty input yields a bare root. A malformed entry throws from int.Parse or from the parts
    /// index.
    /// </summary>
    public static Affix Deserialize(string modelStr)
    {
      var result = new Affix(char.MinValue);
      if (modelStr.Length > 0)
      {
        var affixStrArray = modelStr.Split(SeparatorFine);
        var affixes = new List<Affix>(affixStrArray.Length);
        for (int j = 0; j < affixStrArray.Length; j++)
        {
          var parts = affixStrArray[j].Split(SeparatorFinest);
          affixes.Add(new Affix(parts[0], int.Parse(parts[1], CultureInfo.InvariantCulture)));
        }
        Cleanup(affixes);
        foreach (var affix in affixes)
        {
          InsertAffix(result.Children, affix);
        }
      }
      return result;
    }

    /// <summary>
    /// Note: This serialization does not include the root node which always has a '\0' content.
    /// </summary>
    public StringBuilder Serialize(StringBuilder sb, string path)
    {
      if (this.Char != char.MinValue)
      {
        path = path + this.Char.ToString();
        if (this.Count != 0)
        {
          if (sb.Length > 0)
            sb.Append(SeparatorFine);
          sb.Append(path + SeparatorFinest + this.Count.ToString(CultureInfo.InvariantCulture));
        }
      }
      foreach (var child in this.Children)
      {
        child.Serialize(sb, path);
      }
      return sb;
    }

    public override string ToString()
    {
      return this.Char.ToString() + " " + this.Count;
    }
  }

  public class AffixComparerByContent : IComparer<Affix>
  {
    public int Compare(Affix a, Affix b)
    {
      return a.Char.CompareTo(b.Char);
    }
  }

  public class AffixComparerBySignificance : IComparer<Affix>
  {
    public int Compare(Affix a, Affix b)
    {
      int c = AbsCount(a.Count).CompareTo(AbsCount(b.Count));
      if (c == 0)
        c = a.Char.CompareTo(b.Char);
      if (c == 0)
        c = a.Path.CompareTo(b.Path);
      return c;
    }

    int AbsCount(int count) // counts close to 0 are more significant than very high counts (arising from a rare split)
    {
      if (count < 0)
        return -2 * count;
      return 2 * count + 1;
    }
  }
}
