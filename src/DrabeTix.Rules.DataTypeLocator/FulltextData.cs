/*
 * Holds the combined text of one or more documents together with one rectangle per character, and
 * converts between positions in that text and areas on the page. Content is the documents' text
 * placed end to end. documentRectangles has one array per document, with entries that line up with
 * that document's characters. sourceNames is indexed by the same document number. Position lookups
 * first walk the arrays to find the document that holds a position in the combined text, then
 * merge the rectangles of the characters in range. Box lookups go the other way, from a rectangle
 * to document-local character indexes or to text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace DrabeTix.Rules.DataTypeLocator
{
  public abstract class FulltextData
  {
    protected string content = "";
    protected List<string> sourceNames = new List<string>();
    /// <summary>
    /// Entry k of each array is the rectangle of character k of that document; empty rectangles are
    /// skipped whenever areas are merged.
    /// </summary>
    protected List<Rectangle[]> documentRectangles = new List<Rectangle[]>();

    #region Properties

    public string Content
    {
      get { return content; }
    }

    public List<string> SourceNames
    {
      get { return sourceNames; }
    }

    #endregion Properties


    #region Methods

    public void Clear()
    {
      documentRectangles = new List<Rectangle[]>();
      sourceNames = new List<string>();
      content = "";
    }

    public KeyValuePair<int, Rectangle> GetPositionFromAsciiCoordinates(int start, int length)
    {
      if (documentRectangles == null)
        return new KeyValuePair<int, Rectangle>(-1, Rectangle.Empty);

      // Get the index of the document from the start 
      int docIndex = 0;
      int docStartPositionOffset = 0;
      // Whole documents are passed over until start falls inside one: with documents of 10 and 5
      // characters and start 12, the loop passes the first, leaving docIndex 1 and offset 10, so
      // local index 2 is used.
      while (start >= (documentRectangles[docIndex].Length + docStartPositionOffset))
      {
        docStartPositionOffset += documentRectangles[docIndex].Length;
        docIndex++;
      }

      Rectangle rect = Rectangle.Empty;

      // The range is clipped at the end of the found document, so a span never reaches into the
      // next one.
      for (int i = 0; i < length; i++)
      {
        int index = start - docStartPositionOffset + i;

        if (index >= documentRectangles[docIndex].Length)
          break;

        Rectangle rectTemp = documentRectangles[docIndex][index];
        // Empty rectangles are left out because a union with Rectangle.Empty would stretch the
        // area to the origin.
        if (!rectTemp.IsEmpty)
        {
          if (rect.IsEmpty)
            rect = rectTemp;
          else
            rect = Rectangle.Union(rect, rectTemp);
        }
      }

      // If no character in range has a rectangle, the area comes back empty while the document
      // index is still set.
      return new KeyValuePair<int, Rectangle>(docIndex, rect);
    }

    /// <summary>
    /// Uses the same document search and rectangle merge as GetPositionFromAsciiCoordinates, but
    /// returns a Location that carries the located value and the name of the document the start
    /// fell in.
    /// </summary>
    public Location GetLocationsFromTextLocation(TextLocation textLocation)
    {
      if (documentRectangles == null)
        return null;

      int start = textLocation.Start;
      int length = textLocation.Length;

      int docIndex = 0;
      int docStartPositionOffset = 0;

      // Get the index of the document from the start 
      while (start >= (documentRectangles[docIndex].Length + docStartPositionOffset))
      {
        docStartPositionOffset += documentRectangles[docIndex].Length;
        docIndex++;
      }

      Rectangle rect = Rectangle.Empty;

      for (int i = 0; i < length; i++)
      {
        int index = start - docStartPositionOffset + i;

        if (index >= documentRectangles[docIndex].Length)
          break;

        Rectangle rectTemp = documentRectangles[docIndex][index];
        if (!rectTemp.IsEmpty)
        {
          if (rect.IsEmpty)
            rect = rectTemp;
          else
            rect = Rectangle.Union(rect, rectTemp);
        }
      }
      Location location = new Location(rect, textLocation.Value, sourceNames[docIndex]);

      return location;
    }

    /// <summary>
    /// Gets the position and lenth within a document's content for all characters that are in the box.
    /// </summary>
    /// <param name="sourceIndex">Index of the source document</param>
    /// <param name="rectangle">Box</param>
    public KeyValuePair<int, int> GetAsciiCoordsToBox(int sourceIndex, Rectangle rectangle)
    {
      int start = -1;
      int end = 0;
      int index = 0;
      // Indexes here are local to the chosen document, not positions in Content; the span runs
      // from the first to the last intersecting rectangle and includes any characters between them
      // that lie outside the box.
      foreach (Rectangle r in documentRectangles[sourceIndex])
      {
        if (rectangle.IntersectsWith(r))
        {
          if (start == -1)
            start = index;
          end = index;
        }
        index++;
      }

      return new KeyValuePair<int, int>(start, end - start + 1);
    }

    /// <summary>
    /// Gets the content within a document's content for all characters that are in the box.
    /// </summary>
    /// <param name="sourceIndex">Index of the source document</param>
    /// <param name="rectangle">Box</param>
    public string GetContentToBox(int sourceIndex, Rectangle rectangle)
    {
      int start = -1;
      int end = 0;
      StringBuilder result = new StringBuilder();
      // Total length of all earlier documents, used to turn local indexes into positions in
      // Content.
      int offset = documentRectangles.Take(sourceIndex).Sum(d => d.Length);
      int index = 0;
      // Intersecting characters are gathered into runs; only a non-empty rectangle outside the box
      // closes a run, and each run becomes its own line of the result.
      foreach (Rectangle r in documentRectangles[sourceIndex])
      {
        if (rectangle.IntersectsWith(r))
        {
          if (start == -1)
            start = index;
          end = index;
        }
        else if (start >= 0 && !r.IsEmpty)
        {
          if (result.Length > 0)
            result.AppendLine();
          // Substring indexes the combined content, so the document-local index is shifted by the
          // lengths of the earlier documents.
          result.Append(content.Substring(offset + start, end - start + 1));
          start = -1;
        }
        index++;
      }
      // Writes out the run that is still open when the document ends.
      if (start >= 0)
      {
        if (result.Length > 0)
          result.AppendLine();
        result.Append(content.Substring(offset + start, end - start + 1));
      }

      return result.ToString();
    }
    #endregion Methods
  }
}
