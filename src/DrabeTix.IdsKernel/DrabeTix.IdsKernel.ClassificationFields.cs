/*
 * Maps a page's country parameter between a Language value and a string in Params, using the value
 * as an index into OcrClassifierSettingImpl.LanguageStrings.
 */
using System;

namespace DrabeTix.IdsKernel {
  #region Class FollowingPageImpl implements FollowingPage

  internal class FollowingPageImpl : BasicFrescoFieldImpl, IFollowingPage {

    public virtual Language ParamCountry {
      get {
        string country = ((IString) this.Params.At(5531u)).Value;
        // BinarySearch needs the array sorted and returns a negative number for a missing string,
        // which the cast turns into a Language with no named member.
        return ((Language) Array.BinarySearch(OcrClassifierSettingImpl.LanguageStrings, country));
      }
      set {
        // The enum's int value must equal the string's position in the array for a write to read
        // back as the same Language.
        string country = OcrClassifierSettingImpl.LanguageStrings[(int) value];
        ((IString) this.Params.At(5531u)).Value = country;
      }
    }
  }

  #endregion Class FollowingPageImpl implements FollowingPage
}
