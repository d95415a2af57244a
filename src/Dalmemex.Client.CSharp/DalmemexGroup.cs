using System.Collections.Generic;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// A group of the directory: the entity and the user partition it belongs to.
    /// </summary>
    public class DalmemexGroup : DalmemexEntity, IDalmemexGroup
    {
        public string PartitionId { get; private set; }

        public DalmemexGroup(string id, string name, string description, string objclass, string dn, string partitionId, List<DalmemexAttribute> attribs)
            : base(id, name, description, objclass, dn, attribs)
        {
            PartitionId = partitionId;
        }
    }
}
