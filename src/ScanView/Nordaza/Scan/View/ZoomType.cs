/*
 * Zoom choices; None comes first, so it is the enum's default value.
 */
namespace Nordaza.Scan.View
{
	public enum ZoomType
	{
		None,
		ZoomIn,
		ZoomOut,
		ZoomToWindow,
		ZoomToWidth,
		ZoomToHeight
	}
}
