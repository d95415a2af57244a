using System.Drawing;

namespace FENVABEX
{
	/// <summary>
	/// Stores the 4 corners of a box. After transformation it is no longer an upright rectangle.
	/// </summary>
	internal class Box4Corner
	{
		/// <summary>
		/// The corners run x0 top-left, x1 top-right, x2 bottom-right and x3 bottom-left of the
		/// source rectangle.
		/// </summary>
		public Point  x0;
		public Point  x1;
		public Point  x2;
		public Point  x3;

		public Box4Corner(Rectangle zone) {
			int x = zone.X;
			int y = zone.Y;
			int w = zone.Width;
			int h = zone.Height;

			this.x0 = new Point(x,     y    );
			this.x1 = new Point(x + w, y    );
			this.x2 = new Point(x + w, y + h);
			this.x3 = new Point(x,     y + h);
		}

		/// <summary>
		/// Compares the corners by value and in order, so the same corners listed in a different
		/// order count as unequal.
		/// </summary>
		internal bool Compare(Box4Corner cornerBox) {
			if (  cornerBox.x0 != this.x0 ||
						cornerBox.x1 != this.x1 ||
						cornerBox.x2 != this.x2 ||
						cornerBox.x3 != this.x3     ) {
				return false;
			}
			return true;
		}
  }
}
