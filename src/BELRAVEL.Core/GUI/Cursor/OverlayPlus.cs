/*
 * Builds a copy of the based cursor with a small white box in its lower-right area, bordered gray
 * on top and left and black on bottom and right, holding a black plus sign. The cursor is drawn
 * into a bitmap, which is scanned for its rightmost non-transparent column. When that column lies
 * within the last 20, the cursor is redrawn into a bitmap 12 pixels wider. The finished bitmap
 * then becomes both the color and the mask bitmap of the based cursor's icon info.
 */
#region Using directives

using System;
using System.Drawing;
using System.Drawing.Imaging;
using BELRAVEL.Interop;
using WinCursor = System.Windows.Forms.Cursor;

#endregion

namespace BELRAVEL.GUI.Cursor
{
	using Win32 = BELRAVEL.Interop.Win32;
	public class OverlayPlus : OverlayBase
	{
		public OverlayPlus(WinCursor basedCursor)
			: base(basedCursor)
		{
		}

		protected override WinCursor CreateOverlay()
		{
			WinCursor newCursor = null;
			Bitmap bmpNewCrs = new Bitmap(BasedCursor.Size.Width, BasedCursor.Size.Height);
			Graphics g = Graphics.FromImage(bmpNewCrs);
			Win32.ICONINFO newIconInfo;
			int i, j;

			// The remaining icon info fields, such as the hotspot, come from the based cursor. If
			// this call fails, nothing is drawn and null is returned.
			if (Win32.GetIconInfo(BasedCursor.Handle, out newIconInfo))
			{
				BasedCursor.Draw(g, new Rectangle(0, 0, bmpNewCrs.Width, bmpNewCrs.Height));

				int maxColUsed = 0;
				for (i = 0; i < bmpNewCrs.Height; i++)
				{
					for (j = 0; j < bmpNewCrs.Width; j++)
					{
						if (bmpNewCrs.GetPixel(j, i).A != 0)
							maxColUsed = Math.Max(maxColUsed, j);
					}
				}

				bool enhanced = false;
				// Example: a 32-pixel-wide cursor whose rightmost opaque pixel is at column 12
				// stays 32 wide. At column 13 or beyond it becomes 44 wide.
				if (maxColUsed > bmpNewCrs.Size.Width - 20)
				{
					enhanced = true;
					bmpNewCrs = new Bitmap(BasedCursor.Size.Width + 12, BasedCursor.Size.Height);
					g = Graphics.FromImage(bmpNewCrs);
					BasedCursor.Draw(g, new Rectangle(0, 0, bmpNewCrs.Width, bmpNewCrs.Height));
				}
				// For a 32 by 32 bitmap the box spans columns 12 to 22 and rows 19 to 29. In the
				// widened case top is the height minus 11 instead of minus 13.
				int left = bmpNewCrs.Size.Width - 20;
				int top = bmpNewCrs.Size.Height - (enhanced ? 11 : 13);
				int width = 10;
				int height = 10;

				g.DrawLine(Pens.Gray, left, top, left + width - 1, top);
				g.DrawLine(Pens.Gray, left, top, left, top + height - 1);

				g.DrawLine(Pens.Black, left + width, top, left + width, top + height);
				g.DrawLine(Pens.Black, left, top + height, left + width, top + height);

				g.FillRectangle(Brushes.White, left + 1, top + 1, width - 1, height - 1);
				g.DrawLine(Pens.Black, left + width / 2, top + 3, left + width / 2, top + height - 3);
				g.DrawLine(Pens.Black, left + 3, top + height / 2, left + width - 3, top + height / 2);

				g.Flush();

				IntPtr hbitmap = bmpNewCrs.GetHbitmap();
				newIconInfo.hbmColor = hbitmap;
				newIconInfo.hbmMask = hbitmap;

				newCursor = new WinCursor(Win32.CreateIconIndirect(ref newIconInfo));

				// The GDI bitmap is deleted only after CreateIconIndirect has built the icon from
				// it.
				Win32.DeleteObject(hbitmap);
			}
			return newCursor;
		}
	}
}
