using DrabeTix.Runtime.Link;

namespace DalmeVia.Common
{
	/// <summary>
	/// What the SAP configuration helper hands its background import: the SAP login and whether
	/// only applications of another version are imported again.
	/// </summary>
	internal class ConfigurationInfo
	{
		public LinkConfiguration linkConfiguration;
		public bool checkVersion;
	}
}
