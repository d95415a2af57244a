using System.Runtime.Serialization;
using System.Xml;
using IXRARIX.Base;

namespace RepoBase
{
    /// <summary>
    /// The parts of one call to the repository service: the request and the action's XML parts,
    /// each sent as a part of that name (BaseHelper.CreateContentRepository). The import data and
    /// the raw part are sent as they are.
    /// </summary>
    [DataContract()]
    public class RepositoryRequestSet
    {
        [DataMember()]
        public request request { get; set; }
        [DataMember()]
        public string import_data { get; set; }
        [DataMember()]
        public string raw_multipart_data { get; set; }
        [DataMember()]
        public XmlElement export_data { get; set; }
        [DataMember()]
        public XmlElement create_profile { get; set; }
        [DataMember()]
        public XmlElement alter_profile { get; set; }
        [DataMember()]
        public XmlElement get_profile { get; set; }
        [DataMember()]
        public XmlElement get_all_profile_ids { get; set; }
        [DataMember()]
        public XmlElement delete_profile { get; set; }
        [DataMember()]
        public XmlElement set_model_data { get; set; }
        [DataMember()]
        public XmlElement get_model_data { get; set; }
        [DataMember()]
        public XmlElement get_snapshot_info { get; set; }
        [DataMember()]
        public XmlElement get_snapshot_data { get; set; }
        [DataMember()]
        public XmlElement set_snapshot_data { get; set; }
        [DataMember()]
        public XmlElement create_layouts { get; set; }
        [DataMember()]
        public XmlElement create_layout { get; set; }
        [DataMember()]
        public XmlElement search_layout { get; set; }
        [DataMember()]
        public XmlElement get_layouts { get; set; }
        [DataMember()]
        public XmlElement set_temp_data { get; set; }
        [DataMember()]
        public XmlElement get_temp_data { get; set; }
        [DataMember()]
        public XmlElement delete_temp_data { get; set; }
        [DataMember()]
        public XmlElement delete_all_trained_data { get; set; }
    }
}
