/*
 * Static auditing hook: Init fetches the tracer for this type into a shared field, and WriteLog
 * takes a line of text.
 */
namespace Lorvidex
{
    using System.Reflection;
    using DrabeTix.Diagnostics.Tracing;

    public class DataProviderAuditing
    {
        private static ITrace trace;

        public static void Init()
        {
            trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);
        }

        public static void WriteLog(string text)
        {
        }

    }   // DataProviderAuditing
}
