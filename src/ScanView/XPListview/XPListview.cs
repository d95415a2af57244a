/*
 * Declares placement positions for list view images and the delegate signatures for its
 * context-menu, painting and item-change notifications.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;
namespace XPListview
{
	public enum ImagePosition
	{
		TopLeft,
		TopCenter,
		TopRight,
		CenterLeft,
		CenterRight,
		AbsoluteMiddle,
		BottomLeft,
		BottomCenter,
		BottomRight
	}

	public delegate void XPListViewOnContextMenu(object sender, Point point);
	public delegate void XPListViewPainting(object sender);
	public delegate void XPListViewOnItemChanged(object sender);
}
