/*
 * Exposes a patch-code reader's orientation, quality, search order, code size and spot filter size
 * as typed properties. Each one reads or writes an int parameter in the inherited Params
 * collection under a fixed id. The two enum settings cast the stored int directly, so an unnamed
 * int yields an undefined enum value rather than an exception, and no setter checks ranges.
 */
namespace DrabeTix.IdsKernel {
    internal class PatchcodeOperatorImpl
        : DrabeTix.IdsKernel.FieldImpl,
        DrabeTix.IdsKernel.IPatchcodeOperator {
        public virtual DrabeTix.IdsKernel.BarcodeOrientation ParamCodeOrientation {
            get {
                return ((DrabeTix.IdsKernel.BarcodeOrientation)(((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5918))))).Value));
            }
            set {
                ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5918))))).Value = ((int)(value));
            }
        }
        public virtual int ParamQuality {
            get {
                // Quality is passed through as a raw int with no clamping here.
                return ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5917))))).Value;
            }
            set {
                ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5917))))).Value = value;
            }
        }
        public virtual DrabeTix.IdsKernel.BarcodeSearchOrder ParamCodeSearchOrder {
            get {
                return ((DrabeTix.IdsKernel.BarcodeSearchOrder)(((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5926))))).Value));
            }
            set {
                ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5926))))).Value = ((int)(value));
            }
        }
        /// <summary>
        /// Width and height sit under separate ids, 5943 and 5944, and are set independently.
        /// </summary>
        public virtual int ParamPatchCodeWidth {
            get {
                return ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5943))))).Value;
            }
            set {
                ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5943))))).Value = value;
            }
        }
        public virtual int ParamPatchCodeHeight {
            get {
                return ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5944))))).Value;
            }
            set {
                ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5944))))).Value = value;
            }
        }
        public virtual int ParamSpotFilterSize {
            get {
                return ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5949))))).Value;
            }
            set {
                ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5949))))).Value = value;
            }
        }
    }
}
