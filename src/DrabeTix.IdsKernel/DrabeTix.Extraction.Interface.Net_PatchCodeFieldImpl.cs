namespace DrabeTix.IdsKernel {
    using System;
    internal class PatchCodeFieldImpl
        : DrabeTix.IdsKernel.PatchcodeOperatorImpl,
        DrabeTix.IdsKernel.IPatchCodeField {
        public virtual DrabeTix.IdsKernel.PatchcodeTypes ParamPatchCodeType {
            get {
                // The patch-code types are held in the bool vector of parameter 5964 and converted
                // through Module1.ToPatchcodeTypes and Module1.CopyPatchcodeTypes. KeepAlive keeps
                // this wrapper reachable until that call returns.
                DrabeTix.IdsKernel.PatchcodeTypes ret = DrabeTix.IdsKernel.Module1.ToPatchcodeTypes(((DrabeTix.IdsKernel.IBools)(this.Params.At(((uint)(5964))))).Value);
                System.GC.KeepAlive(this);
                return ret;
            }
            set {
                DrabeTix.IdsKernel.Module1.CopyPatchcodeTypes(value, ((DrabeTix.IdsKernel.IBools)(this.Params.At(((uint)(5964))))).Value);
                System.GC.KeepAlive(this);
            }
        }
    }
}
