/*
 * Stands for an external entity type that does not exist. It keeps only an identifier string in a
 * field and serves it through the attribute read and write hooks. Its display form is derived from
 * that identifier. When validation includes the item-existence check, it always returns an
 * ItemDoesNotExist error and writes a developer debug log line, and as an IErrorItem it always
 * reports NotExist.
 */
using System;
using System.Globalization;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.DataDict.WSExternal
{
    internal class ExternalEntityTypeInvalid: 
        ExternalEntityType, IErrorItem
    {
        #region Attributes
        /// <summary>
        /// Backing store for Identifier; the attribute hooks below read and write this field
        /// instead of an XML source. It starts as an empty string, so DisplayIdentifier has a
        /// string to work from after the parameterless constructor.
        /// </summary>
        private string identifier = string.Empty;
        #endregion

        #region Properties
        public override string Identifier
        {
            get { return identifier; }
        }

        public override string DisplayIdentifier
        {
            get
            {
                return ExternalDataDictionariesUtil.ExtractExternalEntityTypeDisplayIdentifier(identifier);
            }
        }
        #endregion

        #region Constructor
        public ExternalEntityTypeInvalid()
		{}

        public ExternalEntityTypeInvalid(string identifier)
		{
            this.identifier = identifier;
		}
		#endregion
		
		#region Overridden AbstractModelItem Methods
        protected override object OnReadAttributeValueFromSource(
            IModelItemAttribute modelItemAttribute, 
            IModelItemCollection modelItemCollection,
            ReadAttributeValueMode readAttributeValueMode)
        {
            object myValue = null;

            // Only the "Identifier" source name is served from the field; every other attribute is
            // passed to the base class.
            switch (modelItemAttribute.SourceName)
            {
                case "Identifier":
                    myValue = identifier;
                    break;

                default:
                    myValue = base.OnReadAttributeValueFromSource(
                        modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }

            return myValue;
        }

        protected override void OnWriteAttributeValueToSource(
            IModelItemAttribute modelItemAttribute, object value)
        {
            switch (modelItemAttribute.SourceName)
            {
                case "Identifier":
                    // The as cast stores null for any value that is not a string, instead of
                    // throwing.
                    identifier = value as string;
                    break;

                default:
                    base.OnWriteAttributeValueToSource(modelItemAttribute, value);
                    break;
            }
        }
		#endregion

        #region Overridden AbstractModelItem Methods
        public override bool UpdateFrom(IModelItem mItem, CopyMode copyMode)
        {
            // The base copy runs first and its result is what is returned, so copying the
            // identifier below does not change the reported update flag.
            bool isUpdated = base.UpdateFrom(mItem, copyMode);

            Identifier = mItem.Identifier;

            return isUpdated;
        }
        #endregion

        #region Overridden IValidate Methods
        protected override ValidateError OnValidate(
			ValidateMode validateModeDone, ValidateMode validateModeToDo)
		{
			ValidateError validateError = null;

			// Only the ItemExistence flag produces an error; for any other combination of modes
			// the method returns null and nothing is logged.
			if ((validateModeToDo & ValidateMode.ItemExistence) != 0)
			{
				validateError = new ValidateError(
					ValidateErrorType.Invalid,
					"", // attribute
					ValidateErrorCode.ItemDoesNotExist,
					DorraTecWS.FormatString(
						"DmsAbstractModelItem.ItemDoesNotExist",
						TypeText.ToLower(CultureInfo.InvariantCulture),
						this.DisplayIdentifier));

				// The log text uses the raw Identifier, while the user-facing description built
				// above uses DisplayIdentifier.
				string errorText = DorraTecWS.FormatString(
					"DmsAbstractModelItem.ErrorText.ValidationError",
					TypeText.ToLower(CultureInfo.InvariantCulture),
					this.Identifier,
					validateError.Description);

				CafeLog.WriteMessage(
					LogType.DebugDeveloper, 
					errorText,
					false);
			}

			return validateError;
        }
        #endregion

        #region Overridden IErrorItem Methods
        public ErrorItemErrorType ErrorType
        {
            get { return ErrorItemErrorType.NotExist; }
            // Assignments are ignored, so the error type always stays NotExist.
            set {}
        }
        #endregion
    }
}
