using System.Collections.Generic;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// A user of the directory: the entity and the user partition it belongs to.
    /// </summary>
    public class DalmemexUser : DalmemexEntity, IDalmemexUser
    {
        public string PartitionId { get; private set; }

        public DalmemexUser(string id, string name, string description, string objclass, string dn, string partitionId, List<DalmemexAttribute> attribs)
            : base(id, name, description, objclass, dn, attribs)
        {
            PartitionId = partitionId;
        }
    }
}
