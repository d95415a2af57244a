using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.Extension.Livelink
{
    /// <summary>
    /// The type of a reference.
    /// </summary>
    [ComVisible(true)]
    [Guid("F6F79B04-8DE8-4FC2-B0EB-35789481FEC2")]
    public enum EReferenceType
    {
        /// <summary>
        /// Alias links to the node; Generation links to a fixed version.
        /// </summary>
        Alias,
        Generation
    }
}
