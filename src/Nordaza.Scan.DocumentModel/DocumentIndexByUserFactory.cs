/*
 * Builds document indexes entered by a user; only plain index text is supported, and every other
 * member of the interface throws NotSupportedException.
 */
using System;

namespace Nordaza.Scan.DocumentModel
{
  public class DocumentIndexByUserFactory : IDocumentIndexFactory
  {
    #region Public Methods
    /// <summary>
		/// Indexing by user.
		/// </summary>
    /// <param name="indexText">The index string.</param>
    /// <returns>The created DocumentIndex.</returns>
    public static IDocumentIndex Index(String indexText)
    {
      // The false flag marks the index as user-entered, unlike the recognitor factory's true.
      return new DocumentIndex(indexText, false);
    }
    #endregion

    #region IDocumentIndexFactory Implementations
    public IDocumentIndex IndexCOM(String indexText)
    {
      return Index(indexText);
    }

    /// <summary>
    /// Area, not-recognized, bad-checksum and regular-expression indexes exist only in the
    /// recognitor factory.
    /// </summary>
    public IDocumentIndex IndexWithAreaCOM(String indexText, int top, int bottom, int left, int right)
    {
      throw new NotSupportedException();
    }

    public IDocumentIndex IndexNotRecognizedCOM
    {
      get { throw new NotSupportedException(); }
    }

    public IDocumentIndex IndexBadChecksumCOM
    {
      get { throw new NotSupportedException(); }
    }

    public IDocumentIndex IndexRegularExpresionCOM
    {
      get { throw new NotSupportedException(); }
    }
    #endregion
  }
}
