namespace DrabeTix.IdsKernel {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    /// <summary>
    /// Field group for a fuzzy database lookup. Each property reads or writes one parameter that
    /// Params.At finds by its number.
    /// </summary>
    internal class FuzzyDbFieldImpl
        : DrabeTix.IdsKernel.FieldGroupImpl,
        DrabeTix.IdsKernel.IFuzzyDbField {
        /// <summary>
        /// Parameter 5656 is the same number that USAddressFieldImpl uses for its database file.
        /// </summary>
        public virtual string ParamDbFile {
            get {
                return ((DrabeTix.IdsKernel.IFile)(this.Params.At(((uint)(5656))))).Value;
            }
            set {
                ((DrabeTix.IdsKernel.IFile)(this.Params.At(((uint)(5656))))).Value = value;
            }
        }
        public virtual DrabeTix.IdsKernel.DbLoadMode ParamDbLoad {
            get {
                // The engine holds this setting as a string. The comparisons below are exact and
                // case-sensitive.
                string val0 = ((DrabeTix.IdsKernel.IString)(this.Params.At(((uint)(5657))))).Value;
                if ((val0 == "byInit")) {
                    return DrabeTix.IdsKernel.DbLoadMode.ByInit;
                }
                else {
                    if ((val0 == "bySigFile")) {
                        return DrabeTix.IdsKernel.DbLoadMode.BySigFile;
                    }
                    else {
                        // Both "noCheck" and "byWAF" read as ByWAF. Reading a stored "noCheck" and
                        // writing it back therefore stores "byWAF".
                        if ((val0 == "noCheck") || (val0 == "byWAF")) {
                            return DrabeTix.IdsKernel.DbLoadMode.ByWAF;
                        }
                        else {
                            // Any other stored string throws here instead of falling back to a
                            // default mode.
                            throw new System.Exception("Unknown address field DBMode parameter.");
                        }
                    }
                }
            }
            set {
                DrabeTix.IdsKernel.IString val0 = ((DrabeTix.IdsKernel.IString)(this.Params.At(((uint)(5657)))));
                // An enum value outside these three cases writes nothing, so the stored string
                // stays as it was.
                switch (value) {
                    case DrabeTix.IdsKernel.DbLoadMode.ByInit:
                        val0.Value = "byInit";
                        break;
                    case DrabeTix.IdsKernel.DbLoadMode.BySigFile:
                        val0.Value = "bySigFile";
                        break;
                    case DrabeTix.IdsKernel.DbLoadMode.ByWAF:
                        val0.Value = "byWAF";
                        break;
                }
            }
        }
        public virtual bool ParamOutputMultipleVendorRecords {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                return ((DrabeTix.IdsKernel.IBool)(this.Params.At(((uint)(11282))))).Value;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
                ((DrabeTix.IdsKernel.IBool)(this.Params.At(((uint)(11282))))).Value = value;
            }
        }
        /// <summary>
        /// The getter returns the flags in the vector's enumeration order. The BoolPair keys are
        /// dropped.
        /// </summary>
        public virtual bool[] ParamDbOutputColumns {
            get {
                DrabeTix.IdsKernel.IBoolVector val0 = ((DrabeTix.IdsKernel.IBools)(this.Params.At(((uint)(5660))))).Value;
                List<bool> val1 = new List<bool>();
                System.Collections.IEnumerator val2 = val0.GetEnumerator();
                try {
                    while (val2.MoveNext()) {
                        DrabeTix.IdsKernel.BoolPair val3 = ((DrabeTix.IdsKernel.BoolPair)(val2.Current));
                        val1.Add(val3.Value);
                    }
                }
                finally {
                    // The enumerator is disposed when it supports IDisposable, as foreach would
                    // do.
                    System.IDisposable val4 = (val2 as System.IDisposable);
                    if ((val4 != null)) {
                        val4.Dispose();
                    }
                }
                return val1.ToArray();
            }
            set {
                int val0 = 0;
                DrabeTix.IdsKernel.IBoolVector val1 = ((DrabeTix.IdsKernel.IBools)(this.Params.At(((uint)(5660))))).Value;
                // Clearing first makes the setter replace the whole vector instead of appending to
                // it. An empty array leaves the vector empty.
                val1.clear();
                if ((0 < value.Length)) {
                    do {
                        // Each flag is keyed by its array index. For example, {true, false} is
                        // stored as (0, true), (1, false).
                        val1.add(((uint)(val0)), value[val0]);
                        val0 = (val0 + 1);
                    }
                    while ((val0 < value.Length));
                }
            }
        }
        public virtual bool[] ParamDbRevertReadingColumns {
            get {
                DrabeTix.IdsKernel.IBoolVector val0 = ((DrabeTix.IdsKernel.IBools)(this.Params.At(((uint)(5661))))).Value;
                List<bool> val1 = new List<bool>();
                System.Collections.IEnumerator val2 = val0.GetEnumerator();
                try {
                    while (val2.MoveNext()) {
                        DrabeTix.IdsKernel.BoolPair val3 = ((DrabeTix.IdsKernel.BoolPair)(val2.Current));
                        val1.Add(val3.Value);
                    }
                }
                finally {
                    System.IDisposable val4 = (val2 as System.IDisposable);
                    if ((val4 != null)) {
                        val4.Dispose();
                    }
                }
                return val1.ToArray();
            }
            set {
                int val0 = 0;
                DrabeTix.IdsKernel.IBoolVector val1 = ((DrabeTix.IdsKernel.IBools)(this.Params.At(((uint)(5661))))).Value;
                val1.clear();
                if ((0 < value.Length)) {
                    do {
                        val1.add(((uint)(val0)), value[val0]);
                        val0 = (val0 + 1);
                    }
                    while ((val0 < value.Length));
                }
            }
        }
        public virtual string[] ParamExclusionVendors {
            get {
                DrabeTix.IdsKernel.IStringVector val0 = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(11284))))).Value;
                // The result array is sized from Count before enumerating, and the strings are
                // copied in their stored order.
                string[] ret = new string[((int)(val0.Count))];
                int val1 = 0;
                System.Collections.IEnumerator val2 = val0.GetEnumerator();
                try {
                    while (val2.MoveNext()) {
                        string val3 = ((string)(val2.Current));
                        ret[val1] = val3;
                        val1 = (val1 + 1);
                    }
                }
                finally {
                    System.IDisposable val4 = (val2 as System.IDisposable);
                    if ((val4 != null)) {
                        val4.Dispose();
                    }
                }
                return ret;
            }
            set {
                int val0 = 0;
                DrabeTix.IdsKernel.IStringVector val1 = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(11284))))).Value;
                // Replaces the whole list. An empty array clears it.
                val1.clear();
                if ((0 < value.Length)) {
                    do {
                        val1.add(value[val0]);
                        val0 = (val0 + 1);
                    }
                    while ((val0 < value.Length));
                }
            }
        }
        public virtual string ParamExclusionVendorsFile {
            get {
                return ((DrabeTix.IdsKernel.IFile)(this.Params.At(((uint)(11285))))).Value;
            }
            set {
                ((DrabeTix.IdsKernel.IFile)(this.Params.At(((uint)(11285))))).Value = value;
            }
        }
        public virtual bool ParamDbRetrieval {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                return ((DrabeTix.IdsKernel.IBool)(this.Params.At(((uint)(5646))))).Value;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
                ((DrabeTix.IdsKernel.IBool)(this.Params.At(((uint)(5646))))).Value = value;
            }
        }
    }
}
