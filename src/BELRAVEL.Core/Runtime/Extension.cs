/*
 * Holds one extension declared by a plugin manifest: the owning manifest, the target plugin and
 * extension point, and the raw config XML, all fixed at construction. Manifest builds these while
 * parsing, and PluginRegistry matches them on PluginName and ExtensionPoint.
 */
using System;
using System.Xml;

namespace BELRAVEL.Runtime
{
	public class Extension : IExtension
	{
		private readonly IManifest manifest; // runtime only, don't serialize
		private readonly string extensionPoint = string.Empty;

		public string PluginName { get; } = string.Empty;

		/// <summary>
		/// Default constructor, requirred for deserialization.
		/// </summary>
		public Extension()
		{
		}

		/// <summary>
		/// Values are stored as given. Manifest passes attribute values, which are empty strings
		/// when an attribute is absent, and passes a null configuration when there is no config
		/// child.
		/// </summary>
		public Extension(IManifest manifest, string pluginName, string extensionPoint, XmlNode configuration)
		{
			this.manifest = manifest;
			this.PluginName = pluginName;
			this.extensionPoint = extensionPoint;
			this.Configuration = configuration;
		}

		public string ExtensionPoint
		{
			get { return this.extensionPoint; }
		}

		public XmlNode Configuration { get; }

		public IManifest Manifest
		{
			get { return this.manifest; }
		}


		/// <summary>
		/// Rows are indented deeper than Manifest.ToString rows, so this text nests under that
		/// output's Extensions row. Null values print as &lt;null&gt;.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();

			builder.Append(string.Format("         {0}@{1}:", GetString(this.extensionPoint), GetString(this.PluginName)));
			builder.Append(System.Environment.NewLine);

			const string format = "            {0} = {1}\n";
			builder.AppendFormat(format, "ExtensionPoint", GetString(this.extensionPoint));
			builder.AppendFormat(format, "Plugin", GetString(this.PluginName));

			if(this.Configuration != null)
				builder.AppendFormat(format, "Config", GetString(this.Configuration.OuterXml));
			else
				builder.AppendFormat(format, "Config", GetString(null));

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
