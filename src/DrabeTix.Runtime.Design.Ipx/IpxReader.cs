using System.Collections;
using System.Xml;

namespace DrabeTix.Runtime.Design.Ipx
{
    /// <summary>
    /// Summary description for IpxReader.
    /// </summary>
    public class IpxReader
    {
        private DocumentClasses m_classes;
        private ArrayList m_ErrorList;
        private string m_fileName;

        /// <summary>
        /// contructor
        /// initializes a new DocumentClass and a new arraylist for errors
        /// </summary>
        public IpxReader() : base()
        {
            // The collections are made once and cleared on each read, so references taken earlier
            // see the new contents.
            m_classes = new DocumentClasses();
            m_ErrorList = new ArrayList();
        }

        /// <summary>
        /// Gets the List of Document Classes
        /// </summary>
        public DocumentClasses DocumentClasses
        {
            get
            {
                return m_classes;
            }
        }

        /// <summary>
        /// Gets all Documenttypes from all Document classes
        /// </summary>
        public DocumentTypes DocumentTypes
        {
            get
            {
                // Built fresh on each get, so repeated lookups in get_DocumentType redo the whole
                // walk.
                DocumentTypes DocTypes = new DocumentTypes();
                foreach (DocumentClass Dclass in m_classes)
                {
                    foreach (DocumentType Dtype in Dclass.DocumentTypes)
                    {
                        DocTypes.Add(Dtype);
                    }
                }

                return DocTypes;
            }
        }

        /// <summary>
        /// Accessor to the documentclass with a special name
        /// </summary>
        public DocumentClass this[string name]
        {
            get
            {
                foreach (DocumentClass dClass_local in m_classes)
                {
                    if (dClass_local.Name == name)
                    {
                        // The first class with a matching name wins; the match is case sensitive.
                        return dClass_local;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// The document class of the name, as the indexer gives it (the form its callers call).
        /// </summary>
        public DocumentClass get_DocumentClass(string name)
        {
            return this[name];
        }

        /// <summary>
        /// Accessor to the DocumentType with a special name
        /// </summary>
        public DocumentType get_DocumentType(string name)
        {
            foreach (DocumentType docType_local in DocumentTypes)
            {
                if (docType_local.Name == name)
                {
                    // Types are searched across all classes in class order, so with duplicate
                    // names the first class wins.
                    return docType_local;
                }
            }

            return null;
        }

        /// <summary>
        /// Check if there were any errors while parsing
        /// </summary>
        public int HasErrors
        {
            get
            {
                int errorCount = 0;

                foreach (DocumentClass dClass_local in m_classes)
                {
                    // Counts only the messages held by the classes; checked makes an overflowing
                    // sum throw rather than wrap.
                    errorCount = checked(errorCount + dClass_local.GetErrorMessages.Count);
                }

                return errorCount;
            }
        }

        /// <summary>
        /// Returns a list verbose list of error messages
        /// </summary>
        public ArrayList GetErrors
        {
            get
            {
                ArrayList errors = new ArrayList();
                foreach (DocumentClass dClass_local in m_classes)
                {
                    // Collects the same messages that HasErrors counts, class by class in class
                    // order.
                    errors.AddRange(dClass_local.GetErrorMessages);
                }
                return errors;
            }
        }

        /// <summary>
        /// Parse the given file
        /// </summary>
        /// <param name="ipxFilename">the file to be parsed</param>
        /// <remarks>
        /// There are no checks on existance of the file
        /// </remarks>
        public void read(string ipxFilename)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external entities and DTDs referenced by the file are not fetched.
            xmlDoc.XmlResolver = null;
            // Clearing first means a second read replaces the earlier results instead of adding to
            // them.
            m_classes.Clear();
            m_ErrorList.Clear();

            m_fileName = ipxFilename;
            // A missing or malformed file throws from here, after the old results have already
            // been cleared.
            xmlDoc.Load(ipxFilename);
            // Only class elements directly under the root drabetixsetup element are read.
            XmlNodeList classNodes = xmlDoc.SelectNodes("/drabetixsetup/class");
            if (classNodes != null)
            {
                this.readClasses(classNodes);
            }
        }

        /// <summary>
        /// Depth search for all document classes
        /// </summary>
        /// <param name="classNodes">XmlNodeList with all document classes</param>
        private void readClasses(XmlNodeList classNodes)
        {
            DocumentClass unknownClass = null;
            foreach (XmlNode classNode in classNodes)
            {
                DocumentClass documentClass = new DocumentClass();
                documentClass.Init(classNode);
                // Only these two spellings count as the unknown class; if several match, the last
                // one is kept and the others are dropped.
                if (documentClass.Name == "Unknown" || documentClass.Name == "unknown")
                {
                    unknownClass = documentClass;
                }
                else
                {
                    m_classes.Add(documentClass);
                }
            }

            if (unknownClass != null)
            {
                // Added after all the other classes, so the unknown class always comes last in the
                // list.
                m_classes.Add(unknownClass);
            }
        }
    }
}
