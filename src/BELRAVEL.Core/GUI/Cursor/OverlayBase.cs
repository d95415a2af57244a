/*
 * Base for cursors derived from another cursor. The subclass builds the overlay on the first read
 * of Cursor, and Dispose frees the handle of that built cursor.
 */
#region Using directives

using BELRAVEL.Interop;
using WinCursor = System.Windows.Forms.Cursor;

#endregion

namespace BELRAVEL.GUI.Cursor
{
	using Win32 = BELRAVEL.Interop.Win32;
	public abstract class OverlayBase
	{
		private WinCursor cursor;

		public OverlayBase(WinCursor basedCursor)
		{
			BasedCursor = basedCursor;
		}

		public WinCursor Cursor
		{
			get
			{
				// A null result from CreateOverlay is not cached, so the next read tries again.
				if (cursor == null)
					cursor = CreateOverlay();

				return cursor;
			}
		}

		protected WinCursor BasedCursor { get; private set; }

		protected abstract WinCursor CreateOverlay();

		public void Dispose()
		{
			if (cursor != null)
			{
				Win32.DeleteObject(cursor.Handle);
			}
		}
	}
}
