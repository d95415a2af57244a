/*
 * Exposes an invoice page number field's custom-zone flag, occurrences and output format as
 * parameters in Params by numeric id. The two enums are stored as ints and cast back on read
 * without checking that they name a member.
 */
namespace DrabeTix.IdsKernel {
  #region Class PageNumberFieldImpl implements PageNumberField

  internal class PageNumberFieldImpl : BasicInvoiceFieldImpl, IPageNumberField {

    public virtual bool ParamCustomZone {
      get {
        return ((IBool) this.Params.At(6063u)).Value;
      }
      set {
        ((IBool) this.Params.At(6063u)).Value = value;
      }
    }

    public virtual PageNumberFieldOccurrences ParamOccurrences {
      get {
        return ((PageNumberFieldOccurrences) ((IInt) this.Params.At(5324u)).Value);
      }
      set {
        ((IInt) this.Params.At(5324u)).Value = (int) value;
      }
    }

    public virtual PageNumberFieldOutputFormat ParamOutputFormat {
      get {
        return ((PageNumberFieldOutputFormat) ((IInt) this.Params.At(6064u)).Value);
      }
      set {
        ((IInt) this.Params.At(6064u)).Value = (int) value;
      }
    }
  }

  #endregion Class PageNumberFieldImpl implements PageNumberField
}
