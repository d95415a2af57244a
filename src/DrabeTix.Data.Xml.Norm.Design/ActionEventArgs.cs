using System;

namespace DrabeTix.Data.Xml.Norm.Design
{
  /// <summary>
  /// Event data that carries a normalization action.
  /// </summary>
  public class ActionEventArgs : System.EventArgs
  {
    private INormAction action;

    public ActionEventArgs(INormAction action)
    {
      // Stores the reference as passed, null included, with no copy made.
      this.action = action;
    }

    public INormAction Action
    {
      get { return this.action; }
    }
  }
}
