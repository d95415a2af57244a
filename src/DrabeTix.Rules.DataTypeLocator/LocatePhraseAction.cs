/*
 * Finds known phrases in text, tolerating small recognition errors, and reports each hit as a
 * TextLocation carrying the phrase's Value. Locate cuts every line into runs of letters, digits,
 * separators or other characters. In word mode FindPhrase tests concatenations of whole runs;
 * otherwise LocateAt tests the rest of the line from each run start. Both binary-search
 * SortedPhraseValues of the assigned PhraseBaseNormAction, return an exact hit directly, and
 * otherwise score the two neighbouring entries against the RelSimilarity and AbsSimilarity limits.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using DrabeTix.Rules.OcrNorm;
using DrabeTix.Data.Xml.Norm.Design;
using DrabeTix.Data.Xml.Norm;

namespace DrabeTix.Rules.DataTypeLocator
{
  [
  NormMenuAllowAttribute(Hide = true),
  NormActionDescriptor("DrabeTix.Rules.DataTypeLocator.Design.LocatePhraseActionDescriptor,DrabeTix.Rules.DataTypeLocator")
  ]
  public class LocatePhraseAction : NormAction, IStringDataTypeLocator
  {
    /// <summary>
    /// Character classes used to cut a line into runs; Unknown covers whatever char.IsSeparator,
    /// IsNumber and IsLetter all reject, such as punctuation.
    /// </summary>
    enum CharType
    {
      Letter,
      Numeric,
      Separator,
      Unknown
    }
    PhraseBaseNormAction phraseBaseNormAction;
    /// <summary>
    /// True selects run-concatenation matching through FindPhrase; false selects prefix matching
    /// through LocateAt.
    /// </summary>
    bool locateWordsOnly = true;
    /// <summary>
    /// List.BinarySearch gives meaningful results only if SortedPhraseValues is ordered
    /// consistently with this comparer.
    /// </summary>
    IComparer<PhraseValue> myComparer = new PhraseValueComparer();

    ///<summary>
    ///The default constructor
    /// </summary>
    public LocatePhraseAction()
    {
    }

    /// <summary>
    ///A constructor that inserts the object into the Actions collection of the given Norm.
    /// </summary>
    /// <param name="norm">The <see cref = "NormalizationBase">Norm</see> for this NormAction.</param>
    /// <param name="name">The <see cref = "string">name</see> for this NormAction.</param>
    public LocatePhraseAction(NormalizationBase norm, string name)
      : base(norm, name)
    {
    }

    ///<summary>
    ///LocateWordsOnly bool value specifying whether to locate only words or phrase.
    /// </summary>
    public bool LocateWordsOnly
    {
      get { return locateWordsOnly; }
      set { locateWordsOnly = value; }
    }

    #region Overloaded Normalize Method
    ///<summary>
    ///Normalizes a string by searching the string for known phrases.
    /// </summary>
    /// <param name="value">The input string to normalize.</param>
    ///<returns>The normalized result string or an error message.</returns>
    public override NormResult Normalize(string value)
    {
      // The located phrase values are joined by TextLocationsToString, so Normalize returns found
      // values rather than the input.
      TextLocation[] locations = this.Locate(value);
      return CheckErrorMessage(new NormResult(TextLocation.TextLocationsToString(locations)));
    }
    #endregion //Overloaded Normalize Method

    /// <summary>
    ///A PhraseBaseNormAction object.
    /// </summary>
    [XmlIgnore()]
    public PhraseBaseNormAction PhraseBaseNormAction
    {
      get { return phraseBaseNormAction; }
      set { phraseBaseNormAction = value; }
    }

    /// <summary>
    /// Computes a case-insensitive edit distance between searchPattern and a prefix of searchString
    /// at most one character longer than the pattern; matrix columns follow searchString and rows
    /// follow searchPattern. foundLength reports the chosen prefix length and stays at the pattern
    /// length when searchString is not longer than the pattern.
    /// </summary>
    private int LevenshteinStartDistance(string searchString, string searchPattern, out int foundLength)
    {
      int columns = Math.Min(searchPattern.Length + 1, searchString.Length);
      int rows = searchPattern.Length;
      foundLength = rows;
      int[,] matrix = new int[columns + 1, rows + 1];
      if (columns == 0)
        return rows;
      if (rows == 0)
        return columns;
      int d;
      // The first column and row are filled with 0..n in the loop headers: the cost of building
      // each prefix from nothing.
      for (int columnIndex = 0; columnIndex <= columns; matrix[columnIndex, 0] = columnIndex++) ;
      for (int rowIndex = 0; rowIndex <= rows; matrix[0, rowIndex] = rowIndex++) ;
      for (int columnIndex = 1; columnIndex <= columns; ++columnIndex)
      {
        for (int rowIndex = 1; rowIndex <= rows; ++rowIndex)
        {
          d = searchPattern.Substring(rowIndex - 1, 1).ToUpper() == searchString.Substring(columnIndex - 1, 1).ToUpper() ? 0 : 1;
          // Each cell takes the cheapest of a deletion, an insertion, or a diagonal match or
          // substitution.
          matrix[columnIndex, rowIndex] = Math.Min(Math.Min(matrix[columnIndex - 1, rowIndex] + 1, matrix[columnIndex, rowIndex - 1] + 1), matrix[columnIndex - 1, rowIndex - 1] + d);
        }
      }
      // With one extra character available, the prefix length is chosen among pattern length plus
      // one, exact and minus one. Example: pattern "ABC" and string "AXBCD" give columns 4. "AXBC"
      // costs 1 and "AXB" costs 2, so foundLength is 4 and 1 is returned. The pattern is non-empty
      // here, so columns - 2 stays in range.
      if (columns == searchPattern.Length + 1)
      {
        if (matrix[columns, rows] < matrix[columns - 1, rows])
        {
          foundLength = columns;
          return matrix[columns, rows];
        }
        // On a tie with the exact-length prefix, the prefix one character shorter wins.
        if (matrix[columns - 2, rows] == matrix[columns - 1, rows])
        {
          foundLength = columns - 2;
          return matrix[columns - 2, rows];
        }
        else
        {
          foundLength = columns - 1;
          return matrix[columns - 1, rows];
        }
      }
      else
        return matrix[columns, rows];
    }

    ///<summary>
    ///Locates a content by searching for phrase TextLocations.
    /// </summary>
    /// <param name="content">string content to locate using project internal norm rules.</param>
    ///<returns>An array of <see cref = "TextLocation">TextLocations</see> that were set in project internal norm rules.</returns>
    public TextLocation[] Locate(string content)
    {
      if (phraseBaseNormAction == null)
        throw new Exception("phraseBaseNormAction has not been set");
      List<TextLocation> textLocations = new List<TextLocation>();
      phraseBaseNormAction.UpdateSortedPhraseValues();
      using (System.IO.StringReader reader = new System.IO.StringReader(content))
      {
        int contentDelta;
        // lineOffset is the content index of the current line's first character and is added to
        // run starts so locations are content-absolute.
        int lineOffset = 0;
        string line;
        while ((line = reader.ReadLine()) != null)
        {
          List<TextLocation> lineSchnippets = new List<TextLocation>();
          contentDelta = 0;
          CharType lastCharType = CharType.Separator;
          for (int i = 0; i < line.Length; ++i)
          {
            CharType charType = CharType.Unknown;
            char c = line[i];
            if (char.IsSeparator(c))
              charType = CharType.Separator;
            else if (char.IsNumber(c))
              charType = CharType.Numeric;
            else if (char.IsLetter(c))
              charType = CharType.Letter;
            // A run ends whenever the class changes, and the i > contentDelta guard keeps runs
            // non-empty. Example: "AB-12 x" gives "AB", "-", "12", " " and "x" at starts 0, 2, 3,
            // 5 and 6, with separator runs included.
            if (charType != lastCharType && i > contentDelta)
            {
              lineSchnippets.Add(new TextLocation(contentDelta, i - contentDelta, line.Substring(contentDelta, i - contentDelta)));
              contentDelta = i;
            }
            lastCharType = charType;
          }
          // Flushes the line's last run; an empty line yields no runs.
          if (contentDelta < line.Length)
            lineSchnippets.Add(new TextLocation(contentDelta, line.Length - contentDelta, line.Substring(contentDelta, line.Length - contentDelta)));
          if (locateWordsOnly)
          {
            // From each starting run, the following runs are appended one at a time and the
            // growing text is looked up after each step. A hit records the span from runStart and
            // sets lineIndex so the outer loop resumes after that run. The inner loop keeps
            // extending, so a longer text from the same start can add another location.
            for (int lineIndex = 0; lineIndex < lineSchnippets.Count; ++lineIndex)
            {
              string testwords = "";
              int runStart = lineSchnippets[lineIndex].Start;
              for (int wordIndex = lineIndex; wordIndex < lineSchnippets.Count; ++wordIndex)
              {
                testwords += lineSchnippets[wordIndex].Value;
                string phrase = FindPhrase(testwords);
                if (phrase != null)
                {
                  textLocations.Add(new TextLocation(runStart + lineOffset, testwords.Length, phrase));
                  lineIndex = wordIndex;
                }
              }
            }
          }
          else
          {
            for (int i = 0; i < lineSchnippets.Count; ++i)
            {
              // Every run start is tried, separator runs included.
              LocateAt(line, lineSchnippets[i].Start, lineOffset, textLocations);
            }
          }
          // The line ending is counted as two characters for CRLF and one otherwise.
          lineOffset += line.Length;
          if (lineOffset + 1 < content.Length && content[lineOffset] == '\r' && content[lineOffset + 1] == '\n')
            lineOffset += 2;
          else
            lineOffset += 1;
        }
      }
      return textLocations.ToArray();
    }

    /// <summary>
    /// Returns the Value of a phrase matching testString exactly or within the similarity limits,
    /// or null; an empty phrase list gives null.
    /// </summary>
    private string FindPhrase(string testString)
    {
      int index;
      PhraseValue phraseValue = new PhraseValue(testString, "");
      index = phraseBaseNormAction.SortedPhraseValues.BinarySearch(phraseValue, myComparer);
      if (index >= 0)
      {
        PhraseValue sortedPhraseValue = phraseBaseNormAction.SortedPhraseValues[index];
        return sortedPhraseValue.Value;
      }
      if (phraseBaseNormAction.SortedPhraseValues.Count > 0)
      {
        PhraseValue preceedingSortedPhraseValue = null;
        PhraseValue equalOrFollowingSortedPhraseValue = null;
        // The bitwise complement gives the insertion point, and the entries on either side of it
        // are the only candidates scored; past the end, only the last entry remains.
        index = ~index;
        if (index < phraseBaseNormAction.SortedPhraseValues.Count)
        {
          equalOrFollowingSortedPhraseValue = phraseBaseNormAction.SortedPhraseValues[index];
          if (index > 0)
            preceedingSortedPhraseValue = phraseBaseNormAction.SortedPhraseValues[index - 1];
        }
        else
          preceedingSortedPhraseValue = phraseBaseNormAction.SortedPhraseValues[phraseBaseNormAction.SortedPhraseValues.Count - 1];
        int minDistance = -1;
        int distance;
        PhraseValue bestSortedPhraseValue = null;
        int bestMatchLength;
        int foundLength = 0;
        if (equalOrFollowingSortedPhraseValue != null)
        {
          distance = LevenshteinStartDistance(phraseValue.Phrase, equalOrFollowingSortedPhraseValue.Phrase, out bestMatchLength);
          // The following entry is scored first, and the preceding one replaces it only with a
          // strictly smaller distance, so ties keep the following entry.
          if (minDistance < 0 || distance < minDistance)
          {
            minDistance = distance;
            bestSortedPhraseValue = equalOrFollowingSortedPhraseValue;
            foundLength = bestMatchLength;
          }
        }
        if (preceedingSortedPhraseValue != null)
        {
          distance = LevenshteinStartDistance(phraseValue.Phrase, preceedingSortedPhraseValue.Phrase, out bestMatchLength);
          if (minDistance < 0 || distance < minDistance)
          {
            minDistance = distance;
            bestSortedPhraseValue = preceedingSortedPhraseValue;
            foundLength = bestMatchLength;
          }
        }
        // Only a match spanning the whole test text counts. Traced through
        // LevenshteinStartDistance, this holds only when testString is as long as the phrase, or
        // one longer with the extra character lowering the cost.
        if (foundLength != testString.Length)
          return null;

        // Relative limit on Value's length: with RelSimilarity 0.8 and a 10-character Value, a
        // distance of at most 2 is accepted.
        if (minDistance <= (1.0 - phraseBaseNormAction.RelSimilarity) * bestSortedPhraseValue.Value.Length)
          return bestSortedPhraseValue.Value;
        // Absolute limit; the distance must also stay below the phrase length, so replacing every
        // character never matches.
        if (minDistance <= phraseBaseNormAction.AbsSimilarity && minDistance < bestSortedPhraseValue.Phrase.Length)
          return bestSortedPhraseValue.Value;
      }
      return null;
    }

    private void LocateAt(string line, int pos, int lineOffset, List<TextLocation> textLocations)
    {
      int index;
      // The search text runs from pos to the line end, so an exact hit needs that whole remainder
      // to equal a phrase.
      PhraseValue phraseValue = new PhraseValue(line.Substring(pos), "");
      index = phraseBaseNormAction.SortedPhraseValues.BinarySearch(phraseValue, myComparer);
      if (index >= 0)
      {
        PhraseValue sortedPhraseValue = phraseBaseNormAction.SortedPhraseValues[index];
        textLocations.Add(new TextLocation(pos + lineOffset, phraseValue.Phrase.Length, sortedPhraseValue.Value));
      }
      else if (phraseBaseNormAction.SortedPhraseValues.Count > 0)
      {
        PhraseValue preceedingSortedPhraseValue = null;
        PhraseValue equalOrFollowingSortedPhraseValue = null;
        index = ~index;
        if (index < phraseBaseNormAction.SortedPhraseValues.Count)
        {
          equalOrFollowingSortedPhraseValue = phraseBaseNormAction.SortedPhraseValues[index];
          if (index > 0)
            preceedingSortedPhraseValue = phraseBaseNormAction.SortedPhraseValues[index - 1];
        }
        else
          preceedingSortedPhraseValue = phraseBaseNormAction.SortedPhraseValues[phraseBaseNormAction.SortedPhraseValues.Count - 1];
        int minDistance = -1;
        int distance;
        PhraseValue bestSortedPhraseValue = null;
        int bestMatchLength;
        int foundLength = 0;
        if (equalOrFollowingSortedPhraseValue != null)
        {
          distance = LevenshteinStartDistance(phraseValue.Phrase, equalOrFollowingSortedPhraseValue.Phrase, out bestMatchLength);
          if (minDistance < 0 || distance < minDistance)
          {
            minDistance = distance;
            bestSortedPhraseValue = equalOrFollowingSortedPhraseValue;
            foundLength = bestMatchLength;
          }
        }
        if (preceedingSortedPhraseValue != null)
        {
          distance = LevenshteinStartDistance(phraseValue.Phrase, preceedingSortedPhraseValue.Phrase, out bestMatchLength);
          if (minDistance < 0 || distance < minDistance)
          {
            minDistance = distance;
            bestSortedPhraseValue = preceedingSortedPhraseValue;
            foundLength = bestMatchLength;
          }
        }
        // Same limits as FindPhrase but with no whole-text length check; the location covers
        // foundLength characters from pos.
        if (minDistance <= (1.0 - phraseBaseNormAction.RelSimilarity) * bestSortedPhraseValue.Value.Length)
          textLocations.Add(new TextLocation(pos + lineOffset, foundLength, bestSortedPhraseValue.Value));
        else if (minDistance <= phraseBaseNormAction.AbsSimilarity && minDistance < bestSortedPhraseValue.Phrase.Length)
          textLocations.Add(new TextLocation(pos + lineOffset, foundLength, bestSortedPhraseValue.Value));
      }
    }
  }
}
