/*
 * Gives an IBAN field a string country-prefix parameter, and gives an item-count field its
 * parameters plus handling of one sub-field. Parameters are read and written by numeric id in
 * Params, while the sub-field is found among Children.
 */
namespace DrabeTix.IdsKernel {
  #region Project

  #endregion Project
  #region Class IbanFieldImpl implements IbanField

  internal class IbanFieldImpl: RegularExpressionFieldImpl, IIbanField {

    public virtual string ParamCountryPrefix {
      get {
        return ((IString) this.Params.At(6381u)).Value;
      }
      set {
        ((IString) this.Params.At(6381u)).Value = value;
      }
    }
  }

  #endregion Class IbanFieldImpl implements IbanField
  #region Class ItemCountFieldImpl implements ItemCountField

  internal class ItemCountFieldImpl : FieldGroupImpl, IItemCountField {

    public virtual int ParamMatchCount {
      get {
        return ((IInt) this.Params.At(5541u)).Value;
      }
      set {
        ((IInt) this.Params.At(5541u)).Value = value;
      }
    }

    public virtual string ParamResultForOK {
      get {
        return ((IString) this.Params.At(6306u)).Value;
      }
      set {
        ((IString) this.Params.At(6306u)).Value = value;
      }
    }

    public virtual string ParamResultForEmpty {
      get {
        return ((IString) this.Params.At(6307u)).Value;
      }
      set {
        ((IString) this.Params.At(6307u)).Value = value;
      }
    }

    public virtual IField SubField {
      get {
        // Returns the first child that implements IField, in Children order, or null when none
        // does. Children of any other kind are passed over.
        foreach (INode child in this.Children) {
          IField f = child as IField;
          if (f != null) {
            return f;
          }
        }
        return null;
      }
    }

    /// <summary>
    /// The current sub-field is read before the add, so the new one is never the one removed. The
    /// new child is appended, so it may end up at a different position than the old one.
    /// </summary>
    public virtual void ReplaceSubField(IField subField) {
      IField old = this.SubField;
      if (old != null) {
        this.Children.Remove((IItem) old);
      }
      this.Children.Add((IItem) subField);
    }
  }

  #endregion Class ItemCountFieldImpl implements ItemCountField
}
