using System.Runtime.InteropServices;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// An interface that encapsulates an DALMEMEX user
    /// </summary>
    [ComVisible(true)]
    [GuidAttribute("D47C8DC8-7D9D-4912-8768-AD0F65F5BE43")]
    public interface IDalmemexUser
    {
        /// <summary>
        /// returns the partion the user is in
        /// </summary>
        string PartitionId { get; }
    };
}
