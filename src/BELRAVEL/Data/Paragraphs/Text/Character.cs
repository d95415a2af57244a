/*
 * A text box for one character entry, adding nothing to TextBox.
 */
using System.Drawing;

namespace BELRAVEL.Data.Paragraphs.Text
{
  using Rectangle = System.Drawing.Rectangle;
  internal class Character : TextBox
  {
    public Character(string text, Rectangle box): base(text, box)
    {
    }
  }
}
