using DrabeTix.Collections;

namespace DrabeTix.Diagnostics.Tracing
{
	/// <summary>
	/// Thread safe dictionary of type of string to <see cref="DrabeTix.Diagnostics.Tracing.Tracer"/>.
	/// </summary>
	public class TracerDictionary2 : SyncDictionary<string, Tracer>
	{
	}
}
