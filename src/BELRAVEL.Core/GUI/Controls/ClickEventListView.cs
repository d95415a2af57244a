using System.Windows.Forms;

namespace BELRAVEL.GUI.Controls
{
	/// <summary>
	/// Extended list-view style bits, combined with bitwise OR and sent with
	/// LVM_SETEXTENDEDLISTVIEWSTYLE.
	/// </summary>
	public enum LVS_EX : int
	{
		LVS_EX_GRIDLINES = 0x00000001,
		LVS_EX_SUBITEMIMAGES = 0x00000002,
		LVS_EX_CHECKBOXES = 0x00000004,
		LVS_EX_TRACKSELECT = 0x00000008,
		LVS_EX_HEADERDRAGDROP = 0x00000010,
		LVS_EX_FULLROWSELECT = 0x00000020, 
		// applies to report mode only
		LVS_EX_ONECLICKACTIVATE = 0x00000040,
			// make hot tracking happen without hovering. 
			//  Cannot be the same as LVS_EX_TWOCLICKACTIVATE.
		LVS_EX_TWOCLICKACTIVATE = 0x00000080,
		LVS_EX_FLATSB = 0x00000100,
		LVS_EX_REGIONAL = 0x00000200,
		LVS_EX_INFOTIP = 0x00000400,
		LVS_EX_UNDERLINEHOT = 0x00000800,
		LVS_EX_UNDERLINECOLD = 0x00001000,
		LVS_EX_MULTIWORKAREAS = 0x00002000,
		LVS_EX_LABELTIP = 0x00004000,  // listview unfolds partly hidden labels if it does not have infotip text
		LVS_EX_BORDERSELECT = 0x00008000,      // border selection style instead of highlight
		LVS_EX_DOUBLEBUFFER = 0x00010000,
		LVS_EX_HIDELABELS = 0x00020000,
		LVS_EX_SINGLEROW = 0x00040000,
		LVS_EX_SNAPTOGRID = 0x00080000,  // Icons automatically snap to grid.
		LVS_EX_SIMPLESELECT = 0x00100000  // Also changes overlay rendering to top right for icon mode.
	}
	/// <summary>
	/// Message IDs are offsets from LVM_FIRST, so 0x1000 + 54 = 0x1036 sets extended styles.
	/// </summary>
	public enum LVM : int 
	{
		/// <summary>
		/// LVM_FIRST is the base for the offsets below; changing it shifts every message ID.
		/// </summary>
		LVM_FIRST = 0x1000, 
		LVM_SETICONSPACING = (LVM_FIRST + 53), 
		LVM_SETEXTENDEDLISTVIEWSTYLE = (LVM_FIRST + 54),
		LVM_GETEXTENDEDLISTVIEWSTYLE = (LVM_FIRST + 55)
	}
}
