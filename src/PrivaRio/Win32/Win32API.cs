/*
 * Win32 constants grouped as enums for common-control notifications, custom draw, device
 * capabilities, DrawText, background mode, header and list-view messages, and window animation.
 * They are cast to integers when passed to native calls.
 */
using System;

namespace AlraVia.Cafe.Win32
{
	#region NotificationMessages
	public enum NotificationMessages
	{
		/// <summary>
		/// Notification codes are negative offsets from NM_FIRST: NM_RCLICK is 0 - 5 = -5,
		/// NM_CUSTOMDRAW is -12 and NM_NCHITTEST is -14. They are compared against the signed code
		/// field of NMHDR.
		/// </summary>
		NM_FIRST        = 0,
		NM_RCLICK       = NM_FIRST-5,
		NM_CUSTOMDRAW   = NM_FIRST-12,
		NM_NCHITTEST	= NM_FIRST-14
	}
	#endregion

	#region CustomDrawReturnFlags
	public enum CustomDrawReturnFlags
	{
		CDRF_DODEFAULT      = 0x00000000,
		CDRF_SKIPDEFAULT    = 0x00000004,
		CDRF_NOTIFYITEMDRAW = 0x00000020
	}
	#endregion

	#region CustomDrawDrawStateFlags
	public enum CustomDrawDrawStateFlags
	{
		CDDS_PREPAINT =     0x00000001,
		CDDS_ITEM     =     0x00010000,
		/// <summary>
		/// The item bit ORed with the prepaint bit: 0x00010000 | 0x00000001 = 0x00010001.
		/// </summary>
		CDDS_ITEMPREPAINT = (CDDS_ITEM | CDDS_PREPAINT)
	}
	#endregion

	#region DeviceCaps Stuff
	/// <summary>
	/// GetDeviceCaps indexes that return pixels per logical inch, horizontally and vertically.
	/// </summary>
	public enum DeviceCapsIndex
	{
		LOGPIXELSX = 88,
		LOGPIXELSY = 90
	}
	#endregion

	#region DrawText Stuff
	public enum DrawTextFormatFlags
	{
		DT_LEFT         =  0x00000000,
		DT_SINGLELINE   =  0x00000020,
		DT_CALCRECT     =  0x00000400,
		DT_MODIFYSTRING =  0x00010000,
		DT_WORD_ELLIPSIS = 0x00040000
	}
	#endregion

	#region BackgroundMode Stuff
	public enum BackgroundMode
	{
		TRANSPARENT  = 1,
		OPAQUE       = 2
	}
	#endregion

	#region HEADERCONTORL Flags, Mask, Format, Messages
	public enum HeaderControlHitTestFlags
	{ 
		HHT_ONDIVIDER   = 0x0004
	}
	
	public enum HeaderControlMessages
	{
		/// <summary>
		/// Message ids are offsets from HDM_FIRST, for example HDM_GETITEMW = 0x1200 + 11 = 0x120B.
		/// </summary>
		HDM_FIRST       =  0x1200,
		HDM_GETITEMRECT = (HDM_FIRST + 7),
		HDM_HITTEST     = (HDM_FIRST + 6),
		HDM_GETITEMW    = (HDM_FIRST + 11) ,
		HDM_SETITEMW    = (HDM_FIRST + 12) 
	}

	public enum HeaderItemFlags
	{
		HDI_TEXT = 0x0002,
		HDI_FORMAT = 0x0004
	}

	/// <summary>
	/// These bits go into HDITEM.fmt, and that field is only used when HDI_FORMAT is set in the
	/// mask.
	/// </summary>
	public enum HeaderItemFormat
	{
		HDF_SORTUP   = 0x0400,
		HDF_SORTDOWN = 0x0200
	}

	#endregion

	#region LV_COLUMN Masks, Fields, Messages
	public enum ListViewColumnFlags
	{
		LVCF_ORDER = 0x0020,
	}

	public enum ListViewMessages
	{
		/// <summary>
		/// Message ids are offsets from LVM_FIRST: 0x1000 + 95 = 0x105F and 0x1000 + 96 = 0x1060.
		/// </summary>
		LVM_FIRST    =  0x1000,
		LVM_GETCOLUMN = (LVM_FIRST + 95),
		LVM_SETCOLUMN = (LVM_FIRST + 96),

	}
	#endregion

	#region ANIMATE Styles
	/// <summary>
	/// The direction and effect flags combine with |, for example AW_SLIDE | AW_HOR_POSITIVE.
	/// AW_DURATION_DEFAULT is not a flag but a duration in milliseconds, kept in the same enum.
	/// </summary>
	public enum AnimateStyle
	{
		AW_HOR_POSITIVE      =0x00000001,
		AW_HOR_NEGATIVE      =0x00000002,
		AW_VER_POSITIVE      =0x00000004,
		AW_VER_NEGATIVE      =0x00000008,
		AW_CENTER            =0x00000010,
		AW_HIDE              =0x00010000,
		AW_ACTIVATE          =0x00020000,
		AW_SLIDE             =0x00040000,
		AW_BLEND             =0x00080000,
		AW_DURATION_DEFAULT  = 200
	}
	#endregion
}
