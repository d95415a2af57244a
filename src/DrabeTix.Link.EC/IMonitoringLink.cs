namespace DrabeTix.Link.EC
	{
	/// <summary>
	/// Interface for a Monitoring root link (see Concepts).
	/// </summary>
	public interface IMonitoringLink : IRootLink
		{
		/// <summary>
		/// Returns the permission result as a bool, like the customizing check.
		/// </summary>
		bool	CheckMonitoringPermissionByUser();
		}
	}
