/*
 * A text line box that holds its words. It draws only its words, never its own box. Mouse down and
 * up reach the words only when the point lies inside the line's box, but moves always reach them.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BELRAVEL.Adapters
{
	using Point = System.Drawing.Point;
	using Rectangle = System.Drawing.Rectangle;
	internal class PageLine : PageTextBox
	{
		public PageLine(IPageManager manager, string text, Rectangle box)
			: base(manager, text, box)
		{
			words = new PageWordCollection();
		}

		public override void OnFullDrawing(System.Drawing.Graphics paintGraphics, PaintEventArgs e)
		{
			// Replaces the base drawing, so the line's own box is never filled.
			Words.OnFullDrawing(paintGraphics, e);
		}

		protected override void OnActivationChanged(bool prevValue)
		{
			base.OnActivationChanged (prevValue);
		}

		protected override void OnBoxChanged(Rectangle prevValue)
		{
			base.OnBoxChanged (prevValue);
		}

		protected override void OnTextChanged(string prevValue)
		{
			base.OnTextChanged (prevValue);
		}

		public override void MouseMove(MouseEventArgs e, Point point)
		{
			// Moves reach the words wherever the point is, unlike down and up. Not calling base
			// leaves the line's own IsMouseOver unchanged.
			Words.MouseMove(e, point);
		}

		public override void MouseUp(MouseEventArgs e, Point point)
		{
			if (IsPointOver(point) == false)
			{
				return;
			}

			Words.MouseUp(e, point);
		}

		public override void MouseDown(MouseEventArgs e, Point point)
		{
			if (IsPointOver(point) == false)
			{
				return;
			}

			Words.MouseDown (e, point);
		}

		public PageWordCollection Words
		{
			get
			{
				return words;
			}
		}

		private PageWordCollection words;
	}
}
