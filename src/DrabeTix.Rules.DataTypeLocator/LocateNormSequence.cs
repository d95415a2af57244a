/*
 * Runs a set of child locators over a text and merges their hits into one sorted list of text
 * positions that do not overlap. When PrepareInput is set, the text is first rewritten by the
 * transformer given through SetIStringTransformer. Each hit is then mapped back to positions and
 * text of the unaltered input. The FulltextData overload wraps Content for this path and turns
 * each hit into a Location with its page area and source name.
 */
using System;
using System.Collections.Generic;

using DrabeTix.Data.Xml.Norm;

namespace DrabeTix.Rules.DataTypeLocator
{
  /// <summary>
  /// Sequence object that may contain a search for a locatable data type and transformations. 
  /// </summary>
  [NormMenuAllow(Hide = true, AllowTypes = new Type[] { typeof(IStringDataTypeLocator) }, AllowRename = false, AllowSubsequences = false)]
  [NormActionDescriptor("DrabeTix.Rules.DataTypeLocator.Actions.LocateNormSequenceDescriptor,DrabeTix.Rules.DataTypeLocator")]
  public class LocateNormSequence : NormSequence, IStringDataTypeLocator, IDataTypeLocator
  {
    #region Fields(private)

    /// <summary>
    /// Should the input value be prepared for location by the IStringTransformer (preparationSequence)?
    /// </summary>
    private bool prepareInput;

    /// <summary>
    /// Used to prepare the input value for location.
    /// </summary>
    private IStringTransformer stringTransformer;
    #endregion Fields(private)

    #region Constructors
    /// <summary>
    /// Initializes new instance of LocateNormSequence class.
    /// </summary>
    public LocateNormSequence()
      : base()
    { }

    public LocateNormSequence(NormalizationBase norm)
      : base(norm)
    { }

    public LocateNormSequence(NormalizationBase norm, string name)
      : base(norm, name)
    { }
    #endregion Constructors

    #region Properties(public)

    /// <summary>
    /// Should the input value be prepared by the IStringTransformer before it's normalized?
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

    public void SetIStringTransformer(IStringTransformer stringTransformer)
    {
      this.stringTransformer = stringTransformer;
    }

    private Location[] ConvertTextLocationsToLocations(FulltextData fulltextData, TextLocation[] textLocations)
    {
      Location[] locations = new Location[textLocations.Length];
      for (int i = 0; i < textLocations.Length; i++)
      {
        locations[i] = fulltextData.GetLocationsFromTextLocation(textLocations[i]);
      }
      return locations;
    }

    public TextLocation[] Locate(TransformString transformString)
    {
      // stringTransformer must be set before Locate runs with PrepareInput on; it edits
      // transformString in place, and that object records how positions move.
      if (prepareInput)
        this.stringTransformer.Transform(transformString);

      // Even without preparation, the TransformString constructor has already turned each CR LF
      // into LF, so the mapping back below is always needed to give each hit its start, length and
      // value in the original text.
      TextLocation[] textLocations = Locate(transformString.ToString());

      // Step back to original location.
      foreach (TextLocation textLocation in textLocations)
        transformString.BackTransform(textLocation);

      return textLocations;
    }

    public Location[] Locate(FulltextData fulltextData)
    {
      TransformString transformString = new TransformString(fulltextData.Content);
      TextLocation[] textLocations = Locate(transformString);

      return ConvertTextLocationsToLocations(fulltextData, textLocations);
    }

    public TextLocation[] Locate(string content)
    {
      List<TextLocation> tl = new List<TextLocation>();

      // Child actions are asked in list order, and a hit is kept only if it overlaps none already
      // kept, so earlier actions, and earlier hits of the same action, win.
      foreach (NormAction na in this.Actions)
      {
        IStringDataTypeLocator locator = na as IStringDataTypeLocator;
        TextLocation[] locs = locator.Locate(content);

        foreach (TextLocation locTemp in locs)
        {
          bool locFound = false;
          foreach (TextLocation loc in tl)
          {
            // Ranges are half-open: a kept hit at 5 with length 3 covers 5 to 7, so a new hit at 7
            // with length 2 overlaps and is dropped, while one at 8 would be kept.
            if (loc.Start < (locTemp.Start + locTemp.Length) &&
              locTemp.Start < (loc.Start + loc.Length))
            {
              locFound = true;
              break;
            }
          }
          if (!locFound)
            tl.Add(locTemp);
        }
      }

      // Orders by start, then by length, through TextLocation.CompareTo.
      tl.Sort();

      return tl.ToArray();
    }

    /// <summary>
    /// Normalize input value
    /// </summary>
    /// <returns>Normalized String</returns>
    public override NormResult Normalize(string value)
    {
      // The text result gives the number of hits and then each hit's value, one per line.
      TextLocation[] locs = Locate(new TransformString(value));

      return CheckErrorMessage(new NormResult(TextLocation.TextLocationsToString(locs)));
    }
    #endregion Methods(public)
  }
}
