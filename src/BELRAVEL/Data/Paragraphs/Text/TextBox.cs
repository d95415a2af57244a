/*
 * Serves as the base for every positioned text element, holding text, a box, a confidence that
 * defaults to -1, and geometry helpers.
 */
using System;
using BELRAVEL.Data.Xml;

namespace BELRAVEL.Data.Paragraphs.Text
{
  internal class TextBox : ITextBox
  {
    public int Confidence { get; set; } = -1;

    public TextBox(string text, System.Drawing.Rectangle box)
    {
      this.Text = text;
      this.Box = box;
    }

    public string Text
    {
      get;
      protected set;
    }

    public System.Drawing.Rectangle Box
    {
      get;
      set;
    }

    public bool ContainsPoint(System.Drawing.Point point, int border)
    {
      // Rectangle is a struct, so inflating this copy leaves Box unchanged. A border of 0 or less
      // tests the box as it is.
      System.Drawing.Rectangle box = this.Box;
            
      if (border > 0)
      {
        box.Inflate(border, border);
      }

      return box.Contains(point);
    }

    /// <summary>
    /// height must intersect
    /// returns gap in preudo-pixel (negative = intersecting, positive = gap)
    /// </summary>
    public int SpaceBetween(ITextBox textbox)
    {
      // For example, this box at X 0 with width 10 and the other at X 15 give 15 - 10 = 5.
      if(Box.X + Box.Width > textbox.Box.X)
      {
        return Box.X - (textbox.Box.X + textbox.Box.Width);
      }
      else
      {
        return textbox.Box.X - (Box.X + Box.Width);
      }
    }

    public override string ToString()
    {
      return this.Text;
    }
  }
}
