using System.Collections.Generic;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.WS;
using AlraVia.WSService;
using AlraVia.Customization.UserManagement;

namespace AlraVia.Customization.Model.DataDict.WS
{
   /// <summary>
   /// Represents an Access Control Entry (ACE)
   /// </summary>
   public class ACE : WSAbstractModelItem, IACE
   {
      /// <summary>
      /// Create a new blank instance
      /// </summary>      
      public ACE()
      {
      }

      /// <summary>
      /// Constructor used for WS-PropertySet
      /// </summary>      
      /// <param name="wsAccessControl"></param>
      public ACE(WSAccessControl wsAccessControl)
         : base(wsAccessControl)
      {
         // Reading the property here has no effect beyond the getter call; the value is discarded.
         long userOrGroupId = UserOrGroupId;
      }

      /// <summary>
      /// Constructs a new ACE from the given userOrGroupId and accessRight.
      /// </summary>      
      /// <param name="userOrGroupId"></param>
      /// <param name="accessRight"></param>
      public ACE(long userOrGroupId, AccessRights accessRight)
      {
         UserOrGroupId = userOrGroupId;
         AccessRight = accessRight;
      }

      #region public properties

      static AccessRights[] AllRights = new AccessRights[] {};



      /// <summary>
      /// The Information about the access right
      /// </summary>      
      public virtual AccessRights AccessRight
      {
         get
         {
            return (AccessRights) GetAttributeValue("AccessRight");
         }
         set
         {
            SetAttributeValue("AccessRight", value);
         }
      }

      /// <summary>
      /// UserOrGroupId assigned to the ACE
      /// </summary>      
      public virtual long UserOrGroupId
      {
         get
         {
            object objectId = GetAttributeValue("UserOrGroupId");

            // A missing value, or one that is not boxed as long, reads as 0 instead of throwing.
            if (objectId != null && objectId is long)
            {
               return (long)(objectId);
            }
            else
            {
               return 0;
            }
         }
         set
         {
            SetAttributeValue("UserOrGroupId", value);
         }
      }

      #endregion

      #region API specific public methods

      /// <summary>
      /// Sets the desired access right(s) for the given UserOrGroupId. BEWARE: This 
      /// operation adds the access right to the current access rights. Use the 
      /// SetAccessRight and SetCompleteAccessRight for executing desired actions.
      /// </summary>      
      /// <param name="accessRight"></param>      
      public virtual void SetRight(AccessRights accessRight)
      {
        AccessRights rightToSet = accessRight;
        AccessRights currentRight = AccessRight;

        // Rights are combined bitwise, so this never removes a bit. Example: with existing bits
        // 0b01, setting 0b10 yields 0b11.
        currentRight |= rightToSet;

         AccessRight = currentRight;
      }

      /// <summary>
      /// Determines, if the ACE object contains rights to the desired operation
      /// </summary>      
      /// <param name="accessRight"></param>      
      public virtual bool HasAccessRight(AccessRights accessRight)
      {
        AccessRights checkRight = accessRight;
        AccessRights currentRight = AccessRight;
        // The check is true only if every bit of accessRight is set. Example: current 0b01 fails a
        // check for 0b11, and NoAccess passes whenever it has no bits.
        return ((checkRight & currentRight) == checkRight);
      }

      /// <summary>
      /// Gets or sets the UserOrGroup (by Name) assigned with this ACE
      /// </summary>      
      public virtual string UserOrGroup
      {
         get
         {
            // Be independent in case the user/group was changed --> reload
            Principal principal = UserManagementService.CurrentDirectory.GetPrincipal(this.UserOrGroupId);
            // The name is looked up again on each read so that a renamed principal shows its
            // current name. If GetPrincipal returns null, this line throws.
            return principal.FullQualifiedName;
         }
         set
         {
            UserManagementDirectory directory = UserManagementService.CurrentDirectory;
            // Looks up a group of that name in the "_internal" directory, creating one when it is
            // missing, and assigns its id to the ACE.
            Principal principal = directory.CheckUserOrGroup(value, "_internal", UserManagementService.CurrentDirectory.GroupObjectTypeInfo);
            if (principal == null)
            {
               // create new group in internal directory
               directory.CreatePrincipal(value, "_internal", UserManagementService.CurrentDirectory.GroupObjectTypeInfo);
               principal = directory.CheckUserOrGroup(value, "_internal", UserManagementService.CurrentDirectory.GroupObjectTypeInfo);
            }
            UserOrGroupId = principal.Id;
         }
      }

      /// <summary>
      /// Clears any current access rights in the ACE
      /// </summary>      
      public virtual void ClearAllRights()
      {
         AccessRight = AccessRights.NoAccess;
      }

      #endregion

      #region IModelItem base

      public override string Identifier
      {
         get
         {
            // The identity is the numeric principal id, so two ACEs for the same user or group
            // share one Identifier.
            return this.UserOrGroupId.ToString();
         }
      }

      public override string EntityTypeIdentifier
      {
         get
         {
            return "nordaza.dms:EntityACE";
         }
      }



      protected override void OnInitAttributes(AttributeCollection attributeCollection)
      {
         base.OnInitAttributes(attributeCollection);

         AbstractAttribute attribute;

         attribute = AddAttribute(attributeCollection, "UserOrGroupId", "nordaza.dms:UserOrGroupId");
         // Write-through is off, so values are pushed into the WS property set through
         // OnWriteAttributeValueToSource.
         attribute.InitialValue = 0L;
         attribute.Type = typeof(long);
         attribute.Accessibility = Accessibility.ReadOnly;
         attribute.IsPersistent = true;
         attribute.EnableWriteThrough = false;

         attribute = AddAttribute(attributeCollection, "AccessRight", "nordaza.dms:AccessRights");
         attribute.InitialValue = 0L;
         attribute.Type = typeof(long);
         attribute.Accessibility = Accessibility.ReadWrite;
         attribute.IsPersistent = true;
         attribute.EnableWriteThrough = false;
      }


      protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
      {
         if (modelItemAttribute.SourceName == "nordaza.dms:UserOrGroupId")
         {
            WSSimpleProperty wsProp = GetCreateWSPropertyModified("nordaza.dms:UserOrGroupId", false) as WSSimpleProperty;
            wsProp.value = WSConvert.ToWSValue(value, DataType.LongWithKeys);
         }
         else if (modelItemAttribute.SourceName == "nordaza.dms:AccessRights")
         {
            WSSimpleProperty wsProp = GetCreateWSPropertyModified("nordaza.dms:AccessRights", false) as WSSimpleProperty;
            // AccessRight values reach here as AccessRights, and the cast to long relies on that
            // enum being unboxable as long.
            wsProp.value = WSConvert.ToWSValue((long)value, DataType.LongWithKeys);
         }
         else
         {
            base.OnWriteAttributeValueToSource(modelItemAttribute, value);
         }
      }

      protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
      {
         ValidateError validateError = null;

         // Principal validation runs only for new items, and an unknown principal yields a warning
         // rather than a hard error.
         if ((validateModeToDo & ValidateMode.IfNew) != 0)
         {
            // check ACE
            string userOrGroupName = this.UserOrGroup;
            if (UserManagementUtil.IsUnknownFullQualifiedName(userOrGroupName))
            {
               validateError = new ValidateError(ValidateErrorType.Warning, "", DorraTecWS.FormatString("ACE.UserOrGroupDoesNotExist", userOrGroupName));
               string errorText = DorraTecWS.FormatString("DmsAbstractModelItem.ErrorText.ValidationError", this.TypeText.ToLower(System.Globalization.CultureInfo.InvariantCulture), userOrGroupName, validateError.Description);
               CafeLog.WriteMessage(LogType.Warning, errorText,false);
            }
         }

         return validateError;
      }



      #endregion

      #region WSModelItem Overrides

      public override WSPropertySet CreateSourceObject(WSAction[] wsActions)
      {
         WSAccessControl wsAccessControl = new WSAccessControl();
         wsAccessControl.wsActions = wsActions;

         return wsAccessControl;
      }

      static readonly string[] identityPropertyTypeIdentifiers = new string[] { "nordaza.dms:UserOrGroupId" };

      protected override string[] IdentityPropertyTypeIdentifiers
      {
         get { return ACE.identityPropertyTypeIdentifiers; }
      }

      protected override IDictionary<string, WSProperty> CreateWSPropertiesModified(WSPropertySet wsPropertySet)
      {
         IDictionary<string, WSProperty> wsPropertiesModified = base.CreateWSPropertiesModified(wsPropertySet);

         // The identity id is always sent even when it was not modified, because UserOrGroupId is
         // listed in IdentityPropertyTypeIdentifiers.
         if (wsPropertiesModified != null && !wsPropertiesModified.ContainsKey("nordaza.dms:UserOrGroupId"))
         {
            WSSimpleProperty wsProp = DataDictionary.CreateWSSimpleProperty("nordaza.dms:UserOrGroupId", WSConvert.ToWSValue(UserOrGroupId, DataType.LongWithKeys));
            wsPropertiesModified["nordaza.dms:UserOrGroupId"] = wsProp;
         }

         return wsPropertiesModified;
      }

      #endregion

      #region private properties

      private WSAccessControl WSAccessControl
      {
         get
         {
            return this.WSObject as WSAccessControl;
         }
      }

      #endregion
   }
}
