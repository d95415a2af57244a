using System;

using System.Xml.Serialization;

using DrabeTix.Data.Xml.Norm.Design;
using DrabeTix.Data.Xml.Norm;

namespace DrabeTix.Rules.DataTypeLocator
{
  ///<summary>
  ///A NormAction class that also implements IStringTransformer interface.
  ///</summary>
  [NormActionDescriptor("DrabeTix.Rules.DataTypeLocator.Design.ReplaceStringActionDescriptor,DrabeTix.Rules.DataTypeLocator")]
  public class ReplaceStringAction : NormAction, IStringTransformer
  {
    string searchFor = "";
    string replaceWith = "";

    ///<summary>
    ///The default constructor.
    /// </summary>
    public ReplaceStringAction()
    {
    }

    /// <summary>
    ///A constructor that inserts the object into the Actions collection of the given Norm.
    /// </summary>
    /// <param name="norm">The <see cref = "NormalizationBase">Norm</see> for this NormAction.</param>
    /// <param name="name">The <see cref = "string">name</see> for this NormAction.</param>
    public ReplaceStringAction(NormalizationBase norm, string name)
      : base(norm, name)
    {
    }

    /// <summary>
    ///A string that should be searched in the given content.
    /// </summary>
    [XmlAttribute()]
    public string SearchFor
    {
      get { return searchFor; }
      set
      {
        if (searchFor != value)
        {
          searchFor = value;
          OnPropertyChanged("SearchFor");
        }
      }
    }

    /// <summary>
    ///A string that replaces the searched string in the given content.
    /// </summary>
    [XmlAttribute()]
    public string ReplaceWith
    {
      get { return replaceWith; }
      set
      {
        if (replaceWith != value)
        {
          replaceWith = value;
          OnPropertyChanged("ReplaceWith");
        }
      }
    }

    #region Overloaded Normalize Method
    /// <summary>
    ///Normalizes the given string by replacing the searched string with the replacement string.
    /// </summary>
    /// <param name="value">The input string to normalize.</param>
    ///<returns>The normalized <see cref = "NormResult">string</see> or an error message.</returns>
    public override NormResult Normalize(string value)
    {
      // An empty SearchFor makes string.Replace throw, so Normalize needs a non-empty search
      // string while Transform accepts one.
      return CheckErrorMessage(new NormResult(value.Replace(searchFor, replaceWith)));
    }
    #endregion //Overloaded Normalize Method

    /// <summary>
    ///Clones and returns a ReplaceStringAction object.
    /// </summary>
    ///<returns>The cloned <see cref = "NormAction">object</see></returns>
    public override object Clone()
    {
      ReplaceStringAction o = (ReplaceStringAction)base.Clone();
      o.searchFor = this.searchFor;
      o.replaceWith = this.replaceWith;
      return o;
    }

    #region IStringTransformer Members

    public void Transform(TransformString transformString)
    {
      int startIndex = 0;
      int len2 = this.searchFor.Length;
      // The length is read again on every pass because ReplaceAt changes the string.
      while(startIndex < transformString.ToString().Length)
      {
        // Compares ordinally with case preserved, at most len2 characters; near the end the
        // shorter tail does not compare equal.
        if(string.Compare(this.searchFor, 0, transformString.ToString(), startIndex, len2, false, System.Globalization.CultureInfo.InvariantCulture) == 0)
        {
          transformString.ReplaceAt(ref startIndex, len2, this.replaceWith);
          // Skips past the replacement so that replaced text is never searched again; this adds
          // len2 to the index ReplaceAt returned.
          startIndex = startIndex + len2;
          // An empty search string would otherwise loop forever at the same index.
          if(len2 == 0)
            ++startIndex;
        }
        else
          ++startIndex;
      }
    }

    #endregion
  }
}
