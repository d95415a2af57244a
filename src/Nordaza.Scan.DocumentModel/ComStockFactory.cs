/*
 * COM-visible factory that creates persistent stocks, XImage objects from memory pointers, files
 * or temp files, and image or binary attributes through a given stock. The two pointer-based
 * XImage constructors retry once after an OutOfMemoryException, logging memory information and
 * forcing a full collection and finalizer run between the attempts; a second failure propagates to
 * the caller.
 */
using System;
using System.Runtime.InteropServices;
using XImaging;
using Nordaza.Clients.CommonLibrary;
using XImagingDiag;
using System.Diagnostics;

namespace Nordaza.Scan.DocumentModel
{
  /// <summary>
  /// A fixed GUID gives COM clients a stable class identity.
  /// </summary>
  [Guid("E775ADCD-D84A-3058-BC85-EE9A8D4134A5")]
  [ComVisible(true)]
  public class ComStockFactory : IComStockFactory
  {
    #region IComStockFactory Members

    IPersistentStock IComStockFactory.CreatePersistentStock(IPhysicalStorage aManager)
    {
      // The storage argument is not used; each call returns a new stock.
      return new PersistentStock();
    }

    //-----------------------------------------------------------------
    XImage IComStockFactory.CreateXImage(IntPtr imageData)
    {
      try
      {
        return new XImage(imageData);
      }
      catch (OutOfMemoryException)
      {
        Trace.WriteLine("Out of memory exception while creating XImage, retrying to create XImage...", "3.LOGSEV");

        Trace.WriteLine(MemoryInfo.GetInfo(), "4.LOGSEV");
        Trace.WriteLine(MemoryInfo.GetManagedInfo(), "4.LOGSEV");

        // force the GC to free up memory
        GC.Collect();
        GC.WaitForPendingFinalizers();

        // Bug 44920: Retry instantiation of XImage
        return new XImage(imageData);
      }
    }

    //-----------------------------------------------------------------
    XImage IComStockFactory.CreateXImageFromFile(String fileName)
    {
      return new XImage(fileName);
    }

    //-----------------------------------------------------------------
    XImage IComStockFactory.CreateXImageFromTempFile(String fileName, int size)
    {
      // Note the argument order: size first, then the file name.
      return new XImage(size, fileName);
    }

    //-----------------------------------------------------------------
    IAttrImage IComStockFactory.CreateAttrImage(IPersistentStock aPersistentStock)
    {
      // The as-cast gives null if the stock returns an object that is not an IAttrImage.
      return aPersistentStock.CreateObject(typeof(AttrImage)) as IAttrImage;
    }

    //-----------------------------------------------------------------
    IAttrBinary IComStockFactory.CreateAttrBinary(IPersistentStock aPersistentStock)
    {
      return aPersistentStock.CreateObject(typeof(AttrBinary)) as IAttrBinary;
    }

    //-----------------------------------------------------------------
    XImage IComStockFactory.CreateXImage_Raw(IntPtr imageData, int size)
    {
      // Same retry pattern as CreateXImage, but passing the buffer size.
      try
      {
        return new XImage(imageData, size);
      }
      catch (OutOfMemoryException)
      {
        Trace.WriteLine("Out of memory exception while creating raw XImage, Retrying to create XImage...", "3.LOGSEV");

        Trace.WriteLine(MemoryInfo.GetInfo(), "4.LOGSEV");
        Trace.WriteLine(MemoryInfo.GetManagedInfo(), "4.LOGSEV");

        // force the GC to free up memory
        GC.Collect();
        GC.WaitForPendingFinalizers();

        // Bug 40553: Retry instantiation of XImage
        return new XImage(imageData, size);
      }
    }

    #endregion
  }
}
