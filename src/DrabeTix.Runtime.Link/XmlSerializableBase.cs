using System;
using System.IO;
using System.Xml.Serialization;
using DrabeTix.Runtime.Link.Properties;

namespace DrabeTix.Runtime.Link
{
    /// <summary>
    /// This class can be used to load and save xml configurations.
    /// </summary>
    [Serializable]
    public class XmlSerializableBase
    {
        #region Methods

        /// <summary>
        /// Saves the configuration to a xml file.
        /// </summary>
        public void Serialize(string filename)
        {
            Serialize(filename, null);
        }
        /// <summary>
        /// Saves the configuration to a xml file using a xml namespace in the xml output.
        /// </summary>
        public void Serialize(string filename, string xmlNamespace)
        {
            try
            {
                // Path.GetDirectoryName returns an empty string for a bare file name, so the
                // directory is only created when the name has a directory part.
                string directoryName = Path.GetDirectoryName(filename);

                if (!string.IsNullOrEmpty(directoryName) && !Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }

                // The namespace is passed to XmlSerializer only when given, so a null namespace
                // keeps the type's own XML attributes as they are.
                XmlSerializer serializer = xmlNamespace != null ? new XmlSerializer(GetType(), xmlNamespace) : new XmlSerializer(GetType());

                // StreamWriter overwrites an existing file, so a save replaces the whole previous
                // configuration rather than merging with it.
                using (TextWriter writer = new StreamWriter(filename))
                {
                    //-----------------------------------------------
                    //Write configuration to XML file.
                    serializer.Serialize(writer, this);
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the directory creation, is wrapped with the file name,
                // and the original exception stays available as InnerException.
                throw new Exception(Resources.UnableToSaveConfigurationToFile + " " + ex.Message + " " + Resources.Filename + " = " + filename + ".", ex);
            }
        }
        /// <summary>
        /// Saves the configuration to a stream.
        /// </summary>
        public void Serialize(Stream outStream)
        {
            Serialize(outStream, null);
        }
        /// <summary>
        /// Saves the configuration to a stream using a xml namespace in the xml output.
        /// </summary>
        public void Serialize(Stream outStream, string xmlNamespace)
        {
            try
            {
                // The stream is neither positioned nor closed here; the caller keeps ownership and
                // must rewind it before reading back what was written.
                XmlSerializer serializer = xmlNamespace != null ? new XmlSerializer(GetType(), xmlNamespace) : new XmlSerializer(GetType());

                //-----------------------------------------------
                //Write configuration to the stream.
                serializer.Serialize(outStream, this);
            }
            catch (Exception ex)
            {
                // The wrapped message has no file name because a stream has none; the cause stays
                // in InnerException.
                throw new Exception(Resources.UnableToSaveConfigurationToStream + " " + ex.Message, ex);
            }
        }
        /// <summary>
        /// Transforms the serialized object in its serialized string form.
        /// </summary>
        /// <returns>Returns the serialized object as string.</returns>
        public string SerializeToString()
        {
            return SerializeToString(null);
        }
        /// <summary>
        /// Transforms the serialized object in its serialized string form.
        /// </summary>
        /// <param name="xmlNamespace">Specify the namespace to use in the serialized string.</param>
        /// <returns>Returns the serialized object as string.</returns>
        public string SerializeToString(string xmlNamespace)
        {
            try
            {
                // The runtime type is used rather than XmlSerializableBase, so properties of the
                // derived configuration class are written too.
                XmlSerializer serializer = xmlNamespace != null ? new XmlSerializer(this.GetType(), xmlNamespace) : new XmlSerializer(this.GetType());
                using (MemoryStream outStream = new MemoryStream())
                {
                    //-----------------------------------------------
                    // Write data to xml.
                    serializer.Serialize(outStream, this);

                    // Reset the position of the stream, so that the StreamReader reads from the beginning of the stream.
                    outStream.Position = 0;

                    // The reader detects the encoding from the byte order mark the serializer
                    // wrote, so the string holds decoded text and not raw bytes.
                    return new StreamReader(outStream).ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(Resources.UnableToSaveConfigurationToString + " " + ex.Message, ex);
            }
        }

        #region Deserialization

        /// <summary>
        /// Reads a configuration from a xml file.
        /// </summary>
        protected static T Deserialize<T>(string filename)
        {
            return Deserialize<T>(filename, null);
        }
        /// <summary>
        /// Reads a configuration from a xml file.
        /// </summary>
        protected static T Deserialize<T>(string filename, string xmlNamespace)
        {
            try
            {
                // The explicit check gives a clearer message than the FileNotFoundException from
                // StreamReader, though it is still wrapped by the catch below.
                if (!File.Exists(filename))
                    throw new Exception(Resources.ConfigurationFileNotExisting + " " + Resources.Filename + " = " + filename + ".");

                XmlSerializer serializer = xmlNamespace != null ? new XmlSerializer(typeof(T), xmlNamespace) : new XmlSerializer(typeof(T));

                using (TextReader reader = new StreamReader(filename))
                {
                    // The cast fails with InvalidCastException if the XML root maps to a type not
                    // assignable to T, and that is wrapped like any other load error.
                    return (T)serializer.Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(Resources.UnableToLoadConfigurationFromFile + " " + ex.Message + " " + Resources.Filename + " = " + filename + ".", ex);
            }
        }

        /// <summary>
        /// Reads a configuration from a stream.
        /// </summary>
        protected static T Deserialize<T>(Stream inStream)
        {
            return Deserialize<T>(inStream, null);
        }
        /// <summary>
        /// Reads a configuration from a stream.
        /// </summary>
        protected static T Deserialize<T>(Stream inStream, string xmlNamespace)
        {
            try
            {
                XmlSerializer serializer = xmlNamespace != null ? new XmlSerializer(typeof(T), xmlNamespace) : new XmlSerializer(typeof(T));

                // Reading starts at the stream's current position, so the caller must rewind a
                // stream it has just written.
                T reader = (T)serializer.Deserialize(inStream);

                return reader;
            }
            catch (Exception ex)
            {
                throw new Exception(Resources.UnableToLoadConfigurationFromStream + " " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Reads a configuration from a string.
        /// </summary>
        protected static T DeserializeFromString<T>(string s)
        {
            return DeserializeFromString<T>(s, null);
        }
        /// <summary>
        /// Reads a configuration from a string.
        /// </summary>
        protected static T DeserializeFromString<T>(string s, string xmlNamespace)
        {
            try
            {
                XmlSerializer serializer = xmlNamespace != null ? new XmlSerializer(typeof(T), xmlNamespace) : new XmlSerializer(typeof(T));

                using (StringReader reader = new StringReader(s))
                {
                    return (T)serializer.Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                // The whole input string is appended to the message, so a large or malformed
                // configuration makes the exception text equally long.
                throw new Exception(Resources.UnableToLoadConfigurationFromString + " " + ex.Message + " " + Resources.String + " = " + s, ex);
            }
        }

        #endregion

        #endregion
    }
}
