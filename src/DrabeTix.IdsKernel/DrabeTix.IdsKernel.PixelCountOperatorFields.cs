/*
 * Gives a pixel count operator a threshold and two result strings, and gives a pixel count group
 * its minimum and maximum choice counts, each read and written by numeric id in Params.
 */
namespace DrabeTix.IdsKernel {
  #region Project

  #endregion Project
  #region Class PixelCountOperatorImpl implements PixelCountOperator

  internal class PixelCountOperatorImpl : FieldImpl, IPixelCountOperator {
    /// <summary>
    /// The threshold is written as given, and no range is enforced here.
    /// </summary>
    public virtual int ParamThreshold {
      get {
        return ((IInt) this.Params.At(4617u)).Value;
      }
      set {
        ((IInt) this.Params.At(4617u)).Value = value;
      }
    }

    public virtual string ParamResultForOK {
      get {
        return ((IString) this.Params.At(4618u)).Value;
      }
      set {
        ((IString) this.Params.At(4618u)).Value = value;
      }
    }

    public virtual string ParamResultForEmpty {
      get {
        return ((IString) this.Params.At(4619u)).Value;
      }
      set {
        ((IString) this.Params.At(4619u)).Value = value;
      }
    }
  }

  #endregion Class PixelCountOperatorImpl implements PixelCountOperator
  #region Class PixelCountGroupImpl implements PixelCountGroup

  internal class PixelCountGroupImpl : FieldGroupImpl, IPixelCountGroup {

    /// <summary>
    /// Minimum and maximum are separate parameters. Each setter writes its int as given, without
    /// comparing it to the other.
    /// </summary>
    public virtual int ParamMinChoices {
      get {
        return ((IInt) this.Params.At(7301u)).Value;
      }
      set {
        ((IInt) this.Params.At(7301u)).Value = value;
      }
    }

    public virtual int ParamMaxChoices {
      get {
        return ((IInt) this.Params.At(7303u)).Value;
      }
      set {
        ((IInt) this.Params.At(7303u)).Value = value;
      }
    }
  }

  #endregion Class PixelCountGroupImpl implements PixelCountGroup
}
