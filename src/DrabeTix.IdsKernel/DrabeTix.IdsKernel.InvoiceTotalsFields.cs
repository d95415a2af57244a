/*
 * Gives an invoice totals field typed access to its parameters, and gives a custom totals field
 * access to its named children. Rate lists are stored as string vectors and converted to and from
 * double with the invariant culture, while amount limits pass straight through. Currency and
 * input-format settings go through the Get/Set helpers, which take the id/bool vector from Params
 * and return or accept the flag tables. The custom field looks up six children by fixed names
 * beginning with "!" and casts each to IFirstOfField.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DrabeTix.IdsKernel {
  #region Class InvoiceTotalsFieldImpl implements InvoiceTotalsField

  internal class InvoiceTotalsFieldImpl: FieldImpl, IInvoiceTotalsField {

    public virtual double[] ParamVatRates {
      get {
        List<double> list = new List<double>();
        foreach (string str in ((IStrings) this.Params.At(6020u)).Value) {
          // Parsing with InvariantInfo reads "19.5" as 19.5 whatever the thread culture is. Text
          // that is not a number makes Double.Parse throw FormatException, and the whole getter
          // fails.
          double value = Double.Parse(str, NumberFormatInfo.InvariantInfo);
          list.Add(value);
        }
        return list.ToArray();
      }
      set {
        IStringVector sv = ((IStrings) this.Params.At(6020u)).Value;
        // Clears the vector, then writes each rate in invariant form, so 7.5 is stored as "7.5",
        // never "7,5". An empty array leaves no rates.
        sv.clear();
        for (int i = 0; i < value.Length; i += 1) {
          sv.add(value[i].ToString(NumberFormatInfo.InvariantInfo));
        }
      }
    }

    public virtual double[] ParamDiscountRates {
      get {
        List<double> list = new List<double>();
        foreach (string str in ((IStrings) this.Params.At(6021u)).Value) {
          double value = Double.Parse(str, NumberFormatInfo.InvariantInfo);
          list.Add(value);
        }
        return list.ToArray();
      }
      set {
        IStringVector sv = ((IStrings) this.Params.At(6021u)).Value;
        sv.clear();
        for (int i = 0; i < value.Length; i += 1) {
          sv.add(value[i].ToString(NumberFormatInfo.InvariantInfo));
        }
      }
    }

    public virtual AmountInputFormats ParamInputFormat {
      get {
        AmountInputFormats result = GetAmountInputFormats(((IBools) this.Params.At(6200u)).Value);
        // GC.KeepAlive keeps this instance reachable until the helper has returned, so it cannot
        // be collected or finalized while the vector taken from its Params is still in use.
        GC.KeepAlive(this);
        return result;
      }
      set {
        SetAmountInputFormats(value, ((IBools) this.Params.At(6200u)).Value);
        GC.KeepAlive(this);
      }
    }

    public virtual double ParamMinimumAmount {
      get {
        return ((IFloat) this.Params.At(5254u)).Value;
      }
      set {
        ((IFloat) this.Params.At(5254u)).Value = value;
      }
    }

    public virtual double ParamMaximumAmount {
      get {
        return ((IFloat) this.Params.At(5255u)).Value;
      }
      set {
        ((IFloat) this.Params.At(5255u)).Value = value;
      }
    }

    public virtual AmountCurrencies ParamCurrency {
      get {
        AmountCurrencies result = GetAmountCurrencies(((IBools) this.Params.At(5249u)).Value);
        GC.KeepAlive(this);
        return result;
      }
      set {
        SetAmountCurrencies(value, ((IBools) this.Params.At(5249u)).Value);
        GC.KeepAlive(this);
      }
    }

    public virtual AmountAncientCurrencies ParamAncientCurrency {
      get {
        AmountAncientCurrencies result = GetAmountAncientCurrencies(((IBools) this.Params.At(6215u)).Value);
        GC.KeepAlive(this);
        return result;
      }
      set {
        SetAmountAncientCurrencies(value, ((IBools) this.Params.At(6215u)).Value);
        GC.KeepAlive(this);
      }
    }
  }

  #endregion Class InvoiceTotalsFieldImpl implements InvoiceTotalsField

  #region Class InvoiceTotalsCustomFieldImpl implements InvoiceTotalsCustomField

  internal class InvoiceTotalsCustomFieldImpl: FieldImpl, IInvoiceTotalsCustomField {

    /// <summary>
    /// Lookups are by name string, not numeric id. A child of another type makes the cast throw
    /// InvalidCastException.
    /// </summary>
    public virtual IFirstOfField TotalAmount {
      get {
        return ((IFirstOfField) this.Children.At("!TotalAmount"));
      }
    }

    public virtual IFirstOfField NetAmount {
      get {
        return ((IFirstOfField) this.Children.At("!NetAmount"));
      }
    }

    public virtual IFirstOfField VatAmount {
      get {
        return ((IFirstOfField) this.Children.At("!VatAmount"));
      }
    }

    public virtual IFirstOfField VatRate {
      get {
        return ((IFirstOfField) this.Children.At("!VatRate"));
      }
    }

    public virtual IFirstOfField Currency {
      get {
        return ((IFirstOfField) this.Children.At("!Currency"));
      }
    }

    public virtual IFirstOfField Expenses {
      get {
        return ((IFirstOfField) this.Children.At("!Expenses"));
      }
    }
  }

  #endregion Class InvoiceTotalsCustomFieldImpl implements InvoiceTotalsCustomField

}
