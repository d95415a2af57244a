/*
 * Declares the contracts of the plugin runtime, with no implementation here. A manifest describes
 * one plugin loaded from XML, with its extensions and extension points. Each extension points back
 * to its manifest. A registry stores manifests and resolves them, their extensions or plugin
 * instances by plugin and extension name. IConfigurable receives these same manifest and extension
 * objects.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Xml;
using System.Xml.XPath;
using System.Reflection;

using System.CodeDom.Compiler;
using Microsoft.CSharp;
using System.IO;

using BELRAVEL.Runtime;
using System.Web;

namespace BELRAVEL.Runtime
{
	public interface IManifest
	{
		System.Object CreateExecutableExtension();
		System.Object CreateExecutableExtensionEx();

		String PluginName { get; }
		String PluginType { get; }
		String Caption { get; }
		
		bool ImplementsExtension( String plugin, String extension );
		
		String Assembly { get; }
		ArrayList GetAllExtensions();
		IExtension GetExtension( String plugin, String extension );
		bool IsRunning { get; }
		
		ArrayList GetAllExtensionPoints();
		
		XmlNode Configuration { get; }
		XmlDocument ManifestSource { get; }
		String Version { get; }
		
		String Directory { get; }
		String PluginFileName { get; }

		void DisposeExecutable();
		
		String SupportedRuntime { get; }
	}
	public interface IExtension
	{
		String PluginName { get; }
		String ExtensionPoint { get; }
		XmlNode Configuration { get; }
		IManifest Manifest { get; }
	}
	/// <summary>
	/// Manifests can be added or removed either as raw XML text or as IManifest objects. A plugin
	/// can be looked up by name or by Type. The ArrayList results do not fix their element type in
	/// the signature.
	/// </summary>
	public interface IPluginRegistry
	{
		ArrayList GetManifestsFor(String plugin, String extension );
		ArrayList GetExtensionsFor(String plugin, String extension );

		IManifest GetManifestFor(String plugin, String extension );
		
		void AddManifest(String manifestXml);
		void AddManifest(IManifest manifest);

		void RemoveManifest(String manifestXml);
		void RemoveManifest(IManifest manifest);

		Object GetPluginFor(String plugin, String extension );
		IExtension GetExtensionFor(String plugin, String extension );
		
		ArrayList GetAllManifests();
		IManifest GetManifest( String plugin );
		IManifest GetManifest( System.Type pluginType );
		Object GetPlugin( Type type );
		Object GetPlugin(String plugin);
	}
}
