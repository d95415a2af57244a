/*
 * Handler signature reporting a zoom request as its sender plus a ZoomType value.
 */
namespace Nordaza.Scan.View
{
	public delegate void ZoomEventHandler(object sender, ZoomType zoomType);
}
