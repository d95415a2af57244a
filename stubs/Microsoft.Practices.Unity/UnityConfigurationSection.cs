// Stand-in for Microsoft.Practices.Unity.Configuration: the configuration section that registers types
// and instances in a container from a config file (typeAliases, containers/container/types/type with
// type, mapTo, name and an optional lifetime, and instances/add with type, name and value).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Xml;

namespace Microsoft.Practices.Unity.Configuration
{
    public class UnityConfigurationSection : ConfigurationSection
    {
        private readonly Dictionary<string, string> aliases = new Dictionary<string, string>();

        public UnityContainerElementCollection Containers { get; } = new UnityContainerElementCollection();

        protected override void DeserializeSection(XmlReader reader)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(reader);
            foreach (XmlElement alias in doc.SelectNodes("*/typeAliases/typeAlias"))
            {
                this.aliases[alias.GetAttribute("alias")] = alias.GetAttribute("type");
            }
            foreach (XmlElement element in doc.SelectNodes("*/containers/container"))
            {
                this.Containers.Add(new UnityContainerElement(this, element));
            }
        }

        internal Type GetType(string name)
        {
            string typeName;
            if (!this.aliases.TryGetValue(name, out typeName))
            {
                typeName = name;
            }
            Type type = Type.GetType(typeName, true);
            return type;
        }
    }

    public class UnityContainerElementCollection : List<UnityContainerElement>
    {
        /// <summary>The container without a name.</summary>
        public UnityContainerElement Default
        {
            get { return this.Find(c => string.IsNullOrEmpty(c.Name)); }
        }
    }

    public class UnityContainerElement
    {
        private readonly UnityConfigurationSection section;
        private readonly XmlElement element;

        internal UnityContainerElement(UnityConfigurationSection section, XmlElement element)
        {
            this.section = section;
            this.element = element;
        }

        public string Name
        {
            get { return this.element.GetAttribute("name"); }
        }

        /// <summary>Registers the container's types and instances in the given container.</summary>
        public void Configure(IUnityContainer container)
        {
            foreach (XmlElement typeElement in this.element.SelectNodes("types/type"))
            {
                Type from = this.section.GetType(typeElement.GetAttribute("type"));
                string mapTo = typeElement.GetAttribute("mapTo");
                Type to = string.IsNullOrEmpty(mapTo) ? from : this.section.GetType(mapTo);
                string name = typeElement.GetAttribute("name");
                XmlElement lifetime = (XmlElement)typeElement.SelectSingleNode("lifetime");
                LifetimeManager manager = null;
                if (lifetime != null)
                {
                    string kind = lifetime.GetAttribute("type");
                    manager = kind == "external" ? (LifetimeManager)new ExternallyControlledLifetimeManager()
                        : kind == "transient" ? (LifetimeManager)new TransientLifetimeManager()
                        : new ContainerControlledLifetimeManager();
                }
                container.RegisterType(from, to, string.IsNullOrEmpty(name) ? null : name, manager);
            }
            foreach (XmlElement instance in this.element.SelectNodes("instances/add"))
            {
                string typeName = instance.GetAttribute("type");
                Type type = string.IsNullOrEmpty(typeName) ? typeof(string) : this.section.GetType(typeName);
                object value = TypeDescriptor.GetConverter(type).ConvertFromInvariantString(instance.GetAttribute("value"));
                string name = instance.GetAttribute("name");
                container.RegisterInstance(type, string.IsNullOrEmpty(name) ? null : name, value, null);
            }
        }
    }
}
