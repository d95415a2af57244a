/*
 * Represents a tab whose entity container type is missing, so the base tab is built with a null
 * type and this class keeps the tab identifier and UI profile itself. Attribute reads and writes
 * route "Identifier" to that local field, give nothing for "Fields", and pass every other
 * attribute to the base tab. Display names and the UIProfile property come from the local state,
 * which UpdateFrom refreshes from another tab. Validation reports the missing type as an error and
 * logs it whenever duplicate checking is requested.
 */
using System;
using System.Globalization;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;

using AlraVia.Customization.Lib;

using AlraVia.Customization.Model.WS;

using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Model.Project.WS
{
    ///<summary>
    ///Tab where the defined EntityContainerType does not exist
    ///</summary>
    public class EntityContainerTypeInvalidTab : EntityContainerTypeTab, IErrorItem
    {
        /// <summary>
        /// Source name of the fields attribute; reads of it return null, so this tab never exposes
        /// fields.
        /// </summary>
        private const string AttrNameFields = "Fields";
        /// <summary>
        /// Starts empty, so a tab built by the parameterless constructor shows an empty display
        /// name rather than null until an identifier is written.
        /// </summary>
        private string identifier = string.Empty;
        private IUIProfile uiProfile;

        ///<summary>
        ///No parameter constructor, required for deserialize
        ///</summary>
        public EntityContainerTypeInvalidTab()
            : base()
        {
        }

        ///<summary>
        ///Constructor M
        ///</summary>
        ///<param name="custProfile">Reference to the profile</param>
        ///<param name="uiProfile">Profile this Tab belongs to</param>
        ///<param name="identifier">Entity Type Identifier</param>
        public EntityContainerTypeInvalidTab(IUIProfileInternal custProfile, IUIProfile uiProfile, string identifier)
            : base(custProfile, (IEntityContainerType)null)
        {
            // The base tab gets a null container type, so the identifier and profile kept here are
            // what DisplayName, DisplayIdentifier and UIProfile return.
            this.identifier = identifier;
            this.uiProfile = uiProfile;
        }

        ///<summary>
        ///Read A
        ///</summary>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object result = null;

            switch (modelItemAttribute.SourceName)
            {
                // Returns null without asking the base, because there is no container type to
                // supply fields.
                case AttrNameFields:
                    break;

                case "Identifier":
                    result = identifier;
                    break;

                default:
                    result = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }

            return result;
        }

        ///<summary>
        ///Write A
        ///</summary>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            // Only "Identifier" is handled locally; a value that is not a string sets the
            // identifier to null through the "as" cast.
            if (string.Equals(modelItemAttribute.SourceName, "Identifier"))
            {
                this.identifier = value as string;
            }
            else
            {
                base.OnWriteAttributeValueToSource(modelItemAttribute, value);
            }
        }

        ///<summary>
        ///DisplayName
        ///</summary>
        public override string DisplayName
        {
            get
            {
                return this.identifier;
            }
        }

        ///<summary>
        ///DisplayIdentifier
        ///</summary>
        public override string DisplayIdentifier
        {
            get
            {
                return this.identifier;
            }
        }

        ///<summary>
        ///IUIProfile
        ///</summary>
        public override AlraVia.Customization.Model.WS.IUIProfile UIProfile
        {
            get
            {
                return this.uiProfile;
            }
        }

        ///<summary>
        ///UpdateFrom
        ///</summary>
        public override bool UpdateFrom(IModelItem mItem, CopyMode copyMode)
        {
            bool result = base.UpdateFrom(mItem, copyMode);

            Identifier = mItem.Identifier;

            // The cast requires mItem to be an ITab; any other model item throws
            // InvalidCastException here.
            uiProfile = ((ITab)mItem).UIProfile;

            return result;
        }

        ///<summary>
        ///Validate
        ///</summary>
        protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
        {
            ValidateError result = null;

            // The error is built on every validation that includes the Duplicates flag, because
            // the tab is invalid as soon as it exists; any other mode returns null.
            if ((validateModeToDo & ValidateMode.Duplicates) != 0)
            {
                result = new ValidateError(ValidateErrorType.Invalid, "", DorraTecWS.FormatString("EntityContainerInvalidTab.EntityContainerTypeDoesNotExist", identifier));

                // The log line combines the lower-cased type text, this tab's identifier, the
                // profile and project identifiers, and the error description.
                string sErrMsg = DorraTecWS.FormatString("DmsUIProfileModelItem.ErrorText.ValidationError", TypeText.ToLower(CultureInfo.InvariantCulture), Identifier, this.UIProfile.Identifier, Project.DisplayIdentifier, result.Description);
                CafeLog.WriteMessage(LogType.Error, sErrMsg, false);
            }

            return result;
        }

        #region IErrorItem Members
        /// <summary>
        /// Always reports Unknown, and the setter discards whatever it is given.
        /// </summary>
        public ErrorItemErrorType ErrorType
        {
            get
            {
                return ErrorItemErrorType.Unknown;
            }
            set
            {
                //no-op
            }
        }
        #endregion
    }
}
