using Microsoft.VisualBasic;
using System;
using System.Xml;

namespace DrabeTix.Extraction.Result
{
    /// <summary>
    /// An extraction result document (drabetix/result): the image, the classification and the
    /// extracted index fields. The wrappers read and write the loaded XML in place, so Save and
    /// Xml give the document with every change made through them.
    /// </summary>
    public class DResult
    {
        public enum ExtractionState
        {
            StateNone,
            Ok,
            NotSure,
            NotDef,
            NotDet,
            Corrected,
            ValueRuledOut,
            HeaderLine,
            VatLine,
            CarryOver,
            FooterLine,
            Surplus,
            SkippSum,
            SkippLine,
            MultiLine,
            Subsum,
            TextLine,
            Subheading,
            Sum
        }

        public enum InvoiceTotalGroupType
        {
            Total,
            Vat,
            Discount
        }

        private XmlDocument m_doc;
        private XmlNode m_node;
        private DImage m_image;
        private DClassify m_classify;
        private Microsoft.VisualBasic.Collection m_fields = new Microsoft.VisualBasic.Collection();

        public void LoadXml(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            Init(doc);
        }

        public void LoadXml(XmlDocument doc)
        {
            Init(doc);
        }

        public void Load(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            Init(doc);
        }

        public void Save(string fileName)
        {
            m_doc.Save(fileName);
        }

        public string Xml
        {
            get { return m_doc.OuterXml; }
        }

        /// <summary>
        /// The drabetix/result element.
        /// </summary>
        public XmlNode ThisXmlNode
        {
            get { return m_node; }
        }

        public DImage Image
        {
            get { return m_image; }
        }

        public DClassify Classify
        {
            get { return m_classify; }
        }

        /// <summary>
        /// The index fields: the children of result/index that carry a state, in document order.
        /// </summary>
        public Microsoft.VisualBasic.Collection Fields
        {
            get { return m_fields; }
        }

        public int FieldCount
        {
            get { return m_fields.Count; }
        }

        /// <summary>
        /// One-based, as the Fields collection.
        /// </summary>
        public DField GetFieldByIndex(int index)
        {
            return (DField)m_fields[index];
        }

        /// <summary>
        /// Nothing when no field has that name.
        /// </summary>
        public DField GetFieldByName(string name)
        {
            foreach (DField field in m_fields)
            {
                if (field.Name == name)
                {
                    return field;
                }
            }
            return null;
        }

        private void Init(XmlDocument doc)
        {
            m_doc = doc;
            // The wrappers create their new elements from this document.
            DRCommon.g_domNode = doc;
            m_node = doc.SelectSingleNode("/drabetix/result");
            if (m_node == null)
            {
                throw new XmlException("Not an extraction result: drabetix/result is missing.");
            }
            XmlNode node = m_node.SelectSingleNode("image");
            m_image = node == null ? null : new DImage(node);
            node = m_node.SelectSingleNode("classify");
            m_classify = node == null ? null : new DClassify(node);
            m_fields = new Microsoft.VisualBasic.Collection();
            foreach (XmlNode n in m_node.SelectNodes("index/*[state]"))
            {
                m_fields.Add(DRCommon.CreateField(n, null));
            }
        }

        /// <summary>
        /// The state as stored in a result: the state's name in lower case, "none" for StateNone.
        /// </summary>
        public static string StateEquateToString(ExtractionState state)
        {
            return state == ExtractionState.StateNone ? "none" : state.ToString().ToLowerInvariant();
        }

        /// <summary>
        /// Text that names no state reads as StateNone.
        /// </summary>
        public static ExtractionState StateStringToEquate(string state)
        {
            ExtractionState result;
            if (string.IsNullOrEmpty(state) || !Enum.TryParse(state.Trim(), true, out result))
            {
                return ExtractionState.StateNone;
            }
            return result;
        }
    }
}
