/*
 * Exposes an engine node's invoice-total settings as typed .NET values, reading or writing each
 * one through the parameter that Params.At finds by number on every access. Eight rate lists live
 * in string vectors (parameters 6154 to 6162, skipping 6157). Each getter parses every entry into
 * a fresh double array, and each setter clears the vector and writes the array back as
 * invariant-culture text. The currency goes through Module1 helpers over a bool vector, and the
 * two precision bounds are plain ints. The wrapper holds no fields of its own, so no property
 * depends on another being set first.
 */
namespace DrabeTix.IdsKernel {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    /// <summary>
    /// Tax rates, currency and precision settings for invoice totals. The rate lists are stored by
    /// the engine as string vectors.
    /// </summary>
    internal class USInvoiceTotalsFieldImpl
        : DrabeTix.IdsKernel.FieldGroupImpl,
        DrabeTix.IdsKernel.IUSInvoiceTotalsField {
        /// <summary>
        /// Rates are parsed and formatted with the invariant culture in both directions, so values
        /// round-trip whatever the thread culture is. For example, 7.5 is always written "7.5",
        /// never "7,5".
        /// </summary>
        public virtual double[] ParamGSTRates {
            // Each call builds a new list and array, so editing the returned array does not change
            // the stored rates. To store a change, assign the array back through the setter.
            get {
                List<double> rates = new List<double>();
                System.Collections.IEnumerator enumerator = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(6154))))).Value.GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        // The non-generic enumerator yields objects, so each entry is cast to
                        // string here. A null entry passes the cast and then makes double.Parse
                        // throw ArgumentNullException.
                        string entry = ((string)(enumerator.Current));
                        // A stored entry that is not an invariant-format number makes the getter
                        // throw FormatException. No partial array is returned.
                        rates.Add(double.Parse(entry, CultureInfo.InvariantCulture));
                    }
                }
                finally {
                    // This runs even when Parse throws, so the enumerator is released on both the
                    // normal and the failing path.
                    System.IDisposable disposable = (enumerator as System.IDisposable);
                    if ((disposable != null)) {
                        disposable.Dispose();
                    }
                }
                // An empty vector yields a zero-length array, never null.
                return rates.ToArray();
            }
            set {
                int index = 0;
                // The vector is fetched and cleared before value is touched. A null value
                // therefore empties the stored list first and only then throws
                // NullReferenceException at value.Length.
                DrabeTix.IdsKernel.IStringVector vector = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(6154))))).Value;
                // Replaces the whole list. An empty array stores no rates.
                vector.clear();
                // The guard is required because a do-while always runs its body once. Without it,
                // an empty array would read value[0] and throw IndexOutOfRangeException.
                if ((0 < value.Length)) {
                    do {
                        // On .NET Framework, ToString keeps 15 significant digits. For example,
                        // 0.1 + 0.2 is written as "0.3" and reads back as 0.3.
                        vector.add(value[index].ToString(CultureInfo.InvariantCulture));
                        // Order and duplicates are kept, and no range check is made, so {5, 5, -1}
                        // is stored as "5", "5", "-1". NaN and the infinities are written as
                        // "NaN", "Infinity" and "-Infinity", which the invariant-culture parse in
                        // the getter reads back.
                        index = (index + 1);
                    }
                    while ((index < value.Length));
                }
            }
        }
        /// <summary>
        /// Same storage and conversion as ParamGSTRates, on parameter 6155.
        /// </summary>
        public virtual double[] ParamPSTRates {
            // This matches the GST getter except for the parameter number. A change to the parsing
            // has to be repeated in all eight rate getters to keep them consistent.
            get {
                List<double> rates = new List<double>();
                System.Collections.IEnumerator enumerator = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(6155))))).Value.GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        string entry = ((string)(enumerator.Current));
                        rates.Add(double.Parse(entry, CultureInfo.InvariantCulture));
                    }
                }
                finally {
                    System.IDisposable disposable = (enumerator as System.IDisposable);
                    if ((disposable != null)) {
                        disposable.Dispose();
                    }
                }
                return rates.ToArray();
            }
            set {
                int index = 0;
                DrabeTix.IdsKernel.IStringVector vector = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(6155))))).Value;
                // Clearing before the length check gives the same null behaviour as the GST
                // setter: the list is emptied and then the exception is thrown.
                vector.clear();
                if ((0 < value.Length)) {
                    do {
                        vector.add(value[index].ToString(CultureInfo.InvariantCulture));
                        index = (index + 1);
                    }
                    while ((index < value.Length));
                }
            }
        }
        /// <summary>
        /// Same storage and conversion as ParamGSTRates, on parameter 6156.
        /// </summary>
        public virtual double[] ParamQSTRates {
            get {
                List<double> rates = new List<double>();
                // Parameter 6156 follows 6155. Number 6157 is not read or written anywhere in this
                // class, and the next rate list uses 6158.
                System.Collections.IEnumerator enumerator = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(6156))))).Value.GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        string entry = ((string)(enumerator.Current));
                        rates.Add(double.Parse(entry, CultureInfo.InvariantCulture));
                    }
                }
                finally {
                    System.IDisposable disposable = (enumerator as System.IDisposable);
                    if ((disposable != null)) {
                        disposable.Dispose();
                    }
                }
                return rates.ToArray();
            }
            set {
                int index = 0;
                DrabeTix.IdsKernel.IStringVector vector = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(6156))))).Value;
                vector.clear();
                if ((0 < value.Length)) {
                    do {
                        vector.add(value[index].ToString(CultureInfo.InvariantCulture));
                        index = (index + 1);
                    }
                    while ((index < value.Length));
                }
            }
        }
        /// <summary>
        /// Same storage and conversion as ParamGSTRates, on parameter 6158.
        /// </summary>
        public virtual double[] ParamHSTRates {
            get {
                List<double> rates = new List<double>();
                System.Collections.IEnumerator enumerator = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(6158))))).Value.GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        string entry = ((string)(enumerator.Current));
                        rates.Add(double.Parse(entry, CultureInfo.InvariantCulture));
                    }
                }
                finally {
                    System.IDisposable disposable = (enumerator as System.IDisposable);
                    if ((disposable != null)) {
                        disposable.Dispose();
                    }
                }
                return rates.ToArray();
            }
            set {
                int index = 0;
                DrabeTix.IdsKernel.IStringVector vector = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(6158))))).Value;
                vector.clear();
                if ((0 < value.Length)) {
                    do {
                        // Formatting uses the same invariant culture as the getter's parse. A rate
                        // written here therefore reads back the same even when the thread culture
                        // uses a decimal comma.
                        vector.add(value[index].ToString(CultureInfo.InvariantCulture));
                        index = (index + 1);
                    }
                    while ((index < value.Length));
                }
            }
        }
        /// <summary>
        /// Same storage and conversion as ParamGSTRates, on parameter 6159.
        /// </summary>
        public virtual double[] ParamCGSTRates {
            get {
                List<double> rates = new List<double>();
                System.Collections.IEnumerator enumerator = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(6159))))).Value.GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        string entry = ((string)(enumerator.Current));
                        rates.Add(double.Parse(entry, CultureInfo.InvariantCulture));
                    }
                }
                finally {
                    System.IDisposable disposable = (enumerator as System.IDisposable);
                    if ((disposable != null)) {
                        disposable.Dispose();
                    }
                }
                // As with every rate getter, the array length equals the number of stored entries.
                // For example, three stored strings give a three-element array.
                return rates.ToArray();
            }
            set {
                int index = 0;
                DrabeTix.IdsKernel.IStringVector vector = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(6159))))).Value;
                vector.clear();
                if ((0 < value.Length)) {
                    do {
                        vector.add(value[index].ToString(CultureInfo.InvariantCulture));
                        index = (index + 1);
                    }
                    while ((index < value.Length));
                }
            }
        }
        /// <summary>
        /// Same storage and conversion as ParamGSTRates, on parameter 6160.
        /// </summary>
        public virtual double[] ParamSGSTRates {
            get {
                List<double> rates = new List<double>();
                System.Collections.IEnumerator enumerator = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(6160))))).Value.GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        string entry = ((string)(enumerator.Current));
                        rates.Add(double.Parse(entry, CultureInfo.InvariantCulture));
                    }
                }
                finally {
                    System.IDisposable disposable = (enumerator as System.IDisposable);
                    if ((disposable != null)) {
                        disposable.Dispose();
                    }
                }
                return rates.ToArray();
            }
            set {
                int index = 0;
                DrabeTix.IdsKernel.IStringVector vector = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(6160))))).Value;
                vector.clear();
                if ((0 < value.Length)) {
                    do {
                        vector.add(value[index].ToString(CultureInfo.InvariantCulture));
                        index = (index + 1);
                    }
                    while ((index < value.Length));
                }
            }
        }
        /// <summary>
        /// Same storage and conversion as ParamGSTRates, on parameter 6161.
        /// </summary>
        public virtual double[] ParamIGSTRates {
            get {
                List<double> rates = new List<double>();
                System.Collections.IEnumerator enumerator = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(6161))))).Value.GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        string entry = ((string)(enumerator.Current));
                        rates.Add(double.Parse(entry, CultureInfo.InvariantCulture));
                    }
                }
                finally {
                    System.IDisposable disposable = (enumerator as System.IDisposable);
                    if ((disposable != null)) {
                        disposable.Dispose();
                    }
                }
                return rates.ToArray();
            }
            set {
                int index = 0;
                DrabeTix.IdsKernel.IStringVector vector = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(6161))))).Value;
                vector.clear();
                if ((0 < value.Length)) {
                    do {
                        vector.add(value[index].ToString(CultureInfo.InvariantCulture));
                        index = (index + 1);
                    }
                    while ((index < value.Length));
                }
            }
        }
        /// <summary>
        /// Same storage and conversion as ParamGSTRates, on parameter 6162.
        /// </summary>
        public virtual double[] ParamTCSRates {
            get {
                List<double> rates = new List<double>();
                // TCS rates on parameter 6162 are the last of the string-vector lists. The
                // remaining properties use a bool vector and plain ints.
                System.Collections.IEnumerator enumerator = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(6162))))).Value.GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        string entry = ((string)(enumerator.Current));
                        rates.Add(double.Parse(entry, CultureInfo.InvariantCulture));
                    }
                }
                finally {
                    System.IDisposable disposable = (enumerator as System.IDisposable);
                    if ((disposable != null)) {
                        disposable.Dispose();
                    }
                }
                return rates.ToArray();
            }
            set {
                int index = 0;
                // Each call rewrites the whole vector, as in the other rate setters. To add one
                // rate, read the array, extend it and assign it back.
                DrabeTix.IdsKernel.IStringVector vector = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(6162))))).Value;
                vector.clear();
                if ((0 < value.Length)) {
                    do {
                        vector.add(value[index].ToString(CultureInfo.InvariantCulture));
                        index = (index + 1);
                    }
                    while ((index < value.Length));
                }
            }
        }
        /// <summary>
        /// The currency is held in the bool vector of parameter 5249. Module1.ToAmountCurrencies
        /// reads the enum from that vector and Module1.CopyAmountCurrencies writes it back.
        /// </summary>
        public virtual DrabeTix.IdsKernel.AmountCurrencies ParamCurrency {
            get {
                // How the bool vector maps to an AmountCurrencies value is decided entirely inside
                // Module1. This getter only fetches the vector for parameter 5249 and passes it
                // on.
                DrabeTix.IdsKernel.AmountCurrencies ret = DrabeTix.IdsKernel.Module1.ToAmountCurrencies(((DrabeTix.IdsKernel.IBools)(this.Params.At(((uint)(5249))))).Value);
                // Keeps this wrapper reachable until the Module1 call has returned, so it cannot
                // be collected while the vector taken from its Params is still in use.
                System.GC.KeepAlive(this);
                return ret;
            }
            set {
                // The stored vector is passed as the destination argument. This setter itself
                // writes nothing else to parameter 5249.
                DrabeTix.IdsKernel.Module1.CopyAmountCurrencies(value, ((DrabeTix.IdsKernel.IBools)(this.Params.At(((uint)(5249))))).Value);
                System.GC.KeepAlive(this);
            }
        }
        /// <summary>
        /// Each precision bound is written on its own. Neither setter compares its value with the
        /// other bound.
        /// </summary>
        public virtual int ParamMinimumPrecision {
            // The value is read straight from the int parameter, with no conversion or clamping.
            get {
                return ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(6210))))).Value;
            }
            // Any int is accepted, including negatives and a value above ParamMaximumPrecision.
            // For example, a minimum of 4 with a maximum of 2 is stored as given.
            set {
                ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(6210))))).Value = value;
            }
        }
        public virtual int ParamMaximumPrecision {
            get {
                // Parameter 6211 directly follows 6210, which holds the minimum, and is likewise
                // returned unchanged.
                return ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(6211))))).Value;
            }
            set {
                ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(6211))))).Value = value;
            }
        }
    }
}
