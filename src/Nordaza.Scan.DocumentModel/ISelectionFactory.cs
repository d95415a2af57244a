using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.DocumentModel
{
  /// <summary>
  /// Interface for DocumentSelection factory
  /// </summary>
  [ ComVisible( true ) ]
  [ Guid( "1e1b0588-bba1-3347-ba57-68e0a478891c" ) ]
  public interface ISelectionFactory
  {
    /// <summary>
    /// Return a DocumentSelection
    /// </summary>
    /// <param name="aPersistentStockSrc"> </param>
    IDocumentSelection CreateSelection( IPersistentStock aPersistentStockSrc );
  }
}
