/*
 * Short endpoint names shared by the address classes, which build service paths from them, such as
 * "svc.import/import" and "/svc.import".
 */
namespace DrabeTix.Dispatch {
    /// <summary>Defines names of dispatch endpoints.</summary>
    public static class DispatchEndpoints
    {
        public const string Customizing = "customizing";
        public const string DocumentStreaming = "docstreaming";
        public const string ECProfiles = "ecprofiles";
        public const string ESProfiles = "esprofiles";
        public const string Import = "import";
        public const string Instrumentation = "instrument";
        public const string Introspection = "introspec";
        public const string Monitoring = "monitor";
        public const string ServerManagement = "srvmgmnt";
        public const string UserTasks = "usertasks";
        public const string Validation = "validation";
    }
}
