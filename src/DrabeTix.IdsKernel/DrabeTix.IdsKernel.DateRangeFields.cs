/*
 * Adds to the date field a range-separator setting, stored in Params as one of three fixed strings
 * and converted to and from RangeSeparator.
 */
using System;

namespace DrabeTix.IdsKernel {
  #region Class DateRangeFieldImpl implements DateRangeField

  internal class DateRangeFieldImpl : DateFieldImpl, IDateRangeField {

    public virtual RangeSeparator ParamRangeSeparator {
      get {
        string value = ((IString) this.Params.At(5339u)).Value;
        if (value == "mandatory") {
          return RangeSeparator.Mandatory;
        } else if (value == "optional") {
          return RangeSeparator.Optional;
        } else if (value == "none") {
          return RangeSeparator.None;
        } else {
          throw new System.Exception("Unknown range separator.");
        }
      }
      set {
        // Unknown text makes the getter throw. An enum value outside the three cases leaves the
        // setter's stored string unchanged.
        IString s = (IString)this.Params.At(5339u);

        switch (value) {
          case RangeSeparator.Mandatory:
            s.Value = "mandatory";
            break;
          case RangeSeparator.Optional:
            s.Value = "optional";
            break;
          case RangeSeparator.None:
            s.Value = "none";
            break;
        }
      }
    }

  }

  #endregion Class DateRangeFieldImpl implements DateRangeField
}
