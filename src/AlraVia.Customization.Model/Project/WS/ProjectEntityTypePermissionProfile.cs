/*
 * Models a record access-right profile whose fifteen named rights are each stored as a raw string
 * attribute. A derived AccessRights collection turns those strings into access-right objects.
 * OnInitAttributes registers the display name, the fifteen strings, a validator on Identifier and
 * the derived collection. OnGetDerivedAttributeValue fills the collection through
 * AddPermissionProfileAccessRight on a read that finds it empty, so the raw strings are read only
 * then and are not re-read while it holds entries. Constructors run Init after the base
 * constructor, giving the item type this class's serializer if it has none.
 */
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.WSService;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.Project.Xml;
using AlraVia.Customization.Model.DocModeler.Xml;

namespace AlraVia.Customization.Model.Project.WS
{
   /// <summary>
   /// Represents the permission profile for any entity type
   /// </summary>
   public class ProjectEntityTypePermissionProfile : EntityProjectPart, IPermissionProfile
   {
      #region Construction

      public ProjectEntityTypePermissionProfile()
      {
         Init();
      }

      public ProjectEntityTypePermissionProfile(string identifier)
         : base( identifier, "nordaza.Customization:RecordAccessRightProfile" )
      {
         Init();
      }

      public ProjectEntityTypePermissionProfile(WSEntity wsEntity)
         : base( wsEntity )
      {
         Init();
      }

      private void Init()
      {
         // Keeps any serializer the item type already has; only a missing one is set.
         if (ItemType.Serializer == null)
         {
            this.ItemType.Serializer = new ProjectEntityTypePermissionProfileSerializer();
         }
      }

      #endregion

      #region Protected Methods

      protected override void OnInitAttributes( AttributeCollection attributeCollection )
      {
         base.OnInitAttributes( attributeCollection );

         // DisplayIdentifier is stored under the profile-name constant. Each following right is
         // stored as an unparsed string under its own external name, and that string is later
         // passed unchanged as raw data when the collection is filled.
         AddAttribute( attributeCollection, "DisplayIdentifier", ModelConstants.DocModeler.DmsPtProfileName, false, false, typeof( string ), null, true, Accessibility.Protected, false, false, false, null, true, true );
         AddAttribute( attributeCollection, "PropertyRead", "nordaza.Customization:PropertyRead", false, false, typeof( string ), null, true, Accessibility.Protected, false, false, false, null, true, true );
         AddAttribute( attributeCollection, "PropertyWrite", "nordaza.Customization:PropertyWrite", false, false, typeof( string ), null, true, Accessibility.Protected, false, false, false, null, true, true );
         AddAttribute( attributeCollection, "ContentRead", "nordaza.Customization:ContentRead", false, false, typeof( string ), null, true, Accessibility.Protected, false, false, false, null, true, true );
         AddAttribute( attributeCollection, "ContentWrite", "nordaza.Customization:ContentWrite", false, false, typeof( string ), null, true, Accessibility.Protected, false, false, false, null, true, true );
         AddAttribute( attributeCollection, "NoteRead", "nordaza.Customization:NoteRead", false, false, typeof( string ), null, true, Accessibility.Protected, false, false, false, null, true, true );
         AddAttribute( attributeCollection, "NoteWrite", "nordaza.Customization:NoteWrite", false, false, typeof( string ), null, true, Accessibility.Protected, false, false, false, null, true, true );
         AddAttribute( attributeCollection, "AnnoRead", "nordaza.Customization:AnnoRead", false, false, typeof( string ), null, true, Accessibility.Protected, false, false, false, null, true, true );
         AddAttribute( attributeCollection, "AnnoWrite", "nordaza.Customization:AnnoWrite", false, false, typeof( string ), null, true, Accessibility.Protected, false, false, false, null, true, true );
         AddAttribute( attributeCollection, "Create", "nordaza.Customization:Create", false, false, typeof( string ), null, true, Accessibility.Protected, false, false, false, null, true, true );
         AddAttribute( attributeCollection, "Dispose", "nordaza.Customization:Dispose", false, false, typeof( string ), null, true, Accessibility.Protected, false, false, false, null, true, true );
         AddAttribute( attributeCollection, "MailAsAttachment", "nordaza.Customization:MailAsAttachment", false, false, typeof( string ), null, true, Accessibility.Protected, false, false, false, null, true, true );
         AddAttribute( attributeCollection, "MailAsLink", "nordaza.Customization:MailAsLink", false, false, typeof( string ), null, true, Accessibility.Protected, false, false, false, null, true, true );
         AddAttribute( attributeCollection, "SaveToFile", "nordaza.Customization:SaveToFile", false, false, typeof( string ), null, true, Accessibility.Protected, false, false, false, null, true, true );
         AddAttribute( attributeCollection, "Print", "nordaza.Customization:Print", false, false, typeof( string ), null, true, Accessibility.Protected, false, false, false, null, true, true );
         AddAttribute( attributeCollection, "CopyToClipboard", "nordaza.Customization:CopyToClipboard", false, false, typeof( string ), null, true, Accessibility.Protected, false, false, false, null, true, true );
         
         // If we change the Identifier we don't allow any empty value or spaces
         AbstractAttribute identifierAttribute = attributeCollection[ "Identifier" ] as AbstractAttribute;
         // Identifier must already be registered, by the base OnInitAttributes call above, which
         // is why this step follows it. The validator is the one nested in PermissionProfile, so
         // both profile kinds apply the same identifier rule.
         identifierAttribute.Validator = new PermissionProfile.PermissionProfileIdentifierValidator();

         // The collection is keyed by identifier, so each right's name, such as PropertyRead, is
         // its lookup key. The fifteen default entries all use distinct names.
         AddDerivedModelItemCollectionAttribute( attributeCollection, "AccessRights", typeof(IPermissionProfileAccessRight), ModelItemCollectionKeyMode.ByIdentifier, false, true, false, Accessibility.Protected, false, true, true, true );
      }

      /// <summary>
      /// Only AccessRights is handled here; the case name matches the derived attribute registered
      /// in OnInitAttributes.
      /// </summary>
      protected override object OnGetDerivedAttributeValue( IModelItemAttributeInternal modelItemAttribute )
      {
         object result = null;

         switch ( modelItemAttribute.Name )
         {
            case "AccessRights":
            {
               // If empty fill access right collection with default values.

               IModelItemCollection<IPermissionProfileAccessRight> accessRightCollection = modelItemAttribute.ValueInternal as IModelItemCollection<IPermissionProfileAccessRight>;
               // Cast to the internal interface to read CountInternal, which decides whether
               // defaults are added.
               IModelItemCollectionInternal accessRightCollectionInternal = accessRightCollection as IModelItemCollectionInternal;

               // The first read finds zero entries and adds fifteen. Later reads find fifteen and
               // return the collection unchanged. If every entry is removed later, the next read
               // adds all fifteen again from the current raw strings.
               if (accessRightCollectionInternal.CountInternal == 0)
               {
                  // Every default entry is Compound and takes its raw data from the matching
                  // private string property. That property yields null when the stored value is
                  // missing or not a string.
                  AddPermissionProfileAccessRight( accessRightCollection, "PropertyRead", PermissionProfileAccessRightType.Compound, PropertyRead );
                  AddPermissionProfileAccessRight( accessRightCollection, "PropertyWrite", PermissionProfileAccessRightType.Compound, PropertyWrite );
                  AddPermissionProfileAccessRight( accessRightCollection, "ContentRead", PermissionProfileAccessRightType.Compound, ContentRead );
                  AddPermissionProfileAccessRight( accessRightCollection, "ContentWrite", PermissionProfileAccessRightType.Compound, ContentWrite );
                  AddPermissionProfileAccessRight( accessRightCollection, "NoteRead", PermissionProfileAccessRightType.Compound, NoteRead );
                  AddPermissionProfileAccessRight( accessRightCollection, "NoteWrite", PermissionProfileAccessRightType.Compound, NoteWrite );
                  AddPermissionProfileAccessRight( accessRightCollection, "AnnoRead", PermissionProfileAccessRightType.Compound, AnnoRead );
                  AddPermissionProfileAccessRight( accessRightCollection, "AnnoWrite", PermissionProfileAccessRightType.Compound, AnnoWrite );

                  // These seven complete the fifteen. Each name must stay paired with its own
                  // property, or one right's raw data would sit under another right's name.
                  AddPermissionProfileAccessRight( accessRightCollection, "Create", PermissionProfileAccessRightType.Compound, Create );
                  AddPermissionProfileAccessRight( accessRightCollection, "Dispose", PermissionProfileAccessRightType.Compound, Dispose );
                  AddPermissionProfileAccessRight( accessRightCollection, "MailAsAttachment", PermissionProfileAccessRightType.Compound, MailAsAttachment );
                  AddPermissionProfileAccessRight( accessRightCollection, "MailAsLink", PermissionProfileAccessRightType.Compound, MailAsLink );
                  AddPermissionProfileAccessRight( accessRightCollection, "SaveToFile", PermissionProfileAccessRightType.Compound, SaveToFile );
                  AddPermissionProfileAccessRight( accessRightCollection, "Print", PermissionProfileAccessRightType.Compound, Print );
                  AddPermissionProfileAccessRight( accessRightCollection, "CopyToClipboard", PermissionProfileAccessRightType.Compound, CopyToClipboard );
               }

               // The collection held by the attribute itself is returned, so the defaults added
               // above remain for later reads.
               result = accessRightCollection;
               break;
            }
            default:
            {
               // Other derived attributes are resolved by the base class.
               result = base.OnGetDerivedAttributeValue( modelItemAttribute );
               break;
            }
         }

         return result;
      }

      /// <summary>
      /// Yields null when the attribute value is not a collection of this type, because of the
      /// as-cast.
      /// </summary>
      public IModelItemCollection<IPermissionProfileAccessRight> AccessRights
      {
         get { return GetAttributeValue( "AccessRights" ) as IModelItemCollection<IPermissionProfileAccessRight>; }
      }
      public bool IsDefaultProfile
      {
         // The comparison is exact and case-sensitive, so an identifier of defaultDocumentProfile
         // is not treated as the default profile.
         get { return Identifier == "DefaultDocumentProfile"; }
      }
      public override string DisplayIdentifier
      {
         // Yields null rather than throwing when the stored value is absent or not a string.
         get { return (GetAttributeValue( "DisplayIdentifier" ) as string); }
         set { SetAttributeValue( "DisplayIdentifier", value ); }
      }
      /// <summary>
      /// These fifteen private properties only read and write the raw strings. Because reads use an
      /// as-cast, a missing value becomes null and reaches the access right as null raw data.
      /// </summary>
      private string PropertyRead
      {
         get { return GetAttributeValue( "PropertyRead" ) as string; }
         set { SetAttributeValue( "PropertyRead",  value ); }
      }
      private string PropertyWrite
      {
         get { return GetAttributeValue( "PropertyWrite" ) as string; }
         set { SetAttributeValue( "PropertyWrite", value ); }
      }
      private string ContentRead
      {
         get { return GetAttributeValue( "ContentRead" ) as string; }
         set { SetAttributeValue( "ContentRead", value ); }
      }
      private string ContentWrite
      {
         get { return GetAttributeValue( "ContentWrite" ) as string; }
         set { SetAttributeValue( "ContentWrite", value ); }
      }
      private string NoteRead
      {
         get { return GetAttributeValue( "NoteRead" ) as string; }
         set { SetAttributeValue( "NoteRead", value ); }
      }
      private string NoteWrite
      {
         get { return GetAttributeValue( "NoteWrite" ) as string; }
         set { SetAttributeValue( "NoteWrite", value ); }
      }
      private string AnnoRead
      {
         get { return GetAttributeValue( "AnnoRead" ) as string; }
         set { SetAttributeValue( "AnnoRead", value ); }
      }
      private string AnnoWrite
      {
         get { return GetAttributeValue( "AnnoWrite" ) as string; }
         set { SetAttributeValue( "AnnoWrite", value ); }
      }
      private string Create
      {
         get { return GetAttributeValue( "Create" ) as string; }
         set { SetAttributeValue( "Create", value ); }
      }
      private string Dispose
      {
         get { return GetAttributeValue( "Dispose" ) as string; }
         set { SetAttributeValue( "Dispose", value ); }
      }
      private string MailAsAttachment
      {
         get { return GetAttributeValue( "MailAsAttachment" ) as string; }
         set { SetAttributeValue( "MailAsAttachment", value ); }
      }
      private string MailAsLink
      {
         get { return GetAttributeValue( "MailAsLink" ) as string; }
         set { SetAttributeValue( "MailAsLink", value ); }
      }
      private string SaveToFile
      {
         get { return GetAttributeValue( "SaveToFile" ) as string; }
         set { SetAttributeValue( "SaveToFile", value ); }
      }
      private string Print
      {
         get { return GetAttributeValue( "Print" ) as string; }
         set { SetAttributeValue( "Print", value ); }
      }
      private string CopyToClipboard
      {
         get { return GetAttributeValue( "CopyToClipboard" ) as string; }
         set { SetAttributeValue( "CopyToClipboard", value ); }
      }
      /// <summary>
      /// Wraps one raw right string in a PermissionProfileAccessRightEx with the given name and
      /// type.
      /// </summary>
      private void AddPermissionProfileAccessRight( IModelItemCollection<IPermissionProfileAccessRight> accessRights, string identifier, PermissionProfileAccessRightType permissionProfileAccessRightType, string rawData )
      {
         IPermissionProfileAccessRight permissionProfileAccessRight = new PermissionProfileAccessRightEx( identifier, permissionProfileAccessRightType, rawData );
         // The parent is set before the entry is added, so it already points to this profile when
         // it enters the collection.
         permissionProfileAccessRight.ParentItem = this;
         accessRights.Add( permissionProfileAccessRight );
      }
      #endregion
   }
}
