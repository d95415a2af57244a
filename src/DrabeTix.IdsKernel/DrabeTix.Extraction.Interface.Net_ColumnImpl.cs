/*
 * Exposes a column node's settings as typed properties. Each property looks up a parameter in the
 * inherited Params collection by a fixed numeric id, casts it to the matching parameter interface
 * and reads or writes its Value. Nothing is cached, so every get or set goes back to Params, and a
 * wrong interface at an id shows up as InvalidCastException at access time. List-valued settings
 * are copied element by element between a fresh .NET array and the underlying string vector, so
 * the array a caller gets back is detached from the stored list.
 */
namespace DrabeTix.IdsKernel {
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    internal class ColumnImpl
        : DrabeTix.IdsKernel.NodeImpl,
        DrabeTix.IdsKernel.IColumn {
        /// <summary>
        /// The line is carried as a tuple of two points, which both accessors pass through
        /// unchanged.
        /// </summary>
        public virtual System.Tuple<System.Drawing.Point, System.Drawing.Point> ParamHorizontalPosition {
            get {
                return ((DrabeTix.IdsKernel.ILine)(this.Params.At(((uint)(5461))))).Value;
            }
            set {
                ((DrabeTix.IdsKernel.ILine)(this.Params.At(((uint)(5461))))).Value = value;
            }
        }
        public virtual bool ParamHorizontalPositionActive {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                return ((DrabeTix.IdsKernel.IBool)(this.Params.At(((uint)(5462))))).Value;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
                ((DrabeTix.IdsKernel.IBool)(this.Params.At(((uint)(5462))))).Value = value;
            }
        }
        public virtual string[] ParamHeaderPhraseList {
            get {
                DrabeTix.IdsKernel.IStringVector phrases = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(5463))))).Value;
                // The array is sized from Count before enumerating, so it relies on the enumerator
                // yielding exactly Count strings.
                string[] ret = new string[((int)(phrases.Count))];
                int index = 0;
                System.Collections.IEnumerator enumerator = phrases.GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        string phrase = ((string)(enumerator.Current));
                        ret[index] = phrase;
                        index = (index + 1);
                    }
                }
                finally {
                    // Disposes the enumerator when it supports IDisposable, matching what foreach
                    // would do.
                    System.IDisposable disposable = (enumerator as System.IDisposable);
                    if ((disposable != null)) {
                        disposable.Dispose();
                    }
                }
                return ret;
            }
            set {
                int index = 0;
                DrabeTix.IdsKernel.IStringVector phrases = ((DrabeTix.IdsKernel.IStrings)(this.Params.At(((uint)(5463))))).Value;
                // The stored list is cleared first, so assigning an empty array leaves it empty; a
                // null array throws only after that clear has run.
                phrases.clear();
                if ((0 < value.Length)) {
                    do {
                        phrases.add(value[index]);
                        index = (index + 1);
                    }
                    while ((index < value.Length));
                }
            }
        }
        public virtual string ParamHeaderPhraseFile {
            get {
                return ((DrabeTix.IdsKernel.IFile)(this.Params.At(((uint)(5468))))).Value;
            }
            set {
                ((DrabeTix.IdsKernel.IFile)(this.Params.At(((uint)(5468))))).Value = value;
            }
        }
        public virtual DrabeTix.IdsKernel.ColumnRejectPresentation ParamRejectPresentation {
            get {
                // The stored int is cast without a range check, so an int with no matching
                // ColumnRejectPresentation name comes back as an undefined enum value rather than
                // an error.
                return ((DrabeTix.IdsKernel.ColumnRejectPresentation)(((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5464))))).Value));
            }
            set {
                ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5464))))).Value = ((int)(value));
            }
        }
        public virtual DrabeTix.IdsKernel.ColumnHeaderAlignment ParamHeaderAlignment {
            get {
                return ((DrabeTix.IdsKernel.ColumnHeaderAlignment)(((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5469))))).Value));
            }
            set {
                ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5469))))).Value = ((int)(value));
            }
        }
        public virtual bool ParamRetryAsNumberExtended {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                return ((DrabeTix.IdsKernel.IBool)(this.Params.At(((uint)(5470))))).Value;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
                ((DrabeTix.IdsKernel.IBool)(this.Params.At(((uint)(5470))))).Value = value;
            }
        }
    }
}
