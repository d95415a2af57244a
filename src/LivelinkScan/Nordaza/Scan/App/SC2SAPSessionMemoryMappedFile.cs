/*
 * Port handoff for another connector. Its static constructor sets the product name and trace label
 * that the shared base uses to build the mapping and mutex names and its log messages.
 */
using System.Linq;

namespace Nordaza.Scan.App
{
  /// <summary>
  /// Class that holds the methods for reading and writing to local memory mapped file for distribut8ing connector port info
  /// </summary>
  public class SC2SAPSessionMemoryMappedFile : SessionMemoryMappedFile
  {
    static SC2SAPSessionMemoryMappedFile()
    {
      productName = "EnterpriseScan_SC2SAP";
      traceInfo = "OAWD";
    }

    /// <summary>
    /// Write the input connector port info to local memory mapped file so that to distribute port info between applications
    /// </summary>
    /// <param name="portId"></param>
    public static void WritePort(int portId)
    {
      SessionMemoryMappedFile.WritePort(portId);
    }

    /// <summary>
    /// Read connector port info from local memory mapped file
    /// </summary>
    public static string ReadPort()
    {
      return SessionMemoryMappedFile.ReadPort();
    }
  }
}
