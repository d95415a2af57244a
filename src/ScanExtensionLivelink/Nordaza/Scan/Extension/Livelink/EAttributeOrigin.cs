using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.Extension.Livelink
{
    /// <summary>
    /// The origin of an attribute.
    /// </summary>
    [ComVisible(true)]
    [Guid("BE08E2CA-6739-49D2-AB66-88F41D4C5F31")]
    public enum EAttributeOrigin
    {
        /// <summary>
        /// Unknown when origin can't be determined.
        /// </summary>
        System,
        Workflow,
        Unknown,
        RM
    }
}
