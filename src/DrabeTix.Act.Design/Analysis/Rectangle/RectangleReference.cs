/*
 * A map column keyed by the reference name alone. Its equality and ordering come from that string,
 * which lets BinarySearch in RectangleReferences find it and insert it at its sorted position.
 */
using System;
using System.Drawing;

using DrabeTix.Act.Core;
using DrabeTix.Act.Engine;

using RectangleState = DrabeTix.Act.Design.Analysis.Rectangle.RectangleState;

namespace DrabeTix.Act.Design.Analysis.Rectangle
{
  public class RectangleReference : RectangleCollectionBase, IComparable
  {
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

    public override string ToString()
    {
      return reference;
    }
    
    public override bool Equals(object obj)
    {
      return this.CompareTo(obj) == 0;
    }
    
    public override int GetHashCode()
    {
      // The hash is the code of the first character of Reference.
      return this.Reference.ToCharArray()[0];
    }
    
    public static bool operator == (RectangleReference r1, RectangleReference r2)
    {
      return r1.Equals(r2);
    }
    
    public static bool operator != (RectangleReference r1, RectangleReference r2)
    {
      return !(r1 == r2);
    }

    public static bool operator < (RectangleReference r1, RectangleReference r2)
    {
      return r1.CompareTo(r2) < 0;
    }
    
    public static bool operator > (RectangleReference r1, RectangleReference r2)
    {
      return r1.CompareTo(r2) > 0;
    }
    
    /// <summary>
    /// Orders by Reference using the culture-sensitive String.CompareTo; the cast expects another
    /// RectangleReference.
    /// </summary>
    public int CompareTo(object obj)
    {
      RectangleReference rr = (RectangleReference) obj;
      
      return Reference.CompareTo(rr.Reference);
    }
  }
}
