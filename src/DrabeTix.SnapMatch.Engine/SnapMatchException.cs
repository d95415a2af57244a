using System;

namespace DrabeTix.SnapMatch.Engine
{
  /// <summary>
  /// An error of the SnapMatch engine: an index or a documents adaption that cannot be read or
  /// written, or data that does not fit the index.
  /// </summary>
  [Serializable]
  public class SnapMatchException : Exception
  {
    public SnapMatchException(string message)
      : base(message)
    {
    }

    public SnapMatchException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }

  /// <summary>
  /// A document is to be looked up, but the module has no index yet: its data must be imported
  /// first.
  /// </summary>
  [Serializable]
  public class NoIndexAvailableException : SnapMatchException
  {
    public NoIndexAvailableException()
      : base("No SnapMatch index is loaded. Please import the data of the module first.")
    {
    }
  }
}
