using System.Collections.Generic;

namespace DrabeTix.Dispatch
{
    /// <summary>
    /// Attribute names that the server treats specially. Every name carries the "cc_" prefix, and
    /// the exact case counts, as in "cc_ActivityID". ImplicitServerAttributes lists the names whose
    /// server value can replace a client attribute of the same name, so clients should not rely on
    /// setting them. PredefinedAttributes lists the names that a client may set to steer the job,
    /// for example SkipValidation during import.
    /// </summary>
    public class SpecialAttributeNames
    {
        /// <summary>Job class name.</summary>
        public const string JobClassName = "cc_JobClassName";
       
        /// <summary>Name of profile to which the job belongs.</summary>
        public const string ProfileName = "cc_ProfileName";
        
        /// <summary>Unique numerical batch ID.</summary>
        public const string BatchId = "cc_BatchId";

        /// <summary>Batch creation date.</summary>
        public const string BatchCreationDate = "cc_BatchCreationDate";

        /// <summary>Name of the current activity.</summary>
        public const string ActivityName = "cc_ActivityName";

        /// <summary>ID of the activity to which the job belongs</summary>
        public const string ActivityId = "cc_ActivityID";

        /// <summary>Activity message set by a service.</summary>
        public const string ActivityMessage = "cc_ActivityMessage";

        /// <summary>Full name of the activity to which the job belongs</summary>
        public const string FullActivityName = "cc_FullActivityName";

        /// <summary>Current activity state, i.e. Completed, Running, Error.</summary>
        public const string ActivityState = "cc_ActivityState";

        /// <summary>Name of service where job is </summary>
        public const string RecentActivityName = "cc_RecentActivityName";

        /// <summary>Import channel used for job submission.</summary>
        public const string ImportChannel = "cc_ImportChannel";

        /// <summary>Batch details attribute.</summary>
        public const string BatchDetails = "cc_BatchDetails";

        /// <summary>Skip validation during import</summary>
        public const string SkipValidation = "cc_SkipValidation";

        /// <summary>List of convenience attributes which are provided by the Core Server and could overwrite client attribute of same name.</summary>
        public static readonly string[] ImplicitServerAttributes = { 
                                                                     JobClassName, 
                                                                     ProfileName, 
                                                                     BatchId, 
                                                                     BatchCreationDate,
                                                                     ActivityName, 
                                                                     ActivityId, 
                                                                     ActivityMessage
                                                                 };

        /// <summary>List of special predefined attributes which are serving user defined as well as specialized functions.</summary>
        public static readonly string[] PredefinedAttributes = {
                                                                 ImportChannel,
                                                                 BatchDetails,
                                                                 SkipValidation
                                                               };
    }
}
