using System;

namespace DrabeTix.IdsKernel {
  #region Class AmountFieldImpl implements AmountField

  internal class AmountFieldImpl : TclBasicFrescoFieldImpl, IAmountField {

    /// <summary>
    /// Only "1000.00" and "1000,00" are understood, and any other stored string makes the getter
    /// throw. The getter and setter must therefore list the same tokens.
    /// </summary>
    public virtual AmountOutputFormat ParamOutputFormat {
      get {
        string value = ((IString) this.Params.At(5253u)).Value;
        if (value == "1000.00") {
          return AmountOutputFormat.DotSeparator;
        } else if (value == "1000,00") {
          return AmountOutputFormat.CommaSeparator;
        } else {
          throw new System.Exception("Unknown amount output format.");
        }
      }
      set {
        IString s = (IString) this.Params.At(5253u);
        if (value == AmountOutputFormat.DotSeparator) {
          s.Value = "1000.00";
        } else if (value == AmountOutputFormat.CommaSeparator) {
          s.Value = "1000,00";
        }
      }
    }

    public virtual AmountCurrencies ParamCurrency {
      get {
        // GC.KeepAlive keeps this instance reachable until the helper has finished with the flag
        // vector read from its parameters. The same pattern is used for every flag-set property
        // below.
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

    /// <summary>
    /// Minimum and maximum amounts are written as given, without a range check in this wrapper.
    /// </summary>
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

    /// <summary>
    /// Precision limits are plain ints, written without a range check.
    /// </summary>
    public virtual int ParamMinimumPrecision {
      get {
        return ((IInt) this.Params.At(6210u)).Value;
      }
      set {
        ((IInt) this.Params.At(6210u)).Value = value;
      }
    }

    public virtual int ParamMaximumPrecision {
      get {
        return ((IInt) this.Params.At(6211u)).Value;
      }
      set {
        ((IInt) this.Params.At(6211u)).Value = value;
      }
    }

    public virtual AmountInputFormats ParamInputFormat {
      get {
        AmountInputFormats result = GetAmountInputFormats(((IBools) this.Params.At(6200u)).Value);
        GC.KeepAlive(this);
        return result;
      }
      set {
        SetAmountInputFormats(value, ((IBools) this.Params.At(6200u)).Value);
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// Database settings live in child node 5801, not in Params.
    /// </summary>
    public virtual IDbParams DbParams {
      get {
        return ((IDbParams) this.Children.At(5801u));
      }
    }
  }

  #endregion Class AmountFieldImpl implements AmountField
}
