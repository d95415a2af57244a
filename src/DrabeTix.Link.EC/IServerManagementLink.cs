namespace DrabeTix.Link.EC
	{
    // for now not extensible, use all parameters as obligatory parameters
    public interface IServerManagementInfo
        {
        /// <summary>
        /// Each value has its own setter on IServerManagementLink.
        /// </summary>
        int MaxBatchCount                { get; }
        int LowerDriveLimitPercent       { get; }
        }

 /// <summary>
  /// Interface for a root link for managing the server management component in the DrabeTix Engineering Cockpit.
  /// </summary>
  public interface IServerManagementLink : IRootLink
      {
      /// <summary>
      /// Both settings are read together but written one value at a time.
      /// </summary>
      IServerManagementInfo GetServerManagementInfo();
      void SetMaxBatchCount(int maxBatchCount);
      void SetLowerDriveLimitPercent(int lowerDriveLimitPercent);
      }
  }
