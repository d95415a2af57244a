/*
 * Exposes an end-of-table group's mode and space width as typed properties backed by ids 5387 and
 * 5388 in the inherited Params collection, with the mode stored as an int and cast to
 * EndOfTableMode.
 */
namespace DrabeTix.IdsKernel {
    internal class EndOfTableImpl
        : DrabeTix.IdsKernel.FieldGroupImpl,
        DrabeTix.IdsKernel.IEndOfTable {
        public virtual DrabeTix.IdsKernel.EndOfTableMode ParamMode {
            get {
                return ((DrabeTix.IdsKernel.EndOfTableMode)(((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5387))))).Value));
            }
            set {
                ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5387))))).Value = ((int)(value));
            }
        }
        public virtual int ParamSpaceWidth {
            get {
                return ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5388))))).Value;
            }
            set {
                ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5388))))).Value = value;
            }
        }
    }
}
