/*
 * The XML reply that lists stored models: a snapshot_info_set of entries, each holding a model id
 * and its size, filled by SnapshotService.GetSnapshotInfo.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CaptureEngines.IEE.DirectStorage
{
    [XmlRoot(ElementName = "return_snapshot_info")]
    public class SnapshotInfo
    {
        [XmlArray("snapshot_info_set")]
        public List<ModelInfo> Infos { get; set; } = new List<ModelInfo>();
    }
    [XmlType(TypeName = "snapshot_info")]
    public class ModelInfo
    {
        [XmlElement(ElementName = "model_size")]
        public long ModelSize { get; set; }
        [XmlElement(ElementName = "model_id")]
        public string ModelId { get; set; }
    }
}
