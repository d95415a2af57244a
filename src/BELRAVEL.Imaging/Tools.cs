// Helpers that Image and ImageControl use and the first commit does not hold: the two-corner
// rectangle of the rotation transforms and the move tool that pans the image while its key is held.
using System.Drawing;
using System.Windows.Forms;

namespace BELRAVEL.Imaging
{
	/// <summary>A rectangle kept as its left-top and right-bottom corners.</summary>
	public class Rect
	{
		public Rect(Point leftTop, Point rightBottom)
		{
			LeftTop = leftTop;
			RightBottom = rightBottom;
		}

		public Rect(Rectangle rectangle)
		{
			LeftTop = new Point(rectangle.Left, rectangle.Top);
			RightBottom = new Point(rectangle.Right, rectangle.Bottom);
		}

		public Point LeftTop { get; set; }

		public Point RightBottom { get; set; }

		/// <summary>The rectangle between the corners as they stand, not reordered.</summary>
		public Rectangle Rectangle => Rectangle.FromLTRB(LeftTop.X, LeftTop.Y, RightBottom.X, RightBottom.Y);

		/// <summary>Orders the corners so that LeftTop holds the smaller coordinates.</summary>
		public void Normalize()
		{
			Point leftTop = new Point(System.Math.Min(LeftTop.X, RightBottom.X), System.Math.Min(LeftTop.Y, RightBottom.Y));
			RightBottom = new Point(System.Math.Max(LeftTop.X, RightBottom.X), System.Math.Max(LeftTop.Y, RightBottom.Y));
			LeftTop = leftTop;
		}
	}

	/// <summary>Pans the image with the mouse from its creation until its key is released or the control loses focus.</summary>
	internal class MoveTool
	{
		public const Keys Key = Keys.Space;

		private readonly ImageControl control;
		private readonly Point start;
		private readonly Point startScroll;
		private readonly Cursor oldCursor;

		public MoveTool(ImageControl control)
		{
			this.control = control;
			start = Control.MousePosition;
			startScroll = new Point(-control.AutoScrollPosition.X, -control.AutoScrollPosition.Y);
			oldCursor = control.Cursor;
			control.Cursor = Cursors.Hand;
			control.MouseMove += OnMouseMove;
			control.KeyUp += OnKeyUp;
			control.LostFocus += OnLostFocus;
			control.ActivateTool(this, true);
		}

		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			Point now = Control.MousePosition;
			control.AutoScrollPosition = new Point(startScroll.X - (now.X - start.X), startScroll.Y - (now.Y - start.Y));
		}

		private void OnKeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Key)
				End();
		}

		private void OnLostFocus(object sender, System.EventArgs e) => End();

		private void End()
		{
			control.MouseMove -= OnMouseMove;
			control.KeyUp -= OnKeyUp;
			control.LostFocus -= OnLostFocus;
			control.Cursor = oldCursor;
			control.ActivateTool(this, false);
		}
	}
}
