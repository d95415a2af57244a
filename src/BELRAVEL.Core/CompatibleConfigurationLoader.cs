// Reads a configuration file into its serialized class under any of the XML namespaces that the
// class was written with over the versions. The runtime and the XML configuration call it; the
// first commit does not hold it.
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace BELRAVEL
{
	public static class CompatibleConfigurationLoader<T> where T : class
	{
		/// <summary>
		/// Null when the file's root element stands in none of the namespaces; the first namespace
		/// is the current one, the others are older ones read the same way.
		/// </summary>
		public static T Load(string file, params string[] namespaces)
		{
			XmlDocument document = new XmlDocument();
			document.Load(file);
			string rootNamespace = document.DocumentElement.NamespaceURI;
			if (Array.IndexOf(namespaces, rootNamespace) < 0)
				return null;
			XmlSerializer serializer = new XmlSerializer(typeof(T), rootNamespace);
			using (XmlNodeReader reader = new XmlNodeReader(document))
				return (T)serializer.Deserialize(reader);
		}
	}
}
