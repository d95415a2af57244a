using System;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

using DrabeTix.Data.Xml.Norm.Design;
using DrabeTix.Data.Xml.Norm;

namespace DrabeTix.Rules.DataTypeLocator
{
  ///<summary>
  ///A NormAction class that also implements IStringTransformer interface.
  ///</summary>
  [NormActionDescriptor("DrabeTix.Rules.DataTypeLocator.Design.ReplaceRegexActionDescriptor,DrabeTix.Rules.DataTypeLocator")]
  public class ReplaceRegexAction : RegExAction, IStringTransformer
  {
    /// <summary>
    ///The default constructor.
    /// </summary>
    public ReplaceRegexAction()
    {
    }

    /// <summary>
    ///A constructor that inserts the object into the Actions collection of the given Norm.
    /// </summary>
    /// <param name="norm">The <see cref = "NormalizationBase">Norm</see> for this NormAction.</param>
    /// <param name="name">The <see cref = "string">name</see> for this NormAction.</param>
    public ReplaceRegexAction(NormalizationBase norm, string name)
      : base(norm, name)
    {
    }

    #region Overloaded Normalize Method
    /// <summary>
    ///Normalizes the given string by replacing the matching part of the string with the specified replacement rule.
    /// </summary>
    /// <param name="value">The input string to normalize.</param>
    ///<returns>The normalized <see cref = "NormResult">string</see> or an error message.</returns>
    public override NormResult Normalize(string value)
    {
      TransformString transformString = new TransformString(value);
      this.Transform(transformString);

      return new NormResult(transformString.ToString());
    }
    #endregion //Overloaded Normalize Method

    #region IStringTransformer Members
    /// <summary>
    /// Matches are taken from a snapshot of the string, so each match index is shifted by the net
    /// length change of the earlier replacements. For example, replacing "ab" with "x" before a
    /// match at 5 puts that match at 4.
    /// </summary>
    public void Transform(TransformString transformString)
    {
      // Multiline makes ^ and $ match at each line, which suits full page text.
      Regex regex = new Regex(base.Pattern, RegexOptions.Multiline);
      MatchCollection matches = regex.Matches(transformString.ToString());
      int lastIndex = 0;
      int deltaLength = 0;
      foreach (Match m in matches)
      {
        string result = m.Result(this.Replace);
        lastIndex = m.Index + deltaLength;
        int startIndex = lastIndex;
        transformString.ReplaceAt(ref startIndex, m.Length, result);
        // ReplaceAt moves startIndex forward by the length written, so the difference adds the
        // growth or shrinkage to the running shift.
        deltaLength = deltaLength + (startIndex - lastIndex);
      }
    }

    #endregion
  }
}
