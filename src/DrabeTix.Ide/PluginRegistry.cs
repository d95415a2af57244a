/*
 * Keeps the manifests of all *.plugin files found in one directory, loaded once when the registry
 * is constructed. Lookups are linear scans over that list, by plugin name or by implemented
 * extension. When two files declare the same plugin name, only the first one read is kept.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace DrabeTix.Ide
{
	public class PluginRegistry : IPluginRegistry
	{
    private ArrayList manifests = null;
    private string pluginDirectory = null;

    /// <summary>
    /// Construct a new plugin registry using a plugin directory.
    /// </summary>

    public PluginRegistry(string pluginDirectory)
    {
      // A missing directory fails construction, so every registry has a directory to scan.
      if ( !Directory.Exists(pluginDirectory) )
      {
        throw new Exception( string.Format("Plug-in directory \"{0}\" does not exists.", pluginDirectory ) );
      } 

      this.pluginDirectory = pluginDirectory;

      LoadManifests();
    }
    
    #region Public Interface Methods

    /// <summary>
    /// Always returns a new list, empty when no manifest declares the extension for that plugin.
    /// </summary>
    public ArrayList GetManifestsFor(string plugin, string extension)
    {
      ArrayList list = new ArrayList();

      foreach ( IManifest manifest in manifests )
      {
        if ( manifest.ImplementsExtension(plugin, extension) )
        {
          list.Add(manifest);
        }
      }

      return list;
    }

    #endregion

    /// <summary>
    /// Only the top level of the directory is searched. A file that is not well-formed XML aborts
    /// loading with its path in the message; errors from Manifest parsing propagate unwrapped.
    /// </summary>
    private void LoadManifests()
    {
      if(manifests == null)
      {
        manifests = new ArrayList();
      }

      // Each *.plugin file in plugin directory is a manifest
      string[] manifestFiles     = Directory.GetFiles(pluginDirectory,"*.plugin");
      
      foreach ( string manifestFile in manifestFiles )
      {
        XmlDocument xml = new XmlDocument();
        
        try
        {
          xml.Load(manifestFile);
        } 
        catch (Exception ex)
        {
          throw new Exception(string.Format("Loading manifest of plugin '{0}' failed.\r\n{1}", manifestFile, ex.ToString() ), ex);
        }

        IManifest p = new Manifest(xml);

        // A manifest whose plug-in name is already registered is skipped; the remaining files in
        // GetFiles order are still read.
        if (GetManifest(p.PluginName) != null)
        {
          continue;
        }

        manifests.Add(p);
      }
    }

    public ArrayList GetAllManifests()
    {
      return manifests;
    }

    /// <summary>
    /// Matches the plugin name exactly and case-sensitively; returns null when no manifest has it.
    /// </summary>
    public IManifest GetManifest(string plugin)
    {       
      foreach (IManifest manifest in manifests)
      {
        if (manifest.PluginName.Equals(plugin))
        {
          return manifest;
        }
      }

      return null;
    }

    public string PluginDirectory
    {
      get { return pluginDirectory; }
    }
  }
}
