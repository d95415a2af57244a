/*
 * Applies its child transformers in list order to the same TransformString, so each one sees the
 * edits made before it and the position mapping builds up across all of them.
 */
using System;

using DrabeTix.Data.Xml.Norm;

namespace DrabeTix.Rules.DataTypeLocator
{
  /// <summary>
  /// Sequence object that may contain ReplaceNormActions. 
  /// </summary>
  [NormMenuAllow(Hide = true, AllowSubsequences = false, AllowRename = false, AllowTypes = new Type[] { typeof(IStringTransformer) })]
  [NormActionDescriptor("DrabeTix.Rules.DataTypeLocator.Design.ReplaceNormSequenceDescriptor,DrabeTix.Rules.DataTypeLocator")]
  public class ReplaceNormSequence : NormSequence, IStringTransformer
  {
    #region Constructors
    /// <summary>
    /// Initializes new instance of ReplaceNormSequence class.
    /// </summary>
    public ReplaceNormSequence()
      : base()
    { }

    public ReplaceNormSequence(NormalizationBase norm)
      : base(norm)
    { }

    public ReplaceNormSequence(NormalizationBase norm, string name)
      : base(norm, name)
    { }
    #endregion Constructors

    #region Methods(public)

    // Changes the text in place and returns nothing; callers read the result and the position
    // mapping from the same TransformString.
    public void Transform(TransformString transformString)
    {
      foreach (NormAction na in this.Actions)
      {
        IStringTransformer transformer = na as IStringTransformer;
        transformer.Transform(transformString);
      }
    }
    #endregion Methods(public)
  }
}
