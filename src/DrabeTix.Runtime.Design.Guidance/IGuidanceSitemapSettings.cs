/*
 * Stores a sealed flag per pipeline, which can be set, read or removed, and returns a string
 * value, each looked up by pipeline ID.
 */
namespace DrabeTix.Runtime.Design.Guidance
{
	public interface IGuidanceSitemapSettings
	{
		void SetPipelineSealed(string pipelineID, bool yes);
		bool GetPipelineSealed(string pipelineID);
		void RemovePipelineSealed(string pipelineId);
		string GetValue(string pipelineId);
	}
}
