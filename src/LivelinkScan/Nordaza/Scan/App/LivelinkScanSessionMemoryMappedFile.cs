/*
 * Port handoff for the remoting receiver, using its own product name as the prefix of the shared
 * memory-mapped file name.
 */
namespace Nordaza.Scan.App
{
  class LivelinkScanSessionMemoryMappedFile : SessionMemoryMappedFile
  {
    static LivelinkScanSessionMemoryMappedFile()
    {
      productName = "LivelinkeScan_Remoting";
      traceInfo = "LivelinkScan-remoting";
    }

    public static void WritePort(int portId)
    {
      SessionMemoryMappedFile.WritePort(portId);
    }
   
    public static string ReadPort()
    {
      return SessionMemoryMappedFile.ReadPort();
    }
  }
}
