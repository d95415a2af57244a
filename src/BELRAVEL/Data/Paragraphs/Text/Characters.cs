/*
 * A list of characters. CharacterFromPoint returns the first one, in list order, whose box
 * contains the point, or null.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

namespace BELRAVEL.Data.Paragraphs.Text
{
  using Point = System.Drawing.Point;
  internal class Characters : List<Character>
  {
    public Characters()
    {
    }

    public Character CharacterFromPoint(Point point)
    {
      foreach (Character character in this)
      {
        if (character.Box.Contains(point))
        {
          return character;
        }
      }
      return null;
    }
  }
}
