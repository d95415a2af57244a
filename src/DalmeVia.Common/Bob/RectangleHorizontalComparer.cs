/*
 * Orders rectangles left to right by horizontal centre (Left + Width / 2, integer division), then
 * by left edge, then by top edge.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Bob
{
	public class RectangleHorizontalComparer : IComparer<Rectangle>
	{
		public int Compare( Rectangle a, Rectangle b )
		{
			int c = (a.Left + (a.Width / 2)).CompareTo( b.Left + (b.Width / 2) );
			if ( c == 0 )
				c = a.Left.CompareTo( b.Left );
			if ( c == 0 )
				c = a.Top.CompareTo( b.Top );
			return c;
		}
	}
}
