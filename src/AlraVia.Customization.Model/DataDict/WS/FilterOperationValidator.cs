using System;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.DataDict.WS
{
    public partial class Filter
    {
        /// <summary>
        /// Model item attribute validator for the triggering operation. The values
        /// 0 and 0x10 are not allowed.
        /// </summary>
        public class FilterOperationValidator : IModelItemAttributeValidator
        {
            /// <summary>
            /// Tries to obtain a valid operation code.
            /// </summary>
            /// <param name="modelItemAttribute"></param>
            /// <param name="value">The value to be tested as the operation code.</param>
            /// <param name="validateHint"></param>
            /// <returns>
            /// null if the given value is a valid operation,
            /// otherwise a validation error with a localized error message.
            /// </returns>
            public ValidateError Validate(IModelItemAttribute modelItemAttribute, object value, ValidateHint validateHint)
            {
                ValidateError result = null;
                // Convert.ToInt64 accepts any numeric value. Null converts to 0 and is rejected
                // like 0.
                long longValue = Convert.ToInt64(value);
                // Zero is the internal "no value" marker and is written to the service as null, so
                // it can never be a valid operation. The value 0x10 (16) is rejected as well.
                if (longValue == 0 || longValue == 0x10)
                {
                    result = new ValidateError(
                        ValidateErrorType.ValidationFailure, "Operation", DorraTecWS.FormatString("FilterOperationValidator.OperationRange")
                    );
                }
                return result;
            }
        }
    }
}
