using System;
using System.Collections;

using System.Xml;

namespace DrabeTix.Runtime
{
	/// <summary>
	/// 
	/// </summary>
	public interface IRuntimeManifest
	{
		/// <summary>
		/// Two factory methods exist; callers must pick the variant matching how the extension
		/// expects to be created.
		/// </summary>
		object CreateExecutableExtension();
		object CreateExecutableExtensionEx();

		/// <summary>
		/// 
		/// </summary>
		String PluginName
		{
			// Key used by the plugin registry to look up this manifest.
			get;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="plugin"></param>
		/// <param name="extension"></param>
		/// <returns></returns>
		bool ImplementsExtension(string plugin, string extension);

		/// <summary>
		/// 
		/// </summary>
		String Assembly
		{
			// Names the assembly that the created extension objects are loaded from.
			get;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		ArrayList GetAllExtensions();

		/// <summary>
		/// 
		/// </summary>
		/// <param name="plugin"></param>
		/// <param name="extension"></param>
		/// <returns></returns>
		IRuntimeExtension GetExtension(string plugin, string extension);

		/// <summary>
		/// 
		/// </summary>
		bool IsRunning
		{
			// Reports whether the plugin is currently active, so callers can avoid creating
			// extensions from stopped plugins.
			get;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		ArrayList GetAllExtensionPoints();

		/// <summary>
		/// 
		/// </summary>
		XmlNode Configuration
		{
			get;
		}

		/// <summary>
		/// 
		/// </summary>
		String Version
		{
			get;
		}
	}
}
