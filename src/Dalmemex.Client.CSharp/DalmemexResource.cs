using System.Collections.Generic;
using System.Linq;
using Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// A resource of the directory server: its attributes as the authentication service gives
    /// them, or its configuration as the user and group service gives it (name, connector, the
    /// connector's connection parameters and the attribute mappings).
    /// </summary>
    public class DalmemexResource
    {
        public List<DalmemexAttribute> Attributes { get; private set; }
        public string ResourceId { get; private set; }
        public string ResourceName { get; private set; }
        public string Description { get; private set; }
        public string ConnectorId { get; private set; }
        public List<DalmemexAttribute> ConnectorParamInfo { get; private set; }
        public List<DalmemexAttributeMapping> UserAttributeMapping { get; private set; }
        public List<DalmemexAttributeMapping> GroupAttributeMapping { get; private set; }

        public DalmemexResource()
        {
        }

        public DalmemexResource(List<DalmemexAttribute> attributes)
        {
            Attributes = attributes;
        }

        public DalmemexResource(resourceConfigResponse response)
        {
            ResourceId = response.resourceId;
            resourceConfigParam config = response.resourceConfigParam;
            if (config != null)
            {
                ResourceName = config.resourceName;
                Description = config.description;
                ConnectorId = config.connectorid;
                if (config.connectionParamInfo != null)
                    ConnectorParamInfo = config.connectionParamInfo.Select(p => new DalmemexAttribute(p.name, new object[] { p.value })).ToList();
                UserAttributeMapping = Mappings(config.userAttributeMapping);
                GroupAttributeMapping = Mappings(config.groupAttributeMapping);
            }
        }

        private static List<DalmemexAttributeMapping> Mappings(attributeMapping[] mappings)
        {
            return mappings == null ? null : mappings.Select(m => new DalmemexAttributeMapping(m)).ToList();
        }

        public void SetConnectorParamInfoFromResourceConnectionParamInfo(List<resourceConnectionParamInfo> paramInfo)
        {
            ConnectorParamInfo = paramInfo.Select(p => new DalmemexAttribute(p.name, new object[] { p.value })).ToList();
        }
    }
}
