namespace DalmeVia.Common
{
  /// <summary>
  /// ClassificationProperties
  /// 
  /// Class definition for all Classification properties
  /// 
  /// </summary>
  [System.Serializable]
  public class ClassificationProperties
  {
    public bool EnableFromSeparationSheet { get; set; }
    public bool EnableByArt { get; set; }
    public bool EnableByRules { get; set; }
    public bool EnableByAct { get; set; }
    /// <summary>
    /// Classification from input is the only source enabled by default; all others start disabled.
    /// </summary>
    public bool EnableFromInput { get; set; } = true;
  }
}
