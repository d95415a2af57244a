namespace DrabeTix.Art.Engine.Extension
{
  /// <summary>
  /// This class contains the engine parameters, that are edited by the ART GUI. 
  /// </summary>
  public class EngineParameters
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="EngineParameters"/> class.
    /// </summary>
    public EngineParameters()
    {
      this.FineMatchParameters = new FineMatchParameters();
      // This default is compared with result confidences on the 0..1 scale.
      this.MinimumFieldConfidence = 0.45;
    }

    /// <summary>
    /// Gets or sets the fine match parameters.
    /// </summary>
    /// <value>
    /// The fine match parameters.
    /// </value>
    public FineMatchParameters FineMatchParameters { get; set; }

    /// <summary>
    /// Gets or sets the minimum field confidence.
    /// </summary>
    /// <value>
    /// The minimum field confidence.
    /// </value>
    public double MinimumFieldConfidence { get; set; }
  }
}
