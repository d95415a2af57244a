/*
 * Represents one document type read from a typelink node of a document class. Init keeps the name
 * after its last dot, loads the type's own index fields, then merges them with the owning class's
 * index fields. IndexFieldsDocType returns only the type's own fields. IndexFields returns the
 * merged list: type fields first, then class fields whose names no type field uses. The class's
 * index fields must therefore be loaded before Init runs.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Xml;
using Microsoft.VisualBasic;

namespace DrabeTix.Runtime.Design.Ipx
{
    public class DocumentType
    {
        private string m_name;
        private Fields m_indexFields;
        /// <summary>
        /// Filled once by MergeIndexFields and never cleared.
        /// </summary>
        private Fields m_allIndexFields;
        private DocumentClass m_docClass;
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
                return m_allIndexFields;
            }
        }

        public Fields IndexFieldsDocType
        {
            get
            {
                return m_indexFields;
            }
        }

        public DocumentClass DocumentClass
        {
            get
            {
                return m_docClass;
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

        internal void Init(XmlNode typelinkNode, DocumentClass docClass)
        {
            int lastIndex;
            m_errorMessages.Clear();
            // Must be set before SetIndexFields, because MergeIndexFields reads the class's
            // IndexFields through this reference.
            m_docClass = docClass;
            m_name = typelinkNode.SelectSingleNode("name").InnerText;
            // Example: "Sales.Invoice" becomes "Invoice". A name without a dot is kept whole, and
            // a trailing dot leaves an empty name.
            lastIndex = m_name.LastIndexOf(".");
            if (lastIndex != -1)
            {
                m_name = m_name.Substring(lastIndex + 1);
            }

            this.SetIndexFields(typelinkNode);
        }

        private void SetIndexFields(XmlNode typeNode)
        {
            XmlNodeList idxFields = typeNode.SelectNodes(".//index/*");
            Field indexField;

            foreach (XmlNode fieldNode in idxFields)
            {
                indexField = Field.Init(fieldNode, ref m_errorMessages, m_name);
                // Within this type, the first field with a given name wins.
                if (IndexFieldExists(indexField.Name) == false)
                {
                    m_indexFields.Add(indexField);
                }
            }

            this.MergeIndexFields();
        }

        private bool IndexFieldExists(string fldname)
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

        public DocumentType()
        {
            m_indexFields = new Fields();
            m_allIndexFields = new Fields();
            m_errorMessages = new ArrayList();
            m_name = "";
        }

        private void MergeIndexFields()
        {
            Field idxField;

            foreach (Field doctypeIndexField in m_indexFields)
            {
                idxField = doctypeIndexField;
                m_allIndexFields.Add(idxField);
            }

            foreach (Field classIndexField in m_docClass.IndexFields)
            {
                idxField = classIndexField;
                // Compares only against the type's own fields. With type field Date and class
                // fields Date and Customer, the merged list is the type's Date, then Customer.
                if (this.IndexFieldExists(idxField.Name) == false)
                {
                    m_allIndexFields.Add(idxField);
                }
            }
        }
    }
}
