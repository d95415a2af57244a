/*
 * Holds an opaque byte buffer as a persistable attribute that can be attached to a page, a
 * document or the stock. The Data property copies bytes in and out inside read or modify activator
 * scopes, and a failed set asks the stock internals to roll back before rethrowing. The base class
 * drives persistence through the Internal overrides: serialize writes the raw bytes, deserialize
 * reads the whole stream back, and free, alloc and is-loaded decide whether the buffer is present.
 * The XML section stays empty; on section load the bytes come from the storage stream named after
 * the unique ID.
 */
using System;
using System.Xml;
using System.IO;
namespace Nordaza.Scan.DocumentModel
{

  /// <summary>
  /// Summary description for AttrBinary.
  /// </summary>
  public class AttrBinary : IPersistableItemImpl, IAttrBinary, IPageAttr, IDocAttr, IStockAttr
  {
    private byte[] m_data;
    /// <summary>
    /// Set by each of the three SetOwner methods, so it holds whichever owner was assigned last.
    /// </summary>
    IAttrOwner m_owner;
    public AttrBinary(IStockInternals internals, long uniqueID)
      : base(internals, uniqueID)
    {
      m_data = null;
    }

    //-------------------------------------------------------------------
    public byte[] Data
    {
      get
      {
        using (ItemActivatorRead m = new ItemActivatorRead(this))
        {
          // Returns a copy, so changes to the returned array do not reach the stored buffer.
          return m_data.Clone() as byte[];
        }
      }
      set
      {
        using (ItemActivatorModify m = new ItemActivatorModify(this))
        {
          try
          {
            // Stores a copy of the caller's array; a null value makes Clone throw, which lands in
            // the catch below.
            m_data = value.Clone() as byte[];
          }
          catch (Exception e)
          {
            // The rollback request is made before the wrapped exception leaves the modify scope.
            m_Internals.MarkForRollback();
            throw new System.ApplicationException("Data-set failed", e);
          }
        }
      }
    }

    #region Overrides

    protected override void InternalSerialize(Stream stream)
    {
      stream.Write(m_data, 0, m_data.Length);
      stream.Flush();
    }

    //-------------------------------------------------------------------
    protected override bool InternalDeserialize(Stream stream)
    {
      // The whole stream length becomes the buffer size; the result is true only if Read filled
      // it, e.g. a 10-byte stream gives true only when Read returns 10.
      Int64 length = stream.Length;
      m_data = new byte[length];
      int uRead = stream.Read(m_data, 0, (int)length);
      return length == uRead;
    }

    //-------------------------------------------------------------------
    protected override void InternalFree()
    {
      m_data = null;
    }

    //-------------------------------------------------------------------
    protected override void InternalAlloc()
    {
      // An empty but non-null buffer makes InternalIsLoaded report true.
      m_data = new byte[0];
    }

    //-------------------------------------------------------------------
    protected override bool InternalIsLoaded()
    {
      return m_data != null;
    }

    #endregion

    #region IPageAttr members
    void IPageAttr.SetOwner(IPageAttrOwner owner)
    {
      m_owner = owner;
    }
    #endregion

    #region IDocAttr members
    void IDocAttr.SetOwner(IDocAttrOwner owner)
    {
      m_owner = owner;
    }
    #endregion

    #region IStockAttr members
    void IStockAttr.SetOwner(IStockAttrOwner owner)
    {
      m_owner = owner;
    }
    #endregion

    #region IAttr members
    void IAttr.SectionSerialize(XmlWriter writer)
    {
    }
    //-------------------------------------------------------------------
    bool IAttr.SectionDeserialize(XmlReader reader)
    {
      // With no stream the buffer is left as it was; true is returned either way, and the result
      // of InternalDeserialize is not used.
      Stream stream = Storage.GetReadStream(UniqueID.ToString());
      if (stream != null)
      {
        try
        {
          InternalDeserialize(stream);
        }
        finally
        {
          stream.Dispose();
        }
      }

      return true;
    }

    //-------------------------------------------------------------------
    string IAttr.SectionUniqueID
    {
      get
      {
        return UniqueID.ToString();
      }
    }
    #endregion
  }
}
