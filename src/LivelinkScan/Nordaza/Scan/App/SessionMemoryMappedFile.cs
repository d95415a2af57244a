/*
 * Passes a port number between processes of the same logon session through a named memory-mapped
 * file guarded by a named mutex. The names are built from productName and the session ID and
 * cached on first use, so derived classes must set productName in their static constructors before
 * any read or write. WritePort creates the mapping, or opens it if it exists, and writes the port
 * as one text line; ReadPort opens the existing mapping and reads that line back, retrying while
 * it is missing or locked. The mapping, the names and the fields are static and shared by all
 * derived types in a process.
 */
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Threading;
using System;
using System.Diagnostics;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.App
{
  /// <summary>
  /// Abstract class that holds the methods for reading and writing to local memory mapped file for distribut8ing connector port info
  /// </summary>
  public abstract class SessionMemoryMappedFile
  {
    /// <summary>
    /// Derived static constructors overwrite these shared statics. The first name built from them
    /// is cached in mmfName and mutexName.
    /// </summary>
    protected static string productName = "EnterpriseScan";
    protected static string traceInfo = "EnterpriseScan";
    internal static string mmfName;
    internal static string mutexName;
    /// <summary>
    /// Keeps the writer's handle open, so the named mapping stays alive after WritePort returns. A
    /// mapping with no file behind it exists only while some handle to it is open.
    /// </summary>
    internal static MemoryMappedFile sessionMmf;

    /// <summary>
    /// Name of memory mapped file that can be shared between applications accross sessions
    /// </summary>
    private static string MmfName
    {
      get
      {
        if (string.IsNullOrEmpty(mmfName))
        {
          // For example, productName "EnterpriseScan_SC2SAP" in session 1 gives
          // "EnterpriseScan_SC2SAP_Port_Session_1", so each logon session has its own port slot.
          mmfName = productName + "_Port_Session_" + Process.GetCurrentProcess().SessionId.ToString();
        }
        return mmfName;
      }
    }

    /// <summary>
    /// Name of mutex that can be shared between applications accross sessions
    /// </summary>
    private static string MutexName
    {
      get
      {
        if (string.IsNullOrEmpty(mutexName))
        {
          // Derived from the mapping name, so readers and writers of the same slot always lock the
          // same mutex.
          mutexName = MmfName + "_Mutex";
        }
        return mutexName;
      }
    }

    /// <summary>
    /// Write the input connector port info to local memory mapped file so that to distribute port info between applications
    /// </summary>
    /// <param name="portId"></param>
    protected static void WritePort(int portId)
    {
      // Use a mutex to protect file access
      using (Mutex stateMutex = new Mutex(false, MutexName))
      {
        // Waits up to 10 seconds for the lock. On timeout it only traces and goes on to the write.
        if (!stateMutex.WaitOne(10000))
        {
          Trace.WriteLine(String.Format("Cannot lock mutex to distribute {0} port.", traceInfo), "2.LOGSEV");
        }
        try
        {
          // A 32-byte mapping. If it already exists, its storage is reused and the write starts
          // from its beginning again.
          sessionMmf = MemoryMappedFile.CreateOrOpen(MmfName, 32);
          using (var sessionMmfAccessor = sessionMmf.CreateViewStream())
          {
            using (var writer = new StreamWriter(sessionMmfAccessor))
            {
              // WriteLine ends the number with a newline, so a reader's ReadLine stops there and
              // ignores any leftover digits of a longer, older value or the unused zero bytes.
              writer.WriteLine(portId.ToString());
              writer.Flush();
            }
          }
        }
        finally
        {
          stateMutex.ReleaseMutex();
        }
      }
    }

    /// <summary>
    /// Read connector port info from local memory mapped file
    /// </summary>
    protected static string ReadPort()
    {
      // Defaults to 30 attempts with a 1-second pause after each failed attempt, about 30 seconds
      // in the worst case.
      return ReadPort(30, 1000);
    }

    /// <summary>
    /// Read connector port info from local memory mapped file
    /// </summary>
    internal static string ReadPort(int retries, int sleepTime)
    {
      for (int i = 0; i < retries; i++)
      {
        try
        {
          string port = ReadPortFromMMF();
          if (!string.IsNullOrEmpty(port))
          {
            return port;
          }
        }
        catch (Exception e)
        {
          // Only exceptions, such as a mapping that does not exist yet, lead to the sleep. The
          // exception is traced at a low severity and the loop tries again.
          Trace.WriteLine(string.Format("Retry reading {0} port due to exception: {1}", traceInfo, e.Message), "6.LOGSEV");
          Thread.Sleep(sleepTime);
        }
      }
      // Reached when no attempt returned a non-empty port. The message names the product through
      // traceInfo.
      throw new Exception(String.Format(StringTable.GetString("CanNotRetrievePort"), traceInfo.ToString()));
    }

    /// <summary>
    /// Read port info from local memory mapped file
    /// </summary>
    private static string ReadPortFromMMF()
    {
      // Stays null when the mutex cannot be taken within 100 ms, which ReadPort treats like an
      // empty value.
      string port = null;
      // Use a mutex to protect file access
      using (Mutex stateMutex = new Mutex(false, MutexName))
      {
        if (stateMutex.WaitOne(100))
        {
          try
          {
            // OpenExisting throws when no writer has created the mapping in this session yet, and
            // ReadPort's retry loop catches that.
            using (var sessionMmf = MemoryMappedFile.OpenExisting(MmfName))
            {
              using (var sessionMmfAccessor = sessionMmf.CreateViewStream())
              {
                using (var reader = new StreamReader(sessionMmfAccessor))
                {
                  port = reader.ReadLine();
                  if (string.IsNullOrEmpty(port))
                  {
                    Trace.WriteLine(String.Format("Distributed {0} port is empty", traceInfo), "6.LOGSEV");
                  }
                  // The value is returned from inside the using blocks; the finally still releases
                  // the mutex first.
                  return port;
                }
              }
            }
          }
          finally
          {
            stateMutex.ReleaseMutex();
          }
        }
      }
      return port;
    }
  }
}
