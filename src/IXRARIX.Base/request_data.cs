/*
 * Bundles a profile id, a request header, and repository and callback connection settings into one
 * data contract.
 */
using System;
using System.Runtime.Serialization;

namespace IXRARIX.Base {
    [Serializable]
    [DataContract(Namespace = "")]
    public class request_data
    {
        [DataMember]
        public string profile_id { get; set; }
        [DataMember]
        public request request { get; set; }
        [DataMember]
        public basic_conn_data repository_params { get; set; }
        [DataMember]
        public basic_conn_data callback_params { get; set; }

        /// <summary>
        /// These are filled only when the object is built with new, because DataContractSerializer
        /// does not run constructors when it deserializes.
        /// </summary>
        public request_data()
        {
            request = new request();
            repository_params = new basic_conn_data();
            callback_params = new basic_conn_data();
        }
    }
}
