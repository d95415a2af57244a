/*
 * Models profile fields and scenario settings and moves them to and from an XML profile document.
 * ProfileHelper supplies the XML building blocks the other classes use: XPath lookup,
 * create-if-missing and attribute writing. It also offers a field identity check by name, type and
 * parent. ProfileListField and its subclasses build composite fields whose fixed subfields get
 * Parent set to the owning list, and ProfileNer also reads subfields from a custom_operator_set
 * section. ProfileParameters round-trips three scenario settings under scenario_parameter_set,
 * removing the node of any value left at its default. ProfileScenario holds predefined fields and
 * passes their external names in and out of the document through ExternalNameConnections.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace GarviRio
{
  public static class ProfileHelper
  {
    public static char ItemSeparatorSymbol = '°';

    /// <summary>
    /// Upper-cases only the first character, using the current culture, and keeps the rest as is:
    /// "amount" becomes "Amount". An empty string throws at str[0], and null throws as well.
    /// </summary>
    public static string FirstCharToUpper(string str)
    {
      return char.ToUpper(str[0]) + str.Substring(1);
    }

    #region XML helper

    /// <summary>
    /// The name is an XPath evaluated relative to parent. A missing node and a node with empty text
    /// both yield an empty string, so callers cannot tell them apart.
    /// </summary>
    public static string GetNodeText(string name, XmlNode parent)
    {
      XmlNode node = parent.SelectSingleNode(name);

      if (node == null)
        return "";

      return node.InnerText;
    }

    /// <summary>
    /// Unlike GetNodeText, this requires the node to exist: when nothing matches, SelectSingleNode
    /// returns null and the assignment throws NullReferenceException.
    /// </summary>
    public static void SetNodeText(string name, XmlNode parent, string text)
    {
      parent.SelectSingleNode(name).InnerText = text;
    }

    /// <summary>
    /// The name serves both as the XPath query and as the new element's name, so only a plain
    /// element name works. Repeated calls return the first existing match instead of appending
    /// duplicates.
    /// </summary>
    public static XmlNode GetOrCreateNode(string name, XmlNode parent)
    {
      XmlNode retNode = parent.SelectSingleNode(name);

      if (retNode == null)
      {
        retNode = parent.OwnerDocument.CreateElement(name);
        parent.AppendChild(retNode);
      }

      return retNode;
    }

    /// <summary>
    /// Always appends a new element, even when one with the same name already exists; use
    /// GetOrCreateNode to reuse it.
    /// </summary>
    public static XmlNode CreateNode(string name, XmlNode parent)
    {
      return CreateNode(name, parent, null);
    }

    /// <summary>
    /// Passing null text leaves the new element without content. The element is created in the
    /// parent's owner document and appended as the last child.
    /// </summary>
    public static XmlNode CreateNode(string name, XmlNode parent, string text)
    {
      XmlNode nodeToCreate = parent.OwnerDocument.CreateElement(name);
      if (text != null)
        nodeToCreate.InnerText = text;
      parent.AppendChild(nodeToCreate);

      return nodeToCreate;
    }

    /// <summary>
    /// XmlAttributeCollection.Append replaces an attribute of the same name, so calling this twice
    /// with one name keeps only the last value.
    /// </summary>
    public static void AddAttribute(string name, string value, XmlNode node)
    {
      XmlAttribute att = node.OwnerDocument.CreateAttribute(name);
      att.Value = value;
      node.Attributes.Append(att);
    }

    #endregion

    #region Equality check

    /// <summary>
    /// Compares only name and type enum, and checks the parent's name and type one level up;
    /// grandparents, subfields and other properties are ignored. Example: an "Amount" decimal under
    /// amount field "Total" does not match an "Amount" decimal under "Net", and two parentless
    /// fields match on name and type alone.
    /// </summary>
    public static bool IsEqualToProfileItem(this ProfileField a, ProfileField b)
    {
      if (a.Parent != null)
      {
        if (b.Parent == null
          || a.Parent.Name != b.Parent.Name
          || a.Parent.Type.Type != b.Parent.Type.Type)
          return false;
      }
      else if(b.Parent != null)
        return false;

      return a.Name == b.Name && a.Type.Type == b.Type.Type;
    }

    #endregion
  }

  public class ProfileListField : ProfileField
  {
    public List<ProfileField> SubFields { get; set; } = new List<ProfileField>();

    public ProfileListField() : base() { }

    /// <summary>
    /// This constructor, and the one that chains to it, leaves SubFields empty and assigns no
    /// parents.
    /// </summary>
    public ProfileListField(string name, ProfileFieldType type, bool custom, string externalName) : base(name, type, custom, externalName) { }

    /// <summary>
    /// The list is a new List over the same ProfileField instances as the array, and each of them
    /// gets this field as Parent. A null array makes ToList throw.
    /// </summary>
    public ProfileListField(string name, ProfileFieldTypeEnum type, bool custom, string externalName, ProfileField[] subfields) : base(name, type, custom, externalName)
    {
      SubFields = subfields.ToList();
      foreach (ProfileField sf in subfields)
        sf.Parent = this;
    }

    public ProfileListField(string name, ProfileFieldType type, bool custom) : this(name, type, custom, string.Empty) { }

    public ProfileListField(string name,
                            ProfileFieldTypeEnum type,
                            bool custom,
                            ProfileField[] subfields)
      : this(name, type, custom, string.Empty, subfields)
    { }

    /// <summary>
    /// Besides the order rule noted below, a plain ProfileField that is not a ProfileListField is
    /// never equal here, even when base.Equals would match it.
    /// </summary>
    public override bool Equals(object obj)
    {
      bool equal = false;

      ProfileListField other = obj as ProfileListField;

      if (other != null)
      {
        if (base.Equals(other) && (this.SubFields.Count == other.SubFields.Count))
        {
          equal = true;
          for (int i = 0; i < this.SubFields.Count; ++i)
          {
            if (!this.SubFields[i].Equals(other.SubFields[i])) // Note that the order of class members matters
            {
              equal = false;
              break;
            }
          }
        }
      }

      return equal;
    }

    /// <summary>
    /// Subfields do not enter the hash; only the base field's hash is used.
    /// </summary>
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>
    /// ProfileAmountField derives from ProfileListField but only wraps its single fixed "Amount"
    /// subfield, so it is excluded. Address, invoice-partner and NER fields count as true lists.
    /// </summary>
    public static bool IsTrueListField(ProfileField field)
    {
      return field is ProfileListField
             && !(field is ProfileAmountField);
    }
  }

  public class ProfileAmountField : ProfileListField
  {
    /// <summary>
    /// The subfield list is fixed to a single decimal "Amount" field, and the type is always
    /// amount.
    /// </summary>
    public ProfileAmountField(string name, bool custom, string externalName) 
      : base(name,
             ProfileFieldTypeEnum.amount,
             custom,
             externalName,
             new ProfileField[] { new ProfileField("Amount", 
                                                   ProfileFieldTypeEnum.@decimal) })
    { }

    public ProfileAmountField(string name, bool custom = false) 
      : this(name, custom, string.Empty)
    { }
  }

  public class ProfileInvoicePartnersField : ProfileListField
  {
    /// <summary>
    /// The two string subfields, CompanyCode then Supplier, are fixed in this order, which
    /// list-field equality depends on.
    /// </summary>
    public ProfileInvoicePartnersField(string name, bool custom, string externalName)
      : base(name,
             ProfileFieldTypeEnum.invoice_partners,
             custom,
             externalName,
             new ProfileField[] { new ProfileField("CompanyCode", ProfileFieldTypeEnum.@string),
                                  new ProfileField("Supplier", ProfileFieldTypeEnum.@string) })
    { }

    public ProfileInvoicePartnersField(string name) : this(name, false, string.Empty)
    { }
  }

  public class ProfileAddressField : ProfileListField
  {
    /// <summary>
    /// Nine fixed string subfields in address order; Equals compares them by position.
    /// </summary>
    public ProfileAddressField(string name, bool custom, string externalName)
      : base(name,
             ProfileFieldTypeEnum.address,
             custom,
             externalName,
             new ProfileField[] { new ProfileField("Name1", ProfileFieldTypeEnum.@string),
                                  new ProfileField("Name2", ProfileFieldTypeEnum.@string),
                                  new ProfileField("Street", ProfileFieldTypeEnum.@string),
                                  new ProfileField("HouseNumber", ProfileFieldTypeEnum.@string),
                                  new ProfileField("ZIPCode", ProfileFieldTypeEnum.@string),
                                  new ProfileField("POBox", ProfileFieldTypeEnum.@string),
                                  new ProfileField("City", ProfileFieldTypeEnum.@string),
                                  new ProfileField("Region", ProfileFieldTypeEnum.@string),
                                  new ProfileField("Country", ProfileFieldTypeEnum.@string) })
    { }

    public ProfileAddressField(string name) : this(name, false, string.Empty)
    { }
  }

  public class ProfileNer : ProfileListField
  {
    /// <summary>
    /// Produces an empty NER field with null Name and external name and no subfields, ready to be
    /// filled by FromXml.
    /// </summary>
    public ProfileNer() : base(null, new ProfileFieldType(ProfileFieldTypeEnum.namedentityrecognition),
      false, null)
    { }

    public ProfileNer(string name, bool custom, string externalName, ProfileField[] columns)
       : base(name, ProfileFieldTypeEnum.namedentityrecognition, custom, externalName, columns)
    { }

    public ProfileNer(string name, bool custom,
                      ProfileField[] columns)
      : base(name, ProfileFieldTypeEnum.namedentityrecognition, custom, string.Empty, columns)
    { }

    /// <summary>
    /// Each custom_operator node becomes a subfield whose Parent is set before its own FromXml
    /// runs. Results with an empty Name are skipped. Subfields are appended to the current list, so
    /// reading into a field that already has subfields adds to them.
    /// </summary>
    public override void FromXml(XmlNode tableNode)
    {
      base.FromXml(tableNode);

      XmlNodeList subfieldsNodeList = tableNode.SelectNodes("custom_operator_set/custom_operator");

      if (subfieldsNodeList != null)
      {
        foreach (XmlNode node in subfieldsNodeList)
        {
          ProfileField orderItemField = new ProfileField() { Parent = this };
          orderItemField.FromXml(node);
          if (orderItemField.Name != string.Empty) // Not an empty-filled column
            SubFields.Add(orderItemField);
        }
      }
    }

    /// <summary>
    /// The base writes the field node first; the custom_operator_set child is then reused or
    /// created, and each subfield writes itself into it in list order.
    /// </summary>
    public override XmlNode ToXml(XmlNode fieldsNode)
    {
      XmlNode ret = base.ToXml(fieldsNode);

      XmlNode root = ProfileHelper.GetOrCreateNode("custom_operator_set", ret);

      foreach (ProfileField field in SubFields)
        field.ToXml(root);

      return ret;
    }
  }

  public class ProfileParameters
  {
    public ETextProcessingMode ETextMode { get; set; } = ETextProcessingMode.Vote;
    public int ReadFirstPagesCount { get; set; } = 0;
    public int ReadLastPagesCount { get; set; } = 0;
    public bool ReadFirstPagesCountIsSet { get { return ReadFirstPagesCount > 0; } }
    public bool ReadLastPagesCountIsSet { get { return ReadLastPagesCount > 0; } }
    /// <summary>
    /// Vote is the default mode and counts as unset, so ToXml never writes it and removes any
    /// existing mode node instead.
    /// </summary>
    public bool ETextModeIsSet { get { return ETextMode != ETextProcessingMode.Vote; } }

    /// <summary>
    /// Uses the first scenario_parameter_set anywhere in the document; if there is none, the node
    /// is null and the readers throw. A property changes only when its node is present, so absent
    /// settings keep their current values.
    /// </summary>
    public void FromXml(XmlDocument xmlDoc)
    {
      XmlNode ipsNode = xmlDoc.SelectSingleNode("//scenario_parameter_set");

      GetReadFirstPagesCountFromXml(ipsNode);
      GetReadLastPagesCountFromXml(ipsNode);
      GetETextModeFromXml(ipsNode);
    }
    /// <summary>
    /// Does not create scenario_parameter_set; it must already exist in the document.
    /// </summary>
    public void ToXml(XmlDocument xmlDoc)
    {
      XmlNode ipsNode = xmlDoc.SelectSingleNode("//scenario_parameter_set");

      SetReadFirstPagesCountInXml(ipsNode);
      SetReadLastPagesCountInXml(ipsNode);
      SetETextModeInXml(ipsNode);
    }

    private void GetReadFirstPagesCountFromXml(XmlNode parametersNode)
    {
      XmlNode fPagesParamNode = parametersNode.SelectSingleNode("read_first_n_pages");
      if (fPagesParamNode != null)
        ReadFirstPagesCount = int.Parse(fPagesParamNode.InnerText);
    }

    private void SetReadFirstPagesCountInXml(XmlNode parametersNode)
    {
      // Zero or negative counts mean "not set" and are not written, and an existing node is
      // removed, so lowering a count to 0 clears the previous value from the XML.
      if (ReadFirstPagesCountIsSet)
        SetParameterInXml("read_first_n_pages", ReadFirstPagesCount.ToString(), parametersNode);
      else if (parametersNode.SelectSingleNode("read_first_n_pages") != null)
        parametersNode.RemoveChild(parametersNode.SelectSingleNode("read_first_n_pages"));
    }

    /// <summary>
    /// Example: &lt;read_last_n_pages&gt;3&lt;/read_last_n_pages&gt; sets the count to 3. A stored
    /// 0 is read but counts as unset, so ToXml removes that node. Non-numeric text makes int.Parse
    /// throw.
    /// </summary>
    private void GetReadLastPagesCountFromXml(XmlNode parametersNode)
    {
      XmlNode fPagesParamNode = parametersNode.SelectSingleNode("read_last_n_pages");
      if (fPagesParamNode != null)
        ReadLastPagesCount = int.Parse(fPagesParamNode.InnerText);
    }

    private void SetReadLastPagesCountInXml(XmlNode parametersNode)
    {
      if (ReadLastPagesCountIsSet)
        SetParameterInXml("read_last_n_pages", ReadLastPagesCount.ToString(), parametersNode);
      else if (parametersNode.SelectSingleNode("read_last_n_pages") != null)
        parametersNode.RemoveChild(parametersNode.SelectSingleNode("read_last_n_pages"));
    }

    /// <summary>
    /// Enum.Parse is case-sensitive and throws on unknown names. Writing uses ETextMode.ToString(),
    /// so a value written here reads back as the same member.
    /// </summary>
    private void GetETextModeFromXml(XmlNode parametersNode)
    {
      XmlNode eTextModeParamNode = parametersNode.SelectSingleNode("etext_processing_mode");
      if (eTextModeParamNode != null)
        ETextMode = (ETextProcessingMode)System.Enum.Parse(typeof(ETextProcessingMode), eTextModeParamNode.InnerText);
    }

    private void SetETextModeInXml(XmlNode parametersNode)
    {
      if (ETextModeIsSet)
        SetParameterInXml("etext_processing_mode", ETextMode.ToString(),
                          parametersNode);
      else if (parametersNode.SelectSingleNode("etext_processing_mode") != null)
        parametersNode.RemoveChild(parametersNode.SelectSingleNode("etext_processing_mode"));
    }

    /// <summary>
    /// Reuses the first existing node of that name or appends a new one, then overwrites its text.
    /// </summary>
    private void SetParameterInXml(string parameterNodeName, string parameterValue,
                                   XmlNode parametersNode)
    {
      XmlNode paramNode = parametersNode.SelectSingleNode(parameterNodeName);
      if (paramNode == null)
        paramNode = ProfileHelper.CreateNode(parameterNodeName, parametersNode);
      if (paramNode != null)
        paramNode.InnerText = parameterValue;
    }
  }

  public class ProfileScenario
  {
    /// <summary>
    /// Starts with an empty array rather than null, so Equals and the external-name methods can run
    /// on a default instance.
    /// </summary>
    public ProfileScenario()
    {
      PredefinedFields = new ProfileField[0];
    }

    /// <summary>
    /// Predefined fields are looked up by ID and copied into a new array owned by this scenario.
    /// </summary>
    public ProfileScenario(string name, string id)
      : this ()
    {
      Name = name;
      ID = id;

      List<ProfileField> fields = new List<ProfileField>();
      fields.AddRange(ProfileScenarioKnowledge.GetPredefinedFields(ID));
      PredefinedFields = fields.ToArray();
    }

    public string Name { get; set; }
    public string ID { get; set; }
    public ProfileField[] PredefinedFields { get; private set; }

    /// <summary>
    /// Reset runs on the fields before the document is loaded, so Change applies the document's
    /// names on top of the reset state and not on names left by an earlier call.
    /// </summary>
    public void ApplyExternalNames(XmlDocument xmlDoc)
    {
      ExternalNameConnections.Reset(PredefinedFields);
      ExternalNameConnections connections = new ExternalNameConnections();
      connections.Load(xmlDoc);
      connections.Change(PredefinedFields);
    }
    /// <summary>
    /// Runs in the opposite direction to ApplyExternalNames: Fetch collects the names from the
    /// fields, and Write stores them in xmlDoc.
    /// </summary>
    public void SaveExternalNames(XmlDocument xmlDoc)
    {
      ExternalNameConnections connections = new ExternalNameConnections();
      connections.Fetch(PredefinedFields);
      connections.Write(xmlDoc);
    }

    /// <summary>
    /// Name, ID and every predefined field must match, with the fields compared by position.
    /// </summary>
    public override bool Equals(object obj)
    {
      bool equal = false;

      ProfileScenario other = obj as ProfileScenario;

      if (other != null)
      {
        if (Name == other.Name
          && ID == other.ID
          && (PredefinedFields.Length == other.PredefinedFields.Length))
        {
          equal = true;
          for (int i = 0; i < PredefinedFields.Length; ++i)
          {
            if (!PredefinedFields[i].Equals(other.PredefinedFields[i])) // Note that the order of class members matters
            {
              equal = false;
              break;
            }
          }
        }
      }

      return equal;
    }

    /// <summary>
    /// Returns object's default hash, which does not depend on Name, ID or the fields.
    /// </summary>
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

  }

}
