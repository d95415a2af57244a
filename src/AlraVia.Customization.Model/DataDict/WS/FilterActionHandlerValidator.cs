using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.DataDict.WS
{
    public partial class Filter
    {
        /// <summary>
        /// Filter action handler validator
        /// </summary>
        public class FilterActionHandlerValidator : IModelItemAttributeValidator
        {
            /// <summary>
            /// Checks that an action handler is given and that the audit action handler
            /// is only used by audit filters.
            /// </summary>
            /// <param name="modelItemAttribute"></param>
            /// <param name="value">The value to be tested as the action handler.</param>
            /// <param name="validateHint"></param>
            /// <returns>
            /// null if the given value is a valid action handler,
            /// otherwise a validation error with a localized error message.
            /// </returns>
            public ValidateError Validate(IModelItemAttribute modelItemAttribute, object value, ValidateHint validateHint)
            {

                ValidateError errorResult = null;
                // Both null and the empty string count as a missing handler.
                if (value == null || (value is string && ((string)value) == ""))
                {
                    errorResult = new ValidateError(
                     ValidateErrorType.ValidationFailure, "ActionHandler", DorraTecWS.FormatString("FilterActionHandlerValidator.ActionHandlerRange")
                    );
                }
                else
                {
                    Filter filter = modelItemAttribute.ParentItem as Filter;
                    IModelItemAttribute actionHandlerAttribute = filter.Attributes["ActionHandler"];
                    // The audit handler is accepted only on filters already flagged as audit
                    // filters. That flag is derived at construction from the stored handler, so an
                    // ordinary filter can never be switched to the audit handler through
                    // validation.
                    if ((value as string) == "nordaza.dms.filter.handler.AuditActionHandler.class" && !filter.IsAuditFilter)
                    {
                        errorResult = new ValidateError(
                            ValidateErrorType.ValidationFailure, "ActionHandler", DorraTecWS.FormatString("FilterActionHandlerValidator.ActionHandlerAuditOnly")
                        );
                    }
                }
                return errorResult;
            }
        }
    }
}
