using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using DrabeTix.Runtime.Sitemap;

namespace DrabeTix.Runtime.Processor
{
	/// <summary>
	/// Creates the pipelines and modules that a sitemap names (type "src" from assembly
	/// "assembly"), hands them the processor and their configuration, and terminates them on
	/// shutdown. A module that takes settings (<see cref="IConfigurable2{T}"/>) gets them from
	/// the "settings" element of its sitemap component, read by the XML serializer.
	/// </summary>
	public class ComponentPool
	{
		private readonly Processor processor;
		private readonly List<IComponent> components = new List<IComponent>();

		public ComponentPool(Processor processor)
		{
			this.processor = processor;
		}

		public IComponent CreateExecutableObject(IDescriptor descriptor)
		{
			IComponent component = AssemblyLoader.Instance.CreateComponent(descriptor);
			if (descriptor is IPipelineDescriptor)
				component.Name = ((IPipelineDescriptor)descriptor).Name;
			else if (descriptor is IComponentDescriptor)
				component.Name = ((IComponentDescriptor)descriptor).Name;

			if (component is IProcessable)
				((IProcessable)component).setProcessor(processor);
			if (component is IDescriptorConsumer)
				((IDescriptorConsumer)component).SetDescriptor(descriptor);
			if (component is IConfigurable)
				((IConfigurable)component).configure(descriptor);
			Configure(component, descriptor);
			if (component is IInitializable)
				((IInitializable)component).Initialize();
			components.Add(component);
			return component;
		}

		/// <summary>Hands each IConfigurable2 interface of the component its settings.</summary>
		private static void Configure(IComponent component, IDescriptor descriptor)
		{
			IComponentDescriptor componentDescriptor = descriptor is IPipelineComponentDescriptor
				? ((IPipelineComponentDescriptor)descriptor).Component
				: descriptor as IComponentDescriptor;
			XmlNode settingsNode = componentDescriptor == null || componentDescriptor.InnerXml == null
				? null
				: componentDescriptor.InnerXml.SelectSingleNode("settings/*");
			foreach (Type face in component.GetType().GetInterfaces())
			{
				if (!face.IsGenericType || face.GetGenericTypeDefinition() != typeof(IConfigurable2<>))
					continue;
				Type settingsType = face.GetGenericArguments()[0];
				object settings = settingsNode == null
					? Activator.CreateInstance(settingsType)
					: new XmlSerializer(settingsType).Deserialize(new XmlNodeReader(settingsNode));
				face.GetMethod("Configure").Invoke(component, new object[] { settings });
			}
		}

		public void Shutdown()
		{
			foreach (IComponent component in components)
			{
				if (component is ITerminable)
					((ITerminable)component).Terminate();
			}
			components.Clear();
		}
	}
}
