/*
 * Project part that refers to one external data dictionary through a stored id string.
 * ExternalDataDictionaryId is the stored attribute, while ReferencedExternalDataDictionary is
 * derived on each read. It is found by scanning the customization model's external data
 * dictionaries for one whose HashKey equals that id. DisplayIdentifier prefers the referenced
 * dictionary's display name, then the raw id, and otherwise returns an empty string.
 */
namespace AlraVia.Customization.Model.Project.WS
{
  using AlraVia.Cafe.Core.Operation;
  using AlraVia.Cafe.Model;
  using AlraVia.Cafe.Model.TimeoutExtender;
  using AlraVia.Customization.Model.DataDict.WS;
  using AlraVia.Customization.Model.WS;
  using AlraVia.WSService;

  using IDataDictionary = AlraVia.Customization.Model.DataDict.IDataDictionary;
  using IExternalDatabaseDataDictionary = AlraVia.Customization.Model.DataDict.IExternalDatabaseDataDictionary;

  /// <summary>
  /// WS implementation, the Customization supported the extenal external data dictionary only
  /// 
  /// </summary>
  internal class ProjectExternalDataDictionaryEx : EntityProjectPart, IProjectExternalDataDictionary
  {
    public ProjectExternalDataDictionaryEx()
        : base()
    {
    }

    /// <summary>
    /// Passes the identifier to the base part together with a fixed type name string.
    /// </summary>
    public ProjectExternalDataDictionaryEx(string identifier)
        : base(identifier, "nordaza.Customization:EOModel")
    {
    }

    public ProjectExternalDataDictionaryEx(WSEntity wsEntity)
        : base(wsEntity)
    {
    }

    public IDataDictionary ReferencedExternalDataDictionary
    {
      get
      {
        return this.GetAttributeValue("ReferencedExternalDataDictionary") as IDataDictionary;
      }

      set
      {
        this.SetAttributeValue("ReferencedExternalDataDictionary", value);
      }
    }

    protected override void OnInitAttributes(AttributeCollection attributeCollection)
    {
      base.OnInitAttributes(attributeCollection);
      // The id is the stored value; the derived attribute is not stored and is computed in
      // OnGetDerivedAttributeValue.
      this.AddAttribute(attributeCollection, "ExternalDataDictionaryId", "nordaza.Customization:ExternalDataDictionaryId", false, false, typeof(string), null, true, Accessibility.Default, false, false, false, null, true, true);
      this.AddDerivedAttribute(attributeCollection, "ReferencedExternalDataDictionary", typeof(IDataDictionary), null, false, false, null);
    }

    protected override object OnGetDerivedAttributeValue(IModelItemAttributeInternal modelItemAttribute)
    {
      object res = null;

      string temp = modelItemAttribute.Name;

      switch (temp)
      {
        case "ReferencedExternalDataDictionary":

          CustomizationModel model = CustomizationModel.GetModel();
          // Linear scan where the first match wins; res stays null when no dictionary's HashKey
          // equals the id.
          foreach (IExternalDatabaseDataDictionary dataDictionary in model.ExternalDataDictionaries)
          {
            if (dataDictionary.HashKey == this.ExternalDataDictionaryId)
            {
              res = dataDictionary;
              break;
            }
          }

          break;

        default:
          res = base.OnGetDerivedAttributeValue(modelItemAttribute);
          break;
      }

      return res;
    }

    public override string DisplayIdentifier
    {
      get
      {
        string displayIdentifier = "";

        // Example: an id "abc" that matches no dictionary displays as "abc"; with neither a
        // dictionary nor an id the result is "".
        if (this.ReferencedExternalDataDictionary != null)
        {
          IExternalDatabaseDataDictionary externalDataDictyionary = this.ReferencedExternalDataDictionary as IExternalDatabaseDataDictionary;
          displayIdentifier = externalDataDictyionary.DisplayName;
        }
        else if (this.ExternalDataDictionaryId != null)
        {
          displayIdentifier = this.ExternalDataDictionaryId;
        }

        return displayIdentifier;
      }
    }

    public string ExternalDataDictionaryId
    {
      get
      {
        return this.GetAttributeValue("ExternalDataDictionaryId") as string;
      }

      set
      {
        this.SetAttributeValue("ExternalDataDictionaryId", value);
      }
    }
  }
}
