using System;
using System.Collections;
using System.Collections.Generic;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Lib.Constants.Profile;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Lib.Util;
using AlraVia.Customization.Model.Project.Xml;

namespace AlraVia.Customization.Model.Project.Serialize
{
	/// <summary> Model object serializer for the settings of an entity container type tab,
	/// stored in the form field and profile settings of the UI profile. </summary>
    public class UIProfileEntityContainerTypeTabSerializer : UIProfileTabSerializer
	{

		/// <summary> Simple default constructor. </summary>
		public UIProfileEntityContainerTypeTabSerializer ()
			: base ("EntityContainerTypeTab")
		{
			AddSerializer (new UIProfileEntityContainerTypeFieldsSerializer ());
		}

		/// <summary> Loads model object data from the supplied persistence object. </summary>
		/// <remarks> The modelItem may be supplied as null, in this case it should be created.
		/// </remarks>
		/// <param name="item"> item to be populated with data from the persistence object
		/// - may be null. </param>
		/// <param name="parentItem"> item that contains the modelItem that is
		/// to be loaded - may not be null.</param>
		/// <param name="persistenceObject"> source of data for the model item that should be
		/// loaded from - may not be null.</param>
		/// <param name="context"> optional context that may determine how the load is performed.
		/// </param>
		/// <returns> modelItem loaded from/updated with persistence data - may be supplied without
		/// conversion. </returns>
		public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
		{
            // A null item makes this method create the tab; otherwise the supplied tab is filled
            // in place.
            EntityContainerTypeTabEx tab = item as EntityContainerTypeTabEx;
            IModelItemCollection tabParentItem = parentItem as IModelItemCollection;

            UIProfileEx uiProfile = tabParentItem.ParentItem as UIProfileEx;

            string profileIdentifier = persistenceObject as String;

            if (tab == null)
            {
                tab = new EntityContainerTypeTabEx(uiProfile, profileIdentifier, null);
                tab.ParentItem = parentItem as IModelItem;
            }

            // The lock state is saved and restored around loading, so that a tab that was already
            // locked stays locked afterwards.
            bool locked = tab.StateLocked;
            tab.StateLocked = true;

            Object obj = null;

            IDictionary<string,Object> formFieldSettings = uiProfile.FormFieldSettings;
            
            //
            // Form settings
            //
            obj = GetFormSetting(formFieldSettings, profileIdentifier,
                EntityContainerDialogType.Query, DialogSetting.UseDefaultVisibility);
            // A stored true turns off default visibility; a missing, undefined or false value
            // keeps default visibility on.
            tab.SetUseDefaultVisibility(FormType.QueryForm, ((true.Equals(obj)) ? false : true));

            obj = GetFormSetting(formFieldSettings, profileIdentifier,
                EntityContainerDialogType.List, DialogSetting.UseDefaultVisibility);
            tab.SetUseDefaultVisibility(FormType.ListForm, ((true.Equals(obj)) ? false : true));

            obj = GetFormSetting(formFieldSettings, profileIdentifier,
                EntityContainerDialogType.Version, DialogSetting.UseDefaultVisibility);
            tab.SetUseDefaultVisibility(FormType.VersionForm, ((true.Equals(obj)) ? false : true));
            
            //
            // Profile settings
            //
            IDictionary<string, Object> profileSettings = uiProfile.ProfileSettings;
            
            // Profile settings are keyed by the tab's profile identifier, as are the form settings.
            IList sortOrderList = GetProfileSetting(profileSettings, profileIdentifier, EntityContainerSetting.HitListSortOrder) as IList;

            IList sortOrders = new ArrayList() ;
            
            if ( null != sortOrderList )
            {
                // Every entry of the stored sort list must be a SortOrdering, or the cast in the
                // loop throws.
                foreach ( SortOrdering so in sortOrderList )
                {
                    string fieldname = so.FieldName ;
                    
                    // Ascending is set for ascending and case-insensitive ascending; the second
                    // flag is set for ascending and descending, so a plain ascending order sets
                    // both.
                    bool ascendingOrder = (SortingDirection.Ascending == so.Direction ||
                            SortingDirection.AscendingCaseInsensitive == so.Direction) ;
                    bool descendingOrder = (SortingDirection.Ascending == so.Direction ||
                            SortingDirection.Descending == so.Direction) ;

                    SortCriterion sc = new SortCriterion (fieldname,ascendingOrder,descendingOrder) ;
                    sortOrders.Add (sc) ;
                }
            }

            // The tab always gets a list, which is empty when no sort order is stored.
            tab.HitListSortOrder = sortOrders ;

            obj = GetProfileSetting(profileSettings, profileIdentifier, 
                EntityContainerSetting.ShowFullTextFieldInQueryForm);
            // The field is shown only when true is stored; any other value, including a missing
            // one, gives false.
            tab.ShowFullTextFieldInQueryForm = ((true.Equals(obj)) ? true : false);

            obj = GetProfileSetting(profileSettings, profileIdentifier, 
                EntityContainerSetting.ShowFullTextFieldInHitlist);
            tab.ShowFullTextFieldInHitlist = ((true.Equals(obj)) ? true : false);

            obj = GetProfileSetting(profileSettings, profileIdentifier, 
                    EntityContainerSetting.BatchEditingEnabled);

            // Like the full-text flags, batch editing is enabled only when true is stored.
            tab.BatchEditingEnabled = ((true.Equals(obj)) ? true : false);

            IEntityContainerType entityContainerType = tab.ReferencedEntityContainerType;

            AbstractAttribute attribute = tab.Attributes["BatchEditingEnabled"] as AbstractAttribute ;
            
            if ( null != attribute )
            {
                // Batch editing stays editable unless the tab refers to a view container type, in
                // which case it is hidden; a missing container type also leaves it editable.
                attribute.Accessibility = ((null == entityContainerType)||
                        false == entityContainerType.IsDocuLinkViewEntityContainerType) ?
                        Accessibility.ReadWrite : Accessibility.Hidden ;
            }
            
            tab.StateLocked = locked;

            return tab;
		}

		/// <summary> Saves model object data to a persistence object handled by this serializer.
		/// </summary>
		/// <remarks> Even in a simple save, where there is no real work to do a
		/// persistence object of the correct type must be returned as a non-null
		/// value to push the save process through to the model object itself. </remarks>
		/// <param name="modelItem"> item containing the data to be saved. </param>
		/// <param name="parentPersistentObject"> parent persistence object (XmlElement).</param>
		/// <returns> persistence object the was used to save the data out of the model object
		/// passed. Cannot be null. </returns>
		public override object Save(object modelItem, object parentPersistentObject)
		{
			ITab tab = modelItem as ITab ;
			UIProfileEx uiProfile =
				AbstractModelItem.GetParentItemOfType ((IModelItem) tab, 
				typeof (IUIProfile)) as UIProfileEx ;

			IDictionary<string,Object> formFieldSettings = uiProfile.FormFieldSettings;

            IModelObjectSerializer fieldsSerializer = GetSerializer("Fields");

            // The field list is written through the Fields serializer before the form settings;
            // that serializer writes into the profile and returns null.
            object persistence = this.GetPersistenceSubObject(tab, "Fields");
            
            fieldsSerializer.Save(tab.Fields, persistence);

			// Style Settings
			SetFormSetting (formFieldSettings, tab.Identifier,
				UIProfileEntityContainerTypeFormType.Query, UIProfileFormSetting.useVisibility,
				!tab.GetUseDefaultVisibility (FormType.QueryForm));

			SetFormSetting (formFieldSettings, tab.Identifier,
				UIProfileEntityContainerTypeFormType.List, UIProfileFormSetting.useVisibility,
				!tab.GetUseDefaultVisibility (FormType.ListForm));

			SetFormSetting(formFieldSettings, tab.Identifier,
				UIProfileEntityContainerTypeFormType.VersHist, UIProfileFormSetting.useVisibility,
				!tab.GetUseDefaultVisibility(FormType.VersionForm));


			return null;
		}

		/// <summary>
		/// Values that implement ICloneable are cloned, so callers get a copy rather than the
		/// dictionary's stored instance; other values are returned as they are.
		/// </summary>
		object SaveClone(object obj)
		{
			if (obj is ICloneable)
			{
				return ((ICloneable)obj).Clone();
			}
			return obj;
		}

		private Object GetFormSettingGeneric(IDictionary<string,Object> formFieldSettings,
			String settingType, String settingTypeName, String dialogType, String propId)
		{
			string formSettingKey = MakeFormSettingKey(settingType, settingTypeName, dialogType, propId);

			// A missing key yields Value.UNDEFINED instead of null, so a stored null can be told
			// apart from an absent setting.
			return formFieldSettings.ContainsKey(formSettingKey) ?
				formFieldSettings[formSettingKey] :	Value.UNDEFINED;
		}

		public virtual Object GetFormSetting(IDictionary<string,Object> formFieldSettings,
			String entityContainerTypeIdentifier, EntityContainerDialogType dialogType, DialogSetting propId)
		{
			// The type segment of the key is the enum's type name with the dialog-type tag
			// removed.
			return SaveClone(GetFormSettingGeneric(formFieldSettings, 
				dialogType.GetType().Name.Replace(ImplConstants.XmlTagDialogType, ""), 
				entityContainerTypeIdentifier, dialogType.ToString(), propId.ToString()));
		}
		        
		public virtual Object GetProfileSetting(IDictionary<string,Object> profileSettings,
			String entityContainerName, EntityContainerSetting propId)
		{
			// The type segment is the enum's type name with "Setting" removed.
			return GetProfileSettingAbstract(profileSettings, propId.GetType().Name.Replace("Setting", ""), 
				entityContainerName, propId.ToString());
		}

		protected virtual Object GetProfileSettingAbstract(IDictionary<string,Object> profileSettings,
			String settingType, String settingTypeName, String propId)
		{
			// Only the id setting of an entity type or entity container gets special handling; for
			// every other setting this stays null.
			string defaultValue = null;
	
            if (SettingType.EntityType.ToString().Equals(settingType))
			{
				defaultValue = EntityTypeSetting.EntityTypeId.ToString();
			}
			else if (SettingType.EntityContainer.ToString().Equals(settingType))
			{
				defaultValue = EntityContainerSetting.EntityContainerId.ToString();
			}


			Object settingValue = GetProfileSettingCommon (profileSettings, settingType,
				settingTypeName, propId);

			// For the id setting, a stored collection reads as true and any other stored non-bool
			// reads as false; undefined and bool values are kept.
			if (defaultValue != null && defaultValue.Equals (propId))
			{
				if (settingValue is IEnumerable)
				{
					settingValue = true;
				}
				else if (!Value.UNDEFINED.Equals(settingValue) && !(settingValue is bool) )
				{
					settingValue = false;
				}
			}
			else if (settingType.Equals(ImplConstants.XmlTagAPP))
			{
				return SaveClone (settingValue);
			}
			return SaveClone (settingValue);
		}

		protected virtual Object GetProfileSettingCommon(IDictionary<string,Object> profileSettings,
			String settingType, String settingTypeName, String propId)
		{
			string profSettingKey = MakeProfileSettingKey (settingType, settingTypeName, propId);

			// A missing key yields Value.UNDEFINED, which the load code reads as not true.
			return profileSettings.ContainsKey(profSettingKey) ?
				profileSettings[profSettingKey] : Value.UNDEFINED;
		}

		string MakeProfileSettingKey(String settingType, String settingTypeName, String propId)
		{
			// Profile setting keys are backslash-separated paths made of type, type name, property
			// tag and setting name.
			return XmlUtil.MakePath(new string[] { settingType, settingTypeName, 
				ImplConstants.XmlTagProperty, 
				propId}, "\\");
		}

		#region private methods

		void SetFormSetting(IDictionary<string, Object> formFieldSettings,
			String entityContainerTypeIdentifier, UIProfileEntityContainerTypeFormType formType,
			UIProfileFormSetting setting, object value)
		{
			// Tab form settings are always stored under the entity container type name.
			SetFormSettingGeneric(formFieldSettings, TypeNameEntityContainerType,
				entityContainerTypeIdentifier, formType.ToString(), setting.ToString(), value);
		}

		#endregion  // private methods
	}
}
