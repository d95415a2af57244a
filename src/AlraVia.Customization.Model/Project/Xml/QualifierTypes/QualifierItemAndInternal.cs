/*
 * Combines a list of qualifiers with logical AND. eval is true only when every child evaluates to
 * true, and an empty list evaluates to true. The same list feeds the merged parameter and property
 * lists, the "(a AND b)" text form, and the XML form, an "and" element with one child per
 * qualifier. Parsing builds the children through XMLFactory, and the static _xmlTags initializer
 * registers this type for the "and" tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{

    public class QualifierItemAndInternal : IQualifierItemInternal, XMLSerializable
    {
        public QualifierItemAndInternal()
        {
            _qualifiers = new ArrayList();
        }

        /// <summary>
        /// Copies the given list, so later changes to it do not affect this qualifier.
        /// </summary>
        public QualifierItemAndInternal(IList qualifiers)
        {
            _qualifiers = new ArrayList(qualifiers);
        }

        private ArrayList _qualifiers;

        public virtual void addQualifier(IQualifierItemInternal qualifier)
        {
            _qualifiers.Add(qualifier);
        }

        public virtual void addQualifier(IList qualifiers)
        {
            _qualifiers.AddRange(qualifiers);
        }

        /// <summary>
        /// Removes every occurrence, not only the first.
        /// </summary>
        public virtual void removeQualifier(IQualifierItemInternal qualifier)
        {
            int pos;
            while (-1 < (pos = _qualifiers.IndexOf(qualifier)))
            {
                _qualifiers.RemoveAt(pos);
            }
        }

        /// <summary>
        /// Returns the internal list itself, so changes made through it change this qualifier.
        /// </summary>
        public virtual System.Collections.IList getQualifierList()
        {
            return _qualifiers;
        }


		public virtual System.Collections.IEnumerator getQualifierIterator()
        {
			return _qualifiers.GetEnumerator();
		}


		public virtual IQualifierItemInternal getNormalizedQualifier()
        {
				return null;
		}


		/// <summary>
		/// Collects the parameters of all children. For each identifier it keeps the first one
		/// seen, in order of first appearance, and skips children that return null. getProperties
		/// does the same for properties.
		/// </summary>
		public virtual System.Collections.IList getParameters()
        {
			Hashtable htm = new Hashtable();
			ArrayList arr = new ArrayList();
			foreach (IQualifierItemInternal qualifier in _qualifiers)
            {
				IList paramTmp = qualifier.getParameters();
				if (paramTmp != null)
                {
					foreach (QualifierParameterInternal qpi in paramTmp)
                    {
						if (!htm.Contains(qpi.getIdentifier()))
						{
							arr.Add(qpi);
							htm.Add(qpi.getIdentifier(), qpi);
						}
					}
				}
			}
			return arr;
		}


		public virtual System.Collections.IList getProperties()
        {
			Hashtable htm = new Hashtable();
			ArrayList arr = new ArrayList();
			foreach (IQualifierItemInternal qualifier in _qualifiers)
            {
				IList propTmp = qualifier.getProperties();
				if (propTmp != null)
                {
					foreach (QualifierPropertyInternal qpi in propTmp)
                    {
						if (!htm.Contains(qpi.getIdentifier()))
						{
							arr.Add(qpi);
							htm.Add(qpi.getIdentifier(), qpi);
						}
					}
				}
			}
			return arr;
		}


		public virtual System.Collections.IList getCompareQualifiers()
        {
			return null;
		}


		public virtual bool eval(IDictionary mappings)
        {
			bool retBool = true;
			System.Collections.IEnumerator iter = _qualifiers.GetEnumerator();
			while (iter.MoveNext())
            {
				IQualifierItemInternal tmpqi = (IQualifierItemInternal)iter.Current;
				// &= is used rather than && so every child's eval runs, even after one has
				// returned false.
				retBool &= tmpqi.eval(mappings);
			}
			return retBool;
		}


		/// <summary>
		/// Produces "" for no children, "(a)" for one and "(a AND b)" for two, using each child's
		/// own ToString.
		/// </summary>
		public override string ToString()
        {
			StringBuilder ret = new StringBuilder();
			IEnumerator iter = _qualifiers.GetEnumerator();
			if (iter.MoveNext())
            {
				ret.Append("(");
				ret.Append(iter.Current);
				while (iter.MoveNext())
                {
					ret.Append(" AND ");
					ret.Append(iter.Current);
				}
				ret.Append(")");
			}
			return new string(ret.ToString().ToCharArray());
		}

		// - - - XMLSerializable - - -

		public virtual XmlElement toDOM(XmlDocument document)
        {
			XmlElement and = document.CreateElement("and");
			IEnumerator iter = _qualifiers.GetEnumerator();
			while (iter.MoveNext())
            {
				XMLSerializable qual = (XMLSerializable)iter.Current;
				XmlElement qualNode = qual.toDOM(document);
				if (qualNode != null)
                {
					and.AppendChild(qualNode);
				}
			}
			return and;
		}

		/// <summary>
		/// Replaces the current children with those built from node's child nodes; a child for
		/// which XMLFactory returns null is skipped.
		/// </summary>
		public virtual void parseDOM(XmlNode node)
        {
			if (_qualifiers != null)
				_qualifiers.Clear();
			XmlNodeList children = node.ChildNodes;
			if (children != null)
            {
				for (int pos = 0; pos < children.Count; pos++)
                {
					XmlNode child = children.Item(pos);
					object qual = XMLFactory.createFromNode(child);
					if (qual != null)
					{
						_qualifiers.Add(qual);
					}
				}
			}
		}

		public QualifierItemAndInternal(XmlNode node)
            : this()
        {
			parseDOM(node);
		}

        // static XML support

        public static void InitXmlTags()
        {
            // Reading _xmlTags forces the static initializer to run, which registers this class
            // with XMLFactory for the "and" tag.
            var dummy = _xmlTags;
        }

        private static IDictionary<string, System.Type> _xmlTags =
            XMLFactory.addXMLTag("and", typeof(QualifierItemAndInternal));

    } // End class

} // End namespace
