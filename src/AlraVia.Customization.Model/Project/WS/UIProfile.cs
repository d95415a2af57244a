/*
 * Wraps a project's UI profile as a model item. Its settings (languages, date, time and date-time
 * formats, number formatting, paging limits, print and query-view flags, viewer options) and its
 * tabs, property types and navigation are held as named attributes. Each overridden attribute is
 * mapped to a setting of an internal profile object by OnReadAttributeValueFromSource and
 * OnWriteAttributeValueToSource, and both reach that object only through UIProfileInternal. The
 * constructors either wrap a fetched internal profile, build the default profile from the
 * project's types, or copy the default profile under a new name. Connect creates or recreates the
 * internal profile, pushes the attribute values into it and connects tabs, property types and
 * navigation; Disconnect undoes this in reverse. UpdateFrom extends the base copy by making the
 * navigation's container tabs match the source's set and order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using AlraVia.Customization.Lib.Constants;
using AlraVia.Customization.Lib.Constants.Profile;
using AlraVia.Customization.Lib.Profile;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WS;
using AlraVia.Customization.Model.DataDict.WSExternal;
using AlraVia.Customization.Model.WS;
using AlraVia.DMS.Runtime.Shared.WS;
using AlraVia.DMS.UserManagement.WS;
using AlraVia.WS.Administration.Document.Model;
using AlraVia.WSService;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project.WS
{
	/// <summary>
	/// Attributes are declared in OnInitAttributes, and the typed properties further down are thin
	/// wrappers over GetAttributeValue and SetAttributeValue using the names in the Constants
	/// region.
	/// </summary>
	public class UIProfile : AdcLibAbstractModelItem, IUIProfile
	{
		#region Constructors
		/// <summary>
		/// Sets nothing itself: attributes start from the initial values declared in
		/// OnInitAttributes, and Project, Identifier and Navigation stay unassigned until a caller
		/// sets them.
		/// </summary>
		public UIProfile()
		{
		}

		/// <summary>
		/// Wraps an internal profile that was fetched from the source. The identifier comes from
		/// its ProfileName, Navigation is read from the same internal object, and the internal
		/// object's entity is tied to this item.
		/// </summary>
		public UIProfile(IUIProfileInternal uiProfileInternal, IProject project)
			: base(uiProfileInternal)
		{
			SetAttributeValue("Identifier", uiProfileInternal.ProfileName);
			SetAttributeValue("Project", project);

			// get navigation data from source
			SetAttributeValue(AttrNameNavigation, new Navigation(uiProfileInternal, AttrNameNavigation, this));

			// we can modify because we just fetched the GUI profile
			GenericEntity dsEntity = ((IEntityProjectItemInternal)uiProfileInternal).Entity as GenericEntity;
			// The fetched entity is connected to this item only once; a second Connect would
			// register it twice.
			if (!dsEntity.Connected)
			{
				dsEntity.Connect(this);
			}

			// Only an entity that already exists gets a source id, so that a later Connect
			// recreates it instead of creating a new one.
			if (dsEntity.State != ModelItemState.New)
			{
				// set source obj Id to be able to update later
				SetAttributeValue("SourceObjectIdentifier", dsEntity.Identifier);
			}

			// A default profile with no stored languages falls back to those of "en" and "de" that
			// the model offers; the selected language falls back to the model's first code if any.
			if (IsDefaultProfile)
			{
				// The reader for Languages returns an empty ArrayList rather than null when no
				// locales are stored, which makes this Count test meaningful.
				IList languages = GetAttributeValue(AttrNameLanguages) as IList;
				if (languages.Count == 0)
				{
					ArrayList langs = new ArrayList();
					// Keeps the model's order and drops every other code: with
					// DefaultLanguageCodes ["fr", "de", "en"], langs becomes ["de", "en"].
					foreach (string str in Model.DefaultLanguageCodes)
					{
						if (str == "en" || str == "de")
						{
							langs.Add(str);
						}
					}
					SetAttributeValue(AttrNameLanguages, langs);
				}
				// Only a missing selection is replaced; a stored selected language is kept as it
				// is.
				if (GetAttributeValue(AttrNameSelectedLanguage) == null)
				{
					if (0 < Model.DefaultLanguageCodes.Count)
					{
						// The selection is taken from the full code list, not from the filtered
						// one: with ["fr", "de", "en"] it becomes "fr".
						SetAttributeValue(AttrNameSelectedLanguage, Model.DefaultLanguageCodes[0]);
					}
				}
			}
			
			// Filling defaults above must not mark a freshly fetched profile as modified.
			State = ModelItemState.Unchanged;
		}

		
		/// <summary>
		/// Builds a profile that has no internal source object yet; Connect later creates one for
		/// it, because no SourceObjectIdentifier is set.
		/// </summary>
		public UIProfile(string identifier, IProject project)
		{
			// The default profile is built from the project's types, every other profile starts as
			// a copy of the default one.
			if (Profile.Name.DEFAULT.Equals(identifier))
			{
				SetAttributeValue("Identifier", identifier);
				// Project is set before BuildDefaultProfile, which walks the project's entity and
				// container types.
				SetAttributeValue("Project", project);
				// An empty Navigation is created first so that BuildDefaultProfile can add
				// container type tabs to it.
				SetAttributeValue(AttrNameNavigation, new Navigation(AttrNameNavigation, this));

				BuildDefaultProfile();
			}
			else
			{
				// Project must be set before CopyDefaultProfile, which reaches the default profile
				// through Project.DefaultUIProfile.
				SetAttributeValue("Project", project);
				// The Navigation attribute is excluded from copying, so this empty Navigation is
				// the one that UpdateFrom then fills with the default's container tabs.
				SetAttributeValue(AttrNameNavigation, new Navigation(AttrNameNavigation, this));

				// The copy also takes over the default's source id and identifier, so both are
				// reset afterwards; otherwise saving would overwrite the default profile.
				CopyDefaultProfile();
				SourceObjectIdentifier = null;
				SetAttributeValue("Identifier", identifier);
			}
		}

		/// <summary>
		/// Adds one EntityTypeTab per project entity type and one EntityContainerTypeTab per entity
		/// container type, in the project's order, to Tabs.
		/// </summary>
		private void BuildDefaultProfile()
		{
			foreach (IProjectEntityType projectEntityType in Project.ProjectEntityTypes)
			{
				IEntityType entityType = projectEntityType.ReferencedEntityType;
				// Tabs already present for a type are kept, so calling this again adds no
				// duplicates.
				if (Tabs.GetItemByIdentifier(entityType.Identifier, typeof(EntityTypeTab)) == null)
				{
					EntityTypeTab entityTypeTab = new EntityTypeTab(entityType);
					Tabs.Add(entityTypeTab);
				}
			}

			foreach (EntityContainerType entityContainerType in Project.EntityContainerTypes)
			{
				if (Tabs.GetItemByIdentifier(entityContainerType.Identifier, typeof(EntityContainerTypeTab)) == null)
				{
					EntityContainerTypeTab entityContainerTypeTab = new EntityContainerTypeTab(entityContainerType);
					Tabs.Add(entityContainerTypeTab);
					// Container type tabs also appear in Navigation; entity type tabs do not.
					Navigation.EntityContainerTypeTabs.Add(entityContainerTypeTab);
				}
			}
		}

		/// <summary>
		/// Copies every copyable attribute from the project's default profile. It then makes the
		/// copied tabs defer to the default and clears each copied property type's InputValidator.
		/// </summary>
		private void CopyDefaultProfile()
		{
			// Base copying fills Tabs before UpdateFrom syncs Navigation, so the navigation sync
			// finds the copied container tabs by identifier and reuses those same objects.
			UpdateFrom(DefaultUIProfile, CopyMode.Copy);
			// The copied Navigation is reparented to this profile, since the copy leaves it
			// pointing at the source.
			Navigation navigation = Navigation as Navigation;
			navigation.ParentItem = this;

			foreach (ITab tab in Tabs)
			{
				// Copied tabs follow the default profile's values instead of holding their own.
				tab.SetAttributesToUseDefault(true);
			}
			foreach (IUIProfilePropertyType profilePropertyType in UIProfilePropertyTypes)
			{
				profilePropertyType.InputValidator = null;
			}
		}
		#endregion

		#region Constants
		/// <summary>
		/// The read and write switches compare modelItemAttribute.SourceName against these same
		/// strings, so a renamed constant changes which profile setting an attribute maps to.
		/// </summary>
		private const string AttrNameTabs = "Tabs";
		private const string AttrNamePropertyTypes = "UIProfilePropertyTypes";
		private const string AttrNameLanguages = "Languages";
		private const string AttrNameSelectedLanguage = "SelectedLanguage";
		private const string AttrNameDateFormats = "DateFormats";
		private const string AttrNameSelectedDateFormat = "SelectedDateFormat";
		private const string AttrNameTimeFormats = "TimeFormats";
		private const string AttrNameSelectedTimeFormat = "SelectedTimeFormat";
		private const string AttrNameDateTimeFormats = "DateTimeFormats";
		private const string AttrNameSelectedDateTimeFormat = "SelectedDateTimeFormat";
		private const string AttrNameShowGroupingSeparatorDecimal = "ShowGroupingSeparatorDecimal";
		private const string AttrNameFillToPrecisionDecimal = "FillToPrecisionDecimal";
		private const string AttrNameShowGroupingSeparatorInteger = "ShowGroupingSeparatorInteger";
		private const string AttrNameFillToPrecisionInteger = "FillToPrecisionInteger";
		private const string AttrNameFetchLimit = "FetchLimit";
		private const string AttrNameBatchLimit = "BatchLimit";
		private const string AttrNamePrintCompleteHitlist = "PrintCompleteHitlist";
		private const string AttrNameShowQueryView = "ShowQueryView";
		private const string AttrNameViewerType = "ViewerType";
		private const string AttrNameUseAppletJarForIE = "UseAppletJarForIE";
		private const string AttrNameUseAppletJarForIEEditable = "UseAppletJarForIEEditable";
		private const string AttrNameShowAudit = "ShowAudit";
		private const string AttrNameNavigation = "Navigation";
		#endregion

		#region AbstractModelItem
		/// <summary>
		/// Declares every attribute with its initial value, persistence, mandatory flag and access.
		/// The initial values are the defaults a newly built profile starts from before anything is
		/// read from or written to a source.
		/// </summary>
		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);

			AbstractAttribute attr = AddAttribute(attributeCollection, "Identifier");
			attr.InitialValue = null;
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.ReadWrite;
			IdentifierValidator validator = new IdentifierValidator();
			// Excludes characters \ / : * ? " < > | so the name stays usable where file-name rules
			// apply.
			validator.RegularExpression = @"^[^\\/:\*\?""<>\|]+$";
			// Because the pattern uses +, an empty identifier also fails it and reports this
			// message key.
			validator.RegularExpressionMessageKey = "UIProfile.ValidationError.InvalidCharactersUsed";
			validator.CheckBlanks = false;
			validator.CheckNamespace = false;
			validator.CheckDisallowedNamespaces = false;
			attr.Validator = validator;

			// A reference to the owning project, neither persisted nor validated. Connect,
			// Disconnect, the default-profile copy and the tab and property-type readers all reach
			// the project through it.
			attr = AddModelItemAttribute(attributeCollection, "Project", typeof(IProject), true);
			attr.IsPersistent = false;
			attr.IsMandatory = true;
			attr.EnableValidation = false;
			attr.Accessibility = Accessibility.ReadWrite;

			// Starts as ["en", "de"], the same two codes the fetch constructor falls back to for a
			// default profile.
			attr = AddStringCollection(attributeCollection, AttrNameLanguages);
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.ReadWrite;
			ArrayList langs = new ArrayList();
			langs.Add("en");
			langs.Add("de");
			attr.InitialValue = langs;

			// Starts as "en", the first of the initial languages.
			attr = AddAttribute(attributeCollection, AttrNameSelectedLanguage);
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.ReadWrite;
			attr.InitialValue = "en";

			// For dates, times and date-times, the first entry of each initial list is also the
			// initial selection: "MM/dd/yyyy", "HH:mm:ss" and "MM/dd/yyyy HH:mm:ss".
			attr = AddStringCollection(attributeCollection, AttrNameDateFormats);
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.ReadWrite;
			ArrayList dateFormats = new ArrayList();
			dateFormats.Add("MM/dd/yyyy");
			dateFormats.Add("dd/MM/yyyy");
			dateFormats.Add("d.M.yy");
			attr.InitialValue = dateFormats;

			attr = AddAttribute(attributeCollection, AttrNameSelectedDateFormat);
			attr.InitialValue = "MM/dd/yyyy";
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.ReadWrite;
			
			attr = AddStringCollection(attributeCollection, AttrNameTimeFormats);
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.ReadWrite;
			ArrayList timeFormats = new ArrayList();
			timeFormats.Add("HH:mm:ss");
			timeFormats.Add("HH:mm");
			timeFormats.Add("HH");
			attr.InitialValue = timeFormats;

			attr = AddAttribute(attributeCollection, AttrNameSelectedTimeFormat);
			attr.InitialValue = "HH:mm:ss";
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.ReadWrite;

			attr = AddStringCollection(attributeCollection, AttrNameDateTimeFormats);
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.ReadWrite;
			// Three patterns without a zone, followed by the same three patterns with a trailing "
			// z".
			ArrayList dateTimeFormats = new ArrayList();
			dateTimeFormats.Add("MM/dd/yyyy HH:mm:ss");
			dateTimeFormats.Add("dd/MM/yyyy HH:mm");
			dateTimeFormats.Add("M/d/yy HH:mm:ss");
			dateTimeFormats.Add("MM/dd/yyyy HH:mm:ss z");
			dateTimeFormats.Add("dd/MM/yyyy HH:mm z");
			dateTimeFormats.Add("M/d/yy HH:mm:ss z");
			attr.InitialValue = dateTimeFormats;

			attr = AddAttribute(attributeCollection, AttrNameSelectedDateTimeFormat);
			attr.InitialValue = "MM/dd/yyyy HH:mm:ss";
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.ReadWrite;

			// Grouping is on and fill-to-precision is off for both decimals and integers; these
			// match the DecimalFormatter(true, false) and IntegerFormatter(true, false) that the
			// writer creates when none is stored.
			attr = AddAttribute(attributeCollection, AttrNameShowGroupingSeparatorDecimal);
			attr.InitialValue = true;
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.ReadWrite;
			attr = AddAttribute(attributeCollection, AttrNameFillToPrecisionDecimal);
			attr.InitialValue = false;
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.ReadWrite;

			attr = AddAttribute(attributeCollection, AttrNameShowGroupingSeparatorInteger);
			attr.InitialValue = true;
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.ReadWrite;
			attr = AddAttribute(attributeCollection, AttrNameFillToPrecisionInteger);
			attr.InitialValue = false;
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.ReadWrite;

			attr = AddAttribute(attributeCollection, AttrNameFetchLimit);
			// Boxed as long rather than int; BatchLimit's getter unboxes with (long), and unboxing
			// a boxed int to long throws InvalidCastException.
			attr.InitialValue = (long)(100);
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.ReadWrite;

			attr = AddAttribute(attributeCollection, AttrNameBatchLimit);
			attr.InitialValue = (long)(20);
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.ReadWrite;

			attr = AddAttribute(attributeCollection, AttrNamePrintCompleteHitlist);
			attr.InitialValue = true;
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.ReadWrite;

			attr = AddAttribute(attributeCollection, AttrNameShowQueryView);
			attr.InitialValue = false;
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.ReadWrite;

			// Navigation is not persisted as an attribute and is neither cloned nor copied;
			// UpdateFrom syncs it separately.
			attr = AddModelItemAttribute(attributeCollection, AttrNameNavigation, typeof(INavigation), false);
			attr.IsPersistent = false;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.ReadWrite;
			attr.IsCloneable = false;
			attr.IsCopyable = false;

			// Property types and tabs are identifier-keyed model item collections with
			// PersistenceMode.Cache. Their contents are built by the reader cases for these names
			// from the project and the stored setting names, not stored as plain values.
			AddGenericModelItemCollectionAttribute(attributeCollection, AttrNamePropertyTypes,
				typeof(IUIProfilePropertyType), PersistenceMode.Cache, ModelItemCollectionKeyMode.Identifier, false, false, true, false, Accessibility.ReadWrite, true, true, true);
			AddGenericModelItemCollectionAttribute(attributeCollection, AttrNameTabs,
				typeof(ITab), PersistenceMode.Cache, ModelItemCollectionKeyMode.Identifier, false, false, true, false, Accessibility.ReadWrite, true, true, true);

			#region Applet
			attr = AddAttribute(attributeCollection, AttrNameViewerType);
			// Starts as ViewerType.Default; in the source it is stored with a "viewerType" prefix
			// that the writer adds and the reader strips.
			attr.InitialValue = ViewerType.Default;
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.ReadWrite;
			attr = AddAttribute(attributeCollection, AttrNameUseAppletJarForIE);
			attr.InitialValue = false;
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.ReadWrite;
			attr = AddAttribute(attributeCollection, AttrNameUseAppletJarForIEEditable);
			attr.InitialValue = false;
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.ReadWrite;
			attr = AddAttribute(attributeCollection, AttrNameShowAudit);
			attr.InitialValue = false;
			attr.IsPersistent = true;
			attr.IsMandatory = true;
			attr.Accessibility = Accessibility.ReadWrite;
			#endregion
		}
		#endregion

		#region IModelItem
		/// <summary>
		/// Every source read and write in this class goes through this property, so its value
		/// decides which internal profile they touch. It yields null when neither DmsObject nor
		/// OriginalDmsObject is an IUIProfileInternal.
		/// </summary>
		public IUIProfileInternal UIProfileInternal
		{
			get
			{
				// After a disconnect DmsObject is null and the original object is used instead.
				if (DmsObject != null)
				{
					return DmsObject as IUIProfileInternal;
				}
				else
				{
					return OriginalDmsObject as IUIProfileInternal;
				}
			}
		}

		/// <summary>
		/// Binds this profile to an internal profile object. An existing profile is recreated from
		/// its cached entity and a new one is created otherwise; then the attribute values are
		/// pushed into it, and tabs, property types and navigation are connected in that order. A
		/// second call on a connected profile returns at once.
		/// </summary>
		public override void Connect(IModelItem parentModelItem)
		{
			if (Connected)
			{
				return;
			}

			base.Connect(parentModelItem);

			IUIProfileInternal uiProfileInternal = null;
			GenericEntity dsEntity = null;
			WSEntity dsObjectEntity = null;
			// Project must be set before Connect, because its ProjectInternal creates or recreates
			// the internal profile.
			Project project = Project as Project;
			IProjectInternal projectInternal = project.ProjectInternal;

			string identifier = Identifier;
			// Only this local copy is cleared below when the cache lacks the entity; the
			// SourceObjectIdentifier attribute keeps its value.
			string sourceObjectId = SourceObjectIdentifier;
			// A profile whose source entity is no longer in the edit context cache is created anew.
			if (!string.IsNullOrEmpty(sourceObjectId) && (Model.EditContext as EditContext).GetEntityFromCache(sourceObjectId) == null)
			{
				sourceObjectId = null;
			}
			// With a source object id the profile already exists in the edit context cache and is
			// recreated from its entity; without one a new profile is created and tied to this
			// project's identifier.
			if (!string.IsNullOrEmpty(sourceObjectId))
			{
				EditContext editContext = Model.EditContext as EditContext;
				dsObjectEntity = editContext.GetEntityFromCache(sourceObjectId);
				dsEntity = dsObjectEntity.modelItem as GenericEntity;
				uiProfileInternal = projectInternal.RecreateUIProfile(Identifier, dsEntity);
			}
			else
			{
				uiProfileInternal = projectInternal.CreateUIProfile(identifier);
				dsEntity = ((IEntityProjectItemInternal)uiProfileInternal).Entity as GenericEntity;
				// A newly created profile's entity is tagged with the owning project's identifier.
				dsEntity.ProjectIdentifier = Project.Identifier;
			}
			// DmsObject is set before the entity is connected and before any attribute write,
			// because those writes resolve UIProfileInternal through DmsObject.
			DmsObject = uiProfileInternal;
			dsEntity.Connect(this);

			// Attribute values are written after DmsObject is set, since every write goes through
			// UIProfileInternal.
			WriteAttributeValuesToSource();

			// The tab settings are cleared before sub items connect so that the tabs connected
			// below add themselves to empty lists.
			uiProfileInternal.SetProfileSetting(string.Empty, APPSetting.NLS_ENTITY_TYPE, new ArrayList());
			uiProfileInternal.SetProfileSetting(string.Empty, APPSetting.NLS_ENTITY_CONTAINER_TYPE, new ArrayList());

			// connect sub items
			foreach (ITab tab in Tabs)
			{
				// Each tab goes through ConnectDmsSubItem below. This points the tab at this
				// profile's internal object and adds it back to the settings cleared just above.
				ConnectDmsSubItem(tab);
			}
			// Property types are connected only when a new internal profile was created; for a
			// profile recreated from a cached entity they are left as they are.
			if (string.IsNullOrEmpty(sourceObjectId))
			{
				foreach (IUIProfilePropertyType profilePropertyType in UIProfilePropertyTypes)
				{
					ConnectDmsSubItem(profilePropertyType);
				}
			}
			// Navigation is connected after the tabs, and its container tabs are then passed to
			// Navigation's own ConnectDmsSubItem.
			ConnectDmsSubItem(Navigation);
		}
	
		/// <summary>
		/// Does nothing when not connected. Otherwise property types, tabs and navigation are
		/// disconnected first, the profile is removed from the project, DmsObject is cleared, and
		/// only then are the entity and the base item disconnected.
		/// </summary>
		public override void Disconnect(IModelItem parentModelItem)
		{
			if (Connected)
			{
				Project project = Project as Project;
				IProjectInternal projectInternal = project.ProjectInternal;
				// The entity is looked up now, while UIProfileInternal still resolves through
				// DmsObject; once DmsObject is cleared below, it resolves through
				// OriginalDmsObject instead.
				Entity dsEntity = ((IEntityProjectItemInternal)UIProfileInternal).Entity as Entity;

				// disconnect sub items
				foreach (IUIProfilePropertyType profilePropertyType in UIProfilePropertyTypes)
				{
					DisconnectDmsSubItem(profilePropertyType);
				}
				foreach (ITab tab in Tabs)
				{
					DisconnectDmsSubItem(tab);
				}
				DisconnectDmsSubItem(Navigation);

				// The project's internal side drops the profile by its current Identifier.
				projectInternal.RemoveUIProfile(Identifier);
				DmsObject = null;

				dsEntity.Disconnect(this);

				base.Disconnect(parentModelItem);
			}
		}

		/// <summary>
		/// Dispatches on the item's concrete type. Null and already connected items are ignored,
		/// and an item of any other type passes every branch without being connected.
		/// </summary>
		public override void ConnectDmsSubItem(IModelItem item)
		{
			if (item == null)
			{
				return;
			}
			if (item.Connected)
			{
				return;
			}
			
			if (item is EntityTypeTab) // process EntityTypeTab children
			{
				EntityTypeTab entityTypeTab = item as EntityTypeTab;
				// DmsObject is assigned first so that AddToCustProfile and
				// WriteAttributeValuesToSource act on this profile's internal object.
				entityTypeTab.DmsObject = UIProfileInternal;
				entityTypeTab.AddToCustProfile();
				entityTypeTab.WriteAttributeValuesToSource();
				entityTypeTab.RegisterReferencedModelItemChangedEvent();

				// (State.New is needed to distinct newly added fields 
				// so that the UIProfile is set correctly
				// and we want to restore the original state after connecting the fields to the DA)
				ModelItemState oldState = entityTypeTab.Fields.State;
				if (entityTypeTab.Fields.State == ModelItemState.New)
				{
					entityTypeTab.Fields.State = ModelItemState.Unchanged;
				}

				// process children
				foreach (IField field in entityTypeTab.Fields)
				{
					// Each field is connected through the tab's own ConnectDmsSubItem, not this
					// one.
					entityTypeTab.ConnectDmsSubItem(field);
				}

				// The New state is put back only if it was New before and the field connects
				// changed it; any other prior state is left as the connects set it.
				if ((oldState == ModelItemState.New) && (entityTypeTab.Fields.State != oldState))
				{
					entityTypeTab.Fields.State = oldState;
				}
			}

			else if (item is EntityContainerTypeTab)
			{
				EntityContainerTypeTab entityContainerTypeTab = item as EntityContainerTypeTab;
				entityContainerTypeTab.DmsObject = UIProfileInternal;
				entityContainerTypeTab.AddToCustProfile();
				entityContainerTypeTab.WriteAttributeValuesToSource();
				entityContainerTypeTab.RegisterReferencedModelItemChangedEvent();

				// (State.New is needed to distinct newly added fields 
				// so that the UIProfile is set correctly
				// and we want to restore the original state after connecting the fields to the DA)
				ModelItemState oldState = entityContainerTypeTab.Fields.State;
				if (entityContainerTypeTab.Fields.State == ModelItemState.New)
				{
					entityContainerTypeTab.Fields.State = ModelItemState.Unchanged;
				}

				// process children
				foreach (IField field in entityContainerTypeTab.Fields)
				{
					entityContainerTypeTab.ConnectDmsSubItem(field);
				}
				// Unlike an entity type tab, a container type tab also connects its sub tabs,
				// after its fields.
				foreach (ITab tab in entityContainerTypeTab.Tabs)
				{
					entityContainerTypeTab.ConnectDmsSubItem(tab);
				}

				if ((oldState == ModelItemState.New) && (entityContainerTypeTab.Fields.State != oldState))
				{
					entityContainerTypeTab.Fields.State = oldState;
				}
			}

			else if (item is Navigation)
			{
				Navigation navigation = item as Navigation;
				// Navigation is not added to the profile settings the way tabs are; it only
				// receives DmsObject and writes its attribute values before its container tabs are
				// connected.
				navigation.DmsObject = UIProfileInternal;
				navigation.WriteAttributeValuesToSource();

				// process children
				foreach (ITab tab in navigation.EntityContainerTypeTabs)
				{
					navigation.ConnectDmsSubItem(tab);
				}
			}

			else if (item is UIProfilePropertyType)
			{
				UIProfilePropertyType uiProfilePropertyType = item as UIProfilePropertyType;
				// Property types connect themselves with this profile as parent instead of having
				// DmsObject assigned here.
				uiProfilePropertyType.Connect(this);
			}	
		}
		
		/// <summary>
		/// Reverses ConnectDmsSubItem. Change events are unregistered before the children are
		/// disconnected, and each tab is removed from the profile settings and loses its DmsObject
		/// last.
		/// </summary>
		public override void DisconnectDmsSubItem(IModelItem item)
		{
			if (!item.Connected)
			{
				return;
			}

			if (item is UIProfilePropertyType)
			{
				UIProfilePropertyType uiProfilePropertyType = item as UIProfilePropertyType;
				uiProfilePropertyType.Disconnect(this);
			}

			else if (item is EntityTypeTab)
			{
				EntityTypeTab entityTypeTab = item as EntityTypeTab;
				entityTypeTab.UnregisterReferencedModelItemChangedEvent();

				// disconnect children
				foreach (IField field in entityTypeTab.Fields)
				{
					entityTypeTab.DisconnectDmsSubItem(field);
				}
				entityTypeTab.RemoveFromCustProfile();
				entityTypeTab.DmsObject = null;
			}

			else if (item is EntityContainerTypeTab)
			{
				EntityContainerTypeTab entityContainerTypeTab = item as EntityContainerTypeTab;
				entityContainerTypeTab.UnregisterReferencedModelItemChangedEvent();

				// disconnect children
				foreach (IField field in entityContainerTypeTab.Fields)
				{
					entityContainerTypeTab.DisconnectDmsSubItem(field);
				}
				foreach (ITab tab in entityContainerTypeTab.Tabs)
				{
					entityContainerTypeTab.DisconnectDmsSubItem(tab);
				}
				entityContainerTypeTab.RemoveFromCustProfile();
				entityContainerTypeTab.DmsObject = null;
			}

			else if (item is Navigation)
			{
				Navigation navigation = item as Navigation;
				// Only DmsObject is cleared; Navigation's container tabs are not walked here.
				navigation.DmsObject = null;
			}
		}

		/// <summary>
		/// The copy must not point at the stored object of this profile, or saving it would update
		/// the original.
		/// </summary>
		public override IModelItem Copy()
		{
			UIProfile p = base.Copy() as UIProfile;
			p.SourceObjectIdentifier = null;
			return p;
		}
		#endregion

		#region AdcLibAbstractModelItem
		/// <summary>
		/// Builds each overridden attribute's value from the internal profile's settings.
		/// Collection attributes are filled into the supplied modelItemCollection, while scalar
		/// ones are unwrapped from stored formatter objects or type-checked through
		/// ProfileHelper.CheckType. Any other attribute goes to the base reader.
		/// </summary>
		protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
		{
			object result = null;

			switch (modelItemAttribute.SourceName)
			{
				case AttrNameTabs:
				{
					// Tabs are rebuilt from the stored setting names rather than from the project.
					// With stored names ["A", "B"] and only A in the project, the result is an
					// EntityTypeTab for A and an EntityTypeInvalidTab for B, so the stored name B
					// is kept.
					ICollection projectEntityTypeNames = UIProfileInternal.GetProfileSettingNames(SettingType.NLS_ENTITY_TYPE);
					foreach (string projectEntityName in projectEntityTypeNames)
					{
						ITab tab = null;
						
						IProjectEntityType ipet = Project.ProjectEntityTypes.GetItemByIdentifier(projectEntityName) as IProjectEntityType;
						// valid entity type
						if (ipet != null)
						{
							IEntityType entityType = ipet.ReferencedEntityType;
							if (entityType != null)
							{
								tab = new EntityTypeTab(UIProfileInternal, entityType);
							}
						}
						// invalid entity, i.e. entity does no longer exist
						if (tab == null)
						{
							tab = new EntityTypeInvalidTab(UIProfileInternal, this, projectEntityName);
						}
						modelItemCollection.Add(tab);
					}

					// A container type name leads to one of three outcomes: a valid non-DocuLink
					// type gets a tab, a DocuLink folder type gets none, and a name the project
					// lacks gets an invalid tab.
					ICollection entityContainerTypeNames = UIProfileInternal.GetProfileSettingNames(SettingType.NLS_ENTITY_CONTAINER_TYPE);
					foreach (string entityContainerTypeName in entityContainerTypeNames)
					{
						ITab tab = null;

						EntityContainerType entityContainerType = Project.EntityContainerTypes.GetItemByIdentifier(entityContainerTypeName) as EntityContainerType;
						if (entityContainerType != null)
						{
							// Tabs for DocuLink folder container types are skipped here and not
							// replaced by an invalid tab; they are reached through their parent
							// tab instead (see GetParentCollection).
							if (!entityContainerType.IsDocuLinkFolderEntityContainerType)
							{
								tab = new EntityContainerTypeTab(UIProfileInternal, entityContainerType);
							}
						}
						// invalid entity container type, i.e. it does no longer exist
						else
						{
							tab = new EntityContainerTypeInvalidTab(UIProfileInternal, this, entityContainerTypeName);
						}
						if (tab != null)
						{
							modelItemCollection.Add(tab);
						}
					}
					result = modelItemCollection;
					break;
				}

				case AttrNamePropertyTypes:
				{
					// Unlike Tabs, property types are derived from the project's entity types and
					// not from stored setting names.
					Dictionary<string, IPrimitiveType> primitiveTypesHash = new Dictionary<string, IPrimitiveType>();

					foreach (IProjectEntityType ipet in Project.ProjectEntityTypes)
					{
						IEntityType entityType = ipet.ReferencedEntityType;
						if (entityType != null)
						{
							foreach (IPrimitiveDescriptor primDescriptor in entityType.PrimitiveDescriptors)
							{
								IPrimitiveType primType = primDescriptor.PropertyType as IPrimitiveType;
								string id = primType.Identifier;
								// Several entity types can share a primitive type; the dictionary
								// keeps the first one per identifier so each visible type gets
								// only one profile property type.
								if ((primType.ModelItemVisibility == ModelItemVisibility.Visible) && !primitiveTypesHash.ContainsKey(id))
								{
									primitiveTypesHash[id] = primType;
								}
							}
						}
					}

					foreach (KeyValuePair<string, IPrimitiveType> entry in primitiveTypesHash)
					{
						// Each property type is bound to this profile's internal object.
						IUIProfilePropertyType uiProfilePropType = new UIProfilePropertyType(UIProfileInternal, entry.Value);
						modelItemCollection.Add(uiProfilePropType);
					}

					result = modelItemCollection;
					break;
				}

				case "Identifier":
					result = UIProfileInternal.ProfileName;
					break;

				case AttrNameLanguages:
				{
					ArrayList languages = new ArrayList();
					// Languages are stored as a table keyed by locale, and only its keys are read;
					// the writer stores each locale as both key and value.
					IDictionary languagesTable = UIProfileInternal.GetProfileSetting(string.Empty, NLSSetting.NLS_LANGUAGE_SUPPORTED_LOCALE) as IDictionary;
					if (languagesTable != null)
					{
						languages.AddRange(languagesTable.Keys);
					}
					result = languages;
					break;
				}

				case AttrNameSelectedLanguage:
				{
					string selectedLanguage = UIProfileInternal.GetProfileSetting(string.Empty, NLSSetting.NLS_LANGUAGE_CURRENT_LOCALE) as string;
					result = selectedLanguage;
					break;
				}

				case AttrNameDateFormats:
				{
					ArrayList dateFormats = new ArrayList();
					// Supported formats are stored as formatter objects and exposed as their
					// Format strings; a missing setting gives an empty list.
					IList profileDateFormats = UIProfileInternal.GetProfileSetting(string.Empty, NLSSetting.NLS_DATE_SUPPORTED_FORMAT) as IList;
					if (profileDateFormats != null)
					{
						foreach (DateFormatter formatter in profileDateFormats)
						{
							dateFormats.Add(formatter.Format);
						}
					}
					result = dateFormats;
					break;
				}

				case AttrNameSelectedDateFormat:
				{
					// A missing current formatter makes the selected format null rather than an
					// initial value.
					DateFormatter currentDateFormatter = UIProfileInternal.GetProfileSetting(string.Empty, NLSSetting.NLS_DATE_CURRENT_FORMAT) as DateFormatter;
					if (currentDateFormatter != null)
					{
						result = currentDateFormatter.Format;
					}
					else
					{
						result = null;
					}
					break;
				}

				case AttrNameTimeFormats:
				{
					IList profileTimeFormats = UIProfileInternal.GetProfileSetting(string.Empty, NLSSetting.NLS_TIME_SUPPORTED_FORMAT) as IList;
					ArrayList timeFormats = new ArrayList();
					if (profileTimeFormats != null)
					{
						foreach (TimeFormatter formatter in profileTimeFormats)
						{
							timeFormats.Add(formatter.Format);
						}
					}
					result = timeFormats;
					break;
				}

				case AttrNameSelectedTimeFormat:
				{
					TimeFormatter currentTimeFormatter = UIProfileInternal.GetProfileSetting(string.Empty, NLSSetting.NLS_TIME_CURRENT_FORMAT) as TimeFormatter;
					if (currentTimeFormatter != null)
					{
						result = currentTimeFormatter.Format;
					}
					else
					{
						result = null;
					}
					break;
				}

				case AttrNameDateTimeFormats:
				{
					IList profileDateTimeFormats = UIProfileInternal.GetProfileSetting(string.Empty, NLSSetting.NLS_DATE_TIME_SUPPORTED_FORMAT) as IList;
					ArrayList dateTimeFormats = new ArrayList();
					if (profileDateTimeFormats != null)
					{
						foreach (DateTimeFormatter formatter in profileDateTimeFormats)
						{
							dateTimeFormats.Add(formatter.Format);
						}
					}
					result = dateTimeFormats;
					break;
				}

				case AttrNameSelectedDateTimeFormat:
				{
					DateTimeFormatter currentDateTimeFormatter = UIProfileInternal.GetProfileSetting(string.Empty, NLSSetting.NLS_DATE_TIME_CURRENT_FORMAT) as DateTimeFormatter;
					if (currentDateTimeFormatter != null)
					{
						result = currentDateTimeFormatter.Format;
					}
					else
					{
						result = null;
					}
					break;
				}

				case AttrNameShowGroupingSeparatorDecimal:
				{
					// Both decimal attributes read the same stored DecimalFormatter, one property
					// each; the integer pair works the same way with IntegerFormatter.
					DecimalFormatter currentDecimalFormatter = UIProfileInternal.GetProfileSetting(string.Empty, NLSSetting.NLS_DECIMAL_CURRENT_FORMAT) as DecimalFormatter;
					if (currentDecimalFormatter != null)
					{
						result = currentDecimalFormatter.ShowGroupingSeperator;
					}
					else
					{
						result = null;
					}
					break;
				}

				case AttrNameFillToPrecisionDecimal:
				{
					DecimalFormatter currentDecimalFormatter = UIProfileInternal.GetProfileSetting(string.Empty, NLSSetting.NLS_DECIMAL_CURRENT_FORMAT) as DecimalFormatter;
					if (currentDecimalFormatter != null)
					{
						result = currentDecimalFormatter.FillToPrecision;
					}
					else
					{
						result = null;
					}
					break;
				}

				case AttrNameShowGroupingSeparatorInteger:
				{
					IntegerFormatter currentIntegerFormatter = UIProfileInternal.GetProfileSetting(string.Empty, NLSSetting.NLS_INTEGER_CURRENT_FORMAT) as IntegerFormatter;
					if (currentIntegerFormatter != null)
					{
						result = currentIntegerFormatter.ShowGroupingSeperator;
					}
					else
					{
						result = null;
					}
					break;
				}

				case AttrNameFillToPrecisionInteger:
				{
					IntegerFormatter currentIntegerFormatter = UIProfileInternal.GetProfileSetting(string.Empty, NLSSetting.NLS_INTEGER_CURRENT_FORMAT) as IntegerFormatter;
					if (currentIntegerFormatter != null)
					{
						result = currentIntegerFormatter.FillToPrecision;
					}
					else
					{
						result = null;
					}
					break;
				}

				case AttrNameFetchLimit:
				{
					object fetchLimit = UIProfileInternal.GetProfileSetting(string.Empty, APPSetting.PAGINATION_FETCH_LIMIT);
					// Unlike the other limits this is checked against no type, so FetchLimit stays
					// an object and may hold whatever the stored setting holds.
					result = ProfileHelper.CheckType(fetchLimit, null);
					break;
				}

				case AttrNameBatchLimit:
				{
					object batchLimit = UIProfileInternal.GetProfileSetting(string.Empty, APPSetting.PAGINATION_BATCH_LIMIT);
					// BatchLimit's getter unboxes to long, so a stored value that is not a long
					// must not reach it unchecked.
					result = ProfileHelper.CheckType(batchLimit, typeof(long));
					break;
				}

				case AttrNamePrintCompleteHitlist:
				{
					object printCompStatus = UIProfileInternal.GetProfileSetting(string.Empty, APPSetting.PRINT_ALL_OR_VISIBLE);
					result = ProfileHelper.CheckType(printCompStatus, typeof(bool));
					break;
				}

				case AttrNameShowQueryView:
				{
					object showCompleteStatus = UIProfileInternal.GetProfileSetting(string.Empty, APPSetting.LIST_PANE_BEHAVIOR);
					result = ProfileHelper.CheckType(showCompleteStatus, typeof(bool));
					break;
				}

				#region Applet
				case AttrNameViewerType:
				{
					object viewerType = UIProfileInternal.GetProfileSetting(string.Empty, APPSetting.DEFAULT_VIEWER);
					string viewerTypeString = (string)ProfileHelper.CheckType(viewerType, typeof(string));
					if (viewerTypeString != null)
					{
						// The stored value carries a "viewerType" prefix; lowercasing the whole
						// string lets a single Replace strip it whatever its case, and Enum.Parse
						// then matches the remainder ignoring case. For example
						// "viewerTypeDefault" becomes "default", which parses to
						// ViewerType.Default.
						viewerTypeString = viewerTypeString.ToLower(CultureInfo.InvariantCulture).Replace("viewertype", string.Empty);
						// After stripping, a stored name that matches no ViewerType member makes
						// Enum.Parse throw ArgumentException.
						ViewerType vt = (ViewerType)Enum.Parse(typeof(ViewerType), viewerTypeString, true); 
						result = vt;
					}
					else
					{
						result = null;
					}
					break;
				}
				case AttrNameUseAppletJarForIE:
				{
					object useAppletJarForIE = UIProfileInternal.GetProfileSetting(string.Empty, APPSetting.USE_APPLET_JAR_FOR_IE_OPEN);
					result = ProfileHelper.CheckType(useAppletJarForIE, typeof(bool));
					break;
				}
				case AttrNameUseAppletJarForIEEditable:
				{
					object useAppletJarForIEEditable = UIProfileInternal.GetProfileSetting(string.Empty, APPSetting.USE_APPLET_JAR_FOR_IE_EDIT);
					result = ProfileHelper.CheckType(useAppletJarForIEEditable, typeof(bool));
					break;
				}
				case AttrNameShowAudit:
				{
					object showAudit = UIProfileInternal.GetProfileSetting(string.Empty, APPSetting.ENABLE_AUDIT);
					result = ProfileHelper.CheckType(showAudit, typeof(bool));
					break;
				}
				#endregion

				default:
					result = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
					break;
			}

			// modelItemCollection != null to avoid multiple triggering of the "Changed" event
			if ((modelItemCollection != null) && (0 < modelItemCollection.Count))
			{
				// Collections are filled in place, and OnChanged is raised once after filling,
				// never for a collection left empty.
				modelItemCollection.OnChanged();
			}
			
			return result;
		}

		/// <summary>
		/// Converts each attribute value into its stored form, the reverse of the reader: string
		/// lists become formatter lists, languages become a locale table, and the viewer type gets
		/// its prefix. Attributes with no case here, such as Project, Navigation, Tabs and property
		/// types, write nothing and do not reach the base.
		/// </summary>
		protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
		{
			switch (modelItemAttribute.SourceName)
			{
				#region Identifier
				case "Identifier":
					UIProfileInternal.ProfileName = value as string;
					break;
				#endregion

				#region AttrNameLanguages
				case AttrNameLanguages:
				{
					IList languages = value as IList;
					Hashtable hash = new Hashtable();
					// Hashtable.Add throws on a duplicate locale, so the language list must not
					// repeat an entry.
					foreach (string locale in languages)
					{
						hash.Add(locale, locale);
					}
					UIProfileInternal.SetProfileSetting(string.Empty, NLSSetting.NLS_LANGUAGE_SUPPORTED_LOCALE, hash);
					break;
				}
				#endregion

				#region AttrNameSelectedLanguage
				case AttrNameSelectedLanguage:
				{
					string currentLocale = value as string;
					UIProfileInternal.SetProfileSetting(string.Empty, NLSSetting.NLS_LANGUAGE_CURRENT_LOCALE, currentLocale);
					break;
				}
				#endregion

				#region AttrNameDateFormats
				case AttrNameDateFormats:
				{
					// Each pattern is wrapped in a formatter, which the reader unwraps through
					// Format: ["MM/dd/yyyy", "d.M.yy"] is stored as two DateFormatter objects.
					IList dateFormats = value as IList;
					ArrayList formats = new ArrayList();
					foreach (string dateFormatString in dateFormats)
					{
						formats.Add(new DateFormatter(dateFormatString));
					}
					UIProfileInternal.SetProfileSetting(string.Empty, NLSSetting.NLS_DATE_SUPPORTED_FORMAT, formats);
					break;
				}
				#endregion

				#region AttrNameSelectedDateFormat
				case AttrNameSelectedDateFormat:
				{
					string currentDateFormat = value as string;
					// The selected pattern is stored as a single formatter, not as a string.
					DateFormatter currentDateFormatter = new DateFormatter(currentDateFormat);
					UIProfileInternal.SetProfileSetting(string.Empty, NLSSetting.NLS_DATE_CURRENT_FORMAT, currentDateFormatter);
					break;
				}
				#endregion

				#region AttrNameTimeFormats
				case AttrNameTimeFormats:
				{
					IList timeFormats = value as IList;
					ArrayList formats = new ArrayList();
					foreach (string timeFormatString in timeFormats)
					{
						formats.Add(new TimeFormatter(timeFormatString));
					}
					UIProfileInternal.SetProfileSetting(string.Empty, NLSSetting.NLS_TIME_SUPPORTED_FORMAT, formats);
					break;
				}
				#endregion

				#region AttrNameSelectedTimeFormat
				case AttrNameSelectedTimeFormat:
				{
					string currentTimeFormat = value as string;
					TimeFormatter currentTimeFormatter = new TimeFormatter(currentTimeFormat);
					UIProfileInternal.SetProfileSetting(string.Empty, NLSSetting.NLS_TIME_CURRENT_FORMAT, currentTimeFormatter);
					break;
				}
				#endregion

				#region AttrNameDateTimeFormats
				case AttrNameDateTimeFormats:
				{
					IList dateTimeFormats = value as IList;
					ArrayList formats = new ArrayList();
					foreach (string dateTimeFormatString in dateTimeFormats)
					{
						formats.Add(new DateTimeFormatter(dateTimeFormatString));
					}
					UIProfileInternal.SetProfileSetting(string.Empty, NLSSetting.NLS_DATE_TIME_SUPPORTED_FORMAT, formats);
					break;
				}
				#endregion

				#region AttrNameSelectedDateTimeFormat
				case AttrNameSelectedDateTimeFormat:
				{
					string currentDateTimeFormat = value as string;
					DateTimeFormatter currentDateTimeFormatter = new DateTimeFormatter(currentDateTimeFormat);
					UIProfileInternal.SetProfileSetting(string.Empty, NLSSetting.NLS_DATE_TIME_CURRENT_FORMAT, currentDateTimeFormatter);
					break;
				}
				#endregion

				#region AttrNameShowGroupingSeparatorDecimal
				case AttrNameShowGroupingSeparatorDecimal:
				{
					DecimalFormatter currentFormatter = UIProfileInternal.GetProfileSetting(string.Empty, NLSSetting.NLS_DECIMAL_CURRENT_FORMAT) as DecimalFormatter;
					// When no formatter is stored yet one is created with grouping on and
					// fill-to-precision off, the same defaults as the attribute initial values.
					if (currentFormatter == null)
					{
						currentFormatter = new DecimalFormatter(true, false);
					}
					// The cast needs a boxed bool. Because the stored formatter is modified and
					// written back, the other flag survives: writing false here keeps its
					// FillToPrecision.
					currentFormatter.ShowGroupingSeperator = (bool)value;
					UIProfileInternal.SetProfileSetting(string.Empty, NLSSetting.NLS_DECIMAL_CURRENT_FORMAT, currentFormatter);
					break;
				}
				#endregion

				#region AttrNameFillToPrecisionDecimal
				case AttrNameFillToPrecisionDecimal:
				{
					// This modifies the same stored formatter as the case above, so the two
					// decimal attributes share one setting.
					DecimalFormatter currentFormatter = UIProfileInternal.GetProfileSetting(string.Empty, NLSSetting.NLS_DECIMAL_CURRENT_FORMAT) as DecimalFormatter;
					if (currentFormatter == null)
					{
						currentFormatter = new DecimalFormatter(true, false);
					}
					currentFormatter.FillToPrecision = (bool)value;
					UIProfileInternal.SetProfileSetting(string.Empty, NLSSetting.NLS_DECIMAL_CURRENT_FORMAT, currentFormatter);
					break;
				}
				#endregion

				#region AttrNameShowGroupingSeparatorInteger
				case AttrNameShowGroupingSeparatorInteger:
				{
					IntegerFormatter currentFormatter = UIProfileInternal.GetProfileSetting(string.Empty, NLSSetting.NLS_INTEGER_CURRENT_FORMAT) as IntegerFormatter;
					if (currentFormatter == null)
					{
						currentFormatter = new IntegerFormatter(true, false);
					}
					currentFormatter.ShowGroupingSeperator = (bool)value;
					UIProfileInternal.SetProfileSetting(string.Empty, NLSSetting.NLS_INTEGER_CURRENT_FORMAT, currentFormatter);
					break;
				}
				#endregion

				#region AttrNameFillToPrecisionInteger
				case AttrNameFillToPrecisionInteger:
				{
					IntegerFormatter currentFormatter = UIProfileInternal.GetProfileSetting(string.Empty, NLSSetting.NLS_INTEGER_CURRENT_FORMAT) as IntegerFormatter;
					if (currentFormatter == null)
					{
						currentFormatter = new IntegerFormatter(true, false);
					}
					currentFormatter.FillToPrecision = (bool)value;
					UIProfileInternal.SetProfileSetting(string.Empty, NLSSetting.NLS_INTEGER_CURRENT_FORMAT, currentFormatter);
					break;
				}
				#endregion

				#region AttrNameFetchLimit
				case AttrNameFetchLimit:
				{
					// Paging, print, query-view and applet values are stored as given; the reader
					// type-checks them on the way back.
					UIProfileInternal.SetProfileSetting(string.Empty, APPSetting.PAGINATION_FETCH_LIMIT, value);
					break;
				}
				#endregion

				#region AttrNameBatchLimit
				case AttrNameBatchLimit:
				{
					UIProfileInternal.SetProfileSetting(string.Empty, APPSetting.PAGINATION_BATCH_LIMIT, value);
					break;
				}
				#endregion

				#region AttrNamePrintCompleteHitlist
				case AttrNamePrintCompleteHitlist:
				{
					UIProfileInternal.SetProfileSetting(string.Empty, APPSetting.PRINT_ALL_OR_VISIBLE, value);
					break;
				}
				#endregion

				#region AttrNameShowQueryView
				case AttrNameShowQueryView:
				{
					UIProfileInternal.SetProfileSetting(string.Empty, APPSetting.LIST_PANE_BEHAVIOR, value);
					break;
				}
				#endregion

				#region Applet
				case AttrNameViewerType:
				{
					if (value != null)
					{
						// Writes the prefixed form that the reader strips again, so a round trip
						// keeps the enum value; a null is stored as null without a prefix.
						value = "viewerType" + value.ToString(); 
					}
					UIProfileInternal.SetProfileSetting(string.Empty, APPSetting.DEFAULT_VIEWER, value);
					break;
				}
				case AttrNameUseAppletJarForIE:
				{
					UIProfileInternal.SetProfileSetting(string.Empty, APPSetting.USE_APPLET_JAR_FOR_IE_OPEN, value);
					break;
				}
				case AttrNameUseAppletJarForIEEditable:
				{
					UIProfileInternal.SetProfileSetting(string.Empty, APPSetting.USE_APPLET_JAR_FOR_IE_EDIT, value);
					break;
				}
				case AttrNameShowAudit:
				{
					UIProfileInternal.SetProfileSetting(string.Empty, APPSetting.ENABLE_AUDIT, value);
					break;
				}
				#endregion
			}
		}

		protected override void OnProcessAfterSave(bool saveSucceeded)
		{
			// after saving the UI Profile with "Save as...",
			// set SourceObjectIdentifier to be able to update the UI Profile later on
			if (saveSucceeded)
			{
				IEntityProjectItemInternal entityProjectItemInternal = SourceObject as IEntityProjectItemInternal;
				if (entityProjectItemInternal != null)
				{
					GenericEntity entity = entityProjectItemInternal.Entity as GenericEntity;
					if (entity != null)
					{
						// The identifier is taken only when the saved source object exposes a
						// GenericEntity; otherwise the attribute keeps its previous value.
						SourceObjectIdentifier = entity.Identifier; 
					}
				}
			}
			// The base runs after the identifier is updated.
			base.OnProcessAfterSave(saveSucceeded);
		}

		/// <summary>
		/// After the base copy, Navigation is handled by hand because its attribute is neither
		/// cloneable nor copyable. Its container tab list is first trimmed to the source's
		/// identifiers, then filled and reordered to match. The return value also reports these
		/// navigation edits.
		/// </summary>
		public override bool UpdateFrom(IModelItem item, CopyMode copyMode)
		{
			bool modified = base.UpdateFrom(item, copyMode);

			// copyMode == CopyMode.CloneType is used when cloning the project. Cloning attributes which are not cloned must not be set
			if ((copyMode != CopyMode.CloneType) && (CloneType != CopyMode.CloneType) && (item.CloneType != CopyMode.CloneType))
			{
				// The item is assumed to be a UIProfile; its Navigation is read below.
				UIProfile otherUIProfile = item as UIProfile;

				// paranoia
				if (Navigation == null)
				{
					SetAttributeValue(AttrNameNavigation, new Navigation(AttrNameNavigation, this));
				}

				AbstractModelItem amiNav = Navigation as AbstractModelItem;
				if ((copyMode == CopyMode.ClonePreserveRuntimeId) || (copyMode == CopyMode.CopyPreserveRuntimeId))
				{
					// Runtime ids are taken over only in the preserving modes; the identifier on
					// the next line is always taken over.
					amiNav.RuntimeId = otherUIProfile.Navigation.RuntimeId;
				}
				// The identifier is taken over in every mode that reaches here; this excludes any
				// clone-type copy, whether on either profile or in copyMode.
				amiNav.Identifier = otherUIProfile.Navigation.Identifier;

				IModelItemCollection navTabsA = Navigation.EntityContainerTypeTabs;
				IModelItemCollection navTabsB = otherUIProfile.Navigation.EntityContainerTypeTabs;

				int numTabA = navTabsA.Count;
				if (0 < numTabA)
				{
					ITab[] tabsA = new ITab[numTabA];
					int i = 0;
					// iterate over a copy of target collection
					foreach(ITab ect in navTabsA)
					{
						tabsA[i++] = ect;
					}

					// With A = [x, y] and B = [y, z], x is not in B and is removed, leaving [y];
					// the loop below then adds z.
					foreach(ITab ect in tabsA)
					{
						if (navTabsB.GetItemByIdentifier(ect.Identifier) == null)
						{
							navTabsA.Remove(ect);
							modified = true;
						}
					}
				}

				// Walks the source order and inserts or moves each tab to the same index, so after
				// the loop navTabsA has the order of navTabsB. For example with A = [x, y] and B =
				// [y, z], y moves to 0 and z is inserted at 1.
				foreach(ITab ectb in navTabsB)
				{
					int indexB = navTabsB.IndexOf(ectb);
					ITab ectTabA = navTabsA.GetItemByIdentifier(ectb.Identifier) as ITab;
					// Adding EntityContainerTypeTab also adds its Navigation tabs, recursively
					if (ectTabA == null)
					{
						// Reuses the profile's own tab for that container type when there is one,
						// so Navigation and Tabs share the object; only when it is missing is an
						// invalid placeholder inserted.
						ectTabA = Tabs.GetItemByIdentifier(ectb.Identifier, typeof(EntityContainerTypeTab)) as ITab;
						if (ectTabA == null)
						{
							ectTabA = new EntityContainerTypeInvalidTab(UIProfileInternal, this, ectb.Identifier);
						}
						// The previous lock value is saved and restored, so a collection that was
						// already locked stays locked afterwards.
						bool locked = navTabsA.StateLocked;
						navTabsA.StateLocked = true;
						navTabsA.Insert(ectTabA, indexB);
						navTabsA.StateLocked = locked;
						modified = true;
					}
					else
					{
						int indexA = navTabsA.IndexOf(ectTabA);
						if (indexB != indexA)
						{
							bool locked = navTabsA.StateLocked;
							navTabsA.StateLocked = true;
							navTabsA.MoveTo(ectTabA, indexB);
							navTabsA.StateLocked = locked;
							modified = true;
						}
					}
					// The state is copied after the insert or move, because those run with
					// StateLocked set and do not mark the collection as changed themselves.
					navTabsA.State = ((IModelItem)navTabsB).State;
				}
			}
			return modified;
		}
		#endregion

		#region IUIProfile

		#region Public methods
		// will call RenameDialogField(identifierOld, identifierNew);
		public void RenameEntityType(string identifierOld, string identifierNew)
		{
			// Equal identifiers do nothing, not even OnChanged. Otherwise the entity type setting
			// is renamed, and each field of the top-level tabs whose identifier begins with the
			// old name and the separator is renamed through RenamePropertyType.
			if (identifierOld != identifierNew)
			{
				UIProfileInternal.RenameProfileSetting(SettingType.NLS_ENTITY_TYPE, identifierOld, identifierNew);

				foreach (ITab tab in Tabs)
				{
					foreach (IField field in tab.Fields)
					{
						RenamePropertyType(field, identifierOld, identifierNew);
					}
				}
				base.OnChanged();
			}
		}

		// will call RenameDialogField(identifierOld, identifierNew);
		public void RenamePropertyType(IField field, string identifierOld, string identifierNew)
		{
			// Only fields whose identifier begins with the old type name plus the separator are
			// renamed; only that leading old name is swapped for the new one.
			if (field.Identifier.StartsWith(identifierOld + ExternalDataDictionariesUtil.PropertyTypeNameSeparator))
			{
				// With old "Doc", new "File" and a field "Doc" followed by the separator and
				// "Title", the new identifier is "File" followed by the same separator and
				// "Title".
				string identifierNew2 = identifierNew + field.Identifier.Substring(identifierOld.Length);
				UIProfileInternal.RenameDialogField(field.Identifier, identifierNew2);
			}
		}

		// will call RenameDialogField(identifierOld, identifierNew); (indirectly via RenamePropertyType(field...)
		public void RenamePropertyType(IPropertyType propertyType, string identifierOld, string identifierNew)
		{
			// Without an internal profile nothing is renamed.
			IUIProfileInternal uiProfileInternal = UIProfileInternal;
			if (uiProfileInternal != null)
			{
				// rename the references in the property names
				UIProfileInternal.RenameProfileSetting(SettingType.NLS_PROPERTY_TYPE_VISUALIZATION_DIALOG, identifierOld, identifierNew);

				// rename the references in the dialog fields
				UIProfileInternal.RenameDialogField(identifierOld, identifierNew);
			} 
		}
		#endregion

		#region Enhancement "Clone GUI Profile via Create UI Profile" (#1179)
		public IUIProfilePropertyType CreateUIProfilePropertyType(IPropertyType propertyType)
		{
			// The new property type is bound to this profile's internal object but is not added to
			// UIProfilePropertyTypes; the caller decides whether to add it.
			return new UIProfilePropertyType(UIProfileInternal, propertyType);
		}
		#endregion

		#region Enhancement "Expand/Collapse Tab Visualization" (#1377)
		public void EnsureLoaded()
		{
			EnsureLoaded(true);
		}
		#endregion

		#region Enhancement "Per tab field visualization (#1346)"
		/// <summary>
		/// With bottomUp false each tab comes before its sub tabs, with true after them; recursive
		/// false yields only the top-level tabs.
		/// </summary>
		public IEnumerable<ITab> GetTabs(bool recursive, bool bottomUp)
		{
            // With Tabs [A] and A holding sub tab B, top-down yields A then B, bottom-up yields B
            // then A, and non-recursive yields A only. As an iterator it reads Tabs only as the
            // caller enumerates.
            foreach (ITab tab in Tabs)
            {
                ITab tabCurr = tab;
                if (!bottomUp)
                {
                    yield return tabCurr;
                }
                if (recursive)
                {
                    foreach (ITab subTab in tabCurr.GetTabs(true, bottomUp))
                    {
                        yield return subTab;
                    }
                }
                if (bottomUp)
                {
                    yield return tabCurr;
                }
            }
		}

		public virtual ITab GetTabByName(string identifier)
		{
			return GetTabByNameInternal(Tabs, identifier);
		}

        /// <summary>
        /// Searches depth first: each tab is checked before its sub tabs, and an earlier sibling's
        /// whole subtree before the next sibling. Returns the first match, or null when none
        /// matches at any depth.
        /// </summary>
        private ITab GetTabByNameInternal(IModelItemCollection tabs, string identifier)
		{
			ITab ret = null;
            foreach (ITab item in tabs)
			{
				if (item.Identifier == identifier)
				{
					ret = item;
					break;
				}
                // A search in the sub tabs replaces ret, and the loop stops once a match has been
                // found at any depth.
                if (item.Tabs.Count > 0)
				{
					ret = GetTabByNameInternal(item.Tabs, identifier);
				}
				if (ret != null)
				{
					break;
				}
			}
			return ret;
		}

        /// <summary>
        /// Returns null for tabs that are not container type tabs, and for DocuLink folders whose
        /// parent tab is not found.
        /// </summary>
        public IModelItemCollection GetParentCollection(ITab tab)
		{
			IModelItemCollection ret = null;

			if (tab is IEntityContainerTypeTab)
			{
				IEntityContainerTypeTab ectt = tab as IEntityContainerTypeTab;
				IEntityContainerType ect = ectt.ReferencedEntityContainerType;

				if (ect.IsDocuLinkFolderEntityContainerType)
				{
					IDocuLinkFolder docuLinkFolder = ect.DocuLinkNode as IDocuLinkFolder;
					// The folder's grandparent is the DocuLink node whose mapped container type
					// name gives the parent tab.
					IDocuLinkNode parentDocuLinkNode = (docuLinkFolder.ParentItem.ParentItem as IDocuLinkNode);
					string ectTitle = DocuLinkUtil.MapDCNodeNameToECTName(parentDocuLinkNode.Identifier, parentDocuLinkNode is IDocuLinkView);
					// GetTabByName searches every depth, so the parent tab is found even when it
					// is itself a sub tab.
					ITab parentTab = GetTabByName(ectTitle);
					if (parentTab != null)
					{
						ret = parentTab.Tabs;
					}
				}
				else
				{
					// A container type tab that is not a DocuLink folder sits directly in the
					// profile's top-level Tabs.
					ret = Tabs;
				}
			}
			return ret;
		}


		/// <summary>
		/// Only project user groups that use this very profile instance refer to it.
		/// </summary>
		public override IModelItemCollection GetReferencingItems(bool ignoreProjectDependencies)
		{
			// A new collection is built on each call, so changing it does not affect the project.
			IModelItemCollection refItems = new ModelItemCollection<IModelItem>(ModelItemCollectionKeyMode.Identifier, true);
			IProject project = Project;
			foreach (IProjectUserGroup pug in project.ProjectUserGroups)
			{
				// This is a reference comparison, so a copy of this profile with the same
				// identifier is not counted.
				if (pug.UIProfile == this)
				{
					refItems.Add(pug);
				}
			}
			return refItems;
		}
		#endregion

		#endregion

		#region IUIProfile properties

        #region Identifier
        public override string DisplayIdentifier
        {
            get
            {
                // Only this exact identifier is shown under a localized resource text; every other
                // profile shows the base display identifier.
                if (Identifier == "defaultProfile")
                {
                    return DorraTecWS.GetString("UIProfile.DefaultGUIProfile.DisplayIdentifier");
                }
                return base.DisplayIdentifier;
            }
        }
        #endregion

        public override string TypeText
		{
			get { return DorraTec.GetString("DisplayType.UIProfile"); }
		}

		public IList Languages
		{
			get { return GetAttributeValue(AttrNameLanguages) as IList; }
			set { SetAttributeValue(AttrNameLanguages, value); }
		}
		
		public string SelectedLanguage
		{
			get { return GetAttributeValue(AttrNameSelectedLanguage) as string; }
			set { SetAttributeValue(AttrNameSelectedLanguage, value ); }
		}

		public IList DateFormats
		{
			get
			{
				return GetAttributeValue(AttrNameDateFormats) as IList;
			}
			set
			{
				SetAttributeValue(AttrNameDateFormats, value);
			}
		}

		public string SelectedDateFormat
		{
			get { return GetAttributeValue(AttrNameSelectedDateFormat) as string; }
			set { SetAttributeValue(AttrNameSelectedDateFormat, value ); }
		}

		public IList TimeFormats
		{
			get { return GetAttributeValue(AttrNameTimeFormats) as IList; }
			set { SetAttributeValue(AttrNameTimeFormats, value); }
		}

		public string SelectedTimeFormat
		{
			get { return GetAttributeValue(AttrNameSelectedTimeFormat) as string; }
			set { SetAttributeValue(AttrNameSelectedTimeFormat, value ); }
		}
		
		public IList DateTimeFormats
		{
			get { return GetAttributeValue(AttrNameDateTimeFormats) as IList; }
			set { SetAttributeValue(AttrNameDateTimeFormats, value); }
		}

		public string SelectedDateTimeFormat
		{
			get { return GetAttributeValue(AttrNameSelectedDateTimeFormat) as string; }
			set { SetAttributeValue(AttrNameSelectedDateTimeFormat, value ); }
		}

		public bool ShowGroupingSeparatorDecimal
		{
			// The unboxing cast needs a stored bool; a null value, which the reader returns when
			// no decimal formatter is stored, throws NullReferenceException here. The same applies
			// to the other bool getters below.
			get { return (bool)GetAttributeValue(AttrNameShowGroupingSeparatorDecimal); }
			set { SetAttributeValue(AttrNameShowGroupingSeparatorDecimal, value); }
		}
		
		public bool FillToPrecisionDecimal
		{
			get { return (bool)GetAttributeValue(AttrNameFillToPrecisionDecimal); }
			set { SetAttributeValue(AttrNameFillToPrecisionDecimal, value); }
		}

		public bool ShowGroupingSeparatorInteger
		{
			get { return (bool)GetAttributeValue(AttrNameShowGroupingSeparatorInteger); }
			set { SetAttributeValue(AttrNameShowGroupingSeparatorInteger, value); }
		}
		
		public bool FillToPrecisionInteger
		{
			get { return (bool)GetAttributeValue(AttrNameFillToPrecisionInteger); }
			set { SetAttributeValue(AttrNameFillToPrecisionInteger, value); }
		}

		/// <summary>
		/// Returned as an object, unlike BatchLimit, so whatever the stored setting holds comes
		/// back unconverted.
		/// </summary>
		public object FetchLimit
		{
			get { return GetAttributeValue(AttrNameFetchLimit); }
			set { SetAttributeValue(AttrNameFetchLimit, value); }
		}

		public long BatchLimit
		{
			// Unboxes to long, which is why the initial value is cast to long and the reader
			// checks the stored value against long.
			get { return (long)GetAttributeValue(AttrNameBatchLimit); }
			set { SetAttributeValue(AttrNameBatchLimit, value); }
		}

		public bool PrintCompleteHitlist
		{
			get { return (bool)GetAttributeValue(AttrNamePrintCompleteHitlist); }
			set { SetAttributeValue(AttrNamePrintCompleteHitlist, value); }
		}

		public bool ShowQueryView
		{
			get { return (bool)GetAttributeValue(AttrNameShowQueryView); }
			set { SetAttributeValue(AttrNameShowQueryView, value); }
		}

		/// <summary>
		/// Read-only; its contents come from the reader or from callers adding tabs created through
		/// CreateTab.
		/// </summary>
		public IModelItemCollection<ITab> Tabs
		{
			get
			{
				return GetAttributeValue(AttrNameTabs) as IModelItemCollection<ITab>;
			}
		}

		public ITab CreateTab(IEntityType entityType)
		{
			// The new tab is not added to Tabs and has no internal object yet; it receives one
			// when ConnectDmsSubItem handles it.
			ITab tab = new EntityTypeTab(entityType);
			return tab;
		}

		public ITab CreateTab(IEntityContainerType entityContainerType)
		{
			ITab tab = new EntityContainerTypeTab(entityContainerType);
			return tab;
		}

		public IModelItemCollection<IUIProfilePropertyType> UIProfilePropertyTypes
		{
			get
			{
				return GetAttributeValue(AttrNamePropertyTypes) as IModelItemCollection<IUIProfilePropertyType>;
			}
		}

		public INavigation Navigation
		{
			get
			{
				return GetAttributeValue(AttrNameNavigation) as INavigation;
			}
		}

		/// <summary>
		/// The identifier decides default status, so the setter deliberately does nothing.
		/// </summary>
		public bool IsDefaultProfile
		{
			get
			{
				// Uses string.Equals(object), which yields false for a null or non-string
				// identifier value.
				return Profile.Name.DEFAULT.Equals(GetAttributeValue("Identifier"));
			}
			set { /*ignore*/ }
		}

		public string DisplayName
		{
            get
            {
                string ret = Identifier;
                // As with DisplayIdentifier, only this exact identifier gets a localized name;
                // every other profile shows its Identifier.
                if (ret == "defaultProfile")
                {
                    ret = DorraTecWS.GetString("UIProfile.DefaultDisplayName");
                }
                return ret;
            }
		}

		public IProject Project
		{
			get { return GetAttributeValue("Project") as IProject; }
			set { SetAttributeValue("Project", value); }
		}

		public IUIProfile DefaultUIProfile
		{
			get
			{
				// Read through Project, so Project must be set; CopyDefaultProfile depends on
				// this.
				return Project.DefaultUIProfile;
			}
		}

		#region Enhancement "Applet" (#1066)
		public ViewerType ViewerType
		{
			// The enum unboxing needs a stored value; when the source holds no viewer setting the
			// reader yields null, and this cast then throws NullReferenceException.
			get	{ return (ViewerType)GetAttributeValue(AttrNameViewerType); }
			set	{ SetAttributeValue(AttrNameViewerType, value); }
		}

		public bool UseAppletJarForIE
		{
			get { return (bool)GetAttributeValue(AttrNameUseAppletJarForIE); }
			set { SetAttributeValue(AttrNameUseAppletJarForIE, value); }
		}

		public bool UseAppletJarForIEEditable
		{
			get { return (bool)GetAttributeValue(AttrNameUseAppletJarForIEEditable); }
			set { SetAttributeValue(AttrNameUseAppletJarForIEEditable, value); }
		}

		public bool ShowAudit
		{
			get { return (bool)GetAttributeValue(AttrNameShowAudit); }
			set { SetAttributeValue(AttrNameShowAudit, value); }
		}
		#endregion

		#endregion
	}
}
