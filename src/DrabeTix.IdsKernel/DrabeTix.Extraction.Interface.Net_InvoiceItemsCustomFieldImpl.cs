/*
 * Invoice items field that adds a CountryDetection child, looked up in Children by the name
 * "!CountryDetection" instead of a numeric id.
 */
namespace DrabeTix.IdsKernel {
    internal class InvoiceItemsCustomFieldImpl
        : DrabeTix.IdsKernel.InvoiceItemsFieldImpl,
        DrabeTix.IdsKernel.IInvoiceItemsCustomField {
        public virtual DrabeTix.IdsKernel.IFieldGroup CountryDetection {
            get {
                return ((DrabeTix.IdsKernel.IFieldGroup)(this.Children.At("!CountryDetection")));
            }
        }
    }
}
