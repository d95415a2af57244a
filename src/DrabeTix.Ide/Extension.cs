/*
 * Read-only record of one extension a plugin contributes: the target plugin, the extension point
 * and the extension's config node.
 */
using System.Xml;

namespace DrabeTix.Ide
{
  public class Extension:IExtension
  {
    private XmlNode configuration = null;
      private string pluginName = "";
      private string extensionPoint = "";

    /// <summary>
    /// Leaves both names empty and the configuration null.
    /// </summary>
    public Extension()
    {
    }

    public Extension(string pluginName, string extensionPoint, XmlNode configuration)
    {
      this.pluginName        = pluginName;
      this.extensionPoint    = extensionPoint;
      this.configuration     = configuration;
    }

    public string PluginName
    {
      get { return pluginName;}
    }

    public string ExtensionPoint
    {
      get { return extensionPoint;}
    }

    public XmlNode Configuration
    {
      get { return configuration; }
    }
  }
}
