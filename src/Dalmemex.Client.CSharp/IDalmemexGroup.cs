using System.Runtime.InteropServices;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// An interface that encapsulates an DALMEMEX Group
    /// </summary>
    [ComVisible(true)]
    [GuidAttribute("1E88EF6C-5AE9-4215-9EAD-1C4A79ADDAD4")]
    public interface IDalmemexGroup
    {
        /// <summary>
        /// returns the partion the group is in
        /// </summary>
        string PartitionId { get; }
    };
}
