/*
 * Absolute service paths formed as "/" + ServicePrefix + endpoint name, e.g. "/svc.docstreaming",
 * without the repeated name that DispatchRelativeEndpoints appends.
 */
namespace DrabeTix.Dispatch
{
    public static class DispatchServiceAddresses
    {
        /// <summary>
        /// Empty, so the capture service adds no path segment.
        /// </summary>
        public const string Capture = "";
        /// <summary>
        /// Constant concatenation is folded at compile time, so assemblies that use these constants
        /// keep the old value until rebuilt.
        /// </summary>
        public const string DocumentStreaming = "/" + DispatchServiceAddress.ServicePrefix + DispatchEndpoints.DocumentStreaming;
        public const string Customizing = "/" + DispatchServiceAddress.ServicePrefix + DispatchEndpoints.Customizing;
        public const string ECProfiles = "/" + DispatchServiceAddress.ServicePrefix + DispatchEndpoints.ECProfiles;
        public const string ESProfiles = "/" + DispatchServiceAddress.ServicePrefix + DispatchEndpoints.ESProfiles;
        public const string Import = "/" + DispatchServiceAddress.ServicePrefix + DispatchEndpoints.Import;
        public const string Instrumentation = "/" + DispatchServiceAddress.ServicePrefix + DispatchEndpoints.Instrumentation;
        public const string Introspection = "/" + DispatchServiceAddress.ServicePrefix + DispatchEndpoints.Introspection;
        public const string Monitoring = "/" + DispatchServiceAddress.ServicePrefix + DispatchEndpoints.Monitoring;
        public const string ServerManagement = "/" + DispatchServiceAddress.ServicePrefix + DispatchEndpoints.ServerManagement;
        public const string UserTasks = "/" + DispatchServiceAddress.ServicePrefix + DispatchEndpoints.UserTasks;
        public const string Validation = "/" + DispatchServiceAddress.ServicePrefix + DispatchEndpoints.Validation;
    }
}
