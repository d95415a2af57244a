/*
 * A state cell inside a per-reference column, carrying the reference name and a tooltip built from
 * its share of that column.
 */
using System;
using System.Drawing;
using System.Globalization;

using DrabeTix.Act.Core;
using DrabeTix.Act.Engine;

namespace DrabeTix.Act.Design.Analysis.Rectangle
{
  public class RectangleReferenceState : RectangleState
  {
    public RectangleReferenceState()
    {
    }

    private string reference;
    
    public override string Reference
    {
      get
      {
        return reference;
      }
      set
      {
        reference = value;
      }
    }

    public override string ToolTipText
    {
      get
      {
        // Share of the parent column, e.g. 3 of 12 documents gives 25.00 %. Invariant culture
        // keeps the decimal point, and a count of 1 reads document.
        float percent = (float) Count / (float) Parent.Count * 100F;
        return String.Format(CultureInfo.InvariantCulture, "Trained as: {0}" + Environment.NewLine + "State: {1}" + Environment.NewLine + "{2} {3}, {4} %", Reference, State.ToString(), Count, (Count>1)?"documents":"document", percent.ToString("0.00", CultureInfo.InvariantCulture));
      }
    }
  }
}
