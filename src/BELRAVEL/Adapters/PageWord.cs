/*
 * A word the user can select by clicking or by sweeping with the left button held. It fills its
 * box with the selected brush while active, with the select brush while hovered, and draws nothing
 * otherwise. Each change of activation or hover asks the page manager to repaint the word's box.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BELRAVEL.Adapters
{
	using Point = System.Drawing.Point;
	using Rectangle = System.Drawing.Rectangle;
	internal class PageWord : PageTextBox
	{
		public PageWord(IPageManager manager, string text, Rectangle box)
			: base(manager, text, box)
		{
		}

		public PageCharacterCollection Characters
		{
			get
			{
				return characters;
			}
		}

		public override void OnFullDrawing(System.Drawing.Graphics paintGraphics, PaintEventArgs e)
		{
			// Active takes precedence over hover.
			if (Active)
			{
				Rectangle boxInWindow = PageManager.DocumentToWindow(Box);
				paintGraphics.FillRectangle(PageManager.BrushSelected, boxInWindow);
			}
			else
			{
				if (IsMouseOver)
				{
					Rectangle boxInWindow = PageManager.DocumentToWindow(Box);
					paintGraphics.FillRectangle(PageManager.BrushSelect, boxInWindow);
				}
			}
		}

		protected override void OnActivationChanged(bool prevValue)
		{
			// Box is passed unconverted; DocumentToWindow is applied only when painting.
			PageManager.UpdateRectangle(this.Box);
			base.OnActivationChanged(prevValue);
		}

		protected override void OnBoxChanged(Rectangle prevValue)
		{
			base.OnBoxChanged(prevValue);
		}

		protected override void OnTextChanged(string prevValue)
		{
			base.OnTextChanged(prevValue);
		}

		protected override void OnMouseEnter(MouseEventArgs e, Point point)
		{
			// Both branches repaint: toggling does so through the activation hook, and a plain
			// enter repaints to show the hover fill.
			if (e.Button == MouseButtons.Left)
			{
				Active = !Active;
			}
			else
			{
				PageManager.UpdateRectangle(this.Box);
			}
		}

		protected override void OnMouseLeave(MouseEventArgs e, Point point)
		{
			// Repaints to remove the hover fill.
			PageManager.UpdateRectangle(this.Box);
		}

		protected override void OnMouseDown(MouseEventArgs e, Point point)
		{
			// Pressing toggles the word; a sweep with the button held then toggles each word it
			// enters, and releasing changes nothing.
			Active = !Active;
		}

		protected override void OnMouseUp(MouseEventArgs e, Point point)
		{
			base.OnMouseUp(e, point);
		}

		private readonly PageCharacterCollection characters = new PageCharacterCollection();
	}
}
