using System.Xml.Serialization;

namespace DrabeTix.Runtime.Design.Guidance
{
    internal class GuidanceManagerSettings
	{

    }
}
