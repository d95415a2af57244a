/*
 * Data-contract record for one attribute row returned by the SAP attribute function; SAPImport
 * turns each such row into one indexing field.
 */
using System.Runtime.Serialization;

namespace Nordaza.Scan.Indexing.Import.SAP
{
    [DataContract]
    public class ArchiveLinkAttribute
    {
        [DataMember]
        public string tabName;
        [DataMember]
        public string fieldName;        
        [DataMember]
        public string dataType;
        [DataMember]
        public EAttributeType internalDataType;
        [DataMember]
        public string fieldText;        
        [DataMember]
        public string keyFlag;
    }
}
