/*
 * Read-only view of one extension declared by a plugin manifest.
 */
using System.Xml;

namespace DrabeTix.Ide
{
	public interface IExtension
	{
    string PluginName { get; }
    string ExtensionPoint { get; }
    XmlNode Configuration { get;}

	}
}
