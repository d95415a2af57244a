using System;
using System.Collections.Generic;

namespace DrabeTix.IdsKernel {
  #region Project

  #region Class AmountCurrencyDictionary

  /// <summary>
  /// Maps every AmountCurrency member to a flag. The constructor fills in all members up front, so
  /// reading a defined member never misses.
  /// </summary>
  public class AmountCurrencyDictionary {
    private Dictionary<AmountCurrency, bool> dictionary;

    public AmountCurrencyDictionary() : this(false) {}

    /// <summary>
    /// Enum.GetValues yields one entry per name, so two names sharing one value would make Add
    /// throw ArgumentException.
    /// </summary>
    public AmountCurrencyDictionary(bool initValue) {
      dictionary = new Dictionary<AmountCurrency, bool>();
      foreach (AmountCurrency key in Enum.GetValues(typeof(AmountCurrency))) {
        dictionary.Add(key, initValue);
      }
    }

    /// <summary>
    /// Getting a key cast from an int with no named member throws KeyNotFoundException, while
    /// setting such a key adds it.
    /// </summary>
    public bool this[AmountCurrency key] {
      get {
        return dictionary[key];
      }
      set {
        dictionary[key] = value;
      }
    }
  }

  /// <summary>
  /// The parameterless form starts with every flag false.
  /// </summary>
  public class AmountCurrencies : AmountCurrencyDictionary {
    public AmountCurrencies(bool initValue) : base(initValue) {}
    public AmountCurrencies() : base(false) {}
  }

  #endregion Class AmountCurrencyDictionary

  #region Class AmountAncientCurrencyDictionary

  /// <summary>
  /// Same scheme as AmountCurrencyDictionary, keyed by AmountAncientCurrency, with the same rules
  /// for defined and undefined keys.
  /// </summary>
  public class AmountAncientCurrencyDictionary {
    private Dictionary<AmountAncientCurrency, bool> dictionary;

    public AmountAncientCurrencyDictionary() : this(false) {}

    public AmountAncientCurrencyDictionary(bool initValue) {
      dictionary = new Dictionary<AmountAncientCurrency, bool>();
      foreach (AmountAncientCurrency key in Enum.GetValues(typeof(AmountAncientCurrency))) {
        dictionary.Add(key, initValue);
      }
    }

    public bool this[AmountAncientCurrency key] {
      get {
        return dictionary[key];
      }
      set {
        dictionary[key] = value;
      }
    }
  }

  public class AmountAncientCurrencies : AmountAncientCurrencyDictionary {
    public AmountAncientCurrencies(bool initValue) : base(initValue) {}
    public AmountAncientCurrencies() : base(false) {}
  }

  #endregion Class AmountAncientCurrencyDictionary

  #region Class AmountInputFormatDictionary

  /// <summary>
  /// Same scheme, keyed by AmountInputFormat. Flags start as initValue, which is false by default.
  /// </summary>
  public class AmountInputFormatDictionary {
    private Dictionary<AmountInputFormat, bool> dictionary;

    public AmountInputFormatDictionary() : this(false) {}

    public AmountInputFormatDictionary(bool initValue) {
      dictionary = new Dictionary<AmountInputFormat, bool>();
      foreach (AmountInputFormat key in Enum.GetValues(typeof(AmountInputFormat))) {
        dictionary.Add(key, initValue);
      }
    }

    public bool this[AmountInputFormat key] {
      get {
        return dictionary[key];
      }
      set {
        dictionary[key] = value;
      }
    }
  }

  public class AmountInputFormats : AmountInputFormatDictionary {
    public AmountInputFormats(bool initValue) : base(initValue) {}
    public AmountInputFormats() : base(false) {}
  }

  #endregion Class AmountInputFormatDictionary

  #endregion Project
  #region Factory AmountFieldFactory

  public class AmountFieldFactory {
    /// <summary>
    /// Creates an engine node of type "AmountField". The cast throws InvalidCastException if that
    /// node does not implement IAmountField.
    /// </summary>
    public static IAmountField Create(IProject project, string name) {
      return ((IAmountField) project.CreateNode("AmountField", name));
    }
  }

  #endregion Factory AmountFieldFactory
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
