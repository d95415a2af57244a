using System.Collections;
using System.Collections.Generic;
using System.Xml;
using AlraVia.Customization.Lib.PropertyId;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Lib.Util;
using AlraVia.Cafe.Model;
using AlraVia.adc.ido.util;
using AlraVia.Customization.Lib.Impl;
using System.Globalization;

namespace AlraVia.Customization.Model.Project.Adc
{

  /// <summary>
  /// Container type that holds an ordered list of entity types. The list, the identifier map and
  /// the EntityTypes XML node are kept in step by internalAdd and internalRemove, so any new
  /// mutation path should go through those two helpers.
  /// </summary>
  public class EntityContainerTypeInternal : AlraVia.Customization.Model.DataDict.Adc.TypeInternal, IEntityContainerTypeInternal
  {
    public static IEntityType myEntityType = null;

    #region statics
    /// <summary>
    /// The static initializer registers the "EntityContainerType" tag with XMLFactory when the
    /// class is first used, so the tag can be turned back into this type.
    /// </summary>
    private static IDictionary<string, System.Type> _xmlTags = XMLFactory.addXMLTag("EntityContainerType", typeof(EntityContainerTypeInternal));
    #endregion

    #region ctor, ctor helper


    protected internal EntityContainerTypeInternal(ProjectInternal project, ProjectObjectInfo projectObjectInfo, IBaseProjectObject projectXml, object[] idValues)
      : this(project, projectObjectInfo, projectXml)
    {
      IdValues = idValues;
      IsNewlyCreated = true;

      // Builds the XML from the current in-memory state and attaches it as this object's node.
      // After this, later adds and removes can edit that node directly.
      SetXmlNode(toDOM(this.ProjectXml.XmlDocument));
      // Building the node is part of construction, not a user edit, so the modified flag is reset
      // afterwards.
      IsModified = false;
    }

    protected internal EntityContainerTypeInternal(ProjectInternal project, ProjectObjectInfo projectObjectInfo, IBaseProjectObject projectXml, XmlPropertySet xmlPropertySet)
      : this(project, projectObjectInfo, projectXml)
    {
      SetXmlNode(xmlPropertySet.XmlNode);
      IsModified = false;
    }

    protected EntityContainerTypeInternal(ProjectInternal project, ProjectObjectInfo projectObjectInfo, IBaseProjectObject projectXml) : base(project, projectObjectInfo, projectXml)
    {
      // Set the base entity property because the XML serialization shelters us from the static method call to getEntityType
      setEntityType(EntityContainerTypeInternal.myEntityType);
      setProperty("Type", "EntityContainerType");
    }

      private IList<IEntityType> entityTypes = new List<IEntityType>();
      private IDictionary<string, IEntityType> entityTypesMap = new Dictionary<string, IEntityType>();

    #endregion

    #region Implementation of IModelItem

    /// <summary>
    /// Sets the identifier for this item
    /// </summary>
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


    #endregion

    #region Implementation of other interfaces
    public virtual IEntityType EntityType
    {
      get
      {
        return getEntityType();
      }
    }


    protected override void ProjectChangedHandler(IPropertySetInternal propertySet, string propName, object oldValue)
    {
      base.ProjectChangedHandler(propertySet, propName, oldValue);

      // Changes to this container's own properties are left to the base handler. Only changes on
      // other objects can rename a child.
      if (propertySet == this)
        return;

      // this part checks the identifier change on object level
      // if one of our embedded objects changes the identifier,
      // we want to adapt our containers' map
      if ((propertySet is IEntityType) && (oldValue != null) && ("ixos.dms:Id" == propName))
      {
        // check whether we have such an identifier as key somewhere in our containers
        if (entityTypesMap.ContainsKey(oldValue as string) || entityTypes.Contains(propertySet as IEntityType))
        {
          // determine the new key
          string newKey = (string)propertySet.getProperty(propName);
          // check that the property changed
          if (!oldValue.Equals(newKey))
          {
            entityTypesMap.Remove(oldValue as string);
            // Add throws if newKey is already in the map. A rename onto an identifier another
            // child already uses would fail here, after the old key has been removed.
            entityTypesMap.Add(newKey, propertySet as IEntityType);
            // The EntityTypeRef element is found by its old identifier attribute, so the map and
            // the XML are both updated before the old value is lost.
            XmlNode entityTypesNode = XmlUtil.GetChildElement(GetXmlNode(), ImplConstants.XmlTagEntityTypes);
            XmlNode entityTypeRef = XmlUtil.GetChildElement(entityTypesNode, ImplConstants.XmlTagEntityTypeRef, ImplConstants.XmlAttIdentifier, (string)oldValue);
            XmlUtil.SetAttributeValue(entityTypeRef, ImplConstants.XmlAttIdentifier, newKey);

            IsModified = true;
          }
        }
      }
    }



    /// <summary>
    /// Invokes the property getter for entityTypes.
    /// </summary>
    ///
    /// <returns> the property value.
    /// </returns>
    public virtual IList<IEntityType> getEntityTypes()
    {
      return entityTypes;
    }

    /// <summary>
    /// Invokes the property setter for entityTypes.
    /// </summary>
    /// <param name="entityTypes">
    /// entityTypes </param>
    public void setEntityTypes(IList<IEntityType> entityTypes)
    {

      // Stays false only when the old list was empty and null was passed. In that case no event
      // fires and the flag is not set.
      bool somethingChanged = false;
      if (entityTypes != null)
      {
        entityTypes = new List<IEntityType>(entityTypes);
      }

      // if we have something in our old list ...
      if (0 < this.entityTypes.Count)
      {
        // clear it
        while (0 < this.entityTypes.Count)
        {
          // Always removes index 0 because internalRemove shrinks the list. Each pass takes out
          // the list entry, the map key and the XML ref.
          internalRemove(this.entityTypes[0], this.entityTypes[0].Identifier);
        }
        // need to remember that something changed in our objects
        somethingChanged = true;
      }

      // also clear our map (should be already empty)
      entityTypesMap.Clear();

      // set new values, if something new has been put in
      if (entityTypes != null)
      {
        // in the original list order
        foreach (IEntityType item in entityTypes)
        {
          // Unlike addEntityType there is no duplicate check here. A repeated identifier in the
          // input makes the map Add throw partway through, with the earlier items already applied.
          internalAdd(item, item.Identifier);
        }
        // need to remember that something changed in our objects
        somethingChanged = true;
      }

      // fire the events if something changed
      if (somethingChanged)
      {
        IsModified = true;
        FirePropertyChangedEvent(this, ImplConstants.PrjPtObjectChanged, this.entityTypes);
      }
    }

    /// <summary>
    /// Gets the child IEntityType object with the given identifier. </summary>
    ///
    /// <param name="identifier">
    /// Identifier (in URL-String Format)
    /// </param>
    ///
    /// <returns> Child object or null, if no child object with the given identifier.
    /// </returns>
      public virtual IEntityType getEntityType(string identifier)
    {
        IEntityType item = null;
        IEnumerator e = entityTypes.GetEnumerator();
      // Linear scan by identifier over the list, not the map, so the first match in list order
      // wins.
      while ((null == item) && (e.MoveNext()))
      {
          IEntityType curItem = (IEntityType)e.Current;
        if (identifier == curItem.Identifier)
        {
          item = curItem;
        }
      }

      return item;
    }
    /// <summary>
    /// Returns the zero-based position of the first match. When nothing matches it returns Count -
    /// 1, not -1, so callers must have confirmed the item exists first. For example, 3 items and no
    /// match returns 2.
    /// </summary>
    private int getEntityTypeIndex(string identifier)
    {
        IEntityType item = null;
      int itemCount = -1;
        IEnumerator e = entityTypes.GetEnumerator();
      while ((null == item) && (e.MoveNext()))
      {
        itemCount++;
          IEntityType curItem = (IEntityType)e.Current;
        if (identifier == curItem.Identifier)
        {
          item = curItem;
          break;
        }
      }

      return itemCount;
    }

    /// <summary>
    /// Adds a single child entityType. </summary>
    ///
    /// <param name="entityType">
    /// Child entityType. </param>
    public virtual void addEntityType(IEntityType entityType)
    {
      if (null != entityType)
      {
        // Duplicates by identifier are ignored silently, with no event and no modified flag.
        if (null != getEntityType(entityType.Identifier))
        {
          return;
        }

        this.internalAdd(entityType, entityType.Identifier);

        IsModified = true;
        FirePropertyChangedEvent(this, ImplConstants.PrjPtObjectAdded, entityType);
      }
    }


    /// <summary>
    /// Removes a single child entityType. </summary>
    ///
    /// <param name="entityType">
    /// Child entityType. </param>
    public virtual void removeEntityType(IEntityType entityType)
    {
      if (null != entityType)
      {
        // Unknown identifiers are ignored silently, so removing an item that is not present is a
        // no-op.
        if (null == getEntityType(entityType.Identifier))
        {
          return;
        }

        this.internalRemove(entityType, entityType.Identifier);

        IsModified = true;
        FirePropertyChangedEvent(this, ImplConstants.PrjPtObjectRemoved, entityType);
      }
    }

    /// <summary>
    /// We need to rename keys in our map extra.
    /// </summary>
    /// <param name="identifierOld"></param>
    /// <param name="identifierNew"></param>
    public virtual void renameEntityType(string identifierOld, string identifierNew)
    {
      // check whether we have such an identifier as key somewhere in our containers
      if (entityTypesMap.ContainsKey(identifierOld))
      {
        IEntityType item = entityTypesMap[identifierOld];
        if (null != item)
        {
          entityTypesMap.Remove(identifierOld);
          // Throws if identifierNew is already a key, after the old key has already been removed.
          entityTypesMap.Add(identifierNew, item);
          XmlNode entityTypesNode = XmlUtil.GetChildElement(GetXmlNode(), ImplConstants.XmlTagEntityTypes);
          XmlNode entityTypeRef = XmlUtil.GetChildElement(entityTypesNode, ImplConstants.XmlTagEntityTypeRef, ImplConstants.XmlAttIdentifier, identifierOld);
          XmlUtil.SetAttributeValue(entityTypeRef, ImplConstants.XmlAttIdentifier, identifierNew);

          IsModified = true;
        }
      }


    }



    public override bool Equals(object toWhat)
    {
      bool equal = false;
      if (toWhat is EntityContainerTypeInternal)
      {
        // Equality needs the same concrete family and otherwise follows the base rule. The hash
        // code stays with the base to remain consistent with it.
        equal = base.Equals(toWhat);
      }
      return equal;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    #endregion // Implementation of other interfaces

    #region Overrides of XMLSerializable

    public override XmlElement toDOM(XmlDocument document)
    {
      XmlElement root = base.toDOM(document);

      // Reuses an existing EntityTypes element, or creates one, and adds one ref per child in list
      // order.
      XmlNode subNode = XmlUtil.GetCreateChildElement(root, ImplConstants.XmlTagEntityTypes);
      if (entityTypes != null)
      {
          IEnumerator e = entityTypes.GetEnumerator();
        while (e.MoveNext())
        {
            IEntityType child = (IEntityType)e.Current;
          XmlUtil.GetCreateChildElement(subNode, ImplConstants.XmlTagEntityTypeRef, ImplConstants.XmlAttIdentifier, child.Identifier);
        }
      }

      // Appends subNode again even when it already existed under root. For an existing child this
      // moves it to the end rather than duplicating it.
      root.AppendChild(subNode);

      return root;
    }



    public override void parseDOM(XmlNode node)
    {
      base.parseDOM(node);

      // read identifier
      XmlNamedNodeMap attrList = node.Attributes;
      XmlNode att = attrList.GetNamedItem(ImplConstants.XmlAttIdentifier);
      string containerId = att.Value;

      XmlNodeList childNodes = node.ChildNodes;
      for (int i = 0; i < childNodes.Count; i++)
      {
        // Tag names are compared case-insensitively, using the invariant culture so the locale
        // does not change the result.
        if ("EntityTypes".ToLower(CultureInfo.InvariantCulture).Equals(childNodes.Item(i).Name.ToLower(CultureInfo.InvariantCulture)))
        {
          XmlNodeList typeRefNodes = childNodes.Item(i).ChildNodes;
          foreach (XmlNode typeRefNode in typeRefNodes)
          {
            if ("EntityTypeRef".ToLower(CultureInfo.InvariantCulture).Equals(typeRefNode.Name.ToLower(CultureInfo.InvariantCulture)))
            {
              attrList = typeRefNode.Attributes;
              att = attrList.GetNamedItem(ImplConstants.XmlAttIdentifier);
              if (null == att)
                throw new System.Exception("EntityTypeRef node invalid, no identifier found!");

              // look for an entity type using the identifier
              IEntityType entityType = this.Project.GetEntityType(att.Value, false, true);

              // create an error entity if the construction wasn't possible, e.g. if its supertype wasn't loaded
              if (null == entityType)
                entityType = this.Project.CustomizationContext.CreateErrorType(att.Value,typeof(IEntityType), ErrorItemErrorType.CannotCreateItem) as IEntityType;

              if (null != entityType)
              {
                // Goes through the public add method, so duplicate refs in the XML are dropped and
                // each kept one fires an Added event. It also writes a ref into the node being
                // parsed, which GetCreateChildElement is expected to find rather than duplicate.
                addEntityType(entityType);
              }
              else
              {
                throw new System.Exception("EntityTypeRef for [" + att.Value + "] not valid for project " + this.Project.Identifier);
              }
            }
          }
        }
      }
    }

    #endregion

    #region private helper methods

    private void internalAdd(IEntityType entityType, string identifier)
    {
      // 1. add in map
      entityTypesMap.Add(entityType.Identifier, entityType);

      // 2. add in list
      entityTypes.Add(entityType);

      // 3. add to XML
      XmlNode subNode = XmlUtil.GetCreateChildElement(GetXmlNode(), ImplConstants.XmlTagEntityTypes);
      XmlUtil.GetCreateChildElement(subNode, ImplConstants.XmlTagEntityTypeRef, ImplConstants.XmlAttIdentifier, entityType.Identifier);

    }

    private void internalRemove(IEntityType entityType, string identifier)
    {


      // 1. Remove from map
      entityTypesMap.Remove(identifier);

      // 2. remove from list
      int itemCount = getEntityTypeIndex(entityType.Identifier);
      if (0 <= itemCount)
      {
        entityTypes.RemoveAt(itemCount);
      }

      // 3. remove from XML
      XmlNode subNode = XmlUtil.GetChildElement(GetXmlNode(), ImplConstants.XmlTagEntityTypes);
      XmlUtil.RemoveChildElement(subNode, ImplConstants.XmlTagEntityTypeRef, ImplConstants.XmlAttIdentifier, identifier);
    }

    #endregion

  }
}
