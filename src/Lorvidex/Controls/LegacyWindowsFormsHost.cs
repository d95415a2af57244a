/*
 * A WindowsFormsHost that paints over the window's non-client area after the base class handles
 * each WM_NCPAINT (0x85) message. It obtains a device context for the whole window from
 * GetWindowDC, fills a fixed green rectangle from the top-left corner, and then releases the
 * context.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms.Integration;

namespace Lorvidex.Controls
{
    public class LegacyWindowsFormsHost : WindowsFormsHost
    {
        [DllImport("User32.dll")]
    private static extern IntPtr GetWindowDC(IntPtr hWnd);
    
        [DllImport("User32.dll", CharSet=CharSet.Auto)]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
        
        protected override IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                IntPtr result = base.WndProc(hwnd, msg, wParam, lParam, ref handled);

                if (msg == 0x85)
                {
                    IntPtr hdc = GetWindowDC(hwnd);
                    // Zero means no device context was obtained, so nothing is drawn.
                    if ((int)hdc != 0)
                    {
                        Graphics g = Graphics.FromHdc(hdc);
                        g.FillRectangle(Brushes.Green, new Rectangle(0, 0, 4800, 23));
                        g.Flush();
                        ReleaseDC(hwnd, hdc);
                    }
                }

                return result;
            } 
            catch
            {
                // On any exception the message is reported as unhandled and zero is returned.
                // Debug.Assert only shows in debug builds.
                handled = false;
                Debug.Assert(false, "WM_NCPAINT screws up in some cases.");
                return IntPtr.Zero;
            }
        }
    }
}
