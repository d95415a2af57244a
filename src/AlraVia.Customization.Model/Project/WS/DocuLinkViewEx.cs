/*
 * Models a documentation-link view as a project part with a display identifier, per-language
 * display names and a list of folders. Each of these is stored as a named attribute registered in
 * OnInitAttributes, and the properties read and write them through GetAttributeValue and
 * SetAttributeValue. ShortDisplayName chooses the display-name entry whose identifier matches the
 * configured language. GetDocuLinkFoldersRecursive walks the folder tree in either pre-order or
 * post-order.
 */
using System.Collections.Generic;

using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.Project.Serialize;
using AlraVia.WSService;

namespace AlraVia.Customization.Model.Project.WS
{
  public class DocuLinkViewEx : EntityProjectPart, IDocuLinkView
  {
    public DocuLinkViewEx()
      : base()
    {
      Init( ModelItemState.Created );
    }

    public DocuLinkViewEx( string identifier )
      : base( identifier, "nordaza.Customization:DocuLinkView", "ViewConfig", "text/xml" )
    {
      Init( ModelItemState.Created );
    }

    public DocuLinkViewEx( WSEntity wsEntity )
      : base( wsEntity )
    {
      Init( ModelItemState.Constructed );
    }

    /// <summary>
    /// Installs a DocuLinkViewSerializer on ItemType only when none is set yet, so whichever
    /// instance is constructed first sets it and later instances leave it as is.
    /// </summary>
    private void Init( ModelItemState state )
    {
      if( ItemType.Serializer == null )
        ItemType.Serializer = new DocuLinkViewSerializer();
    }

    protected override void OnInitAttributes( AttributeCollection attributeCollection )
    {
      base.OnInitAttributes( attributeCollection );
      this.AddAttribute( attributeCollection, "DisplayIdentifier", "nordaza.Customization:ViewName",
        false, false, typeof( string ), null,
        true, Accessibility.All, false, false, false, null,
        true, true );
      // DisplayNames is keyed by each entry's Identifier, which ShortDisplayName treats as a
      // lowercased language name.
      AbstractAttribute attribute = base.AddGenericModelItemCollectionAttribute( attributeCollection,
        "DisplayNames", typeof( IDocuLinkLocalizedString ),
        PersistenceMode.Skey, ModelItemCollectionKeyMode.Identifier,
        false, false, true, false,
        Accessibility.All, true, true, true );
      attribute.Validator = new AbstractDocuLinkNode.DocuLinkNodeDisplayNameValidator();
      // Folders are keyed by position rather than identifier, so their order in the collection is
      // what identifies them.
      base.AddGenericModelItemCollectionAttribute( attributeCollection,
        "DocuLinkFolders", typeof( IDocuLinkFolder ), 
        PersistenceMode.Skey, ModelItemCollectionKeyMode.Index,
        false, false, true, false, 
        Accessibility.All, true, true, true );
    }

    public override void ConnectDmsSubItem( IModelItem item )
    {
      base.ConnectDmsSubItem( item );
    }

    public override void DisconnectDmsSubItem( IModelItem item )
    {
      base.DisconnectDmsSubItem( item );
    }

    #region IDocuLinkView Members

    public override string DisplayIdentifier
    {
      get
      {
        return GetAttributeValue( "DisplayIdentifier" ) as string;
      }
      set
      {
        SetAttributeValue( "DisplayIdentifier", value );
      }
    }

    /// <summary>
    /// The getter compares both sides lowercased with the invariant culture, so an entry "EN"
    /// matches the language "en"; it returns an empty string when no entry matches.
    /// </summary>
    public string ShortDisplayName
    {
      get
      {
        string displayLabel = string.Empty;

        string language = GetCurrentLanguageName().ToLower( System.Globalization.CultureInfo.InvariantCulture );
        foreach( DocuLinkLocalizedString displayName in DisplayNames )
        {
          if( displayName.Identifier.ToLower( System.Globalization.CultureInfo.InvariantCulture ).Equals( language ) )
          {
            displayLabel = displayName.Value;
            break;
          }
        }

        return displayLabel;
      }
      // An empty value removes the matching entry, a non-empty value updates it or adds a new one,
      // and an empty value with no match does nothing; value is expected to be non-null because
      // value.Equals is called on it.
      set
      {
        string language = GetCurrentLanguageName().ToLower( System.Globalization.CultureInfo.InvariantCulture );

        DocuLinkLocalizedString currentLanguageDisplayLabel = null;

        foreach( DocuLinkLocalizedString displayName in DisplayNames )
        {
          if( displayName.Identifier.ToLower( System.Globalization.CultureInfo.InvariantCulture ).Equals( language ) )
          {
            currentLanguageDisplayLabel = displayName;
            break;
          }
        }

        if( currentLanguageDisplayLabel != null )
        {
          if( value.Equals( string.Empty ) )
            DisplayNames.Remove( currentLanguageDisplayLabel );
          else
            currentLanguageDisplayLabel.Value = value;
        }
        else
        {
          if( !value.Equals( string.Empty ) )
          {
            DocuLinkLocalizedString displayLabel = DocuLinkModel.CreateDCLabel();
            // Stores the lowercased language so later lookups by the getter and setter find this
            // entry.
            displayLabel.Identifier = language;
            displayLabel.Value = value;
            DisplayNames.Add( displayLabel );
          }
        }
      }
    }

    /// <summary>
    /// Returns the ConfigLanguageOption value when it is a non-empty string other than
    /// LocalizedString.DefaultLanguageString, and otherwise the literal key "default", so the
    /// default language and an unset option share one entry.
    /// </summary>
    private string GetCurrentLanguageName()
    {
      AlraVia.Cafe.Options.IOption option = AlraVia.Cafe.IXCafe.OptionManager.GetOption( "ConfigLanguageOption" );
      if( option != null && option.Value != null )
      {
        string currentLanguage = option.Value as string;
        if( currentLanguage != null && currentLanguage != "" && currentLanguage != LocalizedString.DefaultLanguageString )
          return currentLanguage;
      }
      return "default";
    }

    public AlraVia.Cafe.Model.IModelItemCollection<IDocuLinkFolder> DocuLinkFolders
    {
      get
      {
        return GetAttributeValue( "DocuLinkFolders" ) as AlraVia.Cafe.Model.IModelItemCollection<IDocuLinkFolder>;
      }
    }

    /// <summary>
    /// With depthFirst false each folder is yielded before its descendants, and with true after
    /// them; for folder A holding B this gives A, B or B, A respectively.
    /// </summary>
    public IEnumerable<IDocuLinkFolder> GetDocuLinkFoldersRecursive( bool depthFirst )
    {
      foreach( IDocuLinkFolder folder in DocuLinkFolders )
      {
        IDocuLinkFolder curFolder;

        if( !depthFirst )
          yield return folder;

        foreach( IDocuLinkFolder curPart in folder.GetDocuLinkFoldersRecursive( depthFirst ) )
        {
          curFolder = curPart;
          yield return curFolder;
        }

        if( depthFirst )
          yield return folder;
      }
    }

    public AlraVia.Cafe.Model.IModelItemCollection<IDocuLinkLocalizedString> DisplayNames
    {
      get
      {
        return GetAttributeValue( "DisplayNames" ) as AlraVia.Cafe.Model.IModelItemCollection<IDocuLinkLocalizedString>;
      }
    }

    public IDocuLinkModel Model
    {
      get
      {
        // The "as" cast yields null when the found ancestor is not an IDocuLinkModel.
        return AbstractModelItem.GetParentItemOfType( this, typeof( IDocuLinkModel ) ) as IDocuLinkModel;
      }
    }

    #endregion
  }
}
