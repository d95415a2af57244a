/*
 * Wraps a raw handle, or a WPF window's handle, as a Windows Forms IWin32Window.
 */
using System;
using System.Windows.Forms;

namespace Lorvidex.Data
{
    public class WindowWrapper : IWin32Window
    {
        public WindowWrapper(IntPtr handle)
        {
            Handle = handle;
        }

        public WindowWrapper(System.Windows.Window window)
        {
            var interopHelper = new System.Windows.Interop.WindowInteropHelper(window);
            // Read once here; a WPF window without a native window yet yields IntPtr.Zero.
            Handle = interopHelper.Handle;
        }

        #region IWin32Window Members

        public IntPtr Handle { get; private set; }

        #endregion
    }
}
