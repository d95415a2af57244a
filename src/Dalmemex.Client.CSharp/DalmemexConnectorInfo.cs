using System.Collections.Generic;
using System.Linq;
using Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// A connector that synchronized resources can use, with its default attribute mappings.
    /// </summary>
    public class DalmemexConnectorInfo
    {
        public string ConnectorId { get; private set; }
        public string ConnectorName { get; private set; }
        public List<DalmemexAttributeMapping> UserDefaultAttributeMapping { get; private set; }
        public List<DalmemexAttributeMapping> GroupDefaultAttributeMapping { get; private set; }

        public DalmemexConnectorInfo(connectorInfo info)
        {
            ConnectorId = info.connectorid;
            ConnectorName = info.connectorName;
            UserDefaultAttributeMapping = Mappings(info.userDefaultAttributeMapping);
            GroupDefaultAttributeMapping = Mappings(info.groupDefaultAttributeMapping);
        }

        private static List<DalmemexAttributeMapping> Mappings(attributeMapping[] mappings)
        {
            return mappings == null ? new List<DalmemexAttributeMapping>() : mappings.Select(m => new DalmemexAttributeMapping(m)).ToList();
        }
    }
}
