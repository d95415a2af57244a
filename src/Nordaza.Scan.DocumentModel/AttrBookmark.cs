/*
 * A page attribute that carries nothing but its unique ID: it ignores its owner, writes nothing to
 * its XML section, accepts any section on read and reports the ID as its section identifier.
 */
using System;
using System.Xml;
namespace Nordaza.Scan.DocumentModel
{
  /// <summary>
  /// Summary description for AttrBookmark.
  /// </summary>
  public class AttrBookmark : IAttrBookmark
  {
    private Int64 m_uniqueID;
    //-------------------------------------------------------------------
    public AttrBookmark(IStockInternals internals, Int64 uniqueID)
    {
      // The internals argument is not kept; only the ID is stored.
      m_uniqueID = uniqueID;
    }

    #region IPageAttr members
    //-------------------------------------------------------------------
    void IPageAttr.SetOwner(IPageAttrOwner owner)
    {
    }
    #endregion

    #region IAttr members
    //-------------------------------------------------------------------
    string IAttr.SectionUniqueID
    {
      get
      {
        return m_uniqueID.ToString();
      }
    }

    //-------------------------------------------------------------------
    void IAttr.SectionSerialize(XmlWriter writer)
    {
    }

    //-------------------------------------------------------------------
    bool IAttr.SectionDeserialize(XmlReader reader)
    {
      return true;
    }
    #endregion
  }
}
