/*
 * Declares named parameter access, a tracer hook and report creation.
 */
namespace DrabeTix.Act.Core
{
	public interface IBase
	{
		void SetParameter(string parameterName, object value);
		object GetParameter(string parameterName);
		void SetTracer(ITracing tracer);
		object CreateReport(string name, object parameters);
	}
}
