/*
 * Parses one plugin manifest XML document into its name, type, version, caption, optional library
 * path, declared extensions, published extension points and required plugins, and creates and
 * configures the plugin object on demand. The constructor reads all of this up front, so later
 * lookups scan the in-memory lists. CreateExecutableExtension caches one instance and IsRunning
 * reports whether it exists. DisposeExecutable disposes and clears that instance, so the next
 * request builds a fresh one. Configuration and SupportedRuntime are read from the XML each time
 * they are requested.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

namespace BELRAVEL.Runtime
{
	/// <summary>
	/// Provides access to the application extension point plugin manifest.
	/// </summary>
	public class Manifest : IManifest
	{
		public string PluginName { get; } = string.Empty;
		public string PluginType { get; } = string.Empty;
		public string Caption { get; } = string.Empty;
		public string Version { get; } = string.Empty;
		public string PluginFileName { get; } = string.Empty;
		private readonly string assembly = string.Empty;
		/// <summary>
		/// Extension objects in document order. GetAllExtensions hands out this same list, so
		/// changes made by callers affect the manifest.
		/// </summary>
		private readonly ArrayList extensions = new ArrayList();
		private readonly ArrayList extensionPoints = new ArrayList();
		private readonly ArrayList requiredPlugins = new ArrayList();


		/// <summary>
		/// Cached plugin object. It is null until CreateExecutableExtension succeeds, and null
		/// again after DisposeExecutable.
		/// </summary>
		private object instance;
		private readonly XmlDocument xmlManifest;


		/// <summary>for custom manifests</summary>
		public Manifest(XmlDocument xmlManifest) : this(null, null, xmlManifest)
		{ }
		public Manifest(string directory, string filename, XmlDocument xmlManifest)
		{
			Directory = directory;
			this.xmlManifest = xmlManifest;
			this.PluginFileName = filename;

			// The root must be a plugin element with name, version and caption attributes. If any
			// of these is missing, the .Value read throws NullReferenceException. The lib and type
			// attributes are optional and become null when absent.
			XmlNode node = xmlManifest.SelectSingleNode("plugin");

			this.assembly = this.GetOptionalValue(node.Attributes.GetNamedItem("lib"));
			this.PluginName = node.Attributes.GetNamedItem("name").Value;
			this.PluginType = this.GetOptionalValue(node.Attributes.GetNamedItem("type"));
			// Without a type attribute, the plugin name is also used as the type name to
			// instantiate.
			if(this.PluginType == null)
				this.PluginType = this.PluginName;
			this.Version = node.Attributes.GetNamedItem("version").Value;
			this.Caption = node.Attributes.GetNamedItem("caption").Value;

			foreach(XmlElement extension in xmlManifest.SelectNodes("/plugin/extensions/extension"))
				extensions.Add(new Extension(this,
					extension.GetAttribute("plugin"),
					extension.GetAttribute("point"),
					extension.SelectSingleNode("config")));

			foreach(XmlElement point in xmlManifest.SelectNodes("/plugin/publish/extension"))
				extensionPoints.Add(point.GetAttribute("point"));

			foreach(XmlElement required in xmlManifest.SelectNodes("/plugin/requires/import"))
				requiredPlugins.Add(required.GetAttribute("plugin"));
		}

		/// <summary>
		/// Returns the cached instance if one exists. Otherwise it creates, configures and caches a
		/// new one, so repeated calls yield the same object until DisposeExecutable runs.
		/// </summary>
		public object CreateExecutableExtension()
		{
			if(this.instance != null)
				return this.instance;

			this.instance = this.CreateExecutableExtensionEx();

			return this.instance;
		}

		/// <summary>
		/// Always builds a new object and bypasses the cache. Without a lib attribute, the first
		/// loaded assembly that defines PluginType supplies the type; otherwise the library is
		/// loaded from its path.
		/// </summary>
		public object CreateExecutableExtensionEx()
		{
			object result = null;

			if(this.assembly == null)
			{
				foreach(Assembly loadedAssembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					if(loadedAssembly.GetType(this.PluginType) != null)
					{
						result = Activator.CreateInstanceFrom(loadedAssembly.CodeBase, this.PluginType).Unwrap();
						break;
					}
				}
				// Reached when no assembly in the current domain defines PluginType.
				if(result == null)
					throw new ApplicationException(string.Format(ResourceString.Load(this, "Manifest.Errors.MissingType"), this.PluginType));
			}
			else
			{
				string pathToAssembly = this.assembly;

				// A lib path relative to the manifest folder wins. Otherwise the path is passed to
				// LoadFrom as written. Without a Directory, the path is also passed as written.
				if(this.Directory != null && System.IO.File.Exists(Path.Combine(this.Directory, this.assembly)))
					pathToAssembly = Path.Combine(this.Directory, this.assembly);

				Assembly newAssembly = System.Reflection.Assembly.LoadFrom(pathToAssembly);
				Type type = newAssembly.GetType(this.PluginType);
				result = Activator.CreateInstanceFrom(newAssembly.CodeBase, this.PluginType).Unwrap();
			}

			// An object implementing IConfigurable receives the manifest first, then each declared
			// extension in document order.
			IConfigurable c = result as IConfigurable;
			if(c != null)
			{
				c.Configure(this);
				foreach(IExtension extension in extensions)
					c.Configure(extension);
			}


			return result;
		}

		public string Assembly
		{
			get { return this.assembly; }
		}

		public XmlDocument ManifestSource
		{
			get { return this.xmlManifest; }
		}

		public string Directory { get; }

		/// <summary>
		/// True if any extension matches both the plugin and the extension point by ordinal,
		/// case-sensitive string equality.
		/// </summary>
		public bool ImplementsExtension(string plugin, string extension)
		{
			foreach(IExtension e in extensions)
				if(e.ExtensionPoint.Equals(extension) && e.PluginName.Equals(plugin))
					return true;
			return false;
		}

		/// <summary>
		/// Returns the first matching extension. Unlike ImplementsExtension, it throws when nothing
		/// matches.
		/// </summary>
		public IExtension GetExtension(string plugin, string extension)
		{
			foreach(IExtension e in extensions)
				if(e.ExtensionPoint.Equals(extension) && e.PluginName.Equals(plugin))
					return e;
			throw new Exception(string.Format(ResourceString.Load(this, "Manifest.Errors.NoSuchExtension"), extension, plugin));
		}

		public ArrayList GetAllExtensions()
		{
			return extensions;
		}

		public bool IsRunning
		{
			get
			{
				return this.instance != null;
			}
		}

		/// <summary>
		/// Does nothing unless an instance exists. The instance is disposed only if it implements
		/// IDisposable, but the cache is cleared in either case.
		/// </summary>
		public void DisposeExecutable()
		{
			if(IsRunning)
			{
				IDisposable disposableInterface = instance as IDisposable;
				if(disposableInterface != null)
					disposableInterface.Dispose();
				this.instance = null;
			}
		}

		public ArrayList GetAllExtensionPoints()
		{
			return extensionPoints;
		}

		/// <summary>
		/// The plugin/config node, or null when the manifest has none.
		/// </summary>
		public XmlNode Configuration
		{
			get
			{
				if(xmlManifest == null)
					throw new Exception(ResourceString.Load(this, "Manifest.Errors.ManifestNotPresent"));

				return this.xmlManifest.SelectSingleNode("plugin/config");
			}
		}

		/// <summary>
		/// The version attribute of plugin/supportedRuntime, or null when either the element or the
		/// attribute is missing. PluginRegistry uses this value to accept or reject the manifest.
		/// </summary>
		public string SupportedRuntime
		{
			get
			{
				if(this.xmlManifest == null)
					throw new Exception(ResourceString.Load(this, "Manifest.Errors.ManifestNotPresent"));

				XmlElement runtime = (XmlElement)this.xmlManifest.SelectSingleNode("plugin/supportedRuntime");
				if(runtime == null)
					return null;

				XmlAttribute attrVersion = (XmlAttribute)runtime.Attributes.GetNamedItem("version");
				if(attrVersion == null)
					return null;

				return attrVersion.Value;
			}
		}

		private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			return System.Reflection.Assembly.Load(args.Name);
		}

		private string GetOptionalValue(XmlNode node)
		{
			if(node == null)
				return null;
			else
				return node.Value;
		}

		/// <summary>
		/// Builds a multiline summary. The Instance rows show the object only once it exists, and
		/// each extension's own ToString follows the Extensions row.
		/// </summary>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();

			builder.Append("   ");
			builder.Append(this.Caption);
			builder.Append(System.Environment.NewLine);

			const string format = "      {0} = {1}\n";
			builder.AppendFormat(format, "Name", GetString(this.PluginName));
			builder.AppendFormat(format, "Type", GetString(this.PluginType));
			builder.AppendFormat(format, "Version", GetString(this.Version));
			builder.AppendFormat(format, "Directory", GetString(this.Directory));
			builder.AppendFormat(format, "Lib", GetString(this.assembly));
			if(this.instance == null)
				builder.AppendFormat(format, "Instance", GetString(null));
			else
			{
				builder.AppendFormat(format, "Instance", this.instance.ToString());
				builder.AppendFormat(format, "InstanceAssembly", this.instance.GetType().AssemblyQualifiedName);
			}

			if(this.Configuration != null)
				builder.AppendFormat(format, "Config", GetString(this.Configuration.OuterXml));
			else
				builder.AppendFormat(format, "Config", GetString(null));

			builder.AppendFormat(format, "Extensions", string.Empty);
			foreach(IExtension extension in this.extensions)
			{
				builder.Append(extension.ToString());
			}
			return builder.ToString();
		}

		private string GetString(string value)
		{
			if(value == null)
				return "<null>";
			else
				return value;
		}
	}
}
