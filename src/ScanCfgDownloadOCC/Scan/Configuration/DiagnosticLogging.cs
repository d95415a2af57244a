using Nordaza.Clients.CommonLibrary;

namespace Scan.Configuration
{
    /// <summary>
    /// The trace categories of the configuration tools (not in the first commit; written from its
    /// callers): the client's "N.LOGSEV" severities that CCTraceListener reads.
    /// </summary>
    public static class DiagnosticLogging
    {
        public const string DefaultLevel = LogLevel.LOGERROR;
        public const string Warning = LogLevel.LOGWARNING;
        public const string Debug = LogLevel.LOGDEBUG;
    }
}
