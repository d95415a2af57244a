namespace AlraVia.Customization.Model.Project.WS
{
    using System.Globalization;

    using AlraVia.Cafe.Model;
    using AlraVia.Cafe.Util;

    using AlraVia.Customization.Model.WS;

    /// <summary>
    /// Represents an invalid input validator in the model.
    /// </summary>
    public class InputValidatorInvalid : InputValidator, IErrorItem
    {
        #region Attributes

        /// <summary>
        /// UI Profile which contains invalid reference
        /// </summary>
        private IUIProfile uiProfile;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the InputValidatorInvalid class.
        /// </summary>
        public InputValidatorInvalid()
        {
        }

        /// <summary>
        /// Initializes a new instance of the InputValidatorInvalid class.
        /// </summary>
        /// <param name="identifier">Identifier of Input Validator</param>
        /// <param name="uiProfile">UI Profile containing the invalid reference</param>
        public InputValidatorInvalid(string identifier, IUIProfile uiProfile)
        {
            // Only the identifier and the profile holding the dangling reference are kept; the
            // item is never connected to a server object.
            this.Identifier = identifier;
            this.uiProfile = uiProfile;
        }
        #endregion

        #region Implements InputValidator
        /// <summary>
        /// Updates this instance from the specified model item.
        /// </summary>
        /// <param name="mItem">The data that should be copied to this instance.</param>
        /// <param name="copyMode">Determines how the copy operation should be done (see copy mode description).</param>
        /// <returns>
        /// <c>true</c> if successful; otherwise, <c>false</c>.
        /// </returns>
        public override bool UpdateFrom(IModelItem mItem, CopyMode copyMode)
        {
            bool result = base.UpdateFrom(mItem, copyMode);
            // The identifier is copied after the base update so it always ends equal to the source
            // item's identifier.
            this.Identifier = mItem.Identifier;
            return result;
        }

        /// <summary>
        /// Gets the project.
        /// </summary>
        /// <value>The project.</value>
        public override IProject Project
        {
            get
            {
                // An invalid validator has no parent of its own, so its project is found from the
                // UI profile holding the reference.
                return AbstractModelItem.GetParentItemOfType(this.uiProfile, typeof(IProject)) as IProject;
            }
        }

        /// <summary>
        /// Performs Validation for DMS UIProfile models of type InputValidators
        /// </summary>
        /// <param name="validateModeDone">Determines what validation has been done already.</param>
        /// <param name="validateModeToDo">Determines what validation should be done now.</param>
        /// <returns>
        /// Returns an error or null in case of no error.
        /// </returns>
        protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
        {
            ValidateError result = null;
            // A basic validation always fails, because this item stands for a validator that does
            // not exist; the error is also logged with profile and project names.
            if ((validateModeToDo & ValidateMode.Basic) != 0)
            {
                result = new ValidateError(ValidateErrorType.ConsistencyError, string.Empty, DorraTecWS.FormatString("InputValidatorInvalid.DoesNotExist", new object[] { this.Identifier }));
                string errorMessage = DorraTecWS.FormatString(
                    "DmsUIProfileModelItem.ErrorText.ValidationError",
                    new object[] { this.TypeText.ToLower(CultureInfo.InvariantCulture), this.Identifier, this.uiProfile.Identifier, this.Project.DisplayIdentifier, result.Description });

                CafeLog.WriteMessage(LogType.Error, errorMessage, false);
            }

            return result;
        }

        #endregion

        #region IErrorItem Members

        /// <summary>
        /// Gets or sets the type of the error item.
        /// </summary>
        /// <value>The type of the error item.</value>
        public ErrorItemErrorType ErrorType
        {
            get
            {
                return ErrorItemErrorType.Consistency;
            }

            // The error type is fixed to Consistency; assignments are ignored.
            set
            {
            }
        }

        #endregion
    }
}
