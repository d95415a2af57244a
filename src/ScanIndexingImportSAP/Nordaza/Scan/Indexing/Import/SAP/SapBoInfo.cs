/*
 * Data-contract record for one document-type row from the SAP business-object function.
 * GetDocTypesAndAttributes sets every member except Attributes, which GetBoAttributes fills after
 * the user selects the entry.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Nordaza.Scan.Indexing.Import.SAP
{
    [DataContract]
    public class SapBoInfo
    {

            [DataMember]
            public int client;
            [DataMember]
            public string BusinessObjType;

            [DataMember]
            public string ArchiveLinkDocType;
            [DataMember]
            public string ArchiveLinkDocTypeDesc;
            /// <summary>
            /// Used as the top tree level in BOBrowser and as the first part of each field key.
            /// </summary>
            [DataMember]
            public string Repository;
            [DataMember]
            public string ArchiveLinkDocClass;
            [DataMember]
            public string BORObjName;
            [DataMember]
            public string BORObjShortName;
            /// <summary>
            /// Null until GetAttributes runs for this entry.
            /// </summary>
            [DataMember]
            public List<ArchiveLinkAttribute> Attributes;

    }
}
