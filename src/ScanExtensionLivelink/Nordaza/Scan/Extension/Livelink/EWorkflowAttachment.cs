using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.Extension.Livelink
{
    /// <summary>
    /// Enumeration used to specify how to handle workflow attachments
    /// </summary>
    [ComVisible(true)]
    [Guid("1894F789-3BDB-4bdc-9FFB-E4624C85A19A")]
    public enum EWorkflowAttachment
    {
        /// <summary>
        /// How documents are attached when a workflow starts.
        /// </summary>
        Copy,
        Alias,
        Only,
        None
    }
}
