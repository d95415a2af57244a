using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using AlraVia.adc.ido.util;

namespace AlraVia.Customization.Model.Project.Adc
{
	/**
	 * This class represents a logical and.
	 */
	public class QualifierItemAndInternal : IQualifierItemInternal, XMLSerializable
	{
		//
		// Constructors
		//
		/** create an empty and */
		public QualifierItemAndInternal()
		{
			_qualifiers = new ArrayList();
		} // constructor()
		/** create a qualifier specifing a list of other qualifiers */
		public QualifierItemAndInternal(IList qualifiers)
		{
			// The given list is copied, so later changes to it do not affect this qualifier.
			_qualifiers = new ArrayList(qualifiers);
		} // constructor()

		//
		// IQualifierItemInternal
		//
		/** adds a qualifier to related to this object */
		public virtual void addQualifier(IQualifierItemInternal qualifier)
		{
			_qualifiers.Add(qualifier);
		} // addQualifier()
		/** adds a list of qualifiers (QualifierItemInternal's) related to this object */
		public virtual void addQualifier(IList qualifiers)
		{
			_qualifiers.AddRange(qualifiers);
		} // addQualifier()
		/** removes a qualifier (QualifierItemInternal) related to this object */
		public virtual void removeQualifier(IQualifierItemInternal qualifier)
		{
			int index;

			// Removes every occurrence, not just the first, since the same qualifier may have been
			// added more than once.
			while (-1 < (index = _qualifiers.IndexOf(qualifier)))
			{
				_qualifiers.RemoveAt(index);
			} // while
		} // removeQualifier()
		/** retrieves the list of qualifiers related to this object */
		public virtual IList getQualifierList()
		{
			// Returns the live list, so callers' edits change this qualifier directly.
			return _qualifiers;
		} // getQualifierList()
		/** retrieve a list iterator of QualifierItemInternal's */
		public virtual IEnumerator getQualifierIterator()
		{
			return _qualifiers.GetEnumerator();
		} // getQualifierIterator()
		/** get normalized qualifier */
		public virtual IQualifierItemInternal getNormalizedQualifier()
		{
			return null;
		} // getNormalizedQualifier()
		/** returns a list of all parameters used by this qualifier item */
		public virtual IList getParameters()
		{
			// Parameters are merged in child order, and only the first one with each identifier is
			// kept. A child returning null contributes nothing.
			Hashtable identifiersInList = new Hashtable();
			ArrayList resParameters     = new ArrayList();
			IEnumerator qualIter        = _qualifiers.GetEnumerator();

			while (qualIter.MoveNext())
			{
				IQualifierItemInternal qual = (IQualifierItemInternal)qualIter.Current;
				IList parList               = qual.getParameters();

				if (parList != null)
				{
					// Every element is cast to QualifierParameterInternal, so a child returning
					// any other type makes this throw.
					foreach (QualifierParameterInternal parameter in parList)
					{
						if (!identifiersInList.Contains(parameter.getIdentifier()))
						{
							resParameters.Add(parameter);
							identifiersInList.Add(parameter.getIdentifier(), parameter);
						} // if
					} // foreach
				} // if
			} // while
			return resParameters;
		} // getParameters()
		/** returns a list of all compare values used by this qualifier item */
		public virtual IList getProperties()
		{
			// Same merge as getParameters, keyed by property identifier.
			Hashtable identifiersInList = new Hashtable();
			ArrayList resProperties     = new ArrayList();
			IEnumerator qualIter        = _qualifiers.GetEnumerator();

			while (qualIter.MoveNext())
			{
				IQualifierItemInternal qual = (IQualifierItemInternal)qualIter.Current;
				IList proList               = qual.getProperties();

				if (proList != null)
				{
					foreach (QualifierPropertyInternal property in proList)
					{
						if (!identifiersInList.Contains(property.getIdentifier()))
						{
							resProperties.Add(property);
							identifiersInList.Add(property.getIdentifier(), property);
						} // if
					} // foreach
				} // if
			} // while
			return resProperties;
		} // getProperties()
		/** returns a list of all compare value object with no identifier, value are not normalized */
		public virtual IList getCompareQualifiers()
		{
			return null;
		} // getCompareQualifiers()
		/** evaluates the qualifier, every contained qualifier is evaluated with the given mappings */
		public virtual bool eval(IDictionary mappings)
		{
			bool result = true; // dafault for AND
			IEnumerator qualIter = _qualifiers.GetEnumerator();
			while (qualIter.MoveNext())
			{
				IQualifierItemInternal qual = (IQualifierItemInternal)qualIter.Current;
				// The non-short-circuit & evaluates every child even once the result is false, so
				// all of them see the mappings.
				result = (result & qual.eval(mappings));
			} // while

			return result;
		} // eval()

		//
		// Methods
		//
		/** return the and qualifier as a string */
		public override string ToString()
		{
			System.Text.StringBuilder buffer = new System.Text.StringBuilder();
			IEnumerator iter = _qualifiers.GetEnumerator();

			// Two children A and B print as "(A AND B)"; a single child prints as "(A)".
			if (iter.MoveNext())
			{
				buffer.Append("(");
				buffer.Append(iter.Current);

				while (iter.MoveNext())
				{
					buffer.Append(" AND ");
					buffer.Append(iter.Current);
				} // while

				buffer.Append(")");
			} // if

			return new string(buffer.ToString().ToCharArray());
		} // toString()

		//
		// XMLSerializable
		//
		/** create a XML element for this class, the XML element is newly created in the given document */
		public virtual XmlElement toDOM(XmlDocument document)
		{
			const string TAG = "and";
			XmlElement resNode = document.CreateElement(TAG);

			IEnumerator iter = _qualifiers.GetEnumerator();
			while (iter.MoveNext())
			{
				// Each child must implement XMLSerializable or the cast throws; children that
				// yield a null element are left out.
				XMLSerializable parameter = (XMLSerializable)iter.Current;
				XmlElement paraElem = parameter.toDOM(document);

				if (paraElem != null)
				{
					resNode.AppendChild(paraElem);
				} // if
			} // while

			return resNode;
		} // ToDOM()
		/** initialize the object with a XML element of this class */
		public virtual void parseDOM(XmlNode node)
		{
			// Parsing replaces the current children instead of adding to them.
			if (_qualifiers != null)
				_qualifiers.Clear();

			// get all child elements of the node and create objects for them, redirect the request to the XMLFactory
			XmlNodeList xmlQuals = node.ChildNodes;

			if (xmlQuals != null)
			{
				for (int j = 0; j < xmlQuals.Count; j++)
				{
					XmlNode xmlQualifier = xmlQuals.Item(j);
					// Child nodes the factory does not recognise come back null and are skipped.
					object obj           = XMLFactory.createFromNode(xmlQualifier);

					if (obj != null)
					{
						_qualifiers.Add(obj);
					} // if
				} // for
			} // if
		} // parseDOM()
		/// <summary>
		/// Chains to the default constructor so the list exists before parseDOM fills it.
		/// </summary>
		public QualifierItemAndInternal(XmlNode node)
			: this()
		{
			parseDOM(node);
		} // constructor()
		/** init the xml-tags for the factory */
		public static void InitXmlTags()
		{
			// to init the static part of the class
			IDictionary<string, Type> dummy = _xmlTags;
		} // initXmlTags()
		//
		// static fields
		//
		private static IDictionary<string, Type> _xmlTags = XMLFactory.addXMLTag("and", typeof(QualifierItemAndInternal));

		//
		// fields
		//
		/**
		 * a list to hold the actual qualifiers.
		 */
		private ArrayList _qualifiers;
	} // QualifierItemAndInternal
} // AlraVia.Customization.Model.Project.Adc
