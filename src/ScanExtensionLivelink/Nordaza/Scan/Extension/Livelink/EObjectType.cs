/*
 * Lists the backend object kinds the extension tells apart, from folders and documents through
 * workflows, binders and business workspaces to arbitrary volumes and containers, ending with
 * Unknown. It is COM-visible under a fixed GUID.
 */
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.Extension.Livelink
{
    /// <summary>
    /// The type of an object inside the backend.
    /// </summary>
    [ComVisible(true)]
    [Guid("510FD7AE-1314-4146-9BAC-1F3A7801FAE2")]
    public enum EObjectType
    {
        Folder,
        Document,
        CompoundDocument,
        Workflow,
        Category,
        CategoryFolder,
        Project,
        EmailFolder,
        Binder,
        SubBinder,
        Case,
        BusinessWorkspace,
        ArbitraryAssociatedVolume,
        ArbitraryAssociatedVolumeOnly,
        ArbitraryContainer,
        ArbitraryContainerOnly,
        Unknown
    }
}
