/*
 * Turns a list of document classification results into nested rectangle collections and lays them
 * out as a proportional map, a bar chart and a totals strip, then hit-tests and selects cells in
 * them. CountDocuments must run first. It builds or refills two collections: one with a cell per
 * state for the totals strip, and one with columns per result class or per reference, each holding
 * state cells, using GetState for every document. The Compute*Rectangles methods turn counts and
 * percentages into coordinates and skip the work when the size is unchanged. Cursor hit-tests and
 * toggles mark cells selected, rectangleLastSelected records which collection owns the selection,
 * and SelectedDocuments re-derives each document's state to list the names in selected cells.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

using DrabeTix.Act.Core;
using DrabeTix.Act.Engine;

namespace DrabeTix.Act.Design.Analysis
{
  using Rectangle;

  public class MapObject
  {
    /// <summary>
    /// Documents currently shown; replaced only through ShowResults, and walked again by
    /// CountDocuments and SelectedDocuments.
    /// </summary>
    private IList<DocumentResult> lastDocumentResults = new List<DocumentResult>();
    /// <summary>
    /// Must be set before CountDocuments or SelectedDocuments, since GetState calls it for every
    /// document.
    /// </summary>
    private Thresholds thresholds;
    private bool showReferences;
    private bool perResultClass = true;
    private string poorOcrQualityClassName = "";
    /// <summary>
    /// Columns for the map and bar views; null until CountDocuments builds it, and null again after
    /// any reset. Its concrete type depends on perResultClass.
    /// </summary>
    private RectangleCollectionBase rectangleResults;
    /// <summary>
    /// Totals strip with one cell per state; created and reset together with rectangleResults, so a
    /// null check on either covers both.
    /// </summary>
    private RectangleCollectionBase rectangleStates;
    /// <summary>
    /// Whichever of the two collections last received a selection; SelectionCount,
    /// SelectedDocuments and SelectedDocumentsRectangle read from it.
    /// </summary>
    private RectangleCollectionBase rectangleLastSelected;
    /// <summary>
    /// Set by ForceNewMapComputation so the next map or bar layout runs even at an unchanged size;
    /// that layout clears it.
    /// </summary>
    private bool forceNewMapComputation;
    private IRectangle cursorMapRectangle;
    private IRectangle cursorTotalsRectangle;
    /// <summary>
    /// Scale factors for the map and bar layouts; 1 keeps the size passed in.
    /// </summary>
    private float zoomFactor = 1.0f;
    private float zoomFactorVertical = 1.0f;
    
    public MapObject()
    {
    }

    public Thresholds Thresholds
    {
      set
      {
        thresholds = value;
      }
    }

    public bool ShowReferences
    {
      get
      {
        return showReferences;
      }
      set
      {
        if(showReferences != value)
        {
          showReferences = value;
          // The nesting of cells depends on this flag, so the collections are dropped and rebuilt
          // by the next CountDocuments.
          ResetRectangleCollections();
        }
      }
    }

    public IList<DocumentResult> LastDocumentResults
    {
      get
      {
        return lastDocumentResults;
      }
    }

    public int DocumentCount
    {
      get
      {
        return lastDocumentResults.Count;
      }
    }

    public void ShowResults(IList<DocumentResult> documentResults)
    {
      // Compared by reference: passing the same list instance again keeps the collections, and
      // CountDocuments then refills them in place.
      if (lastDocumentResults != documentResults)
      {
        lastDocumentResults = documentResults;
        ResetRectangleCollections();
      }
    }

    public bool PerResultClass
    {
      get
      {
        return perResultClass;
      }
      set
      {
        if(perResultClass != value)
        {
          perResultClass = value;
          // Switching between per-result and per-reference columns needs a different collection
          // type, so the collections are discarded.
          ResetRectangleCollections();
        }
      }
    }
    
    /// <summary>
    /// Drops all cached layout and selection state; later calls that check for null return early
    /// until CountDocuments runs, and SelectionCount reads 0.
    /// </summary>
    private void ResetRectangleCollections()
    {
      rectangleStates = null;
      rectangleResults = null;
      rectangleLastSelected = null;
    }
    
    internal void SetPoorOcrQualityClassName(string poorOcrQualityClassName)
    {
      this.poorOcrQualityClassName = poorOcrQualityClassName;
    }
    
    private DrabeTix.Act.Engine.State GetState(DocumentResult documentResult)
    {
      DrabeTix.Act.Engine.State state;

      // Category names ending in .Inactive are evaluated with the poor OCR quality class name; all
      // others use the plain threshold check.
      if (documentResult.CategoryName.EndsWith(".Inactive"))
        state = thresholds.GetDocumentState(documentResult, poorOcrQualityClassName);
      else
        state = thresholds.GetDocumentState(documentResult);
        
      // With references hidden, UnknownReference is reported as Unknown so both states fall into
      // one cell.
      if(!showReferences && state == DrabeTix.Act.Engine.State.UnknownReference)
        state = DrabeTix.Act.Engine.State.Unknown;
      
      return state;
    }

    /// <summary>
    /// Rebuilds counts and percentages from lastDocumentResults. The collections are either created
    /// new, or the existing ones are restored to their natural order and their top-level counts
    /// cleared before the documents are added again.
    /// </summary>
    public void CountDocuments()
    {
      if(rectangleResults == null)
      {
        rectangleStates = new Rectangle.RectangleStates();
        if(perResultClass)
          rectangleResults = new RectangleResults(showReferences);
        else
          rectangleResults   = new RectangleReferences(showReferences);
      }
      else
      {
        // AddDocument finds cells by BinarySearch, which needs the lists in natural order. The
        // previous run left them sorted by percent, so they are re-sorted first. Inner lists were
        // sorted by percent only when references are shown.
        rectangleResults.SubRectangles.Sort();
        if(showReferences)
        {
          foreach(IRectangle rectangleResult in rectangleResults.SubRectangles)
            rectangleResult.SubRectangles.Sort();
        }

        rectangleStates.Count   = 0;
        rectangleResults.Count = 0;
        
        // SampleCount exists only on per-result columns, so it is cleared only for that collection
        // type.
        if(rectangleResults is Rectangle.RectangleResults)
        foreach(RectangleResult rectangleResult in rectangleResults.SubRectangles)
          rectangleResult.SampleCount = 0;
      }
      
      foreach(DocumentResult documentResult in lastDocumentResults)
      {
        DrabeTix.Act.Engine.State state = GetState(documentResult);

        rectangleStates.AddDocument  (documentResult, state);
        rectangleResults.AddDocument(documentResult, state);
      }  

      // Totals equal the number of documents and are the divisors below; e.g. states holding 6, 3
      // and 1 of 10 documents get 0.6, 0.3 and 0.1.
      rectangleStates.Count   = lastDocumentResults.Count;
      rectangleResults.Count = lastDocumentResults.Count;
      
      foreach (IRectangle rectangleState in rectangleStates.SubRectangles)
        rectangleState.Percent = (float) rectangleState.Count / (float) rectangleStates.Count;

      // A column's percent is its share of all documents; each cell's percent is its share of its
      // own column, so the cells in a column sum to 1.
      foreach (IRectangle rectangleResult in rectangleResults.SubRectangles)
      {
        rectangleResult.Percent = (float) rectangleResult.Count / (float) rectangleResults.Count;
        
        foreach(IRectangle rectangleState in rectangleResult.SubRectangles)
          rectangleState.Percent = (float) rectangleState.Count / (float) rectangleResult.Count;
      }
      
      // Percent order is the drawing order; it stays until the next CountDocuments or
      // SelectedDocuments restores natural order.
      rectangleResults.SubRectangles.Sort(new DrabeTix.Act.Design.Analysis.Rectangle.RectanglePercentComparer());
      
      if(showReferences)
      foreach(IRectangle rectangleResult in rectangleResults.SubRectangles)
        rectangleResult.SubRectangles.Sort(new DrabeTix.Act.Design.Analysis.Rectangle.RectangleResultStateReferencePercentComparer());

      // Clearing the cached layout rectangles makes the next Compute*Rectangles call lay out
      // again, whatever size it gets.
      rectangleResults.Rectangle= RectangleF.Empty;
      rectangleStates.Rectangle    = RectangleF.Empty;
    }
    
    /// <summary>
    /// Stacks the state cells from top to bottom, each as tall as its share, starting at y 0; e.g.
    /// a height of 200 with percents 0.6, 0.3 and 0.1 gives 120, 60 and 20. Skipped when the size
    /// equals the one last laid out.
    /// </summary>
    public void ComputeTotalsRectangles(RectangleF rectangleSize)
    {
      if(rectangleStates == null) return;
      
      if(rectangleStates.Rectangle != rectangleSize)
      {
        rectangleStates.Rectangle = rectangleSize;

        float ypos = 0, height;
        
        foreach(IRectangle rectangleState in rectangleStates.SubRectangles)
        {
          height = rectangleState.Percent * rectangleStates.Rectangle.Height;
          rectangleState.Rectangle= new RectangleF(rectangleStates.Rectangle.X, ypos, rectangleStates.Rectangle.Width, height);
          ypos += height;
        }
      }
    }
    
    public void ForceNewMapComputation()
    {
      forceNewMapComputation = true;
    }

    /// <summary>
    /// Lays out the proportional map: columns sit side by side with widths set by their share of
    /// documents, and each column is split vertically by its cells. E.g. width 400 at zoom 2
    /// becomes 800, so a column at 0.25 is 200 wide, and a cell at 0.5 of it on height 300 is 150
    /// tall.
    /// </summary>
    public void ComputeMapRectangles(RectangleF rectangleSize)
    {
      if(rectangleResults == null) return;

      rectangleSize.Width *= zoomFactor;
      rectangleSize.Height *= zoomFactorVertical;
      
      // The map and bar layouts share rectangleResults.Rectangle as their cache, so switching
      // between them at the same size needs ForceNewMapComputation.
      if (rectangleResults.Rectangle != rectangleSize || forceNewMapComputation)
      {
        forceNewMapComputation = false;

        rectangleResults.Rectangle = rectangleSize;

        float left = 0, width, top, height;
        
        foreach(IRectangle rectangleResult in rectangleResults.SubRectangles)
        {
          width = rectangleResult.Percent * rectangleResults.Rectangle.Width;
          rectangleResult.Rectangle = new RectangleF(left, rectangleResults.Rectangle.Y, width, rectangleResults.Rectangle.Height);
          left += width;
          top = 0;
          int docCount = 0;
          DrabeTix.Act.Engine.State prevDocState = DrabeTix.Act.Engine.State.Invalid;
          foreach(IRectangle rectangleState in rectangleResult.SubRectangles)
          {
            if((docCount > 0) && (prevDocState != rectangleState.State)) docCount = 0;
            height = rectangleState.Percent * rectangleResult.Rectangle.Height;
            rectangleState.Rectangle= new RectangleF(rectangleResult.Rectangle.X, top, rectangleResult.Rectangle.Width, height);
            top += height;
            prevDocState = rectangleState.State;
            docCount++;
          }
        }
      }
    }

    /// <summary>
    /// Lays out the bar chart: columns of equal width whose heights are scaled against the count of
    /// the first column in the current order, aligned to the bottom.
    /// </summary>
    public void ComputeBarRectangles(RectangleF rectangleSize)
    {
      if(rectangleResults == null) return;

      rectangleSize.Width *= zoomFactor;
      rectangleSize.Height *= zoomFactorVertical;
      
      if (rectangleResults.Rectangle != rectangleSize || forceNewMapComputation)
      {
        forceNewMapComputation = false;

        rectangleResults.Rectangle = rectangleSize;

        float left = 0, width, bottom, height;
        // Count that maps to the full height; stays 1 when there are no columns.
        int maxWidth = 1;
        if(rectangleResults.SubRectangles.Count > 0)
          maxWidth = rectangleResults.SubRectangles[0].Count;
        foreach(IRectangle rectangleResult in rectangleResults.SubRectangles)
        {
          width = rectangleResults.Rectangle.Width/rectangleResults.SubRectangles.Count;
          rectangleResult.Rectangle = new RectangleF(left, rectangleResults.Rectangle.Y, width, rectangleResults.Rectangle.Height);
          left += width;
          bottom = 0;
          int docCount = 0;
          DrabeTix.Act.Engine.State prevDocState = DrabeTix.Act.Engine.State.Invalid;
          // Empty space above the bar; e.g. maxWidth 50, column count 20 and height 300 give 180,
          // and a cell of 10 documents below it is 60 tall.
          bottom = (maxWidth - rectangleResult.Count) * rectangleResult.Rectangle.Height / maxWidth;
          foreach(IRectangle rectangleState in rectangleResult.SubRectangles)
          {
            if((docCount > 0) && (prevDocState != rectangleState.State)) docCount = 0;
            height = rectangleState.Count * rectangleResult.Rectangle.Height / maxWidth ;
            rectangleState.Rectangle= new RectangleF(rectangleResult.Rectangle.X, bottom, rectangleResult.Rectangle.Width, height);
            bottom += height;
            prevDocState = rectangleState.State;
            docCount++;
          }
        }
      }
    }

    /// <summary>
    /// Hit-tests the map and remembers the cell under the point for ToggleSelectionCursorMap;
    /// returns null before CountDocuments.
    /// </summary>
    public IRectangle SetCursorMapRectangle(PointF point)
    {
      if(rectangleResults == null) return null;

      cursorMapRectangle = rectangleResults.RectangleToPoint(point);
      
      return cursorMapRectangle;
    }
    
    public IRectangle CursorMapRectangle
    {
      get
      {
        return cursorMapRectangle;
      }
    }
    
    public void CursorMapRectangleReset()
    {
      cursorMapRectangle = null;
    }

    /// <summary>
    /// Same as SetCursorMapRectangle, but against the totals strip, feeding
    /// ToggleSelectionCursorTotals.
    /// </summary>
    public IRectangle SetCursorTotalsRectangle(PointF point)
    {
      if(rectangleStates == null) return null;

      cursorTotalsRectangle = rectangleStates.RectangleToPoint(point);
      
      return cursorTotalsRectangle;
    }
    
    public IRectangle CursorTotalsRectangle
    {
      get
      {
        return cursorTotalsRectangle;
      }
    }

    public void CursorTotalsRectangleReset()
    {
      cursorTotalsRectangle = null;
    }

    public List<IRectangle> ResultRectangles
    {
      get
      {
        if(rectangleResults == null) return null;

        return rectangleResults.SubRectangles;
      }
    }

    /// <summary>
    /// Fills a new list with the cells that RectanglesToRectangle reports for box; returns null,
    /// not an empty list, before CountDocuments.
    /// </summary>
    public List<IRectangle> TotalsRectangleStatesToDraw(RectangleF box)
    {
      if(rectangleStates == null) return null;
      
      List<IRectangle> list = new List<IRectangle>();

      rectangleStates.RectanglesToRectangle(box, list);

      return list;
    }

    public List<IRectangle> MapRectangleStatesToDraw(RectangleF box)
    {
      if(rectangleResults == null) return null;
      
      List<IRectangle> list = new List<IRectangle>();
      
      rectangleResults.RectanglesToRectangle(box, list);

      return list;
    }

    public int SelectionCount
    {
      get
      {
        // Counted on whichever collection last took a selection; 0 before any selection or after a
        // reset.
        if(rectangleLastSelected != null)
          return rectangleLastSelected.SelectionCount;

        return 0;
      }
    }
    
    /// <summary>
    /// Clears the selection on both collections but leaves rectangleLastSelected as it is.
    /// </summary>
    public void Unselect()
    {
      if (rectangleResults != null)
        rectangleResults.Selected = false;
      
      if (rectangleStates != null)
        rectangleStates.Selected = false;
    }

    /// <summary>
    /// Selection lives in one view at a time: the totals strip is cleared and the map becomes the
    /// owner before the cell under the cursor is flipped.
    /// </summary>
    public void ToggleSelectionCursorMap()
    {
      if(rectangleStates == null) return;
      if(CursorMapRectangle == null) return;
    
      rectangleStates.Selected = false;
      rectangleLastSelected = rectangleResults;
      CursorMapRectangle.Selected = !CursorMapRectangle.Selected;
    }

    public void ToggleSelectionCursorTotals()
    {
      if(rectangleStates == null) return;
      if(CursorTotalsRectangle == null) return;

      rectangleResults.Selected = false;
      rectangleLastSelected = rectangleStates;
      CursorTotalsRectangle.Selected = !CursorTotalsRectangle.Selected;
    }

    /// <summary>
    /// Lists the names of documents whose cell is selected in the owning collection; returns an
    /// empty list when nothing was selected. IsSelected finds cells by BinarySearch, so the lists
    /// are put back in natural order for the lookup and then sorted by percent again for drawing.
    /// GetState is called again so each document maps to the same cell it was counted in.
    /// </summary>
    public List<string> SelectedDocuments()
    {
      List<string> list = new List<string>();

      if(rectangleLastSelected == null) return list;
      rectangleResults.SubRectangles.Sort();
      if(showReferences)
      {
        foreach(IRectangle rectangleResult in rectangleResults.SubRectangles)
          rectangleResult.SubRectangles.Sort();
      }
      
      foreach(DocumentResult documentResult in lastDocumentResults)
      {
        DrabeTix.Act.Engine.State state = GetState(documentResult);
        
        if(rectangleLastSelected.IsSelected(documentResult, state))
          list.Add(documentResult.DocumentName);
      }

      rectangleResults.SubRectangles.Sort(new DrabeTix.Act.Design.Analysis.Rectangle.RectanglePercentComparer());
      if(showReferences)
      foreach(IRectangle rectangleResult in rectangleResults.SubRectangles)
        rectangleResult.SubRectangles.Sort(new DrabeTix.Act.Design.Analysis.Rectangle.RectangleResultStateReferencePercentComparer());

      return list;
    }
    
    /// <summary>
    /// Bounds of all selected map cells; Empty when the selection belongs to the totals strip or
    /// nothing is selected.
    /// </summary>
    public RectangleF SelectedDocumentsRectangle()
    {
      RectangleF rectangle = RectangleF.Empty;

      if(rectangleResults == null) return rectangle;
      
      if(rectangleLastSelected == rectangleResults)
      {
        foreach(IRectangle rectangleResult2 in rectangleResults.SubRectangles)
        foreach(IRectangle rectangleState2 in rectangleResult2.SubRectangles)
        {
          if(rectangleState2.Selected)
          {
            // Empty marks that no cell has been found yet; later cells are merged in by union.
            if(rectangle == RectangleF.Empty)
              rectangle = rectangleState2.Rectangle;
            else
              rectangle = RectangleF.Union(rectangleState2.Rectangle, rectangle);
          }
        }
      }

      return rectangle;
    }

    public float ZoomFactor
    {
      set
      {
        zoomFactor = value;
      }
      get
      {
        return zoomFactor;
      }
    }

    public float ZoomFactorVertical
    {
      set
      {
        zoomFactorVertical = value;
      }
      get
      {
        return zoomFactorVertical;
      }
    }
    
    /// <summary>
    /// Moves the selection to the map and selects every cell of the column whose result is not
    /// classified, keeping cells already selected there. The columns are cast to RectangleResult,
    /// so this expects the per-result layout.
    /// </summary>
    public void SelectUnknowns()
    {
      if(rectangleStates == null) return;
    
      rectangleStates.Selected = false;
      rectangleLastSelected = rectangleResults;

      foreach(RectangleResult rectangleResult in rectangleResults.SubRectangles)
        if(rectangleResult.Result == "not classified")
          foreach(IRectangle rectangleState in rectangleResult.SubRectangles)
            rectangleState.Selected = true;
    }

    /// <summary>
    /// Moves the selection to the map and selects every cell whose state is False, in all columns,
    /// without clearing cells already selected in the map.
    /// </summary>
    public void SelectWrongs()
    {
      if(rectangleStates == null) return;
    
      rectangleStates.Selected = false;
      rectangleLastSelected = rectangleResults;

      foreach(IRectangle rectangleResult in rectangleResults.SubRectangles)
        foreach(RectangleState rectangleState in rectangleResult.SubRectangles)
          if(rectangleState.State == DrabeTix.Act.Engine.State.False)
            rectangleState.Selected = true;
    }
  }
}
