/*
 * Returned by StartNewJob, pairing the job's link with its current activity's link.
 */
namespace DrabeTix.Link.EC
	{
	public interface IJobInfo
		{
		IJobLink JobLink {get;}
		IActivityLink CurrentActivityLink {get;}
		}
	}
