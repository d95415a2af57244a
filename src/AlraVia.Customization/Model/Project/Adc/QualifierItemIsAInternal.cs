using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using AlraVia.adc.ido.util;

using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Model.Project.Adc
{
    /// <summary>
	/// Title:       QualifierItemIsA_Internal
	/// Description: This class represents a generic internal implementation of a qualifier item for a IS_A qualifier.
	/// </summary>
	/// <version>BPM.8.0.0.GA</version>
	public class QualifierItemIsAInternal : IQualifierItemInternal, XMLSerializable
	{
		private string _entityType = null;

		/// <summary>
		/// Returns no normalized qualifier.
		/// </summary>		
		public virtual IQualifierItemInternal getNormalizedQualifier()
		{
			return null;
		}
        private static ArrayList _emptyArrayList = new ArrayList();

        /// <summary>
        /// Returns the empty list because isA doesn't contain the list of parameters
        /// </summary>		
        public virtual IList getParameters()
		{
			return new ArrayList();
		}

		/// <summary>
		/// Returns empty list because isA doesn't contain properties
		/// </summary>		
		public virtual IList getProperties()
		{
			return new ArrayList();
		}

		/// <summary>
		///  Return the compare qualifiers list
		/// </summary>		
		public virtual IList getCompareQualifiers()
		{
			return null;
		}

		/// <summary>
		/// By default the constructor is prohibited.
		/// <remark>The qualifier item always needs an entity type and should be defined using the other constructor.</remark>
		/// </summary>
		protected internal QualifierItemIsAInternal()
		{
			// This constructor always throws, so every instance must be built with an entity type
			// or from an XML node.
			throw new System.ArgumentException("Tried to create a QualifierItemIsAInternal without value");
		}

		/// <summary>
		/// Constructor that uses the entity type to which the qualifier item refers to.
		/// <param name="entityType">The entity type. If entity type refers to a base type like COMPONENT, it is a descendant of a qualifier item.</param>
		/// </summary>
		public QualifierItemIsAInternal(string entityType)
		{
			_entityType = entityType;
		}

		/// <summary>
        /// Returns the entity type to which the qualifier refers to.
        /// </summary>		
        public virtual string getEntityType()
		{
			return _entityType;
		}

		/// <summary>
		/// Sets the entity type to which the qualifier refers to.
		/// <param name="_value">The entity type.</param>
		/// </summary>
		public virtual void setEntityType(string _value)
		{
			_entityType = _value;
		}
        /// <summary>
        /// Evaluates an entityType against an existing value
        /// </summary>
        public virtual bool eval(IDictionary mappings)
        {
            // The value is read from the "EntityTypeString" key of mappings. A missing key gives
            // null, which never matches.
            string entityType = (string)mappings["EntityTypeString"];
            // This is a substring test, not an equality test. For example, a supplied
            // "ProcessStep" matches an entity type of "Process".
            var matches = entityType != null && entityType.IndexOf(_entityType) > -1;
            return matches;
        }

        /// <summary>
        /// Writes to a String in a human readable format
        /// </summary>		
        public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("(isA " + _entityType + ")");
			return new string(sb.ToString().ToCharArray());
		}

		/// <summary>
		/// Returns the object in XML format
		/// </summary>		
		public virtual XmlElement toDOM(XmlDocument document)
		{
			XmlElement isa = document.CreateElement("isa");
			// A null entity type is written as an empty attribute rather than leaving the
			// attribute out.
			isa.SetAttribute("entitytype", _entityType == null ? "" : _entityType);
			return isa;
		}

		/// <summary>
		/// Fills the qualifier item from XML, reading the entitytype attribute of the node.
		/// </summary>
		/// <param name="node">The XMLnode the XSLQualifierItemObject is contained in.</param>
		public virtual void parseDOM(XmlNode node)
		{
			XmlNamedNodeMap attrs = node.Attributes;

			XmlNode n = attrs.GetNamedItem("entitytype");
			// A missing entitytype attribute leaves the current entity type unchanged.
			if (n != null)
			{
				_entityType = n.Value;
			}
		}

		/// <summary>
		/// Constructor requiring the XML document to create the object.
		/// </summary>
		/// <param name="node">The node containing the object information</param>
		public QualifierItemIsAInternal(XmlNode node)
		{
			parseDOM(node); /* parse attributes and fields */
		}
        /// <summary>
        /// This registers the "isa" tag with XMLFactory when the static fields are initialised.
        /// InitXmlTags only touches the field to force that registration to run.
        /// </summary>
        private static IDictionary<string,Type> _xmlTags = XMLFactory.addXMLTag("isa", typeof(QualifierItemIsAInternal));
        public static void InitXmlTags() {
           var init = _xmlTags; 
        }
    }
}
