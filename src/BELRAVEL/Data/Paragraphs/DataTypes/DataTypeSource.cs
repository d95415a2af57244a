/*
 * Flattens the lines of a page into one string for pattern matching, with a parallel character
 * list so that string index i maps to list entry i. Single-character glyphs are copied along with
 * their boxes. Inserted spaces and newlines get an empty box, which later box unions skip.
 */
using System;
using System.Text;
using System.Linq;
using System.Drawing;
using System.Collections;

// internal
using BELRAVEL.Data.Paragraphs.Text;

namespace BELRAVEL.Data.Paragraphs.DataTypes
{
  using Rectangle = System.Drawing.Rectangle;
  using Word = BELRAVEL.Data.Paragraphs.Text.Word;
  using Line = BELRAVEL.Data.Paragraphs.Text.Line;
  using Character = BELRAVEL.Data.Paragraphs.Text.Character;
  internal class DataTypeSource
  {
    protected string fulltext;

    protected ArrayList characters = new ArrayList(500);

    /// <summary>
    /// Create a new object of class DataTypeSource.
    /// </summary>
    public DataTypeSource(Lines lines)
    {
      StringBuilder sb = new StringBuilder();

      for (int lineId = 0; lineId < lines.Count; lineId++)
      {
        Line line = (Line)lines[lineId];

        for (int wordId = 0; wordId < line.Words.Count; wordId++)
        {
          Word word = line.Words[wordId];

          // One or two spaces separate two words whose gap is measured. If either word has no
          // characters, the words are joined with nothing between them.
          if (wordId > 0 && wordId < line.Words.Count)
          {
            Word prevWord = line.Words[wordId - 1];
            Word actualWord = line.Words[wordId];

            if (prevWord.Characters.Count > 0 && actualWord.Characters.Any())
            {
              int spaceBetween = GetSpaceBetween(prevWord, actualWord);
              for (int i = 0; i < spaceBetween; i++)
              {
                // append blank space
                AppendEmptyChar(sb, ' ');
              }
            }
          }

          for (int charId = 0; charId < word.Characters.Count; charId++)
          {
            Character character = word.Characters[charId];

            // Characters whose text is not exactly one char are dropped from both the string and
            // the list, which keeps the indexes aligned.
            if (character.Text.Length == 1)
            {
              sb.Append(character.Text);

              this.characters.Add(character);
            }
          }
        }

        if (lineId < lines.Count - 1)
        {
          Line actualLine = (Line)lines[lineId + 1];
          if (line.Words.Any() && actualLine.Words.Any())
          {
            // Line tops further apart than the tolerance start a new row with a newline. Otherwise
            // the next line counts as a continuation and is separated by spaces, like words.
            if (System.Math.Abs(actualLine.Box.Y - line.Box.Y) > Paragraph.ToleranceLineSpace)
            {
              AppendEmptyChar(sb, '\n');
              continue;
            }
          }

          if (line.Words.Any() && actualLine.Words.Any())
          {
            Word prevWord = line.Words[line.Words.Count - 1];
            Word actualWord = actualLine.Words[0];
            int spaceBetween = (prevWord.Characters.Any() && actualWord.Characters.Any()) ? GetSpaceBetween(prevWord, actualWord) : 0;

            for (int i = 0; i < spaceBetween; i++)
            {
              AppendEmptyChar(sb, ' ');
            }
          }
        }
      }

      this.fulltext = sb.ToString();
    }

    public string FullText
    {
      get
      {
        return this.fulltext;
      }
    }

    public Character GetCharacter(int index)
    {
      return (Character)this.characters[index];
    }

    protected void AppendEmptyChar(StringBuilder builder, char character)
    {
      builder.Append(character);

      this.characters.Add(new Character(character.ToString(), Rectangle.Empty));
    }

    public int GetSpaceBetween(ITextBox prev, Word actual)
    {
      int gap = prev.SpaceBetween(actual);

      // Widths per character use integer division, then the two are averaged and doubled. For
      // example, prev is 40 wide with 4 chars, giving 10, and actual is 60 with 3, giving 20; the
      // average is 15 and the threshold 30. A gap of 30 or more yields two spaces, and anything
      // smaller, overlap included, yields one.
      int prevSizePerChar = prev.Box.Width / prev.Text.Length;
      int actualSizePerChar = actual.Box.Width / actual.Text.Length;
      int averageSizePerChar = (prevSizePerChar + actualSizePerChar) / 2;

      averageSizePerChar = averageSizePerChar * 2;

      if (gap >= averageSizePerChar)
      {
        return 2;
      }

      return 1;
    }
  }
}
