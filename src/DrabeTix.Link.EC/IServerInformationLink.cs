using DrabeTix.Link;

namespace DrabeTix.Link.EC
	{
	/// <summary>
	/// Client can query product version
	/// </summary>
	public interface IServerInformationLink : IRootLink
		{
    /// <summary>
    /// This method exists for compatibility with prior EC versions. It's better to use the ServerVersion property on the link status,
    /// because with this method it's necessary to already have a link in order to query the version providing a link.
    /// 
    /// Returns empty string if not available (e.g. EC 3.0)
    /// </summary>
		string GetProductVersion();

    /// <summary>
    /// Returns empty string if not available (e.g. EC 3.0)
    /// </summary>
		string GetServiceVersion(ILinkConfiguration config);
		}
	}
