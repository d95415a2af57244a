using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Runtime.Sitemap;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// Reads and writes the settings of a sitemap component: the object of the type that the
	/// component names with <see cref="ComponentSettingsAttribute"/> (else the one it takes through
	/// <see cref="IConfigurable2{T}"/>), kept XML-serialized in the component's "settings"
	/// element, where the runtime's component pool reads it. Written from its callers (the sitemap
	/// project, the upgrade manager, the design plug-ins).
	/// </summary>
	public class SettingsProvider
	{
		private readonly DataSchema schema;

		public SettingsProvider()
		{
		}

		public SettingsProvider(DataSchema schema)
		{
			this.schema = schema;
		}

		/// <summary>The settings type of the component, or null when it takes none.</summary>
		private Type GetSettingsType(IDescriptor descriptor)
		{
			IComponentDescriptor component = Component(descriptor);
			Type type = Load(component.Assembly).GetType(component.Src, true);
			var named = (ComponentSettingsAttribute)Attribute.GetCustomAttribute(type, typeof(ComponentSettingsAttribute));
			if (named != null)
				return named.Type ?? Load(named.Assembly).GetType(named.TypeAsString, true);
			foreach (Type face in type.GetInterfaces())
				if (face.IsGenericType && face.GetGenericTypeDefinition() == typeof(IConfigurable2<>))
					return face.GetGenericArguments()[0];
			return null;
		}

		/// <summary>The component's settings; a new settings object when the sitemap holds none.</summary>
		public object GetComponentSettings(IDescriptor descriptor)
		{
			Type settingsType = GetSettingsType(descriptor);
			if (settingsType == null)
				return null;
			XmlNode node = Component(descriptor).InnerXml.SelectSingleNode("settings/*");
			return node == null
				? Activator.CreateInstance(settingsType)
				: new XmlSerializer(settingsType).Deserialize(new XmlNodeReader(node));
		}

		/// <summary>A new designer of the type that the component names with <see cref="ComponentDesignerAttribute"/>; null when it names none.</summary>
		public IComponentDesigner GetComponentSettingsDesigner(IDescriptor descriptor)
		{
			IComponentDescriptor component = Component(descriptor);
			Type type = Load(component.Assembly).GetType(component.Src, true);
			var named = (ComponentDesignerAttribute)Attribute.GetCustomAttribute(type, typeof(ComponentDesignerAttribute));
			if (named == null)
				return null;
			Type designerType = named.Type ?? Load(named.Assembly).GetType(named.TypeAsString, true);
			return (IComponentDesigner)Activator.CreateInstance(designerType);
		}

		/// <summary>Writes the settings into the component's "settings" element, replacing what stood there.</summary>
		public void SetComponentSettings(IDescriptor descriptor, object settings)
		{
			XmlNode component = Component(descriptor).InnerXml;
			XmlDocument doc = component.OwnerDocument;
			XmlNode element = component.SelectSingleNode("settings");
			if (element == null)
				element = component.AppendChild(doc.CreateElement("settings"));
			element.RemoveAll();

			StringWriter text = new StringWriter();
			XmlSerializerNamespaces none = new XmlSerializerNamespaces();
			none.Add("", "");
			new XmlSerializer(settings.GetType()).Serialize(text, settings, none);
			XmlDocument serialized = new XmlDocument();
			serialized.LoadXml(text.ToString());
			element.AppendChild(doc.ImportNode(serialized.DocumentElement, true));
		}

		/// <summary>
		/// The assembly file (or name) that a sitemap or an attribute names, found as the runtime's
		/// <see cref="AssemblyLoader.CreateObject"/> finds it: beside DrabeTix.Runtime, else through the resolvers.
		/// </summary>
		private static System.Reflection.Assembly Load(string assembly)
		{
			string file = assembly;
			if (!Path.IsPathRooted(file))
			{
				file = Path.Combine(Path.GetDirectoryName(typeof(AssemblyLoader).Assembly.Location), assembly);
				// an attribute may name the assembly rather than its file ("DrabeTix.Modules")
				if (!File.Exists(file) && File.Exists(file + ".dll"))
					file += ".dll";
				foreach (IAssemblyResolver resolver in AssemblyLoader.Instance.Resolvers)
				{
					if (File.Exists(file))
						break;
					file = resolver.Resolve(assembly);
				}
			}
			return System.Reflection.Assembly.LoadFrom(file);
		}

		private static IComponentDescriptor Component(IDescriptor descriptor)
		{
			return descriptor is IPipelineComponentDescriptor
				? ((IPipelineComponentDescriptor)descriptor).Component
				: (IComponentDescriptor)descriptor;
		}
	}
}
