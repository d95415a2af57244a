using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Xml;

using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Lib;
using AlraVia.Customization.Lib.Util;
using AlraVia.Customization.Lib.Exception;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
	/*********************************************************************
	 * Class: DynamicEntityContainerTypeInternal
	 *********************************************************************/
	public class DynamicEntityContainerTypeInternal : EntityContainerTypeInternal, IDynamicEntityContainerTypeInternal
	{
		#region Constructor

		/// <summary>
		/// Shared by every instance: each constructor passes it to setEntityType and getEntityType
		/// returns it, so all containers of this class report the same entity type.
		/// </summary>
		public static IEntityType myEntityType = null;
		
		/*******************************************************************
		 * Constructor: DynamicEntityContainerTypeInternal
		 ******************************************************************/
		public  DynamicEntityContainerTypeInternal(IIdoModel idoModel,
		                                           ProjectObjectInfo projectObjectInfo,
		                                           IBaseProjectObject projectXml) : 
			base(idoModel, projectObjectInfo, projectXml)
		{
			// Both constructors below chain through this one, so type, subtype and entity type are
			// set before any XML node is attached.
			setProperty("Type", "EntityContainerType");
			setProperty("Subtype", "QualifierEntityContainer");
			setEntityType(myEntityType);
		}

		public DynamicEntityContainerTypeInternal(IIdoModel idoModel,
		                                          ProjectObjectInfo projectObjectInfo,
		                                          IBaseProjectObject projectXml,
		                                          object[] idValues) :
			this(idoModel, projectObjectInfo, projectXml)
		{
			// A new element is built from the current state in the project's document and bound;
			// resetting IsModified afterwards lets the new object start unmodified whatever the
			// setup steps flagged.
			IdValues = idValues;
			IsNewlyCreated = true;
			
			/* attempt to initialize XmlNode */
			SetXmlNode(toDOM(ProjectXml.XmlDocument));
			IsModified = false;
		}
		
		public DynamicEntityContainerTypeInternal(IIdoModel idoModel,
		                                          ProjectObjectInfo projectObjectInfo,
		                                          IBaseProjectObject projectXml,
		                                          XmlPropertySet xmlPropertySet) :
			this(idoModel, projectObjectInfo, projectXml)
		{
			// Binds to an element already loaded with the project instead of building one, and
			// likewise starts unmodified.
			SetXmlNode(xmlPropertySet.XmlNode);
			IsModified = false;
		}
		#endregion
		
		#region IEntityContainerType interface implementation
		public virtual IList getQualifierTypes()
		{
			return qualifierTypes;
		}

		public virtual IQualifierTypeInternal getQualifierType()
		{
			return _qualifierType;
		}

		public virtual void setQualifierType(IQualifierTypeInternal qt)
		{
			// The change handler moves from the old qualifier type to the new one, so identifier
			// renames are followed only on the current one.
			PropertyHandler.DeregisterPropertyChangedHandler(new PropertyChangedHandler(ObjectChangedHandler), (TypeInternal) _qualifierType);
			PropertyHandler.RegisterPropertyChangedHandler(new PropertyChangedHandler(ObjectChangedHandler), (TypeInternal) qt);
			// The reference of the old one is dropped unless it belongs to a list entry.
			XmlNode xe = GetXmlNode();
			// The old reference element goes only when there is an XML node and an old type, the
			// new type differs, and no list entry has the old identifier; e.g. replacing A by B
			// while A is also in the list keeps A's element.
			if (xe != null && _qualifierType != null && qt != _qualifierType && GetQualifierType(_qualifierType.getIdentifier()) == null) {
				XmlUtil.RemoveChildElement(xe, ImplConstants.XmlTagQualifierTypeRef, ImplConstants.XmlAttIdentifier, _qualifierType.getIdentifier());
			}
			_qualifierType = qt;
			updateQualifierTypeRef();
		}
		
		/// <summary>
		/// Keeps the qualifier-type reference element in step with _qualifierType: the element with
		/// its identifier is looked up or created, so the elements of the list entries are left
		/// untouched. Without an XML node only the modified flag is set.
		/// </summary>
		private void updateQualifierTypeRef()
		{
			XmlNode xe = GetXmlNode();
			if (xe != null) {
				if (_qualifierType != null) {
					XmlUtil.GetCreateChildElement(xe, ImplConstants.XmlTagQualifierTypeRef,
					                              ImplConstants.XmlAttIdentifier,
					                              _qualifierType.getIdentifier());
				} else {
					// The reference of the previous qualifier type is removed in setQualifierType.
				}
			}

			IsModified = true;
		}
		
		void ObjectChangedHandler(IPropertySetInternal propertySet, string propName, object oldValue)
		{
			// Only an identifier change of the current qualifier type is handled; other properties
			// and other senders are ignored.
			if (ReferenceEquals(propertySet, _qualifierType) && "ixos.dms:Id" == propName) {
				// The element of the old identifier takes the new one, so no stale reference stays.
				XmlNode xe = GetXmlNode();
				// The old element can only be found when the old value arrives as a string;
				// otherwise updateQualifierTypeRef just adds an element for the new identifier.
				XmlElement xen = (xe != null && oldValue is string) ? XmlUtil.GetChildElement(xe, ImplConstants.XmlTagQualifierTypeRef, ImplConstants.XmlAttIdentifier, (string)oldValue) : null;
				if (xen != null) {
					XmlUtil.SetAttributeValue(xen, ImplConstants.XmlAttIdentifier, _qualifierType.getIdentifier());
				}
				updateQualifierTypeRef();
			}
		}
		
		public virtual QualifierItemFullTextInternal getFulltextQualifier()
		{
			return _ftQualifierItem;
		}

		public virtual void setFulltextQualifier(QualifierItemFullTextInternal val)
		{
			_ftQualifierItem = val;

			/* Build xml value for Fulltext Qualifier */
			XmlNode xe = GetXmlNode();
			if (xe != null && _ftQualifierItem != null) {
				// The existing fulltext element is removed before the new one is appended, so the
				// hints element holds at most one fulltext entry. As in updateQualifierTypeRef,
				// without an XML node only the modified flag is set.
				XmlNode xen = XmlUtil.GetCreateChildElement(xe, ImplConstants.XmlTagHints);
				XmlUtil.RemoveChildElement(xen, ImplConstants.XmlTagFulltext);
				XmlDocument document = xe.OwnerDocument;
				XmlNode node = _ftQualifierItem.toDOM(document);
				xen.AppendChild(node);
			} else if (xe != null) {
				/* remove the fulltext node */
				XmlNode xen = XmlUtil.GetChildElement(xe, ImplConstants.XmlTagHints);
				if (xen != null) {
					XmlUtil.RemoveChildElement(xen, ImplConstants.XmlTagFulltext);
				}
			}
			
			IsModified = true;

		}
		
		public void AddQualifierType(IQualifierTypeInternal qualifierType)
		{
			if (null != qualifierType) {
				// Duplicates are found by identifier with a linear scan of the list, so adding a
				// second object with an identifier already present does nothing and fires no
				// event.
				if (GetQualifierType(qualifierType.getIdentifier()) == null) {
					AddQualifierTypeInternal(qualifierType, qualifierType.getIdentifier());
					
					IsModified = true;
					FirePropertyChangedEvent(this, ImplConstants.PrjPtObjectAdded, qualifierType);
				}
			}
		}

		public void RemoveQualifierType(IQualifierTypeInternal qualifierType)
		{
			if (qualifierType != null) {
				// Removal is keyed by identifier, so any object with a matching identifier removes
				// the stored entry; an unknown identifier changes nothing and fires no event.
				if (GetQualifierType(qualifierType.getIdentifier()) != null) {
					RemoveQualifierTypeInternal(qualifierType, qualifierType.getIdentifier());
					
					IsModified = true;
					FirePropertyChangedEvent(this, ImplConstants.PrjPtObjectRemoved, qualifierType);
				}
			}
		}
		
		public override IEntityType getEntityType()
		{
			return myEntityType;
		}
		
	    public override void addEntityType(IEntityType entityType)
	    {
			base.addEntityType(entityType);
	   	}
	
	    public override void removeEntityType(IEntityType entityType)
	    {
			base.removeEntityType(entityType);
	   	}
		#endregion

		#region Miscellaneous Method implementations
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder(base.ToString());
	
			// String concatenation turns a null _qualifierType into an empty text here.
			sb.Append(" QualifierType=" + _qualifierType);
			return new String(sb.ToString().ToCharArray());
		}
	
		public override bool Equals(object toWhat) 
		{ 
			bool ret = false;
			// Only objects of this class or a subclass can compare equal; the rest is left to the
			// base class, and GetHashCode also uses the base so both stay consistent.
			if (toWhat is DynamicEntityContainerTypeInternal) {
				ret = base.Equals(toWhat);
			}
			return ret;
		} 
	
		public override int GetHashCode() 
		{ 
			return base.GetHashCode();
		} 
	
		public override XmlElement toDOM(XmlDocument document)
		{
			XmlElement xmlElement = base.toDOM(document);
	
			// create main element
			if (null != _qualifierType) {
				// Only the single qualifier type is written by this override; it writes nothing
				// for the list entries.
				XMLFactory.addPropertyToElement("QualifierTypeRef",
				                                _qualifierType.getIdentifier(),
				                                false, xmlElement);
			}

			if (null != _ftQualifierItem) {
				XmlNode node = _ftQualifierItem.toDOM(document);
				if (null != node) {
					// The hints element is created on demand and receives the fulltext node,
					// matching the layout setFulltextQualifier keeps up to date.
					XmlNode xn = XmlUtil.GetCreateChildElement(xmlElement, ImplConstants.XmlTagHints);
					xn.AppendChild(node);
				}
			}
			
			return xmlElement;
		}
		
		public override void parseDOM(XmlNode node)
		{
			base.parseDOM(node);
			
			/* Parse all child nodes */
			XmlNamedNodeMap xnm = node.Attributes;
			// The node must carry the identifier attribute, since reading Value from a missing
			// attribute throws.
			XmlNode identifierAttr = xnm.GetNamedItem(ImplConstants.XmlAttIdentifier);
			string identifier = identifierAttr.Value;

			XmlNodeList nodeList = node.ChildNodes;
			for (int i = 0; i < nodeList.Count; i++) {
				// Tag names are compared case-insensitively with the invariant culture;
				// qualifier-type reference children are passed over, and only hints children are
				// examined.
				if (!ImplConstants.XmlTagQualifierTypeRef.ToLower(CultureInfo.InvariantCulture).Equals(nodeList.Item(i).Name.ToLower(CultureInfo.InvariantCulture))) {
					if (ImplConstants.XmlTagHints.ToLower(CultureInfo.InvariantCulture).Equals(nodeList.Item(i).Name.ToLower(CultureInfo.InvariantCulture))) {
						// Only the first fulltext child of a hints element is parsed, and an
						// object of another type leaves _ftQualifierItem as it was.
						XmlElement fullTextElem = XmlUtil.GetChildElement(nodeList.Item(i), ImplConstants.XmlTagFulltext);
						if (null != fullTextElem) {
							object obj = XMLFactory.createFromNode(fullTextElem);
							if (obj is QualifierItemFullTextInternal) {
								_ftQualifierItem = (QualifierItemFullTextInternal) obj;
							}
						}
					}
				}
            }
		}
		
		private static void InitXmlTags()
		{
			/* Initialize children of DynamisEntitContainer */
			QualifierItemFullTextInternal.InitXmlTags();
		}
		
		/// <summary>
		/// Evaluated during type initialization: the getter first registers the fulltext item tags,
		/// then maps the DynamicEntityContainerType tag to this class, and the field keeps the
		/// dictionary XMLFactory returns.
		/// </summary>
		private static IDictionary<string, Type> _xmlTags = Dictionary;
		
		static IDictionary<string, Type> Dictionary
		{
			get {
				InitXmlTags();
				return XMLFactory.addXMLTag("DynamicEntityContainerType", typeof(DynamicEntityContainerTypeInternal));
			}
		}
		#endregion
		
		private void AddQualifierTypeInternal(IQualifierTypeInternal qualifierType,
		                                        string identifier)
		{
			// Map and list are updated together so they hold the same entries; the map is keyed by
			// the object's own identifier, and the caller's list check keeps Dictionary.Add from
			// meeting a duplicate key.
			qualifierTypesMap.Add(qualifierType.getIdentifier(), qualifierType);
			qualifierTypes.Add(qualifierType);
			
			/* Note: When adding only need to create a tag for the entityType
			   which is being added. Do not populate the entire tree with
			   tags, otherwise the Remove will not get triggered
			*/
			
			/* Add an appropriate XML node for the added entity type */
			XmlUtil.GetCreateChildElement(GetXmlNode(),
			                              ImplConstants.XmlTagQualifierTypeRef,
			                              ImplConstants.XmlAttIdentifier,
			                              qualifierType.getIdentifier());
		}
		
		private void RemoveQualifierTypeInternal(IQualifierTypeInternal qualifierType,
		                                            string identifier)
		{
			// The map entry goes by the given identifier and the list entry by the position of the
			// object's identifier; a missing list entry is skipped.
			qualifierTypesMap.Remove(identifier);
			
			int idx = GetQualifierTypeIndex(qualifierType.getIdentifier());
			if (0 <= idx) {
				qualifierTypes.RemoveAt(idx);
			}

			XmlUtil.RemoveChildElement(GetXmlNode(),
			                           ImplConstants.XmlTagQualifierTypeRef,
			                           ImplConstants.XmlAttIdentifier,
			                           identifier);
		}
		
		private int GetQualifierTypeIndex(string identifier)
		{
			// Linear scan returning the zero-based position or -1; e.g. for entries A, B and
			// identifier B the loop reaches idx 1 and returns 1.
			int ret = -1;
			int idx = -1;
			foreach (IQualifierTypeInternal qt in qualifierTypes) {
				idx += 1;
				if (identifier == qt.getIdentifier()) {
					ret = idx;
					break;
				}
			}
			return ret;
		}
		
		private IQualifierTypeInternal GetQualifierType(string identifier)
		{
			IQualifierTypeInternal ret = null;
			// Returns the first list entry whose identifier equals the argument, or null; the add,
			// remove and setQualifierType paths use it for their presence checks.
			foreach (IQualifierTypeInternal qt in qualifierTypes) {
				if (identifier == qt.getIdentifier()) {
					ret = qt;
					break;
				}
			}
			return ret;
		}
		
		#region Instance variables
		/// <summary>
		/// The single current qualifier type, separate from the list; its reference element is
		/// shared with a list entry of the same identifier.
		/// </summary>
		private IQualifierTypeInternal _qualifierType;
		private QualifierItemFullTextInternal _ftQualifierItem;
		/// <summary>
		/// Kept in insertion order and handed out directly by getQualifierTypes, so callers see the
		/// live list.
		/// </summary>
		private List<IQualifierTypeInternal> qualifierTypes = new List<IQualifierTypeInternal>();
		private Dictionary<string, IQualifierTypeInternal> qualifierTypesMap =
		                            new Dictionary<string, IQualifierTypeInternal>();
		#endregion
	}
}
