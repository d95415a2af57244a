using System;
using System.IO;

namespace AlraVia.Cafe.Config
{
	/// <summary>
	/// PluginInfo holds information about a plugin.
	/// </summary>
	public class PluginInfo
	{
		/// <summary>
		/// Null until a caller assigns it.
		/// </summary>
		private FileInfo xmlConfigFile;
		private string id = "";
		private string pluginName="";
		private string pluginDescription="";
		private System.Collections.Specialized.StringCollection usedAssemblies = new System.Collections.Specialized.StringCollection();
		/// <summary>
		/// True by default, so a new entry counts as loaded until it is switched off.
		/// </summary>
		private bool isLoaded = true;

		public PluginInfo()
		{
		}

		/// <summary>
		/// After loading a plugin this id has to be similar to the one in the xml configuration file for the plugin.
		/// </summary>
		public string Identifier
		{
			get {return id;}
			set {id = value;}
		}

		/// <summary>
		/// The name of the plugin. This information comes from the "DocModelerPlugin" tag in the xml configuration file of a plugin.
		/// </summary>
		public string PluginName
		{
			get {return pluginName;}
			set {pluginName = value;}
		}

		/// <summary>
		/// A description of the plugin. This information comes from the "DocModelerPlugin" tag in the xml configuration file of a plugin.
		/// </summary>
		public string PluginDescription
		{
			get {return pluginDescription;}
			set {pluginDescription = value;}
		}

		/// <summary>
		/// The xml configuration file for this plugin.
		/// </summary>
		public FileInfo XmlConfigFile
		{
			get {return xmlConfigFile;}
			set {xmlConfigFile = value;}
		}

		/// <summary>
		/// Adds an assembly name that this plugin is using.
		/// </summary>
		/// <param name="assemblyName">The name of the assembly that this plugin is using.</param>
		public void AddUsedAssembly(string assemblyName)
		{
			usedAssemblies.Add(assemblyName);
		}

		/// <summary>
		/// A collections of all assemblies this plugin is using.
		/// </summary>
		public System.Collections.Specialized.StringCollection UsedAssemblies
		{
			get {return usedAssemblies;}
		}

		/// <summary>
		/// If set to false, the plugin won't be loaded on next starts of IXCafé nor be present in the Plugin Manager.
		/// </summary>
		public bool IsLoaded
		{
			get {return isLoaded;}
			set {isLoaded = value;}
		}
	}

  /// <summary>
  /// Provides a list of PluginInfo objects.
  /// </summary>
  public class PluginInfoCollection : System.Collections.CollectionBase
  {
    /// <summary>
    /// Typed list of PluginInfo entries; duplicates are allowed and kept in insertion order.
    /// </summary>
    public PluginInfoCollection()
    {
    }

    public int Add(PluginInfo pluginInfo)
    {
      return base.List.Add(pluginInfo);
    }

    public void Add(PluginInfo[] pluginInfos)
    {
      foreach( PluginInfo pluginInfo in pluginInfos )
        this.Add (pluginInfo);
    }

    /// <summary>
    /// Throws if the source collection is this same collection, because it changes while being
    /// enumerated.
    /// </summary>
    public void Add(PluginInfoCollection pluginInfosCollection)
    {
      foreach( PluginInfo pluginInfo in pluginInfosCollection )
        this.Add(pluginInfo);
    }

    public bool Contains(PluginInfo pluginInfo)
    {
      return base.List.Contains (pluginInfo);
    }

    public void Insert(int index, PluginInfo pluginInfo)
    {
      base.List.Insert (index, pluginInfo);	
    }

    public void Remove(PluginInfo pluginInfo)
    {
      base.List.Remove (pluginInfo);	
    }

    public PluginInfo this[int index]
    {
      get
      {
        return this.List[index] as PluginInfo;
      }
    }
  }

}
