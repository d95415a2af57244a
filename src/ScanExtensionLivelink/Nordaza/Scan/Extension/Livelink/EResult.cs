using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.Extension.Livelink
{
    /// <summary>
    /// The result of an export.
    /// </summary>
    [ComVisible(true)]
    [Guid("A8ABD8CA-DEC3-4916-8D0A-AD672E3D0F99")]
    public enum EResult
    {
        /// <summary>
        /// OK means stored; ARCHIVE_ERROR means the server failed.
        /// </summary>
        OK,
        USER_CANCEL,
        SKIP_DOCUMENT,
        ARCHIVE_ERROR,
        CANCEL
    }
}
