namespace DrabeTix.IdsKernel {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    /// <summary>
    /// Invoice line-item table. It extends the table field with VAT rates, input formats and amount
    /// bounds.
    /// </summary>
    internal class InvoiceItemsFieldImpl
        : DrabeTix.IdsKernel.TableFieldImpl,
        DrabeTix.IdsKernel.IInvoiceItemsField {
        /// <summary>
        /// Parsed and formatted with the invariant culture, as ParamGSTRates is. An entry that is
        /// not a number makes the getter throw FormatException.
        /// </summary>
        public virtual double[] ParamVatRates {
            get {
                List<double> val0 = new List<double>();
                System.Collections.IEnumerator val1 = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(6020))))).Value.GetEnumerator();
                try {
                    while (val1.MoveNext()) {
                        string val2 = ((string)(val1.Current));
                        val0.Add(double.Parse(val2, CultureInfo.InvariantCulture));
                    }
                }
                finally {
                    System.IDisposable val3 = (val1 as System.IDisposable);
                    if ((val3 != null)) {
                        val3.Dispose();
                    }
                }
                return val0.ToArray();
            }
            set {
                int val0 = 0;
                DrabeTix.IdsKernel.IStringVector val1 = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(6020))))).Value;
                // Replaces the whole rate list. An empty array clears it.
                val1.clear();
                if ((0 < value.Length)) {
                    do {
                        val1.add(value[val0].ToString(CultureInfo.InvariantCulture));
                        val0 = (val0 + 1);
                    }
                    while ((val0 < value.Length));
                }
            }
        }
        public virtual DrabeTix.IdsKernel.AmountInputFormats ParamInputFormat {
            get {
                // The input formats are held in the bool vector of parameter 6200 and converted
                // through Module1.ehi and Module1.ehj.
                DrabeTix.IdsKernel.AmountInputFormats ret = DrabeTix.IdsKernel.Module1.ehi(((DrabeTix.IdsKernel.IBools)(this.Params.At(((uint)(6200))))).Value);
                // Keeps this wrapper reachable until the Module1 call has returned.
                System.GC.KeepAlive(this);
                return ret;
            }
            set {
                DrabeTix.IdsKernel.Module1.ehj(value, ((DrabeTix.IdsKernel.IBools)(this.Params.At(((uint)(6200))))).Value);
                System.GC.KeepAlive(this);
            }
        }
        /// <summary>
        /// Each amount bound is written on its own. Neither setter compares its value with the
        /// other bound.
        /// </summary>
        public virtual double ParamMinimumAmount {
            get {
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
