/*
 * Relative endpoint paths, each formed as "svc." plus an endpoint name, a slash and the same name
 * again, e.g. Customizing gives "svc.customizing/customizing".
 */
namespace DrabeTix.Dispatch
{
    public static class DispatchRelativeEndpoints
    {
        /// <summary>
        /// Capture is empty, so it has no segment at all, unlike every other entry.
        /// </summary>
        public const string Capture = "";
        /// <summary>
        /// The "svc." literal is written out here instead of using
        /// DispatchServiceAddress.ServicePrefix, so the two must be kept equal if either changes.
        /// </summary>
        public const string Customizing = "svc." + DispatchEndpoints.Customizing + "/" +
            DispatchEndpoints.Customizing;
        public const string DocumentStreaming = "svc." + DispatchEndpoints.DocumentStreaming + "/" +
            DispatchEndpoints.DocumentStreaming;
        public const string ECProfiles = "svc." + DispatchEndpoints.ECProfiles + "/" +
            DispatchEndpoints.ECProfiles;
        public const string ESProfiles = "svc." + DispatchEndpoints.ESProfiles + "/" +
            DispatchEndpoints.ESProfiles;
        public const string Import = "svc." + DispatchEndpoints.Import + "/" +
            DispatchEndpoints.Import;
        public const string Instrumentation = "svc." + DispatchEndpoints.Instrumentation + "/" +
            DispatchEndpoints.Instrumentation;
        public const string Introspection = "svc." + DispatchEndpoints.Introspection + "/" +
            DispatchEndpoints.Introspection;
        public const string Monitoring = "svc." + DispatchEndpoints.Monitoring + "/" +
            DispatchEndpoints.Monitoring;
        public const string ServerManagement = "svc." + DispatchEndpoints.ServerManagement + "/" +
            DispatchEndpoints.ServerManagement;
        public const string UserTasks = "svc." + DispatchEndpoints.UserTasks + "/" +
            DispatchEndpoints.UserTasks;
        public const string Validation = "svc." + DispatchEndpoints.Validation + "/" +
            DispatchEndpoints.Validation;
    }
}
