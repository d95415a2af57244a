/*
 * Gives an invoice date field its limits, its output format and the ParamPrefer_MDY_to_DMY flag,
 * all passed straight through Params by numeric id. The limit and format ids are the same ones
 * DateFieldImpl uses, although this class derives from BasicInvoiceFieldImpl instead.
 */
namespace DrabeTix.IdsKernel {
  #region Class InvoiceDateFieldImpl implements InvoiceDateField

  internal class InvoiceDateFieldImpl : BasicInvoiceFieldImpl, IInvoiceDateField {

    public virtual Date ParamLowerLimit {
      get {
        return ((IDate) this.Params.At(5291u)).Value;
      }
      set {
        ((IDate) this.Params.At(5291u)).Value = value;
      }
    }

    public virtual Date ParamUpperLimit {
      get {
        return ((IDate) this.Params.At(5292u)).Value;
      }
      set {
        ((IDate) this.Params.At(5292u)).Value = value;
      }
    }

    public virtual string ParamOutputFormat {
      get {
        return ((IString) this.Params.At(5300u)).Value;
      }
      set {
        ((IString) this.Params.At(5300u)).Value = value;
      }
    }

    public virtual bool ParamPrefer_MDY_to_DMY {
      get {
        return ((IBool) this.Params.At(5288u)).Value;
      }
      set {
        ((IBool) this.Params.At(5288u)).Value = value;
      }
    }
  }

  #endregion Class InvoiceDateFieldImpl implements InvoiceDateField
}
