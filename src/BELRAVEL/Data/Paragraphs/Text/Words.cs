/*
 * Holds a line's words and finds the first word, in list order, whose ContainsPoint check with the
 * given border succeeds, or null.
 */
using System.Drawing;
using System.Collections.Generic;

namespace BELRAVEL.Data.Paragraphs.Text
{
  using Point = System.Drawing.Point;
  internal class Words : List<Word>
  {
    public Words() {}

    /// <summary>
    /// Return the word that contains this point.
    /// </summary>
    public Word WordFromPoint(Point point, int border)
    {
      foreach (Word word in this)
      {
        if (word.ContainsPoint(point, border))
        {
          // Where word boxes overlap, the earliest word in the list wins.
          return word;
        }
      }

      return null;
    }
  }
}
