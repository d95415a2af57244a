/*
 * Base class for configuration objects that are stored as XML. It writes to a file or a string and
 * stamps a fresh UID on each write. It reads from a file, a string or a stream. Elements and
 * attributes that the subclass does not map are kept in the catch-all arrays, so a read-then-write
 * round trip carries them along. Every path builds its XmlSerializer through GetXmlSerializer,
 * which builds it while holding a static lock and retries on failure.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace DalmeVia.Common
{
    [Serializable]
    public abstract class ConfigBase
    {
        /// <summary>
        /// Replaced on every write, so two writes of unchanged content still differ in this
        /// attribute.
        /// </summary>
        [XmlAttribute]
        public string UID;

        /// <summary>
        /// Receives every element the concrete type does not map, and the serializer writes them
        /// back out on output.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] otherElements;

        [XmlAnyAttribute]
        public XmlAttribute[] otherAttributes;

        public void WriteToXml(string fileName)
        {
            WriteToXml(fileName, null);
        }

        public void WriteToXml(string fileName, string nameSpace)
        {
            XmlSerializer m_serializer = GetXmlSerializer(GetType(), nameSpace);
            using (TextWriter writer = new StreamWriter(fileName))
            {
                // Set before serializing so the new value appears in the output. StreamWriter has
                // already created or overwritten the file by this point.
                this.UID = Guid.NewGuid().ToString();
                m_serializer.Serialize(writer, this);
            }
        }

        public string WriteToXmlString()
        {
            return WriteToXmlString(null);
        }

        public string WriteToXmlString(string nameSpace)
        {
            XmlSerializer m_serializer = GetXmlSerializer(GetType(), nameSpace);
            using (TextWriter writer = new StringWriter())
            {
                this.UID = Guid.NewGuid().ToString();
                m_serializer.Serialize(writer, this);
                // Read inside the using block, before the writer is disposed.
                return writer.ToString();
            }
        }

        public static ConfigBase ReadFromXml(string filename, Type type)
        {
            return ReadFromXml(filename, null, type);
        }

        public static ConfigBase ReadFromXml(string filename, string nameSpace, Type type)
        {
            ConfigBase entry = null;
            try
            {
                // Thrown inside the try so the catch below wraps it with the same filename, type
                // and namespace details as any parse error.
                if (!File.Exists(filename))
                {
                    throw new Exception("Configuration file not existing; filename=" + filename);
                }
                XmlSerializer serializer = GetXmlSerializer(type, nameSpace);
                using (TextReader reader = new StreamReader(filename))
                {
                    entry = Deserialize(serializer, reader);
                }
            }
            catch (Exception e)
            {
                // The original exception is kept as InnerException. The namespace line appears
                // only when a namespace was given.
                throw new Exception("Can not read XML configuration file;\n" + e.Message
                    + ";\nfilename=" + filename
                    + ";\ntype=" + ((type == null) ? "<null>" : type.FullName)
                    + ((nameSpace == null) ? "" : ";\nnameSpace=" + nameSpace), e);
            }
            return entry;
        }

        public static ConfigBase ReadFromXmlString(string text, Type type)
        {
            return ReadFromXmlString(text, null, type);
        }

        public static ConfigBase ReadFromXmlString(string text, string nameSpace, Type type)
        {
            // Null text yields null quietly, unlike the file reader, which throws when its file is
            // missing.
            if (text == null)
            {
                return null;
            }
            ConfigBase entry = null;
            try
            {
                XmlSerializer serializer = GetXmlSerializer(type, nameSpace);
                using (TextReader reader = new StringReader(text))
                {
                    entry = Deserialize(serializer, reader);
                }
            }
            catch (Exception e)
            {
                // The preview is capped at 60 characters: a 100-character input shows its first 60
                // followed by "...".
                throw new Exception("Can not read XML from string; string=" + ((text == null) ? "<null>" : text.Substring(0, Math.Min(60, text.Length)) + ((text.Length > 60) ? "..." : ""))
                    + "; type=" + ((type == null) ? "<null>" : type.FullName)
                    + ((nameSpace == null) ? "" : "; nameSpace=" + nameSpace), e);
            }
            return entry;
        }

        /// <summary>
        /// This method has no try/catch, so errors propagate unwrapped. Disposing the StreamReader
        /// also closes the caller's stream.
        /// </summary>
        public static ConfigBase ReadFromXmlStream(Stream stream, string nameSpace, Type type)
        {
            if (stream == null)
            {
                return null;
            }
            XmlSerializer serializer = GetXmlSerializer(type, nameSpace);
            ConfigBase config = null;
            using (TextReader reader = new StreamReader(stream))
            {
                config = Deserialize(serializer, reader);
            }
            return config;
        }

        /// <summary>
        /// Lists only the unmapped attributes and then the unmapped elements, each prefixed by ",
        /// ". An attribute a="1" and an element b holding "x" give ", a=1, b=x". With neither
        /// present, the result is empty.
        /// </summary>
        public override string ToString()
        {
            string result = "";
            if (otherAttributes != null)
            {
                foreach (XmlAttribute attrib in otherAttributes)
                {
                    result += ", " + attrib.Name + "=" + attrib.Value;
                }
            }
            if (otherElements != null)
            {
                foreach (XmlElement elem in otherElements)
                {
                    result += ", " + elem.Name + "=" + elem.InnerText;
                }
            }
            return result;
        }

        /// <summary>
        /// One lock shared by all subclasses and threads, so serializers are built one at a time.
        /// </summary>
        static object staticLockObj = new object();
        public static XmlSerializer GetXmlSerializer(Type type, string nameSpace)
        {
            // Retry indexes run from 0 to 5, which allows six attempts before giving up.
            const int serializerInitErrorRetryCount = 5; // number of retries after the first attempt
            const double serializerInitLockTimeoutInSecs = 60.0 * 3; // 3 minutes
            bool lockWasTaken = false;
            TimeSpan lockTimeout = TimeSpan.FromSeconds(serializerInitLockTimeoutInSecs);
            Random random = new Random();
            // The loop has no exit condition: it ends only by returning a serializer or by
            // throwing on the last retry.
            for (int retryIndex = 0; ; ++retryIndex)
            {
                try
                {
                    // The ref flag becomes true only if the lock was acquired within three
                    // minutes. Otherwise the next line throws and the attempt counts as a failure.
                    System.Threading.Monitor.TryEnter(staticLockObj, lockTimeout, ref lockWasTaken);
                    if (!lockWasTaken)
                    {
                        throw new Exception("Failed to aquire lock to initialize XmlSerializer, timeout: " + lockTimeout);
                    }
                    XmlSerializer result = (nameSpace == null)
                        ? new XmlSerializer(type)
                        : new XmlSerializer(type, nameSpace);
                    // The lock is released and the flag cleared here, so the finally block does
                    // not release it a second time.
                    System.Threading.Monitor.Exit(staticLockObj);
                    lockWasTaken = false;

                    return result;
                }
                catch (Exception exception)
                {
                    if (retryIndex >= serializerInitErrorRetryCount)
                    {
                        throw new Exception(
                            $"{ exception.Message} (Tried { retryIndex} times, each has timeout { lockTimeout}).'. ",
                            exception);
                    }

                    // Random.Next excludes its upper bound, so the pause is 1 to 332 ms, which
                    // staggers threads that are competing for the lock.
                    System.Threading.Thread.Sleep(random.Next(1, 333)); // Pauses for a random amount of time from 1 ms - 333 ms
                }
                finally
                {
                    // Handles the case where the serializer constructor threw while the lock was
                    // held, so the lock is released before the next attempt.
                    if (lockWasTaken)
                    {
                        System.Threading.Monitor.Exit(staticLockObj);
                        lockWasTaken = false;
                    }
                }
            }
        }

        /// <summary>
        /// Yields null if the deserialized root object is not a ConfigBase.
        /// </summary>
        static ConfigBase Deserialize(XmlSerializer serializer, TextReader reader)
        {
            object temp = serializer.Deserialize(reader);
            return temp as ConfigBase;
        }
    }
}
