/*
 * Shared path parts: a base address segment and the prefix for service names.
 */
namespace DrabeTix.Dispatch
{
    public static class DispatchServiceAddress
    {
        public const string BaseAddress = "scpt";
        public const string ServicePrefix = "svc.";
    }
}
