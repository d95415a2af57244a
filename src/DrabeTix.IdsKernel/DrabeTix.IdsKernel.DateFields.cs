/*
 * Gives a date field typed access to its parameters in Params, each looked up by a fixed numeric
 * id. Limits, language, separator appearance and output format are passed straight through, with
 * enums stored as ints. Day, month, year and order appearance are stored as fixed strings: each
 * getter maps the string to an enum and throws on any other text, and each setter writes the
 * matching string. Separator characters are a flag enum kept as a vector of id/bool pairs, one
 * pair per character. DbParams returns a child node by id rather than a parameter.
 */
using System;

namespace DrabeTix.IdsKernel {
  #region Class DateFieldImpl implements DateField

  internal class DateFieldImpl : TclBasicFrescoFieldImpl, IDateField {

    public virtual Date ParamLowerLimit {
      get {
        return ((IDate) this.Params.At(5291u)).Value;
      }
      set {
        ((IDate) this.Params.At(5291u)).Value = value;
      }
    }

    public virtual Date ParamUpperLimit {
      get {
        return ((IDate) this.Params.At(5292u)).Value;
      }
      set {
        ((IDate) this.Params.At(5292u)).Value = value;
      }
    }

    public virtual DateAppearance ParamDateAppearance {
      get {
        string value = ((IString) this.Params.At(5293u)).Value;
        // The comparisons are exact and case sensitive, so "d m y" or an extra space falls through
        // to the exception.
        if (value == "D M Y") {
          return DateAppearance.D_M_Y;
        } else if (value == "M D Y") {
          return DateAppearance.M_D_Y;
        } else if (value == "Y M D") {
          return DateAppearance.Y_M_D;
        } else {
          throw new System.Exception("Unknown date appearance.");
        }
      }
      // An enum value outside the three listed members matches no branch and leaves the stored
      // string as it was.
      set {
        IString s = (IString) this.Params.At(5293u);
        if (value == DateAppearance.D_M_Y) {
          s.Value = "D M Y";
        } else if (value == DateAppearance.M_D_Y) {
          s.Value = "M D Y";
        } else if (value == DateAppearance.Y_M_D) {
          s.Value = "Y M D";
        }
      }
    }

    public virtual YearAppearance ParamYearAppearance {
      get {
        string value = ((IString) this.Params.At(5294u)).Value;
        // "2-digit" also appears for month and day, but each is stored under its own id, so the
        // shared text does not clash.
        if (value == "2/4-digit") {
          return YearAppearance.Digit_2_4;
        } else if (value == "2-digit") {
          return YearAppearance.Digit_2;
        } else if (value == "4-digit") {
          return YearAppearance.Digit_4;
        } else {
          throw new System.Exception("Unknown year appearance.");
        }
      }
      set {
        IString s = (IString) this.Params.At(5294u);
        if (value == YearAppearance.Digit_2_4) {
          s.Value = "2/4-digit";
        } else if (value == YearAppearance.Digit_2) {
          s.Value = "2-digit";
        } else if (value == YearAppearance.Digit_4) {
          s.Value = "4-digit";
        }
      }
    }

    public virtual MonthAppearance ParamMonthAppearance {
      get {
        string value = ((IString) this.Params.At(5295u)).Value;
        if (value == "any") {
          return MonthAppearance.Any;
        } else if (value == "1/2-digit") {
          return MonthAppearance.Digit_1_2;
        } else if (value == "2-digit") {
          return MonthAppearance.Digit_2;
        } else if (value == "literal") {
          return MonthAppearance.Literal;
        } else {
          throw new System.Exception("Unknown month appearance.");
        }
      }
      set {
        IString s = (IString) this.Params.At(5295u);
        if (value == MonthAppearance.Any) {
          s.Value = "any";
        } else if (value == MonthAppearance.Digit_1_2) {
          s.Value = "1/2-digit";
        } else if (value == MonthAppearance.Digit_2) {
          s.Value = "2-digit";
        } else if (value == MonthAppearance.Literal) {
          s.Value = "literal";
        }
      }
    }

    /// <summary>
    /// Only two day forms exist here. There is no "any" or "literal" as there is for months.
    /// </summary>
    public virtual DayAppearance ParamDayAppearance {
      get {
        string value = ((IString) this.Params.At(5296u)).Value;
        if (value == "1/2-digit") {
          return DayAppearance.Digit_1_2;
        } else if (value == "2-digit") {
          return DayAppearance.Digit_2;
        } else {
          throw new System.Exception("Unknown day appearance.");
        }
      }
      set {
        IString s = (IString) this.Params.At(5296u);
        if (value == DayAppearance.Digit_1_2) {
          s.Value = "1/2-digit";
        } else if (value == DayAppearance.Digit_2) {
          s.Value = "2-digit";
        }
      }
    }

    public virtual DateFieldLanguage ParamLanguage {
      get {
        // The cast has no range check, so a stored int outside the enum's members still comes back
        // as that number.
        return ((DateFieldLanguage) ((IInt) this.Params.At(5297u)).Value);
      }
      set {
        ((IInt) this.Params.At(5297u)).Value = (int) value;
      }
    }

    public virtual DateFieldSeparatorCharacters ParamSeparatorCharacters {
      get {
        // Starts from None and ORs in a flag for each known pair id whose value is true. Pairs
        // with other ids are skipped.
        DateFieldSeparatorCharacters result = DateFieldSeparatorCharacters.None;
        foreach (BoolPair pair in ((IBools) this.Params.At(5298u)).Value) {
          switch (pair.Id) {
            case 5301:
              if (pair.Value) {
                result |= DateFieldSeparatorCharacters.Period;
              } else {
                //no action required
              }
              break;
            case 5302:
              if (pair.Value) {
                result |= DateFieldSeparatorCharacters.Comma;
              } else {
                //no action required
              }
              break;
            case 5303:
              if (pair.Value) {
                result |= DateFieldSeparatorCharacters.Slash;
              } else {
                //no action required
              }
              break;
            case 5304:
              if (pair.Value) {
                result |= DateFieldSeparatorCharacters.Dash;
              } else {
                //no action required
              }
              break;
          }
        }
        return result;
      }
      set {
        // Only pairs already in the vector are changed. An id that is missing is not added.
        IBoolVector bv = ((IBools) this.Params.At(5298u)).Value;
        foreach (BoolPair pair in bv) {
          switch (pair.Id) {
            case 5301:
              // The value is cut to a byte and tested bit by bit: ids 5301 to 5304 take bits 0x01,
              // 0x02, 0x04 and 0x08, which the getter reads back as Period, Comma, Slash and Dash,
              // so those flags need these bit values. For example, 0x05 sets 5301 and 5303 true
              // and sets 5302 and 5304 false.
              bv.change(pair.Id, (((byte) value) & 0x01) == 0x01);
              break;
            case 5302:
              bv.change(pair.Id, (((byte) value) & 0x02) == 0x02);
              break;
            case 5303:
              bv.change(pair.Id, (((byte) value) & 0x04) == 0x04);
              break;
            case 5304:
              bv.change(pair.Id, (((byte) value) & 0x08) == 0x08);
              break;
          }
        }
      }
    }

    public virtual DateFieldSeparatorAppearance ParamSeparatorAppearance {
      get {
        return ((DateFieldSeparatorAppearance) ((IInt) this.Params.At(5299u)).Value);
      }
      set {
        ((IInt) this.Params.At(5299u)).Value = (int) value;
      }
    }

    public virtual string ParamOutputFormat {
      get {
        return ((IString) this.Params.At(5300u)).Value;
      }
      set {
        ((IString) this.Params.At(5300u)).Value = value;
      }
    }

    /// <summary>
    /// This is a child node, not a parameter. The cast throws InvalidCastException if the child at
    /// this id is of another type.
    /// </summary>
    public virtual IDbParams DbParams {
      get {
        return ((IDbParams) this.Children.At(5801u));
      }
    }
  }

  #endregion Class DateFieldImpl implements DateField
}
