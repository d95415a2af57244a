using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Lib.Util;
using AlraVia.Customization.Model.DataDict;
using AlraVia.adc.ido.util;
using AlraVia.Customization.Model.DataDict.Adc;
using AlraVia.Customization.Model.Project.Adc;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Lib;

namespace AlraVia.Customization.Model.Project.Adc
{
  public class DynamicEntityContainerTypeInternal : EntityContainerTypeInternal, IDynamicEntityContainerTypeInternal
  {
    #region Members and temporary set methods

    private IQualifierTypeInternal _qualifierType;
    private QualifierItemFullTextInternal _ftQualifierItem;

    /// <summary>
    /// Shared by every instance and hides the base class field of the same name. It stays null
    /// until assigned outside this class; the constructor passes it to setEntityType and
    /// getEntityType returns it.
    /// </summary>
    public static IEntityType myEntityType = null;
    #endregion

    #region statics
    private static IDictionary<string, Type> Dictionary
    {
        get
        {
            // we need to construct this at run time to have no dependency to the static init method sequence
            InitXmlTags();
            // Registers the DynamicEntityContainerType tag for this class, after the full-text
            // qualifier's tags, and yields the registry returned by XMLFactory. Each read of this
            // property registers again.
            return XMLFactory.addXMLTag("DynamicEntityContainerType", typeof(DynamicEntityContainerTypeInternal));
        }
    }

    /// <summary>
    /// Reading Dictionary in the static initializer performs the tag registration as part of type
    /// initialization.
    /// </summary>
    private static IDictionary<string, Type> _xmlTags = Dictionary;
    #endregion

    #region ctor, ctor helper


    protected internal DynamicEntityContainerTypeInternal(ProjectInternal project, ProjectObjectInfo projectObjectInfo, IBaseProjectObject projectXml, object[] idValues)
      : this(project, projectObjectInfo, projectXml)
    {
      IdValues = idValues;
      IsNewlyCreated = true;

      SetXmlNode(toDOM(ProjectXml.XmlDocument));
      IsModified = false;
    }

    /// <summary>
    /// Used for a container that already has XML: it adopts the existing node instead of generating
    /// one.
    /// </summary>
    protected internal DynamicEntityContainerTypeInternal(ProjectInternal project, ProjectObjectInfo projectObjectInfo, IBaseProjectObject projectXml, XmlPropertySet xmlPropertySet)
      : this(project, projectObjectInfo, projectXml)
    {
      SetXmlNode(xmlPropertySet.XmlNode);
      IsModified = false;
    }

    /// <summary>
    /// Keeps insertion order and is what getQualifierTypes hands out. Identifier lookups scan this
    /// list rather than the map.
    /// </summary>
    private List<IQualifierTypeInternal> qualifierTypes = new List<IQualifierTypeInternal>();
    /// <summary>
    /// Keyed by the identifier at the time of adding. Dictionary.Add throws on a duplicate key,
    /// which AddQualifierType avoids by checking the list first.
    /// </summary>
    private Dictionary<string, IQualifierTypeInternal> qualifierTypesMap = new Dictionary<string, IQualifierTypeInternal>();


    /// <summary>
    /// Fixes Type and Subtype for every instance, whichever public constructor chains here.
    /// </summary>
    protected DynamicEntityContainerTypeInternal(ProjectInternal project, ProjectObjectInfo projectObjectInfo, IBaseProjectObject projectXml) : base(project, projectObjectInfo, projectXml)
    {
      setProperty("Type", "EntityContainerType");
      setProperty("Subtype", "QualifierEntityContainer");
      // Set the base entity property because the XML serialization shelters us from the static method call to getEntityType
      setEntityType(DynamicEntityContainerTypeInternal.myEntityType);
    }

    #endregion


    #region Methodimplementations
    public virtual IList getQualifierTypes()
    {
      // Returns the live list, so changes made by callers bypass the map, the XML and the events.
      return qualifierTypes;
    }

    public virtual IQualifierTypeInternal getQualifierType()
    {
      return _qualifierType;
    }

    public virtual void setQualifierType(IQualifierTypeInternal qt)
    {
      // deregister with the old one
      PropertyHandler.DeregisterPropertyChangedHandler(this.ObjectChangedHandler, (TypeInternal)_qualifierType);
      // register with the new one
      PropertyHandler.RegisterPropertyChangedHandler(this.ObjectChangedHandler, (TypeInternal)qt);
      // drop the reference of the old one unless it belongs to a list entry
      XmlNode node = GetXmlNode();
      // The old reference element is removed only if the old type differs from the new one and is
      // not also a list entry, because a list entry shares that element. Example: the list holds
      // A, A is current, and B is set, so A's element stays; if C is current, not listed, and B is
      // set, C's element goes.
      if (null != node && null != _qualifierType && qt != _qualifierType && null == GetQualifierType(_qualifierType.getIdentifier()))
      {
        XmlUtil.RemoveChildElement(node, ImplConstants.XmlTagQualifierTypeRef, ImplConstants.XmlAttIdentifier, _qualifierType.getIdentifier());
      }
      // now assign it
      _qualifierType = qt;
      // Ensures an element exists for the new identifier and sets IsModified, even when the new
      // value is null.
      updateQualifierTypeRef();
    }

    private void updateQualifierTypeRef()
    {
      XmlNode element = GetXmlNode();
      if (null != element)
      {
        if (null != _qualifierType)
        {
          // The QualifierTypeRef element with this identifier is looked up or created, so the
          // elements of the list entries are left untouched.
          XmlUtil.GetCreateChildElement(element, ImplConstants.XmlTagQualifierTypeRef, ImplConstants.XmlAttIdentifier, _qualifierType.getIdentifier());
        }
        else
        {
          // The reference of the previous qualifier type is removed in setQualifierType.
        }
      }
      IsModified = true;
    }


    /// <summary>
    /// Registered only for the current qualifier type, and it reacts only to that type's identifier
    /// property.
    /// </summary>
    private void ObjectChangedHandler(IPropertySetInternal propertySet, string propName, object oldValue)
    {
      // check for QualifierType property changed
      if (propertySet == _qualifierType)
      {
        if ("ixos.dms:Id" == propName)
        {
          // The element of the old identifier takes the new one, so no stale reference stays.
          XmlNode element = GetXmlNode();
          // Finds the element still carrying the old identifier; this needs the node and a string
          // old value.
          XmlElement child = (null != element && oldValue is string) ? XmlUtil.GetChildElement(element, ImplConstants.XmlTagQualifierTypeRef, ImplConstants.XmlAttIdentifier, (string)oldValue) : null;
          if (null != child)
          {
            XmlUtil.SetAttributeValue(child, ImplConstants.XmlAttIdentifier, _qualifierType.getIdentifier());
          }
          // If no element carried the old identifier, this creates one for the new identifier;
          // otherwise it finds the renamed element.
          updateQualifierTypeRef();
        }
      }
    }
    public virtual QualifierItemFullTextInternal getFulltextQualifier()
    {
      return _ftQualifierItem;
    }

    /// <summary>
    /// A non-null value replaces the Fulltext child under Hints, creating Hints if needed. Null
    /// removes only the Fulltext child and leaves Hints in place.
    /// </summary>
    public virtual void setFulltextQualifier(QualifierItemFullTextInternal val)
    {
      _ftQualifierItem = val;
      XmlNode element = GetXmlNode();
      if (null != _ftQualifierItem)
      {
        XmlNode hintsNode = XmlUtil.GetCreateChildElement(element, ImplConstants.XmlTagHints);

        // Removing first keeps a single Fulltext child when the qualifier is set repeatedly.
        XmlUtil.RemoveChildElement(hintsNode, ImplConstants.XmlTagFulltext);

        XmlDocument ownerDoc = (element as XmlNode).OwnerDocument;

        // Create the new node.
        XmlNode childNode = (_ftQualifierItem as XMLSerializable).toDOM(ownerDoc);

        hintsNode.AppendChild(childNode);
      }
      else
      {
        XmlNode hintsNode = XmlUtil.GetChildElement(element, ImplConstants.XmlTagHints);
        if (null != hintsNode)
        {
          XmlUtil.RemoveChildElement(hintsNode, ImplConstants.XmlTagFulltext);
        }
      }
      IsModified = true;
    }




    /// <summary>
    /// Adds a single child QualifierType. </summary>
    ///
    /// <param name="qualifierType">
    /// Child QualifierType. </param>
    public void AddQualifierType(IQualifierTypeInternal qualifierType)
    {
      if (null != qualifierType)
      {
        // Duplicates are detected by identifier, not by reference, and are ignored without an
        // event or a modified flag.
        if (null != GetQualifierType(qualifierType.getIdentifier()))
        {
          return;
        }

        this.AddQualifierTypeInternal(qualifierType, qualifierType.getIdentifier());

        IsModified = true;
        FirePropertyChangedEvent(this, ImplConstants.PrjPtObjectAdded, qualifierType);
      }
    }


    /// <summary>
    /// Removes a single child QualifierType. </summary>
    ///
    /// <param name="qualifierType">
    /// Child QualifierType. </param>
    public void RemoveQualifierType(IQualifierTypeInternal qualifierType)
    {
      if (null != qualifierType)
      {
        // An identifier that is not in the list makes this a no-op, again with no event.
        if (null == GetQualifierType(qualifierType.getIdentifier()))
        {
          return;
        }

        this.RemoveQualifierTypeInternal(qualifierType, qualifierType.getIdentifier());

        IsModified = true;
        FirePropertyChangedEvent(this, ImplConstants.PrjPtObjectRemoved, qualifierType);
      }
    }

    #region IEntityType methods

    public override IEntityType getEntityType()
    {
      // Answers the static of this class, not the base class's static or a value set per instance.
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
    #endregion // Implementation of IEntityType

    #endregion // Methodimplementations


    public override string ToString()
    {
      StringBuilder firstPart = new StringBuilder(base.ToString());

      // String concatenation turns a null qualifier type into an empty value here.
      firstPart.Append(" QualifierType=" + _qualifierType);

      return new string(firstPart.ToString().ToCharArray());
    }

    public override bool Equals(object toWhat)
    {
      bool equal = false;
      // Only instances of this class or a subclass can match. The qualifier state takes no part,
      // and GetHashCode mirrors the base so equal objects hash alike.
      if (toWhat is DynamicEntityContainerTypeInternal)
      {
        equal = base.Equals(toWhat);
      }
      return equal;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    #region Overrides of XMLSerializable

    public override XmlElement toDOM(XmlDocument document)
    {
      XmlElement root = base.toDOM(document);

      if (null != _qualifierType)
      {
        // Only the current qualifier type is written here; list entries appear through the
        // helpers' XML edits.
        XMLFactory.addPropertyToElement("QualifierTypeRef", _qualifierType.getIdentifier(), false, root);
      }

      if (null != _ftQualifierItem)
      {
        // The Hints element is created only when the item actually serializes to a node.
        XmlNode hintsNode = _ftQualifierItem.toDOM(document);
        // only create a Hints node if there is actually a subnode
        if (hintsNode != null)
        {
          XmlNode childNode = XmlUtil.GetCreateChildElement(root, ImplConstants.XmlTagHints);
          childNode.AppendChild(hintsNode);
        }
      }

      return root;
    }

    public override void parseDOM(XmlNode node)
    {
      base.parseDOM(node);

      // read identifier
      XmlNamedNodeMap attrList = node.Attributes;
      XmlNode att = attrList.GetNamedItem(ImplConstants.XmlAttIdentifier);
      // A missing identifier attribute makes this line throw.
      string container_id = att.Value;

      XmlNodeList childNodes = node.ChildNodes;
      for (int i = 0; i < childNodes.Count; i++)
      {
        // Tag names are matched case-insensitively using the invariant culture.
        if (ImplConstants.XmlTagQualifierTypeRef.ToLower(CultureInfo.InvariantCulture).Equals(childNodes.Item(i).Name.ToLower(CultureInfo.InvariantCulture)))
        {
          attrList = childNodes.Item(i).Attributes;
          att = attrList.GetNamedItem(ImplConstants.XmlAttIdentifier);
          if (null == att)
            throw new System.Exception("QualifierTypeRef node invalid, no identifier found!");
          IQualifierTypeInternal qualifierType = this.Project.GetQualifierType(att.Value);
          if (null == qualifierType)
          {
            // An unresolved reference becomes an error qualifier type flagged CannotCreateItem, so
            // loading can go on.
            qualifierType = this.Project.GetErrorQualifierType(att.Value);

            ((IErrorItem)qualifierType).ErrorType = ErrorItemErrorType.CannotCreateItem;
          }

          // deregister with the old one
          PropertyHandler.DeregisterPropertyChangedHandler(this.ObjectChangedHandler, (TypeInternal)_qualifierType);
          // register with the new one
          PropertyHandler.RegisterPropertyChangedHandler(this.ObjectChangedHandler, (TypeInternal)qualifierType);

          // Each QualifierTypeRef becomes current in turn, so the last one in the node wins.
          _qualifierType = qualifierType;


          if (null == _qualifierType)
          {
            throw new System.Exception("QualifierTypeRef node invalid, QualifierType [" + att.Value + "] not found in project [" + this.Project.Identifier + "]!");
          }

          // Every reference also joins the list. This fires PrjPtObjectAdded and sets IsModified
          // during parsing.
          AddQualifierType(qualifierType);
        }
        else if (ImplConstants.XmlTagHints.ToLower(CultureInfo.InvariantCulture).Equals(childNodes.Item(i).Name.ToLower(CultureInfo.InvariantCulture)))
        {
          // Inside Hints only the Fulltext child is read; a Hints element without one is skipped.
          XmlElement hintsNode = XmlUtil.GetChildElement(childNodes.Item(i), ImplConstants.XmlTagFulltext);
          if (hintsNode == null)
          {
            continue;
          }
          object hintsObject = XMLFactory.createFromNode(hintsNode);
          if (hintsObject is QualifierItemFullTextInternal)
          {
            // Assigned directly rather than through setFulltextQualifier, so the parsed XML is not
            // rewritten. Results of other types are ignored.
            _ftQualifierItem = hintsObject as QualifierItemFullTextInternal;
          }
        }
      }
    }

    private static void InitXmlTags()
    {
      // The full-text item's tags must be registered so that XMLFactory.createFromNode can build
      // it in parseDOM.
      QualifierItemFullTextInternal.InitXmlTags();
    }


    #endregion // Overrides of XMLSerializable

    #region helper methods

    /// <summary>
    /// The map is updated first: a duplicate key throws there before the list or the XML change.
    /// GetCreateChildElement reuses an element already written by updateQualifierTypeRef.
    /// </summary>
    private void AddQualifierTypeInternal(IQualifierTypeInternal qualifierType, string identifier)
    {
      // 1. add in map
      qualifierTypesMap.Add(qualifierType.getIdentifier(), qualifierType);

      // 2. add in list
      qualifierTypes.Add(qualifierType);

      // 3. add to XML
      XmlNode element = XmlUtil.GetCreateChildElement(GetXmlNode(), ImplConstants.XmlTagQualifierTypeRef, ImplConstants.XmlAttIdentifier, qualifierType.getIdentifier());
    }

    /// <summary>
    /// The element removal is keyed by identifier, so it also removes the reference shared with the
    /// current qualifier type when the two match.
    /// </summary>
    private void RemoveQualifierTypeInternal(IQualifierTypeInternal qualifierType, string identifier)
    {
      // 1. Remove from map
      qualifierTypesMap.Remove(identifier);

      // 2. remove from list
      int itemCount = GetQualifierTypeIndex(qualifierType.getIdentifier());
      if (0 <= itemCount)
      {
        qualifierTypes.RemoveAt(itemCount);
      }
      // alternative: remove the entire subnode and create a new node
      XmlNode element = GetXmlNode();
      XmlUtil.RemoveChildElement(element, ImplConstants.XmlTagQualifierTypeRef, ImplConstants.XmlAttIdentifier, identifier);
    }

    /// <summary>
    /// Linear search returning the position of the first match, or -1. Example: for [A, B] and "B",
    /// the counter reaches 1 and that is returned.
    /// </summary>
    private int GetQualifierTypeIndex(string identifier)
    {
      int index = -1;
      int itemCount = -1;
      foreach (IQualifierTypeInternal curItem in qualifierTypes)
      {
        itemCount++;
        if (identifier == curItem.getIdentifier())
        {
          index = itemCount;
          break;
        }
      }

      return index;
    }

    /// <summary>
    /// Ordinal string comparison over the list; returns null when nothing matches, which the add,
    /// remove and set methods treat as absence.
    /// </summary>
    private IQualifierTypeInternal GetQualifierType(string identifier)
    {
      IQualifierTypeInternal item = null;
      foreach (IQualifierTypeInternal curItem in qualifierTypes)
      {
        if (identifier == curItem.getIdentifier())
        {
          item = curItem;
          break;
        }
      }

      return item;
    }

    #endregion
  }

}
