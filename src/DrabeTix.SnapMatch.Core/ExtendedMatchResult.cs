using System;

namespace DrabeTix.SnapMatch.Core
{
  /// <summary>
  /// Extends the MatchResult to return additional informations like the feature constellation.
  /// </summary>
  public class ExtendedMatchResult : MatchResult
  {
    #region constructor
    /// <summary>
    /// Constructor
    /// </summary>
    public ExtendedMatchResult() : base()
    {
      // nothing to do
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public ExtendedMatchResult(int recordIndex, double confidence) : base( recordIndex, confidence)
    {
      // nothing to do
    }
    #endregion constructor

    /// <summary>
    /// feature constellation property
    /// </summary>
    public FeatureConstellation FeatureConstellation
    {
      get
      {
        return featureConstellation;
      }
      set
      {
        featureConstellation = value;
      }
    }

    #region further methods
    /// <summary>
    /// string representation
    /// </summary>
    public override string ToString()
    {
      // FeatureConstellation must be set first, because the field starts null.
      return String.Format( "{0} {1}", base.ToString(), featureConstellation.ToString() );
    }
    #endregion further methods

    #region privates
    private FeatureConstellation featureConstellation;
    #endregion

  }
}
