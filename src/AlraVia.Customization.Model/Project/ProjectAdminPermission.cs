/*
 * Exposes one user group's administration permissions as typed properties over named attributes.
 * OnInitAttributes registers two stored attributes: a user-group id and a single long of
 * administration rights. It also registers four boolean flags as derived attributes, which
 * OnGetDerivedAttributeValue computes on each read by testing bits of that long. Every constructor
 * runs Init after its base constructor, so the item type gets this class's serializer unless one
 * is already set.
 */
using AlraVia.Customization.Model.Project.Xml;
using AlraVia.Customization.Model.Project.WS;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.WSService;

namespace AlraVia.Customization.Model.Project
{
   public class ProjectAdminPermission : EntityProjectPart, IProjectAdminPermission
   {
      #region Construction

      public ProjectAdminPermission()
      {
         Init();
      }

      public ProjectAdminPermission(string identifier)
         : base(identifier, "nordaza.Customization:AdministrationUserGroupInfo")
      {
         Init();
      }

      public ProjectAdminPermission(WSEntity wsEntity)
         : base(wsEntity)
      {
         Init();
      }

      private void Init()
      {
         // Only a missing serializer is replaced, so a serializer the item type already has is
         // kept.
         if (ItemType.Serializer == null)
         {
            this.ItemType.Serializer = new ProjectAdminPermissionSerializer();
         }
      }

      #endregion

      #region Public Properties
      /// <summary>
      /// The getters unbox the stored value with a direct cast, so a null or differently typed
      /// value throws instead of yielding a default.
      /// </summary>
      public long UserGroupId
      {
         get { return (long)GetAttributeValue( "UserGroupId" ); }
         set { SetAttributeValue( "UserGroupId", value ); }
      }
      public bool FullAccess
      {
         get { return (bool)GetAttributeValue( "FullAccess" ); }
         set { SetAttributeValue( "FullAccess", value ); }
      }
      public bool ReadAccess
      {
         get { return (bool)GetAttributeValue( "ReadAccess" ); }
         set { SetAttributeValue( "ReadAccess", value ); }
      }
      public bool ModifyGUIProfiles
      {
         get { return (bool)GetAttributeValue( "ModifyGUIProfiles" ); }
         set { SetAttributeValue( "ModifyGUIProfiles", value ); }
      }
      public bool ManageUserGroups
      {
         get { return (bool)GetAttributeValue( "ManageUserGroups" ); }
         set { SetAttributeValue( "ManageUserGroups", value ); }
      }
      #endregion

      #region Protected Methods

      protected override void OnInitAttributes( AttributeCollection attributeCollection )
      {
         base.OnInitAttributes( attributeCollection );
         // Only AdministrationRights and UserGroupId are stored. The four flags below have no
         // external name, and their values come from AdministrationRights.
         AddAttribute( attributeCollection, "AdministrationRights", "nordaza.Customization:AdministrationRights", false, false, typeof( long ), null, true, Accessibility.Protected, false, false, false, null, true, true );
         AddAttribute( attributeCollection, "UserGroupId", ModelConstants.DocModeler.DmsPtUserGroupId, false, false, typeof( long ), null, true, Accessibility.Protected, false, false, false, null, true, true );
         AddDerivedAttribute( attributeCollection, "FullAccess", typeof( bool ), null, false, false, null );
         AddDerivedAttribute( attributeCollection, "ReadAccess", typeof( bool ), null, false, false, null );
         AddDerivedAttribute( attributeCollection, "ModifyGUIProfiles", typeof( bool ), null, false, false, null );
         AddDerivedAttribute( attributeCollection, "ManageUserGroups", typeof( bool ), null, false, false, null );
      }

      protected override object OnGetDerivedAttributeValue( IModelItemAttributeInternal modelItemAttribute )
      {
         object result = null;
         switch ( modelItemAttribute.Name )
         {
            case "FullAccess":
               // A rights value of -1 grants every flag. Otherwise a flag is true only when its
               // DMSAdministrationRights bit is set in the value. For example, a value of 0 is not
               // -1 and has no bits, so all four flags read false.
               result = ((AdministrationRights == -1) ||
						  ((AdministrationRights & (long)DMSAdministrationRights.FullAccess) != 0));
               break;
            case "ReadAccess":
               result = ((AdministrationRights == -1) ||
						  ((AdministrationRights & (long)DMSAdministrationRights.ReadAccess) != 0));
               break;
            case "ModifyGUIProfiles":
               result = ((AdministrationRights == -1) ||
						  ((AdministrationRights & (long)DMSAdministrationRights.ModifyGUIProfiles) != 0));
               break;
            case "ManageUserGroups":
               result = ((AdministrationRights == -1) ||
						  ((AdministrationRights & (long)DMSAdministrationRights.ManageUserGroups) != 0));
               break;
            default:
               // Any other derived attribute is resolved by the base class.
               result = base.OnGetDerivedAttributeValue( modelItemAttribute );
               break;
         }
         return result;
      }
      #endregion

      #region Private Properties

		/// <summary>
		/// Every derived flag reads this value afresh on each request, so a change to the stored
		/// rights shows in the next read of any flag.
		/// </summary>
		private long AdministrationRights
      {
         get { return (long)GetAttributeValue( "AdministrationRights" ); }
         set { SetAttributeValue( "AdministrationRights", value ); }
      }
#endregion
   }
}
