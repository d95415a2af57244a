/*
 * Static helpers that turn objects into XML documents, XML strings, XML files, binary files or the
 * ObjectConfigurator2 "project" format, and back again. The XmlSerializer-based string and file
 * methods share one serializer per type through GetSerializer, while Serialize builds a fresh
 * serializer and can renumber id attributes. Each reader pairs with the writer of the same format:
 * the *2 pair uses a "project" root element, and the Bin pair uses BinaryFormatter.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using DrabeTix.Runtime.Configuration;



namespace DalmeVia.Common
{
	/// <summary>
	/// Class to create, read and write xmlstrings and xmldocuments from objects
	/// </summary>
	public class Serializer
	{
		/// <summary>
		/// Cache of XmlSerializer instances keyed by the type's full name; it is static, shared by
		/// every caller and never emptied.
		/// </summary>
		static Hashtable serializers = new Hashtable();
		
		/// <summary>
		/// creates an xmldocument, containing the serialized object
		/// </summary>
		/// <param name="obj">to serialize</param>
		/// <param name="setNodeIDs">whether the id attributes get numbered</param>
		/// <returns>the XmlDocument</returns>
		public static XmlDocument Serialize(object obj, bool setNodeIDs) {
			using (MemoryStream xmlStream = new MemoryStream())
			{
				System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(obj.GetType());
				ser.Serialize(xmlStream, obj);
				// The stream is rewound so XmlReader starts at the beginning of the written XML.
				xmlStream.Position = 0; 
				using (XmlReader reader = XmlReader.Create(xmlStream))
				{
					XmlDocument outputDocument = new XmlDocument();
					outputDocument.Load(reader);
		            if (setNodeIDs)
		            {
		                // Numbering starts at 1 and runs across the whole document in depth-first
		                // order.
		                int counter = 1;
		                SetNodeIDs(outputDocument, ref counter);
		            }

					return outputDocument;
				}
			}
		}


        /// <summary>
        /// Add an unique id to the documentElements
        /// </summary>
        private static void SetNodeIDs(XmlNode father, ref int counter)
        {
            // Only nodes that already have an id attribute are renumbered; other nodes neither get
            // one nor use up a number. Example: root with an id, child without, grandchild with an
            // id gives 1 and 2. Attributes is null for non-element nodes, hence the
            // null-conditional.
            XmlAttribute atIdFather = null;
            atIdFather = father.Attributes?["id"];
            if(atIdFather!=null){
                atIdFather.Value = counter.ToString();
                counter++;
            }
            foreach (Object child in father.ChildNodes) {
                SetNodeIDs((XmlNode)child, ref counter);
            }
        }

        public static void SerializeToXmlFile2(object obj, String filename, Encoding encoding)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("project");
            doc.AppendChild(root);

            // The object tree is turned into an element group under the name "rda" and written
            // beneath the root element.
            SerializeElementGroup group = (SerializeElementGroup) new ObjectConfigurator2().Serialize(obj, "rda");
            new SerializeElementsXmlWriter().Write(group, root);

            doc.Save(filename);
        }

        public static object DeserializeFromXmlFile2(String filename, Type objectType, Encoding encoding)
        {
            XmlDocument file = new XmlDocument();
            file.Load(filename);
            // Expects the "project" root written by SerializeToXmlFile2. The type needs a public
            // parameterless constructor for Activator.CreateInstance, and the group's values are
            // then applied to the new instance.
            XmlElement root = (XmlElement) file.SelectSingleNode("project");
            SerializeElementGroup group = (SerializeElementGroup)new SerializeElementsXmlReader().Read(root);

            ObjectConfigurator2 conf = new ObjectConfigurator2();
            object obj = Activator.CreateInstance(objectType);

            conf.Configure(obj, group);

            return obj;
        }

        public static void SerializeToBinFile(Object obj, String filename, Encoding encoding)
        {
            // FileMode.Create replaces any existing file.
            Stream stream = new FileStream(filename, FileMode.Create);

            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(stream, obj);
            stream.Close();

        }

        public static Object DeserializeFromBinFile(String filename, Type objectType, Encoding encoding)
        {
            Stream stream = new FileStream(filename, FileMode.Open);

            BinaryFormatter bf = new BinaryFormatter();
            Object o = bf.Deserialize(stream);
            stream.Close();
            return o;
        }
 
		/// <summary>
		/// writes the serialized object into a file
		/// </summary>
		public static void SerializeToXmlFile(Object obj, String filename, Encoding encoding, Type[] addTypes) 
		{
			TextWriter filestream = null;
			try
			{
				// Passing false means an existing file is overwritten, not appended to.
				filestream = new StreamWriter(filename, false, encoding);
				System.Xml.Serialization.XmlSerializer ser = GetSerializer(obj.GetType(), addTypes);
				ser.Serialize(filestream, obj);
			}
			finally
			{
				if (filestream != null)
					filestream.Close();
			}
		}

		/// <summary>
		/// converts the object into a serialized xml-string
		/// </summary>
		/// <param name="obj">to serialize</param>
        /// <param name="encoding">String encoding</param>
        /// <param name="types">all types, which the given object contains</param>
        /// <returns>a string that is the serialized object, coded in xml</returns>
		public static string SerializeToXmlString(Object obj, Encoding encoding, Type[] types)
		{
			MemoryStream filestream = null;
			StreamWriter textStream = null;
			try
			{
				System.Xml.Serialization.XmlSerializer ser = GetSerializer(obj.GetType(), types);
				filestream = new MemoryStream();
				textStream = new StreamWriter(filestream, encoding);
				ser.Serialize(textStream, obj);

				byte[] bytes;
                bytes = filestream.ToArray();
				// The bytes are decoded with the same encoding the writer used.
				string serializedString = encoding.GetString(bytes, 0, bytes.Length);
				return serializedString;
			}
			finally
			{
				if (filestream != null)
					filestream.Close();
				if (textStream != null)
					textStream.Close();
			}
		}

        /// <summary>
        /// Deserializes the from XML file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="encoding">The encoding.</param>
        /// <param name="types">all types, that the specified objecttype contains</param>
        public static object DeserializeFromXmlFile(String filename, Type objectType, Encoding encoding, Type[] types)
        {
            StreamReader filestream = null;
            try
            {
                filestream = new StreamReader(filename, encoding);
                return DeserializeFromXmlFile(filestream, objectType, encoding, types);
            }
            finally
            {
                if (filestream != null)
                    filestream.Close();
            }

        }

		/// <summary>
		/// creates an object from a serialized string
		/// </summary>
		/// <param name="filestream">the reader with the serialized object</param>
		/// <param name="objectType">a type that will be overwritten by desrialized values</param>
		/// <param name="encoding">String encoding</param>
		/// <param name="types">all types, that the specified objecttype contains</param>
		/// <returns>an Object <code>objectType</code>, that equals the source file</returns>
		public static Object DeserializeFromXmlFile(StreamReader filestream, Type objectType, Encoding encoding, Type[] types)
		{
			System.Xml.Serialization.XmlSerializer ser = GetSerializer(objectType, types);
			return ser.Deserialize(filestream);
		}


		/// <summary>
		/// deserialize from string
		/// </summary>
		/// <param name="xmlString">the string with the serialized object</param>
        /// <param name="objectType">type of the possible object</param>
        /// <param name="encoding">String encoding</param>
        /// <param name="types">all types, that the specified objecttype contains</param>
		/// <returns>the deserialized object from the string</returns>
		public static Object DeserializeFromXmlString(string xmlString, Type objectType, Encoding encoding, Type[] types)
		{
			MemoryStream filestream = null;
           
            StringReader strReader = null;
			try
			{
				XmlSerializer ser = GetSerializer(objectType, types);
                
                // With a null encoding the string is read as text; otherwise it is encoded to
                // bytes and read as a stream.
                if (encoding == null)
                {
                    strReader = new StringReader(xmlString);
                    return ser.Deserialize(strReader);
                }
				filestream = new MemoryStream(encoding.GetBytes(xmlString));

				return ser.Deserialize(filestream);
			}
			finally
			{
				if (filestream != null)
					filestream.Close();
                if (strReader != null)
                    strReader.Close();
			}
		}



		/// <summary>
		/// Reuse the serializer because of a memory leak (search the internet for more information)
		/// </summary>
		static XmlSerializer GetSerializer(Type t, Type[] extraTypes)
		{
			// The first call for a type fixes its extra types: later calls with different
			// extraTypes get the cached serializer unchanged.
			XmlSerializer serializer = (XmlSerializer)serializers[t.FullName];
			if (serializer == null)
			{
				serializer = new XmlSerializer(t, extraTypes);
				serializers[t.FullName] = serializer;
			}
			return (serializer);
	    }
	}
}
