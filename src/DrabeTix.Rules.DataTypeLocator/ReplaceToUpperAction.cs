using System;
using DrabeTix.Data.Xml.Norm.Design;
using DrabeTix.Data.Xml.Norm;

namespace DrabeTix.Rules.DataTypeLocator
{
  ///<summary>
  ///Implements a norm rule action, which converts all characters to upper case (including special characters).
  ///</summary>
  [
  NormActionDescriptor("DrabeTix.Rules.DataTypeLocator.Design.ReplaceToUpperActionDescriptor,DrabeTix.Rules.DataTypeLocator")
  ]
  public class ReplaceToUpperAction : NormAction, IStringTransformer
  {
    /// <summary>
    ///The default constructor.
    /// </summary>
    public ReplaceToUpperAction()
    {
    }

    /// <summary>
    ///A constructor that inserts the object into the Actions collection of the given Norm.
    /// </summary>
    /// <param name="norm">The <see cref = "NormalizationBase">Norm</see> for this NormAction.</param>
    /// <param name="name">The <see cref = "string">name</see> for this NormAction.</param>
    public ReplaceToUpperAction(NormalizationBase norm, string name)
      : base(norm, name)
    {
    }

    #region Overloaded Normalize Method
    /// <summary>
    ///Normalizes the given string by converting all characters to upper case.
    /// </summary>
    /// <param name="value">The input string to normalize.</param>
    ///<returns>The normalized <see cref = "NormResult">string</see> or an error message.</returns>
    public override NormResult Normalize(string value)
    {
      return CheckErrorMessage(new NormResult(value.ToUpper()));
    }
    #endregion //Overloaded Normalize Method

    /// <summary>
    ///Clones and returns a ReplaceToUpperAction object.
    /// </summary>
    ///<returns>The cloned <see cref = "NormAction">object</see></returns>
    public override object Clone()
    {
      ReplaceToUpperAction o = (ReplaceToUpperAction)base.Clone();
      return o;
    }

    #region IStringTransformer Members

    /// <summary>
    /// Replaces the whole string in one step, so the position mapping of TransformString treats the
    /// entire text as a single replaced span.
    /// </summary>
    public void Transform(TransformString transformString)
    {
      // ToUpper uses the current culture, so results can differ between machines with different
      // regional settings.
      string converted = transformString.ToString().ToUpper();
      int startIndex = 0;
      // Replacing with a string of equal length keeps character positions unchanged unless
      // upper-casing changes a character count.
      transformString.ReplaceAt(ref startIndex, transformString.ToString().Length, converted);
    }

    #endregion
  }
}
