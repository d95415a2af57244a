using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.Extension.Livelink
{
    /// <summary>
    /// The column used to search users and groups.
    /// </summary>
    [ComVisible(true)]
    [Guid("3A3EF5CB-728B-48de-8873-04D2A19717A6")]
    public enum ESearchColumn
    {
        /// <summary>
        /// Field compared with the search pattern.
        /// </summary>
        Name,
        FirstName,
        LastName,
        Mail,
        Group
    }
}
