/*
 * Exposes an invoice items table's VAT rates, amount input formats and amount limits as typed
 * properties over the inherited Params collection. VAT rates are kept as a string vector and
 * converted to and from double with the invariant culture, while the input formats go through
 * helper conversions on Module1.
 */
namespace DrabeTix.IdsKernel {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    internal class InvoiceItemsFieldImpl
        : DrabeTix.IdsKernel.TableFieldImpl,
        DrabeTix.IdsKernel.IInvoiceItemsField {
        public virtual double[] ParamVatRates {
            get {
                List<double> rates = new List<double>();
                System.Collections.IEnumerator enumerator = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(6020))))).Value.GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        string entry = ((string)(enumerator.Current));
                        // Parsing with the invariant culture reads "19.5" as 19.5 whatever the
                        // thread culture is; an entry that is not a number throws FormatException
                        // and no array is returned.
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
                DrabeTix.IdsKernel.IStringVector vector = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(6020))))).Value;
                // The vector is cleared before the loop, so an empty array removes every stored
                // rate.
                vector.clear();
                if ((0 < value.Length)) {
                    do {
                        // Writing { 7, 19.5 } stores "7" and "19.5", which the getter parses back
                        // to the same values.
                        vector.add(value[index].ToString(CultureInfo.InvariantCulture));
                        index = (index + 1);
                    }
                    while ((index < value.Length));
                }
            }
        }
        public virtual DrabeTix.IdsKernel.AmountInputFormats ParamInputFormat {
            get {
                // The input formats are held in the bool vector of parameter 6200 and converted
                // through Module1.ToAmountInputFormats and Module1.CopyAmountInputFormats.
                DrabeTix.IdsKernel.AmountInputFormats ret = DrabeTix.IdsKernel.Module1.ToAmountInputFormats(((DrabeTix.IdsKernel.IBools)(this.Params.At(((uint)(6200))))).Value);
                // Keeps this wrapper reachable until the conversion has returned.
                System.GC.KeepAlive(this);
                return ret;
            }
            set {
                DrabeTix.IdsKernel.Module1.CopyAmountInputFormats(value, ((DrabeTix.IdsKernel.IBools)(this.Params.At(((uint)(6200))))).Value);
                System.GC.KeepAlive(this);
            }
        }
        public virtual double ParamMinimumAmount {
            get {
                // No check here keeps the minimum at or below ParamMaximumAmount; each limit is
                // written independently.
                return ((DrabeTix.IdsKernel.IFloat)(this.Params.At(((uint)(5254))))).Value;
            }
            set {
                ((DrabeTix.IdsKernel.IFloat)(this.Params.At(((uint)(5254))))).Value = value;
            }
        }
        public virtual double ParamMaximumAmount {
            get {
                return ((DrabeTix.IdsKernel.IFloat)(this.Params.At(((uint)(5255))))).Value;
            }
            set {
                ((DrabeTix.IdsKernel.IFloat)(this.Params.At(((uint)(5255))))).Value = value;
            }
        }
    }
}
