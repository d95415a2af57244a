using System.ServiceModel;
using System.Xml.Serialization;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// This class has no members; DalmemexClientBase derives from it, so it adds nothing to the
    /// client's behaviour.
    /// </summary>
    public class IDalmemexClientBase
    {
    }
}
