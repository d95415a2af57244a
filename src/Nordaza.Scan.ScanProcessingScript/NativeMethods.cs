using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanProcessingScript
{
  /// <summary>
  /// The entry points load from native DLLs located through the current directory that Init sets.
  /// </summary>
  internal static class NativeMethods
  {
    /// <summary>
    /// SLOG_LOGTO_SILENT) to stop logging output in the DLLs
    /// </summary>
    /// <param name="silentMode"></param>
    [DllImport("CCLayerU_Scan.dll")]
    public static extern void SetLogSilentModeW(bool silentMode);

    /// <summary>
    /// SLOG_LOGTO_SILENT) to stop logging output in the DLLs
    /// </summary>
    /// <param name="silentMode"></param>
    [DllImport("CCLayer_Scan.dll")]
    public static extern void SetLogSilentModeA(bool silentMode);

    /// <summary>
    /// Declared Cdecl, unlike the logging imports, which use the default calling convention; Init
    /// catches a failure of this call and only traces it.
    /// </summary>
    [DllImport("ClientLang_Scan.dll", CallingConvention=CallingConvention.Cdecl)]
    public static extern void SetProductVersion(int major, int minor, int revision);
  }
}
