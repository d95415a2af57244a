using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.Extension.Livelink
{
    /// <summary>
    /// The type of a workspace.
    /// </summary>
    [ComVisible(true)]
    [Guid("6FB807EA-4E54-42A6-B6B5-1B0FA6D9478C")]
    public enum EWorkspaceType
    {
        /// <summary>
        /// Workspace opened by AccessWS.
        /// </summary>
        Personal,
        Enterprise,
        Category
    }
}
