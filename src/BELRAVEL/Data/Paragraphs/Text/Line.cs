/*
 * A text box for a line, owning the list of its words.
 */
using System.Drawing;

namespace BELRAVEL.Data.Paragraphs.Text
{
  using Rectangle = System.Drawing.Rectangle;
  internal class Line : TextBox
  {
    protected Words words = new Words();

    public Line(string text, Rectangle box): base(text, box) { }

    public Words Words { get { return this.words; } }
  }
}
