/*
 * Learns, from pairs of a field value and the longer text around it, which leading and trailing
 * characters to strip, and later reports how many to cut. Learn walks the text before the value
 * into prefixTree and the reversed text after it into suffixTree, adding one to the count of the
 * last character. A value that starts or ends the text instead subtracts one along the matching
 * path. Work follows a new text through both trees and cuts at the first node with a positive
 * count. Serialize and Deserialize store both trees as "1◆prefixes◆suffixes".
 */
using ZENRATOR.IntelligentNormalization;
using DrabeTix.Diagnostics.Tracing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZENRATOR.IntelligentNormalization
{
  /// <summary>
  /// An operator which teaches itself how to cut prefixes and suffixes of a unesed area-field expansion.
  /// E.g. "lots of text Account##iban2/##freetext additional data##6535****1163" shall be normalized on
  /// its area representing the bank account number. The prefix "Account # iban2 / # #" and the suffix
  /// "# # #" should be removed. This operator learns how to do it.
  /// </summary>
  public class Cut
  {
    private static readonly ITrace trace = TraceManager.GetTracer(typeof(Cut));

    static int CurrentModelVersion { get { return 1; } }

    /// <summary>
    /// Roots carry char.MinValue, which Affix.Serialize skips, so only their descendants are
    /// written.
    /// </summary>
    Affix prefixTree = new Affix(char.MinValue); // root node always has a char
    Affix suffixTree = new Affix(char.MinValue);

    private const char SeparatorBig = '◆';

    /// <summary>
    /// Affixes of this length or longer are never learned.
    /// </summary>
    private readonly int maxDepth = 10;

    public Cut()
    {
    }

    private Cut(Affix prefixTree, Affix suffixTree)
    {
      this.prefixTree = prefixTree;
      this.suffixTree = suffixTree;
    }

    /// <summary>
    /// A field absent from expanded teaches nothing. The suffix step searches the reversed strings,
    /// which finds the last occurrence of the field.
    /// </summary>
    public void Learn(string field, string expanded)
    {
      if (field.Contains('\n'))
      {
        return;
      }
      int idx = expanded.IndexOf(field);
      if (idx == 0)
      {
        this.ConfirmPrefix(field);
      }
      else if (idx > 0)
      {
        this.LearnPrefix(expanded.Substring(0, idx));
      }
      else
      {
        return;
      }
      field = Reverse(field);
      expanded = Reverse(expanded);
      idx = expanded.IndexOf(field);
      if (idx == 0)
      {
        this.ConfirmSuffix(field);
      }
      else if (idx > 0)
      {
        this.LearnSuffix(expanded.Substring(0, idx));
      }
    }

    void ConfirmPrefix(string str)
    {
      ConfirmAffix(prefixTree.Children, str);
    }

    void ConfirmSuffix(string str)
    {
      ConfirmAffix(suffixTree.Children, str);
    }

    /// <summary>
    /// Decrements every existing node along str and stops at the first missing character.
    /// Characters that belong to real values therefore drift below zero, and WalkTree will not stop
    /// on them.
    /// </summary>
    void ConfirmAffix(List<Affix> affixes, string str)
    {
      if (str.Length > 0)
      {
        var affix = new Affix(str[0]);
        int idx = affixes.BinarySearch(affix, new AffixComparerByContent());
        if (idx >= 0)
        {
          affix = affixes[idx];
          affix.Count--;
          this.ConfirmAffix(affix.Children, str.Substring(1));
        }
      }
    }

    void LearnPrefix(string str)
    {
      LearnAffix(prefixTree.Children, str);
    }

    void LearnSuffix(string str)
    {
      LearnAffix(suffixTree.Children, str);
    }

    /// <summary>
    /// Creates missing nodes at their sorted position and raises only the count of the node for the
    /// final character; e.g. learning "IBAN:" leaves I, B, A and N at zero and ':' at one.
    /// </summary>
    void LearnAffix(List<Affix> affixes, string str)
    {
      if (str.Length == 0 || str.Length >= this.maxDepth)
        return;
      var affix = new Affix(str[0]);
      int idx = affixes.BinarySearch(affix, new AffixComparerByContent());
      if (idx >= 0)
      {
        affix = affixes[idx];
      }
      else
      {
        affixes.Insert(~idx, affix);
      }
      if (str.Length > 1)
      {
        LearnAffix(affix.Children, str.Substring(1));
      }
      else
      {
        affix.Count++;
      }
    }

    /// <summary>
    /// Note: We need to cut multiple prefixes which are learnt separately.
    /// E.g. if the loaded prefix is "Date" we shall cut "Datum" and "Date".
    /// </summary>
    int WalkPrefixTree(string str)
    {
      return WalkTree(prefixTree.Children, str, string.Empty).Length;
    }

    int WalkSuffixTree(string str)
    {
      str = Reverse(str);
      return WalkTree(suffixTree.Children, str, string.Empty).Length;
    }

    /// <summary>
    /// Returns the path up to the first non-digit node with a positive count, or an empty string if
    /// the text ends or leaves the tree first. Example: after learning "IBAN:", walking "IBAN:DE12"
    /// returns "IBAN:", a cut of 5.
    /// </summary>
    string WalkTree(List<Affix> affixes, string str, string segmentToCut)
    {
      if (str.Length == 0)
      {
        return string.Empty;
      }
      var affix = new Affix(str[0]);
      int idx = affixes.BinarySearch(affix, new AffixComparerByContent());
      if (idx < 0)
      {
        return string.Empty;
      }
      affix = affixes[idx];
      segmentToCut += affix.Char.ToString();
      if (affix.Count > 0 && !char.IsDigit(affix.Char)) // "01/02/2019" should not be split by "/"
      {
        return segmentToCut;
      }
      return this.WalkTree(affix.Children, str.Substring(1), segmentToCut);
    }

    static string Reverse(string str)
    {
      var chars = new char[str.Length];
      for (int i = 0; i < str.Length; i++)
      {
        chars[i] = str[str.Length - 1 - i];
      }
      str = new string(chars);
      return str;
    }

    public void Work(string strExpanded, out int cutLeft, out int cutRight)
    {
      cutLeft = 0;
      cutRight = 0;
      if (strExpanded.Length == 0)
      {
        return;
      }
      if (strExpanded.Contains('\n'))
      {
        return;
      }
      cutLeft = WalkPrefixTree(strExpanded);
      // The suffix is sought only in what remains after the left cut, so cutLeft plus cutRight
      // never exceeds the text length.
      cutRight = WalkSuffixTree(strExpanded.Substring(cutLeft));
      if (cutLeft > 0 || cutRight > 0)
      {
        trace.WriteFinest("Cut operator suggests cutting '" + strExpanded + "', left: " + cutLeft + ", right: " + cutRight);
      }
    }

    /// <summary>
    /// parts[0] holds the version, so only the two tree sections are counted.
    /// </summary>
    public int CountLeaves(string modelStr)
    {
      var parts = modelStr.Split(SeparatorBig);
      int node1 = prefixTree.CountLeaves(parts[1]);
      int node2 = prefixTree.CountLeaves(parts[2]);
      return (node1 + node2);
    }

    /// <summary>
    /// Null or empty input gives an untrained operator, and a wrong section count throws. A section
    /// that fails to parse is logged and the whole model is discarded in favour of an empty Cut.
    /// Loading also caps each tree at 200 entries via Affix.Deserialize.
    /// </summary>
    public static Cut Deserialize(string modelStr)
    {
      if (string.IsNullOrEmpty(modelStr))
      {
        return new Cut();
      }
      trace.WriteFinest("Init cut operator with model: " + modelStr);
      var parts = modelStr.Split(SeparatorBig);
      if (parts.Length != 3)
      {
        throw new ArgumentOutOfRangeException("Cannot deserialize to Cut: " + modelStr);
      }
      Affix prefix = null;
      Affix suffix = null;
      try
      {
        prefix = Affix.Deserialize(parts[1]);
      }
      catch (Exception ex)
      {
        trace.WriteError("Cannot deserialize Affix (prefix): " + parts[1]);
        trace.WriteError(ex);
        return new Cut();
      }
      try
      {
        suffix = Affix.Deserialize(parts[2]);
      }
      catch (Exception ex)
      {
        trace.WriteError("Cannot deserialize Affix (suffix): " + parts[2]);
        trace.WriteError(ex);
        return new Cut();
      }
      return new Cut(prefix, suffix);
    }

    public string Serialize()
    {
      var sb = new StringBuilder();
      sb.Append(CurrentModelVersion);
      sb.Append(SeparatorBig);
      sb.Append(prefixTree.Serialize(new StringBuilder(), string.Empty));
      sb.Append(SeparatorBig);
      sb.Append(suffixTree.Serialize(new StringBuilder(), string.Empty));
      var str = sb.ToString();
      trace.WriteFinest("Cut operator serialized model: '" + str + "'");
      return str;
    }
  }
}
