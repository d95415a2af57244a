/*
 * Keeps one object extension per plugin name for a single extension site. Each is created from its
 * plugin manifest either on demand or eagerly when its configuration asks for it. Creation starts
 * an extension with the site when it supports initialization and then caches it. Dispose
 * terminates those that support termination and empties the cache, so later requests create fresh
 * instances.
 */
using BELRAVEL.Runtime;
using System;
using System.Collections.Generic;

namespace BELRAVEL
{
	public sealed class Extensions : IDisposable
	{
		readonly IExtensionSite site;
		Dictionary<string, IObjectExtension> objectExtensions = new Dictionary<string, IObjectExtension>();

		public Extensions(IExtensionSite site)
		{
			this.site = site;
		}

		public void CreateAlwaysExtensions()
		{
			foreach(IManifest aManifest in Platform.Instance.PluginRegistry.GetManifestsFor(typeof(IExtensionSite).FullName, typeof(IObjectExtension).Name))
			{
				// Cached plugin names are skipped, so repeated calls, or calls after GetExtension,
				// create no duplicates.
				if (!objectExtensions.ContainsKey(aManifest.PluginName))
				{
					ObjectExtensionConfigure extensionConfiguration = new ObjectExtensionConfigure(aManifest);
					if (extensionConfiguration.CreateAlways)
					{
						CreateExtension(aManifest);
					}
				}
			}
		}

		public IObjectExtension GetExtension(string id)
		{
			if (id == null)
			{
				throw new ArgumentNullException("id");
			}
			IObjectExtension objectExtension;
			if (objectExtensions.TryGetValue(id, out objectExtension))
			{
				return objectExtension;
			}
			foreach(IManifest aManifest in Platform.Instance.PluginRegistry.GetManifestsFor(typeof(IExtensionSite).FullName, typeof(IObjectExtension).Name))
			{
				// The name comparison is exact and case-sensitive. If no manifest matches,
				// objectExtension is still null from the failed lookup, so null is returned.
				if (aManifest.PluginName.Equals(id))
				{
					objectExtension = CreateExtension(aManifest);
					break;
				}
			}
			return objectExtension;
		}

		public void Dispose()
		{
			foreach(KeyValuePair<string, IObjectExtension> kv in objectExtensions)
			{
				IObjectExtension extension = kv.Value;
				if(extension is IObjectExtensionTerminate)
				{
					((IObjectExtensionTerminate)extension).Terminate(site);
				}
			}
			objectExtensions.Clear();
		}

		IObjectExtension CreateExtension(IManifest manifest)
		{
			IObjectExtension objectExtension = (IObjectExtension) manifest.CreateExecutableExtensionEx();
			if (objectExtension is IObjectExtensionInitialize)
			{
				((IObjectExtensionInitialize)objectExtension).StartUp(site);
			}
			// Dictionary.Add throws on a duplicate name, which is why both callers check the cache
			// before creating.
			objectExtensions.Add(manifest.PluginName, objectExtension);
			return objectExtension;
		}
	}

	internal class ObjectExtensionConfigure
	{
		public ObjectExtensionConfigure(IManifest manifest)
		{
			IExtension ext = manifest.GetExtension(typeof(IExtensionSite).FullName, typeof(IObjectExtension).Name);
			if (ext == null)
			{
				throw new InvalidOperationException();
			}
			if (ext.Configuration != null)
			{
				// CreateAlways becomes true only when a creation child has an always attribute
				// equal to the lowercase string true.
				System.Xml.XmlNode xmlNode = ext.Configuration.SelectSingleNode("creation/attribute::always");
				if (xmlNode != null && xmlNode.Value != null && xmlNode.Value.Equals("true"))
				{
					CreateAlways = true;
				}
			}
		}

		public bool CreateAlways { get; }
	}
}
