/*
 * Builds the per-result columns: one RectangleResult per result class from DocumentResultClass.
 * Each column holds cells keyed by state, or by state and reference when references are shown.
 * Each document also adds to the SampleCount of the column named after its category. Lists stay
 * sorted through insertion at the BinarySearch position, and IsSelected repeats the same keys.
 */
using System;
using System.Drawing;

using DrabeTix.Act.Core;
using DrabeTix.Act.Design.Analysis.Rectangle;
using DrabeTix.Act.Engine;

namespace DrabeTix.Act.Design.Analysis.Rectangle
{
  internal class RectangleResults : RectangleCollectionBase
  {
    private bool showReferences;
    
    public RectangleResults(bool showReferences)
    {
      this.showReferences = showReferences;
    }

    /// <summary>
    /// Finds the document's column and cell with the same keys AddDocument used and returns the
    /// cell's Selected flag; false if either is not found.
    /// </summary>
    public override bool IsSelected(DocumentResult documentResult, DrabeTix.Act.Engine.State state)
    {
      RectangleResult rectangleResult = new RectangleResult();
      rectangleResult.Result = DocumentResultClass(documentResult);
      
      int i = SubRectangles.BinarySearch(rectangleResult);
      if(i >= 0)
      {
        rectangleResult = (RectangleResult) SubRectangles[i];
        if(showReferences)
        {
          RectangleResultStateReference rectangleResultState = new RectangleResultStateReference();

          rectangleResultState.Result    = RectangleCollectionBase.DocumentResultClass(documentResult);
          rectangleResultState.State     = state;
          rectangleResultState.Reference = documentResult.CategoryName;

          int j = rectangleResult.SubRectangles.BinarySearch(rectangleResultState);
          if(j >= 0)
          {
            rectangleResultState = (RectangleResultStateReference) rectangleResult.SubRectangles[j];
            return rectangleResultState.Selected;
          }
        }
        else
        {
          RectangleResultState rectangleResultState = new RectangleResultState();

          rectangleResultState.Result = RectangleCollectionBase.DocumentResultClass(documentResult);
          rectangleResultState.State  = state;

          int j = rectangleResult.SubRectangles.BinarySearch(rectangleResultState);
          if(j >= 0)
          {
            rectangleResultState = (RectangleResultState) rectangleResult.SubRectangles[j];
            return rectangleResultState.Selected;
          }
        }
      }
      
      return false;
    }

    /// <summary>
    /// A document counts once in its result column and cell, then once more in the SampleCount of
    /// its category column.
    /// </summary>
    public override void AddDocument(DocumentResult documentResult, DrabeTix.Act.Engine.State state)
    {
      RectangleResult rectangleResult1 = new RectangleResult();
      rectangleResult1.Result = RectangleCollectionBase.DocumentResultClass(documentResult);
      
      int i = SubRectangles.BinarySearch(rectangleResult1);
      if(i < 0)
      {
        i = ~i;

        SubRectangles.Insert(i, rectangleResult1);
      }
      else
      {
        rectangleResult1 = (RectangleResult) SubRectangles[i];
      }

      // The column count is the divisor for its cells' percents.
      rectangleResult1.Count++;

      if(showReferences)
      {
        RectangleResultStateReference rectangleResultState = new RectangleResultStateReference();
            
        rectangleResultState.Result    = RectangleCollectionBase.DocumentResultClass(documentResult);
        rectangleResultState.State     = state;
        rectangleResultState.Reference = documentResult.CategoryName;

        int j = rectangleResult1.SubRectangles.BinarySearch(rectangleResultState);
        if(j < 0)
        {
          j = ~j;

          rectangleResult1.SubRectangles.Insert(j, rectangleResultState);
          // Parent is set on insertion so the cell can relate its count to the column.
          rectangleResultState.Parent = rectangleResult1;
        }
        else
        {
          rectangleResultState = (RectangleResultStateReference) rectangleResult1.SubRectangles[j];
        }

        rectangleResultState.Count++;
      }
      else
      {
        RectangleResultState rectangleResultState = new RectangleResultState();
            
        rectangleResultState.Result = RectangleCollectionBase.DocumentResultClass(documentResult);
        
        // Unknown and UnknownReference share a cell when references are hidden.
        rectangleResultState.State  = state == DrabeTix.Act.Engine.State.UnknownReference ? DrabeTix.Act.Engine.State.Unknown : state;

        int j = rectangleResult1.SubRectangles.BinarySearch(rectangleResultState);
        if(j < 0)
        {
          j = ~j;

          rectangleResult1.SubRectangles.Insert(j, rectangleResultState);
          rectangleResultState.Parent = rectangleResult1;
        }
        else
        {
          rectangleResultState = (RectangleResultState) rectangleResult1.SubRectangles[j];
        }

        rectangleResultState.Count++;
      }

      // The category column may differ from the result column; e.g. a document trained as A but
      // classified as B raises the Count of B and the SampleCount of A. If A has no column yet, it
      // is inserted with Count 0, which gives it percent 0 and zero width in the map.
      rectangleResult1 = new RectangleResult();
      rectangleResult1.Result = documentResult.CategoryName;
      
      i = SubRectangles.BinarySearch(rectangleResult1);
      if(i < 0)
      {
        i = ~i;

        SubRectangles.Insert(i, rectangleResult1);
      }
      else
      {
        rectangleResult1 = (RectangleResult) SubRectangles[i];
      }

      rectangleResult1.SampleCount++;
    }
  }
}
