/*
 * Keeps an ordered list of member entity types, a map of them by identifier, and an EntityTypeRef
 * child per member under an EntityTypes element of the object's XML node. Adding, removing and
 * replacing all go through internalAdd and internalRemove, so the list, map and XML change
 * together; the public methods then mark the object modified and fire an object event. A member's
 * identifier change, whether passed to renameEntityType or seen in ProjectChangedHandler, rekeys
 * the map and rewrites the matching XML reference. Constructors read the static myEntityType, so
 * it must be set before an instance is built.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Lib.Util;
using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
	public class EntityContainerTypeInternal : TypeInternal, IEntityContainerTypeInternal, ITypeInternal, IEntityInternal, IPropertySetInternal, XMLSerializable
	{
		/// <summary>
		/// Ordered membership. getEntityTypes returns this list itself, so a caller that edits it
		/// changes membership without touching the map, the XML or the events.
		/// </summary>
		private IList<IEntityType> entityTypes = new List<IEntityType>();
		/// <summary>
		/// Keyed by each member's identifier as of its addition or last rename. Dictionary.Add
		/// throws on a repeated key.
		/// </summary>
		private IDictionary<string, IEntityType> entityTypesMap = new Dictionary<string, IEntityType>();

		public static IEntityType myEntityType=null;

		public EntityContainerTypeInternal(IIdoModel idoModel, ProjectObjectInfo projectObjectInfo, IBaseProjectObject projectXml, object[] idValues) : this(idoModel, projectObjectInfo, projectXml)
		{
			IdValues=idValues;
			IsNewlyCreated=true;
			SetXmlNode(toDOM(ProjectXml.XmlDocument));
			IsModified=false;
		}

		public EntityContainerTypeInternal(IIdoModel idoModel, ProjectObjectInfo projectObjectInfo, IBaseProjectObject projectXml, XmlPropertySet xmlPropertySet) : this(idoModel, projectObjectInfo, projectXml)
		{
			// SetXmlNode parses the node through the modifying setter, which is why the flag is
			// cleared afterwards.
			SetXmlNode(xmlPropertySet.XmlNode);
			IsModified=false;
		}

		public EntityContainerTypeInternal(IIdoModel idoModel, ProjectObjectInfo projectObjectInfo, IBaseProjectObject projectXml) : base(idoModel, projectObjectInfo, projectXml)
		{
			// Both calls go through the public setProperty, so they fire change events and mark
			// the object modified.
			setEntityType(EntityContainerTypeInternal.myEntityType);
			setProperty("Type", "EntityContainerType");
		}

		public override string Identifier
		{
			get
			{
				return getIdentifier();
			}
			set
			{
				setIdentifier(value);
			}
		}

		public virtual IEntityType EntityType
		{
			get
			{
				return getEntityType();
			}
		}

		/// <summary>
		/// Tracks an id change on a member entity type. Example: a member's "nordaza.dms:Id" goes
		/// from "Order" to "SalesOrder"; the "Order" key is replaced by "SalesOrder", and the
		/// EntityTypeRef whose identifier is "Order" gets "SalesOrder". An unchanged value does
		/// nothing, and Add throws if the new id is already a key.
		/// </summary>
		protected override void ProjectChangedHandler(IPropertySetInternal propertySet, string propName, object oldValue)
		{
			base.ProjectChangedHandler(propertySet, propName, oldValue);
			// Changes to this object's own properties need only the base handling.
			if (propertySet == this)
			{
				return;
			}
			if (propertySet is IEntityType && oldValue != null && "nordaza.dms:Id" == propName && (entityTypesMap.ContainsKey(oldValue as string) || entityTypes.Contains(propertySet as IEntityType)))
			{
				string value = (string)propertySet.getProperty(propName);
				if (!((string)oldValue).Equals(value))
				{
					entityTypesMap.Remove((string)oldValue);
					entityTypesMap.Add(value, propertySet as IEntityType);
					var entityTypesElm = XmlUtil.GetChildElement(GetXmlNode(), ImplConstants.XmlTagEntityTypes);
					var entityTypeRefElm = XmlUtil.GetChildElement(entityTypesElm, ImplConstants.XmlTagEntityTypeRef, ImplConstants.XmlAttIdentifier, (string)oldValue);
					XmlUtil.SetAttributeValue(entityTypeRefElm, ImplConstants.XmlAttIdentifier, value);
					IsModified = true;
				}
			}
		}

		public virtual IList<IEntityType> getEntityTypes()
		{
			return entityTypes;
		}

		public  void setEntityTypes(IList<IEntityType> entityTypes)
		{
			bool modified = false;
			if (entityTypes != null)
			{
				// The copy matters when the argument is this container's own list from
				// getEntityTypes. Without it, the removal loop below would empty that list before
				// it is re-added.
				entityTypes = new List<IEntityType>(entityTypes);
			}
			// Each member is removed through internalRemove so its XML reference goes too. Entry 0
			// is always found at index 0, so each pass shrinks the list and the loop ends.
			while (0 < this.entityTypes.Count)
			{
				internalRemove(this.entityTypes[0], this.entityTypes[0].Identifier);
				modified = true;
			}
			entityTypesMap.Clear();
			if (entityTypes != null)
			{
				foreach (IEntityType entityType in entityTypes)
				{
					internalAdd(entityType, entityType.Identifier);
				}
				// Set for any non-null argument, even an empty list, so the change event fires
				// then. With a null argument it fires only if something was removed.
				modified = true;
			}
			if (modified)
			{
				this.IsModified = true;
				this.FirePropertyChangedEvent(this, ImplConstants.PrjPtObjectChanged, this.entityTypes);
			}
		}

		/// <summary>
		/// Linear scan of the list, not the map, using ordinal string equality. Returns the first
		/// match or null.
		/// </summary>
		public virtual IEntityType getEntityType(string identifier)
		{
			IEntityType et = null;
			IEnumerator enumAux = entityTypes.GetEnumerator();
			while (et == null && enumAux.MoveNext())
			{
				IEntityType aux = (IEntityType)enumAux.Current;
				if (identifier == aux.Identifier)
				{
					et = aux;
				}
			}
			return et;
		}

		/// <summary>
		/// Counts positions from 0 up to the first member whose identifier matches. Returns -1 for
		/// an empty list.
		/// </summary>
		private int getEntityTypeIndex(string identifier)
		{
			IEntityType et = null;
			int i = -1;
			IEnumerator enumAux = entityTypes.GetEnumerator();
			while (et == null && enumAux.MoveNext())
			{
				i++;
				IEntityType aux = (IEntityType)enumAux.Current;
				if (identifier == aux.Identifier)
				{
					et = aux;
					break;
				}
			}
			return i;
		}

		/// <summary>
		/// Null, and an identifier already present, are ignored without an event, so
		/// PrjPtObjectAdded marks only real additions.
		/// </summary>
		public virtual void addEntityType(IEntityType entityType)
		{
			if ( entityType != null)
			{
				if (getEntityType(entityType.Identifier) != null)
				{
					return;
				}
				internalAdd(entityType, entityType.Identifier);
				this.IsModified = true;
				this.FirePropertyChangedEvent(this, ImplConstants.PrjPtObjectAdded, entityType);
			}
		}

		/// <summary>
		/// Matching is by identifier, so a different instance with the same identifier removes the
		/// stored member. The event carries the instance passed in.
		/// </summary>
		public virtual void removeEntityType(IEntityType entityType)
		{
			if (entityType != null)
			{
				if (getEntityType(entityType.Identifier) == null)
				{
					return;
				}
				internalRemove(entityType, entityType.Identifier);
				this.IsModified = true;
				this.FirePropertyChangedEvent(this, ImplConstants.PrjPtObjectRemoved, entityType);
			}
		}

		/// <summary>
		/// Updates only the map key and the XML reference. The list entry, and the identifier it
		/// reports, are left as they are, and no event fires. An unknown old identifier does
		/// nothing.
		/// </summary>
		public virtual void renameEntityType(string identifierOld, string identifierNew)
		{
			if (entityTypesMap.ContainsKey(identifierOld))
			{
				IEntityType et = entityTypesMap[identifierOld];
				if (et != null)
				{
					entityTypesMap.Remove(identifierOld);
					entityTypesMap.Add(identifierNew, et);
					var entityTypesElm = XmlUtil.GetChildElement(this.GetXmlNode(), ImplConstants.XmlTagEntityTypes);
					var entityTypeRefElm = XmlUtil.GetChildElement(entityTypesElm, ImplConstants.XmlTagEntityTypeRef, ImplConstants.XmlAttIdentifier, identifierOld);
					XmlUtil.SetAttributeValue(entityTypeRefElm, ImplConstants.XmlAttIdentifier, identifierNew);
					this.IsModified = true;
				}
			}
		}

		public override bool Equals(object toWhat)
		{
			bool result = false;
			// Only another container can be equal; equality then rests on TypeInternal's
			// identifier comparison.
			if (toWhat is EntityContainerTypeInternal)
			{
				result = base.Equals(toWhat);
			}
			return result;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Emits one EntityTypeRef per member in list order. AppendChild leaves EntityTypes as the
		/// last child of node.
		/// </summary>
		public override XmlElement toDOM(XmlDocument document)
		{
			XmlElement node = base.toDOM(document);
			XmlNode entityTypesElm = XmlUtil.GetCreateChildElement(node, ImplConstants.XmlTagEntityTypes);
			if (entityTypes != null)
			{
				IEnumerator enumEntityTypes = entityTypes.GetEnumerator();
				while (enumEntityTypes.MoveNext())
				{
					IEntityType entityType = (IEntityType)enumEntityTypes.Current;
					XmlUtil.GetCreateChildElement(entityTypesElm, ImplConstants.XmlTagEntityTypeRef, ImplConstants.XmlAttIdentifier, entityType.Identifier);
				}
			}
			node.AppendChild(entityTypesElm);
			return node;
		}

		/// <summary>
		/// Reads the identifier attribute of node and validates the EntityTypes children. Tag names
		/// are compared in lowercase, so "entitytyperef" matches too. An EntityTypeRef without the
		/// identifier attribute throws.
		/// </summary>
		public override void parseDOM(XmlNode node)
		{
			base.parseDOM(node);
			XmlNamedNodeMap nodeAttribs = node.Attributes;
			XmlNode attribNode = nodeAttribs.GetNamedItem(ImplConstants.XmlAttIdentifier);
			string identifier = attribNode.Value;
			XmlNodeList nodeList = node.ChildNodes;
			for (int i = 0; i < nodeList.Count; i++)
			{
				if ("EntityTypes".ToLower(CultureInfo.InvariantCulture).Equals(nodeList.Item(i).Name.ToLower(CultureInfo.InvariantCulture)))
				{
					XmlNodeList entityTypeRefList = nodeList.Item(i).ChildNodes;
					foreach (XmlNode entityTypeRef in entityTypeRefList)
					{
						if ("EntityTypeRef".ToLower(CultureInfo.InvariantCulture).Equals(entityTypeRef.Name.ToLower(CultureInfo.InvariantCulture)))
						{
							nodeAttribs = entityTypeRef.Attributes;
							attribNode = nodeAttribs.GetNamedItem(ImplConstants.XmlAttIdentifier);
							if (attribNode == null)
							{
								throw new System.Exception("EntityTypeRef node invalid, no identifier found!");
							}
						}
					}
				}
			}
		}

		private void internalAdd(IEntityType entityType, string identifier)
		{
			// The map is written first, so a duplicate identifier throws before the list or the
			// XML changes.
			entityTypesMap.Add(entityType.Identifier, entityType);
			entityTypes.Add(entityType);
			XmlNode entityTypesElm = XmlUtil.GetCreateChildElement(this.GetXmlNode(), ImplConstants.XmlTagEntityTypes);
			XmlUtil.GetCreateChildElement(entityTypesElm, ImplConstants.XmlTagEntityTypeRef, ImplConstants.XmlAttIdentifier, entityType.Identifier);
		}

		private void internalRemove(IEntityType entityType, string identifier)
		{
			entityTypesMap.Remove(identifier);
			int index = getEntityTypeIndex(entityType.Identifier);
			// Guards the empty-list case, where the index is -1.
			if (index >= 0)
			{
				entityTypes.RemoveAt(index);
			}
			var entityTypesElm = XmlUtil.GetChildElement(GetXmlNode(), ImplConstants.XmlTagEntityTypes);
			XmlUtil.RemoveChildElement(entityTypesElm, ImplConstants.XmlTagEntityTypeRef, ImplConstants.XmlAttIdentifier, identifier);
		}

		/// <summary>
		/// Registers the "EntityContainerType" tag with XMLFactory when this class's static fields
		/// are initialized.
		/// </summary>
		private static IDictionary<string, System.Type> _xmlTags = XMLFactory.addXMLTag("EntityContainerType", typeof(EntityContainerTypeInternal));
	}
}
