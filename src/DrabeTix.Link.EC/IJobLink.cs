namespace DrabeTix.Link.EC
	{
	/// <summary>
	/// Node link to one job of the engineering cockpit, as IJobInfo hands it out.
	/// </summary>
	public interface IJobLink : INodeLink
		{
		}

	/// <summary>
	/// Node link to one activity of a job, as IJobInfo and IValidationLink hand it out.
	/// </summary>
	public interface IActivityLink : INodeLink
		{
		}
	}
