using System;

using DrabeTix.Data.Xml.Norm;

namespace DrabeTix.Rules.DataTypeLocator
{
  /// <summary>
  /// Sequence object that contains preparation actions followed by normalization actions. 
  /// </summary>
  [NormMenuAllow(Hide = true, AllowRename = false, AllowSubsequences = true)]
  [NormActionDescriptor("DrabeTix.Rules.DataTypeLocator.Design.PreparableNormSequenceDescriptor,DrabeTix.Rules.DataTypeLocator")]
  public class PreparableNormSequence : NormSequence
  {
    #region Fields(private)

    /// <summary>
    /// Should the input value be prepared by the preparationSequence before it's normalized?
    /// </summary>
    private bool prepareInput;

    /// <summary>
    /// The preparation NormSequence that will be applied to prepare the input value.
    /// </summary>
    private NormSequence preparationSequence;
    #endregion Fields(private)

    #region Constructors
    /// <summary>
    /// Initializes new instance of PreparableNormSequence class.
    /// </summary>
    public PreparableNormSequence()
      : base()
    { }

    public PreparableNormSequence(NormalizationBase norm)
      : base(norm)
    { }

    public PreparableNormSequence(NormalizationBase norm, string name)
      : base(norm, name)
    { }
    #endregion Constructors

    #region Properties(public)

    /// <summary>
    /// Should the input value be prepared by the preparationSequence before it's normalized?
    /// </summary>
    public bool PrepareInput
    {
      get { return this.prepareInput; }
      set
      {
        if (prepareInput != value)
        {
          prepareInput = value;
          OnPropertyChanged("PrepareInput");
        }
      }
    }

    #endregion Properties(public)

    #region Methods(public)

    public void SetPreparationSequence(NormSequence preparationSequence)
    {
      this.preparationSequence = preparationSequence;
    }

    /// <summary>
    /// Normalize input value
    /// </summary>
    /// <returns>Normalized String</returns>
    public override NormResult Normalize(string value)
    {
      // An empty input returns an empty success at once, without preparation or normalization.
      if (value == "")
        return new NormResult("");
        if (PrepareInput)
        {
            // Only the preparation's value is used; whether it succeeded is ignored.
            NormResult nr = preparationSequence.Normalize(value);
            value = nr.Value;
        }
      NormResult res = base.Normalize(value);

      return CheckErrorMessage(res);
    }
    #endregion Methods(public)
  }
}
