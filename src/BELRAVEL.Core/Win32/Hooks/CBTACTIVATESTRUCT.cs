using System;

namespace BELRAVEL.Win32.Hooks
{
  /// <summary>
  /// Defines the structure for the CBT_ACTIVATE struct
  /// </summary>
	
  public struct CBTACTIVATESTRUCT 
  {
    /// <summary>
    /// Nonzero when a mouse click caused the activation.
    /// </summary>
    public Int32 fMouse;
    public IntPtr hWndActive;
  }
	
}
