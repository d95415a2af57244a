/*
 * Declares a public class that holds no fields, properties or methods.
 */
using System.Xml.Serialization;

namespace DrabeTix.Runtime.Design.Guidance
{
    public class GuidanceManagerSettings
	{

    }
}
