using System.Collections.Generic;
using Dalmemex.Client.CSharp.DalmemexUserGroupServiceV2;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// How a resource attribute is built from directory attributes (destination, source
    /// attributes and format).
    /// </summary>
    public class DalmemexAttributeMapping
    {
        public string DestinationAttribute { get; set; }
        public List<string> SourceAttributes { get; set; }
        public string MappingFormat { get; set; }

        public DalmemexAttributeMapping()
        {
        }

        public DalmemexAttributeMapping(attributeMapping mapping)
        {
            DestinationAttribute = mapping.destAttr;
            SourceAttributes = mapping.sourceAttr == null ? null : new List<string>(mapping.sourceAttr);
            MappingFormat = mapping.mappingFormat;
        }

        public attributeMapping GetAttributeMapping()
        {
            return new attributeMapping
            {
                destAttr = DestinationAttribute,
                sourceAttr = SourceAttributes == null ? null : SourceAttributes.ToArray(),
                mappingFormat = MappingFormat
            };
        }
    }
}
