/*
 * Declares a tracer with an adjustable trace level and plain, warning and error writes, each with
 * or without details.
 */
namespace DrabeTix.Act.Core
{
	public interface ITracing
	{
		int TraceLevel { get; set; }
		void Write(int traceLevel, string message, string details);
		void WriteWarning(int traceLevel, string message, string details);
		void WriteError(int traceLevel, string message, string details);
		void Write(int traceLevel, string message);
		void WriteWarning(int traceLevel, string message);
		void WriteError(int traceLevel, string message);
	}
}
