/*
 * Decides which converter plugin is the default for a MIME type and lists the installed
 * converters. Get looks first at overrides stored by Set, then at a default element in the
 * configuration of the ICreateDocument extension, and returns an empty string when neither names a
 * plugin. Providers and AvailableProviders enumerate IConvertDocument extensions from the
 * platform's plugin registry.
 */
using System;
using System.Collections.Generic;
using BELRAVELRuntime = BELRAVEL.Runtime;
using System.Xml;
using BELRAVELExceptions = BELRAVEL.Exceptions;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// Summary description for DefaultPlugins.
	/// </summary>
	class DefaultPlugins : IDefaultPlugins
	{
		private readonly Dictionary<string, string> defaults = new Dictionary<string, string>();
		private BELRAVELRuntime.IExtension extensionCreateDocument;

		#region IDefaultPlugins Members

		public void Set(string mimeType, string plugin)
		{
			if (string.IsNullOrEmpty(mimeType))
				throw new BELRAVELExceptions.ArgumentEmptyException("mimeType", mimeType);
			// Null is stored as empty, which Get treats as no override, so Set(type, null) returns
			// that type to the configured default.
			if (plugin == null)
				plugin = String.Empty;
			this.defaults.Remove(mimeType);
			this.defaults[mimeType] = plugin;
		}

		public string Get(string mimeType)
		{
			if (string.IsNullOrEmpty(mimeType))
				throw new BELRAVELExceptions.ArgumentEmptyException("mimeType", mimeType);
			string plugin;
			// get default plugin
			if (this.defaults.TryGetValue(mimeType, out plugin) && !string.IsNullOrEmpty(plugin))
				return plugin;
			// get configure
			if (this.ExtensionCreateDocument != null && this.ExtensionCreateDocument.Configuration != null)
			{
				// For "image/tiff" this selects the first default element anywhere in the
				// configuration whose type attribute is image/tiff, and that element's plugin
				// attribute is returned.
				string xpath = string.Format("//default[@type='{0}']", mimeType);
				XmlNode configuration = this.ExtensionCreateDocument.Configuration.SelectSingleNode(xpath);
				if (configuration == null)
					return string.Empty;
				else
					return configuration.Attributes.GetNamedItem("plugin").Value;
			}

			return string.Empty;
		}

		public string[] Providers
		{
			get
			{
				List<string> plugins = new List<string>();
				foreach (BELRAVELRuntime.IExtension extension in BELRAVELRuntime.Platform.Instance.PluginRegistry.GetExtensionsFor(CreateDocument.PluginName, CreateDocument.IConvertDocumentExtensionName))
					plugins.Add(extension.Manifest.PluginName);
				return plugins.ToArray();
			}
		}

		public string[] AvailableProviders
		{
			get
			{
				List<string> plugins = new List<string>();
				foreach (BELRAVELRuntime.IExtension extension in BELRAVELRuntime.Platform.Instance.PluginRegistry.GetExtensionsFor(CreateDocument.PluginName, CreateDocument.IConvertDocumentExtensionName))
					if (((IConvertDocument)extension.Manifest.CreateExecutableExtension()).Available)
						plugins.Add(extension.Manifest.PluginName);
				return plugins.ToArray();
			}
		}

		public bool IsAvailable(string plugin)
		{
			BELRAVELRuntime.IManifest manifest = BELRAVELRuntime.Platform.Instance.PluginRegistry.GetManifest(plugin);
			if (manifest == null)
				return false;
			IConvertDocument converter = manifest.CreateExecutableExtension() as IConvertDocument;
			if (converter == null)
				return false;
			return converter.Available;
		}

		#endregion

		private BELRAVELRuntime.IExtension ExtensionCreateDocument
		{
			get
			{
				// A null lookup result isn't remembered, so the registry is asked again on the
				// next access.
				if (this.extensionCreateDocument == null)
				{
					BELRAVELRuntime.IExtension ex = BELRAVELRuntime.Platform.Instance.PluginRegistry.GetExtensionFor("BELRAVEL.Data.Provider", "ICreateDocument");
					this.extensionCreateDocument = ex;
				}
				return extensionCreateDocument;
			}
		}
	}
}
