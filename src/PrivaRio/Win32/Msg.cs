/*
 * Win32 window message codes for notifications, left and right mouse button events and the start
 * of the user-defined range.
 */
using System.Windows.Forms;


namespace AlraVia.Cafe.Win32
{
	#region WM_MSG_NOTIFY PARAMS
	public enum Msg
	{
		WM_NOTIFY = 0x004E,
		WM_LBUTTONDOWN = 0x0201,
		WM_LBUTTONUP = 0x0202,
		WM_LBUTTONDBLCLK = 0x0203,
		WM_RBUTTONUP = 0x0205,
		WM_USER = 0x400
	}
	#endregion


}
