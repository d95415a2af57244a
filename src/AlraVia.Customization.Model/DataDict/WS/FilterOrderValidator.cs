using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.DataDict.WS
{
    public partial class Filter
    {
        /// <summary>
        /// Filter order validator (necessary for adding default order) checks if no other filter has the order already
        /// </summary>        
        public class FilterOrderValidator : IModelItemAttributeValidator
        {
            /// <summary>
            /// Tries to obtain a valid order number.
            /// </summary>
            /// <param name="modelItemAttribute"></param>
            /// <param name="value">The value to be tested as the order number.</param>
            /// <param name="validateHint"></param>
            /// <returns>
            /// null if the given value is a valid order number (at least 1 and not used
            /// by another filter of the linked entity type), otherwise a validation error
            /// with a localized error message.
            /// </returns>
            public ValidateError Validate(IModelItemAttribute modelItemAttribute, object value, ValidateHint validateHint)
            {
                ValidateError errorResult = null;
                // A direct cast, so the value must be a boxed long. The Order attribute's initial
                // value of 1L and the read conversion both ensure this.
                long val = (long)value;
                // Orders start at 1. Zero and negative values are rejected before any duplicate
                // check.
                if (val < 1)
                {
	                    const int rangeStart = 1;
                    errorResult = new ValidateError(
                     ValidateErrorType.ValidationFailure, "Order", DorraTecWS.FormatString("FilterOrderValidator.OrderRange", rangeStart)
                    );
                }
                else
                {
                    Filter filter = modelItemAttribute.ParentItem as Filter;
                    // Duplicate orders are checked only among filters of the same linked entity
                    // type, so two types may each have a filter with order 1. This requires
                    // LinkedEntityType to resolve.
                    foreach (IFilter existingFilter in filter.LinkedEntityType.Filters)
                    {
                        // The filter itself is skipped by RuntimeId. Only the first clash is
                        // reported, and its order is included in the message.
                        if (existingFilter.RuntimeId != filter.RuntimeId && existingFilter.Order == val)
                        {
                            errorResult = new ValidateError(
                                ValidateErrorType.ValidationFailure, "Order", DorraTecWS.FormatString("FilterOrderValidator.FilterWithOrderExists", existingFilter.Order)
                            );
                            break;
                        }
                    }
                }
                return errorResult;
            }
        }
    }
}
