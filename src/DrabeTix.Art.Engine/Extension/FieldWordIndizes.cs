namespace DrabeTix.Art.Engine.Extension
{
  using System.Collections.Generic;
  using System.Drawing;

  using DrabeTix.Data.Xml;

  /// <summary>
  /// This class indentifies OCR words, that surround a field and are located on a specific page.
  /// </summary>
  public class FieldWordIndizes
  {
    #region Public Properties

    /// <summary>
    /// Gets or sets the field start word index.
    /// </summary>
    /// <value>
    /// The field start word index.
    /// </value>
    public int FieldStartWordIndex { get; set; }

    /// <summary>
    /// Gets or sets the index of the first character inside the field.
    /// </summary>
    /// <value>
    /// The index of the first character inside the field.
    /// </value>
    public int FirstCharacterIndexInField { get; set; }

    /// <summary>
    /// Gets or sets the field end word index.
    /// </summary>
    /// <value>
    /// The field end word index.
    /// </value>
    public int FieldEndWordIndex { get; set; }

    /// <summary>
    /// Gets or sets the index of the last character inside the field.
    /// </summary>
    /// <value>
    /// The index of the last character inside the field.
    /// </value>
    public int LastCharacterIndexInField { get; set; }

    /// <summary>
    /// Gets or sets the index of the page this structure is about.
    /// </summary>
    /// <value>
    /// The index of the page.
    /// </value>
    public int PageIndex { get; set; }
    #endregion

    #region Members

    /// <summary>
    /// Gets the word indizes to field.
    /// </summary>
    /// <param name="sampleField">The sample field.</param>
    /// <param name="sampleWords">The sample words.</param>
    /// <returns>The FieldWordIndizes to the sample field.</returns>
    public static FieldWordIndizes GetWordIndizesToField(IField sampleField, List<OcrWord> sampleWords)
    {
      // The field is assumed to have at least one image source; ExtractBySample skips fields
      // without sources before calling here.
      DrabeTix.Data.Xml.ImageSource source = sampleField.Sources[0] as DrabeTix.Data.Xml.ImageSource;
      string imageName2D = source.Url;
      int sampleFieldPageIndex = ArtDataPoolHelper.GetPageIndex(sampleField);
      // All indices start at -1 so an unfound start or end stays detectable.
      FieldWordIndizes fieldWordIndizesOnSample = new FieldWordIndizes() { FieldStartWordIndex = -1, FirstCharacterIndexInField = -1, FieldEndWordIndex = -1, LastCharacterIndexInField = -1, PageIndex = sampleFieldPageIndex };

      for (int wordIndex = 0; wordIndex < sampleWords.Count; wordIndex++)
      {
        OcrWord sampleWord = sampleWords[wordIndex];

        if (sampleWord.OriginalZone.IntersectsWith(sampleField.Zone))
        {
          // calculations on this word
          int tolerance = 4;
          if (fieldWordIndizesOnSample.FieldStartWordIndex < 0)
          {
            // first word in the zone, that has a character in it; search for the first character that intersects, if there is one, wordIndex characterIndex to sampleField
            for (int characterIndex = 0; characterIndex < sampleWord.Chars.Count; characterIndex++)
            {
              if (IsContained(sampleField, sampleWord.Chars[characterIndex].OriginalZone, tolerance))
              {
                fieldWordIndizesOnSample.FirstCharacterIndexInField = characterIndex;
                break;
              }
            }

            // A word that only touches the zone without a fully contained character cannot start
            // the field.
            if (fieldWordIndizesOnSample.FirstCharacterIndexInField < 0)
            {
              // no character on this word is completely contained, so we continue the search with another word
              continue;
            }

            fieldWordIndizesOnSample.FieldStartWordIndex = wordIndex;
          }

          // the support for a start has been found, if we are here, so search for the end; if we do not find an end character, that does not hinder us from setting a word as the index of the last word (consider words max. covered by two words, that are split in the middle)
          int characterIndexOnLastWord = -1;
          for (int characterIndex = sampleWord.Chars.Count - 1; characterIndex >= 0; characterIndex--)
          {
            if (IsContained(sampleField, sampleWord.Chars[characterIndex].OriginalZone, tolerance))
            {
              characterIndexOnLastWord = characterIndex;
              break;
            }
          }

          if (characterIndexOnLastWord >= 0)
          {
            fieldWordIndizesOnSample.FieldEndWordIndex = wordIndex;
            fieldWordIndizesOnSample.LastCharacterIndexInField = characterIndexOnLastWord;
          }
        }
      }

      return fieldWordIndizesOnSample;
    }

    /// <summary>
    /// Determines whether the specified zone is contained in the sample field.
    /// </summary>
    /// <param name="sampleField">The sample field.</param>
    /// <param name="zone">The zone.</param>
    /// <param name="tolerance">The tolerance.</param>
    /// <returns>
    ///   True if the zone is contained, false otherwise.
    /// </returns>
    public static bool IsContained(IField sampleField, Rectangle zone, int tolerance)
    {
      // Each edge is widened by the tolerance, so a zone is contained when it lies within the
      // field rectangle grown by that amount on all sides.
      if (zone.Left < sampleField.Zone.Left - tolerance)
      {
        return false;
      }

      if (zone.Top < sampleField.Zone.Top - tolerance)
      {
        return false;
      }

      if (zone.Right > sampleField.Zone.Right + tolerance)
      {
        return false;
      }

      if (zone.Bottom > sampleField.Zone.Bottom + tolerance)
      {
        return false;
      }

      return true;
    }
    #endregion
  }
}
