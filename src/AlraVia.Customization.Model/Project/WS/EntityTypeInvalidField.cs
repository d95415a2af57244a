/*
 * Represents an entity type field whose property cannot be resolved: it keeps only its identifier
 * and tab, reports no property type and fails complete validation. The identifier lives in a
 * private field that the Identifier attribute reads and writes, and UpdateFrom copies it from the
 * source item. OnValidate picks the error text by whether the identifier starts with the
 * "nordaza.dms" prefix or comes from an external data dictionary, and also logs the error.
 */
namespace AlraVia.Customization.Model.Project.WS {

    using System;
    using System.Globalization;
    using AlraVia.Cafe.Exceptions;
    using AlraVia.Cafe.Model;
    using AlraVia.Cafe.Model.Collection;
    using AlraVia.Cafe.Model.Events;
    using AlraVia.Cafe.Model.SearchCriterias;
    using AlraVia.Cafe.Util;
    using AlraVia.Customization.Model.DataDict;
    using AlraVia.Customization.Model.DataDict.WSExternal;
    using AlraVia.Customization.Model.WS;

    /// <summary>
    /// Model item class for an entity type field whose property no longer exists.
    /// </summary>
    public class EntityTypeInvalidField : EntityTypeField, IErrorItem {

        //// ' Disable "this.<variable>" warning.
#pragma warning disable 0414

        private String identifier = String.Empty;

        #region constructors

        public EntityTypeInvalidField() : base() {
            // nothing to do
        }

        /// <summary>
        /// Constructor for new instance read from as known .xml by xmlparser.
        /// </summary>
        /// <param name="custProfile"></param>
        /// <param name="identifier"></param>
        /// <param name="tab"></param>
        public EntityTypeInvalidField(IUIProfileInternal custProfile, String identifier, ITab tab)
            : base(custProfile, null, tab) {
            // The base receives null as its second argument; the identifier is kept here rather
            // than in the attribute store.
            this.identifier = identifier;
        }

        protected override Object GetAttributeValue(String name) {
            // skip temp values.
            switch (name) {
                case "Identifier":
                    return this.identifier;
                default:
                    return base.GetAttributeValue(name);
            }
        }

        protected override void SetAttributeValue(String name, Object value) {
            // skip temp values.
            switch (name) {
                case "Identifier":
                    this.identifier = value as String;
                    break;
                default:
                    base.SetAttributeValue(name, value);
                    break;
            }
        }
        #endregion

        #region IModelItem overrides
        public override Boolean UpdateFrom(IModelItem mItem, CopyMode copyMode) {
            Boolean res = base.UpdateFrom(mItem, copyMode);

            // Identifier is taken from any model item, not only from another invalid field.
            Identifier = mItem.Identifier;

            return res;
        }

        // Always returns Null.
        public override IPropertyType PropertyType {
            // EntityTypeFieldDescriptor therefore treats such a field as non-system and of BOOLEAN
            // data type.
            get {
                return null;
            }
        }
        #endregion

        #region Validation overrides
        protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo) {
            ValidateError res = null;

            // Only a run that includes COMPLETE_TEST creates the error; otherwise the method
            // returns null.
            if ((validateModeToDo & ValidateMode.COMPLETE_TEST) != 0) {
                string descriptionText = string.Empty;

                // The prefix picks the message key; both branches pass the text through
                // MaskNordazaInIdentifier, and the external branch first reduces the identifier to
                // the property type's display identifier.
                if (identifier.StartsWith("nordaza.dms")) {
                    // It could be the case that the Field is no longer part of the Server datadictionary.
                    string finalIdentifier = WSAbstractModelItem.MaskNordazaInIdentifier(Identifier);
                    descriptionText = DorraTecWS.FormatString("EntityTypeInvalidField.DmsPropertyDoesNotExist", finalIdentifier);
                } else {
                    // It could be the case that the Dictionary is no longer installed.
                    string externalProperty = ExternalDataDictionariesUtil.ExtractPropertyTypeDisplayIdentifier(Identifier);
                    externalProperty = WSAbstractModelItem.MaskNordazaInIdentifier(externalProperty);
                    descriptionText = DorraTecWS.FormatString("EntityTypeInvalidField.PropertyDoesNotExist", externalProperty);
                }

                // The error carries an empty second argument and the formatted text as its
                // description.
                res = new ValidateError(ValidateErrorType.NOT_FOUND_ERROR, "", descriptionText);

                // The log text combines the lower-cased type text, the field identifier, the UI
                // profile and the project with the error description, and is written as an ERROR
                // entry.
                string description = DorraTecWS.FormatString(
                                                "DmsUIProfileModelItem.ErrorText.ValidationError",
                                                TypeText.ToLower(CultureInfo.InvariantCulture),
                                                Identifier,
                                                Tab.UIProfile.Identifier,
                                                Project.DisplayIdentifier,
                                                res.Description);

                CafeLog.WriteMessage(LogType.ERROR, description, false);
            }

            return res;
        }
        #endregion

        #region IErrorItem implementation
        /// <summary>
        /// Always NOT_FOUND_ERROR, matching the validation error type; the setter discards its
        /// value.
        /// </summary>
        public ErrorItemErrorType ErrorType {
            get {
                return ErrorItemErrorType.NOT_FOUND_ERROR;
            }
            set {
                // ignore
            }
        }
        #endregion
    }
}
