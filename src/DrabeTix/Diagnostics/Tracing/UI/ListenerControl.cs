/*
 * Declares a delegate type taking one TraceMessage and returning nothing.
 */
using DrabeTix.Diagnostics.Tracing;
using System.Windows.Forms;

namespace DrabeTix.Diagnostics.Tracing.UI
{
    internal delegate void AddTraceMessageDelegate(TraceMessage message);
}
