/*
 * Exposes a table field's header match rate and row distance as Params-backed properties. Its
 * column root, end-of-table group, search order tuple and line condition root come from Children
 * as child nodes, each under a fixed numeric id. Each access repeats the lookup and cast, so
 * results are not cached here.
 */
namespace DrabeTix.IdsKernel {
    internal class TableFieldImpl
        : DrabeTix.IdsKernel.ReadFieldImpl,
        DrabeTix.IdsKernel.ITableField {
        public virtual double ParamHeaderMatchRate {
            get {
                // A double passed through unchanged; no range is enforced in this class.
                return ((DrabeTix.IdsKernel.IFloat)(this.Params.At(((uint)(5570))))).Value;
            }
            set {
                ((DrabeTix.IdsKernel.IFloat)(this.Params.At(((uint)(5570))))).Value = value;
            }
        }
        public virtual int ParamSeparateRowDistance {
            get {
                return ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5389))))).Value;
            }
            set {
                ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5389))))).Value = value;
            }
        }
        public virtual DrabeTix.IdsKernel.IColumnRoot Columns {
            get {
                return ((DrabeTix.IdsKernel.IColumnRoot)(this.Children.At(((uint)(5382)))));
            }
        }
        public virtual DrabeTix.IdsKernel.IEndOfTable EndOfTable {
            get {
                return ((DrabeTix.IdsKernel.IEndOfTable)(this.Children.At(((uint)(5383)))));
            }
        }
        public virtual DrabeTix.IdsKernel.ITuple SearchOrder {
            get {
                return ((DrabeTix.IdsKernel.ITuple)(this.Children.At(((uint)(5384)))));
            }
        }
        public virtual DrabeTix.IdsKernel.ITupleRoot LineConditions {
            get {
                return ((DrabeTix.IdsKernel.ITupleRoot)(this.Children.At(((uint)(5397)))));
            }
        }
    }
}
