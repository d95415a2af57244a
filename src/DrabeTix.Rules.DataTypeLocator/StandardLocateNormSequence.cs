using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

using DrabeTix.Runtime.Configuration;
using DrabeTix.Data.Xml.Norm.Design;
using DrabeTix.Data.Xml.Norm;

namespace DrabeTix.Rules.DataTypeLocator
{
  /// <summary>
  /// Only string transformers may be added to this sequence, because Locate runs them through
  /// Transform and maps the found positions back onto the original text.
  /// </summary>
  [
  NormMenuAllowAttribute(AllowRename = true, AllowSubsequences = false, AllowTypes = new Type[] { typeof(IStringTransformer) }, Hide = true),
  NormActionDescriptor("DrabeTix.Rules.DataTypeLocator.Design.StandardLocateNormSequenceDescriptor,DrabeTix.Rules.DataTypeLocator")
  ]
  public class StandardLocateNormSequence : ReplaceNormSequence, IDataTypeLocator
  {
    LocateRegexAction locateRegexAction;
    RegExAction regexAction;
    string pattern;
    bool locateData = true;
    // Shared setup for all constructors: one regex validates a whole normalised value, the other
    // finds every match of the same pattern in the full text.
    private void Construct()
    {
      regexAction = new RegExAction();
      regexAction.Name = "Regex";
      // "$0" returns the whole match, so Normalize keeps the value unchanged when it matches the
      // anchored pattern.
      regexAction.Replace = @"$0";

      locateRegexAction = new LocateRegexAction();
      locateRegexAction.Name = "LocateRegex";
      locateRegexAction.Replace = "0";
    }

    ///<summary>
    ///The default constructor
    /// </summary>
    public StandardLocateNormSequence()
    {
      Construct();
    }

    /// <summary>
    ///A constructor that inserts the object into the Sequences collection of the given Norm.
    /// </summary>
    /// <param name="norm">The <see cref = "NormSequence">Norm</see> for this NormAction.</param>
    public StandardLocateNormSequence(NormalizationBase norm)
      : base(norm)
    {
      Construct();
    }

    /// <summary>
    ///A constructor that inserts the object into the Sequences collection of the given Norm.
    /// </summary>
    /// <param name="norm">The <see cref = "NormSequence">Norm</see> for this NormAction.</param>
    /// <param name="name">The <see cref = "string">name</see> for this NormAction.</param>
    public StandardLocateNormSequence(NormalizationBase norm, string name)
      : base(norm, name)
    {
      Construct();
    }

    /// <summary>
    ///A regular expression pattern.
    /// </summary>
    [XmlAttribute()]
    public string Pattern
    {
      get { return pattern; }
      set
      {
        // Setting a null pattern throws at StartsWith, since the anchoring below needs a value.
        if (pattern != value)
        {
          pattern = value;
          string expression = string.Empty;
          // The validating regex is anchored at both ends, so "\d+" becomes "^\d+$" and only
          // values that match completely pass; the locating regex keeps the unanchored pattern.
          if (!value.StartsWith("^"))
            expression = "^";
          expression += value;
          if (!value.EndsWith("$"))
            expression += "$";
          
          regexAction.Pattern = expression;
          locateRegexAction.Pattern = pattern;
          OnPropertyChanged("Pattern");
        }
      }
    }

    #region Overloaded Normalize Method
    /// <summary>
    ///Normalizes the given string by running the sequence and checking the result against the defined regular expression.
    /// </summary>
    /// <param name="value">The input string to normalize.</param>
    ///<returns>The normalized <see cref = "NormResult">string</see> or an error message.</returns>
    public override NormResult Normalize(string value)
    {
      // An empty value succeeds at once and skips the rule chain and the pattern check.
      if (value == "")
        return new NormResult("");
      NormResult normResult = base.Normalize(value);
      normResult = regexAction.Normalize(normResult.Value);

      return CheckErrorMessage(normResult);
    }
    #endregion //Overloaded Normalize Method

    /// <summary>
    ///Locates the content using project internal norm rules.
    /// </summary>
    /// <param name="transformString"></param>
    ///<returns>An array of <see cref = "TextLocation">text locations</see> that were set in project internal norm rules.</returns>
    public TextLocation[] Locate(TransformString transformString)
    {
      ((IStringTransformer)this).Transform(transformString);
      // Matches are found in the transformed text; BackTransform then rewrites each location to
      // positions in the original text.
      TextLocation[] locations = locateRegexAction.Locate(transformString.ToString());
      foreach (TextLocation textLocation in locations)
        transformString.BackTransform(textLocation);
      return locations;
    }

    private Location[] ConvertTextLocationsToLocations(FulltextData fulltextData, TextLocation[] textLocations)
    {
      Location[] locations = new Location[textLocations.Length];
      for (int i = 0; i < textLocations.Length; ++i)
        locations[i] = fulltextData.GetLocationsFromTextLocation(textLocations[i]);
      return locations;
    }

    private Location[] FilterLocations(Location[] locations)
    {
      List<Location> newLocations = new List<Location>();
      foreach (Location location in locations)
      {
        // Each found value is normalised again and replaced by the result; locations whose value
        // fails the anchored pattern are dropped.
        NormResult normResult = this.Normalize(location.Value);
        if (normResult.Succeeded)
        {
          location.Value = normResult.Value;
          newLocations.Add(location);
        }
      }
      return newLocations.ToArray();
    }

    #region IDataTypeLocator Members
    /// <summary>
    ///Whether to locate the data or not.
    /// </summary>
    public bool LocateData
    {
      get { return locateData; }
      set
      {
        if (locateData != value)
        {
          locateData = value;
          OnPropertyChanged("LocateData");
        }
      }
    }


    /// <summary>
    ///Locates the fulltext data using project internal norm rules.
    /// </summary>
    /// <param name="fulltextData">The fulltext <see cref = "FulltextData">data</see> to locate the content.</param>
    ///<returns>An array of <see cref = "Location">locations</see> that were set in project internal norm rules.</returns>
    public Location[] Locate(FulltextData fulltextData)
    {
      if (!this.locateData)
      {
        return new Location[0];
      }
      TransformString transformString = new TransformString(fulltextData.Content);
      TextLocation[] locations = this.Locate(transformString);
      Location[] newLocations = ConvertTextLocationsToLocations(fulltextData, locations);
      newLocations = FilterLocations(newLocations);

      return newLocations;
    }
    #endregion //IDataTypeLocator Members

    /// <summary>
    ///Clones and returns a StandardLocateNormSequence object.
    /// </summary>
    ///<returns>The cloned <see cref = "NormSequence">object</see></returns>
    public override object Clone()
    {
      StandardLocateNormSequence clone = base.Clone() as StandardLocateNormSequence;
      clone.locateData = this.locateData;
      // The pattern is set through the property, not the field, so both internal regex actions of
      // the clone get the anchored and plain forms.
      clone.Pattern = this.Pattern;

      return clone;
    }
  }
}
