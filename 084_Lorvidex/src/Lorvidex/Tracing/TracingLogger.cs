using DrabeTix.Diagnostics.Tracing;
using Microsoft.Practices.Composite.Logging;

namespace Lorvidex.Tracing
{
    /// <summary>
    /// The shell's logger facade (written from its callers, the bootstrapper and App): hands each
    /// message of the composite library and the client's LoggerService on to the DrabeTix tracer
    /// of the shell, at the level of its category.
    /// </summary>
    public class TracingLogger : ILoggerFacade
    {
        private readonly ITrace trace = TraceManager.GetTracer(typeof(TracingLogger));

        public void Log(string message, Category category, Priority priority)
        {
            switch (category)
            {
                case Category.Exception:
                    this.trace.WriteError(message);
                    break;
                case Category.Warn:
                    this.trace.WriteWarning(message);
                    break;
                case Category.Info:
                    this.trace.WriteInfo(message);
                    break;
                default:
                    this.trace.WriteFine(message);
                    break;
            }
        }
    }
}
