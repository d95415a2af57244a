/*
 * Wraps an XML document whose root is a "configuration" element and exposes its name, id and
 * read-only flag, plus its "fields", "datatypes" and "formats" sections as wrapper objects. Most
 * accessors first run EnsureDocumentElement. It creates the root with a fresh GUID id when the
 * document is empty. The accessor then finds or appends the section it needs, so just reading a
 * section property can add an empty child to the document. The static constructor registers the
 * data type and format factories by XML element name before any instance exists. Load and Save
 * override the file operations, checking the root name on input and writing indented UTF-8 on
 * output.
 */
using BELRAVEL.Common.Interfaces.Exceptions;
using System;
using System.ComponentModel;
using System.IO;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using ns = BELRAVEL.Data.Xml.Configuration;

namespace BELRAVEL.Data.Xml.Configuration
{
	using XmlElement = System.Xml.XmlElement;
	using XmlAttribute = System.Xml.XmlAttribute;
    /// <summary>
    /// Представляет объект для работы с Описанием конфигурации документа 
    /// (Реализует интерфейс IConfiguration)
    /// </summary>
    [Guid("B3620EDD-9006-467D-AFA9-A4B99C588DF6"), ProgId("BELRAVEL.Data.Xml.Configuration")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class Configuration : XmlDocument, IConfiguration
    {
        /// <summary>
        /// The three parts of the version that the Version property passes to
        /// XmlVersion.FromXmlElement along with the root element.
        /// </summary>
        public const int VersionMajor = 22;
        public const int VersionMinor = 4;
        public const int VersionRelease = 0;

        /// <summary>
        /// Name of the root element: Load rejects files whose root has another local name, and
        /// EnsureDocumentElement and the Name setter create the root under this name.
        /// </summary>
        public static readonly string XmlElementName = "configuration";
        public static readonly string XmlReadOnlyAttributeName = "readonly";


        #region DataTypes

        /// <summary>
        /// Runs once, before the first instance is created or a static field of this class is read.
        /// It maps each XML element name to its concrete DataType or Format class with a default
        /// caption, and DataTypes later builds every item it returns through DataType.Factories.
        /// </summary>
        static Configuration()
        {
            DataType.Factories.Register(
                typeof(DataType.RegularExpression),
                DataType.RegularExpression.XmlElementName,
                DataType.RegularExpression.DefaultCaption
                );
            DataType.Factories.Register(
                typeof(DataType.SystemInformation),
                DataType.SystemInformation.XmlElementName,
                DataType.SystemInformation.DefaultCaption
                );
            DataType.Factories.Register(
                typeof(DataType.Proposal),
                DataType.Proposal.XmlElementName,
                DataType.Proposal.DefaultCaption
                );
            DataType.Factories.Register(
                typeof(DataType.Composite),
                DataType.Composite.XmlElementName,
                DataType.Composite.DefaultCaption
                );
            Format.Factories.Register(
                typeof(Format.RegularExpression),
                Format.RegularExpression.XmlElementName,
                Format.RegularExpression.DefaultCaption
                );
            Format.Factories.Register(
                typeof(Format.Composite),
                Format.Composite.XmlElementName,
                Format.Composite.DefaultCaption
                );
        }

        /// <summary>
        /// Chains to the named constructor with an empty name, which already creates the root, so
        /// the second EnsureDocumentElement call finds the root present and does nothing.
        /// </summary>
        public Configuration()
            : this(string.Empty)
        {
            EnsureDocumentElement();
        }

        /// <summary>
        /// Creates the root with its generated id first, then adds a name attribute only for a
        /// non-empty name, so new Configuration("") and new Configuration() give the same document
        /// shape.
        /// </summary>
        public Configuration(string name)
        {
            EnsureDocumentElement();

            if (name != string.Empty)
            {
                XmlAttribute attrName = this.CreateAttribute("name");
                attrName.Value = name;
                DocumentElement.Attributes.Append(attrName);
            }
        }

        /// <summary>
        /// Round-trips the whole document as a string. The getter serializes into memory with
        /// indentation through a UTF8Encoding created without a byte order mark, then decodes the
        /// bytes with UTF-8. The setter replaces the entire document through LoadXml, which gets no
        /// root-name check in this class, unlike the Load(string) override.
        /// </summary>
        public string Xml
        {
            get
            {
                MemoryStream ms = new MemoryStream();
                var writer = new XmlTextWriter(ms, new UTF8Encoding())
                {
                    Formatting = Formatting.Indented
                };
                this.Save(writer);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
            set
            {
                LoadXml(value);
            }
        }

        /// <summary>
        /// Rebuilt on every read from the root element, the three version constants and a fixed
        /// last argument; nothing is cached here.
        /// </summary>
        public IXmlVersion Version
        {
            get
            {
                return XmlVersion.FromXmlElement(
                            DocumentElement,
                            Configuration.VersionMajor,
                            Configuration.VersionMinor,
                            Configuration.VersionRelease,
                            1289);
            }
        }

        #endregion //DataTypes

        #region IConfiguration Members

        /// <summary>
        /// Creates the root if the document is empty, then returns a new
        /// BELRAVEL.Data.Xml.XmlElement wrapper over it on every call; ReadOnly reads and writes
        /// its attribute through this wrapper.
        /// </summary>
        public IXmlElement XmlElement
        {
            get
            {
                EnsureDocumentElement();


                return new BELRAVEL.Data.Xml.XmlElement(DocumentElement);
            }
        }

        #region IUniqueXmlElement Members

        /// <summary>
        /// Reads the root's "name" attribute, returning null when there is no root or no such
        /// attribute. The setter, unlike EnsureDocumentElement, creates a bare root with no id
        /// attribute if none exists, then finds or creates the name attribute and overwrites its
        /// value.
        /// </summary>
        public string Name
        {
            get
            {
                if (DocumentElement == null) { return null; }
                XmlNode nameNode = DocumentElement.Attributes.GetNamedItem("name");
                if (nameNode == null || nameNode.NodeType != XmlNodeType.Attribute) { return null; }
                return nameNode.Value;
            }
            set
            {
                if (DocumentElement == null)
                {
                    AppendChild(CreateElement(XmlElementName));
                }

                InternalXmlElement.GetOrCreateAttribute(DocumentElement, "name").Value = value;
            }
        }

        /// <summary>
        /// Stored as the "readonly" attribute on the root. The getter compares case-insensitively,
        /// so "TRUE" or "True" give true, while a missing attribute or any other text gives false.
        /// The setter writes "true" or "false" and does nothing while the document has no root.
        /// Both test DocumentElement before touching this.XmlElement, so neither creates a root as
        /// a side effect.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                if (DocumentElement == null) { return false; }

                string name = this.XmlElement.Attributes.GetValue(XmlReadOnlyAttributeName);
                if (name == null) { return false; }
                return (string.Compare(name, "true", true) == 0);
            }
            set
            {
                if (DocumentElement == null) { return; }

                this.XmlElement.Attributes.SetValue(XmlReadOnlyAttributeName, value ? "true" : "false");
            }
        }

        /// <summary>
        /// Returns the root's id attribute: the GUID string EnsureDocumentElement assigned, or
        /// whatever value Load or the Xml setter brought in. It is null when there is no root or no
        /// such attribute, and there is no setter.
        /// </summary>
        public string Id
        {
            get
            {
                if (DocumentElement == null) { return null; }
                XmlNode attr = DocumentElement.Attributes.GetNamedItem(UniqueXmlElement.XmlIdName);
                if (attr == null || attr.NodeType != XmlNodeType.Attribute) { return null; }
                return attr.Value;
            }
        }

        public System.Xml.XmlElement Element
        {
            get
            {
                return this.DocumentElement;
            }
        }
        #endregion //IUniqueXmlElement

        /// <summary>
        /// Each read finds or appends the "fields" section under the root and returns a new Fields
        /// wrapper, so two reads give distinct wrappers over the same element.
        /// </summary>
        public IFields Fields
        {
            get
            {
                XmlElement fields = GetAndCreate(ns.Fields.XmlElementName);

                return new Fields(fields);
            }
        }

        #endregion

        #region Fields_Region
        /// <summary>
        /// Same find-or-create pattern for the "datatypes" section; DataTypes.Remove looks for the
        /// sibling "fields" section under this same root to refuse removing a type still in use.
        /// </summary>
        public IDataTypes DataTypes
        {
            get
            {
                XmlElement datatypes = GetAndCreate(ns.DataTypes.XmlElementName);

                return new DataTypes(datatypes);
            }
        }
        #endregion //Fields Region


        #region Fileds_For_Implemented_IBT_Interfaces

        #region Formats

        /// <summary>
        /// Same find-or-create pattern for the "formats" section, returning a new Formats wrapper
        /// on each read.
        /// </summary>
        public IFormats Formats
        {
            get
            {
                XmlElement formats = GetAndCreate(ns.Formats.XmlElementName);

                return new Formats(formats);
            }
        }

        #endregion //Formats

        #endregion //Fileds_For_Implemented_IBT_interfaces


        #region BCE_methods
        /// <summary>
        /// Загружает xml из файла
        /// </summary>
        /// <param name="filename">Имя файла (с указанием полного пути)</param>
        public override void Load(string filename)
        {
            // base.Load has already replaced the document content before these checks run, so when
            // either exception is thrown the instance holds the rejected file's content.
            base.Load(filename);

            if (this.DocumentElement == null)
            {
                throw new System.ArgumentException(
                    ResourceString.Load(this, "Configuration.Errors.EmptyFile"),
                    "filename"
                    );
            }

            // Only the local name is compared, so a prefixed or namespaced "configuration" root
            // passes; the comparison is ordinal and case-sensitive.
            if (!this.DocumentElement.LocalName.Equals(Configuration.XmlElementName))
            {
                throw new System.ArgumentException(
                    ResourceString.Load(this, "Configuration.Errors.Content"),
                    "filename"
                    );
            }
        }

        /// <summary>
        /// Сохраняет xml в файл
        /// </summary>
        /// <param name="filename">Имя файла (с указанием полного пути)</param>
        public override void Save(string filename)
        {
            // Ensures that even a never-touched configuration is written with a root element and
            // id instead of an empty document.
            EnsureDocumentElement();

            // The true argument makes the writer emit the UTF-8 byte order mark at the start of
            // the file, unlike the Xml getter.
            UTF8Encoding utf8 = new UTF8Encoding(true);

            System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(filename, utf8);
            writer.Formatting = Formatting.Indented;
            // The finally block closes the writer, and with it the file, even when serialization
            // throws.
            try
            {
                base.Save(writer);
            }
            finally
            {
                writer.Close();
            }
        }

        #endregion //BCE_methods

        #region Utils


        /// <summary>
        /// Возвращает элемент xml дерева по заданному имени элемента
        /// </summary>
        /// <param name="elementName">Имя элемента</param>
        /// <returns>XmlElement</returns>
        private XmlElement GetAndCreate(string elementName)
        {
            EnsureDocumentElement();

            // "./" plus the name selects only a direct child of the root, taking the first if
            // several share the name. A missing section is created and appended after the existing
            // children; for example, GetAndCreate("formats") on a root holding only "fields"
            // appends an empty "formats" after it.
            XmlElement element = (XmlElement)DocumentElement.SelectSingleNode("./" + elementName);
            if (element == null)
            {
                element = CreateElement(elementName);
                DocumentElement.AppendChild(element);
            }
            return element;
        }

        /// <summary>
        /// Does nothing when a root exists. Otherwise it appends a "configuration" root and gives
        /// it an id attribute holding a new GUID string, so each fresh configuration gets its own
        /// id. It then reads Version once.
        /// </summary>
        private void EnsureDocumentElement()
        {
            if (DocumentElement == null)
            {
                AppendChild(CreateElement(XmlElementName));

                XmlAttribute idAttr = this.CreateAttribute(UniqueXmlElement.XmlIdName);
                idAttr.Value = Guid.NewGuid().ToString();
                DocumentElement.Attributes.Append(idAttr);

                // The local is unused; the read only runs XmlVersion.FromXmlElement against the
                // newly created root with this class's version constants.
                var version = Version;
            }
        }

        #endregion //Utils
    }
}
