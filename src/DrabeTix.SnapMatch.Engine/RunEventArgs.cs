using System;
using System.Collections;

namespace DrabeTix.SnapMatch.Engine
{
  /// <summary>
  /// The documents of a run of an IRuntime.
  /// </summary>
  public class RunEventArgs : EventArgs
  {
    private readonly Hashtable runtimeDocuments;
    private readonly bool containsError;

    public RunEventArgs(Hashtable runtimeDocuments)
    {
      this.runtimeDocuments = runtimeDocuments;
    }

    public RunEventArgs(Hashtable runtimeDocuments, bool containsError)
    {
      this.runtimeDocuments = runtimeDocuments;
      this.containsError = containsError;
    }

    /// <summary>
    /// True if the run's documents hold an error.
    /// </summary>
    public bool ContainsError
    {
      get { return containsError; }
    }

    public Hashtable RuntimeDocuments
    {
      get { return runtimeDocuments; }
    }
  }
}
