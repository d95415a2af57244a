namespace IXRARIX.Runtime {
  /// <summary>
  /// Image resolution, depends on adapter.
  /// </summary>
  public enum ImageResolution {
    /// <summary>
    /// Default setting, no changes.
    /// </summary>
    Unchanged = 0,

    DPI75 = 75,

    DPI100 = 100,

    DPI150 = 150,

    DPI200 = 200,

    DPI300 = 300
  }
}
