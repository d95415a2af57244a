/*
 * A single character box on the page that behaves exactly like PageTextBox; its overrides only
 * pass through to the base.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BELRAVEL.Adapters
{
	using Rectangle = System.Drawing.Rectangle;
	internal class PageCharacter : PageTextBox
	{
		public PageCharacter(IPageManager manager, string text, Rectangle box)
			: base(manager, text, box)
		{
		}

		protected override void OnActivationChanged(bool prevValue)
		{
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

		
	}

}
