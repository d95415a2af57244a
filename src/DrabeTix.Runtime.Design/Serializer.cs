/*
 * Provides XML serialization helpers built on XmlSerializer, writing an object to a file or string
 * and reading one back from a file or string in a caller-chosen encoding. Each method builds a
 * serializer from the type, wraps the target in a stream, and closes that stream in a finally
 * block, so exceptions still propagate to the caller.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Text;

namespace DrabeTix.Runtime.Design
{
	public class Serializer
	{
		public static void SerializeToXmlFile(object obj, string filename, System.Text.Encoding encoding)
		{
			StreamWriter writer = null;
			try 
			{
				XmlSerializer serializer = new XmlSerializer(obj.GetType());
				// Passing false for append overwrites any existing file instead of adding to it.
				writer = new StreamWriter(filename,false,encoding);
				serializer.Serialize(writer, obj);				
			}
			finally
			{
				if ( writer != null ) writer.Close();
			}
		}

		public static string SerializeToXmlString(object obj, System.Text.Encoding encoding)
		{
			MemoryStream stream = null;
			StreamWriter writer = null;
			try 
			{
				XmlSerializer serializer = new XmlSerializer(obj.GetType());
				stream = new MemoryStream();
				writer = new StreamWriter(stream,encoding);
				serializer.Serialize(writer, obj);				
				byte[] data = stream.ToArray();
				// Decodes the bytes with the same encoding the writer used.
				return encoding.GetString(data,0,data.Length);
			}
			finally
			{
				if ( stream != null ) stream.Close();
				if ( writer != null ) writer.Close();
			}
		}
		public static object DeserializeFromXmlFile(string filename, System.Type objectType, System.Text.Encoding encoding)
		{
			StreamReader reader = null;
			try 
			{
				// The caller's type, not the XML content, decides what object is built, so it must
				// match the document's root.
				XmlSerializer serializer = new XmlSerializer(objectType);
				reader = new StreamReader(filename,encoding);
				return serializer.Deserialize(reader);							
			}
			finally
			{
				if ( reader != null ) reader.Close();
			}
		}

		public static object DeserializeFromXmlString(string xmlString, System.Type objectType, System.Text.Encoding encoding)
		{
			MemoryStream stream = null;
			try 
			{
				XmlSerializer serializer = new XmlSerializer(objectType);				
				stream = new MemoryStream(encoding.GetBytes(xmlString));
				return serializer.Deserialize(stream);							
			}
			finally
			{
				if ( stream != null ) stream.Close();
			}
		}


	}
}
