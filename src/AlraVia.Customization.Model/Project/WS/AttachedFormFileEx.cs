using System;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.Information;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.Project.Xml;
using AlraVia.Customization.Model.Information.WS;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Model.WS;
using AlraVia.WSService;

namespace AlraVia.Customization.Model.Project.WS
{
  /// <summary>Represents a Form property xp_attachedFormfile in a project.
  /// </summary>
  public class AttachedFormFileEx : AttachedFile, IAttachedFormFile
  {
		#region Constructor

    /// <summary>Create the object.
    /// </summary>
    public AttachedFormFileEx()
    {
      // Every constructor ends in Init so each creation path gets a serializer, whichever base
      // constructor ran.
      this.Init();
    }

    /// <summary>Create the object with the properties.
    /// </summary>
    /// <param name="identifier">The identifier of the form file,
    /// most probably the identifier of an UIProfile.</param>
    public AttachedFormFileEx(string identifier)
      : base(identifier, 
             "nordaza.Customization:Form", 
             "Form.xml", "application/xml")
    {
      this.Init();
    }

    /// <summary>Create the object with a <see cref="WSEntity"/> item.
    /// </summary>
    /// <remarks>Used for internal purposes only.</remarks>
    /// <param name="wsEntity">The web server Entity item.</param>
    public AttachedFormFileEx(WSEntity wsEntity) :
      base(wsEntity)
    {
      this.Init();
    }

    /// <summary>Initialized common parts of the object.
    /// </summary>
    void Init()
    {
      // Assigns the form serializer only when the item type has none, so a serializer already set
      // on ItemType is kept.
      if(this.ItemType.Serializer == null)
      {
        this.ItemType.Serializer = new AttachedFormFileXmlSerializer();
      }
    }
		#endregion

		#region IAttachedFormFile Member


    /// <summary>Get and set the UIProfile identifier.
    /// </summary>
    public string UIProfileIdentifier
    {
      get { return (string)this.GetAttributeValue("UIProfileIdentifier"); }
      set { this.SetAttributeValue("UIProfileIdentifier", value); }
    }


    /// <summary>Get and set the Tab identifier.
    /// </summary>
    public string TabIdentifier
    {
      get { return (string)this.GetAttributeValue("TabIdentifier"); }
      set { this.SetAttributeValue("TabIdentifier", value); }
    }
    
    
    /// <summary>Get and set the FormTypeName in string form.
    /// </summary>
    public string FormTypeName
    {
      get { return (string)this.GetAttributeValue("FormTypeName"); }
      set
      {
        this.SetAttributeValue("FormTypeName", value);
      }
    }
    

    /// <summary>Gets the tab object.
    /// </summary>
    /// <remarks>It uses the <see cref="UIProfileIdentifier"/>
    /// and the <see cref="TabIdentifier"/> to locate the tab.</remarks>
    /// <returns>The tab which the values of the attached form file refers.
    /// <c>Null</c> if the tab was not found inside of the given uiprofile.</returns>
    public ITab GetTab(IUIProfile uiProfile)
    {
      // Resolves the tab from the stored tab identifier and the form type derived from
      // FormTypeName. Null is returned for a null profile, an unknown tab or a tab of the wrong
      // kind.
      return GetTab(this.FormType, uiProfile, this.TabIdentifier);
    }

    /// <summary>Gets the FormType.
    /// </summary>
    /// <remarks>The FormType is computed and taken from the FormTypeName.</remarks>
    public FormType FormType
    {
      get
      {
        // None is the fallback when FormTypeName matches no display value of FormType, as with the
        // initial empty name. GetTab never finds a tab for None.
        FormType formType = FormType.None;
        object enumObj = AlraVia.Customization.Model.EvalEnum.GetEnumValueForDisplayValue(this.FormTypeName, typeof(FormType));
        if (enumObj != null)
        {
          formType = (FormType)enumObj;
        }

        return formType;
      }
    }
   
    #endregion

    #region HashKey

    /// <summary>Gets the hash key for the form file.
    /// </summary>
    public override string HashKey
    {
      // All three references form the key, so two form files collide only when profile, tab and
      // form type name all match. Example: "P1", "T2" and "Document" give "P1;T2;Document".
      get { return this.UIProfileIdentifier + ";" + this.TabIdentifier + ";" + this.FormTypeName; }
    }
    #endregion

    #region DisplayIdentifier

    /// <summary>Gets the display identifier for the attached form file.
    /// </summary>
    /// <remarks>Since the form file has no identifier on its own,
    /// the display identifier is a composition of the referencing information.</remarks>
    public override string DisplayIdentifier
    {
      get 
      {
				IUIProfile uiProfile = this.Project.UIProfiles.GetItemByIdentifier(this.UIProfileIdentifier) as IUIProfile;
				// Falls back to the raw identifier when the profile is not in the project, so the
				// text still names what the file refers to.
				string uiProfileIdentifier = (uiProfile != null) ? uiProfile.DisplayIdentifier : this.UIProfileIdentifier;

        return this.FormTypeName + " in GUI Profile '" + uiProfileIdentifier + "'"; 
      }
    }
    #endregion

    #region TypeText

    /// <summary>Gets the text for the type of the item.
    /// </summary>
    public override string TypeText
    {
      get { return DorraTec.GetString("DisplayType.AttachedFormFile"); }
    }
    #endregion

    #region OnInitAttributes

    /// <summary>Adds all the attributes and initializes them.
    /// </summary>
    /// <param name="attributeCollection">The attributes to initialize.</param>
    protected override void OnInitAttributes(AttributeCollection attributeCollection)
    {
      // Base attributes are added first; the three below extend that set.
      base.OnInitAttributes(attributeCollection);
      AbstractAttribute attribute;

      //UIProfileIdentifier
      attribute = this.AddAttribute(attributeCollection, "UIProfileIdentifier", "nordaza.Customization:GUIProfileName");
      attribute.IsPersistent = true;
      attribute.Accessibility = Accessibility.ReadWrite;
      attribute.InitialValue = "";
      attribute.Validator = new UIProfileIdentifierValidator();

      //TabIdentifier
      attribute = this.AddAttribute(attributeCollection, "TabIdentifier", "nordaza.Customization:TabId");
      attribute.IsPersistent = true;
      attribute.Accessibility = Accessibility.ReadWrite;
      attribute.InitialValue = "";
      attribute.Validator = new TabIdentifierValidator();

      //FormTypeName
      attribute = this.AddAttribute(attributeCollection, "FormTypeName", "nordaza.Customization:FormType");
      attribute.IsPersistent = true;
      attribute.Accessibility = Accessibility.ReadWrite;
      attribute.InitialValue = "";
    }

    #endregion


    /// <summary>Tries to get a tab.
    /// </summary>
    /// <remarks>The returned tab may be null if the tab was not found.</remarks>
    /// <param name="formType">The form type.</param>
    /// <param name="uiProfile">The uiProfile.</param>
    /// <param name="tabIdentifier">The tab identifier as string.</param>
    /// <returns>The tab object or null.</returns>
    static ITab GetTab(FormType formType, IUIProfile uiProfile, string tabIdentifier)
    {
      ITab tab = null;
      if(uiProfile != null)
      {
        bool entityTypeTabs = false;
        bool entityContainerTypeTabs = false;
        // The form type decides which tab kind may hold the form. Folder, Document and
        // DocumentVersion need an IEntityTypeTab; Action, Workbasket and SearchResult need an
        // IEntityContainerTypeTab. Any other type leaves both flags false, and no tab matches.
        switch (formType)
        {
          case FormType.Folder:
          case FormType.Document:
          case FormType.DocumentVersion:
            entityTypeTabs = true;
            break;
          case FormType.Action:
          case FormType.Workbasket:
          case FormType.SearchResult:
            entityContainerTypeTabs = true;
            break;
          default:
            break;
        }

        foreach(ITab iTab in uiProfile.Tabs)
        {
          if(iTab.Identifier == tabIdentifier)
          {
            // A tab with the right identifier but the wrong kind is skipped, and the search goes
            // on. The first tab matching both wins.
            if((entityTypeTabs && iTab is IEntityTypeTab) || (entityContainerTypeTabs && iTab is IEntityContainerTypeTab))
            {
              tab = iTab;
              break;
            }
          }
        }
      }

      return tab;
    }

    #region TabIdentifierValidator

    /// <summary>
    /// Validator for form file tab identifier.
    /// </summary>
    public class TabIdentifierValidator : IModelItemAttributeValidator
    {
      #region IModelItemAttributeValidator Members

      public virtual ValidateError Validate(IModelItemAttribute modelItemAttribute, object value, ValidateHint validateHint)
      {
        ValidateError validateError = null;

        IAttachedFormFile attFormFile = modelItemAttribute.ParentItem as IAttachedFormFile;
        IProject project = null;
        ITab tab = null;
        if (attFormFile.ParentItem != null)
        {
          // The project is looked up two levels up, through the file's parent item.
          project = attFormFile.ParentItem.ParentItem as IProject;
        }

        if (project != null)
        {
          IUIProfile uiProfile = project.UIProfiles.GetItemByIdentifier(attFormFile.UIProfileIdentifier) as IUIProfile;
          if (uiProfile != null)
          {
            // The proposed tab identifier is checked against the profile and form type already
            // stored on the file. Changing those attributes therefore changes the outcome of this
            // check.
            tab = GetTab(attFormFile.FormType, uiProfile, (string)value);
          }
        }

        // Any failed step leaves tab null, including an unreachable project or an unknown profile.
        // Each of these yields the same fatal error.
        if (tab == null)
        {
          validateError = new ValidateError(ValidateErrorType.Fatal, "TabIdentifier",
              DorraTecWS.GetString("AttachedFormFile.ErrorText.TabNotExists."));
        }

        return validateError;
      }

      #endregion
    }

    #endregion

    #region UIProfileIdentifierValidator
    /// <summary>
    /// Validator for form file uiProfile identifier.
    /// </summary>
    public class UIProfileIdentifierValidator : IModelItemAttributeValidator
    {
      #region IModelItemAttributeValidator Members

      public virtual ValidateError Validate(IModelItemAttribute modelItemAttribute, object value, ValidateHint validateHint)
      {
        ValidateError validateError = null;

        IAttachedFormFile attFormFile = modelItemAttribute.ParentItem as IAttachedFormFile;
        IProject project = null;
        if (attFormFile.ParentItem != null)
        {
          project = attFormFile.ParentItem.ParentItem as IProject;
        }

        // With no project reachable, no error is reported, unlike the tab check.
        if (project != null)
        {
          IUIProfile uiProfile = project.UIProfiles.GetItemByIdentifier((string)value) as IUIProfile;
          if (uiProfile == null)
          {
            validateError = new ValidateError(ValidateErrorType.Fatal, "UIProfileIdentifier",
                DorraTecWS.GetString("AttachedFormFile.ErrorText.GUIProfileNonExists"));
          }
        }

        return validateError;
      }

      #endregion
    }

    #endregion
  }
}
