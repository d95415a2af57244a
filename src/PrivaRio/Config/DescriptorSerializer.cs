using System;
using System.IO;
using System.Xml.Serialization;
using AlraVia.Cafe.Util;
using AlraVia.Cafe.Exceptions;

namespace AlraVia.Cafe.Config
{
	/// <summary>
	/// This is a specialized XmlSerializer that takes an additional version 
	/// attribute parameter in its constructor.  The version attribute is used
	/// as a means of ensuring the version of the serialization XML.
	/// </summary>
	public class DescriptorSerializer : System.Xml.Serialization.XmlSerializer
	{
		/// <summary>
		/// Both load paths reject any file whose root version attribute is not exactly this string,
		/// with no range or prefix match.
		/// </summary>
		private static string requiredXmlVersion = "16.1.0"; 
	
		public DescriptorSerializer(System.Type type) : base(type) {}

		
		/// <summary>
		/// A specialized serialize method.  Like XmlSerializer.Serialize(), but 
		/// taking an ItemDescriptor and assuming that you always want the
		/// filename to be overwritten.
		/// </summary>
		/// <param name="filename">Filname of the serialization target</param>
		public void Serialize(ItemDescriptor d, string filename)
		{
			// FileMode.Create truncates an existing file. If Serialize throws, the stream is not
			// closed.
			FileStream fs = new FileStream(filename, FileMode.Create);
			base.Serialize(fs, d);
			fs.Close();
		}

		/// <summary>
		/// For debugging, an event we can listen to when an unknown XML attribute
		/// is encountered.  The serialization process will continue without exception.
		/// </summary>
		private void Serializer_UnknownAttribute(
			object sender,
			XmlAttributeEventArgs e)
		{
			System.Diagnostics.Trace.WriteLine("Unknown Attribute");
			System.Diagnostics.Trace.WriteLine("\t" + e.Attr.Name + " " + e.Attr.InnerXml );
			System.Diagnostics.Trace.WriteLine("\t LineNumber: " + e.LineNumber );
			System.Diagnostics.Trace.WriteLine("\t LinePosition: " + e.LinePosition );

			object o = e.ObjectBeingDeserialized;
			System.Diagnostics.Trace.WriteLine( o.ToString()  );
			System.Diagnostics.Trace.WriteLine( sender.ToString()  );
		}

		/// <summary>
		/// For debugging, an event we can listen to when an unknown XML node
		/// is encountered.  The serialization process will continue without exception.
		/// </summary>
		private void Serializer_UnknownNode(
			object sender,
			XmlNodeEventArgs e)
		{
			System.Diagnostics.Trace.WriteLine("Unknown Node");
			System.Diagnostics.Trace.WriteLine("\t" + e.Name + " " + e.NodeType );
			System.Diagnostics.Trace.WriteLine("\t LineNumber: " + e.LineNumber );
			System.Diagnostics.Trace.WriteLine("\t LinePosition: " + e.LinePosition );

			object o = e.ObjectBeingDeserialized;
			System.Diagnostics.Trace.WriteLine( o.ToString() );
			System.Diagnostics.Trace.WriteLine( sender.ToString() );
		}

		/// <summary>
		/// For debugging, an event we can listen to when an unknown XML element
		/// is encountered.  The serialization process will continue without exception.
		/// </summary>
		private void Serializer_UnknownElement(
			object sender,
			XmlElementEventArgs e)
		{
			System.Diagnostics.Trace.WriteLine("Unknown Element");
			System.Diagnostics.Trace.WriteLine("\t" + e.Element.Name + " " + e.Element.InnerXml );
			System.Diagnostics.Trace.WriteLine("\t LineNumber: " + e.LineNumber );
			System.Diagnostics.Trace.WriteLine("\t LinePosition: " + e.LinePosition );

			object o = e.ObjectBeingDeserialized;
			System.Diagnostics.Trace.WriteLine( o.ToString() );
			System.Diagnostics.Trace.WriteLine( sender.ToString() );
		}

		/// <summary>
		/// Loads the controller descriptors from the xml configuration file of the plugins.
		/// </summary>
		/// <param name="filename">The xml configuration file of the plugin.</param>
		/// <param name="types">An array of types that can be deserialized.</param>
		/// <param name="pluginAttributes">A hashtable of attributes that are set for this plugin</param>
		/// <returns>Returns an array of ItemDescriptors that are defined in the xml configuration file of the plugin</returns>
		public static ItemDescriptor[] DeserializePlugin(string filename, Type[] types, System.Collections.Hashtable pluginAttributes)
		{
			// Stays null when the root has no child nodes, so callers must handle a null result as
			// well as an array.
			ItemDescriptor[] descriptors =null;
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			// With no resolver set, external DTDs and entities referenced by the file are not
			// fetched.
			doc.XmlResolver = null;

			CafeLog.WriteMessage(LogType.Info, "Reading Plugin configuration file \"{0}\".", filename);

			doc.Load( filename );

			System.Xml.XmlNodeList nodeList = doc.GetElementsByTagName("DocModelerPlugin");
			// Zero or several DocModelerPlugin elements anywhere in the document are both
			// rejected.
			if (nodeList.Count != 1)
			{
				throw new CafeException("Configuration file must contain exactly one 'DocModeler/DocModelerPlugin' tag.");
			}

			System.Xml.XmlNode docmodelerNode = nodeList[0];

			string version = "";
			foreach (System.Xml.XmlAttribute xmlAttribute in docmodelerNode.Attributes)
			{
				if (xmlAttribute.Name == "version") 
				{
					version = xmlAttribute.Value;
					CafeLog.WriteMessage(LogType.Info, "Plugin attribute: " + xmlAttribute.Name + " = \"" + xmlAttribute.Value + "\".");
				}
				else
				{
					CafeLog.WriteMessage(LogType.Info, "Plugin attribute: " + xmlAttribute.Name + " = \"" + xmlAttribute.Value + "\".");
				}
				
				// Hashtable.Add throws on a key that is already present, so the caller must pass a
				// table without these attribute names.
				pluginAttributes.Add(xmlAttribute.Name, xmlAttribute.Value);
			}

			// Checked only after every attribute has been copied into pluginAttributes, so the
			// table is filled even when the version is rejected.
			if (version != requiredXmlVersion)
			{
				throw new CafeException("Configuration file must have version '" + requiredXmlVersion + "'");
			}

			if (docmodelerNode.ChildNodes.Count > 0)
			{
				// One slot per element child; comments and other non-element nodes are skipped,
				// and any element that no type can read makes the whole result null.
				System.Xml.XmlNodeList elements = docmodelerNode.SelectNodes("*");
				descriptors = new ItemDescriptor[elements.Count];
				for (int descriptorCount = 0; descriptorCount < elements.Count; descriptorCount++)
				{
					System.Xml.XmlNode node =  elements[descriptorCount];
					bool properFormatedFile = false;
					// The first type in the array whose root element matches wins, so the order of
					// types decides ambiguous cases.
					foreach (Type type in types)
					{
						XmlSerializer ser = new DescriptorSerializer( type );
						System.Xml.XmlReader r = new System.Xml.XmlNodeReader( node );
						
						if (ser.CanDeserialize( r) ) 
						{
							descriptors[descriptorCount] = (ItemDescriptor)ser.Deserialize(r);
							properFormatedFile = true;
							break;
						} 
					 }

					if (!properFormatedFile) 
					{
						CafeLog.WriteMessage(LogType.UserError, "Configuration error: wrong format of XML file " + filename + ".");
						descriptors = null;
						break;
					}
				}
			}
			return descriptors;
		}

		/// <summary>
		/// A specialized deserialize method.  Like XmlSerializer.Deserialize(), but
		/// with the added check of the version attribute to make sure we deserializing
		/// the correct version of XML.  This method also sets up event handlers for unknown 
		/// XML tags, attributes, and nodes.
		/// </summary>
		/// <param name="filename">Filename source for deserialization</param>
		public 	ItemDescriptor Deserialize(string filename, bool isPlugin)
		{
			ItemDescriptor descriptor = null;
			// Handlers are added on every call, so calling this twice on one instance writes each
			// trace message twice.
			this.UnknownAttribute += new System.Xml.Serialization.XmlAttributeEventHandler(this.Serializer_UnknownAttribute);
			this.UnknownElement += new System.Xml.Serialization.XmlElementEventHandler(this.Serializer_UnknownElement);
			this.UnknownNode += new System.Xml.Serialization.XmlNodeEventHandler(this.Serializer_UnknownNode);

			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			doc.XmlResolver = null;
			doc.Load( filename );
			System.Xml.XmlNodeList nodeList;
			if (isPlugin)
			{
				nodeList = doc.GetElementsByTagName("DocModelerPlugin");
			}
			else
			{
				nodeList = doc.GetElementsByTagName("DocModeler");
			}
			
			if (nodeList.Count != 1)
			{
				throw new CafeException("Configuration file must contain exactly one 'DocModeler/DocModelerPlugin' tag.");
			}

			System.Xml.XmlNode docmodelerNode = nodeList[0];

			string version = "";
			foreach (System.Xml.XmlAttribute xmlAttribute in docmodelerNode.Attributes)
			{
				if (xmlAttribute.Name == "version") 
				{
					version = xmlAttribute.Value;
					break;
				}
			}

			if (version != requiredXmlVersion)
			{
				throw new CafeException("Configuration file must have version '" + requiredXmlVersion + "'");
			}

			// Only the first element child is read, and the result is null when it does not match
			// this serializer's type.
			System.Xml.XmlNode firstElement = docmodelerNode.SelectSingleNode("*");
			if (firstElement != null)
			{
				System.Xml.XmlReader r = new System.Xml.XmlNodeReader( firstElement );
				if (CanDeserialize( r ))
				{
					descriptor = (ItemDescriptor)base.Deserialize( r );
				}
			}

			return descriptor;
		}
	}
}
