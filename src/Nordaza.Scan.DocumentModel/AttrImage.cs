/*
 * Keeps decoded page images in one process-wide cache capped by size, and persists their encoded
 * bytes in the stock's first image stream. ImageCache maps IDs to images and keeps a queue ordered
 * from least to most recently added or read, so eviction takes the oldest entry first. Reading
 * AttrImage.Data loads the image from storage on a cache miss, trying a raw color decode before
 * format autodetection. Setting Data caches the image, encodes it into pending bytes, records an
 * undo entry and marks the item modified; InternalSerialize later writes those bytes or deletes
 * the stream. Raw color bytes are kept by the owning Page.
 */
using System;
using System.Xml;
using System.IO;
using XImaging;
using System.Collections.Generic;
using System.Diagnostics;
using Nordaza.Clients.CommonLibrary;
namespace Nordaza.Scan.DocumentModel
{
  #region ImageCache Class
  /// <summary>
  /// This is a cache for the XImage objects
  /// </summary>
  class ImageCache
  {
    #region Private Data
    /// <summary>
    /// Front of the queue is the entry used longest ago; Add and the indexer move an ID to the
    /// back.
    /// </summary>
    Queue<Int64> m_Queue = new Queue<Int64>();
    internal Dictionary<Int64, XImage> m_Images = new Dictionary<Int64, XImage>();
    #endregion

    #region Private Methods
    /// <summary>
    /// Search and remove the specified ID from the queue.
    /// Here we traverse the queue remove the item and quit.
    /// </summary>
    /// <param name="uniqueID">Unique identifier</param>
    private void RemoveFromQueue(Int64 uniqueID)
    {
      // Rotates the queue exactly once, re-enqueuing every ID except the match, so order is kept;
      // e.g. [3,7,5] without 7 becomes [3,5].
      Int32 cnt = m_Queue.Count;
      for (Int32 i = 0; i < cnt; i++)
      {
        Int64 id = m_Queue.Dequeue();
        if (id != uniqueID)
        {
          m_Queue.Enqueue(id);
        }
      }
    }
    /// <summary>
    /// Calculate the size for the given XImage object.
    /// </summary>
    /// <param name="uniqueID">Unique identifier</param>
    /// <returns>XImage size in KB</returns>
    private Int32 GetImageSizeInKB(Int64 uniqueID)
    {
      Int32 size = 0;
      if (m_Images.ContainsKey(uniqueID))
      {
        XImage img = m_Images[uniqueID];
        // E.g. 1000x2000 at 8 bits: 16,000,000/8192 = 1953 by integer division, plus 1 gives 1954
        // KB, so every image counts at least 1 KB.
        size = (Int32)(img.Width * img.Height * img.BitsPerSample / (8 * 1024)) + 1;
        img = null;
      }
      return size;
    }
    #endregion

    #region Public Props and Methods
    private Int32 m_SizeInKB = 0;
    /// <summary>
    /// 90 * 1024 = 92160 KB.
    /// </summary>
    private const Int32 maxCacheSizeInKB = 90 * 1024; //Max to 90MB
    /// <summary>
    /// Is the cache already full?
    /// </summary>
    public bool IsFull
    {
      get
      {
        // The check runs before an add, so one add can take the total past the cap, e.g. 90000 KB
        // plus a 5000 KB image gives 95000 KB.
        return m_SizeInKB >= maxCacheSizeInKB;
      }
    }
    /// <summary>
    /// Add the item to the cache; fails if the cache is already full.
    /// </summary>
    public void Add(Int64 uniqueID, XImage image)
    {
      if (IsFull)
      {
        throw new Exception("ImageCache is full. Cannot add image.");
      }
      // Removing first subtracts the old size, so re-adding an ID does not count it twice, and the
      // ID moves to the back of the queue.
      if (m_Images.ContainsKey(uniqueID))
      {
        Remove(uniqueID);
      }

      //calculate and update the current cache size
      m_Queue.Enqueue(uniqueID);
      m_Images[uniqueID] = image;
      Int32 size = GetImageSizeInKB(uniqueID);
      m_SizeInKB += size;
    }
    /// <summary>
    /// Remove the item from the cache
    /// </summary>
    public void Remove(Int64 uniqueID)
    {
      if (m_Images.ContainsKey(uniqueID))
      {
        Int32 size = GetImageSizeInKB(uniqueID);
        // The size is recomputed from the stored image, matching what Add counted as long as its
        // width, height and bits are unchanged.
        m_SizeInKB -= size;

        m_Images[uniqueID] = null;
        m_Images.Remove(uniqueID);
        RemoveFromQueue(uniqueID);
      }
    }
    public Int64 GetOldestUniqueID()
    {
      // Peek throws InvalidOperationException when the queue is empty.
      return m_Queue.Peek();
    }
    /// <summary>
    /// Indexer
    /// </summary>
    /// <param name="uniqueID">Unique identifier</param>
    /// <returns>the XImage object if exists.</returns>
    public XImaging.XImage this[Int64 uniqueID]
    {
      get
      {
        if (m_Images.ContainsKey(uniqueID))
        {
          // Moving the ID to the back on read makes eviction least-recently-used rather than
          // first-added.
          RemoveFromQueue(uniqueID);
          m_Queue.Enqueue(uniqueID);
          return m_Images[uniqueID];
        }
        return null;
      }
    }
    public bool Contains(Int64 uniqueID)
    {
      return m_Images.ContainsKey(uniqueID);
    }
    public bool Contains(Int64 uniqueID, XImaging.XImage image)
    {
      if (!m_Images.ContainsKey(uniqueID))
      {
        return false;
      }
      // Lets the Data setter skip re-persisting the image already cached under this ID.
      if (m_Images[uniqueID] != image)
      {
        return false;
      }
      else
      {
        return true;
      }
    }
    #endregion
  }
  #endregion

  public class AttrImage : IPersistableItemImpl, IAttrImage, IPageAttr
  {
    #region Private Data
    /// <summary>
    /// Shared by every AttrImage in the process and also used as their lock object.
    /// </summary>
    internal static ImageCache g_ImageCache = new ImageCache();
    /// <summary>
    /// Shared encoders: TIFF with CCITT T6 for 1-bit images and JPEG for other depths in
    /// dual-stream mode.
    /// </summary>
    private static XImaging.EncodeTiff g_EncodeTiff = new XImaging.EncodeTiff(XImaging.EncodeTiff.Compression.CCITT_T6);
    private static XImaging.EncodeJpeg g_EncodeJpeg = new XImaging.EncodeJpeg(2);

    //for caching settings
    private static int m_bDualStreamRawDataAsData = -1;

    private System.Drawing.Size m_size;
    private Int32 m_resolutionX;
    private Int32 m_resolutionY;
    private Int32 m_bitsPerSample;
    private Int32 m_timeStamp;
    /// <summary>
    /// When true, raw color data set through Data_Raw goes to the owning page.
    /// </summary>
    private bool m_bUseDualStream = false; // if true read image and raw image
    private Int32 m_nMarker;
    private Page m_Owner;
    /// <summary>
    /// Encoded image bytes waiting for InternalSerialize; null means nothing is pending and
    /// serialization deletes the stream.
    /// </summary>
    private byte[] m_Stream1Bytes;
    #endregion

    #region Constructor

    public AttrImage(IStockInternals internals, Int64 uniqueID)
      : base(internals, uniqueID)
    {
    }
    public override string ToString()
    {
      String iscached = String.Empty;
      if (g_ImageCache.Contains(UniqueID))
      {
        iscached = "in cache";
      }
      return String.Format("AttrImage {0} {1}x{2} {3}", UniqueID, m_size.Width, m_size.Height, iscached);
    }

    #endregion

    #region Read-only Props
    public System.Drawing.Size Size
    {
      get
      {
        return m_size;
      }
    }
    public Int32 ResolutionX
    {
      get
      {
        return m_resolutionX;
      }
    }
    public Int32 ResolutionY
    {
      get
      {
        return m_resolutionY;
      }
    }
    /// <summary>
    /// The number of bits per pixel
    /// </summary>
    public Int32 BitsPerSample
    {
      get
      {
        return m_bitsPerSample;
      }
    }
    public Int32 TimeStamp
    {
      get
      {
        return m_timeStamp;
      }
    }

    public Int64 UniqueIdentifier
    {
      get
      {
        return UniqueID;
      }
    }
    #endregion

    #region IAttrImage Members
    /// <summary>
    /// The image
    /// </summary>
    public XImaging.XImage Data
    {
      get
      {
        // On a miss the stream named by the ID is decoded into the cache; if decoding yields null
        // nothing is cached and the indexer below returns null.
        lock (g_ImageCache)
        {
          if (g_ImageCache.Contains(UniqueID) == false)
          {
            Stream stream = Storage.GetReadStream(UniqueID.ToString());
            if (stream == null)
            {
              return null;
            }
            try
            {
              InternalDeserialize(stream);
            }
            finally
            {
              stream.Dispose();
            }
          }
          // Reading through the indexer also marks this image as most recently used.
          return g_ImageCache[UniqueID];
        }
      }
      set
      {
        lock (g_ImageCache)
        {
          // Assigning the image already cached here does nothing; assigning null to a cached
          // attribute goes to MakePersistent and removal.
          if (g_ImageCache.Contains(UniqueID, value) == false)
          {
            MakePersistent(value);
          }
        }
      }
    }
    /// <summary>
    /// The color image or null
    /// </summary>
    public XImaging.XImage Data_Raw
    {
      get
      {
        return m_Owner.GetRawImage();
      }
      set
      {
        // Null or data beginning with the bytes of "VOID" only clears the owner's raw bytes.
        if (value == null || TestHeader(value.InternalData, "VOID"))
        {
          m_Owner.ClearRawBytes();
          return;
        }
        // In dual-stream mode the owner's raw bytes are replaced with the image's internal data.
        if (UseDualStream)
        {
          m_Owner.ClearRawBytes();
          m_Owner.SetRawBytes(value.InternalData);
          return;
        }

        m_Owner.ClearRawBytes();
        byte[] bytes = value.InternalData;

        // Otherwise the pending main stream bytes are replaced only by a smaller buffer;
        // nothing is replaced when no bytes are pending.
        if (m_Stream1Bytes != null && m_Stream1Bytes.Length > bytes.Length)
        {
          m_Stream1Bytes = bytes;
        }
      }
    }
    public Int32 Marker
    {
      get
      {
        return m_nMarker;
      }
      set
      {
        m_nMarker = value;
      }
    }

    /// <summary>
    /// Set whether the color image is stored 
    /// in a different stream
    /// </summary>
    public bool UseDualStream
    {
      get
      {
        return m_bUseDualStream;
      }
      set
      {
        m_bUseDualStream = value;
      }
    }
    public bool ColorDataAvailable
    {
      get
      {
        return m_Owner.HasRawBytes();
      }
    }
    public byte[] GetRawBytes()
    {
      return m_Owner.GetRawBytes();
    }
    public void SetRawBytes(byte[] rawBytes)
    {
      // Raw bytes set here switch the attribute to dual-stream mode, so later Data_Raw sets also
      // go to the owner.
      this.m_bUseDualStream = true; // mark the attribute signifying that raw bytes are set.
      m_Owner.SetRawBytes(rawBytes);
    }
    #endregion

    #region Overrides
    protected override void InternalSerialize(Stream stream)
    {
      lock (g_ImageCache)
      {
        // After a write the pending bytes are cleared, so a later call with no new change takes
        // this branch, removing the cached image and deleting the stream.
        if (m_Stream1Bytes == null)
        {
          InternalFree();
          Storage.DeleteStream(UniqueID.ToString());
        }
        else
        {
          stream.Write(m_Stream1Bytes, 0, m_Stream1Bytes.Length);
          stream.Flush();
          m_Stream1Bytes = null;
        }
      }
    }
    protected override bool InternalDeserialize(Stream stream)
    {
      XImage image = null;

      // BitsPerSample comes from the loaded section; any value other than 1, including 0 when none
      // was loaded, first tries the raw color format.
      if (BitsPerSample != 1)
      {
        image = ReadRawColorImage(stream);
      }
      if (image == null)
      {
        image = ReadImage(stream);
      }

      // Also refreshes size, resolutions and bits from the decoded image, or zeroes them when it
      // is null.
      AddImageToCache(image);
      image = null;
      System.GC.Collect();
      System.GC.WaitForPendingFinalizers();
      return true;
    }
    protected override void InternalFree()
    {
      g_ImageCache.Remove(UniqueID);
      m_Stream1Bytes = null;
    }
    protected override void InternalAlloc()
    {
    }
    protected override bool InternalIsLoaded()
    {
      return g_ImageCache.Contains(UniqueID);
    }

    public override IPhysicalStorage Storage
    {
      get
      {
        // GetReadStream, DeleteStream and the undo entries all use this stream set.
        return m_Internals.ImageStream1;
      }
    }
    public override void SaveChanges()
    {
      base.SaveChanges();
      // Image listeners are told only after the base save has run.
      m_Internals.NotifyImageChanged(this);
    }
    #endregion

    #region Private Methods

    private string BuildMessage(string info)
    {
      return String.Format("{0}: {1}x{2} {3} {4}", info, m_size.Width, m_size.Height, m_bitsPerSample, UniqueID);
    }

    private void SaveModifications(XImage image)
    {
      // The undo entry is added before encoding, so it exists even when encoding fails and
      // Modified is not called.
      m_Internals.UndoManager.Add(Storage, UniqueID, Action.Update);

      try
      {
        // 1-bit images become TIFF; other depths become JPEG in dual-stream mode, with a trace, or
        // else keep the image's raw internal buffer.
        if (image.BitsPerSample == 1)
        {
          m_Stream1Bytes = image.Save(g_EncodeTiff);
        }
        else if (UseDualStream)
        {
          Trace.WriteLine("Unexpected pixel format in duals stream mode", "7.LOGSEV");
          m_Stream1Bytes = image.Save(g_EncodeJpeg);
        }
        else
        {
          m_Stream1Bytes = image.InternalData;
        }
      }
      catch (Exception ex)
      {
        // On failure the pending bytes keep their old value and the item is not marked modified.
        Trace.WriteLine("Failed to serialize image: " + ex.Message, "2.LOGSEV");
        return;
      }

      Modified();
    }
    private void MakeRemoved()
    {
      m_Internals.UndoManager.Add(Storage, UniqueID, Action.Delete);
      m_Stream1Bytes = null;
      Removed();
    }
    private bool RemoveOldestImageFromCache()
    {
      Int64 uniqueID = g_ImageCache.GetOldestUniqueID();
      // False when the oldest ID is no longer cached, which stops the eviction loop in
      // AddImageToCache.
      if (g_ImageCache.Contains(uniqueID) == false)
      {
        return false;
      }

      //off the oldest image from cache
      g_ImageCache.Remove(uniqueID);

      //for logging
      if (PersistentStock.LogLevel > 0)
      {
        // The lookup only supplies the size details for the log message.
        AttrImage image = m_Internals.FindObject(typeof(AttrImage), uniqueID) as AttrImage;
        if (image != null)
        {
          PersistentStock.CustomTrace(image.BuildMessage("Image off cache"));
        }
      }
      return true;
    }

    private void AddImageToCache(XImage image)
    {
      Int64 uniqueID = UniqueID;

      lock (g_ImageCache)
      {
        // An existing entry is removed first, so even a null image drops the old cached one.
        if (g_ImageCache.Contains(uniqueID))
        {
          g_ImageCache.Remove(uniqueID);
        }
        // A null image zeroes the metadata and stays out of the cache, so InternalIsLoaded reports
        // false.
        if (image == (XImage)null)
        {
          m_size = new System.Drawing.Size();
          m_resolutionX = 0;
          m_resolutionY = 0;
          m_bitsPerSample = 0;
          return;
        }

        m_size = image.Size;
        m_resolutionX = image.HorizontalResolution;
        m_resolutionY = image.VerticalResolution;
        m_bitsPerSample = image.BitsPerSample;

        //make space in the cache for the new image
        while (g_ImageCache.IsFull)
        {
          if (!RemoveOldestImageFromCache())
          {
            break;
          }
        }

        //Add the image to cache
        g_ImageCache.Add(uniqueID, image);

        //for logging
        if (PersistentStock.LogLevel > 0)
        {
          PersistentStock.CustomTrace(BuildMessage("Image in cache"));
        }
      }
    }
    private bool TestHeader(byte[] header, String text)
    {
      // Compares the first text.Length bytes with the character codes of text.
      for (int i = 0; i < text.Length; i++)
      {
        if (header[i] != (byte)text[i])
        {
          return false;
        }
      }
      return true;
    }
    private bool TestHeader(Stream stream, String text)
    {
      // Reads four bytes and seeks back to the start so the decoder sees the whole stream; the
      // stream must be seekable.
      byte[] header = new byte[4];
      stream.Read(header, 0, header.Length);
      stream.Seek(0, SeekOrigin.Begin);
      return TestHeader(header, text);
    }
    private XImage ReadRawColorImage(Stream stream)
    {
      try
      {
        if (TestHeader(stream, "CIMG"))
        {
          return new XImage(stream, -1);
        }
        else
        {
          return null;
        }
      }
      catch (OutOfMemoryException e)
      {
        // Out-of-memory is reported and rethrown; other failures are traced and give null, so
        // InternalDeserialize falls back to ReadImage.
        PersistentStock.ReportAllocationFailure(e);
        throw;
      }
      catch (Exception e)
      {
        Trace.WriteLine("Failed to read raw color image: " + e.Message, "2.LOGSEV");
        return null;
      }
    }
    private XImage ReadImage(Stream stream)
    {
      try
      {
        return new XImage(stream, (int)XImage.XIMG_FORMAT.XIMG_FORMAT_AUTODETECT);
      }
      catch (OutOfMemoryException e)
      {
        PersistentStock.ReportAllocationFailure(e);
        throw;
      }
      catch (Exception e)
      {
        Trace.WriteLine("Failed to read image: " + e.Message, "2.LOGSEV");
        return null;
      }
    }
    private void MakePersistent(XImage image)
    {
      m_Owner.SectionModified();

      // Masking clears the sign bit, so the stamp stays non-negative when TickCount wraps, e.g. -5
      // becomes 2147483643.
      m_timeStamp = Environment.TickCount & Int32.MaxValue;

      //no need to add the non-existent image to cache
      if (image != null && image.ColorModel == XIMG_COLOR_MODEL.XIMG_CM_UNKNOWN && GetFlagDualStreamRawDataAsData())
      {
        Trace.WriteLine("MakePersistent, Image ColorModel is Undefined, not adding it to ImageCache", "7.LOGSEV");
      }
      else
      {
        AddImageToCache(image);
      }

      // A non-null image is encoded and marked modified; null records a delete undo entry and
      // marks the item removed.
      if (image != null)
      {
        SaveModifications(image);
      }
      else
      {
        MakeRemoved();
      }
    }
    #endregion

    #region IPageAttr members
    void IPageAttr.SetOwner(IPageAttrOwner owner)
    {
      // Only a Page owner is kept; the raw-byte members and MakePersistent all go through it.
      m_Owner = owner as Page;
    }
    #endregion

    #region IAttr members
    void IAttr.SectionSerialize(XmlWriter writer)
    {
      // The section holds only metadata; the pixels live in the image stream.
      writer.WriteAttributeString("SizeX", m_size.Width.ToString());
      writer.WriteAttributeString("SizeY", m_size.Height.ToString());
      writer.WriteAttributeString("ResolutionX", m_resolutionX.ToString());
      writer.WriteAttributeString("ResolutionY", m_resolutionY.ToString());
      writer.WriteAttributeString("BitsPerSample", m_bitsPerSample.ToString());
      writer.WriteAttributeString("TimeStamp", m_timeStamp.ToString());
    }

    //-------------------------------------------------------------------
    bool IAttr.SectionDeserialize(XmlReader reader)
    {
      reader.MoveToAttribute("SizeX");
      m_size.Width = Int32.Parse(reader.Value);
      reader.MoveToAttribute("SizeY");
      m_size.Height = Int32.Parse(reader.Value);
      reader.MoveToAttribute("ResolutionX");
      m_resolutionX = Int32.Parse(reader.Value);
      reader.MoveToAttribute("ResolutionY");
      m_resolutionY = Int32.Parse(reader.Value);
      reader.MoveToAttribute("BitsPerSample");
      m_bitsPerSample = Int32.Parse(reader.Value);
      // TimeStamp is optional; when absent the field keeps its current value.
      if (reader.MoveToAttribute("TimeStamp") == true)
      {
        m_timeStamp = Int32.Parse(reader.Value);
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

    #region Dual stream settings
    private bool GetFlagDualStreamRawDataAsData()
    {
      // Cached tri-state: -1 not yet read, 0 false, 1 true, so the registry is read at most once
      // per process unless the read throws before the flag is set.
      if (m_bDualStreamRawDataAsData != -1)
      {
        return (m_bDualStreamRawDataAsData == 1);
      }

      try
      {
        // Set to 0 before the read, so a missing per-user key or value, which makes reg or the
        // cast fail, caches false.
        m_bDualStreamRawDataAsData = 0;
        Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM\CustomSettings");
        //B:DualStreamRawDataAsData :: Default false
        //Set to true to let the dualstream images bytes be stored continuously to normal image attr's stream instead of creating a separate stream
        string sStore = (string)reg.GetValue("B:DualStreamRawDataAsData");
        // Only the text "True", compared case-insensitively, turns the flag on.
        if (!string.IsNullOrEmpty(sStore) && (sStore.Equals("True", StringComparison.CurrentCultureIgnoreCase)))
          m_bDualStreamRawDataAsData = 1;
      }
      catch { }

      return (m_bDualStreamRawDataAsData == 1);
    }
    #endregion
  }
}
