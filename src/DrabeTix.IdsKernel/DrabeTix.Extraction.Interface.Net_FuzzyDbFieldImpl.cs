/*
 * Maps a fuzzy database field's settings onto the inherited Params collection, one fixed numeric
 * id per property. Simple settings pass a file name, bool or string straight through. The load
 * mode is translated between DbLoadMode and stored text. The column flag lists and the vendor list
 * are copied between fresh .NET arrays and the underlying bool or string vectors, and the stored
 * vector is cleared before each write. Every access repeats the Params lookup, so this class holds
 * no state of its own.
 */
namespace DrabeTix.IdsKernel {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    internal class FuzzyDbFieldImpl
        : DrabeTix.IdsKernel.FieldGroupImpl,
        DrabeTix.IdsKernel.IFuzzyDbField {
        /// <summary>
        /// Uses the same id, 5656, as USAddressFieldImpl.ParamDbFile.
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
                // Matching is ordinal and case-sensitive; a null or any unlisted text, including a
                // different letter case, reaches the throw below.
                string loadMode = ((DrabeTix.IdsKernel.IString)(this.Params.At(((uint)(5657))))).Value;
                if ((loadMode == "byInit")) {
                    return DrabeTix.IdsKernel.DbLoadMode.ByInit;
                }
                else {
                    if ((loadMode == "bySigFile")) {
                        return DrabeTix.IdsKernel.DbLoadMode.BySigFile;
                    }
                    else {
                        // Two stored spellings map to ByWAF, so reading "noCheck" and writing the
                        // result back replaces it with "byWAF".
                        if ((loadMode == "noCheck") || (loadMode == "byWAF")) {
                            return DrabeTix.IdsKernel.DbLoadMode.ByWAF;
                        }
                        else {
                            throw new System.Exception("Unknown address field DBMode parameter.");
                        }
                    }
                }
            }
            set {
                // The parameter is fetched once and reused by whichever case matches.
                DrabeTix.IdsKernel.IString loadModeParam = ((DrabeTix.IdsKernel.IString)(this.Params.At(((uint)(5657)))));
                // A DbLoadMode value outside the three cases matches nothing and leaves the stored
                // text unchanged.
                switch (value) {
                    case DrabeTix.IdsKernel.DbLoadMode.ByInit:
                        loadModeParam.Value = "byInit";
                        break;
                    case DrabeTix.IdsKernel.DbLoadMode.BySigFile:
                        loadModeParam.Value = "bySigFile";
                        break;
                    case DrabeTix.IdsKernel.DbLoadMode.ByWAF:
                        loadModeParam.Value = "byWAF";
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
        public virtual bool[] ParamDbOutputColumns {
            get {
                // Only each BoolPair's Value is copied out, in the order the vector enumerates, so
                // the result's positions come from that order rather than from any key stored with
                // the flag.
                DrabeTix.IdsKernel.IBoolVector columns = ((DrabeTix.IdsKernel.IBools)(this.Params.At(((uint)(5660))))).Value;
                List<bool> flags = new List<bool>();
                System.Collections.IEnumerator enumerator = columns.GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        DrabeTix.IdsKernel.BoolPair pair = ((DrabeTix.IdsKernel.BoolPair)(enumerator.Current));
                        flags.Add(pair.Value);
                    }
                }
                finally {
                    System.IDisposable disposable = (enumerator as System.IDisposable);
                    if ((disposable != null)) {
                        disposable.Dispose();
                    }
                }
                // ToArray returns a new array, so changing it does not alter the stored vector
                // until it is assigned back.
                return flags.ToArray();
            }
            set {
                int index = 0;
                DrabeTix.IdsKernel.IBoolVector columns = ((DrabeTix.IdsKernel.IBools)(this.Params.At(((uint)(5660))))).Value;
                // Writes rebuild the vector from scratch with keys 0 to Length-1; for { true,
                // false } it adds (0, true) then (1, false). A null array throws after the clear
                // has already emptied the vector.
                columns.clear();
                if ((0 < value.Length)) {
                    do {
                        // The index is cast to uint as the vector's key; it counts up from 0, so
                        // the cast never sees a negative.
                        columns.add(((uint)(index)), value[index]);
                        index = (index + 1);
                    }
                    while ((index < value.Length));
                }
            }
        }
        public virtual bool[] ParamDbRevertReadingColumns {
            get {
                // Same copy pattern as ParamDbOutputColumns, applied to the vector under id 5661.
                DrabeTix.IdsKernel.IBoolVector columns = ((DrabeTix.IdsKernel.IBools)(this.Params.At(((uint)(5661))))).Value;
                List<bool> flags = new List<bool>();
                System.Collections.IEnumerator enumerator = columns.GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        DrabeTix.IdsKernel.BoolPair pair = ((DrabeTix.IdsKernel.BoolPair)(enumerator.Current));
                        flags.Add(pair.Value);
                    }
                }
                finally {
                    System.IDisposable disposable = (enumerator as System.IDisposable);
                    if ((disposable != null)) {
                        disposable.Dispose();
                    }
                }
                // Returns an independent copy; an empty vector yields an empty array.
                return flags.ToArray();
            }
            set {
                int index = 0;
                DrabeTix.IdsKernel.IBoolVector columns = ((DrabeTix.IdsKernel.IBools)(this.Params.At(((uint)(5661))))).Value;
                columns.clear();
                if ((0 < value.Length)) {
                    do {
                        columns.add(((uint)(index)), value[index]);
                        index = (index + 1);
                    }
                    while ((index < value.Length));
                }
            }
        }
        public virtual string[] ParamExclusionVendors {
            get {
                DrabeTix.IdsKernel.IStringVector vendors = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(11284))))).Value;
                // Sized from Count up front, so the enumerator must yield exactly that many vendor
                // strings.
                string[] ret = new string[((int)(vendors.Count))];
                int index = 0;
                System.Collections.IEnumerator enumerator = vendors.GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        string vendor = ((string)(enumerator.Current));
                        ret[index] = vendor;
                        index = (index + 1);
                    }
                }
                finally {
                    System.IDisposable disposable = (enumerator as System.IDisposable);
                    if ((disposable != null)) {
                        disposable.Dispose();
                    }
                }
                return ret;
            }
            set {
                int index = 0;
                DrabeTix.IdsKernel.IStringVector vendors = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(11284))))).Value;
                // Clearing first makes the setter a full replacement, not an append.
                vendors.clear();
                if ((0 < value.Length)) {
                    do {
                        vendors.add(value[index]);
                        index = (index + 1);
                    }
                    while ((index < value.Length));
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
