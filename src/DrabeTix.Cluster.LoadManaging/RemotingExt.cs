/*
 * Loads .NET Remoting settings from a configuration file after making sure it holds
 * configuration/system.runtime.remoting/customErrors. If that element is missing, it is added with
 * mode off and the file is saved, which creates the file when it did not exist.
 */
using System.Xml;
using System.IO;
using System.Runtime.Remoting;

namespace DrabeTix.Cluster
{
 /// <summary>
 /// Extensions für .Net Remoting
 /// </summary>
 public class RemotingExt
 {
  /// <summary>
  /// erweiterte Konfiguration laden
  /// </summary>
  /// <param name="configFile"></param>
  public static void Configure(string configFile)
  {
   try
   {
    try
    {
     XmlDocument doc = new XmlDocument();
     if (File.Exists(configFile))
      doc.Load(configFile);
     if (doc.SelectSingleNode("/configuration") == null)
      doc.AppendChild(doc.CreateElement("configuration"));
     if (doc.SelectSingleNode("/configuration/system.runtime.remoting") == null)
      doc.SelectSingleNode("/configuration").AppendChild(doc.CreateElement("system.runtime.remoting"));
     // An existing customErrors element is left as it is, whatever its mode, and the file is not
     // rewritten.
     if (doc.SelectSingleNode("/configuration/system.runtime.remoting/customErrors") == null)
     {
      XmlElement customErrors=doc.SelectSingleNode("/configuration/system.runtime.remoting").AppendChild(doc.CreateElement("customErrors")) as XmlElement;
      customErrors.SetAttribute("mode","off");
      doc.Save(configFile);
     }
    }
    catch{}
    // Still runs when the XML step failed, because the inner catch swallows those errors; a
    // Configure failure is swallowed by the outer catch.
    RemotingConfiguration.Configure(configFile, true);
   }
   catch{}
  }
 }
}
