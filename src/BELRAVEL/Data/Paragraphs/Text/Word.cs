/*
 * A word with its box, owning line, characters and a running word index from the loader.
 * TextFromBox cuts it down to the characters inside a rectangle.
 */
using System;
using System.Text;
using System.Drawing;
using System.Collections.Generic;

namespace BELRAVEL.Data.Paragraphs.Text
{
  using Rectangle = System.Drawing.Rectangle;
  /// <summary>
  /// Represents a word.
  /// </summary>
  internal class Word : TextBox
  {
    public Characters Characters { get; protected set; } = new Characters();

    public Word(Line line, string text, System.Drawing.Rectangle box, int positionInFulltext): base(text, box)
    {
      this.Line = line;
      this.PositionInFulltext = positionInFulltext;
    }

    public Line Line
    {
      get;
      protected set;
    }

    public int PositionInFulltext
    {
      get;
      private set;
    }

    public IParagraph TextFromBox(Rectangle box, bool exact)
    {
      if (!exact)
      {
        // A selection that is not exact returns the whole word.
        return new Paragraph(this);
      }

      StringBuilder sb = new StringBuilder();

      System.Drawing.Rectangle boundry = System.Drawing.Rectangle.Empty;

      List<Character> characters = new List<Character>();

      foreach(Character character in Characters)
      {
        // Intersecting characters are kept in order, with their text joined and their boxes united
        // starting from the first box. If no character intersects, the paragraph gets empty text
        // and Rectangle.Empty.
        if (character.Box.IntersectsWith(box))
        {
          if (boundry.Equals(System.Drawing.Rectangle.Empty))
          {
            boundry = character.Box;
          }
          else
          {
            boundry = System.Drawing.Rectangle.Union(boundry, character.Box);
          }

          sb.Append(character.Text);

          characters.Add(character);
        }
      }

      return new Paragraph(this, sb.ToString(), boundry, characters);
    }
  }
}
