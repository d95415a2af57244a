/*
 * Builds a document class from an XML class node: Init reads the name child, loads index fields
 * from index elements, then creates one DocumentType per typelink child. Index fields load before
 * document types because each DocumentType merges the class's index fields while it initializes.
 * Duplicate field and type names are dropped by ordinal, case-sensitive comparison, and the first
 * one seen is kept. Field.Init gets the error list by reference, and Init empties that list when
 * it starts.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using System.Xml;

namespace DrabeTix.Runtime.Design.Ipx
{
    public class DocumentClass
    {
        private DocumentTypes m_documentTypes;
        private Fields m_indexFields;
        private string m_name;
        private object m_tag;
        private ArrayList m_errorMessages;

        public override string ToString()
        {
            return m_name;
        }

        public string Name
        {
            get
            {
                return m_name;
            }
        }

        public DocumentTypes DocumentTypes
        {
            get
            {
                return m_documentTypes;
            }
        }

        /// <summary>
        /// Returns the first type whose name matches exactly by ordinal comparison, or null if none
        /// does. IndexerName exposes the indexer as DocumentType to other .NET languages.
        /// </summary>
        [IndexerName("DocumentType")]
        public DocumentType this[string name]
        {
            get
            {
                foreach (DocumentType docType in m_documentTypes)
                {
                    if (string.CompareOrdinal(docType.Name, name) == 0)
                    {
                        return docType;
                    }
                }

                return null;
            }
        }

        public ArrayList GetErrorMessages
        {
            get
            {
                return m_errorMessages;
            }
        }

        public Fields IndexFields
        {
            get
            {
                return m_indexFields;
            }
        }

        public object Tag
        {
            get
            {
                return m_tag;
            }
            set
            {
                m_tag = value;
            }
        }

        /// <summary>
        /// Only the error list is reset. Fields and types from an earlier call stay, and a later
        /// call adds only names not already present.
        /// </summary>
        internal void Init(XmlNode classNode)
        {
            m_errorMessages.Clear();
            // A class node without a name child makes SelectSingleNode return null, so this line
            // throws.
            m_name = classNode.SelectSingleNode("name").InnerText;

            // Must run before SetDocTypes. DocumentType.Init copies IndexFields into each type's
            // merged list, so types built earlier would miss the class fields.
            this.SetIndexFields(classNode);
            this.SetDocTypes(classNode);
        }

        private void SetDocTypes(XmlNode classNode)
        {
            XmlNodeList docTypeNodes = classNode.SelectNodes("typelink");
            DocumentType docType;

            foreach (XmlNode typelinkNode in docTypeNodes)
            {
                docType = new DocumentType();
                docType.Init(typelinkNode, this);
                // Names are compared after DocumentType.Init strips everything up to the last dot.
                // Typelinks named A.Invoice and B.Invoice therefore keep only the first.
                if (DocTypeExists(docType.Name) == false)
                {
                    m_documentTypes.Add(docType);
                }
            }
        }

        private bool DocTypeExists(string dtname)
        {
            foreach (DocumentType dType in m_documentTypes)
            {
                if (string.CompareOrdinal(dType.Name, dtname) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        private void SetIndexFields(XmlNode classNode)
        {
            // Selects every child element of any index element at any depth below the class node.
            XmlNodeList idxFields = classNode.SelectNodes(".//index/*");
            Field indexField;

            foreach (XmlNode fieldNode in idxFields)
            {
                indexField = Field.Init(fieldNode, ref m_errorMessages, m_name);
                // A null result ends the whole loop, so fields after it are not loaded, while
                // fields already added stay.
                if (indexField == null)
                {
                    return;
                }
                else
                {
                    if (IndexFieldExists(indexField.Name) == false)
                    {
                        m_indexFields.Add(indexField);
                    }
                }
            }
        }

        public bool IndexFieldExists(string fldname)
        {
            foreach (Field idxField in m_indexFields)
            {
                if (string.CompareOrdinal(idxField.Name, fldname) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        public Field GetIndexField(string fldname)
        {
            foreach (Field idxField in m_indexFields)
            {
                if (string.CompareOrdinal(idxField.Name, fldname) == 0)
                {
                    return idxField;
                }
            }

            return null;
        }

        public DocumentClass()
        {
            m_documentTypes = new DocumentTypes();
            m_errorMessages = new ArrayList();
            m_indexFields = new Fields();
            m_name = "";
        }
    }
}
