/*
 * Seven severities, ordered from Fatal down to the most verbose, Finest.
 */
namespace DrabeTix.Runtime.Link {
    public enum TraceLevel {
        Fatal,
        Error,
        Warning,
        Info,
        Fine,
        Finer,
        Finest
    }
}
