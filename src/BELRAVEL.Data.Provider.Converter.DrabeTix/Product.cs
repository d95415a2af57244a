using Lannevia.Version;

namespace BELRAVEL.Data.Provider.Converter.DrabeTix
{
  /// <summary>
  /// A static holder with no initializer, so Value stays null until some other code assigns it.
  /// </summary>
  internal static class ExtractionBinPath
  {
    /// <summary>
    /// Path to the directory holding the drabetix executable
    /// </summary>
    internal static string Value;
  }

  /// <summary>
  /// Also null until it is assigned.
  /// </summary>
  internal static class ExtractionRegistryKey
  {
    /// <summary>
    /// Path to the DrabeTix registry key
    /// </summary>   
    internal static string Value;
  }
}
