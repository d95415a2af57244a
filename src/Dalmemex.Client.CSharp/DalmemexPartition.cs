/*
 * Represents a directory partition as a COM-visible entity: it adds two organizational unit ids to
 * the base entity and works out which kind of partition it is. GetPartitionClass scans the
 * inherited Attributes for the identity provider type attribute. It parses that attribute's first
 * value as a DalmemexSchemaType name. It then passes the enum's number to
 * GetDalmemexPartitionClass. GetValue gives the same number-to-schema mapping without going
 * through the partition class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Dalmemex.Client.CSharp
{
    [ComVisible(true), Guid("C7920E4D-F184-4a46-A95D-F7FA63A2C5CA"), ProgId("Dalmemex.Client.CSharp.DalmemexPartition"), ClassInterface(ClassInterfaceType.None)] 
    public class DalmemexPartition : DalmemexEntity, IDalmemexPartition
    {
        [ComVisible(true)]
        public enum DalmemexPartitionClass
        {
            /// <summary>
            /// Being 0, this is also the default value of the enum type.
            /// </summary>
            DALMEMEX_UNKNOWN_PARTITION = 0,
            DALMEMEX_SYNCHRONIZED_PARTITION,
            DALMEMEX_NONSYNCHRONIZED_PARTITION,
            DALMEMEX_ADMIN_PARTITION
        }

        /// <summary>
        /// UNKNOWN sits at 5, between the internal admin schema and LDAPV3, so every switch over
        /// these numbers must treat 5 separately.
        /// </summary>
        public enum DalmemexSchemaType
        {
            MS_AD = 0,
            RFC2307,
            CUSTOM,
            DALMEMEX_INTERNAL_V1,
            DALMEMEX_INTERNAL_ADMIN_V1,
            UNKNOWN,
            LDAPV3,
            MS_AD_GC
        }

        /// <summary>
        /// GetPartitionClass compares attribute ids against this name ignoring case.
        /// </summary>
        private const string IPTYPE_NAME = "oTIdentityProviderType";

        public string GroupsOrganizationalUnitId { get; private set; }
        public string UsersOrganizationalUnitId { get; private set; }

        /// <summary>
        /// Numbers 0–7 map to the member with the same number; 5 reaches UNKNOWN through the
        /// default. Out-of-range input such as -1 or 8 also gives UNKNOWN rather than an undefined
        /// enum value.
        /// </summary>
        public static DalmemexSchemaType GetValue(int value)
        {
            switch (value)
            {
                case 0: return DalmemexSchemaType.MS_AD;
                case 1: return DalmemexSchemaType.RFC2307;
                case 2: return DalmemexSchemaType.CUSTOM;
                case 3: return DalmemexSchemaType.DALMEMEX_INTERNAL_V1;
                case 4: return DalmemexSchemaType.DALMEMEX_INTERNAL_ADMIN_V1;
                case 6: return DalmemexSchemaType.LDAPV3;
                case 7: return DalmemexSchemaType.MS_AD_GC;
                default: return DalmemexSchemaType.UNKNOWN;
            }
        }

        /// <summary>
        /// Example: 7 (MS_AD_GC) gives DALMEMEX_SYNCHRONIZED_PARTITION, while 3
        /// (DALMEMEX_INTERNAL_V1) gives DALMEMEX_NONSYNCHRONIZED_PARTITION.
        /// </summary>
        public static DalmemexPartitionClass GetDalmemexPartitionClass(int value)
        {
            switch (value)
            {
                // Value 5 (UNKNOWN) has no case, so it falls through to DALMEMEX_UNKNOWN_PARTITION,
                // the same as any number outside 0–7.
                case 0: return DalmemexPartitionClass.DALMEMEX_SYNCHRONIZED_PARTITION;
                case 1: return DalmemexPartitionClass.DALMEMEX_SYNCHRONIZED_PARTITION;
                case 2: return DalmemexPartitionClass.DALMEMEX_SYNCHRONIZED_PARTITION;
                case 3: return DalmemexPartitionClass.DALMEMEX_NONSYNCHRONIZED_PARTITION;
                case 4: return DalmemexPartitionClass.DALMEMEX_ADMIN_PARTITION;
                case 6: return DalmemexPartitionClass.DALMEMEX_SYNCHRONIZED_PARTITION;
                case 7: return DalmemexPartitionClass.DALMEMEX_SYNCHRONIZED_PARTITION;
                default: return DalmemexPartitionClass.DALMEMEX_UNKNOWN_PARTITION;
            }
        }

        /// <summary>
        /// The two organizational unit ids are stored as given, with no null check.
        /// </summary>
        public DalmemexPartition(string id, string name, string description, string objclass, string dn,
            List<DalmemexAttribute> attributes, string groupsOrganizationalUnitId, string usersOrganizationalUnitId) :
            base(id, name, description, objclass, dn, attributes)
        {
            GroupsOrganizationalUnitId = groupsOrganizationalUnitId;
            UsersOrganizationalUnitId = usersOrganizationalUnitId;
        }


        /// <summary>
        /// Returns DALMEMEX_UNKNOWN_PARTITION when Attributes is null, when no attribute matches, or
        /// when the matching attribute has no values.
        /// </summary>
        public DalmemexPartitionClass GetPartitionClass()
        {
            DalmemexPartitionClass partitionClass = DalmemexPartitionClass.DALMEMEX_UNKNOWN_PARTITION ;

            if (null != Attributes)
            {
                foreach (DalmemexAttribute a in Attributes)
                {
                    if (0 == string.Compare(a.Id, IPTYPE_NAME, true))
                    {
                        List<object> l = a.Values;
                        // Breaking here stops the scan, so a later attribute with the same id is
                        // never consulted.
                        if (null == l || 0 == l.Count)
                            break;
                        // Only the first value is used, and it must be a string, or the cast
                        // throws. Enum.Parse matches names case-sensitively and throws
                        // ArgumentException for an unknown name. A numeric string such as "6"
                        // parses directly to LDAPV3.
                        DalmemexSchemaType javaSchemaType = (DalmemexSchemaType) Enum.Parse(typeof(DalmemexSchemaType), (string) l[0]);
                        // The enum's own number chooses the class, so the ordinal order of
                        // DalmemexSchemaType must stay in step with the switch in
                        // GetDalmemexPartitionClass. Example: "DALMEMEX_INTERNAL_ADMIN_V1" is 4, which
                        // gives DALMEMEX_ADMIN_PARTITION.
                        partitionClass = GetDalmemexPartitionClass((int) javaSchemaType);
                        // The first matching attribute decides the result.
                        break;
                    }
                }
            }
            return partitionClass;
        }
    }
}
