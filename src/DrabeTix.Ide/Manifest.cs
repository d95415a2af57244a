/*
 * Reads a plugin manifest XML document and creates the plugin object it describes. The constructor
 * reads the root plugin element's lib, name and version attributes, the declared extensions,
 * published extension points, required plugins and the configuration element up front.
 * CreateExecutableExtension starts every required plugin first, loads the assembly, instantiates
 * the class whose full name equals the plugin name, configures it, registers it with the event
 * broker and caches it for later calls. CreateExecutableExtensionEx only loads, instantiates and
 * registers, returning a new object on each call.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Security;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Ide
{
  public class Manifest:IManifest
  {
    private ITrace trace = null;
    private string pluginName = "";
    private string version    = "";
    private string assembly = "";
    private ArrayList extensions = null;
    private ArrayList extensionPoints = null;
    private ArrayList requiredPlugins = null;
    private IConfigurator configuration = null;
    private object instance = null;
    private XmlDocument xmlManifest = null;
    private TimeSpan initializeTimeSpan = new TimeSpan();

    public Manifest(XmlDocument xmlManifest)
    {
      extensions        = new ArrayList();
      extensionPoints   = new ArrayList();
      requiredPlugins   = new ArrayList();
      configuration     = new Configurator(null);
      this.xmlManifest  = xmlManifest;

      // The root element must be named plugin and carry lib, name and version; a missing attribute
      // makes GetNamedItem return null and the constructor throws.
      assembly          = xmlManifest.SelectSingleNode("plugin").Attributes.GetNamedItem("lib").Value;
      pluginName        = xmlManifest.SelectSingleNode("plugin").Attributes.GetNamedItem("name").Value;
      version           = xmlManifest.SelectSingleNode("plugin").Attributes.GetNamedItem("version").Value;
      
      // Extensions
      foreach (XmlElement extensionNode in xmlManifest.SelectNodes("/plugin/extensions/extension"))
      {
        // The config child is optional, so an extension's Configuration may be null.
        extensions.Add(new Extension(extensionNode.GetAttribute("plugin"), extensionNode.GetAttribute("point"), extensionNode.SelectSingleNode("config")));
      }

      // Extension Points
      foreach (XmlElement publishNode in xmlManifest.SelectNodes("/plugin/publish/extension"))
      {
        // Only the point attribute is kept; published points are plain strings.
        extensionPoints.Add(publishNode.GetAttribute("point"));
      }

      // Required Plugins
      foreach ( XmlElement requireNode in xmlManifest.SelectNodes("/plugin/requires/import"))
      {
        requiredPlugins.Add(requireNode.GetAttribute("plugin"));
      }

      // Plugin settings
      configuration = new Configurator(xmlManifest.SelectSingleNode("/plugin/configuration") as XmlElement);
    }

    /// <summary>
    /// Returns the single cached plugin object, creating it on the first call.
    /// </summary>
    public object CreateExecutableExtension()
    {
      if (trace == null)
      {
        trace = TraceManager.GetTracer(this.GetType());
      }

      // Required plugins start before this one, recursively through their own requirements. They
      // must not form a cycle: instance is only set after they return, so A requiring B requiring
      // A would recurse without end.
      if (instance == null)
      {
        // Required Plugins fit to the manifest ?
        foreach ( string plugin in requiredPlugins )
        {
          IManifest pluginManifest = Platform.Instance.PluginRegistry.GetManifest(plugin);

          if (pluginManifest == null)
          {
            throw new Exception(
              string.Format("Loading plugin {0} failed. Required plugin {1} not found.",
              this.pluginName, plugin) );
          }

          // start required plugin
          pluginManifest.CreateExecutableExtension();
        }

        // Create Codebase 
        try
        {
          // create full path to assembly
          string assemblyCodebase = assembly;
          // A relative lib such as "Editor.dll" is resolved against the directory of the assembly
          // containing this class.
          if ( !Path.IsPathRooted(assemblyCodebase) ) 
            assemblyCodebase = Path.Combine( Path.GetDirectoryName( System.Reflection.Assembly.GetExecutingAssembly().Location ), assemblyCodebase);

          System.Reflection.Assembly ass = System.Reflection.Assembly.LoadFrom(assemblyCodebase);
          Type cType = ass.GetType(pluginName);
          // The plugin name doubles as the full type name to instantiate, so name "Acme.Editor"
          // needs a public class Acme.Editor with a parameterless constructor.
          object obj = Activator.CreateInstanceFrom(ass.CodeBase, pluginName).Unwrap();
            
          trace.WriteFinest("Object created. src:"+pluginName+" assembly: "+assembly);
            
          // Configure plugin
          IConfigurator cfg = GetConfigurator();
          if (cfg != null)
          {
            // Properties are set before the object is registered or cached, so configuration
            // errors leave the plugin not running.
            cfg.Configure(obj);
          }

          trace.WriteFinest("Object configured. src:"+pluginName+" assembly: "+assembly);

          // Registration with the event broker happens once per created object.
          EventBroker.Instance.Register(obj);
          trace.WriteFinest(string.Format("Plugin {0} added to event broker.", pluginName));

          // Caching makes IsRunning true and makes later calls return this same object.
          instance = obj;
          
          return instance;
        }
        catch(Exception ex)
        {
          throw (ex);
        }
      } else {
        trace.WriteFinest("Local instance returned. src:"+pluginName+" assembly: "+assembly);
        return instance;
      }
    }

    /// <summary>
    /// Creates the executable plugin extension from assembly
    /// specified in manifest.
    /// </summary>
    /// <returns>The created object</returns>
    /// <remarks>In comparison to CreateExecutableExtension "local" instanciation
    /// is avoided by using CreateInstanceFrom.</remarks>
    public object CreateExecutableExtensionEx()
    {
      if (trace == null)
      {
        trace = TraceManager.GetTracer(this.GetType());
      }

      // Unlike CreateExecutableExtension, this neither starts required plugins nor applies
      // configuration nor caches, and each call registers another new object with the event
      // broker.
      try
      {
        // A relative lib path is resolved against the directory of the executing assembly.
        string assemblyCodebase = assembly;
        if ( !Path.IsPathRooted(assemblyCodebase) ) 
          assemblyCodebase = Path.Combine( Path.GetDirectoryName( System.Reflection.Assembly.GetExecutingAssembly().Location ), assemblyCodebase);
        System.Reflection.Assembly ass = System.Reflection.Assembly.LoadFrom(assemblyCodebase);
        Type cType = ass.GetType(pluginName);
        object obj = Activator.CreateInstanceFrom(ass.CodeBase, pluginName).Unwrap();
            
        trace.WriteFinest("Object created. src:"+pluginName+" assembly: "+assembly);
          
        EventBroker.Instance.Register(obj);
        trace.WriteFinest(string.Format("Plugin {0} added to event broker.", pluginName));

        return obj;
      } 
      catch( Exception ex ) 
      {
        // The failure is traced with plugin name and lib path before it propagates.
        trace.WriteError( "Could not load Plug-in.\r"+" src:"+pluginName+" assembly: "+assembly, ex);
        throw(ex);
      }
    }

    public string PluginName 
    { 
      get { return pluginName; }
    } 

    public string Assembly 
    { 
      get { return assembly; }
    } 

    public string Version
    {
      get { return version; }
    }

    /// <summary>
    /// Held for callers; nothing in this class assigns it.
    /// </summary>
    public TimeSpan InitializeTimeSpan
    {
      get { return initializeTimeSpan; }
      set { initializeTimeSpan = value; }
    } 

    /// <summary>
    /// Both names must match exactly and case-sensitively; the first matching declared extension
    /// wins.
    /// </summary>
    public bool ImplementsExtension(string plugin, string extension)
    {
      foreach(IExtension ext in extensions)
      {
        if ( ext.ExtensionPoint.Equals(extension) && ext.PluginName.Equals(plugin) )
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Uses the same matching as ImplementsExtension but throws when nothing matches instead of
    /// returning null.
    /// </summary>
    public IExtension GetExtension(string plugin, string extension)
    {
      foreach(IExtension ext in extensions)
      {
        if ( ext.ExtensionPoint.Equals(extension) && ext.PluginName.Equals(plugin) )
        {
          return ext;
        }
      }

      throw new Exception("Extension not available in this manifest.");
    }

    /// <summary>
    /// Returns the manifest's own list, so changes by a caller affect later lookups.
    /// </summary>
    public ArrayList GetAllExtensions()
    {
      return extensions;
    }

    public IConfigurator GetConfigurator()
    {
      return configuration;
    }

    /// <summary>
    /// Reflects only the cached object from CreateExecutableExtension; objects from the Ex variant
    /// do not count.
    /// </summary>
    public bool IsRunning
    {
      get { return (instance != null); }
    }

    public ArrayList GetAllExtensionPoints()
    {
      return extensionPoints;
    }

    public XmlNode Configuration
    {
      get 
      {
        if ( xmlManifest == null )
        {
          throw new Exception("Internal Error, Manifest is not present.");
        }

        // Returns the config child of the root element, or null when the manifest has none.
        return xmlManifest.SelectSingleNode("plugin/config");      
      }
    }
  }
}
