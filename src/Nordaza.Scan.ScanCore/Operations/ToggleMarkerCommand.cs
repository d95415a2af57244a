/*
 * Flips every selected page's membership in the marker group: pages already in it are removed and
 * the others are added. Progress runs from 0 up to the selection's total page count, one step per
 * page. For example, three pages report 0, 1, 2 and 3.
 */
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanCore.Operations
{
  public class ToggleMarkerCommand : AbstractModifyCommand
  {
    private readonly string m_marker;

    /// <summary>
    /// This overload reports progress to a NoProgress object and passes null as the base's second
    /// argument.
    /// </summary>
    public ToggleMarkerCommand(IDocumentSelection selection, string marker)
      : base(selection, null, new NoProgress())
    {
      m_marker = marker;
    }

    public ToggleMarkerCommand(IDocumentSelection selection, string marker, IManualOperationCallback callback)
      : base(selection, callback)
    {
      m_marker = marker;
    }

    protected override IDocumentSelection ProcessSelection()
    {
      int progress = 0;
      int count = DocumentSelection.TotalPageCount;
      // Reports 0 before any page is touched, so an empty selection still produces one progress
      // call.
      Callback.Progress(progress, count);
      foreach (IDocument document in DocumentSelection)
      {
        IPageSelection pageSelection = DocumentSelection.GetPageSelection(document);
        foreach (IPage page in pageSelection)
        {
            if (page.IsInGroup(m_marker)) 
          {
            page.RemoveFromGroup(m_marker);
                Callback.Progress(++progress, count);
            }
          else
          {
            page.AddToGroup(m_marker);
                Callback.Progress(++progress, count);
            }
        }
      }
      return DocumentSelection;
    }
  }
}
