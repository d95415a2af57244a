/*
 * Declares a delegate that maps a rectangle, page number and compiled byte array to a rectangle.
 */
using System.Drawing;

namespace DrabeTix.Art.Repository
{
	public delegate Rectangle UndoTransformRectangle(Rectangle transformedRectangle, int pageNumber, byte[] compiledFulltext);
}
