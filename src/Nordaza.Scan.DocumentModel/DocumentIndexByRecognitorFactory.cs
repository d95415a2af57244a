/*
 * Builds document index objects whose second constructor flag is true, marking them as set by
 * recognition. The static members serve .NET callers, and the instance members of the COM
 * interface delegate to them. Each property read creates a new index object.
 */
using Nordaza.Scan.DocumentModel;
using System;
using System.Runtime.InteropServices;
namespace Nordaza.Scan.DocumentModel
{
  /// <summary>
  /// A fixed GUID gives COM clients a stable class identity.
  /// </summary>
  [Guid("E3A125ED-2736-41A8-B28E-D6AC9471D720")]
  [ComVisible(true)]
  public class DocumentIndexByRecognitorFactory : IDocumentIndexFactory
  {
    #region Public Methods

    /// <summary>
		/// Indexing by recognitor.
		/// </summary>
    /// <param name="indexText">The index string.</param>
    /// <returns>The created DocumentIndex.</returns>
    public static IDocumentIndex Index(String indexText)
    {
      // The true flag separates recognitor indexes from user ones, which pass false.
      return new DocumentIndex(indexText, true);
    }

    /// <summary>
		/// Indexing by recognitor.
		/// </summary>
    /// <param name="indexText">The index string.</param>
    /// <param name="top">Top in pixel.</param>
    /// <param name="bottom">Bottom in pixel.</param>
    /// <param name="left">Left in pixel.</param>
    /// <param name="right">Right in pixel.</param>
    /// <returns>The created DocumentIndex.</returns>
    public static IDocumentIndex IndexWithArea(String indexText, int top, int bottom, int left, int right)
    {
      // The area values are passed on in the order top, bottom, left, right.
      return new DocumentIndex(indexText, true, top, bottom, left, right);
    }

    /// <summary>
    /// Each read returns a new instance, so two reads never give the same object.
    /// </summary>
    public static IDocumentIndex IndexNotRecognized
    {
      get
      {
        return new IndexNotRecognized();
      }
    }

    public static IDocumentIndex IndexBadChecksum
    {
      get
      {
        return new IndexBadChecksum();
      }
    }

    public static IDocumentIndex IndexRegularExpresion
    {
      get
      {
        return new IndexRegularExpresion();
      }
    }

    #endregion

    #region IDocumentIndexFactory

    /// <summary>
    /// Instance wrappers expose the static members through the interface so COM callers can reach
    /// them.
    /// </summary>
    public IDocumentIndex IndexCOM(String indexText)
    {
      return Index(indexText);
    }

    public IDocumentIndex IndexWithAreaCOM(String indexText, int top, int bottom, int left, int right)
    {
      return IndexWithArea(indexText, top, bottom, left, right);
    }

    public IDocumentIndex IndexNotRecognizedCOM
    {
      get
      {
        return IndexNotRecognized;
      }
    }

    public IDocumentIndex IndexBadChecksumCOM
    {
      get
      {
        return IndexBadChecksum;
      }
    }

    public IDocumentIndex IndexRegularExpresionCOM
    {
      get
      {
        return IndexRegularExpresion;
      }
    }
    #endregion
  }
}
