/*
 * Models a web-client UI profile whose settings live in named attributes rather than fields.
 * OnInitAttributes registers each attribute with its type and default, and the public properties
 * read and write those attributes by name. Tab helpers build and walk the tree of tabs under Tabs
 * and find the collection that holds a given tab. CreateUIProfilePropertyType presets display
 * options for a fixed set of property identifiers. OnGetDerivedAttributeValue supplies
 * ProfileIdentifiers and DefaultUIProfile, which are computed from ProfileSettings and from the
 * project when no value has been stored.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Diagnostic;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.WS;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.Project.Serialize;
using AlraVia.Customization.Model.DataDict;
using AlraVia.WSService;

namespace AlraVia.Customization.Model.Project.WS
{
	public partial class UIProfileEx : EntityProjectPart, IUIProfile
	{
		/// <summary>
		/// Creates a profile in the MissingOptionalAttributes state; the constructor taking a
		/// WSEntity is the one that marks the item as Loaded.
		/// </summary>
		public UIProfileEx() : base()
		{
			this.Init(ModelItemState.MissingOptionalAttributes);
		}

		/// <summary>
		/// Passes the profile's item type key, the name of its content file and the text/xml media
		/// type to the base, along with the identifier.
		/// </summary>
		public UIProfileEx(string identifier)
			: base(identifier, "nordaza.Customization:GUIProfile", "data.xml", "text/xml")
		{
			this.Init(ModelItemState.MissingOptionalAttributes);
		}

		public UIProfileEx(WSEntity wsEntity)
			: base(wsEntity)
		{
			this.Init(ModelItemState.Loaded);
		}

		/// <summary>
		/// Installs a UIProfileXmlSerializer on the item type only when none is set yet, so a
		/// serializer that is already there is kept; the state argument is not read here.
		/// </summary>
		private void Init(ModelItemState state)
		{
			if (this.ItemType.Serializer == null)
			{
				this.ItemType.Serializer = new UIProfileXmlSerializer();
			}
		}

		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			// Runs the base registration first, because the next steps look up and replace the
			// Identifier attribute that the base has added.
			base.OnInitAttributes(attributeCollection);

			// Of class AbstractModelItemCollectionAttribute, overwrite Identifier
			// with a property type
			AbstractAttribute identifierAttribute = attributeCollection["Identifier"] as AbstractAttribute;
			// The inherited attribute is removed before one with the same name is added, so the
			// collection never holds two Identifier entries.
			attributeCollection.Remove(identifierAttribute);
			identifierAttribute = this.AddAttribute(attributeCollection, "Identifier", ModelConstants.DocModeler.DmsPtProfileName);
			identifierAttribute.InitialValue = null;
			identifierAttribute.IsPersistent = true;
			identifierAttribute.IsMandatory = true;
			identifierAttribute.Accessibility = Accessibility.ReadWrite;
			IdentifierValidator identifierValidator = new IdentifierValidator();
			// Accepts one or more characters, none of which is a backslash, slash, colon,
			// asterisk, question mark, double quote, less-than, greater-than or pipe. For example,
			// "My Profile" passes, while "a/b" and the empty string fail, the last because of the
			// + quantifier.
			identifierValidator.RegularExpression = @"^[^\\/:\*\?""<>\|]+$";
			identifierValidator.RegularExpressionMessageKey = "UIProfile.ValidationError.InvalidCharactersUsed";
			// With the blank and namespace checks turned off, the regular expression is the only
			// rule this validator is set up to enforce.
			identifierValidator.CheckBlanks = false;
			identifierValidator.CheckNamespace = false;
			identifierValidator.CheckDisallowedNamespaces = false;
			identifierAttribute.Validator = identifierValidator;
			// Each list attribute is followed by a Selected attribute whose default is the first
			// entry of that list, for example "en" from {"en","de"} and "MM/dd/yyyy" from the date
			// formats.
			this.AddAttribute(attributeCollection, "Languages", null, true, PersistenceMode.Inline, new ArrayList() { "en", "de" }, true, Accessibility.ReadWrite, true, false, true, null);
			this.AddAttribute(attributeCollection, "SelectedLanguage", null, false, PersistenceMode.Inline, "en", true, Accessibility.ReadWrite, true, false, true, null);
			this.AddAttribute(attributeCollection, "DateFormats", null, true, PersistenceMode.Inline, new ArrayList() { "MM/dd/yyyy", "dd/MM/yyyy", "d.M.yy" }, true, Accessibility.ReadWrite, true, false, true, null);
			this.AddAttribute(attributeCollection, "SelectedDateFormat", null, false, PersistenceMode.Inline, "MM/dd/yyyy", true, Accessibility.ReadWrite, true, false, true, null);
			this.AddAttribute(attributeCollection, "TimeFormats", null, true, PersistenceMode.Inline, new ArrayList() { "HH:mm:ss", "HH:mm", "HH" }, true, Accessibility.ReadWrite, true, false, true, null);
			this.AddAttribute(attributeCollection, "SelectedTimeFormat", null, false, PersistenceMode.Inline, "HH:mm:ss", true, Accessibility.ReadWrite, true, false, true, null);
			this.AddAttribute(attributeCollection, "DateTimeFormats", null, true, PersistenceMode.Inline, new ArrayList() { "MM/dd/yyyy HH:mm:ss", "dd/MM/yyyy HH:mm", "M/d/yy HH:mm:ss", "MM/dd/yyyy HH:mm:ss z", "dd/MM/yyyy HH:mm z", "M/d/yy HH:mm:ss z" }, true, Accessibility.ReadWrite, true, false, true, null);
			this.AddAttribute(attributeCollection, "SelectedDateTimeFormat", null, false, PersistenceMode.Inline, "MM/dd/yyyy HH:mm:ss", true, Accessibility.ReadWrite, true, false, true, null);
			// These defaults are boxed bool, long and ViewerType values, which keeps the direct
			// casts in the matching property getters valid for a new profile.
			this.AddAttribute(attributeCollection, "ShowGroupingSeparatorDecimal", typeof(bool), false, PersistenceMode.Inline, true, true, Accessibility.ReadWrite, true, false, true, null);
			this.AddAttribute(attributeCollection, "FillToPrecisionDecimal", typeof(bool), false, PersistenceMode.Inline, false, true, Accessibility.ReadWrite, true, false, true, null);
			this.AddAttribute(attributeCollection, "ShowGroupingSeparatorInteger", typeof(bool), false, PersistenceMode.Inline, true, true, Accessibility.ReadWrite, true, false, true, null);
			this.AddAttribute(attributeCollection, "FillToPrecisionInteger", typeof(bool), false, PersistenceMode.Inline, false, true, Accessibility.ReadWrite, true, false, true, null);
			// FetchLimit is registered as a long with a default of 100L, but its property is typed
			// object and passes values through uncast.
			this.AddAttribute(attributeCollection, "FetchLimit", typeof(long), false, PersistenceMode.Inline, 100L, true, Accessibility.ReadWrite, true, false, true, null);
			this.AddAttribute(attributeCollection, "BatchLimit", typeof(long), false, PersistenceMode.Inline, 20L, true, Accessibility.ReadWrite, true, false, true, null);
			this.AddAttribute(attributeCollection, "PrintCompleteHitlist", typeof(bool), false, PersistenceMode.Inline, true, true, Accessibility.ReadWrite, true, false, true, null);
			this.AddAttribute(attributeCollection, "ShowQueryView", typeof(bool), false, PersistenceMode.Inline, false, true, Accessibility.ReadWrite, true, false, true, null);
			this.AddAttribute(attributeCollection, "ViewerType", typeof(ViewerType), false, PersistenceMode.Inline, ViewerType.Generic, true, Accessibility.ReadWrite, true, false, true, null);
			this.AddAttribute(attributeCollection, "UseAppletJarForIE", typeof(bool), false, PersistenceMode.Inline, false, true, Accessibility.ReadWrite, true, false, true, null);
			this.AddAttribute(attributeCollection, "UseAppletJarForIEEditable", typeof(bool), false, PersistenceMode.Inline, false, true, Accessibility.ReadWrite, true, false, true, null);
			this.AddAttribute(attributeCollection, "ShowAudit", typeof(bool), false, PersistenceMode.Inline, false, true, Accessibility.ReadWrite, true, false, true, null);
			// Tabs and UIProfilePropertyTypes are collections of model items keyed by each item's
			// Identifier.
			this.AddGenericModelItemCollectionAttribute(attributeCollection, "Tabs", typeof(ITab), PersistenceMode.Inline, ModelItemCollectionKeyMode.Identifier, false, false, true, false, Accessibility.ReadWrite, true, true, true);
			this.AddGenericModelItemCollectionAttribute(attributeCollection, "UIProfilePropertyTypes", typeof(IUIProfilePropertyType), PersistenceMode.Inline, ModelItemCollectionKeyMode.Identifier, false, false, true, false, Accessibility.ReadWrite, true, true, true);
			// The variable is reused for Navigation, which is held inline but not persisted,
			// cloned or copied with the profile.
			identifierAttribute = this.AddModelItemAttribute(attributeCollection, "Navigation", typeof(INavigation), false);
			identifierAttribute.PersistenceMode = PersistenceMode.Inline;
			identifierAttribute.IsPersistent = false;
			identifierAttribute.IsMandatory = true;
			identifierAttribute.Accessibility = Accessibility.ReadWrite;
			identifierAttribute.IsCloneable = false;
			identifierAttribute.IsCopyable = false;
			// ProfileSettings starts as null even though it is mandatory; GetProfileIdentifiers
			// enumerates it, so it must be assigned before that method or the ProfileIdentifiers
			// attribute is read.
			identifierAttribute = this.AddAttribute(attributeCollection, "ProfileSettings");
			identifierAttribute.Type = typeof(IDictionary<string, object>);
			identifierAttribute.InitialValue = null;
			identifierAttribute.IsPersistent = true;
			identifierAttribute.IsMandatory = true;
			identifierAttribute.Accessibility = Accessibility.ReadWrite;
			identifierAttribute = this.AddAttribute(attributeCollection, "FormFieldSettings");
			identifierAttribute.Type = typeof(IDictionary<string, object>);
			identifierAttribute.InitialValue = null;
			identifierAttribute.IsPersistent = true;
			identifierAttribute.IsMandatory = true;
			identifierAttribute.Accessibility = Accessibility.ReadWrite;
			// These two derived attributes have no stored default; their values come from
			// OnGetDerivedAttributeValue below.
			this.AddDerivedAttribute(attributeCollection, "ProfileIdentifiers", typeof(IDictionary<SettingType, ICollection<string>>), null, false, false, null);
			this.AddDerivedAttribute(attributeCollection, "DefaultUIProfile", typeof(IUIProfile), null, false, false, null);
		}

		public bool IsDefaultProfile
		{
			get
			{
				// Uses the same literal that DisplayName checks before it substitutes a translated
				// name.
				return this.Identifier == "defaultProfile";
			}
		}

		#region IModelItem Members

		public override string DisplayName
		{
			get
			{
				// Any profile other than the default one shows its raw identifier.
				string displayName = this.Identifier;
				// Check wether the display name must be translated
				if (displayName == "defaultProfile")
				{
					// Only the default profile gets a localized name, looked up by resource key.
					displayName = DorraTecWS.GetString("UIProfile.DefaultDisplayName");
				}

				return displayName;
			}
		}
		#endregion

		#region IUIProfile Members

		/// <summary>
		/// List and string getters use as, so a missing value or one of another type reads as null
		/// instead of throwing.
		/// </summary>
		public System.Collections.IList Languages
		{
			get { return this.GetAttributeValue("Languages") as System.Collections.IList; }
			set { this.SetAttributeValue("Languages", value); }
		}

		public string SelectedLanguage
		{
			get { return this.GetAttributeValue("SelectedLanguage") as string; }
			set { this.SetAttributeValue("SelectedLanguage", value); }
		}

		public System.Collections.IList DateFormats
		{
			get { return this.GetAttributeValue("DateFormats") as System.Collections.IList; }
			set { this.SetAttributeValue("DateFormats", value); }
		}

		public string SelectedDateFormat
		{
			get { return this.GetAttributeValue("SelectedDateFormat") as string; }
			set { this.SetAttributeValue("SelectedDateFormat", value); }
		}

		public System.Collections.IList TimeFormats
		{
			get { return this.GetAttributeValue("TimeFormats") as System.Collections.IList; }
			set { this.SetAttributeValue("TimeFormats", value); }
		}

		public string SelectedTimeFormat
		{
			get { return this.GetAttributeValue("SelectedTimeFormat") as string; }
			set { this.SetAttributeValue("SelectedTimeFormat", value); }
		}

		public System.Collections.IList DateTimeFormats
		{
			get { return this.GetAttributeValue("DateTimeFormats") as System.Collections.IList; }
			set { this.SetAttributeValue("DateTimeFormats", value); }
		}

		public string SelectedDateTimeFormat
		{
			get { return this.GetAttributeValue("SelectedDateTimeFormat") as string; }
			set { this.SetAttributeValue("SelectedDateTimeFormat", value); }
		}

		public bool ShowGroupingSeparatorDecimal
		{
			// Value-type getters unbox directly, so a null or differently typed value stored in
			// the attribute throws on read.
			get { return (bool)this.GetAttributeValue("ShowGroupingSeparatorDecimal"); }
			set { this.SetAttributeValue("ShowGroupingSeparatorDecimal", value); }
		}

		public bool FillToPrecisionDecimal
		{
			get { return (bool)this.GetAttributeValue("FillToPrecisionDecimal"); }
			set { this.SetAttributeValue("FillToPrecisionDecimal", value); }
		}

		public bool ShowGroupingSeparatorInteger
		{
			get { return (bool)this.GetAttributeValue("ShowGroupingSeparatorInteger"); }
			set { this.SetAttributeValue("ShowGroupingSeparatorInteger", value); }
		}

		public bool FillToPrecisionInteger
		{
			get { return (bool)this.GetAttributeValue("FillToPrecisionInteger"); }
			set { this.SetAttributeValue("FillToPrecisionInteger", value); }
		}

		public object FetchLimit
		{
			get { return this.GetAttributeValue("FetchLimit"); }
			set { this.SetAttributeValue("FetchLimit", value); }
		}

		public long BatchLimit
		{
			// The cast needs a boxed long, which the 20L default provides; storing a boxed int
			// here would make the getter throw.
			get { return (long)this.GetAttributeValue("BatchLimit"); }
			set { this.SetAttributeValue("BatchLimit", value); }
		}

		public bool PrintCompleteHitlist
		{
			get { return (bool)this.GetAttributeValue("PrintCompleteHitlist"); }
			set { this.SetAttributeValue("PrintCompleteHitlist", value); }
		}

		public bool ShowQueryView
		{
			get { return (bool)this.GetAttributeValue("ShowQueryView"); }
			set { this.SetAttributeValue("ShowQueryView", value); }
		}

		public ViewerType ViewerType
		{
			get { return (ViewerType)this.GetAttributeValue("ViewerType"); }
			set { this.SetAttributeValue("ViewerType", value); }
		}

		public bool UseAppletJarForIE
		{
			get { return (bool)this.GetAttributeValue("UseAppletJarForIE"); }
			set { this.SetAttributeValue("UseAppletJarForIE", value); }
		}

		public bool UseAppletJarForIEEditable
		{
			get { return (bool)this.GetAttributeValue("UseAppletJarForIEEditable"); }
			set { this.SetAttributeValue("UseAppletJarForIEEditable", value); }
		}

		public bool ShowAudit
		{
			get { return (bool)this.GetAttributeValue("ShowAudit"); }
			set { this.SetAttributeValue("ShowAudit", value); }
		}

		/// <summary>
		/// Both collections have no setter; callers add or remove items on the returned collection
		/// itself.
		/// </summary>
		public IModelItemCollection<IUIProfilePropertyType> UIProfilePropertyTypes
		{
			get { return this.GetAttributeValue("UIProfilePropertyTypes") as IModelItemCollection<IUIProfilePropertyType>; }
		}

		public IModelItemCollection<ITab> Tabs
		{
			get { return this.GetAttributeValue("Tabs") as IModelItemCollection<ITab>; }
		}

		public ITab CreateTab(IEntityType entityType)
		{
			// Builds a tab bound to this profile and the entity type and returns it; this method
			// itself does not insert it into Tabs.
			ITab tab = new EntityTypeTabEx(this, entityType);
			return tab;
		}

		public ITab CreateTab(IEntityContainerType entityContainerType)
		{
			// The container type's Identifier is passed as the new tab's identifier.
			ITab tab = new EntityContainerTypeTabEx(this, entityContainerType.Identifier, entityContainerType);
			return tab;
		}

		/// <summary>
		/// Lazily walks the tab tree, starting from the top-level Tabs. If tab A has a child B,
		/// bottomUp false yields A then B, and bottomUp true yields B then A; with recursive false,
		/// only the top-level tabs are yielded.
		/// </summary>
		public IEnumerable<ITab> GetTabs(bool recursive, bool bottomUp)
		{
			foreach (ITab tab in this.Tabs)
			{
				if (!bottomUp)
				{
					yield return tab;
				}

				if (recursive)
				{
					// Child tabs are always walked in full, so the recursive flag only decides
					// whether descent starts at all.
					foreach (ITab childTab in tab.GetTabs(true, bottomUp))
					{
						yield return childTab;
					}
				}

				if (bottomUp)
				{
					yield return tab;
				}
			}
		}

		/// <summary>
		/// Retrieves the parent IModelItemCollection of the tab passed. Useful for deleting a tab.
		/// </summary>
		/// <param name="tab"></param>
		/// <returns></returns>
		public IModelItemCollection GetParentCollection(ITab tab)
		{
			// Stays null for any tab that is not an entity container type tab, and also when no
			// parent tab is found.
			IModelItemCollection parentCollection = null;
			if (tab is IEntityContainerTypeTab)
			{
				IEntityContainerTypeTab entityContainerTypeTab = tab as IEntityContainerTypeTab;
				IEntityContainerType entityContainerType = entityContainerTypeTab.ReferencedEntityContainerType;
				// A tab backed by a DocuLink folder sits under another tab, not directly in this
				// profile's Tabs.
				if (entityContainerType.IsDocuLinkFolderEntityContainerType)
				{
					// That entityContainerType displays the content of a DocuLinkFolder
					// The parent is more complicated to find as we have to map the 
					// DocuLinkView name to the EntityContainer type name
					IDocuLinkFolder docuLinkFolder = entityContainerType.DocuLinkNode as IDocuLinkFolder;
					// Goes two ParentItem steps up from the folder to reach the node whose mapped
					// name identifies the parent tab.
					IDocuLinkNode docuLinkFolderParent = docuLinkFolder.ParentItem.ParentItem as IDocuLinkNode;
					// The second argument tells the mapping whether that node is a DocuLink view.
					string ectName = DocuLinkUtil.MapDCNodeNameToECTName(docuLinkFolderParent.Identifier, docuLinkFolderParent is IDocuLinkView);
					ITab parentTab = this.GetTabByName(ectName);
					if (parentTab != null)
					{
						parentCollection = parentTab.Tabs;
					}
				}
				else
				{
					// Any other container type tab is taken to live in the top-level Tabs
					// collection.
					parentCollection = this.Tabs;
				}
			}

			return parentCollection;
		}

		public INavigation Navigation
		{
			get { return this.GetAttributeValue("Navigation") as INavigation; }
		}

		public IUIProfile DefaultUIProfile
		{
			get { return this.GetAttributeValue("DefaultUIProfile") as IUIProfile; }
		}

		public IUIProfilePropertyType CreateUIProfilePropertyType(IPropertyType propertyType)
		{
			// The new item starts in the MissingOptionalAttributes state; the switch below only
			// presets options and does not add it to UIProfilePropertyTypes.
			UIProfilePropertyTypeEx upt = new UIProfilePropertyTypeEx(propertyType.Identifier, ModelItemState.MissingOptionalAttributes, propertyType);

			// Only the listed identifiers get preset values; for example,
			// "nordaza.biz.docrouting:dueDate" gets the date format "MM/dd/yyyy", and any other
			// identifier leaves both settings as they were.
			switch (propertyType.Identifier)
			{
			case "nordaza.biz.docrouting:deliveryDate":
				upt.DateTimeFormat = "MM/dd/yyyy";
				break;
			case "nordaza.biz.docrouting:dueDate":
				upt.DateTimeFormat = "MM/dd/yyyy";
				break;
			case "nordaza.biz.docrouting:linkedEntity":
				// For these reference-like properties, the preset names the related property whose
				// value is displayed in place of the reference.
				upt.PrimitiveTypeIdentifierToDisplay = "nordaza.dms:DisplayName";
				break;
			case "nordaza.biz.lateindexing:toDocument":
				upt.PrimitiveTypeIdentifierToDisplay = "nordaza.dms:DisplayName";
				break;
			case "nordaza.biz.docrouting:inboxItem":
				upt.PrimitiveTypeIdentifierToDisplay = "nordaza.biz.docrouting:subject";
				break;
			case "/PSDB/dbo$BPM_Audit§User":
				upt.PrimitiveTypeIdentifierToDisplay = "/PSDB/dbo$BPM_Principal§sName";
				break;
			case "/PSDB/dbo$BPM_Audit§ProcessInstance":
				upt.PrimitiveTypeIdentifierToDisplay = "/PSDB/dbo$BPM_ProcessInstance§sId";
				break;
			case "/PSDB/dbo$BPM_Comment§User":
				upt.PrimitiveTypeIdentifierToDisplay = "/PSDB/dbo$BPM_Principal§sName";
				break;
			case "/PSDB/dbo$BPM_Comment§WorkItem":
				upt.PrimitiveTypeIdentifierToDisplay = "/PSDB/dbo$BPM_WorkItem§sId";
				break;
			case "/PSDB/dbo$BPM_ProcessInstance§Initiator":
				upt.PrimitiveTypeIdentifierToDisplay = "/PSDB/dbo$BPM_Principal§sName";
				break;
			case "/PSDB/dbo$BPM_ProcessInstance§ProcessClass":
				upt.PrimitiveTypeIdentifierToDisplay = "/PSDB/dbo$BPM_ProcessClass§sName";
				break;
			case "/PSDB/dbo$BPM_WorkItem§ProcessInstance":
				upt.PrimitiveTypeIdentifierToDisplay = "/PSDB/dbo$BPM_ProcessInstance§sId";
				break;
			case "/PSDB/dbo$BPM_WorkItem§WorkItemUser":
				upt.PrimitiveTypeIdentifierToDisplay = "/PSDB/dbo$BPM_Principal§sName";
				break;
			case "/PSDB/dbo$BPM_WorkItem§WorkItemLastUser":
				upt.PrimitiveTypeIdentifierToDisplay = "/PSDB/dbo$BPM_Principal§sName";
				break;
			default:
				break;
			}
			return upt;
		}
		#endregion

		#region IUIProfileInternal Members

		public void EnsureLoaded()
		{
			// Delegates to the inherited overload with true.
			this.EnsureLoaded(true);
		}

		#endregion

		public IDictionary<string, object> ProfileSettings
		{
			get { return this.GetAttributeValue("ProfileSettings") as IDictionary<string, object>; }
			set { this.SetAttributeValue("ProfileSettings", value); }
		}

		public IDictionary<string, object> FormFieldSettings
		{
			get { return this.GetAttributeValue("FormFieldSettings") as IDictionary<string, object>; }
			set { this.SetAttributeValue("FormFieldSettings", value); }
		}

		public IDictionary<SettingType, ICollection<string>> ProfileIdentifiers
		{
			get { return this.GetAttributeValue("ProfileIdentifiers") as IDictionary<SettingType, ICollection<string>>; }
			set { this.SetAttributeValue("ProfileIdentifiers", value); }
		}

		#region IPropertySetInternal Members

		protected override object OnGetDerivedAttributeValue(IModelItemAttributeInternal modelItemAttribute)
		{
			// For both derived names, a value stored in the attribute wins; the fallback is
			// computed on each read and is not written back.
			object attributeValue = null;
			switch (modelItemAttribute.Name)
			{
			case "ProfileIdentifiers":
				attributeValue = modelItemAttribute.ValueInternal;
				if (attributeValue == null)
				{
					IDictionary<SettingType, ICollection<string>> profileIdentifiers = new Dictionary<SettingType, ICollection<string>>();
					profileIdentifiers = new Dictionary<SettingType, ICollection<string>>();
					// Only the main list and form setting types are computed, so other SettingType
					// keys are absent from the returned dictionary.
					profileIdentifiers[SettingType.MainListSetting] = this.GetProfileIdentifiers(SettingType.MainListSetting);
					profileIdentifiers[SettingType.FormSetting] = this.GetProfileIdentifiers(SettingType.FormSetting);
					attributeValue = profileIdentifiers;
				}
				break;
			case "DefaultUIProfile":
				attributeValue = modelItemAttribute.ValueInternal;
				if (attributeValue == null)
				{
					// Default UIProfile is project level for both local and server project
					attributeValue = this.Project.DefaultUIProfile;
				}
				break;
			default:
				attributeValue = base.OnGetDerivedAttributeValue(modelItemAttribute);
				break;
			}
			return attributeValue;
		}

		public ICollection<string> GetProfileIdentifiers(SettingType settingType)
		{
			// Used as a set: keys collect the distinct identifiers, so an identifier found in
			// several settings appears once, and the values are ignored.
			IDictionary<string, object> profileIdentifiers = new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> entry in this.ProfileSettings)
			{
				string key = entry.Key;
				object value = entry.Value;
				// Matches keys shaped as "<settingType>\<identifier>\...\<setting>"; path[1] is
				// the identifier and path[3] the setting name. For example,
				// "FormSetting\Invoice\Columns\IndexedProperties" with value true yields
				// "Invoice".
				if (key.StartsWith(settingType.ToString() + "\\"))
				{
					string[] path = key.Split('\\');
					string entityTypeSetting = null;
					switch (settingType)
					{
					case SettingType.MainListSetting:
						// Both handled setting types test for the same IndexedProperties setting
						// name.
						entityTypeSetting = EntityTypeSetting.IndexedProperties.ToString();
						break;
					case SettingType.FormSetting:
						entityTypeSetting = EntityTypeSetting.IndexedProperties.ToString();
						break;
					default:
						// For any other setting type, the identifier is taken from every matching
						// key, whatever its value or segment count.
						profileIdentifiers[path[1]] = 1;
						continue;
					}
					// A key with the right prefix but fewer than four segments makes path[3] throw
					// IndexOutOfRangeException; a null value is skipped.
					if (entityTypeSetting != null && entityTypeSetting.Equals(path[3]) && value != null)
					{
						// Only a boxed false excludes the entry, so true, a number or even the
						// string "false" all count as enabled.
						if (!false.Equals(value))
						{
							profileIdentifiers[path[1]] = 1;
						}
					}
				}
			}

			// Returns the key collection of the local dictionary, not a separate copy.
			return profileIdentifiers.Keys;
		}
		#endregion
	}
}
