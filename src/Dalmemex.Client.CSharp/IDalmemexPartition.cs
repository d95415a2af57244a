using System.Runtime.InteropServices;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// An interface that encapsulates an DALMEMEX partition
    /// </summary>
    [ComVisible(true)]
    [GuidAttribute("CD9C02DE-DD77-484c-BF59-F315B00630CB")]
    public interface IDalmemexPartition
    {
        /// <summary>
        /// The return type is a nested type of DalmemexPartition, so this interface depends on that
        /// class.
        /// </summary>
        DalmemexPartition.DalmemexPartitionClass GetPartitionClass();
        string GroupsOrganizationalUnitId { get; }
        string UsersOrganizationalUnitId { get; }
    };
}
