/*
 * A tree node labelled with a text box's text, which keeps the box so the diagnostics window can
 * highlight it.
 */
using System.Windows.Forms;

using BELRAVEL.Data.Paragraphs.Text;

namespace BELRAVEL.Data.Paragraphs.Diagnostics
{
  internal class TextBoxTreeNode : TreeNode
  {
    internal BELRAVEL.Data.Paragraphs.Text.TextBox TextBox;

    internal TextBoxTreeNode(BELRAVEL.Data.Paragraphs.Text.TextBox textbox): base(textbox.Text)
    {
      this.TextBox = textbox;
    }
  }
}
