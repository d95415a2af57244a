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

    public RunEventArgs(Hashtable runtimeDocuments)
    {
      this.runtimeDocuments = runtimeDocuments;
    }

    public Hashtable RuntimeDocuments
    {
      get { return runtimeDocuments; }
    }
  }
}
