/*
 * Checks that a filter identifier is unique across the filters of every entity type in the current
 * customization model. The filter being validated is skipped by its RuntimeId. The method returns
 * an empty string when no other filter uses the identifier, otherwise a formatted message naming
 * it.
 */
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.DataDict.WS
{
    public partial class Filter
    {
        /// <summary>
        /// Filter identifier validator ensures unique identifier equals (label of item) NameOfConfiguration
        /// </summary> 
        private class FilterIdentifierValidator : IdentifierValidator
        {
            public override string OnCheckUniqueness(IModelItemAttribute modelItemAttribute, string identifier, IModelItem parentModelItem)
            {
                string result = string.Empty;
                foreach (IEntityType entItem in CustomizationModel.GetModel().DataDictionary.EntityTypes)
                {
                    foreach (IFilter existingFilter in entItem.Filters)
                    {
                        // A match needs a different RuntimeId and an equal Identifier, so
                        // revalidating a filter's own unchanged name passes.
                        if (existingFilter.RuntimeId != modelItemAttribute.ParentItem.RuntimeId && existingFilter.Identifier == identifier)
                        {
                            result = DorraTecWS.FormatString("FilterIdentifierValidator.Exists", identifier);
                            break;
                        }
                    }
                }
                return result;
            }
        }
    }
}
