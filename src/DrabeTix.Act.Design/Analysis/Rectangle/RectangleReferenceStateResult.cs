/*
 * A per-reference cell that also records the result class. It is used when references are shown,
 * so that one column splits by both state and classification.
 */
using System;
using System.Drawing;
using System.Globalization;

using DrabeTix.Act.Core;
using DrabeTix.Act.Engine;

namespace DrabeTix.Act.Design.Analysis.Rectangle
{
  public class RectangleReferenceStateResult : RectangleReferenceState, IComparable
  {
    public RectangleReferenceStateResult()
    {
    }

    private string result;

    public override string Result
    {
      get
      {
        return result;
      }
      set
      {
        result = value;
      }
    }
    
    public override string ToolTipText
    {
      get
      {
        float percent = (float) Count / (float) Parent.Count * 100F;
        // A not classified result gets its own wording; the arguments are reordered so the
        // reference prints first.
        return String.Format(CultureInfo.InvariantCulture, "Trained as: {2}" + Environment.NewLine + "State: {1}" + Environment.NewLine + "{0}" + Environment.NewLine + "{3} {4}, {5} %", Result == "not classified" ? "Not classified" : String.Format(CultureInfo.InvariantCulture, "Classified to: {0}", Result), State, Reference, Count, (Count > 1) ? "documents" : "document", percent.ToString("0.00", CultureInfo.InvariantCulture));
      }
    }

    /// <summary>
    /// Orders by the inherited comparison first and by Result only on ties. Redeclaring IComparable
    /// on this class maps interface calls, such as those from BinarySearch, to this method rather
    /// than the base one.
    /// </summary>
    public new int CompareTo(object obj)
    {
      int i = base.CompareTo(obj);
      if(i != 0) return i;
      
      RectangleReferenceStateResult rr = (RectangleReferenceStateResult) obj;

      return Result.CompareTo(rr.Result);
    }
  }
}
