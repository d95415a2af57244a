/*
 * Finds every match of the inherited Pattern in a text and reports the text of one group of each
 * match as a location, with its start and length.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using DrabeTix.Data.Xml.Norm;

namespace DrabeTix.Rules.DataTypeLocator
{
  /// <summary>
  /// Locates text by a regular expression.
  /// </summary>
  [NormMenuAllow(Hide = true)]
  [NormActionDescriptor("DrabeTix.Rules.DataTypeLocator.Design.LocateRegexActionDescriptor,DrabeTix.Rules.DataTypeLocator")]
  public class LocateRegexAction : RegExAction, IStringDataTypeLocator
  {
    #region Fields(private)
    private Regex regex = null;

    #endregion Fields(private)

    #region Constructors
    /// <summary>
    /// Initializes new instance of LocateRegexAction class.
    /// </summary>
    public LocateRegexAction()
      : base()
    {
      // Replace is used as the name of the group to report, and group "0" is the whole match.
      this.Replace = "0";
      this.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(LocateRegexAction_PropertyChanged);
    }

    public LocateRegexAction(NormalizationBase norm, string name)
      : base(norm, name)
    {
      this.Replace = "0";
      this.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(LocateRegexAction_PropertyChanged);
    }
    #endregion Constructors

    private void LocateRegexAction_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // Any property change drops the compiled regex, so the next Locate builds it again from the
      // current Pattern.
      regex = null;
    }

    public TextLocation[] Locate(string content)
    {
      if (this.regex == null)
      {
        this.regex = new Regex(this.Pattern);
      }

      List<TextLocation> textLocation = new List<TextLocation>();

      MatchCollection mcs = regex.Matches(content);
      foreach (Match m in mcs)
      {
        if (m.Success)
        {
          // A group that is missing or took no part in the match has length 0, so its location
          // holds an empty value.
          Group g = m.Groups[this.Replace];
          string value = content.Substring(g.Index, g.Length);
          textLocation.Add(new TextLocation(g.Index, g.Length, value));
        }
      }

      return textLocation.ToArray();
    }

    /// <summary>
    /// Normalize input value
    /// </summary>
    /// <returns>Normalized String</returns>
    public override NormResult Normalize(string value)
    {
      TextLocation[] locs = Locate(value);

      return CheckErrorMessage(new NormResult(TextLocation.TextLocationsToString(locs)));
    }
  }
}
