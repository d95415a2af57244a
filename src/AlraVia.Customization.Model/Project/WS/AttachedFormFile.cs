/*
 * AttachedFormFile is an attached configuration file identified by a UI profile identifier, a tab
 * identifier and a form type name. These three attributes are mapped to customization properties
 * of the entity object and passed to the other write overrides unchanged. They also make up the
 * HashKey and the key the base Connect and Disconnect use. FormType converts the stored display
 * name back into the enum, and GetTab uses it to find the matching tab in a UI profile.
 */
using System;
using System.Text;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WS;

namespace AlraVia.Customization.Model.Project.WS
{
    public class AttachedFormFile : AttachedConfigurationFile, IAttachedFormFile
    {
        public AttachedFormFile()
            : base()
        {
        }

        public AttachedFormFile(IProjectEntityInternal projectEntityInternal)
            : base(projectEntityInternal)
        {
        }

        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            // UIProfileIdentifier
            AbstractAttribute attr = base.AddAttribute(attributeCollection, "UIProfileIdentifier");
            // The profile and tab identifiers get validators from AttachedFormFileEx; no validator
            // is assigned here to FormTypeName.
            attr.IsPersistent = true;
            attr.Accessibility = Accessibility.ReadWrite;
            attr.InitialValue = "";
            attr.Validator = new AttachedFormFileEx.UIProfileIdentifierValidator();

            // TabIdentifier
            attr = base.AddAttribute(attributeCollection, "TabIdentifier");
            attr.IsPersistent = true;
            attr.Accessibility = Accessibility.ReadWrite;
            attr.InitialValue = "";
            attr.Validator = new AttachedFormFileEx.TabIdentifierValidator();

            // FormTypeName
            attr = base.AddAttribute(attributeCollection, "FormTypeName");
            attr.IsPersistent = true;
            attr.Accessibility = Accessibility.ReadWrite;
            attr.InitialValue = "";
        }

        /// <summary>
        /// Joins the three key attributes with semicolons; for example profile "A", tab "B" and
        /// form type "C" give "A;B;C".
        /// </summary>
        public override string HashKey
        {
            get
            {
                return this.UIProfileIdentifier + ";" + this.TabIdentifier + ";" + this.FormTypeName;
            }
        }

        public string UIProfileIdentifier
        {
            get
            {
                return (string)this.GetAttributeValue("UIProfileIdentifier");
            }
            set
            {
                this.SetAttributeValue("UIProfileIdentifier", value);
            }
        }

        public string TabIdentifier
        {
            get
            {
                return (string)this.GetAttributeValue("TabIdentifier");
            }
            set
            {
                this.SetAttributeValue("TabIdentifier", value);
            }
        }

        /// <summary>
        /// The attribute value is a display string in user language!
        /// </summary>
        public string FormTypeName
        {
            get
            {
                return (string)this.GetAttributeValue("FormTypeName");
            }
            set
            {
                this.SetAttributeValue("FormTypeName", value);
            }
        }

        /// <summary>
        /// If no UI profile in the project has the stored identifier, the raw identifier is shown
        /// in its place.
        /// </summary>
        public override string DisplayIdentifier
        {
            get
            {
                IUIProfile uiProfile = this.Project.UIProfiles.GetItemByIdentifier(this.UIProfileIdentifier) as IUIProfile;
                string uiProfileDisplayId = (uiProfile != null) ? uiProfile.DisplayIdentifier : this.UIProfileIdentifier;
                return FormTypeName + " in GUI Profile '" + uiProfileDisplayId + "'";
            }
        }

        public override string TypeText
        {
            get
            {
                return DorraTec.GetString("DisplayType.AttachedFormFile"); 
            }
        }

        public ITab GetTab(IUIProfile uiProfile)
        {
            return GetTab(uiProfile, this.TabIdentifier);
        }

        /// <summary>
        /// Returns the first tab in the profile whose identifier matches and whose kind fits the
        /// form type. Create, Edit and View need an IEntityTypeTab, while CreateCC, EditCC and
        /// ViewCC need an IEntityContainerTypeTab. For any other form type, including Unknown, both
        /// flags stay false and the result is null, as it is for a null profile or when no tab
        /// matches.
        /// </summary>
        private ITab GetTab(IUIProfile uiProfile, string tabIdentifier)
        {
            ITab returnValue = null;
            FormType formtype = this.FormType;
            if (null != uiProfile)
            {
                bool isForEntityFormType = false;
                bool isForEntityContainerFormType = false;
                if (formtype == FormType.Create || formtype == FormType.Edit || formtype == FormType.View)
                {
                    isForEntityFormType = true;
                }
                else if (formtype == FormType.CreateCC || formtype == FormType.EditCC || formtype == FormType.ViewCC)
                {
                    isForEntityContainerFormType = true;
                }

                foreach (ITab tab in uiProfile.Tabs)
                {
                    if (tab.Identifier == tabIdentifier)
                    {
                        if ((isForEntityFormType && tab is IEntityTypeTab) || (isForEntityContainerFormType && tab is IEntityContainerTypeTab))
                        {
                            returnValue = tab;
                            break;
                        }
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// The stored display string is mapped back to an enum value; when no enum value has that
        /// display text, the result is FormType.Unknown.
        /// </summary>
        public FormType FormType
        {
            get 
            {
                FormType result = FormType.Unknown;
                object val = EvalEnum.GetEnumValueForDisplayValue(this.FormTypeName, typeof(FormType));
                if (null != val)
                {
                    result = (FormType)val;
                }
                return result;
            }
        }

        #region OnReadAttributeValueFromSource
        /// <summary>
        /// The three form key attributes are read from customization properties of the entity
        /// object; every other attribute is handled by the base class.
        /// </summary>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object result = null;

            switch (modelItemAttribute.SourceName)
            {
                case "UIProfileIdentifier":
                    result = this.EntityProjectObjectInternal.getProperty("nordaza.Customization:GUIProfileName");
                    break;
                case "TabIdentifier":
                    result = this.EntityProjectObjectInternal.getProperty("nordaza.Customization:TabId");
                    break;
                case "FormTypeName":
                    result = this.EntityProjectObjectInternal.getProperty("nordaza.Customization:FormType");
                    break;
                default:
                    result = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }
            return result;
        }
        #endregion

        #region OnWriteAttributeValueToSource
        /// <summary>
        /// Each form key attribute is written straight to its property on every write, unlike the
        /// content attributes, which the base class batches into SetContent.
        /// </summary>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            if (modelItemAttribute.SourceName.Equals("UIProfileIdentifier"))
            {
                this.EntityProjectObjectInternal.setProperty("nordaza.Customization:GUIProfileName", value);
            }
            else if (modelItemAttribute.SourceName.Equals("TabIdentifier"))
            {
                this.EntityProjectObjectInternal.setProperty("nordaza.Customization:TabId", value);
            }
            else if (modelItemAttribute.SourceName.Equals("FormTypeName"))
            {
                this.EntityProjectObjectInternal.setProperty("nordaza.Customization:FormType", value);
            }
            else
            {
                // Every other attribute, including Content and EntityTypeIdentifier, goes through
                // the base write logic.
                base.OnWriteAttributeValueToSource(modelItemAttribute, value);
            }
        }
        #endregion
    }
}
