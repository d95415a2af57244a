/*
 * Exposes two int parameters of a basic field by numeric id in Params. The occurrences enum is
 * stored as its int and cast back on read without a check.
 */
namespace DrabeTix.IdsKernel {
  internal class BasicFrescoFieldImpl : ReadFieldImpl, IBasicFrescoField {

    public virtual FrescoFieldOccurrences ParamOccurrences {
      get {
        return ((FrescoFieldOccurrences)(((IInt) this.Params.At(5210u)).Value));
      }
      set {
        ((IInt) this.Params.At(5210u)).Value = (int) value;
      }
    }

    public virtual int ParamMaxCharacterAccepted {
      get {
        return ((IInt) this.Params.At(5212u)).Value;
      }
      set {
        ((IInt) this.Params.At(5212u)).Value = value;
      }
    }
  }

}
