using System;
using System.Xml;
using System.IO;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	///  Resource is a general container for blobs.
	/// </summary>
    [XmlName("resource")]
    public class Resource : DataNode
    {
        private const string XMLNAME = "resource";

        /// <summary>
        /// Empty resource constructor. Use if data is entered/image uploaded by the ui.
        /// </summary>
        protected Resource(DataPool dataPool, string id, bool compressed, string mimeType)
            : base(dataPool, Resource.XMLNAME)
        {
            ((XmlElement)innerXmlNode).SetAttribute("id", id);
            // Each new resource gets a fresh guid. The XmlNode constructor keeps the stored one.
            Guid = Guid.NewGuid();
            if (compressed)
            {
                ((XmlElement)innerXmlNode).SetAttribute("compression", "gzip");
            }
            else
            {
                if (((XmlElement)innerXmlNode).HasAttribute("compression")) ((XmlElement)innerXmlNode).RemoveAttribute("compression");
            }
            ((XmlElement)innerXmlNode).SetAttribute("mimeType", mimeType);
        }

        /// <summary>
        /// Resource constructor embedding an external file.
        /// </summary>
        /// <param name="dataPool">Owning data pool.</param>
        /// <param name="id">Resource identifier.</param>
        /// <param name="path">Path to external file.</param>
        public Resource(DataPool dataPool, string id, string path, bool compressed)
            : this(dataPool, id, path, compressed, null)
        {
            Guid = Guid.NewGuid();
        }

        /// <summary>
        /// Resource constructor embedding an external file.
        /// </summary>
        /// <param name="dataPool">Owning data pool.</param>
        /// <param name="id">Resource identifier.</param>
        /// <param name="path">Path to external file.</param>
        /// <param name="mimeType">Mime type of the resource data.</param>
        public Resource(DataPool dataPool, string id, string path, bool compressed, string mimeType)
            : this(dataPool, id, compressed, mimeType)
        {
            this.Load(path);
        }

        /// <summary>
        /// Resource constructor embedding given resource data.
        /// </summary>
        /// <param name="dataPool">Owning data pool.</param>
        /// <param name="id">Resource identifier.</param>
        /// <param name="bytes">Resource data bytes.</param>
        public Resource(DataPool dataPool, string id, byte[] bytes, bool compressed)
            : this(dataPool, id, bytes, compressed, null)
        {
        }

        /// <summary>
        /// Resource constructor embedding given resource data.
        /// </summary>
        /// <param name="dataPool">Owning data pool.</param>
        /// <param name="id">Resource identifier.</param>
        /// <param name="bytes">Resource data bytes.</param>
        /// <param name="mimeType">Mime type of the resource data.</param>
        public Resource(DataPool dataPool, string id, byte[] bytes, bool compressed, string mimeType)
            : this(dataPool, id, compressed, mimeType)
        {
            this.BinaryData = bytes;
        }

        /// <summary>
        /// Resource constructor embedding given resource data.
        /// </summary>
        /// <param name="dataPool">Owning data pool.</param>
        /// <param name="id">Resource identifier.</param>
        /// <param name="stream">Resource data stream.</param>
        public Resource(DataPool dataPool, string id, Stream stream, bool compressed)
            : this(dataPool, id, stream, compressed, null)
        {
        }

        /// <summary>
        /// Resource constructor embedding given resource data.
        /// </summary>
        /// <param name="dataPool">Owning data pool.</param>
        /// <param name="id">Resource identifier.</param>
        /// <param name="stream">Resource data stream.</param>
        /// <param name="mimeType">Mime type of the resource data.</param>
        public Resource(DataPool dataPool, string id, Stream stream, bool compressed, string mimeType)
            : this(dataPool, id, compressed, mimeType)
        {
            this.Load(stream);
        }

        /// <summary>
        /// Resouce constructor from already loaded DataNode structure.
        /// </summary>
        /// <param name="dataPool">Owning data pool.</param>
        /// <param name="xmlNode">Already loaded xml node.</param>
        public Resource(DataPool dataPool, XmlNode xmlNode)
            : base(dataPool, xmlNode)
        {
        }

        #region properties

        public Guid Guid
        {
            get
            {
                XmlAttribute guidAttribute = this.innerXmlNode.Attributes["guid"];
                // No guid attribute gives Guid.Empty. A malformed value makes the Guid constructor
                // throw.
                return guidAttribute == null
                    ? Guid.Empty
                    : new Guid(guidAttribute.Value);
            }
            internal set
            {
                ((XmlElement)innerXmlNode).SetAttribute("guid", value.ToString());
            }
        }

        /// <summary>
        /// Gets resource identifier which must be unique within one data pool.
        /// </summary>
        public string Id
        {
            get
            {
                XmlAttribute attr = this.innerXmlNode.Attributes["id"];
                return attr == null
                    ? string.Empty
                    : attr.Value;
            }
            internal set
            {
                // Compared with the old value before writing, so notification fires only on a real
                // change.
                bool notify = IsPropertyChanged && Id != value;
                ((XmlElement)innerXmlNode).SetAttribute("id", value);
                if (notify)
                {
                    NotifyPropertyChanged("id");
                }
            }
        }

        /// <summary>
        /// Gets mime type of resource data.
        /// </summary>
        public string MimeType
        {
            get
            {
                return ((XmlElement)innerXmlNode).GetAttribute("mimeType");
            }
        }

        public bool Compressed
        {
            get
            {
                // Only the exact value "gzip" counts as compressed.
                return ((XmlElement)innerXmlNode).GetAttribute("compression") == "gzip";
            }
        }
        #endregion


        #region private methods

        private void Load(string path)
        {
            this.BinaryData = EntityResolver.ReadAllBytes(path);
        }

        private void Load(Stream stream)
        {
            // The buffer is sized from stream.Length, so the stream must support Length. Reading
            // starts at the current position.
            byte[] bytes = new byte[stream.Length];
            int offset = 0;
            int read;
            while (offset < bytes.Length && (read = stream.Read(bytes, offset, bytes.Length - offset)) > 0)
            {
                offset += read;
            }
            this.BinaryData = bytes;
        }
        #endregion

        #region IResource members
        /// <summary>
        /// Decodes the base64 text without consulting Compressed, unlike BinaryData, and writes the
        /// stored byte form.
        /// </summary>
        public void Save(string path)
        {
            File.WriteAllBytes(path, Convert.FromBase64String(InnerXmlNode.InnerText));
        }

        public void Save(Stream stream)
        {
            byte[] bytes = Convert.FromBase64String(InnerXmlNode.InnerText);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Decoded from or encoded into the element text on every access, using the current
        /// Compressed value.
        /// </summary>
        public byte[] BinaryData
        {
            get
            {
                return DrabeTix.Data.Xml.BinaryData.FromBase64String(InnerXmlNode.InnerText, Compressed);
            }
            set
            {
                InnerXmlNode.InnerText = DrabeTix.Data.Xml.BinaryData.ToBase64String(value, Compressed);
            }
        }
        #endregion
    }
}
