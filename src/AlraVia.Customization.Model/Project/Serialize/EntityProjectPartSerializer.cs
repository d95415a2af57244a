/*
 * Converts entities to and from an XML transport form: their primitive properties, access control
 * entries, and renditions with components whose content is stored either as readable text (with
 * encoding and byte-order-mark details) or as Base64. Writing runs WriteXml into
 * WritePropertiesXml and WriteContentXml, which pass values through WritePropertyValueXml and
 * WriteContentTagXml. Reading uses ParseEntityPropertiesXml and ParseContentXml. ParseContentXml
 * first runs the CheckContentXml comparison and only then ParseRenditionXml, ParseComponentXml and
 * ParseContentTagXml. Both directions skip the same properties, using the instance tables
 * specialProperty and mappedProperty and a shared static exclusion set. The static helpers store a
 * property either as an attribute of an element or as a child element carrying a Value attribute
 * or text.
 */
namespace AlraVia.Customization.Model.Project.Serialize
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.IO;
  using System.Text;

  using AlraVia.Cafe.Model;
  using AlraVia.Cafe.Model.Serialize;
  using AlraVia.Cafe.Util;
  using AlraVia.Customization.Model.DataDict;
  using AlraVia.Customization.Lib.Impl;
  using AlraVia.Customization.Lib.Util;

  using AlraVia.Base.Types;

  using System.Xml;

  using System.Collections.Generic;
  using AlraVia.adc.ido.util;
  using AlraVia.Base.Exceptions;

  /// <summary>
  /// Load and Import return null for any input. The XML work is done by the Write, Parse and Check
  /// methods and the static property helpers.
  /// </summary>
  public class EntityProjectPartSerializer : AbstractModelObjectSerializer
  {
    /// <summary>
    /// Holds property identifiers that neither ParseEntityPropertiesXml nor WritePropertiesXml
    /// handle. Only the keys are looked up; the values are never read. Both constructors add the
    /// OwnerId property here.
    /// </summary>
    protected Hashtable specialProperty = new Hashtable();

    /// <summary>
    /// Maps a property identifier to the XML name used for it on both the read and write paths. An
    /// identifier mapped to null is skipped, and identifiers without an entry keep their own name.
    /// The exclusion set is still checked against the original identifier, not the mapped name.
    /// </summary>
    protected System.Collections.IDictionary mappedProperty = new Hashtable();

    public EntityProjectPartSerializer()
      : base()
    {
      specialProperty["nordaza.dms:OwnerId"] = "nordaza.dms:OwnerId";
    }

    public EntityProjectPartSerializer(String identifier)
      : base(identifier)
    {
      specialProperty["nordaza.dms:OwnerId"] = "nordaza.dms:OwnerId";
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801")]
    public override Object Load(IModelItem item, Object parentItem, Object persistenceObject, params Object[] context)
    {
      // no reasonable implementation
      return  null;
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801")]
    public override IModelItem Import(IModelItem item, IModelItem parentItem, Object persistenceObject)
    {
      // no reasonable implementation
      return  null;
    }

    /// <summary>
    /// Returns the XML document cached in entity.PersistenceObject. On first use it builds the
    /// document from the content stream of the main component found by GetModelContent. When there
    /// is no such component or stream, the document stays empty. A PersistenceObject that is not an
    /// XmlDocument is replaced by the new document.
    /// </summary>
    public virtual System.Xml.XmlDocument GetCreatePersistenceObject(IEntity entity)
    {
      System.Xml.XmlDocument xmlDocument = entity.PersistenceObject as System.Xml.XmlDocument;
      if (xmlDocument == null)
      {
        xmlDocument = new System.Xml.XmlDocument();
        // A null resolver keeps XmlDocument.Load from fetching external DTDs or entities that the
        // content refers to.
        xmlDocument.XmlResolver = null;
        // The document is attached before it is filled, so later calls return this same instance
        // instead of reading the stream again.
        entity.PersistenceObject = xmlDocument;
        // get xml content, fill dom structure
        IEntityComponent modelComponent = this.GetModelContent(entity);
        Stream xmlStream = modelComponent == null ? null : modelComponent.Content;
        if (xmlStream != null)
        {
          xmlDocument.Load(xmlStream);
        }
      }

      return xmlDocument;
    }
    
    /// <summary>
    /// Returns the main component of the rendition that Renditions.GetSingleItem yields, or null
    /// when that result is not an IEntityRendition. GetCreatePersistenceObject reads from this
    /// component and SetModelXmlContent writes to it.
    /// </summary>
    public virtual IEntityComponent GetModelContent(IEntity entity)
    {
      IEntityComponent modelComponent1 = null;

      IEntityRendition entityRendition = entity.Renditions.GetSingleItem() as IEntityRendition;
      if (entityRendition != null)
      {
        modelComponent1 = entityRendition.MainComponent;
      }

      return modelComponent1;
    }

    /// <summary>
    /// Serializes the document into a new memory stream and makes it the Content of the component
    /// from GetModelContent. That component must exist; when GetModelContent returns null, the
    /// assignment throws NullReferenceException.
    /// </summary>
    public virtual void SetModelXmlContent(IEntity entity, System.Xml.XmlDocument xmlDocument)
    {
      MemoryStream documentStream = new MemoryStream();
      xmlDocument.Save(documentStream);
      // Save leaves the position at the end; rewinding lets whoever reads Content start at the
      // first byte.
      documentStream.Position = 0;

      IEntityComponent modelComponent = this.GetModelContent(entity);
      modelComponent.Content = documentStream;
    }

    private static HashSet<String> excludedPropertyIdentifiers = null;

    /// <summary>
    /// Lists property identifiers that ParseEntityPropertiesXml and WritePropertiesXml leave alone,
    /// in addition to specialProperty. The set is built on first access and then shared by every
    /// instance of the class.
    /// </summary>
    private static HashSet<String> ExcludedPropertyIdentifiers
    {
      get
      {
        if (excludedPropertyIdentifiers == null)
        {
          excludedPropertyIdentifiers = new HashSet<string>();
          excludedPropertyIdentifiers.Add("nordaza.dms:ArchiveId");
          excludedPropertyIdentifiers.Add("nordaza.dms:DefaultArchive");
          excludedPropertyIdentifiers.Add("nordaza.dms:EntityTypeId");
          excludedPropertyIdentifiers.Add("nordaza.dms:Id");
          excludedPropertyIdentifiers.Add("nordaza.dms:Identifier");
          excludedPropertyIdentifiers.Add("nordaza.dms:OwnerId");
          excludedPropertyIdentifiers.Add("nordaza.Customization:ProjectId");
          excludedPropertyIdentifiers.Add("nordaza.dms:PropertyTypeId");
          excludedPropertyIdentifiers.Add("nordaza.dms:PropertyTypeId");
          excludedPropertyIdentifiers.Add("nordaza.Customization:RecordTypeId");
          excludedPropertyIdentifiers.Add("nordaza.dms:SourceEntityType");
          excludedPropertyIdentifiers.Add("nordaza.dms:SourcePropertyType");
          excludedPropertyIdentifiers.Add("nordaza.dms:SuperEntityType");
          excludedPropertyIdentifiers.Add("nordaza.dms:TargetPropertyType");
          excludedPropertyIdentifiers.Add("nordaza.dms:TargetEntityType");
        }
        return excludedPropertyIdentifiers;
      }
    }

    /// <summary>
    /// Copies property values from xmlNode into the entity, one primitive descriptor of the entity
    /// type at a time. It skips specialProperty keys, mappedProperty entries mapped to null, and
    /// excluded identifiers. A value is set only when the XML yields one and it differs from the
    /// current value. Returns false when at least one differing value could not be set because the
    /// entity is not new and the user lacks Write rights; all other values are still applied.
    /// </summary>
    protected bool ParseEntityPropertiesXml(IEntity entity, XmlNode xmlNode)
    {
      bool ret = true;
      IEntityType entityType = entity.EntityType;
      IModelItemCollection pDescriptors = entityType.PrimitiveDescriptors;
      if (pDescriptors != null && 0 < pDescriptors.Count)
      {
        HashSet<String> xmlTagList = ExcludedPropertyIdentifiers;

        foreach (IPrimitiveDescriptor pDesc in pDescriptors)
        {
          Accessibility access = pDesc.Accessibility;
          // && binds tighter than ||, so ReadWrite descriptors are always taken and Supplemental
          // ones only while the entity state is New. Any other accessibility is skipped.
          if (ModelItemState.New == entity.State && Accessibility.Supplemental == access || Accessibility.ReadWrite == access)
          {
            IPrimitiveType pType = pDesc.PropertyType as IPrimitiveType;

            string prefixedPropertyName = pType.Identifier;

            if (!specialProperty.Contains(prefixedPropertyName))
            {
              // The mapped name is used only for the XML lookup; the entity attribute is still
              // read and set under prefixedPropertyName.
              string xmlPropertyName = mappedProperty.Contains(prefixedPropertyName) ? (string)mappedProperty[prefixedPropertyName] : prefixedPropertyName;

              if (xmlPropertyName != null && !xmlTagList.Contains(prefixedPropertyName))
              {
                DataType dt = pType.DataType;
                bool isMulti = pType.IsMultivalue;

                // The type argument is null, and Type.IsAssignableFrom returns false for null. So
                // the LocalizedString branch of ParsePropertyValueXml is never taken here, and
                // values come from the DmsXml list or single-value conversion by data type.
                Object xmlVal =
                EntityProjectPartSerializer.ParsePropertyValueXml(xmlPropertyName, dt, isMulti, null, xmlNode);

                // A null result leaves the entity attribute untouched rather than clearing it.
                if (xmlVal != null)
                {
                  Object existingVal = entity.GetAttributeValueBySourceName(prefixedPropertyName);
                  if (isMulti)
                  {
                    // Multi-values are compared as collections through DmsXml.SetsAreEqual; the
                    // setter runs only when that reports a difference.
                    if (!DmsXml.SetsAreEqual((IEnumerable)xmlVal, (IEnumerable)existingVal))
                    {
                      // New entities can always be changed. Existing ones need the Write right;
                      // otherwise the value is left alone and the method returns false.
                      if (ModelItemState.New == entity.State || entity.UserHasRight(AccessRights.Write))
                      {
                        entity.SetAttributeValueBySourceName(prefixedPropertyName, xmlVal);
                      }
                      else
                      {
                        ret = false;
                      }
                    }
                  }
                  else if (!xmlVal.Equals(existingVal))
                  {
                    if (ModelItemState.New == entity.State || entity.UserHasRight(AccessRights.Write))
                    {
                      entity.SetAttributeValueBySourceName(prefixedPropertyName, xmlVal);
                    }
                    else
                    {
                      ret = false;
                    }
                  }
                }
              }
            }
          }
        }
      }
      return ret;
    }

    public static void WritePropertyValueXml(String pName, DataType dt, bool isMultiValue, Object pValue, XmlNode xmlNode)
    {
      if (isMultiValue)
      {
        // Only the first non-null element decides the format: leading nulls are skipped, and an
        // empty or all-null collection falls through to the list branch.
        bool first = false;
        if (pValue != null)
        {
          var enumerator = ((IEnumerable)pValue).GetEnumerator();
          while (enumerator.MoveNext())
          {
            if (enumerator.Current != null)
            {
              first = enumerator.Current is LocalizedString;
              break;
            }
          }
        }
        if (first)
        {
          // create a new property with the name
          XmlElement pEl = DmsXml.GetPropertyElement(xmlNode, pName);
          if (pEl != null)
          {
            // The old element is removed rather than reused, so items from an earlier write do not
            // remain next to the new ones.
            xmlNode.RemoveChild(pEl);
          }
          pEl = DmsXml.CreatePropertyElement(xmlNode, pName);

          foreach (LocalizedString ls in (IEnumerable)pValue)
          {
            XmlElement pEl2 = DmsXml.CreatePropertyElement(pEl, DmsXml.XmlTagValue);
            XmlNode x = AlraVia.adc.ido.util.LocalizedStringUtil.toDOM(CafeXmlUtil.GetDocument(pEl), ls, pEl2.Name, pEl2);
            if (x == null)
            {
              pEl.RemoveChild(pEl2);
            }
          }
        }
        else
        {
          if (pValue != null)
          {
            bool isDateTime = DataType.DateTime.Equals(dt);
            // Arrays and other collections are passed as their own types so the matching
            // SetListValues overload is chosen. A non-array value must implement IList, or the
            // cast throws InvalidCastException.
            if (pValue is Array)
            {
              DmsXml.SetListValues(xmlNode, pName,
                                        (Array)pValue,
                                        isDateTime);
            }
            else
            {
              DmsXml.SetListValues(xmlNode, pName,
                                        (IList)pValue,
                                        isDateTime);
            }
          }
        }
      }
      else
      {
        if (pValue is LocalizedString)
        {
          // create a new property with the name
          XmlElement pEl = DmsXml.GetCreatePropertyElement(xmlNode, pName);
          XmlNode x = AlraVia.adc.ido.util.LocalizedStringUtil.toDOM(CafeXmlUtil.GetDocument(xmlNode), (LocalizedString)pValue, pEl.Name, pEl);
          if (x == null)
          {
            xmlNode.RemoveChild(pEl);
          }
        }
        else if (pValue != null)
        {
          bool isDateTime = DataType.DateTime.Equals(dt);
          DmsXml.SetProperty(xmlNode, pName,
                                    pValue, isDateTime);
        }
      }
    }

    /// <summary>
    /// Writes EntityTypeId first, then every persistent, non-system attribute whose source name
    /// contains a colon, in sorted name order. Each attribute passes the same filters as the parse
    /// path (specialProperty, mappedProperty, exclusion set) and must have a primitive descriptor
    /// with ReadWrite or Supplemental accessibility. Unlike ParseEntityPropertiesXml, the entity
    /// state plays no part here.
    /// </summary>
    public virtual void WritePropertiesXml(IEntity entity, XmlNode xmlNode)
    {
      // Holds the value a DisplayName must equal to be left out: the DisplayIdentifier for
      // projects and the Identifier for all other entities.
      string PersonDisplayName = "";
      if (entity is IProject)
      {
        PersonDisplayName = entity.DisplayIdentifier;
      }
      else
      {
        PersonDisplayName = entity.Identifier;
      }
      IEntityType entityType = entity.EntityType;
      // The entity type goes in as a plain string before any other property, so it is present even
      // when no attribute passes the filters.
      WritePropertyValueXml("nordaza.dms:EntityTypeId", DataType.String, false,
                             entityType.Identifier, xmlNode);

      // The Hashtable only gathers the names; Hashtable.Add throws ArgumentException if two
      // attributes share a source name.
      IDictionary sortedList = new Hashtable();
      foreach (IModelItemAttribute attr in entity.Attributes)
      {
        if (attr.IsPersistent && !attr.IsSystemType)
        {
          string name = attr.SourceName;
          // Names without a colon have no namespace part and are never written.
          if (name.Contains(":"))
          {
            sortedList.Add(attr.SourceName, attr.SourceName);
          }
        }
      }

      HashSet<String> xmlTagList = ExcludedPropertyIdentifiers;

      // SortedList orders the keys with the default comparer, so the element order in the output
      // does not depend on the Hashtable's internal order.
      foreach (String prefixedPropertyName in new SortedList(sortedList).Keys)
      {
        if (!specialProperty.Contains(prefixedPropertyName))
        {
          string xmlPropertyName = mappedProperty.Contains(prefixedPropertyName) ? (string)mappedProperty[prefixedPropertyName] : prefixedPropertyName;

          if (xmlPropertyName != null && !xmlTagList.Contains(prefixedPropertyName))
          {
            IPropertyDescriptor pDesc = entityType.PrimitiveDescriptors.GetItemByIdentifier(prefixedPropertyName) as IPropertyDescriptor;
            if (pDesc is IPrimitiveDescriptor)
            {
              IPrimitiveDescriptor pDescCustom = (IPrimitiveDescriptor)pDesc;
              Accessibility access = pDescCustom.Accessibility;

              if (Accessibility.ReadWrite == access || Accessibility.Supplemental == access)
              {
                Object attrValue = entity.GetAttributeValueBySourceName(prefixedPropertyName);

                // Skips a DisplayName that repeats the identifier chosen above. For example, a
                // project whose DisplayIdentifier is "Sales" and whose DisplayName is also "Sales"
                // gets no DisplayName entry, while a DisplayName of "Sales report" is written.
                if (!("nordaza.dms:DisplayName".Equals(prefixedPropertyName) && PersonDisplayName.Equals(attrValue)))
                {
                  IPrimitiveType type = (IPrimitiveType)pDescCustom.PropertyType;
                  DataType dt = type.DataType;
                  bool isMulti = type.IsMultivalue;

                  WritePropertyValueXml(xmlPropertyName, dt, isMulti, attrValue, xmlNode);
                }
              }
            }
            else if (pDesc != null)
            {
              // Descriptors that are not primitive are only traced and skipped; a null descriptor
              // is skipped without a trace.
              System.Diagnostics.Trace.WriteLine(
              string.Format("can not write value with descriptor type {2} for property {1} of entity {0} as xml! -> ignored!",
                              entity.Identifier, prefixedPropertyName, pDesc.GetType().Name));
            }
          }
        }
      }
    }

    /// <summary>
    /// Writes one ACE child per access control entry, found or created by its UserOrGroupId
    /// attribute, and stores the access rights inside it.
    /// </summary>
    public virtual void WriteAclXml(IACL acl, XmlNode xmlNode)
    {
      foreach (IACE ace in acl.Aces)
      {
        long id = ace.UserOrGroupId;
        AccessRights accessRights = ace.AccessRight;

        XmlElement elemACE = DmsXml.GetCreateChildElement(
        xmlNode,
        ImplConstants.XmlTagACE,
        "nordaza.dms:UserOrGroupId",
        id.ToString());

        // The rights go in as their enum ToString text, even though the declared data type is
        // Long.
        WritePropertyValueXml(DmsXml.DmsPtAccessRights, DataType.Long, false,
        accessRights.ToString(), elemACE);
      }
    }

    /// <summary>
    /// Accepts the encodings whose content may be written as readable text: UTF-8, UTF-7, ASCII,
    /// UnicodeEncoding, and code pages 1252 and 28591. Any other encoding makes WriteContentTagXml
    /// fall back to Base64.
    /// </summary>
    private static bool IsStandardEncoding(Encoding encoding)
    {
      if (encoding is UTF8Encoding ||
          encoding.CodePage == 1252 ||
          encoding.CodePage == 28591 ||
          encoding is UTF7Encoding ||
          encoding is ASCIIEncoding ||
          encoding is UnicodeEncoding)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Compares the tails of two arrays, from the given start positions, with object.Equals; the
    /// remaining lengths must match. For example, {1,2,3} from 1 and {2,3} from 0 give true. Two
    /// empty tails also give true, because the loop never runs and the two starting zeros are
    /// equal.
    /// </summary>
    protected static bool CompareArrays(Array ms1, long pos1,
                                            Array ms2, long pos2)
    {
      if (ms1.Length - pos1 != ms2.Length - pos2)
      {
        return false;
      }

      // Both values start as equal zeros so the loop condition holds on its first check.
      Object value1 = 0;
      Object value2 = 0;
      while (pos1 < ms1.Length && pos2 < ms2.Length && object.Equals(value1, value2))
      {
        value1 = ms1.GetValue(pos1++);
        value2 = ms2.GetValue(pos2++);
      }

      return object.Equals(value1, value2);
    }

    /// <summary>
    /// gets the content of an IEntityComponent and writes it as a xml content tag.
    /// note that this cannot be done for arbitrary content, but only for content
    /// that complies with the part reader and part writer for xml content (only utf-8 conform encodings)
    /// </summary>
    /// <param name="content"></param>
    /// <param name="xmlComp"></param>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031")]
    private static void WriteContentTagXml(IEntityComponent content, XmlNode xmlComp, bool escapeContent)
    {
      // content as xml
      string mimeType = content.MimeType;

      // The Content element is created before any check, so it exists even when nothing is written
      // into it; ParseContentTagXml depends on finding it.
      XmlElement xmlContent = DmsXml.GetCreateChildElement(
      xmlComp,
      ImplConstants.XmlTagContent);

      MemoryStream memstr = content.Content as MemoryStream;

      // Only MemoryStream content is written; any other stream leaves Content empty.
      if (memstr == null)
      {
        return;
      }

      Encoding contentEncoding = null;
      Encoding detectedEncoding = null;
      // Reads the component's declared encoding name. An unknown name makes GetEncoding throw,
      // which is swallowed and leaves both encodings null. detectedEncoding keeps this declared
      // value for the Encoding attribute decision near the end.
      string encodingString = content.Encoding;
      if (encodingString != null && encodingString.Length > 0)
      {
        try
        {
          contentEncoding = detectedEncoding = Encoding.GetEncoding(encodingString);
        }
        catch (Exception) { /* ignore */ }
      }

      // For XML content, the encoding XmlTextReader reports after the first node (from the
      // declaration or a byte-order mark) replaces the declared one, and UTF-8 is assumed when
      // there is none. Plain text without a declared encoding is read as windows-1252. Other MIME
      // types keep the declared encoding, or none.
      if ("text/xml".Equals(mimeType))
      {
        XmlTextReader tr;
        tr = new XmlTextReader(memstr);
        tr.XmlResolver = null;
        try
        {
          // Read errors are ignored because the reader is only used for its Encoding. The stream
          // position is reset before the text is decoded below.
          tr.Read();
          Encoding detected = tr.Encoding;
          if (detected != null)
          {
            contentEncoding = detected;
          }
        }
        catch (Exception) { /* ignore */ }

        if (contentEncoding == null)
        {
          contentEncoding = Encoding.UTF8;
        }
      }
      else if ("text/plain".Equals(mimeType) && contentEncoding == null)
      {
        contentEncoding = Encoding.GetEncoding("windows-1252");
      }

      // check whether we could in theory write the component as readable text
      if (contentEncoding != null && !EntityProjectPartSerializer.IsStandardEncoding(contentEncoding))
      {
        // An encoding outside IsStandardEncoding turns the content into binary.
        contentEncoding = null;
      }

      byte[] preamble = null;
      string textLoaded = null;
      if (contentEncoding != null)
      {
        try
        {
          // check whether we can write readable encoded text
          memstr.Position = 0;
          // Passing true lets StreamReader switch encodings when it meets a byte-order mark. The
          // mark itself does not end up in textLoaded.
          StreamReader reader = new StreamReader(memstr, contentEncoding, true);
          textLoaded = reader.ReadToEnd();
          // CurrentEncoding is compared by reference, so any other instance the reader settled on
          // replaces the chosen encoding and must pass IsStandardEncoding again.
          if (!object.ReferenceEquals(reader.CurrentEncoding, contentEncoding))
          {
            contentEncoding = reader.CurrentEncoding;
            if (!EntityProjectPartSerializer.IsStandardEncoding(contentEncoding))
            {
              contentEncoding = null;
            }
          }
        }
        catch (Exception)
        {
          // Any decoding failure makes the content binary.
          contentEncoding = null;
        }

        if (contentEncoding != null)
        {
          // tempPreamble will hold the encoding's preamble bytes if they are actually present at
          // the start of the stream, and stays empty otherwise. preamble records this for the
          // output attribute; it stays null for encodings that have no preamble at all.
          byte[] tempPreamble = new byte[0];
          byte[] loadedPreamble = contentEncoding.GetPreamble();


          if (loadedPreamble.Length > 0)
          {
            if (memstr.Length >= loadedPreamble.Length)
            {
              memstr.Position = 0;
              byte[] readPreamble = new byte[loadedPreamble.Length];
              memstr.Read(readPreamble, 0, readPreamble.Length);
              if (CompareArrays(readPreamble, 0,
                                                   loadedPreamble, 0))
              {
                tempPreamble = readPreamble;
              }
            }
            preamble = tempPreamble;
          }

          // The size is only an initial capacity; the writer grows the stream as needed.
          MemoryStream memstr2 = new MemoryStream(System.Convert.ToInt32(memstr.Length) + loadedPreamble.Length - tempPreamble.Length);
          // StreamWriter writes the encoding's preamble at the start of the empty stream before
          // the text.
          StreamWriter writer = new StreamWriter(memstr2, contentEncoding);

          writer.Write(textLoaded);

          writer.Flush();

          memstr.Position = 0;
          // Skips the preamble the writer added when the original lacked one. With UTF-8's
          // three-byte mark, an original that starts with the mark gives 3 - 3 = 0, so both
          // streams compare from their first byte. An original without it gives 3 - 0 = 3, which
          // skips the writer's mark.
          memstr2.Position = loadedPreamble.Length - tempPreamble.Length;

          // Text is kept as text only if re-encoding reproduces the original bytes exactly;
          // otherwise the content is stored as Base64, so no byte is lost.
          if (!EntityProjectPartSerializer.CompareStreams(memstr, memstr2))
          {
            contentEncoding = null;
          }
        }
      }

      if (contentEncoding == null)
      {
        // content is binary
        memstr.Position = 0;
        // The whole original stream is Base64-encoded from its first byte, including any
        // byte-order mark.
        textLoaded = Base.Types.Convert.ToBase64String(memstr);
      }

      if (contentEncoding != null)
      {
        // content is text
        XmlNode child = DmsXml.CreateChildElement(xmlContent, ImplConstants.XmlTagPlain);
        if ("text/xml".Equals(mimeType))
        {
          // An Encoding attribute is added for XML content when the encoding in effect differs
          // from the declared one, or from UTF-8 when none was declared. This matches the order
          // ParseContentTagXml uses to recover the encoding: attribute first, then the declared
          // encoding, then UTF-8.
          if ((detectedEncoding != null && !contentEncoding.Equals(detectedEncoding))
            || (detectedEncoding == null && !contentEncoding.Equals(Encoding.UTF8)))
          {
            DmsXml.SetAttributeValue(child, ImplConstants.XmlTagEncoding, contentEncoding.WebName);
          }
        }
        if (preamble != null)
        {
          // The hex preamble lets ParseContentTagXml write the byte-order mark back before the
          // text, since the CDATA text does not contain it.
          DmsXml.SetAttributeValue(child, ImplConstants.XmlTagPreamble, Base.Types.Convert.ToHexString(preamble));
        }
        // With escapeContent set, the text goes through XmlUtil.EscapeXmlContent before it is
        // wrapped in CDATA. ParseContentTagXml undoes this under the same flag.
        XmlNode contentCData = CafeXmlUtil.GetDocument(child).CreateCDataSection(escapeContent ? XmlUtil.EscapeXmlContent(textLoaded) : textLoaded);
        child.AppendChild(contentCData);
      }
      else
      {
        // content is binary
        XmlNode child = DmsXml.CreateChildElement(xmlContent, ImplConstants.XmlTagBase64);
        XmlNode text = CafeXmlUtil.GetDocument(child).CreateTextNode(textLoaded);
        child.AppendChild(text);
      }
    }

    /// <summary>
    /// Rebuilds the Renditions element from scratch. Each rendition becomes a Rendition keyed by
    /// RendNo, with an isOriginalRendition flag. Under its Components, each component becomes a
    /// Component keyed by ContNo, carrying ContentType, DisplayName, Encoding, isMainComponent and
    /// the content from WriteContentTagXml. Entities without renditions leave xmlNode untouched.
    /// </summary>
    public virtual void WriteContentXml(IEntity entity, XmlNode xmlNode)
    {
      // renditions
      IModelItemCollection rendColl = entity.Renditions;

      if (rendColl != null && 0 < rendColl.Count)
      {
        XmlElement xmlRenditions = DmsXml.GetCreateChildElement(xmlNode, ImplConstants.XmlTagRenditions);
        // RemoveAll drops all earlier children and attributes, so renditions or components that no
        // longer exist do not survive a rewrite.
        xmlRenditions.RemoveAll();
        foreach (IEntityRendition rendition in rendColl)
        {
          XmlElement xmlRendition = DmsXml.GetCreateChildElement(
          xmlRenditions,
          ImplConstants.XmlTagRendition,
          "nordaza.dms:RendNo",
          rendition.RenditionNumber.ToString());

          // original rendition
          WritePropertyValueXml("isOriginalRendition", DataType.Bool, false,
          rendition.IsOriginalRendition, xmlRendition);


          // components
          IModelItemCollection comps = rendition.Components;
          if (comps != null && 0 < comps.Count)
          {
            XmlElement xmlComps = DmsXml.GetCreateChildElement(xmlRendition,
            ImplConstants.XmlTagComponents);

            foreach (IEntityComponent content in comps)
            {
              XmlElement xmlComp = DmsXml.GetCreateChildElement(xmlComps,
              ImplConstants.XmlTagComponent,
              DmsXml.DmsPtContNo,
              content.ComponentNumber.ToString());

              WritePropertyValueXml("nordaza.dms:ContentType", DataType.String, false,
              content.MimeType, xmlComp);

              WritePropertyValueXml("nordaza.dms:DisplayName", DataType.String, false,
              content.DisplayName, xmlComp);

              WritePropertyValueXml("nordaza.dms:Encoding", DataType.String, false,
              content.Encoding, xmlComp);

              WritePropertyValueXml("isMainComponent", DataType.Bool, false,
              content.IsMainComponent, xmlComp);

              // Whether content is escaped depends only on the entity type identifier.
              // CheckContentXml and ParseContentXml make the same test, so both directions agree.
              bool escapeContent = ImplConstants.DmsEntityContentToBeEscaped.Contains(entity.EntityType.Identifier);

              EntityProjectPartSerializer.WriteContentTagXml(content, xmlComp, escapeContent);
            }
          }
        }
      }
    }

    /// <summary>
    /// Properties are written before content, into the same xmlEntity element.
    /// </summary>
    public void WriteXml(IEntity entity, XmlNode xmlTransportNode, XmlNode xmlEntity)
    {
      WritePropertiesXml(entity, xmlEntity);
      WriteContentXml(entity, xmlEntity);
    }

    /// <summary>
    /// Gets the XmlNamespaceUri represented by this instance.
    /// </summary>
    public static String NameSpaceUri
    {
      get
      {
        return "http://transport.example/CustClient/CUSTLIB/Transport.xsd";
      }
    }

    /// <summary>
    /// Gets the Namespace of the specified property.
    /// If the specified name does not contain a Namespace component, null is returned
    /// </summary>
    /// <param name="name">the property name</param>
    /// <returns>the Namespace, or null</returns>
    public static string NameSpace(string name)
    {
      if (name == null)
      {
        return null;
      }
      String nsSeparator = ":";
      // LastIndexOf splits at the last colon. For example, "nordaza.dms:OwnerId" gives
      // "nordaza.dms", and "a:b:c" gives "a:b".
      int pos = name.LastIndexOf(nsSeparator);
      if (pos < 0)
      {
        return null;
      }
      return name.Substring(0, pos);
    }

    /// <summary>
    /// Gets the unqualified name of a Property Name.
    /// Qualified names are splitted after the last name space separator
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static String BaseName(String name)
    {
      if (name == null)
      {
        return null;
      }
      String nsSeparator = ":";
      // For example, "nordaza.dms:OwnerId" gives "OwnerId". A name without a colon is returned
      // unchanged.
      int pos = name.LastIndexOf(nsSeparator);
      if (pos < 0)
      {
        return name;
      }
      return name.Substring(pos + nsSeparator.Length);
    }

    /// <summary>
    /// returns the text representation of the specified object
    /// </summary>
    /// <param name="pValue">the value to return as string</param>
    /// <returns>the text equivalent, if this is possible; otherwise null
    /// </returns>
    public static String GetStringForObject(Object pValue)
    {
      // Turns a value into the text stored in XML. AccessRights go through AccessRightsUtil,
      // DefaultDelivery and VersioningBehaviour through their TextConvert maps, other enums
      // through EnumUtil, and everything else through DataTypeUtil.stringForObject. The three
      // specific types are tested before the general Enum branch, so they get their own text
      // forms. HasListValue, HasPropertyValue and SetProperty all store or compare the result of
      // this method.
      String valueString = null;
      if (pValue is AccessRights)
      {
        valueString = AccessRightsUtil.ToTextAccessRights((AccessRights)pValue);
      }
      else if (pValue is DefaultDelivery)
      {
        valueString = Model.TextConvert.ModelToTextDefaultDeliveryMap[((DefaultDelivery)pValue)];
      }
      else if (pValue is VersioningBehaviour)
      {
        valueString = Model.TextConvert.ModelToTextVersioningBehaviorMap[((VersioningBehaviour)pValue)];
      }
      else if (pValue is System.Enum)
      {
        valueString = EnumUtil.getNameWithoutSpaces((Enum)pValue);
      }
      else
      {
        valueString = DataTypeUtil.stringForObject(pValue);
      }
      return valueString;
    }

    /// <summary>
    /// gets the xml attribute value of the specified attribute name
    /// </summary>
    /// <param name="xmlNode">the node to get the attribute value from</param>
    /// <param name="attributeName">the name of the attribute</param>
    /// <returns>the value if the node has an attribute with the 
    /// specified name, otherwise null</returns>
    public static string GetAttributeValue(XmlNode xmlNode, string attributeName)
    {
      return XmlUtil.GetAttributeValue(xmlNode, attributeName);
    }

    /// <summary>
    /// gets the xml child element with the specified name
    /// </summary>
    /// <param name="xmlParent">the parent node</param>
    /// <param name="propertyName">the name of the wanted child node</param>
    /// <returns>the wanted child node, or null if it can not be found
    /// </returns>
    public static XmlElement GetPropertyElement(XmlNode xmlParent, string propertyName)
    {
      return GetChildElement(xmlParent, propertyName);
    }

    /// <summary>
    /// gets a child element that has the specified name
    /// and - optionally - an attribute with the specified name and value
    /// </summary>
    /// <param name="xmlTarget">the parent node</param>
    /// <param name="elementName">the name of the children to get</param>
    /// <returns>the child element; or null</returns>
    public static XmlElement GetChildElement(XmlNode xmlTarget, string elementName)
    {
      return GetChildElement(xmlTarget, elementName, null, null);
    }

    /// <summary>
    /// gets a child element that has the specified name
    /// and - optionally - an attribute with the specified name and value
    /// </summary>
    /// <param name="xmlTarget">the parent node</param>
    /// <param name="elementName">the name of the child to get</param>
    /// <param name="attName">the name of an attribute of the child, or null</param>
    /// <param name="attValue">the value of the attribute with the specified name</param>
    /// <returns>the child node, or null</returns>
    public static XmlElement GetChildElement(XmlNode xmlTarget, string elementName, string attName, object attValue)
    {
      return GetChildElement(xmlTarget, elementName, attName, attValue, null, null);
    }

    /// <summary>
    /// gets a child element that has the specified name
    /// and - optionally - two attributes with the specified name and value
    /// </summary>
    /// <param name="xmlParent">the parent node</param>
    /// <param name="childName">the name of the child to get</param>
    /// <param name="attName">the name of the 1st attribute of the child to get, or null</param>
    /// <param name="attValue">the value of the attribute with the 1st specified name</param>
    /// <param name="attName2">the name of the 2nd attribute of the child to get, or null</param>
    /// <param name="attValue2">the value of the attribute with the 2nd specified name</param>
    /// <returns>the child node, or null</returns>
    public static XmlElement GetChildElement(XmlNode xmlParent, string childName,
                                             string attName, object attValue,
                                             string attName2, object attValue2)
    {
      // maxCount 1 stops the scan at the first match, so the earliest matching child in document
      // order is returned.
      IList nodes = GetChildElements(xmlParent, childName, attName, attValue,
          attName2, attValue2, 1);
      if (nodes != null && nodes.Count > 0)
      {
        return (XmlElement)nodes[0];
      }
      return null;
    }

    /// <summary>
    /// gets the text content of the specified node
    /// </summary>
    /// <param name="xmlNode"></param>
    /// <returns></returns>
    public static string GetText(XmlNode xmlNode)
    {

      // Joins the values of the direct XmlText children in order; CDATA sections, whitespace nodes
      // and nested elements are not included. Returns null when there is no XmlText child, so an
      // element holding only CDATA reads as absent.
      XmlNodeList nodeList = xmlNode.ChildNodes;
      if (nodeList != null && nodeList.Count > 0)
      {
        StringBuilder textVal = new StringBuilder();
        // found turns false once text has been taken, and only then is the joined text returned.
        bool found = true;
        foreach (XmlNode node in nodeList)
        {
          if (node is XmlText)
          {
            textVal.Append(node.Value);
            found = false;
          }
        }

        if (!found)
        {
          return textVal.ToString();
        }
      }
      // nothing found
      return null;
    }

    /// <summary>
    /// gets the property with the specified name below the specified parent
    /// </summary>
    /// <param name="xmlNode">the node to get the xml property from</param>
    /// <param name="attributeName">the name of the property</param>
    /// <returns>the property - either as an attribute of the parent,
    /// or as a child element - or null if the property could not be found 
    /// </returns>
    public static string GetProperty(XmlNode xmlNode, string attributeName)
    {
      // EntityTypeId is read from the element name itself, not from an attribute or a child.
      if (attributeName.Equals("nordaza.dms:EntityTypeId"))
      {
        return xmlNode.Name;
      }
      else
      {
        string nameSpace = NameSpace(attributeName);
        string simpleName = BaseName(attributeName);

        // Only names without a namespace are looked up as attributes on xmlNode. Namespaced names
        // are found only as child elements, which matches how SetProperty stores them.
        if (nameSpace == null)
        {
          string valueString = GetAttributeValue(xmlNode, attributeName);
          if (valueString != null)
          {
            return valueString;
          }
        }

        XmlElement propertyInfo = GetPropertyElement(xmlNode, attributeName);
        if (propertyInfo != null)
        {
          // Within the property element, the Value attribute wins over text content. For example,
          // an element with Value attribute "red" and text "blue" reads as "red".
          string textValue = GetAttributeValue(propertyInfo, XmlAttValue);
          if (textValue != null)
          {
            return textValue;
          }

          textValue = GetText(propertyInfo);
          if (textValue != null)
          {
            return textValue;
          }
        }
      }
      return null;
    }

    public static ICollection GetChildElements(XmlNode xmlParent, string childName)
    {
      // -1 means there is no limit on the number of children returned.
      return GetChildElements(xmlParent, childName, null, null, null, null, -1);
    }

    /// <summary>
    /// checks, whether the specified xml element has an attribute
    /// with the specified attribute name, and the specifies
    /// (list) value
    /// </summary>
    /// <param name="xmlNode"></param>
    /// <param name="attName"></param>
    /// <param name="attValue"></param>
    /// <returns></returns>
    public static bool HasListValue(XmlNode xmlNode, string attName, object attValue)
    {
      // Null is rejected with ArgumentException; HasPropertyValue handles the null case itself
      // through HasListValues.
      if (attValue == null)
      {
        throw new System.ArgumentException("null not allowed as list value!");
      }

      string valueToCheck = GetStringForObject(attValue);

      XmlNode xmlProperty = GetPropertyElement(xmlNode, attName);
      if (xmlProperty != null)
      {
        ICollection childNodes = GetChildElements(xmlProperty, XmlTagValue);
        if (childNodes != null)
        {
          foreach (XmlElement listValueEl in childNodes)
          {
            // Each list item is read from its Value attribute, falling back to its text, and
            // compared as a string with the GetStringForObject form of attValue.
            string valueString = GetAttributeValue(listValueEl, XmlAttValue);
            if (valueString == null)
            {
              valueString = GetText(listValueEl);
            }
            if (Object.Equals(valueToCheck, valueString))
            {
              return true;
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// gets whether the specified node has a
    /// list property with the specified name
    /// </summary>
    /// <param name="xmlNode"></param>
    /// <param name="attributeName"></param>
    /// <returns></returns>
    public static bool HasListValues(XmlNode xmlNode, string attributeName)
    {
      XmlElement xmlProperty = GetPropertyElement(xmlNode, attributeName);
      if (xmlProperty != null)
      {
        // The XmlNode indexer returns the first child element named Value, so a single item is
        // enough to count as a list.
        XmlNode firstNode = xmlProperty[XmlTagValue];
        if (firstNode != null)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// checks, whether the specified xml element has a normal
    /// attribute or list attribute with the specified name and value
    /// </summary>
    /// <param name="xmlNode"></param>
    /// <param name="attName"></param>
    /// <param name="attValue"></param>
    /// <returns></returns>
    public static bool HasPropertyValue(XmlNode xmlNode, string attName, object attValue)
    {
      // Matches a property by its text form: either the single value from GetProperty or any item
      // of its list. For example, an element holding the single value "5", or a list with items
      // "3" and "5", matches attValue 5 when that converts to "5". When attValue converts to null,
      // the property matches only if it has neither a single value nor list items.
      string valueString = GetStringForObject(attValue);
      string xmlValue = GetProperty(xmlNode, attName);
      if (valueString != null)
      {
        if (Object.Equals(xmlValue, valueString) ||
            HasListValue(xmlNode, attName, attValue))
        {
          return true;
        }
      }
      else
      {
        if (xmlValue == null && !HasListValues(xmlNode, attName))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// gets a set of xml children that zhave the specified name
    /// and optionally - a set of two attributes with the specified
    /// names and values
    /// </summary>
    /// <param name="xmlParent">the node to get the children of</param>
    /// <param name="childName">the name of the children to get</param>
    /// <param name="attName">the name of an attribute of the children to get, or null</param>
    /// <param name="attValue">the value of the attribute with the specified name</param>
    /// <param name="attName2">a second name of an attribute of the children to get, or null</param>
    /// <param name="attValue2">the value of the attribute with the specified name</param>
    /// <param name="maxCount">the maximum size of the set to return</param>
    /// <returns>the children</returns>
    private static IList GetChildElements(XmlNode xmlParent,
                                  string childName,
                                  string attName,
                                  object attValue,
                                  string attName2,
                                  object attValue2,
                                  long maxCount)
    {
      string searchName = childName;
      ArrayList retList = null;

      // Returns null when the parent has no child nodes at all, but an empty list when it has
      // children and none match; callers check for both.
      XmlNodeList childNodes = xmlParent.ChildNodes;
      if (childNodes != null && childNodes.Count > 0)
      {
        retList = new ArrayList();
        // maxCount 0 returns an empty list without looking at the children, and a negative value
        // means no limit.
        if (maxCount != 0)
        {
          foreach (XmlNode node in childNodes)
          {
            if (node is XmlElement)
            {
              // A null childName accepts any element name. Each attribute filter applies only when
              // its name is non-null, and it uses HasPropertyValue, so values stored as
              // attributes, child elements or list items all match.
              if (searchName == null || Object.Equals(searchName, node.Name))
              {
                if (attName == null || HasPropertyValue(node, attName, attValue))
                {
                  if (attName2 == null || HasPropertyValue(node, attName2, attValue2))
                  {
                    retList.Add(node);
                    // A positive maxCount caps the size of the result.
                    if (maxCount > 0 && retList.Count >= maxCount)
                    {
                      // finish
                      break;
                    }
                  }
                }
              }
            }
          }
        }
      }
      return retList;
    }

    private static XmlElement CreateElement(XmlNode xmlTarget,
                                     string elementName,
                                     string attName,
                                     object attValue,
                                     string attName2,
                                     object attValue2,
                                     XmlNode xmlTemplate)
    {
      // Builds an element in xmlTarget's document without attaching it. With a template node, a
      // matching child of the template is deep-copied through ImportNode, trying both attribute
      // filters, then whichever single filter is set. Without a template, a new element is
      // created. The identifying attributes are then set on the result through SetProperty.
      XmlDocument doc = CafeXmlUtil.GetDocument(xmlTarget);

      XmlNode templtateChildNode = null;
      if (xmlTemplate != null)
      {
        if (attName != null && attName2 != null)
        {
          templtateChildNode = GetChildElement(
          xmlTemplate, elementName,
          attName, attValue,
          attName2, attValue2);
        }
        else if (attName != null)
        {
          templtateChildNode = GetChildElement(
          xmlTemplate, elementName,
          attName, attValue);
        }
        else if (attName2 != null)
        {
          templtateChildNode = GetChildElement(
          xmlTemplate, elementName,
          attName2, attValue2);
        }

        if (templtateChildNode == null)
        {
          // This fallback filters on attName with a null value. It matches children that lack that
          // property, or any child of that name when attName is null.
          templtateChildNode = GetChildElement(
          xmlTemplate, elementName,
          attName, null);
        }
      }

      XmlNode xmlChild;
      if (templtateChildNode != null)
      {
        xmlChild = doc.ImportNode(templtateChildNode, true);
      }
      else
      {
        // Names with a namespace part are created in NameSpaceUri, the same URI SetAttributeValue
        // uses for namespaced attributes.
        if (NameSpace(elementName) != null)
        {
          xmlChild = doc.CreateElement(elementName, NameSpaceUri);
        }
        else
        {
          xmlChild = doc.CreateElement(elementName);
        }
      }

      // The identifying values are stored with asText false, so plain names become XML attributes
      // and namespaced names become child elements with a Value attribute.
      if (attName != null)
      {
        SetProperty(xmlChild, attName, attValue, false);
      }

      if (attName2 != null)
      {
        SetProperty(xmlChild, attName2, attValue2, false);
      }

      return (XmlElement)xmlChild;
    }

    public static XmlElement CreateChildElement(XmlNode xmlTarget, string elementName,
                                                string attName, object attValue,
                                                string attName2, object attValue2)
    {
      XmlElement xmlChild = CreateElement(xmlTarget, elementName,
      attName, attValue,
      attName2, attValue2, null);

      // A new child is always appended, even if one with the same name and attributes exists;
      // GetChildElement is the lookup counterpart.
      xmlTarget.AppendChild(xmlChild);

      return xmlChild;
    }

    public static XmlElement CreateChildElement(XmlNode xmlTarget, string elementName,
                                                string attName, object attValue)
    {
      return CreateChildElement(xmlTarget, elementName, attName, attValue, null, null);
    }

    public static XmlElement CreateChildElement(XmlNode xmlTarget, string elementName)
    {
      return CreateChildElement(xmlTarget, elementName, null, null);
    }

    public static XmlElement CreatePropertyElement(XmlNode xmlTarget, string propertyName)
    {
      return CreateChildElement(xmlTarget, propertyName);
    }

    /// <summary>
    /// sets the specified xml property value for the specified node
    /// </summary>
    /// <param name="xmlNode">the parent node</param>
    /// <param name="attributeName">the name of the property</param>
    /// <param name="attributeValue">the value of the property</param>
    /// <param name="asText"></param>
    public static void SetProperty(XmlNode xmlNode,
                                     string attributeName,
                                     object attributeValue,
                                     bool asText)
    {
      // EntityTypeId cannot be stored as a property. The value must equal xmlNode.Name, or
      // ApplicationException is thrown; when it does equal it, nothing is written.
      if (attributeName.Equals("nordaza.dms:EntityTypeId"))
      {
        if (!attributeValue.Equals(xmlNode.Name))
        {
          throw new System.ApplicationException("cannot set EntityTypeId as property, because it is the name of the xml tag!");
        }
      }
      else
      {
        string nameSpace = NameSpace(attributeName);
        string simpleName = BaseName(attributeName);

        // store either encoded with name space or without
        // parsing function determines, which one is right
        string encodedValue = null;
        string textValue = null;
        string nodeText = null;
        XmlElement propertyInfo = GetPropertyElement(xmlNode, attributeName);


        string textString = GetStringForObject(attributeValue);
        // An empty string is never written as text content; it is stored in an attribute instead.
        if (Object.Equals(textString, String.Empty))
        {
          if (asText)
          {
            // don't store empty strings as text
            asText = false;
          }
        }

        // A plain name not stored as text becomes an attribute of xmlNode; for example, ("Color",
        // "red", false) sets Color="red". A namespaced name goes into a child element instead.
        // ("ns:Color", "red", false) sets Value="red" on the ns:Color child, and ("ns:Color",
        // "red", true) makes "red" its text.
        if (nameSpace == null && !asText)
        {
          encodedValue = textString;
        }
        else
        {
          // For a null value, no new property element is created.
          if (attributeValue != null && propertyInfo == null)
          {
            propertyInfo = CreatePropertyElement(xmlNode, attributeName);
          }

          if (asText)
          {
            nodeText = textString;
          }
          else
          {
            textValue = textString;
          }
        }

        // This runs on every path; when the value goes into a child element, encodedValue is null
        // here.
        SetAttributeValue(xmlNode, attributeName, encodedValue);
        if (propertyInfo != null)
        {
          // Sets the Value attribute, then replaces the old text nodes with nodeText, and finally
          // drops the element if it ends up with neither children nor attributes.
          SetAttributeValue(propertyInfo, XmlAttValue, textValue);
          RemoveTextNodes(propertyInfo);
          AddText(propertyInfo, nodeText);
          RemoveEmptyPropertyNode(propertyInfo);
        }
      }
    }

    /// <summary>
    /// Detaches a property element that has neither child nodes nor attributes; an element with any
    /// of either is kept. An element without a parent is left as it is.
    /// </summary>
    private static void RemoveEmptyPropertyNode(XmlElement xmlProperty)
    {
      if (xmlProperty.ChildNodes != null && xmlProperty.ChildNodes.Count > 0)
      {
        return;
      }
      if (xmlProperty.Attributes != null && xmlProperty.Attributes.Count > 0)
      {
        int count = 0;
        if (count != xmlProperty.Attributes.Count)
        {
          return;
        }
      }

      XmlNode parent = xmlProperty.ParentNode;
      if (parent != null)
      {
        parent.RemoveChild(xmlProperty);
      }
    }

    public static void AddText(XmlNode xmlNode, string text)
    {
      if (text != null)
      {
        XmlDocument doc = CafeXmlUtil.GetDocument(xmlNode);
        XmlNode textNode = doc.CreateTextNode(text);
        xmlNode.AppendChild(textNode);
      }
    }

    public static void RemoveTextNodes(XmlNode xmlNode)
    {
      XmlNodeList childNodes = xmlNode.ChildNodes;
      if (childNodes != null && childNodes.Count > 0)
      {
        // Text nodes are collected first and removed afterwards, so the live ChildNodes list is
        // not changed while it is being enumerated. Only nodes of type Text are removed; CDATA,
        // whitespace and elements stay.
        IList delNodes = new ArrayList();
        foreach (XmlNode node in childNodes)
        {
          if (XmlNodeType.Text.Equals(node.NodeType))
          {
            delNodes.Add(node);
          }
        }
        foreach (XmlNode node in delNodes)
        {
          xmlNode.RemoveChild(node);
        }
      }
    }

    public new static void SetAttributeValue(XmlNode xmlNode,
                                               string attributeName,
                                               object attributeValue)
    {
      // Namespaced attribute names are written in NameSpaceUri; plain names get no namespace.
      if (NameSpace(attributeName) != null)
      {
        XmlUtil.SetAttributeValue(xmlNode,
                                  attributeName,
                                  attributeValue,
                                  EntityProjectPartSerializer.NameSpaceUri);
      }
      else
      {
        XmlUtil.SetAttributeValue(xmlNode,
                                  attributeName,
                                  attributeValue);
      }

    }

    /// <summary>
    /// Reads one property from xmlNode and converts it; EntityTypeId is the element name. When type
    /// is LocalizedString or a subtype, the property element is parsed through
    /// LocalizedStringUtil.parseDOM, or each of its Value children for multi-values. Other
    /// multi-values are converted item by item through DmsXml.GetObjectFromString into an
    /// ArrayList. Single values come from DmsXml.GetProperty through the same conversion.
    /// </summary>
    public static object ParsePropertyValueXml(string pName, DataType dt, bool isMultiValue, Type type, XmlNode xmlNode)
    {
      Object retObj = null;
      if (pName.Equals("nordaza.dms:EntityTypeId"))
      {
        retObj = xmlNode.Name;
      }
      else
      {
        if (typeof(LocalizedString).IsAssignableFrom(type))
        {
          if (isMultiValue)
          {
            XmlElement pEl = DmsXml.GetPropertyElement(xmlNode, pName);
            if (pEl != null)
            {
              ICollection localizedList = DmsXml.GetPropertyElements(pEl, DmsXml.XmlTagValue);
              if (localizedList != null && localizedList.Count > 0)
              {
                ArrayList plList = new ArrayList();
                foreach (XmlElement listElem in localizedList)
                {
                  Object ls = AlraVia.adc.ido.util.LocalizedStringUtil.parseDOM(listElem);
                  plList.Add(ls);
                }
                retObj = plList;
              }
            }
          }
          else
          {
            XmlElement pEl = DmsXml.GetPropertyElement(xmlNode, pName);
            if (pEl != null)
            {
              retObj = AlraVia.adc.ido.util.LocalizedStringUtil.parseDOM(pEl);
            }
          }
        }
        else if (isMultiValue)
        {
          string[] listStrings = DmsXml.GetListValues(xmlNode, pName);
          // A multi-value with no items yields null, not an empty list, so callers treat it as
          // absent.
          if (listStrings != null && listStrings.Length > 0)
          {
            ArrayList plList = new ArrayList();
            foreach (string listVal in listStrings)
            {
              Object listObj = DmsXml.GetObjectFromString(listVal, type, dt);
              plList.Add(listObj);
            }
            retObj = plList;
          }
        }
        else
        {
          string strVal = DmsXml.GetProperty(xmlNode, pName);
          retObj = DmsXml.GetObjectFromString(strVal, type, dt);
        }
      }
      return retObj;
    }

    /// <summary>
    /// Compares the renditions and components in xmlNode with the entity without changing it. Each
    /// mismatch appends two entries to previewList, the property name followed by the XML element,
    /// and makes the result false. A null previewList just skips the recording. XML without a
    /// Renditions element counts as matching.
    /// </summary>
    protected virtual bool CheckContentXml(IEntity entity, XmlNode xmlNode, IList previewList)
    {
      bool ret = true;

      // renditions
      XmlElement xmlRenditions = DmsXml.GetChildElement(xmlNode, ImplConstants.XmlTagRenditions);
      if (xmlRenditions != null)
      {
        ICollection renditionNodes = DmsXml.GetChildElements(xmlRenditions,
        ImplConstants.XmlTagRendition);

        if (renditionNodes != null && renditionNodes.Count > 0)
        {
          foreach (XmlElement xmlRendition in renditionNodes)
          {
            // get rend no
            Object rendNoInObject = ParsePropertyValueXml("nordaza.dms:RendNo", DataType.Long, false, typeof(long), xmlRendition);
            IEntityRendition rendition = null;
            foreach (IEntityRendition r in entity.Renditions)
            {
              // Renditions are matched by number. Each Rendition element must carry a RendNo that
              // parses to a long, because the value is unboxed here.
              if (r.RenditionNumber == (long)rendNoInObject)
              {
                rendition = r;
                break;
              }
            }

            // rendition does not exist yet
            if (rendition == null)
            {
              if (previewList != null)
              {
                previewList.Add("nordaza.dms:RendNo");
                previewList.Add(xmlRendition);
              }

              ret = false;
            }
            else
            {
              bool escapeContent = ImplConstants.DmsEntityContentToBeEscaped.Contains(entity.EntityType.Identifier);

              if (!CheckRenditionXml(rendition, xmlRendition, previewList, escapeContent))
              {
                ret = false;
              }
            }
          }
        }
      }

      return ret;
    }

    /// <summary>
    /// Overwrite to extend
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="xmlNode"></param>
    protected virtual void ParseContentXml(IEntity entity, XmlNode xmlNode)
    {
      // When the check finds no difference, the entity is left untouched. Otherwise every
      // rendition in the XML is parsed again, not only the ones that differ.
      if (CheckContentXml(entity, xmlNode, null))
      {
        return;
      }
      // renditions
      XmlElement xmlRenditions = DmsXml.GetChildElement(xmlNode, ImplConstants.XmlTagRenditions);
      if (xmlRenditions != null)
      {
        bool escapeContent = ImplConstants.DmsEntityContentToBeEscaped.Contains(entity.EntityType.Identifier);
        // The rendition flagged as original is handled first and goes into
        // entity.OriginalRendition, which is created when missing, whatever its RendNo.
        XmlElement xmlOriginalRendition = DmsXml.GetChildElement(xmlRenditions,
        ImplConstants.XmlTagRendition,
        "isOriginalRendition",
                                                                true);
        if (xmlOriginalRendition != null)
        {
          IEntityRendition rendition = entity.OriginalRendition;
          if (rendition == null)
          {
            rendition = entity.CreateRendition();
          }
          ParseRenditionXml(rendition, xmlOriginalRendition, escapeContent);
        }

        ICollection renditionNodes = DmsXml.GetChildElements(xmlRenditions,
        ImplConstants.XmlTagRendition);

        if (renditionNodes != null && renditionNodes.Count > 0)
        {
          foreach (XmlElement xmlRendition in renditionNodes)
          {
            Object isOriginalRendition = ParsePropertyValueXml("isOriginalRendition", DataType.Bool, false, typeof(bool), xmlRendition);
            // The original rendition was parsed above and is skipped here; every other rendition
            // is matched by RendNo or created.
            if (!Object.Equals(isOriginalRendition, true))
            {
              // get rend no
              Object rendNoInObject = ParsePropertyValueXml("nordaza.dms:RendNo", DataType.Long, false, typeof(long), xmlRendition);
              IEntityRendition rendition = null;
              foreach (IEntityRendition r in entity.Renditions)
              {
                if (r.RenditionNumber == (long)rendNoInObject)
                {
                  rendition = r;
                  break;
                }
              }

              // create rendition if not already existing
              if (rendition == null)
              {
                rendition = entity.CreateRendition();
              }

              ParseRenditionXml(rendition, xmlRendition, escapeContent);
            }
          }
        }
      }
    }

    /// <summary>
    /// Matches each Component element to a component of the rendition by DisplayName and checks it
    /// with CheckComponentXml. An unmatched name is recorded under DisplayName. Returns true when
    /// there is no Components element.
    /// </summary>
    private bool CheckRenditionXml(IEntityRendition rend, XmlNode xmlRend, IList previewList, bool escapeContent)
    {
      bool ret = true;

      // components
      XmlElement xmlComponents = DmsXml.GetChildElement(xmlRend, ImplConstants.XmlTagComponents);
      if (xmlComponents != null)
      {
        ICollection componentNodes = DmsXml.GetChildElements(xmlComponents,
        ImplConstants.XmlTagComponent);

        if (componentNodes != null && componentNodes.Count > 0)
        {
          // Check for displayname only, because ContNo are generated by default ( Backwards compatibility to ADC <= 6.3.6)
          // Export of contents without writing out Content Numbers
          foreach (XmlElement xmlComp in componentNodes)
          {
            Object displayname = ParsePropertyValueXml("nordaza.dms:DisplayName", DataType.String, false, typeof(string), xmlComp);

            IEntityComponent component = null;
            foreach (IEntityComponent c in rend.Components)
            {
              if (c.DisplayName == (string)displayname)
              {
                component = c;
                break;
              }
            }

            if (component == null)
            {
              if (previewList != null)
              {
                previewList.Add("nordaza.dms:DisplayName");
                previewList.Add(xmlComp);
              }

              ret = false;
            }
            else if (!CheckComponentXml(component, xmlComp, previewList, escapeContent))
            {
              ret = false;
            }
          }
        }
      }

      return ret;
    }

    /// <summary>
    /// Checks the ContentType, DisplayName, Encoding and isMainComponent values present in the XML
    /// against the component; missing XML values are not compared. Any metadata mismatch returns
    /// false before the content is decoded. The content is then decoded with ParseContentTagXml and
    /// compared, first by length against ContentLength, then byte by byte. Each failure is recorded
    /// under its own name.
    /// </summary>
    private bool CheckComponentXml(IEntityComponent comp, XmlNode xmlComp, IList previewList, bool escapeContent)
    {
      bool ret = true;

      Object val = ParsePropertyValueXml("nordaza.dms:ContentType", DataType.String, false, typeof(string), xmlComp);
      Object compVal;
      if (val != null)
      {
        compVal = comp.MimeType;
        if (!val.Equals(compVal))
        {
          if (previewList != null)
          {
            previewList.Add("nordaza.dms:ContentType");
            previewList.Add(xmlComp);
          }
          ret = false;
        }
      }

      val = ParsePropertyValueXml("nordaza.dms:DisplayName", DataType.String, false, typeof(string), xmlComp);
      if (val != null)
      {
        compVal = comp.DisplayName;
        if (!val.Equals(compVal))
        {
          if (previewList != null)
          {
            previewList.Add("nordaza.dms:DisplayName");
            previewList.Add(xmlComp);
          }
          ret = false;
        }
      }

      val = ParsePropertyValueXml("nordaza.dms:Encoding", DataType.String, false, typeof(string), xmlComp);
      if (val != null)
      {
        compVal = comp.Encoding;
        if (!val.Equals(compVal))
        {
          if (previewList != null)
          {
            previewList.Add("nordaza.dms:Encoding");
            previewList.Add(xmlComp);
          }
          ret = false;
        }
      }

      val = ParsePropertyValueXml("isMainComponent", DataType.Bool, false, typeof(bool), xmlComp);
      if (val != null)
      {
        compVal = comp.IsMainComponent;
        if (!val.Equals(compVal))
        {
          if (previewList != null)
          {
            previewList.Add("isMainComponent");
            previewList.Add(xmlComp);
          }
          ret = false;
        }
      }

      if (ret == false)
      {
        return false;
      }

      MemoryStream stream = new MemoryStream();
      ParseContentTagXml(stream, xmlComp, escapeContent);
      // The length is a boxed long, so Equals is true only when ContentLength also boxes to a long
      // of the same value.
      val = stream.Length;
      compVal = comp.ContentLength;
      if (!val.Equals(compVal))
      {
        if (previewList != null)
        {
          previewList.Add( "nordaza.dms:ContentLength" );
          previewList.Add( xmlComp );
        }

        ret = false;
      }
      else
      {
        stream.Position = 0;

        // compare binary
        MemoryStream streamComp = comp.Content as MemoryStream;
        // A component whose content is not a MemoryStream always counts as different.
        // CompareStreams reads the component stream from its current position and restores that
        // position afterwards.
        if (streamComp == null || !EntityProjectPartSerializer.CompareStreams(stream, streamComp))
        {
          if (previewList != null)
          {
            previewList.Add("nordaza.dms:Component");
            previewList.Add(xmlComp);
          }
          ret = false;
        }
      }
      return ret;
    }


    /// <summary>
    /// Rebuilds component bytes into memstr from the Content child of xmlComp, reversing
    /// WriteContentTagXml. Each Plain, Text or Xml child contributes its preamble bytes and its
    /// text encoded with the resolved encoding. Each Base64 child is decoded into the same stream,
    /// and any other child is traced and skipped. The Content child must exist, which
    /// WriteContentTagXml ensures.
    /// </summary>
    private void ParseContentTagXml(MemoryStream memstr, XmlNode xmlComp, bool escapeContent)
    {
      string mimeType = (string)ParsePropertyValueXml("nordaza.dms:ContentType", DataType.String, false, typeof(string), xmlComp);
      string encodingString = (string)ParsePropertyValueXml("nordaza.dms:Encoding", DataType.String, false, typeof(string), xmlComp);

      XmlElement xmlContent = DmsXml.GetChildElement(xmlComp, ImplConstants.XmlTagContent);
      int childCount = 0;
      foreach (XmlNode node in xmlContent.ChildNodes)
      {
        // For XML content, once two parts have been read, a line break is written before each
        // further child of Content; the first two parts are joined directly. This StreamWriter
        // uses its default UTF-8 encoding without a byte-order mark, not the part's encoding.
        if (childCount > 1 && "text/xml".Equals(mimeType))
        {
          // in version < 7.3 components and subcomponents were read in in reverse order.
          // to provide backwards compatibility, accept this arrangement
          StreamWriter writer = new StreamWriter(memstr);
          writer.WriteLine();
          writer.Flush();
        }

        if (node.Name.Equals(ImplConstants.XmlTagPlain) || node.Name.Equals("Text") || node.Name.Equals("Xml"))
        {
          childCount++;

          Encoding encoding = null;
          // The encoding is resolved in this order: the part's Encoding attribute, the component's
          // Encoding property, UTF-8 for XML, then windows-1252. Encoding.GetEncoding throws for
          // an unknown name, and nothing here catches it.
          string encodingAttribute = DmsXml.GetAttributeValue(node, ImplConstants.XmlTagEncoding);
          if (encodingAttribute != null && encodingAttribute.Length > 0)
          {
            encoding = Encoding.GetEncoding(encodingAttribute);
          }

          if (encoding == null && encodingString != null && encodingString.Length > 0)
          {
            encoding = Encoding.GetEncoding(encodingString);
          }

          if (encoding == null && "text/xml".Equals(mimeType))
          {
            encoding = Encoding.UTF8;
          }

          if (encoding == null)
          {
            // may never happen
            encoding = Encoding.GetEncoding("windows-1252");
          }

          // write preamble
          string preambleString = DmsXml.GetAttributeValue(node, ImplConstants.XmlTagPreamble);
          // The hex preamble is written before the text, restoring the byte-order mark the
          // original content began with.
          if (preambleString != null && preambleString.Length > 0)
          {
            byte[] preamble = Base.Types.Convert.HexStringToBytes(preambleString);
            memstr.Write(preamble, 0, preamble.Length);
          }

          foreach (XmlNode charnode in node.ChildNodes)
          {
            // Whitespace nodes add no bytes, so indentation around the CDATA section does not
            // change the content.
            if (charnode is XmlWhitespace || charnode is XmlSignificantWhitespace)
            {
              // ignore
            }
            else if ((charnode is XmlText) || (charnode is XmlCDataSection))
            {
              string textLoaded = charnode.Value;

              // Undoes the escaping WriteContentTagXml applied under the same entity-type flag.
              if (escapeContent)
              {
                textLoaded = XmlUtil.UnescapeXmlContent(textLoaded);
              }

              byte[] chars = encoding.GetBytes(textLoaded);
              memstr.Write(chars, 0, chars.Length);
            }
            else
            {
              // Element children are imported into a fresh document and serialized. For UTF-8 this
              // goes through XmlDocument.Save; otherwise OuterXml is encoded with the resolved
              // encoding.
              XmlDocument doc = new XmlDocument();
              XmlNode newnode = doc.ImportNode(charnode, true);
              doc.AppendChild(newnode);
              if (encoding.Equals(Encoding.UTF8))
              {
                doc.Save(memstr);
              }
              else
              {
                // for some reason the xmldocument encoder/decoder does not work correctly
                // so the original document is used. END
                string xmlString = newnode.OuterXml;

                // let's hope, that everything works ;)
                byte[] bytes = encoding.GetBytes(xmlString);
                memstr.Write(bytes, 0, bytes.Length);
              }
            }
          }
        }
        else if (node.Name.Equals(ImplConstants.XmlTagBase64))
        {
          // A Base64 part without text is decoded as an empty string.
          childCount++;

          string textLoaded = DmsXml.GetText(node);
          if (textLoaded == null)
          {
            textLoaded = "";
          }

          Base.Types.Convert.Base64StringToMemoryStream(textLoaded, memstr);
        }
        else
        {
          System.Diagnostics.Trace.WriteLine("cannot import xml tag " + node.Name + " as xml content. -> ignored!");
        }
      }
    }

    /// <summary>
    /// Compares the rest of two streams from their current positions and puts both positions back
    /// afterwards; the remaining lengths must match. For example, remainders {1,2} and {1,2} read
    /// 1=1 and 2=2, then both reads return -1 and the result is true. {1,2} and {1,3} stop at 2
    /// against 3 and return false.
    /// </summary>
    protected static bool CompareStreams(MemoryStream ms1, MemoryStream ms2)
    {
      long old1 = ms1.Position;
      long old2 = ms2.Position;
      if (ms1.Length - old1 != ms2.Length - old2)
      {
        return false;
      }

      int val1 = 0;
      int val2 = 0;
      while (val1 != -1 && val2 != -1 && val1 == val2)
      {
        val1 = ms1.ReadByte();
        val2 = ms2.ReadByte();
      }

      ms1.Position = old1;
      ms2.Position = old2;

      return val1 == val2;
    }

    /// <summary>
    /// Handles the component flagged isMainComponent first. It uses the rendition's main component,
    /// or creates one named after the XML DisplayName and adds it to Components. The other
    /// components are then matched by DisplayName or created and added, and each is filled by
    /// ParseComponentXml.
    /// </summary>
    private void ParseRenditionXml(IEntityRendition rend, XmlNode xmlRend, bool escapeContent)
    {
      // components
      XmlElement xmlComponents = DmsXml.GetChildElement(xmlRend, ImplConstants.XmlTagComponents);
      if (xmlComponents != null)
      {
        Object isMainComponent;
        XmlElement xmlMainComponent = DmsXml.GetChildElement(xmlComponents,
        ImplConstants.XmlTagComponent,
        "isMainComponent",
                                                            true);
        if (xmlMainComponent != null)
        {
          IEntityComponent comp = rend.MainComponent;
          if (comp == null)
          {
            // no main component exists, so create one with the display name
            isMainComponent = ParsePropertyValueXml("nordaza.dms:DisplayName", DataType.String, false, typeof(string), xmlMainComponent);
            comp = rend.CreateComponent(isMainComponent as string);
            rend.Components.Add(comp);
          }

          ParseComponentXml(comp, xmlMainComponent, escapeContent);
        }

        ICollection componentNodes = DmsXml.GetChildElements(xmlComponents,
        ImplConstants.XmlTagComponent);

        if (componentNodes != null && componentNodes.Count > 0)
        {
          foreach (XmlElement xmlComp in componentNodes)
          {
            isMainComponent = ParsePropertyValueXml("isMainComponent", DataType.Bool, false, typeof(bool), xmlComp);
            // The main component was done above, so it is skipped here.
            if (!Object.Equals(isMainComponent, true))
            {
              // get display name
              Object valuesInObject = ParsePropertyValueXml("nordaza.dms:DisplayName", DataType.String, false, typeof(string), xmlComp);
              IEntityComponent component = null;
              foreach (IEntityComponent c in rend.Components)
              {
                if (c.DisplayName == (string)valuesInObject)
                {
                  component = c;
                  break;
                }
              }

              // create component if not already existing
              if (component == null)
              {
                component = rend.CreateComponent((string)valuesInObject);
                rend.Components.Add(component);
              }

              ParseComponentXml(component, xmlComp, escapeContent);
            }
          }
        }
      }
    }

    /// <summary>
    /// Copies each metadata value present in the XML onto the component when it differs; missing
    /// XML values leave the component unchanged. The content is then replaced by the stream decoded
    /// by ParseContentTagXml.
    /// </summary>
    private void ParseComponentXml(IEntityComponent comp, XmlNode xmlComp, bool escapeContent)
    {
      Object val = ParsePropertyValueXml("nordaza.dms:ContentType", DataType.String, false, typeof(string), xmlComp);
      Object compVal;
      if (val != null)
      {
        compVal = comp.MimeType;
        if (!val.Equals(compVal))
        {
          comp.MimeType = (string)val;
        }
      }

      val = ParsePropertyValueXml("nordaza.dms:DisplayName", DataType.String, false, typeof(string), xmlComp);
      if (val != null)
      {
        compVal = comp.DisplayName;
        if (!val.Equals(compVal))
        {
          comp.DisplayName = (string)val;
        }
      }

      val = ParsePropertyValueXml("nordaza.dms:Encoding", DataType.String, false, typeof(string), xmlComp);
      if (val != null)
      {
        compVal = comp.Encoding;
        if (!val.Equals(compVal))
        {
          comp.Encoding = (string)val;
        }
      }

      val = ParsePropertyValueXml("isMainComponent", DataType.Bool, false, typeof(bool), xmlComp);
      // isMainComponent can only be switched on here; a false or missing value never clears it.
      if (val != null && val.Equals(true))
      {
        compVal = comp.IsMainComponent;
        if (!val.Equals(compVal))
        {
          comp.IsMainComponent = true;
        }
      }

      MemoryStream stream = new MemoryStream();
      ParseContentTagXml(stream, xmlComp, escapeContent);
      // The stream is rewound so readers of Content start at the first byte; CompareStreams in
      // later checks also reads from the current position.
      stream.Position = 0;
      comp.Content = stream;
    }

    /// <summary>
    /// The attribute name and the list item element name are both "Value"; a list item can hold its
    /// value as a Value attribute or as text, and HasListValue reads both.
    /// </summary>
    private static readonly string XmlAttValue = "Value";

    private static readonly string XmlTagValue = "Value";

  }
}
