using System;

namespace DrabeTix.Link.EC
  {
  /// <summary>
  /// Interface for a root link for the instrumentation OPnet controller.
  /// </summary>
  public interface IInstrumentationLink : IRootLink
    {
    /// <summary>
    /// Both calls take the same from/to range; this one only answers yes or no.
    /// </summary>
    bool HasActivityLogs(DateTime from, DateTime to);
    IActivityLogInfo[] GetActivityLogs(DateTime from, DateTime to);
    }
  }
