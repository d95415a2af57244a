/*
 * Provides bool flag tables keyed by three enums (currency, ancient currency and amount input
 * format), plus a factory for amount fields. Each table's constructor adds one entry for each
 * value Enum.GetValues reports and sets every entry to the same starting value, so later reads and
 * writes through the indexer hit keys that already exist. The plural classes only add a default of
 * false and a shorter name. These plural types are what the invoice totals field passes to and
 * from its currency and input-format parameters. The factory asks the project for a node of type
 * "AmountField" and casts it to IAmountField.
 */
using System;
using System.Collections.Generic;

namespace DrabeTix.IdsKernel {
  #region Project

  #region Class AmountCurrencyDictionary

  public class AmountCurrencyDictionary {
    /// <summary>
    /// Holds one bool per enum value. The key set is fixed at construction and grows only if the
    /// indexer setter is given a value that is not a declared member.
    /// </summary>
    private Dictionary<AmountCurrency, bool> dictionary;

    public AmountCurrencyDictionary() : this(false) {}

    public AmountCurrencyDictionary(bool initValue) {
      dictionary = new Dictionary<AmountCurrency, bool>();
      // Enum.GetValues lists aliased members once per name, and Dictionary.Add throws
      // ArgumentException on a repeated key, so each member of the enum needs its own underlying
      // value.
      foreach (AmountCurrency key in Enum.GetValues(typeof(AmountCurrency))) {
        dictionary.Add(key, initValue);
      }
    }

    /// <summary>
    /// Reading a key that was never added, such as an integer cast to the enum outside its members,
    /// throws KeyNotFoundException. Writing such a key adds it.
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

  public class AmountCurrencies : AmountCurrencyDictionary {
    public AmountCurrencies(bool initValue) : base(initValue) {}
    public AmountCurrencies() : base(false) {}
  }

  #endregion Class AmountCurrencyDictionary

  #region Class AmountAncientCurrencyDictionary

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
    /// The cast throws InvalidCastException if the node the project creates for this type name does
    /// not implement IAmountField.
    /// </summary>
    public static IAmountField Create(IProject project, string name) {
      return ((IAmountField) project.CreateNode("AmountField", name));
    }
  }

  #endregion Factory AmountFieldFactory
}
