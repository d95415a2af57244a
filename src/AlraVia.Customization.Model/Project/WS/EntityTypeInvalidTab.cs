/*
 * Stands in for a screen tab whose entity type could not be resolved, so it keeps its identifier
 * and UI profile in its own fields instead of deriving them from a displayed item as the base tab
 * does. Attribute reads and writes for the identifier go to the local field, the Fields collection
 * is never filled, and every other attribute falls through to the base mapping. Dependent
 * validation always fails fatally and logs the error, and the item always reports itself as a
 * missing type.
 */
using System;
using System.Globalization;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.Project.WS
{
	/// <summary>
    /// ModelWS implementation of an invalid entity type tab
    /// </summary>
    public class EntityTypeInvalidTab : EntityTypeTab, IErrorItem
    {        
		#region attribute names

		/// <summary>
		/// Matched in the read switch so that the Fields attribute yields null and no fields are
		/// built for a type that does not exist.
		/// </summary>
		private const string AttrNameFields = "Fields";

		#endregion

        /// <summary>
        /// Kept locally because both constructors pass a null entity type to the base, so
        /// DisplayedItem stays null and cannot supply an identifier.
        /// </summary>
        private string identifier = string.Empty;

        /// <summary>
        /// Default constructor
        /// </summary>
        public EntityTypeInvalidTab()
        {

        }

		/// <summary>
        /// Constructor
        /// </summary>
        /// <param name="custProfile">IUIProfileInternal</param>
        /// <param name="uiProfile">IUIProfile</param>
        /// <param name="identifier">Identifier</param>
        public EntityTypeInvalidTab(IUIProfileInternal custProfile, IUIProfile uiProfile, string identifier)
            :base(custProfile, null)
		{
            this.identifier = identifier;
            // Stored directly rather than found through the parent chain, so the tab knows its
            // profile before it is placed in one.
            this.uiProfile = uiProfile;
		}

        /// <summary>
		/// Constructor
		/// </summary>
        /// <param name="uiProfile">IUIProfile</param>
		/// <param name="identifier">Identifier</param>
        public EntityTypeInvalidTab(IUIProfile uiProfile, string identifier)
            : base(null, null)
		{
            this.identifier = identifier;
            this.uiProfile = uiProfile;
        }
        #region custom profile mapping
		/// <summary>
		/// Read an attribute value from source
		/// </summary>
		/// <param name="modelItemAttribute">Model item attribute</param>
		/// <param name="modelItemCollection">Model item collection</param>
		/// <param name="readAttributeValueMode">Read attribute value mode</param>
		/// <returns>Attribute value</returns>
		protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
		{
			object rc = null;
			switch (modelItemAttribute.SourceName)
			{
				// Returns null, so the Fields collection is left empty.
				case AttrNameFields:
					break;

				case "Identifier":
                    rc = identifier;

					break;

				default:
					rc = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
					break;
			}
			return rc;
		}

		/// <summary>
		/// Write an attribute value to the source
		/// </summary>
		/// <param name="modelItemAttribute">Model item attribute</param>
		/// <param name="value">Attribute value</param>
		protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
		{
			// The base ignores writes to Identifier, so they are kept here instead.
			if (modelItemAttribute.SourceName == "Identifier")
			{
                identifier =value as string;
			}
		    else
		    {
		        base.OnWriteAttributeValueToSource(modelItemAttribute, value);
		    }
		}
		#endregion
        #region implementation of properties for IEntityTypeTab


        public override string DisplayName
        {
            get { return identifier; }
        }

        private IUIProfile uiProfile = null;
        /// <summary>
        /// Overrides the parent-chain lookup, so the base Project property resolves through this
        /// stored profile.
        /// </summary>
        public override IUIProfile UIProfile
        {
            get
            {
                return uiProfile;
            }
        }
        #endregion

        #region object info  interface members
        public override bool UpdateFrom(IModelItem mItem, CopyMode copyMode)
		{
            var rc = base.UpdateFrom(mItem, copyMode);
            Identifier = mItem.Identifier;
            // mItem must be an ITab, because a failed as-cast gives null and the property access
            // then throws.
            uiProfile = (mItem as ITab).UIProfile;
            return rc;
		}
		#endregion 

        protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
        {
            ValidateError rc = null;
            // Whenever the Dependent bit is requested, the tab always fails with a fatal error,
            // and self, fields and child tabs are never checked.
            if ((validateModeToDo & ValidateMode.Dependent) != ValidateMode.None)
            {
                // check existence of CustomUI
                rc = new ValidateError(ValidateErrorType.Fatal, "", DorraTecWS.FormatString("EntityTypeInvalidTab.EntityTypeDoesNotExist", identifier));
                // log error
                string errorText = DorraTecWS.FormatString("DmsUIProfileModelItem.ErrorText.ValidationError", TypeText.ToLower(CultureInfo.InvariantCulture), Identifier, UIProfile.Identifier, Project.DisplayIdentifier, rc.Description);
                CafeLog.WriteMessage(LogType.FunctionalError, errorText, false);
            }

            return rc;
        }

        /// <summary>
        /// Always MissingType; values assigned through the setter are discarded.
        /// </summary>
        public ErrorItemErrorType ErrorType
        {
            get
            {
                //invalidTabs are missing types
                return ErrorItemErrorType.MissingType;
            }
            set
            {

            }
        }
    }
}
