/*
 * Validates identifiers of external property types: the display part of the value must match a
 * simple identifier pattern and must not match another property type case-insensitively. Namespace
 * checks are turned off, and the two overrides change how the inherited validator extracts the
 * identifier and compares it.
 */
using System;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;
using AlraVia.Customization.Model.DataDict.WS;

namespace AlraVia.Customization.Model.DataDict.WSExternal
{
    public class ExternalPropertyTypeIdentifierValidator : ExternalTypeIdentifierValidator
    {
        public ExternalPropertyTypeIdentifierValidator()
        {
            // Example: "order_id2" matches; "2id" and "order-id" do not, because only letters,
            // digits and underscores are allowed and the first character cannot be a digit.
            RegularExpression = @"^[a-zA-Z_][a-zA-Z0-9_]*$";
            CheckNamespace = false;
            CheckDisallowedNamespaces = false;
        }

        protected override string GetIdentifier(object value)
        {
            return ExternalDataDictionariesUtil.ExtractPropertyTypeDisplayIdentifier(value as string);
        }

        protected override Boolean IsSame(IModelItem modelItem, string identifier, Boolean isExternalIdentifier, IModelItem externalType)
        {
            IPropertyDescriptor propertyDescriptor = externalType as IPropertyDescriptor;
            // Compares against the external Identifier or the DisplayIdentifier depending on the
            // flag, lowercased with the invariant culture; the RuntimeId check stops an item from
            // counting as its own duplicate.
            return (isExternalIdentifier  &&  (propertyDescriptor.PropertyType.Identifier.ToLower(System.Globalization.CultureInfo.InvariantCulture) == identifier.ToLower(System.Globalization.CultureInfo.InvariantCulture))  ||
                   !isExternalIdentifier  &&  (propertyDescriptor.PropertyType.DisplayIdentifier.ToLower(System.Globalization.CultureInfo.InvariantCulture) == identifier.ToLower(System.Globalization.CultureInfo.InvariantCulture))) &&
                   modelItem.RuntimeId != propertyDescriptor.PropertyType.RuntimeId;
        }
    }
}
