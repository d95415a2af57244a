using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Model.Project.Xml;
using AlraVia.Customization.Model.WS;
using AlraVia.WSService;

namespace AlraVia.Customization.Model.Project.WS
{
  /// <summary>Represents a localization file xp_attachedLocalizationFile in a project.
  /// </summary>
  public class AttachedLocalizationFileEx : AttachedFile, IAttachedLocalizationFile
  {
		#region Constructor

    /// <summary>Create the object.
    /// </summary>
    public AttachedLocalizationFileEx()
    {
      // Every constructor ends in Init so each creation path gets a serializer, whichever base
      // constructor ran.
      this.Init();
    }

    /// <summary>Create the file object with the properties.
    /// </summary>
    /// <param name="identifier">The identifier of the file usually the same as the document localization key.</param>
    public AttachedLocalizationFileEx(string identifier)
      : base(identifier,
             "nordaza.Customization:LocalizationInfo", 
             "Localization.txt", "text/plain")
    {
      this.Init();
    }

    /// <summary>Create the object with a <see cref="WSEntity"/> item.
    /// </summary>
    /// <param name="wsEntity">The web server Entity item.</param>
    public AttachedLocalizationFileEx(WSEntity wsEntity) :
      base(wsEntity)
    {
      this.Init();
    }

    /// <summary>Initialized common parts of the object.
    /// </summary>
    void Init()
    {
      // Assigns the localization serializer only when the item type has none, so an existing one
      // is kept.
      if(this.ItemType.Serializer == null)
      {
        this.ItemType.Serializer = new AttachedLocalizationFileXmlSerializer();
      }
    }
    #endregion

		#region IAttachedLocalizationFile Member

    /// <summary>Get and set the Language Code which represents the Language of the localziation file.
    /// </summary>
    public string LanguageCode
    {
      // The "as" cast yields null rather than throwing when the stored value is not a string.
      get { return this.GetAttributeValue("LanguageCode") as string; }
      set { this.SetAttributeValue("LanguageCode", value); }
    }
		#endregion


    #region HashKey
    /// <summary>Gets the hash key for the localization file.
    /// </summary>
    public override string HashKey
    {
      // The language code alone is the key, for example "de", so one file per language is
      // expected.
      get { return this.LanguageCode; }
    }
    #endregion

    #region OnInitAttributes

    /// <summary>Adds all the attributes and initializes them.
    /// </summary>
    /// <param name="attributeCollection">The attributes to initialize.</param>
    protected override void OnInitAttributes(AttributeCollection attributeCollection)
    {
      base.OnInitAttributes(attributeCollection);
      AbstractAttribute attribute;

      //language code
      attribute = this.AddAttribute(attributeCollection, "LanguageCode", "nordaza.Customization:Language");
      attribute.IsPersistent = true;
      attribute.Accessibility = Accessibility.ReadWrite;
      // Every new file starts as "en". A second new file therefore clashes with the first until
      // its code is changed.
      attribute.InitialValue = "en";
      attribute.Validator = new AttachedLocalizationFileLanguageCodeValidator();
    }
    #endregion

    #region AttachedLocalizationFileLanguageCodeValidator

    /// <summary>
    /// Validator class for language code.
    /// </summary>
    public class AttachedLocalizationFileLanguageCodeValidator : IModelItemAttributeValidator
    {
      #region IModelItemAttributeValidator Members

      public virtual ValidateError Validate(IModelItemAttribute modelItemAttribute, object value, ValidateHint validateHint)
      {
        ValidateError validateError = null;

        IAttachedLocalizationFile attLocFile = modelItemAttribute.ParentItem as IAttachedLocalizationFile;
        IModelItemCollection collection = validateHint.ParentModelItem as IModelItemCollection;
        // The sibling files are taken from the hint's parent collection, not from the file itself.
        foreach(IAttachedLocalizationFile locFile in collection)
        {
          // The file skips itself by RuntimeId. The comparison uses the value argument, not the
          // code stored on the file. String equality is ordinal and case-sensitive, so "en" and
          // "EN" do not clash.
          if(locFile.RuntimeId != attLocFile.RuntimeId && locFile.LanguageCode == (value as string))
          {
            validateError = new ValidateError(ValidateErrorType.Fatal, "LanguageCode",
              DorraTecWS.GetString("AttachedLocalizationFile.ValidationError.DuplicateLanguageCode"));
          }
        }

        return validateError;
      }
      #endregion
    }

    #endregion
  }
}
