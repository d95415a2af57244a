namespace DrabeTix.Dispatch
{
    /// <summary>
    /// Variant version for easier reference.
    /// </summary>
    public class DispatchDefinitions
    {
        /// <summary>
        /// Content type string that marks a capture center profile.
        /// </summary>
        public const string CaptureCenter_ProfileContentType = "CC-Profile";

        public const string CaptureCenter_DefaultInstanceName = "cc01";

        /// <summary>
        /// The four default ports are consecutive, one per transport: remoting, net.tcp, HTTP and
        /// HTTPS.
        /// </summary>
        public const int CaptureCenter_DefaultRemotingPort = 19283;

        public const int CaptureCenter_DefaultNetTcpPort = 19284;

        public const int CaptureCenter_DefaultHttpPort = 19285;

        public const int CaptureCenter_DefaultHttpsPort = 19286;

        /// <summary>
        /// This is static readonly rather than const because string.Format is not a constant
        /// expression. It yields "ProductName=AlraVia Capture Center; ProductVersion=10.1".
        /// </summary>
        public static readonly string CaptureCenter_Version_10_1 = string.Format("{0}=AlraVia Capture Center; {1}=10.1",
            VersionKey_ProductName,
            VersionKey_ProductVersion);

        public const string VersionKey_ProductName = "ProductName";

        public const string VersionKey_ProductVersion = "ProductVersion";

        public const string VersionKey_ProductServicePack = "ProductServicePack";

        public const string VersionKey_ServiceContract = "ServiceContract";

        public const string VersionKey_ServiceVersion = "ServiceVersion";

        /// <summary>
        /// Kept as one literal, so it must match the expected text exactly, separators included.
        /// </summary>
        public const string CaptureService_Version_10_1 =
            "CaptureServiceVersion=1.1; DfCoreInfoServices;VsnIInfoServicesMajor=220;VsnIInfoServicesMinor=1;VsnDbSchema=355";
    }
}
