/*
 * A SearchLayout result: a layout id with its matched and total trigram counts.
 */
using System;

namespace CaptureEngines.IEE.DirectStorage
{
    public class LayoutCandidate
    {
        public String LayoutID { get; set; }
        public UInt16 TotTriCount { get; set; }
        public UInt16 FoundTriCount { get; set; }
    }
}
