/*
 * Exposes a key/value field's settings and child nodes as typed properties over the inherited
 * Params and Children collections, each keyed by a fixed numeric id. Enum settings are stored as
 * ints and cast on the way out without range checks. Two flags are stored as ints and normalized
 * to 0 or 1. Key, Value and DbParams return child nodes cast to their interfaces.
 */
namespace DrabeTix.IdsKernel {
    using System.Drawing;
    using System.Runtime.InteropServices;
    internal class KeyValueFieldImpl
        : DrabeTix.IdsKernel.FieldImpl,
        DrabeTix.IdsKernel.IKeyValueField {
        public virtual DrabeTix.IdsKernel.KeyValueFieldOccurrences ParamOccurrences {
            get {
                return ((DrabeTix.IdsKernel.KeyValueFieldOccurrences)(((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5324))))).Value));
            }
            set {
                ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5324))))).Value = ((int)(value));
            }
        }
        public virtual DrabeTix.IdsKernel.KeyValueReferencePoint ParamReferencePoint {
            get {
                return ((DrabeTix.IdsKernel.KeyValueReferencePoint)(((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5323))))).Value));
            }
            set {
                ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5323))))).Value = ((int)(value));
            }
        }
        public virtual bool ParamAddKeyOnlyResults {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                sbyte result;
                // Any nonzero stored int counts as true: a stored 2 reads as true and, if written
                // back, is stored as 1.
                if ((((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5325))))).Value == 0)) {
                    result = ((sbyte)(0));
                }
                else {
                    result = ((sbyte)(1));
                }
                // The sbyte-to-byte step only turns the chosen 0 or 1 into the bool result.
                return ((byte)(result)) != 0;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
                int intValue;
                // Only 0 or 1 is ever written, whatever the stored int was before.
                if ((value == false)) {
                    intValue = 0;
                }
                else {
                    intValue = 1;
                }
                ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5325))))).Value = intValue;
            }
        }
        public virtual bool ParamUseKeyHeight {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                sbyte result;
                // Same normalization as ParamAddKeyOnlyResults, applied to id 5326.
                if ((((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5326))))).Value == 0)) {
                    result = ((sbyte)(0));
                }
                else {
                    result = ((sbyte)(1));
                }
                return ((byte)(result)) != 0;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
                int intValue;
                if ((value == false)) {
                    intValue = 0;
                }
                else {
                    intValue = 1;
                }
                ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5326))))).Value = intValue;
            }
        }
        public virtual int ParamValueHeightOffset {
            get {
                // Read and written as a plain int with no bounds checking here.
                return ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5327))))).Value;
            }
            set {
                ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5327))))).Value = value;
            }
        }
        public virtual System.Drawing.Point ParamPoint {
            get {
                return ((DrabeTix.IdsKernel.IPoint)(this.Params.At(((uint)(2020))))).Value;
            }
            set {
                ((DrabeTix.IdsKernel.IPoint)(this.Params.At(((uint)(2020))))).Value = value;
            }
        }
        public virtual DrabeTix.IdsKernel.IKeyOperatorSelector Key {
            get {
                // Children are looked up by id and cast, so a child of another type throws
                // InvalidCastException on access.
                return ((DrabeTix.IdsKernel.IKeyOperatorSelector)(this.Children.At(((uint)(5321)))));
            }
        }
        public virtual DrabeTix.IdsKernel.IValueOperatorSelector Value {
            get {
                // Value is a child node, not a parameter; it is unrelated to the Value members of
                // the parameter interfaces used above.
                return ((DrabeTix.IdsKernel.IValueOperatorSelector)(this.Children.At(((uint)(5322)))));
            }
        }
        public virtual IDbParams DbParams {
            get {
                return ((DrabeTix.IdsKernel.IDbParams)(this.Children.At(((uint)(5801)))));
            }
        }
    }
}
