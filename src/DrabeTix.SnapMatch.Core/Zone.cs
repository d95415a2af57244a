using System.Drawing;

namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// Describes an feature in page ellement.
	/// </summary>
	public class Zone
	{
		private Rectangle rect;
		private int pageIndex;

		/// <summary>
		/// Constructs an empty <see cref="Zone">zone.</see>
		/// </summary>
		public Zone()
		{
			rect = Rectangle.Empty;
			// A page index of -1 marks a zone that has not been placed on any page.
			pageIndex = -1;
		}

		/// <summary>
		/// Constructs and initializes an interested <see cref="Zone">zone</see>
		/// </summary>
		/// <param name="rect">The interested rectangle.</param>
		/// <param name="pageIndex">Page or file index.</param>
		public Zone(Rectangle rect, int pageIndex)
		{
			this.rect = rect;
			this.pageIndex = pageIndex;
		}

		/// <summary>
		/// Rectangle definition of <see cref="Zone">zone</see>
		/// </summary>
		public Rectangle Rect
		{
			get { return rect; }
			set { rect = value; }
		}

		/// <summary>
		/// Page or<see cref="Zone">zone</see> index.
		/// </summary>
		public int PageIndex
		{
			get { return pageIndex; }
			set { pageIndex = value; }
		}

		/// <summary>
		/// Left position of rectangle in<see cref="Zone">zone</see>.
		/// </summary>		
		public int Left
		{
			get { return rect.X; }
			// Rectangle is a struct, so these setters change the field in place; changing X keeps
			// Width, so Right moves along with it.
			set { rect.X = value; }
		}

		/// <summary>
		/// Top position of rectangle in <see cref="Zone">zone</see>.
		/// </summary>
		public int Top
		{
			get { return rect.Y; }
			set { rect.Y = value; }
		}

		/// <summary>
		/// Width in <see cref="Zone">zone</see>.
		/// </summary>
		public int Width
		{
			get { return rect.Width; }
			set { rect.Width = value; }
		}

		/// <summary>
		/// Height in <see cref="Zone">zone</see>.
		/// </summary>
		public int Height
		{
			get { return rect.Height; }
			set { rect.Height = value; }
		}

		/// <summary>
		/// Right position of rectangle in <see cref="Zone">zone</see>.
		/// </summary>
		public int Right
		{
			// Right and Bottom are derived from the rectangle, so they have no setters; change
			// Left/Width or Top/Height instead.
			get { return rect.Right; }
		}

		/// <summary>
		/// Bottom position of rectangle in <see cref="Zone">zone</see>.
		/// </summary>
		public int Bottom
		{
			get { return rect.Bottom; }
		}
	}
}
