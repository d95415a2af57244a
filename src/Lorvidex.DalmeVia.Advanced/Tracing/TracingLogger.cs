// Lorvidex.Tracing.TracingLogger stands in no folder; written from its callers, the shell's
// bootstrapper (its logger facade) and the application's error handler: the composite library's log
// written to the suite's trace, at the level of its category.
namespace Lorvidex.Tracing
{
    using DrabeTix.Diagnostics.Tracing;
    using Microsoft.Practices.Composite.Logging;

    public class TracingLogger : ILoggerFacade
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(TracingLogger));

        public void Log(string message, Category category, Priority priority)
        {
            switch (category)
            {
                case Category.Exception:
                    trace.WriteError(message);
                    break;
                case Category.Warn:
                    trace.WriteWarning(message);
                    break;
                case Category.Info:
                    trace.WriteInfo(message);
                    break;
                default:
                    trace.WriteFine(message);
                    break;
            }
        }
    }
}
