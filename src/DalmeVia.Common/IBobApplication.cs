/*
 * Interfaces that expose an output channel's norm field components document and a cultures string.
 */
using System.Xml;

namespace DalmeVia.Common
{
    public interface IBobApplication
    {
        IOutputChannel IChannel { get; }
        string cultures { get; }
    }

    public interface IOutputChannel
    {
        XmlDocument NormFieldComponents { get; }
    }
}
