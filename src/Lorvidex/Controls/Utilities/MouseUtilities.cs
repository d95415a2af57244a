/*
 * Reads the cursor position through the Win32 GetCursorPos call and converts it into coordinates
 * relative to a given WPF visual.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;


namespace Lorvidex.Controls.Utilities {
  public class MouseUtilities {
    /// <summary>
    /// Sequential layout keeps X then Y as two 32-bit integers, matching the native point structure
    /// that the user32 calls fill in.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct Win32Point {
      public Int32 X;
      public Int32 Y;
    };

    [DllImport("user32.dll")]
    private static extern bool GetCursorPos(ref Win32Point pt);

    [DllImport("user32.dll")]
    private static extern bool ScreenToClient(IntPtr hwnd, ref Win32Point pt);

    /// <summary>
    /// Gets the current mouse position on screen
    /// </summary>
    public static Point GetMousePosition(Visual relativeTo) {
        Win32Point mouse;
        mouse = new Win32Point();
        GetCursorPos(ref mouse);
        // PointFromScreen maps the screen position into the visual's own coordinate space.
        return relativeTo.PointFromScreen(new Point(mouse.X, mouse.Y));
    }
  }
}
