using System;

namespace Dalmemex.Client.CSharp
{
  /// <summary>
  /// Constants used by the DALMEMEX AS client code:
  /// error codes, property keys, directory attribute names and ticket settings.
  /// </summary>
  public class DalmemexAsGlobals
    {
        // The 0 is missing because of OK in Soap lib.
        public static readonly global::System.Int32 DALMEMEX_EXCEPTION = 1;
        /// <summary>
        /// These are static readonly rather than const, so they are read at run time and cannot be
        /// used as case labels in a switch; compare them with ==. The codes here start at 1 and
        /// must stay distinct.
        /// </summary>
        public static readonly global::System.Int32 DALMEMEX_INVALID_PARAMETER = 2; 
        public static readonly global::System.Int32 DALMEMEX_SERVICE_NOT_INITIALIZED = 3; 
        public static readonly global::System.Int32 DALMEMEX_SPN_NOT_DEFINED = 4;
        public static readonly global::System.Int32 DALMEMEX_TOKEN_LOGIN_NOT_SUPPORTED = 5; 
        public static readonly global::System.Int32 DALMEMEX_TOKEN_NOT_LOGIN = 6; 
        public static readonly global::System.Int32 DALMEMEX_SESSION_PARAMS = 7; 
        public static readonly global::System.Int32 DALMEMEX_NOTSUPPORTED_ALGORITHM = 8; 
        public static readonly global::System.Int32 DALMEMEX_NOTSUPPORTED_CIPHERMODE = 9; 
        public static readonly global::System.Int32 DALMEMEX_CLIENT_DATAMAP_FORMAT = 10; 
        public static readonly global::System.Int32 DALMEMEX_INVALID_TICKET_RESPONSE = 11; 
        public static readonly global::System.Int32 DALMEMEX_BIND_RESOURCE = 12; 
        public static readonly global::System.Int32 DALMEMEX_INVALID_AUTHENTICATE_WITH_PASSWORD_RESPONSE = 13; 
        public static readonly global::System.Int32 DALMEMEX_NOT_TYPE2_TICKET = 14; 
        public static readonly global::System.Int32 DALMEMEX_INVALID_FORMAT = 15;
        public static readonly global::System.Int32 DALMEMEX_TICKET_CLOCK_SKEWED = 16; 
        public static readonly global::System.Int32 DALMEMEX_TICKET_NOT_VALIDATED = 17; 
        public static readonly global::System.Int32 DALMEMEX_MISSING_CONFIRMATION_IN_TICKET_RESPONSE = 18;
        public static readonly global::System.Int32 DALMEMEX_TICKET_REPLAY_DETECTED = 19; 
        public static readonly global::System.Int32 DALMEMEX_RCS_TTL_EXPIRED = 20; 
        public static readonly global::System.Int32 DALMEMEX_PARTITION_NOT_FOUND = 21; 
        public static readonly global::System.Int32 DALMEMEX_USER_NOT_FOUND = 22; 
        public static readonly global::System.Int32 DALMEMEX_GROUP_NOT_FOUND = 23; 
        public static readonly global::System.Int32 DALMEMEX_EMPTY_LIST = 24; 
        public static readonly global::System.Int32 DALMEMEX_NO_SUCH_OBJECT = 25;

        /// <summary>
        /// Values 26 to 31 are left unassigned. The codes below keep their numbers, so none of them
        /// should be shifted down to close the gap.
        /// </summary>
        public static readonly global::System.Int32 DALMEMEX_OBJECT_EXISTS = 32; 
        public static readonly global::System.Int32 DALMEMEX_EMPTY_TICKET = 33;
        public static readonly global::System.Int32 DALMEMEX_BASE64ENCODE = 34; 
        public static readonly global::System.Int32 DALMEMEX_BASE64DECODE = 35; 
        public static readonly global::System.Int32 DALMEMEX_INVALID_MAC = 36; 
        public static readonly global::System.Int32 DALMEMEX_INVALID_ENCRYPTED_ARRAY = 37; 
        public static readonly global::System.Int32 DALMEMEX_INVALID_V2TICKET = 38;


    // Property keys as defined in the registry or external configuration file
        public static readonly global::System.String PROPERTY_SPN = "dalmemex.as.spn";
        public static readonly global::System.String PROPERTY_AUTHENTICATION_PROVIDER = "dalmemex.as.NTAuthenticationProvider";
        public static readonly global::System.String PROPERTY_TOKEN_LOGIN = "dalmemex.as.tokenlogin.enabled";
        public static readonly global::System.String PROPERTY_ALGORITHM = "dalmemex.as.encryption.algorithm";
        public static readonly global::System.String PROPERTY_KEY_LENGTH = "dalmemex.as.encryption.keylength";
        public static readonly global::System.String PROPERTY_CLOCK_VARIANCE = "dalmemex.clock.variance";
        public static readonly global::System.String PROPERTY_SERVER_TIME = "dalmemex.server.time";
        public static readonly global::System.String PROPERTY_COOKIE_DOMAIN = "dalmemex.ticket.cookie.domain";
        public static readonly global::System.Int64 DEFAULT_CLOCK_VARIANCE = 300000L;

        public static readonly string OTDSAS_SEPARATOR = "|";

        public static readonly string TICKET_VALIDATED = "VALIDATED";
        public static readonly string RCS_TTL_EXPIRED = "RCS-TTL expired";
        public static readonly string DALMEMEX_AS_RESOURCE = "dalmemex-as";

        public static readonly string CONNECTOR_SPECIAL_NAME_ATTRIBUTE_NAME = "__NAME__";

        public static readonly string CN_NAME = "cn";
        public static readonly string OTEXTERNALID3_NAME = "oTExternalID3";

        /// <summary>
        /// Unlike the other members, these two are neither readonly nor const, so any assignment
        /// changes the value for every caller in the process.
        /// </summary>
        public static int DefaultTestUrlTimeOut = 5000;
        public static int DefaultPageSize = 1000;

        // Status codes returned in the response
        public static readonly global::System.Int32 RESOURCE_NOT_ACTIVATED = 1002;
        /// <summary>
        /// Response status codes are in the thousands and do not overlap the client error codes 1
        /// to 38, so both kinds can be held in one int without ambiguity.
        /// </summary>
        public static readonly global::System.Int32 RESOURCE_ALREADY_ACTIVATED = 1003;

    //The password provided in parameter does not match the policy requirements.
        public static readonly global::System.Int32 PASSWORD_NOT_VALID_STATUS = 3011;

    //None of the user partitions contains a user whose name is currently set in the userName property of this object.
        public static readonly global::System.Int32 NO_SUCH_OBJECT = 3007;
        /// <summary>
        /// Three different values mean an object already exists: 32 (DALMEMEX_OBJECT_EXISTS), 2001
        /// here, and 3009 below. A check against one will not match the others.
        /// </summary>
        public static readonly global::System.Int32 DJ_OBJECT_ALREADY_EXISTS = 2001;

//An error occurred while trying to add or update the directory server with your change.  The directory server may be unavailable, or the network may be down. If the directory server is running, try stopping and re-starting the server.
    public static readonly global::System.Int32 DALMEMEX_OBJECT_ALREADY_EXISTS = 3009;

        public static readonly global::System.String DALMEMEX_ADMIN = "@dalmemex.admin";
        public static readonly global::System.String OTRESOURCE_FIELD_SECRET_KEY = "oTResourceSecretKey";
        public static readonly global::System.String OTRESOURCE_FIELD_DESCRIPTION = "description";
        public static readonly global::System.String OTRESOURCE_FIELD_RESOURCE_TYPE = "oTResourceType";
        public static readonly global::System.String OTRESOURCE_FIELD_PORT= "oTResourcePort";
        public static readonly global::System.String OTRESOURCE_FIELD_VERSION = "oTResourceVersion";
        public static readonly global::System.String OTRESOURCE_FIELD_SERVER_NAME = "oTResourceServerName";
        public static readonly global::System.String OTRESOURCE_FIELD_RESOURCE_URL = "labeledURI";
        /// <summary>
        /// This is the same attribute name as CN_NAME, but the two fields are separate, so changing
        /// one leaves the other at "cn".
        /// </summary>
        public static readonly global::System.String OTRESOURCE_FIELD_NAME = "cn";
        public static readonly global::System.String OTRESOURCE_FIELD_OTRESOURCESTATE = "oTResourceState";
        public static readonly global::System.String OTRESOURCE_FIELD_RESOURCEID = "uid";

        public static readonly global::System.String OTRESOURCE_CONNECTION_PARAM_SEPARATOR = "oTConnectionParamSeparator";
        public static readonly global::System.String OTRESOURCE_CONNECTION_PARAM = "oTConnectionParam";

        public static readonly global::System.String OTRESOURCE_FIELD_MAPPING_SEPARATOR = "oTFieldMappingSeparator";
        public static readonly global::System.String OTRESOURCE_FIELD_MAPPING = "oTFieldMapping";


        public static readonly global::System.String OTRESOURCE_LOCATION = "EntryDN";
        public static readonly global::System.String OTRESOURCE_ENABLED = "oTEnabled";
        public static readonly global::System.String OTRESOURCE_PERMS = "oTPerms";
        public static readonly global::System.String OTRESOURCE_GROUP_OF_ACCESS_ROLES = "oTGroupOfAccessRoles";

        public static readonly global::System.String OTDSSSO = "OTDSSSO";

        // The names of the default encryption and hashing keys

        public static readonly global::System.String ENCRYPTION_KEY = "Encryption Key";
        public static readonly global::System.String HASHING_KEY = "Hashing Key";

        // The default values for encryption algorithm and key length
        public static readonly global::System.String DEFAULT_ALGORITHM = "AES";
        /// <summary>
        /// AES accepts 128-, 192- or 256-bit keys, and 128 bits is a 16-byte key.
        /// </summary>
        public static readonly global::System.Int32 DEFAULT_KEYLENGTH = 128;

        /// <summary>
        /// The prefix is six characters long, so the text after it starts at index 6.
        /// </summary>
        public static readonly string DALMEMEX_V2TICKET_PREF = "#VER2#";

    }
}
