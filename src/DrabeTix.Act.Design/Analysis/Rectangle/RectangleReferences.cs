/*
 * Builds the per-reference columns: one RectangleReference per category name. Each column holds
 * cells keyed by state, or by state and result class when references are shown. Both lists stay
 * sorted because every insert goes at the position BinarySearch reports, and IsSelected uses the
 * same keys to find the cell a document was counted in.
 */
using System;
using System.Drawing;

using DrabeTix.Act.Core;
using DrabeTix.Act.Design.Analysis.Rectangle;
using DrabeTix.Act.Engine;

namespace DrabeTix.Act.Design.Analysis.Rectangle
{
  internal class RectangleReferences : RectangleCollectionBase
  {
    private bool showReferences;
    
    public RectangleReferences(bool showReferences)
    {
      this.showReferences = showReferences;
    }

    /// <summary>
    /// Rebuilds the key from the document, looks up the column and then the cell, and returns the
    /// cell's Selected flag; false when either is missing.
    /// </summary>
    public override bool IsSelected(DocumentResult documentResult, DrabeTix.Act.Engine.State state)
    {
      RectangleReference rectangleResult1 = new RectangleReference();
      rectangleResult1.Reference = documentResult.CategoryName;
      
      int i = SubRectangles.BinarySearch(rectangleResult1);
      if(i >= 0)
      {
        rectangleResult1 = (RectangleReference) SubRectangles[i];

        if(showReferences)
        {
          RectangleReferenceStateResult result = new RectangleReferenceStateResult();

          result.Result    = RectangleCollectionBase.DocumentResultClass(documentResult);
          result.State     = state;
          result.Reference = documentResult.CategoryName;

          int j = rectangleResult1.SubRectangles.BinarySearch(result);
          if(j >= 0)
          {
            result = (RectangleReferenceStateResult) rectangleResult1.SubRectangles[j];
            return result.Selected;
          }
        }
        else
        {
          // There is no UnknownReference folding here: with references hidden, the caller's
          // GetState never passes that state, so the key still matches AddDocument.
          RectangleReferenceState rectangleStates = new RectangleReferenceState();

          rectangleStates.Reference = documentResult.CategoryName;
          rectangleStates.State     = state;

          int j = rectangleResult1.SubRectangles.BinarySearch(rectangleStates);
          if(j >= 0)
          {
            rectangleStates = (RectangleReferenceState) rectangleResult1.SubRectangles[j];
            return rectangleStates.Selected;
          }
        }
      }
      
      return false;
    }

    /// <summary>
    /// Counts a document into its column and its cell, creating either one at its sorted position
    /// on first use.
    /// </summary>
    public override void AddDocument(DocumentResult documentResult, DrabeTix.Act.Engine.State state)
    {
      RectangleReference result1 = new RectangleReference();
      result1.Reference = documentResult.CategoryName;
      
      int i = SubRectangles.BinarySearch(result1);
      if(i < 0)
      {
        // BinarySearch returns the complement of the insertion point when nothing is found, e.g.
        // -3 becomes index 2.
        i = ~i;

        SubRectangles.Insert(i, result1);
      }
      else
      {
        result1 = (RectangleReference) SubRectangles[i];
      }

      // The column count includes every document in the column, so it is the divisor of the cell
      // percents.
      result1.Count++;

      if(showReferences)
      {
        RectangleReferenceStateResult sampleStateResult = new RectangleReferenceStateResult();
            
        sampleStateResult.Result    = RectangleCollectionBase.DocumentResultClass(documentResult);
        sampleStateResult.State     = state;
        sampleStateResult.Reference = documentResult.CategoryName;

        int j = result1.SubRectangles.BinarySearch(sampleStateResult);
        if(j < 0)
        {
          j = ~j;

          result1.SubRectangles.Insert(j, sampleStateResult);
          // Parent is set only on a new cell; the tooltip divides by the parent's count.
          sampleStateResult.Parent = result1;
        }
        else
        {
          sampleStateResult = (RectangleReferenceStateResult) result1.SubRectangles[j];
        }

        sampleStateResult.Count++;
      }
      else
      {
        RectangleReferenceState sampleStates = new RectangleReferenceState();
            
        sampleStates.Reference = documentResult.CategoryName;
        
        // UnknownReference and Unknown share one cell when references are hidden.
        sampleStates.State     = state == DrabeTix.Act.Engine.State.UnknownReference ? DrabeTix.Act.Engine.State.Unknown : state;

        int j = result1.SubRectangles.BinarySearch(sampleStates);
        if(j < 0)
        {
          j = ~j;

          result1.SubRectangles.Insert(j, sampleStates);
          sampleStates.Parent = result1;
        }
        else
        {
          sampleStates = (RectangleReferenceState) result1.SubRectangles[j];
        }

        sampleStates.Count++;
      }
    }
  }
}
