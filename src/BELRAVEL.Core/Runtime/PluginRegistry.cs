/*
 * Keeps the list of loaded plugin manifests and answers lookups by plugin name, by extension point
 * or by the type of a running plugin. Construction scans the given directories recursively for
 * *.plugin files, then loads any explicitly listed manifest files. Only manifests that pass
 * CheckSupportedRuntime are kept. Lookups scan manifests in load order and return the first match,
 * and plugin objects are created through the manifest, which caches them.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

using BELRAVEL;
using BELRAVEL.Exceptions;

namespace BELRAVEL.Runtime
{
	/// <summary>
	/// The PluginRegistry maintain a registry of all plugins that are compiled in dlls.
	/// </summary>
	public class PluginRegistry : IPluginRegistry
	{
		private readonly ArrayList directories;
		private ArrayList manifests = new ArrayList();

		/// <summary>
		/// Directory files load before the explicit manifest list, so a directory manifest wins
		/// over a listed one that matches the same lookup.
		/// </summary>
		public PluginRegistry(ArrayList directories, ArrayList manifests)
		{
			this.directories = directories;
			this.LoadManifests();

			foreach(string man in manifests)
				this.LoadManifest(man);
		}

		public PluginRegistry(string directory)
		{
			this.directories = new ArrayList();
			this.directories.Add(directory);
			this.LoadManifests();
		}

		public ArrayList GetManifestsFor(string plugin, string extension)
		{
			ArrayList implementing = new ArrayList();
			foreach(IManifest manifest in manifests)
				if(manifest.ImplementsExtension(plugin, extension))
					implementing.Add(manifest);
			return implementing;
		}

		/// <summary>
		/// Returns the first manifest in load order that implements the pair, or null.
		/// </summary>
		public IManifest GetManifestFor(string plugin, string extension)
		{
			foreach(IManifest manifest in manifests)
				if(manifest.ImplementsExtension(plugin, extension))
					return manifest;
			return null;
		}

		public object GetPluginFor(string plugin, string extension)
		{
			IManifest manifest = this.GetManifestFor(plugin, extension);
			if(manifest == null)
				return null;

			return manifest.CreateExecutableExtension();
		}

		public ArrayList GetExtensionsFor(string plugin, string extension)
		{
			ArrayList result = new ArrayList();
			foreach(IManifest manifest in this.manifests)
				foreach(IExtension ext in manifest.GetAllExtensions())
					if(ext.PluginName.Equals(plugin) && ext.ExtensionPoint.Equals(extension))
						result.Add(ext);
			return result;
		}

		public IExtension GetExtensionFor(string plugin, string extension)
		{
			foreach(IManifest manifest in this.manifests)
				foreach(IExtension ext in manifest.GetAllExtensions())
					if(ext.PluginName.Equals(plugin) && ext.ExtensionPoint.Equals(extension))
						return ext;
			return null;
		}

		public void AddManifest(string manifestXml)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(manifestXml);
			IManifest manifest = new Manifest(document);
			this.AddManifest(manifest);
		}

		/// <summary>
		/// Ignores a manifest whose plugin name is already registered, so the first registration
		/// stays. Loading from files does not make this check.
		/// </summary>
		public void AddManifest(IManifest manifest)
		{
			if(this.GetManifest(manifest.PluginName) != null)
				return;

			if(this.CheckSupportedRuntime(manifest))
				manifests.Add(manifest);
		}

		public void RemoveManifest(string manifestXml)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(manifestXml);
			IManifest manifest = new Manifest(document);
			this.RemoveManifest(manifest);
		}

		/// <summary>
		/// Only the plugin name is used: the registered manifest with that name has its plugin
		/// disposed and is then removed. An unknown name does nothing.
		/// </summary>
		public void RemoveManifest(IManifest manifest)
		{
			if(manifest == null)
				return;

			manifest = this.GetManifest(manifest.PluginName);

			if(manifest != null)
			{
				manifest.DisposeExecutable();
				manifests.Remove(manifest);
			}
		}

		private void LoadManifests()
		{
			foreach(string directory in directories)
				LoadDirectory(directory);
		}

		private void LoadDirectory(string directory)
		{
			if(!System.IO.Directory.Exists(directory))
				return;

			// Files in a folder load before its subfolders, which are then walked depth first.
			foreach(string file in System.IO.Directory.GetFiles(directory, "*.plugin"))
				LoadManifest(file);

			foreach(string dir in System.IO.Directory.GetDirectories(directory))
				this.LoadDirectory(dir);
		}

		/// <summary>
		/// XML load failures are rethrown as LoadManifestException carrying the file path, but
		/// errors from the Manifest constructor are not wrapped. The directory argument lets a
		/// relative lib path resolve next to the manifest.
		/// </summary>
		private void LoadManifest(string file, string directory)
		{
			XmlDocument document = new XmlDocument();
			try
			{
				document.Load(file);
			}
			catch(System.Exception e)
			{
				throw new LoadManifestException(e, file);
			}
			IManifest manifest = new Manifest(directory, file, document);

			if(this.CheckSupportedRuntime(manifest))
				manifests.Add(manifest);
		}

		private void LoadManifest(string file)
		{
			this.LoadManifest(file, Path.GetDirectoryName(file));
		}

		/// <summary>
		/// The dotted parts are compared in order against 22, 4, 0 and 1289; the first part that
		/// differs decides. "22.4" and "21.5" pass and "23" is rejected. A non-numeric or empty
		/// part throws FormatException.
		/// </summary>
		private bool CheckSupportedRuntime(IManifest manifest)
		{
			int order = 0;
			string supportedRuntime = manifest.SupportedRuntime;
			if(supportedRuntime != null)
			{
				int i = 0;
				string[] split = supportedRuntime.Split('.');
				int count = split.Length;
				if(order == 0 && count > i)
					order = CompareTo(22, split[i++]);
				if(order == 0 && count > i)
					order = CompareTo(4, split[i++]);
				if(order == 0 && count > i)
					order = CompareTo(0, split[i++]);
				if(order == 0 && count > i)
					order = CompareTo(1289, split[i++]);
			}
			// A missing supportedRuntime, or a tie on every compared part, is accepted. For
			// example, 22.4.0.1290 ties on the first three parts, then 1289 against 1290 gives -1,
			// so it is rejected. A fifth part is never compared.
			return order >= 0;
		}

		/// <summary>
		/// Positive when n is greater than the numeric part. A part outside the Int32 range throws
		/// OverflowException.
		/// </summary>
		private int CompareTo(int n, string s)
		{
			return n.CompareTo(Convert.ToInt32(s));
		}

		/// <summary>
		/// Returns the live list, not a copy.
		/// </summary>
		public ArrayList GetAllManifests()
		{
			return manifests;
		}

		public IManifest GetManifest(string plugin)
		{
			foreach(IManifest manifest in manifests)
				if(manifest.PluginName.Equals(plugin))
					return manifest;
			return null;
		}

		public object GetPlugin(string plugin)
		{
			IManifest manifest = this.GetManifest(plugin);
			if(manifest == null)
				return null;

			return manifest.CreateExecutableExtension();
		}

		/// <summary>
		/// Only running manifests are considered, and for a Manifest CreateExecutableExtension then
		/// returns the cached object. The match is on the exact type, so a derived type does not
		/// match.
		/// </summary>
		public IManifest GetManifest(Type type)
		{
			foreach(IManifest manifest in manifests)
				if(manifest.IsRunning && manifest.CreateExecutableExtension().GetType().Equals(type))
					return manifest;
			return null;
		}

		public object GetPlugin(Type type)
		{
			IManifest manifest = this.GetManifest(type);
			if(manifest == null)
				return null;

			return manifest.CreateExecutableExtension();
		}


		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append("Platform.PluginRegistry:");
			builder.Append(System.Environment.NewLine);

			foreach(IManifest manifest in this.manifests)
			{
				builder.Append(manifest.ToString());
			}
			return builder.ToString();
		}
	}
}
