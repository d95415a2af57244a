/*
 * Maps element ids to their byte payloads for TempDataService.
 */
using System.Collections.Generic;

namespace CaptureEngines.IEE.DirectStorage
{
    public class KeyValues : Dictionary<string, byte[]>
    {
    }
}
