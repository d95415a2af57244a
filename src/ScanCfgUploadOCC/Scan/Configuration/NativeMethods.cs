using System.Runtime.InteropServices;

namespace Scan.Configuration
{
    /// <summary>
    /// Provides access to the native help interface
    /// from .NET.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// The identifier for PIDs defined in the range
        ///  HIDS_GENERAL_BASE to (HIDS_GENERAL_END-1).
        /// </summary>
        public const uint NLS_HELP_CONTEXT_OFFSET_IDD = 131072;

        /// <summary>
        /// Instructs OCC NLS to show the help file in the context of the internal current NLS ModuleResourceInstanceHandle.
        /// </summary>
        /// <param name="hWnd">The window handle.</param>
        /// <param name="dwContext">The context ID.</param>
        /// <param name="a_HelpFileName">The help file name.</param>
        [DllImport("MFCControls_Scan.dll", CharSet = CharSet.Auto)]
        public static extern int NLSHelpContext(int hWnd, uint dwContext, string a_HelpFileName);
    }
}
