/*
 * Exposes one extracted field as properties that forward to protected DRBase helpers such as
 * GetValue, GetSubnode and GetState, so every read or write goes through those helpers. The
 * derived field classes add properties for their own subnodes and hide Init to parse nested
 * elements after the base Init has run. Zone and ThisXmlNode return the inherited m_zone and
 * m_node directly.
 */
using Microsoft.VisualBasic;
using System.Runtime.CompilerServices;
using System.Xml;

namespace DrabeTix.Extraction.Result
{
    public class DField : DRBase
    {
        public string Name
        {
            get
            {
                return GetName();
            }

            set
            {
                SetName(value);
            }
        }

        public string Value
        {
            get
            {
                return GetValue();
            }

            set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// Kept in the rawvalue subnode through the generic subnode helpers, the same path SubValue
        /// offers for any name.
        /// </summary>
        public string RawValue
        {
            get
            {
                return GetSubnode("rawvalue");
            }

            set
            {
                SetSubnode("rawvalue", value);
            }
        }

        public int Confidence
        {
            get
            {
                return GetConfidence();
            }

            set
            {
                SetConfidence(value);
            }
        }

        /// <summary>
        /// Uses the DResult.ExtractionState enumeration, unlike DDocumentType.State, which is plain
        /// text.
        /// </summary>
        public DResult.ExtractionState State
        {
            get
            {
                return GetState();
            }

            set
            {
                SetState(value);
            }
        }

        public DZone Zone
        {
            get
            {
                return m_zone;
            }
        }

        public string Source
        {
            get
            {
                return GetSource();
            }

            set
            {
                SetSource(value);
            }
        }

        public string CacheUsed
        {
            get
            {
                return GetCacheUsed();
            }

            set
            {
                SetCacheUsed(value);
            }
        }

        public Microsoft.VisualBasic.Collection ValueDetails
        {
            get
            {
                return GetValueDetails();
            }
        }

        public int ValueDetailsCount
        {
            get
            {
                return GetValueDetailsCount();
            }
        }

        public Microsoft.VisualBasic.Collection CharacterDetailsLines
        {
            get
            {
                return GetCharDetailsLines();
            }
        }

        public int CharDetailsLinesCount
        {
            get
            {
                return GetCharDetailsLinesCount();
            }
        }

        public Microsoft.VisualBasic.Collection Alternatives
        {
            get
            {
                return GetAlternatives();
            }
        }

        public int AlternativesCount
        {
            get
            {
                return GetAlternativesCount();
            }
        }

        /// <summary>
        /// The only collection here with a setter; DFieldFuzzyDB and DFieldUSAddress fill it from
        /// CreateFieldsForDBAlternatives during their Init.
        /// </summary>
        public Microsoft.VisualBasic.Collection DBAlternatives
        {
            get
            {
                return GetDBAlternatives();
            }

            set
            {
                SetDBAlternatives(value);
            }
        }

        public int DBAlternativesCount
        {
            get
            {
                return GetDBAlternativesCount();
            }
        }

        /// <summary>
        /// SubValue and HasSubValue give access by element name to subnodes without a typed
        /// property; for example, SubValue("zipcode") reads the same subnode as ZipCode on the
        /// address fields.
        /// </summary>
        public string SubValue(string subfieldName)
        {
            return GetSubnode(subfieldName);
        }

        public bool HasSubValue(string subfieldName)
        {
            return HasSubnode(subfieldName);
        }

        public XmlNode ThisXmlNode
        {
            get
            {
                return m_node;
            }
        }
    }
}
