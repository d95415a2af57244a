/*
 * Represents a qualifier type backed by an XML node of the project. It holds a main qualifier item
 * tree and an optional full-text qualifier item, and keeps both in step with the node's query
 * element. The setters rewrite the matching part of the DOM, set IsModified and fire a change
 * event. parseDOM goes the other way: it hands the where and full-text subtrees to
 * XMLFactory.createFromNode, which builds objects from the tags registered through the static
 * _xmlTags initializer. ProjectChangedHandler reacts to an id rename on a property type or entity
 * type by walking the qualifier tree with a Modifier, then re-sets the qualifier so the where
 * element is regenerated.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Collections;

using AlraVia.Customization.Lib.Util;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.Project;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
	/// <summary>
	/// Qualifier type backed by an XML node of the project.
	/// </summary>
	public class QualifierTypeInternal : TypeInternal, IQualifierTypeInternal, IQualifierItemInternal
	{
		/// <summary>
		/// Root of the main qualifier tree; null until setQualifier or parseDOM supplies one.
		/// </summary>
		private IQualifierItemInternal _qualifierItem = null;
		/// <summary>
		/// Optional full-text item, kept apart from the main tree and serialized as a sibling of
		/// the where element.
		/// </summary>
		private QualifierItemFullTextInternal _ftQualifierItem = null;
		/// <summary>
		/// Shared by every instance; getEntityType returns this static value whatever was passed to
		/// setEntityType.
		/// </summary>
		public static DataDict.IEntityType myEntityType = null;

		#region Constructors
		public QualifierTypeInternal(IIdoModel idoModel, ProjectObjectInfo projectObjectInfo, IBaseProjectObject projectXml, object[] idValues)
			: this(idoModel, projectObjectInfo, projectXml)
		{
			this.IdValues = idValues;
			this.IsNewlyCreated = true;
			this.SetXmlNode(this.toDOM(this.ProjectXml.XmlDocument));
			this.IsModified = false;	// reset the flag
		}

		/// <summary>
		/// Adopts the node already held by the property set instead of generating a new one.
		/// </summary>
		public QualifierTypeInternal(IIdoModel idoModel, ProjectObjectInfo projectObjectInfo, IBaseProjectObject projectXml, XmlPropertySet xmlPropertySet)
			: this(idoModel, projectObjectInfo, projectXml)
		{
			this.SetXmlNode(xmlPropertySet.XmlNode);
			this.IsModified = false;	// reset the flag
		}

		/// <summary>
		/// Common target of the other constructors; it applies the shared static entity type.
		/// </summary>
		public QualifierTypeInternal(IIdoModel idoModel, ProjectObjectInfo projectObjectInfo, IBaseProjectObject projectXml)
			: base(idoModel, projectObjectInfo, projectXml)
		{
			setEntityType(myEntityType);
		}
		#endregion

		#region Implementation of DataDict.ITypeType
		/// <summary>
		/// The identifier is the Qualifier name
		/// </summary>
		/// <value></value>
		public override string Identifier
        {
			get { return getIdentifier(); }
			set { setIdentifier(value); }
		}

		public virtual DataDict.IEntityType EntityType
		{
			get { return getEntityType(); }
		}

		/// <summary>
		/// Overridden so the entity type always comes from the static field and not from
		/// per-instance state.
		/// </summary>
		public override DataDict.IEntityType getEntityType()
		{
			return myEntityType;
		}
		#endregion

		#region IQualifier
		/// <summary>
		/// </summary>
		public virtual IQualifierItemInternal getQualifier()
		{
			return _qualifierItem;
		}
		/// <summary>
		/// </summary>
		public virtual void setQualifier(IQualifierItemInternal val)
		{
			this._qualifierItem = val;
			// The Subtype property is set before the DOM update, so it is part of the state this
			// call marks as modified.
			setProperty("Subtype", "Qualifier");

			// update the DOM
			XmlNode node = this.GetXmlNode();
			if (node != null)
			{
				XmlDocument doc = node.OwnerDocument;
				// Creates query and then where if they are missing, so a node without them still
				// ends up with both.
				XmlNode queryNode = node.GetCreateChildElement(ImplConstants.XmlTagQuery);
				XmlNode whereNode = queryNode.GetCreateChildElement(ImplConstants.XmlTagWhere);
				// Clears where first so that repeated calls leave a single item. A null value, or
				// one that is not XMLSerializable, leaves where empty.
				whereNode.RemoveAll();

				if ( this._qualifierItem is XMLSerializable)
				{
					XmlNode childNode = ((XMLSerializable)(_qualifierItem)).toDOM(doc);
					whereNode.AppendChild(childNode);
				}
			}

			// The flag is set and the event fired even when there is no backing node.
			this.IsModified = true;
			FirePropertyChangedEvent(this, ImplConstants.PrjPtObjectChanged, _qualifierItem);
		}

		/// <summary>
		/// </summary>
		public virtual QualifierItemFullTextInternal getFulltextQualifier()
		{
			return _ftQualifierItem;
		}
		/// <summary>
		/// </summary>
		public virtual void setFulltextQualifier(QualifierItemFullTextInternal val)
		{
			this._ftQualifierItem = val;

			// update the DOM
			XmlNode doctypeNode = this.GetXmlNode();
			// A non-null value first removes any existing full-text element under query, so
			// repeated calls replace it instead of accumulating copies.
			if (this._ftQualifierItem != null)
			{
				XmlNode queryNode = doctypeNode.GetCreateChildElement(ImplConstants.XmlTagQuery);
				queryNode.RemoveChildElement(ImplConstants.XmlTagFulltext);

				XmlDocument doc = doctypeNode.OwnerDocument;
				XmlNode whereNode = ((XMLSerializable)this._ftQualifierItem).toDOM(doc);

				queryNode.AppendChild(whereNode);
			}
			else
			{
				// Clearing does not create a query element; it only removes full text where a
				// query element already exists.
				XmlNode queryNode = doctypeNode.GetChildElement(ImplConstants.XmlTagQuery);
				if (queryNode != null)
				{
					queryNode.RemoveChildElement(ImplConstants.XmlTagFulltext);
				}
			}

			this.IsModified = true;
			FirePropertyChangedEvent(this, ImplConstants.PrjPtObjectChanged, this._ftQualifierItem);
		}

		/// <summary>
		/// The ExternalRecordType identifier if this is an external qualifier type. Return "" is not set else the identifier
		/// </summary>
		private string _externalRecordTypeIdentifier = "";
		/// <summary>
		/// Returns the empty string when no external record type has been set or parsed.
		/// </summary>
		public string getExternalRecordTypeIdentifier()
		{
			return _externalRecordTypeIdentifier;
		}

		public void setExternalRecordTypeIdentifier(string externalRecordTypeIdentifier)
		{
			// An unchanged value is skipped. The field is only updated when a node exists, so with
			// no node the call changes nothing.
			if (this._externalRecordTypeIdentifier != externalRecordTypeIdentifier)
			{
				// update the DOM
				XmlNode doctypeNode = this.GetXmlNode();
				if (doctypeNode != null)
				{
					XmlDocument doc = doctypeNode.OwnerDocument;
					// Create the ExternalRecordType reference
					XmlNode extRef = doctypeNode.GetCreateChildElement(ImplConstants.XmlExternalRecordTypeRef);
					extRef.SetAttributeValue(ImplConstants.XmlAttIdentifier, externalRecordTypeIdentifier);

					this._externalRecordTypeIdentifier = externalRecordTypeIdentifier;
					this.IsModified = true;
				}
			}
		}
		#endregion

		/// <summary>
		/// Plain flag; nothing in this class reads or sets it.
		/// </summary>
		private bool hasError = false;
		public bool HasError
		{
			get { return this.hasError; }
			set { this.hasError = value;}
		}



		#region IQualifierItemInternal
		/// <summary>
		/// Returns the normalized/unaliased Qualifier
		/// </summary>
		public virtual IQualifierItemInternal getNormalizedQualifier()
		{
			return this._qualifierItem.getNormalizedQualifier();
		}
		/// <summary>
		/// Return all parameters used in the Qualifier
		/// </summary>
		public virtual IList getParameters()
		{
			// Concatenates the main items first, then the full-text ones. For example, 2 main
			// parameters and 1 full-text parameter give a 3-element list in that order; if both
			// items are null the list is empty.
			ArrayList allParams = new ArrayList();

			if (this._qualifierItem != null)
			{
				allParams.AddRange(this._qualifierItem.getParameters());
			}
			if (this._ftQualifierItem != null)
			{
				allParams.AddRange(this._ftQualifierItem.getParameters());
			}
			return allParams;
		}
		/// <summary>
		/// Return the PropertyId or NonStorableAttributeType 
		/// </summary>
		public virtual IList getProperties()
		{
			ArrayList allTypes = new ArrayList();

			if (this._qualifierItem != null)
			{
				allTypes.AddRange(this._qualifierItem.getProperties());
			}
			if (this._ftQualifierItem != null)
			{
				allTypes.AddRange(this._ftQualifierItem.getProperties());
			}
			return allTypes;
		}
		/// <summary>
		/// </summary>
		public virtual IList getCompareQualifiers()
		{
			// Only the main tree is consulted here and in eval; the full-text item plays no part.
			IList allCompareQ = this._qualifierItem.getCompareQualifiers();
			return allCompareQ;
		}
		/// <summary>
		///		Evalute the Qualifier with the mappings 
		///		(key=QualifierParameterInternal, value=value)
		///		All parameters used in the Qualifier must be defined in the mappings,
		///		otherwise an exception is thrown
		/// </summary>
		public virtual bool eval(IDictionary mappings)
		{
			bool eval = this._qualifierItem.eval(mappings);

			return eval;
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Outputs this QualifierType with its variables and properties<br>
		/// Overrides object Object.toString()
		/// </summary>
		/// <returns> the base description followed by the variables and properties
		/// </returns>
		public override string ToString()
		{
			// Produces the base text followed by, for example, " Variables={p1;p2}
			// Properties={a}", with semicolons between entries.
			StringBuilder res = new StringBuilder(base.ToString());
			res.Append(" Variables={");
			IEnumerator e = getParameters().GetEnumerator();
			bool isFirstOne = true;
			while (e.MoveNext())
			{
				res.Append((isFirstOne ? "" : ";") + e.Current);
				isFirstOne = false;
			}
			res.Append("}");
			res.Append(" Properties={");
			e = getProperties().GetEnumerator();
			isFirstOne = true;
			while (e.MoveNext())
			{
				res.Append((isFirstOne ? "" : ";") + e.Current);
				isFirstOne = false;
			}
			res.Append("}");
			return new string(res.ToString().ToCharArray());
		}

		#region XMLSerializable Methods
		/// <summary>
		/// Serializes the Qualifier object into a DOM Element.<br>
		/// </summary>
		/// <param name="document">XML document with which to build the Element.</param>
		/// <returns> XMLElement if successful, null if not. </returns>
		public override XmlElement toDOM(XmlDocument document)
		{
			// Builds a fresh query element on every call. A where element is added only when a
			// main item exists, and the full-text element goes directly under query, which is the
			// layout setFulltextQualifier writes.
			if (this.getEntityType() == null) {
				setEntityType(myEntityType);
			}

			XmlElement xmlTag = base.toDOM(document);
			XmlElement xmlQuery = document.CreateElement("query");
			xmlTag.AppendChild(xmlQuery);

			if ( this._qualifierItem != null)
			{
				XmlElement whereNode = document.CreateElement("where");
				xmlQuery.AppendChild(whereNode);

				XmlElement childNode = ((XMLSerializable)(_qualifierItem)).toDOM(document);
				if (childNode != null)  
				{
					whereNode.AppendChild(childNode);
				}
			}

			if ( this._ftQualifierItem != null)
			{
				XmlElement ftNode = ((XMLSerializable)(_ftQualifierItem)).toDOM(document);
				if (ftNode != null)  
				{
					xmlQuery.AppendChild(ftNode);
				}
			}

			return xmlTag;
		}

		public override  void  parseDOM(XmlNode node)
		{
			base.parseDOM(node);

			// The node must carry the identifier attribute, because its Value is read directly.
			XmlUtil.DumpXmlNode("Qualifier", node);
			XmlNamedNodeMap attMap = node.Attributes;
			XmlNode nameNode = attMap.GetNamedItem(ImplConstants.XmlAttIdentifier);
			string sname = nameNode.Value;
			
			IQualifierItemInternal qualifier = null;
			QualifierItemFullTextInternal ftQualifier = null;
			XmlNodeList children = node.ChildNodes;
			
			// Hints children are skipped, query children are parsed, the external record type
			// reference is read, and any other child is ignored.
			for (int count = 0; count < children.Count; count++)
			{
				string childName = children.Item(count).Name;

				if ("Hints".Equals(childName))
				{
					continue;
				}
				else if ("query".Equals(childName))
				{
					// getNodeNamed searches depth-first, so where and fulltext elements are found
					// even when nested below query.
					qualifier = parseWhereDOM(XMLFactory.getNodeNamed(children.Item(count), ImplConstants.XmlTagWhere));
					ftQualifier = parseFulltextDOM(XMLFactory.getNodeNamed(children.Item(count), ImplConstants.XmlTagFulltext));
				}
				else if (ImplConstants.XmlExternalRecordTypeRef.Equals(childName))
				{
					XmlNode nDocType = children.Item(count);
					this._externalRecordTypeIdentifier = XmlUtil.GetAttributeValue(nDocType, ImplConstants.XmlAttIdentifier);
				}
			}
			// Only non-null results replace the fields, so a node without a query element keeps
			// the items already held.
			if (qualifier != null)
			{
				_qualifierItem = qualifier;
			}
			if (ftQualifier != null)
			{
				_ftQualifierItem = ftQualifier;
			}

			// Identity, entity type and the type properties are applied after the children are
			// read.
			this.setEntityType(myEntityType);
			this.setIdentifier(sname);
			this.setProperty("nordaza.ido:Type", "QualifierType");
			this.setProperty("nordaza.ido:Subtype", "Qualifier");
		}

		/// <summary>
		/// Returns the appropriate IQualifierItemInternal for the
		/// given <code>where</code> node.
		/// </summary>
		/// <param name="whereNode">where node holding the QualifierItem</param>
		/// <returns> IQualifierItem</returns>
		protected internal static IQualifierItemInternal parseWhereDOM(XmlNode whereNode)
		{
			IQualifierItemInternal qualifier = null;
			if (whereNode == null)
			{
				return qualifier;
			}

			XmlNodeList xmlNodeList = whereNode.ChildNodes;
			// Each element child of where goes through the factory, skipping comments and
			// whitespace. Unregistered tags yield null and are passed over; if several children
			// are recognized, the last one wins.
			for (int iQualifierIndex = 0; iQualifierIndex < xmlNodeList.Count; iQualifierIndex++)
			{
				//Only accept real elements.
				if (xmlNodeList.Item(iQualifierIndex).NodeType == XmlNodeType.Element)
				{
					XmlNode xmlNodeItem = xmlNodeList.Item(iQualifierIndex);
					object parsedObject = XMLFactory.createFromNode(xmlNodeItem);
					if (parsedObject is IQualifierItemInternal)
					{
						qualifier = (IQualifierItemInternal)parsedObject;
					}
				}
			}
			return qualifier;
		}


		/// <summary>
		/// Returns the appropriate QualifierItemFullTextInternal for the
		/// given full text node.
		/// </summary>
		/// <param name="ftNode">full text node</param>
		/// <returns> QualifierItemFullTextInternal</returns>
		protected internal static QualifierItemFullTextInternal parseFulltextDOM(XmlNode ftNode)
		{
			QualifierItemFullTextInternal ftQualifier = null;
			if (ftNode == null) 
			{
				return ftQualifier;
			}

			// Check if this tag is among the registered ones
			object parsedObject = XMLFactory.createFromNode(ftNode);
			if (parsedObject is QualifierItemFullTextInternal)
			{
				ftQualifier = (QualifierItemFullTextInternal) parsedObject;
			}

			return ftQualifier;
		}
		#endregion
		#endregion

		#region XMLFactory
		/// <summary>
		/// Evaluating this static initializer runs the Dictionary getter, which registers every
		/// qualifier tag as part of the class's static initialization.
		/// </summary>
		private static System.Collections.Generic.IDictionary<string, Type> _xmlTags = QualifierTypeInternal.Dictionary;

		/// <summary>
		/// Each item class registers its own tags and constructors with XMLFactory, so
		/// createFromNode can build them during parseDOM.
		/// </summary>
		private static void InitXmlTags()
		{
			// Call all sbuclasses InitXml() methods so they will register their respective tags
			// and their creators
			QualifierItemAndInternal.InitXmlTags();
			QualifierItemOrInternal.InitXmlTags();
			QualifierItemNotInternal.InitXmlTags();

			QualifierItemBooleanInternal.InitXmlTags();
			QualifierItemCompareInternal.InitXmlTags();
			QualifierItemIsAInternal.InitXmlTags();
			QualifierItemFullTextInternal.InitXmlTags();
		}

		/// <summary>
		/// Each read registers the tags again. addXMLTag catches the duplicate-key exception and
		/// writes it to the console instead of throwing, then returns the shared factory map.
		/// </summary>
		private static System.Collections.Generic.IDictionary<string, Type> Dictionary
		{
			get
			{
				QualifierTypeInternal.InitXmlTags();
				return XMLFactory.addXMLTag("QualifierType", typeof(QualifierTypeInternal));
			}
		}
		#endregion

		#region IPropertySetInternal

		protected override void ProjectChangedHandler(IPropertySetInternal propertySet, string propName, object oldValue)
		{
			base.ProjectChangedHandler (propertySet, propName, oldValue);

			// Changes to this object's own properties are handled by the base handler.
			if (propertySet == this)
			{
				// This case has already been handled in base.ProjectChangeHandler()
				return;
			}

			if ((propertySet is AlraVia.Customization.Model.DataDict.IPropertyType) &&
				oldValue != null
				)
			{
				// Only a change of the nordaza.dms:Id property to a different value triggers a
				// rename; the new value is read as a string.
				if ("nordaza.dms:Id".Equals(propName))
				{
					string newProp = (string)propertySet.getProperty(propName);
					if (!oldValue.Equals(newProp))
					{
						// Renames that id in property paths, property identifiers and parameters
						// throughout the main tree.
						QualifierTypeInternal.Modifier renamer = new QualifierTypeInternal.PropertyAndParamsRenamer((string)oldValue, newProp);
						this.TraverseAndModify(this._qualifierItem, renamer);
						if (renamer.Modified)
						{
							// The same tree is passed back in so the where element is regenerated
							// and the change event fires; this happens only when something was
							// actually renamed.
							this.setQualifier(this._qualifierItem);
						}
						// do not set FT Qualifier as it cannot contain properties
					}
				}
			}
			else if ((propertySet is AlraVia.Customization.Model.DataDict.IEntityType) &&
				oldValue != null)
			{
				if ("nordaza.dms:Id".Equals(propName))
				{
					string newProp = (string)propertySet.getProperty(propName);
					if (!oldValue.Equals(newProp))
					{
						// For an entity type id change, only IsA items referring to the old id are
						// renamed.
						QualifierTypeInternal.Modifier renamer = new QualifierTypeInternal.EntityTypeRenamer((string)oldValue, newProp);
						this.TraverseAndModify(this._qualifierItem, renamer);
						if (renamer.Modified)
						{
							this.setQualifier(this._qualifierItem);
						}
						// do not set FT Qualifier as it cannot contain properties
					}
				}
			}
		}

		private void TraverseAndModify(Object qi, QualifierTypeInternal.Modifier modifier)
		{
			// The modifier gets the first chance at each item. If it handles the item the walk
			// stops there; otherwise And and Or lists and the child of a Not are visited, and
			// other types are treated as leaves.
			if (modifier.Modify(qi)) return;

			// it is a boolean qualifier
			if (qi is QualifierItemAndInternal) 
			{	
				QualifierItemAndInternal camp = qi as QualifierItemAndInternal;
				foreach(Object q in camp.getQualifierList())
				{
					this.TraverseAndModify(q, modifier);
				}
			}
			else if (qi is QualifierItemOrInternal)
			{  
				QualifierItemOrInternal camp = qi as QualifierItemOrInternal;
				foreach(Object q in camp.getQualifierList())
				{
					this.TraverseAndModify(q, modifier);
				}
			}
			else if (qi is QualifierItemNotInternal)
			{ 
				QualifierItemNotInternal camp = qi as QualifierItemNotInternal;
				this.TraverseAndModify(camp.getQualifier(), modifier);
			}
		}

		/// <summary>
		/// Modify returns true when it handled the item, whether or not it changed anything;
		/// Modified reports whether any change was made at all.
		/// </summary>
		private interface Modifier 
		{
			bool Modify(Object item);
			bool Modified {get;}
		}

		private class PropertyAndParamsRenamer : Modifier
		{
			#region Contructors
			public PropertyAndParamsRenamer(string oldName, string newName)
			{
				this.oldName = oldName;
				this.newName = newName;
				this.modified = false;
			}
			#endregion

			#region Implementation of Modifier
			public bool Modified
			{
				get { return this.modified;}
			}

			public bool Modify(Object qi)
			{
				// Any enumerable other than a string is treated as a collection: each element is
				// visited, and the collection counts as handled.
				if ((qi is IEnumerable) && !(qi is string))
				{
					foreach (Object item in (qi as IEnumerable))
					{
						Modify(item);
					}
					return true;
				}

				// it is a compare qualifier
				if (qi is QualifierPropertyInternal)
				{  
					QualifierPropertyInternal prop = qi as QualifierPropertyInternal;
					IList props = prop.getPropertyPath();
					if (props != null && props.Count > 0)
					{
						// Every occurrence in the path is replaced. For example, renaming Order to
						// Purchase turns [Order, Customer, Order] into [Purchase, Customer,
						// Purchase]. The check that the two names differ keeps the loop from
						// finding the old name forever.
						int idx = props.IndexOf(this.oldName);
						if (idx >= 0 && !this.oldName.Equals(this.newName))
						{
							while (idx >= 0)
							{
								props.RemoveAt(idx);
								props.Insert(idx, this.newName);
								idx = props.IndexOf(this.oldName);
							}
							prop.setPropertyPath(props);
							this.modified = true;
						}
					}
					else
					{
						// Without a path, only the property's own identifier is compared.
						if (oldName.Equals(prop.getIdentifier()))
						{
							prop.setIdentifier(newName);
							this.modified = true;
						}
					}
					return true;
				}
				else if (qi is QualifierParameterInternal)
				{  
					QualifierParameterInternal prop = qi as QualifierParameterInternal;
					// A parameter's identifier and its property type are each checked, and then
					// its nested property is visited.
					if (oldName.Equals(prop.getIdentifier()))
					{
						prop.setIdentifier(newName);
						this.modified = true;
					}
					if (oldName.Equals(prop.getPropertyType()))
					{
						prop.setPropertyType(newName);
						this.modified = true;
					}
					Modify(prop.getProperty());
					return true;
				}
				else if (qi is QualifierItemCompareInternal)
				{ 
					QualifierItemCompareInternal camp = (QualifierItemCompareInternal)qi;
					// Both sides of a comparison are visited. Sides of unrecognized types return
					// false, and that result is not used here.
					Modify(camp.getLeftSide());
					Modify(camp.getRightSide());
					return true;
				}
				return false;
			}
			#endregion

			#region Private Variables
			String oldName, newName;
			bool modified;
			#endregion
		}

		private class EntityTypeRenamer : Modifier
		{
			#region Constructors
			public EntityTypeRenamer(string oldName, string newName)
			{
				this.oldName = oldName;
				this.newName = newName;
				this.modified = false;
			}
			#endregion
			#region Implementation of Modifier
			public bool Modified
			{
				get { return this.modified;}
			}

			public bool Modify(Object qi)
			{
				// it is a isA qualifier
				if (qi is QualifierItemIsAInternal)
				{
					// The IsA item's entity type is compared with the old name and replaced when
					// they are equal.
					QualifierItemIsAInternal qIsA = qi as QualifierItemIsAInternal;
					if(oldName.Equals(qIsA.getEntityType()))
					{
						qIsA.setEntityType(newName);
						this.modified = true;
					}
					return true;
				}
				return false;
			}
			#endregion

			#region Private Variables
			private string oldName, newName;
			private bool modified;
			#endregion
		}

		#endregion
	}
}
