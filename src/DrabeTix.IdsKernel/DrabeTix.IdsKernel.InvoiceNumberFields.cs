/*
 * Exposes the strong and weak expressions of an invoice order number field as two child nodes,
 * fetched by numeric id and cast to IRegularExpressionField. No parameters are held here.
 */
namespace DrabeTix.IdsKernel {
  #region Class InvoiceOrderNumberFieldImpl implements InvoiceOrderNumberField

  internal class InvoiceOrderNumberFieldImpl : BasicInvoiceFieldImpl, IInvoiceOrderNumberField {
    public virtual IRegularExpressionField StrongExpression {
      get {
        return ((IRegularExpressionField) this.Children.At(6060u));
      }
    }

    public virtual IRegularExpressionField WeakExpression {
      get {
        return ((IRegularExpressionField) this.Children.At(6061u));
      }
    }
  }

  #endregion Class InvoiceOrderNumberFieldImpl implements InvoiceOrderNumberField
}
