/*
 * Holds the totals strip: one RectangleState per state, counting all documents whatever their
 * class. The list is kept sorted by inserting at the BinarySearch position.
 */
using System;
using System.Drawing;

using DrabeTix.Act.Core;
using DrabeTix.Act.Design.Analysis.Rectangle;
using DrabeTix.Act.Engine;

namespace DrabeTix.Act.Design.Analysis.Rectangle
{
  internal class RectangleStates : RectangleCollectionBase
  {
    /// <summary>
    /// Looks the state up and returns its Selected flag; false when no document had that state.
    /// </summary>
    public override bool IsSelected(DocumentResult documentResult, DrabeTix.Act.Engine.State state)
    {
      DrabeTix.Act.Design.Analysis.Rectangle.RectangleState rectangleState = new DrabeTix.Act.Design.Analysis.Rectangle.RectangleState();
      rectangleState.State = state;
      
      int i = SubRectangles.BinarySearch(rectangleState);
      if(i >= 0)
      {
        rectangleState = (DrabeTix.Act.Design.Analysis.Rectangle.RectangleState) SubRectangles[i];
        return rectangleState.Selected;
      }
      
      return false;
    }
    
    public override void AddDocument(DocumentResult documentResult, DrabeTix.Act.Engine.State state)
    {
      DrabeTix.Act.Design.Analysis.Rectangle.RectangleState result1 = new DrabeTix.Act.Design.Analysis.Rectangle.RectangleState();
      result1.State = state;

      int i = SubRectangles.BinarySearch(result1);
      if(i < 0)
      {
        i = ~i;

        SubRectangles.Insert(i, result1);
        // The parent is the collection itself, whose Count the caller sets to the document total.
        result1.Parent = this;
      }
      else
      {
        result1 = (DrabeTix.Act.Design.Analysis.Rectangle.RectangleState) SubRectangles[i];
      }

      result1.Count++;
    }
  }
}
