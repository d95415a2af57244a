/*
 * Defines the data-contract shapes for session messages. ActionRequestSet has one request header
 * plus a slot per action, and ActionResponseSet has the response header plus an extraction result.
 * Most action slots in ActionRequestSet are raw XmlElement values. The typed classes below map XML
 * elements of the same name with an empty namespace, and the operator types nest recursively
 * through custom_operator_set. basic_conn_data holds connection settings and is marked only
 * [Serializable], not as a data contract.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;

namespace IXRARIX.Base
{
    /// <summary>
    /// Declared without Namespace, so, unlike the types below, its contract namespace is the
    /// default one derived from the CLR namespace.
    /// </summary>
    [DataContract()]
    public class ActionRequestSet
    {
        [DataMember()]
        public request request { get; set; }
        [DataMember()]
        public XmlElement extract { get; set; }
        [DataMember()]
        public feedback feedback { get; set; }
        [DataMember()]
        public get_profile_data get_profile_data { get; set; }
        [DataMember()]
        public XmlElement create_profile { get; set; }
        [DataMember()]
        public delete_profile delete_profile { get; set; }
        [DataMember()]
        public XmlElement alter_profile { get; set; }
        [DataMember()]
        public XmlElement get_snapshot_info { get; set; }
        [DataMember()]
        public XmlElement set_snapshot_data { get; set; }
        [DataMember()]
        public XmlElement get_snapshot_data { get; set; }
        [DataMember()]
        public XmlElement create_layouts { get; set; }
        [DataMember()]
        public XmlElement get_layouts { get; set; }
        [DataMember()]
        public XmlElement reset_model_data { get; set; }
        [DataMember()]
        public XmlElement get_system_info { get; set; }
        [DataMember()]
        public XmlElement get_trace_files { get; set; }

        /// <summary>
        /// These have no DataMember, so DataContractSerializer neither writes nor reads them; they
        /// exist only on the in-memory object.
        /// </summary>
        public Content[] content_list { get; set; }
        public string RawMultipartData { get; set; }
    }

    [DataContract()]
    public class ActionResponseSet
    {
        [DataMember()]
        public response response { get; set; }
        [DataMember()]
        public return_extract return_extract { get; set; }
        /// <summary>
        /// Left out of serialization, as in ActionRequestSet.
        /// </summary>
        public Content[] content_list { get; set; }
    }

    /// <summary>
    /// Namespace "" matches unqualified XML element names. With no Order given,
    /// DataContractSerializer writes and expects members in alphabetical order.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class request
    {
        [DataMember()]
        public string action_id { get; set; }
        [DataMember()]
        public bool end_of_session { get; set; }
        [DataMember()]
        public string hostname { get; set; }
        /// <summary>
        /// An absent port stays 0 and an absent flag stays false, so they cannot be told apart from
        /// an explicit 0 or false.
        /// </summary>
        [DataMember()]
        public int http_port { get; set; }
        [DataMember()]
        public int priority { get; set; }
        [DataMember()]
        public string request_id { get; set; }
        [DataMember()]
        public string session_id { get; set; }
        [DataMember()]
        public string url_repository_path { get; set; }
        [DataMember()]
        public string url_result_path { get; set; }
        [DataMember()]
        public bool use_ssl { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class response
    {
        [DataMember()]
        public string request_id { get; set; }
        [DataMember()]
        public string status { get; set; }
        [DataMember()]
        public string message { get; set; }
    }

    /// <summary>
    /// Without DataContract, DataContractSerializer handles this [Serializable] type through its
    /// fields rather than its properties, so the XML member names differ from the property names.
    /// </summary>
    [Serializable]
    public class basic_conn_data
    {
        public string identifier { get; set; }
        public string base_route { get; set; }
        public string route { get; set; }
        public string user { get; set; }
        public string password { get; set; }
        /// <summary>
        /// Both flags are true for objects built with new, and a caller must turn them off
        /// explicitly.
        /// </summary>
        public bool compress { get; set; } = true;
        public bool encrypt { get; set; } = true;
        public string client_info_subject { get; set; }
        public string client_info_option { get; set; }
        public string client_info_location { get; set; }
        public string web_proxy { get; set; }
        /// <summary>
        /// Kept as strings, and nothing here parses or checks them.
        /// </summary>
        public string supported_security_protocol_types { get; set; }
        public string subscription_id { get; set; }
        public string data_seed { get; set; }
        public string client_caller_timeout { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class extract
    {
        [DataMember()]
        public string profile_id { get; set; }
        [DataMember()]
        public XmlElement scenario_parameter_set { get; set; }
        /// <summary>
        /// XmlNode[] lets the serializer keep any child XML under this element as raw nodes instead
        /// of a fixed schema.
        /// </summary>
        [DataMember()]
        public XmlNode[] custom_operator_set { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class return_extract
    {
        [DataMember()]
        public string profile_id { get; set; }
        [DataMember()]
        public string extract_data { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class feedback
    {
        [DataMember()]
        public string profile_id { get; set; }
        [DataMember()]
        public XmlElement feedback_parameter_set { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class get_profile_data
    {
        [DataMember()]
        public string profile_id { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class create_profile
    {
        [DataMember()]
        public string profile_id { get; set; }
        [DataMember()]
        public string scenario_id { get; set; }
        [DataMember()]
        public string scenario_version { get; set; }
        [DataMember()]
        public XmlNode[] scenario_parameter_set { get; set; }
        [DataMember()]
        public custom_operator[] custom_operator_set { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class alter_profile
    {
        [DataMember()]
        public string profile_id { get; set; }
        [DataMember()]
        public string scenario_id { get; set; }
        [DataMember()]
        public string scenario_version { get; set; }
        [DataMember()]
        public XmlNode[] scenario_parameter_set { get; set; }
        [DataMember()]
        public custom_operator[] custom_operator_set { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class delete_profile
    {
        [DataMember()]
        public string profile_id { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class reset_module_data
    {
        [DataMember()]
        public string profile_id { get; set; }
        [DataMember()]
        public string request_id { get; set; }
        [DataMember()]
        public string[] model_ids { get; set; }
    }

    /// <summary>
    /// Adds operator_type to the name, parameters and nested operators inherited from
    /// scenario_operator.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class custom_operator : scenario_operator
    {
        [DataMember()]
        public string operator_type { get; set; }
    }

    /// <summary>
    /// A wrapper whose single array member serializes as a list of custom_operator elements.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class custom_operator_set
    {
        [DataMember()]
        public custom_operator[] custom_operator { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class scenario_operator
    {
        [DataMember()]
        public string operator_name { get; set; }
        [DataMember()]
        public XmlNode[] operator_parameter_set { get; set; }
        /// <summary>
        /// The array is typed with the derived custom_operator, so an operator can hold child
        /// operators to any depth. A null or empty array ends the nesting.
        /// </summary>
        [DataMember()]
        public custom_operator[] custom_operator_set { get; set; }
    }
}
