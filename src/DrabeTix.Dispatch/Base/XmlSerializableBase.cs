using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Threading;

namespace DrabeTix.Dispatch.Base
{
    /// <summary>Implements base serialization methods for XML serializable classes which serve the DataContracts.</summary>
    /// <typeparam name="T">DataContact class name which implements this class.</typeparam>
    [Serializable]
    public abstract class XmlSerializableBase<T> where T : class
    {
        #region Serializable utilities

        /// <summary>
        /// Static fields of a generic class exist once per closed T. So this lock serializes
        /// serializer creation only among callers using the same T.
        /// </summary>
        static private object static_sync = new Object();

        /// <summary>
        /// Encoding.Unicode is UTF-16 little-endian with a byte order mark. Files written with the
        /// default must also be read with it, or through BOM detection.
        /// </summary>
        static private Encoding defaultEncoding = Encoding.Unicode;

        /// <summary>Serializes this object to an XML file.</summary>
        /// <param name="filename">The name of the XML file to write to.
        /// If the file already exists, it is overwritten.</param>
        protected virtual void Serialize(String filename)
        {
            this.Serialize(filename, null, null);
        }

        /// <summary>Serializes this object to an XML file.</summary>
        /// <param name="filename">The name of the XML file to write to. If the file already exists, it is overwritten.</param>
        /// <param name="xmlNamespace">An optional XML namespace which overrides the default, which is based on the namespace of the assembly class.</param>
        /// <param name="encoding">An optional encoding. If this parameter is null then the default encoding is used.</param>
        protected virtual void Serialize(String filename, String xmlNamespace, Encoding encoding)
        {
            try
            {
                string directory = Path.GetDirectoryName(filename);
                // GetDirectoryName returns null for a root path and an empty string for a bare
                // file name. In both cases no directory is created.
                if (directory != null && directory.Trim() != string.Empty && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                if (encoding == null)
                {
                    encoding = defaultEncoding;
                }
                // false means an existing file is overwritten, not appended to.
                using (TextWriter textWriter = new StreamWriter(filename, false, encoding))
                {
                    // Serialization uses the runtime type, while Deserialize uses typeof(T). A
                    // file loads back as T only when the two types agree.
                    var serializer = GetXmlSerializer(GetType(), xmlNamespace);
                    serializer.Serialize(textWriter, this);
                }
            }
            catch (Exception e)
            {
                // Every failure, including directory creation, is rewrapped, with the original
                // kept as InnerException.
                throw new Exception("Unable to serialize object to file. " + e.Message + " " +
                                    String.Format("The filename is '{0}'.", filename) + " " +
                                    String.Format("The object type is '{0}'.", GetType().Name), e);
            }
        }

        /// <summary>Serializes this object to an output stream.</summary>
        /// <param name="outStream">The output stream to write to.</param>
        protected virtual void Serialize(Stream outStream)
        {
            this.Serialize(outStream, null);
        }

        /// <summary>Serializes this object to an output stream.</summary>
        /// <param name="outStream">The output stream to write to.</param>
        /// <param name="xmlNamespace">An optional XML namespace which overrides the default, which is based on the namespace of the assembly class.</param>
        protected virtual void Serialize(Stream outStream, String xmlNamespace)
        {                                                            
            try
            {
                var serializer = GetXmlSerializer(GetType(), xmlNamespace);
                // The stream is neither flushed nor closed here; the caller owns it.
                serializer.Serialize(outStream, this);
            }
            catch (Exception e)
            {
                throw new Exception("Unable to serialize object to stream. " + e.Message + " " +
                                    String.Format("The object type is '{0}'.", GetType().Name), e);
            }
        }

        /// <summary>Serializes this object to an XML string.</summary>
        /// <returns>The XML string.</returns>
        protected virtual String SerializeToXmlString()
        {
            return this.SerializeToXmlString(null);
        }

        /// <summary>Serializes this object to an XML string using a specific namespace.</summary>
        /// <param name="xmlNamespace">An optional XML namespace which overrides the default, which is based on the namespace of the assembly class.</param>
        /// <returns>The XML string.</returns>
        protected virtual String SerializeToXmlString(String xmlNamespace)
        {                     
            try
            {
                var serializer = GetXmlSerializer(GetType(), xmlNamespace);
                // A StringWriter reports UTF-16, so the XML declaration in the result names utf-16
                // whatever encoding is used later.
                using (TextWriter textWriter = new StringWriter())
                {
                    serializer.Serialize(textWriter, this);
                    return textWriter.ToString();
                }
            }
            catch (Exception e)
            {
                throw new Exception("Unable to serialize object to string. " + e.Message + " " + 
                                    String.Format("The object type is '{0}'.", GetType().Name), e);
            }
        }

        /// <summary>Deserializes an XML file.</summary>
        /// <param name="filename">The name of the XML file to be deserialized.</param>
        /// <returns>The created object.</returns>
        protected static T Deserialize(String filename)
        {
            return Deserialize(filename, null, null);
        }

        /// <summary>Deserializes an XML file.</summary>
        /// <param name="filename">The name of the XML file to be deserialized.</param>
        /// <param name="xmlNamespace">An optional XML namespace which overrides the default, which is based on the namespace of the assembly class.</param>
        /// <param name="encoding">An optional encoding. If this parameter is null then the default encoding is used.</param>
        /// <returns>The created object.</returns>
        protected static T Deserialize(String filename, String xmlNamespace, Encoding encoding)
        {
            try
            {
                // The thrown exception is caught below and rewrapped, so callers always see the
                // "Unable to load object from file." prefix.
                if (File.Exists(filename) == false)
                    throw new Exception("The file is not existing. " + String.Format("The filename is '{0}'.", filename));

                if (encoding == null)
                    encoding = defaultEncoding;

                // The XmlReader does not close the TextReader it wraps, so the outer using is what
                // releases the file.
                using (TextReader textReader = new StreamReader(filename, encoding))
                using (XmlReader xmlReader = CreateSafeXmlReader(textReader))
                {
                    var serializer = GetXmlSerializer(typeof(T), xmlNamespace);
                    return (T)serializer.Deserialize(xmlReader);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Unable to load object from file. " + e.Message + " " +
                                    String.Format("The filename is '{0}'.", filename) + " " +
                                    String.Format("The object type is '{0}'.", typeof(T).Name) + " " +
                                    (xmlNamespace == null ? "" : String.Format("The XML namespace is '{0}'.", xmlNamespace)), e);
            }
        }

        protected static T Deserialize(Stream inStream)
        {
            return Deserialize(inStream, null);
        }

        protected static T Deserialize(Stream inStream, String xmlNamespace)
        {
            try
            {
                // A null stream returns null instead of throwing.
                if (inStream == null)
                {
                    return default(T);
                }
                var serializer = GetXmlSerializer(typeof(T), xmlNamespace);
                // The stream is left open after reading; the caller disposes it.
                using (XmlReader xmlReader = CreateSafeXmlReader(inStream))
                {
                    return (T) serializer.Deserialize(xmlReader);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Unable to load object from stream. " + e.Message + " " +
                                    String.Format("The object type is '{0}'.", typeof (T).Name) + " " + 
                                    (xmlNamespace == null ? "" : String.Format("The XML namespace is '{0}'.", xmlNamespace)), e);
            }
        }

        protected static T DeserializeFromXmlString(string s)
        {
            return DeserializeFromXmlString(s, null);
        }

        protected static T DeserializeFromXmlString(string s, String xmlNamespace)
        {
            try
            {
                // A null string makes StringReader throw. That error is caught below and reported
                // as "<null>".
                using (TextReader textReader = new StringReader(s))
                using (XmlReader xmlReader = CreateSafeXmlReader(textReader))
                {
                    var serializer = GetXmlSerializer(typeof(T), xmlNamespace);
                    return (T)serializer.Deserialize(xmlReader);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Unable to load object from string. " + e.Message + " " +
                                    String.Format("The string is '{0}'.", s == null ? "<null>" : s.Substring(0, Math.Min(60, s.Length)) + (s.Length > 60 ? "..." : "")) + " " +
                                    String.Format("The object type is '{0}'.", typeof(T).Name) + " " +
                                    (xmlNamespace == null ? "" : String.Format("The XML namespace is '{0}'.", xmlNamespace)), e);
            }
        }

        private static XmlReaderSettings CreateSafeXmlReaderSettings()
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // A DOCTYPE is skipped rather than rejected, and with no resolver no external resource
            // is fetched while reading.
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            return settings;
        }

        private static XmlReader CreateSafeXmlReader(TextReader textReader)
        {
            return XmlReader.Create(textReader, CreateSafeXmlReaderSettings());
        }

        private static XmlReader CreateSafeXmlReader(Stream inStream)
        {
            return XmlReader.Create(inStream, CreateSafeXmlReaderSettings());
        }
      
        /// <summary>
        /// Attempts run for i = 0 to 5. The sleeps of 0, 200, 400, 600 and 800 ms add up to 2000 ms
        /// before the last error is thrown.
        /// </summary>
        private static XmlSerializer GetXmlSerializer(Type type, String nameSpace)
        {
            // Because the MS .Net Framework Team has decided to use a dynamically allocated array for the XmlSerializer cache, it can
            // happen that the CLR throws an index out of bounds exception. But there is a way to get an instance if you try it once again a few milliescends later.
            // Therefore we try to create an instance at most six times.
            for (int i = 0; true; i++)
            {
                try
                {
                    lock (static_sync)
                    {
                        // Only these two constructor overloads are used; the framework reuses the
                        // generated serializer assembly for them instead of building a new one on
                        // each call.
                        return nameSpace == null ? new XmlSerializer(type) : new XmlSerializer(type, nameSpace);
                    }
                }
                catch (Exception e)
                {
                    if (i >= 5)
                        throw new Exception(e.Message + String.Format(" (Tried {0} times).", i), e);

                    Thread.Sleep(200 * i);
                }
            }
        }

        #endregion

    }
}
