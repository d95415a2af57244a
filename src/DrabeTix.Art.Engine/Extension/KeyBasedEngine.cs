namespace DrabeTix.Art.Engine.Extension
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Linq;
  using System.Text;
  using System.Xml;

  using DrabeTix.Algorithms.MathBase;
  using DrabeTix.Data.Xml;

  /// <summary>
  /// The key based engine.
  /// </summary>
  public class KeyBasedEngine
  {
    #region Fields

    /// <summary>
    /// The document parameters that define field extraction.
    /// </summary>
    private List<Art.Engine.Interface.DocumentParameter> documentParameters;
    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="KeyBasedEngine"/> class.
    /// </summary>
    public KeyBasedEngine()
    {
      this.EngineParameters = new EngineParameters();
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets or sets the engine parameters.
    /// </summary>
    /// <value>
    /// The engine parameters.
    /// </value>
    public EngineParameters EngineParameters { get; set; }

    /// <summary>
    /// Gets or sets the document parameters that configure field extraction.
    /// </summary>
    /// <value>
    /// The document parameters.
    /// </value>
    public List<Art.Engine.Interface.DocumentParameter> DocumentParameters
    {
      get
      {
        return this.documentParameters;
      }

      set
      {
        this.documentParameters = value;
        // Fine-match parameters are rebuilt from scratch on every assignment so parameters of a
        // previous document set never survive.
        this.EngineParameters.FineMatchParameters.FieldParameters.Clear();

        foreach (Art.Engine.Interface.DocumentParameter document in this.DocumentParameters)
        {
          foreach (Art.Engine.Interface.FieldParameter field in document.FieldParameters)
          {
            // Tables are not handled by the key based extension, matching the skip in
            // ExtractBySample.
            if (field is Art.Engine.Interface.TableParameter)
            {
              continue;
            }

            this.EngineParameters.FineMatchParameters.FieldParameters.Add(
                new FineMatchFieldParameter()
                {
                  DocumentName = document.DocumentName,
                  FieldName = field.FieldName,
                  ExpectedSameCharacterCount = field.FieldSetting.SameCharacterCountOnSample,
                  ExtendToTheRight = field.FieldSetting.SameCharacterCountOnSample,
                  ExtendToTheLeft = true
                });
          }
        }
      }
    }
    #endregion

    #region Members

    /// <summary>
    /// This is the main function extracting a run time document.
    /// </summary>
    /// <param name="runtimeDoc">The run time document.</param>
    /// <param name="sampleDoc">The sample document.</param>
    public void ExtractBySample(Document runtimeDoc, Document sampleDoc)
    {
      OcrText runtimeText = new OcrText(runtimeDoc);
      OcrText sampleText = new OcrText(sampleDoc);

      this.ExtractBySample(runtimeDoc, sampleDoc, runtimeText, sampleText);
    }

    /// <summary>
    /// This method is the main function for the key based extension.
    /// </summary>
    /// <param name="runtime">The run time document.</param>
    /// <param name="sample">The sample document.</param>
    /// <param name="runtimeText">The OCRed runtime text.</param>
    /// <param name="sampleText">The OCRed sample text.</param>
    internal void ExtractBySample(Document runtime, Document sample, OcrText runtimeText, OcrText sampleText)
    {
      // Without OCR pages on either side there is nothing to match, and returning here leaves the
      // runtime fields untouched.
      if (runtimeText.Pages.Count == 0 || sampleText.Pages.Count == 0)
      {
        return;
      }

      List<WordLocation> wordLocations = WordLocation.LoadLocations(runtimeText);

      // Runtime fields are cleared only once extraction can proceed; every processed sample field
      // then writes back either results or an empty field.
      runtime.Fields.Clear();

      foreach (IField sampleField in sample.Fields)
      {
        if (sampleField is Table)
        {
          continue;
        }

        // Fields without a source have no page and cannot be located on the sample OCR text.
        if (sampleField.Sources.Count == 0)
        {
          continue;
        }

        Art.Engine.Interface.FieldSetting setting = this.GetFieldSettings(sampleField);

        if (!setting.KeyBasedEnhancement)
        {
          continue;
        }

        int sampleFieldPageIndex = ArtDataPoolHelper.GetPageIndex(sampleField);
        // A page index outside the sample OCR pages would make the page lookup throw, so such
        // fields are skipped.
        if (sampleFieldPageIndex < 0 || sampleFieldPageIndex >= sampleText.Pages.Count)
        {
          continue;
        }

        OcrPage sampleOcrPage = sampleText.Pages[sampleFieldPageIndex];
        FieldWordIndizes fieldWordIndizes = FieldWordIndizes.GetWordIndizesToField(sampleField, sampleOcrPage.Words);
        List<KeyCandidate> keyCandidates = KeyCandidate.GetKeyCandidatesToField(sampleField, sampleOcrPage.Words, fieldWordIndizes);
        List<Translation> translations = Translation.GetAllTranslations(keyCandidates, wordLocations);
        List<TranslationCluster> translationClusters = TranslationCluster.ClusterTranslations(translations);

        SampleFieldInformation sampleFieldInformation = SampleFieldInformation.GetSampleFieldInformation(sampleField, sampleOcrPage.Words, sampleOcrPage.Transformation, fieldWordIndizes);

        List<Result> results = this.ComputeResults(sampleField, sampleFieldInformation, translationClusters, runtimeText, setting.IsPinned);

        this.WriteFieldToPool(runtime, sampleField, results);
      }
    }

    /// <summary>
    /// Sets the ART match type in a field.
    /// </summary>
    /// <param name="field">The field.</param>
    /// <param name="matchType">Type of the match.</param>
    public static void SetArtMatchType(IField field, string matchType)
    {
      XmlElement artElement = field.InnerXmlNode.SelectSingleNode("ART") as XmlElement;
      if (artElement == null)
      {
        artElement = field.InnerXmlNode.AppendChild(field.InnerXmlNode.OwnerDocument.CreateElement("ART")) as XmlElement;
      }

      XmlElement matchTypeElement = artElement.SelectSingleNode("MatchType") as XmlElement;
      if (matchTypeElement == null)
      {
        matchTypeElement = artElement.AppendChild(field.InnerXmlNode.OwnerDocument.CreateElement("MatchType")) as XmlElement;
      }

      matchTypeElement.InnerText = matchType;
    }

    /// <summary>
    /// Gets the ART match type of a field.
    /// </summary>
    /// <param name="field">The field.</param>
    /// <returns>The ART match type of the field.</returns>
    public static string GetArtMatchType(IField field)
    {
      XmlElement matchTypeElement = field.InnerXmlNode.SelectSingleNode("ART/MatchType") as XmlElement;
      if (matchTypeElement == null)
      {
        return null;
      }

      return matchTypeElement.InnerText;
    }

    /// <summary>
    /// Sets the ART keys.
    /// </summary>
    /// <param name="field">The field.</param>
    /// <param name="matchType">The keys.</param>
    public static void SetArtKeys(IField field, string matchType)
    {
      XmlElement artElement = field.InnerXmlNode.SelectSingleNode("ART") as XmlElement;
      if (artElement == null)
      {
        artElement = field.InnerXmlNode.AppendChild(field.InnerXmlNode.OwnerDocument.CreateElement("ART")) as XmlElement;
      }

      XmlElement matchTypeElement = artElement.SelectSingleNode("Keys") as XmlElement;
      if (matchTypeElement == null)
      {
        matchTypeElement = artElement.AppendChild(field.InnerXmlNode.OwnerDocument.CreateElement("Keys")) as XmlElement;
      }

      matchTypeElement.InnerText = matchType;
    }

    /// <summary>
    /// Gets the ART keys.
    /// </summary>
    /// <param name="field">The field.</param>
    /// <returns>The ART keys of the field.</returns>
    public static string GetArtKeys(IField field)
    {
      XmlElement matchTypeElement = field.InnerXmlNode.SelectSingleNode("ART/Keys") as XmlElement;
      if (matchTypeElement == null)
      {
        return null;
      }

      return matchTypeElement.InnerText;
    }

    /// <summary>
    /// Gets the document parameters of a sample field: type, sample alignments, and other document parameters.
    /// </summary>
    /// <param name="sampleField">The sample field.</param>
    /// <returns>The FieldSettings of the field.</returns>
    private Art.Engine.Interface.FieldSetting GetFieldSettings(IField sampleField)
    {
      if (this.DocumentParameters == null)
      {
        return new Art.Engine.Interface.FieldSetting();
      }

      var fields = from d in this.DocumentParameters
                    where d.DocumentName == sampleField.ParentDocument.Name
                    from f in d.FieldParameters
                    where f.FieldName == sampleField.Name
                    select f;

      Art.Engine.Interface.FieldParameter fieldParam = fields.FirstOrDefault();
      if (fieldParam == null)
      {
        return new Art.Engine.Interface.FieldSetting();
      }

      return fieldParam.FieldSetting;
    }

    /// <summary>
    /// Writes the results with the corresponding fields into the run time data pool.
    /// </summary>
    /// <param name="runtime">The run time document.</param>
    /// <param name="sampleField">The sample data pool.</param>
    /// <param name="results">The results.</param>
    private void WriteFieldToPool(Document runtime, IField sampleField, List<Result> results)
    {
      IField fieldInRuntime = null;
      foreach (Result result in results)
      {
        // Results arrive sorted by descending confidence, so the first one below the minimum ends
        // the loop.
        if (result.Confidence < this.EngineParameters.MinimumFieldConfidence)
        {
          break;
        }

        if (result.Location.PageIndex < 0)
        {
          break;
        }

        // A page without a matching source in the runtime document cannot be referenced, so that
        // result and all later ones are dropped.
        if (result.Location.PageIndex >= ((Field)runtime).Sources.Count)
        {
          break;
        }

        IField runtimeResultField = new Field(runtime.OwnerDataPool, sampleField.Name, result.WordValue, result.Location.Zone);
        // Result confidence is in 0..1 while OCR confidence is in percent, hence 66.7 against
        // 0.333, e.g. 0.9 and 60 give round(60.03 + 19.98) = 80.
        runtimeResultField.Confidence = (int)Math.Round(66.7 * result.Confidence + (0.333 * result.OcrConfidence));
        runtimeResultField.Sources.Add(((Field)runtime).Sources[result.Location.PageIndex].Clone() as Source);
        XmlElement artElement = runtimeResultField.InnerXmlNode.AppendChild(runtimeResultField.InnerXmlNode.OwnerDocument.CreateElement("ART")) as XmlElement;
        XmlElement artOcrElement = artElement.AppendChild(runtimeResultField.InnerXmlNode.OwnerDocument.CreateElement("OcrConfidence")) as XmlElement;
        artOcrElement.InnerText = result.OcrConfidence.ToString();
        XmlElement artConfidenceElement = artElement.AppendChild(runtimeResultField.InnerXmlNode.OwnerDocument.CreateElement("ArtConfidence")) as XmlElement;
        int artConfidence = MathFunctions.Round(result.Confidence * 100);
        artConfidenceElement.InnerText = artConfidence.ToString();
        SetArtKeys(runtimeResultField, result.Keys.Aggregate(new StringBuilder(), (sb, s) => sb.Append(s + " "), sb => sb.ToString()));
        // The match type is "C" for cut, "E" for expanded, "CE" for both and empty for neither.
        SetArtMatchType(runtimeResultField, ((result.MatchType & MatchType.Cut) != 0 ? "C" : "") + ((result.MatchType & MatchType.Expanded) != 0 ? "E" : ""));

        // The best result becomes the field and every following one an alternative.
        if (fieldInRuntime == null)
        {
          fieldInRuntime = runtimeResultField;
          runtime.Fields.Add(fieldInRuntime);
        }
        else
        {
          fieldInRuntime.Alternatives.Add(runtimeResultField);
        }
      }

      // An empty field is still written so every processed sample field has an entry in the
      // runtime document.
      if (fieldInRuntime == null)
      {
        runtime.Fields.Add(new Field(runtime.OwnerDataPool, sampleField.Name));
      }
    }

    /// <summary>
    /// Computes the results. A result is a word string with confidence and location.
    /// </summary>
    /// <param name="sampleField">The sample field.</param>
    /// <param name="sampleFieldInformation">The sample field information.</param>
    /// <param name="translationClusters">The translation clusters.</param>
    /// <param name="runtimeText">The run time OCRed text.</param>
    /// <param name="isPinned">True for pinned fields, false otherwise.</param>
    /// <returns>List of results.</returns>
    private List<Result> ComputeResults(IField sampleField, SampleFieldInformation sampleFieldInformation, List<TranslationCluster> translationClusters, OcrText runtimeText, bool isPinned)
    {
      List<Result> results = new List<Result>();
      foreach (TranslationCluster translationCluster in translationClusters)
      {
        Result fieldResult = new Result()
        {
          Location = new Location()
          {
            PageIndex = translationCluster.PageIndex,
            Zone = new Rectangle(
              sampleFieldInformation.TransformedZone.X + translationCluster.X,
              sampleFieldInformation.TransformedZone.Y + translationCluster.Y,
              sampleFieldInformation.TransformedZone.Width,
              sampleFieldInformation.TransformedZone.Height)
          },

          WordValue = string.Empty,
          Confidence = translationCluster.Confidence,
          Keys = translationCluster.Translations.Select(t => t.SampleKeyCandidate.Word.WordValue).ToArray()
        };

        // The confidence updated here reaches the result only through the reassignment below; the
        // initializer value above is replaced.
        translationCluster.UpdateConfidence(sampleField.Zone);

        if (isPinned)
        {
          // This is a field that has to be near the sample position on the first or the last page of the document.

          bool onFirstPageOfSample = OnSamePage(translationCluster, sampleFieldInformation, 0);
          // A pinned field is scored only on the first or last sample page and only when the
          // runtime match is on the same page index.
          bool onLastPageOfSample = OnSamePage(translationCluster, sampleFieldInformation, ((Field)sampleField.ParentDocument).Sources.Count - 1);

          if (!onFirstPageOfSample && !onLastPageOfSample)
          {
            translationCluster.Confidence = 0;
          }
          else
          {
            // Confidence decays with the squared shift, e.g. a shift of (1, 2) multiplies it by
            // exp(-1) ≈ 0.37.
            translationCluster.Confidence *= Math.Exp(-0.2 * ((translationCluster.X * translationCluster.X) + (translationCluster.Y * translationCluster.Y)));
          }
        }

        fieldResult.Confidence = translationCluster.Confidence;

        FineMatcher fineMatcher = new FineMatcher
                                    {
                                      FineMatchParameters = this.EngineParameters.FineMatchParameters
                                    };

        List<OcrWord> runtimeWords = runtimeText.Pages[translationCluster.PageIndex].Words;
        List<Result> fineMatchResults = fineMatcher.FineMatch(sampleFieldInformation, runtimeWords, fieldResult);
        results.AddRange(fineMatchResults);
      }

      results.Sort();

      // Join results that are on same position.
      for (int i = 0; i < results.Count; i++)
      {
        for (int j = i + 1; j < results.Count; j++)
        {
          if (results[i].WordValue == results[j].WordValue)
          {
            if (results[i].Location.PageIndex == results[j].Location.PageIndex)
            {
              if (results[i].Location.Zone.IntersectsWith(results[j].Location.Zone))
              {
                results[i].Keys = results[i].Keys.Union(results[j].Keys).ToArray();
                // Merging raises confidence by half the remaining gap scaled by the other result,
                // e.g. 0.6 and 0.5 give 0.6 + 0.4 × 0.5 × 0.5 = 0.7.
                results[i].Confidence = results[i].Confidence + ((1 - results[i].Confidence) * results[j].Confidence * 0.5);

                results.RemoveAt(j);
                j--;
              }
            }
          }
        }
      }

      // The list is sorted again because merging raised some confidences.
      results.Sort();

      // remove results, that are not equally good as the first result
      if (results.Count > 1)
      {
        List<Result> statisticallyRelevantResults = new List<Result>();
        statisticallyRelevantResults.Add(results[0]);
        for (int i = 1; i < results.Count; i++)
        {
          // Only results scoring above 70% of the best are kept, e.g. with a best of 0.8 anything
          // at 0.56 or below is cut, along with all results after it.
          if (results[i].Confidence > 0.7 * results[0].Confidence)
          {
            statisticallyRelevantResults.Add(results[i]);
          }
          else
          {
            break;
          }
        }
        return statisticallyRelevantResults;
      }

      return results;
    }

    /// <summary>
    /// Determines whether the specified translation is on same page index as the sample field and as the sample index.
    /// </summary>
    /// <param name="translation">The translation.</param>
    /// <param name="sampleFieldInformation">The sample field information.</param>
    /// <param name="pageIndex">The page index.</param>
    /// <returns>True if on same page, false otherwise.</returns>
    private static bool OnSamePage(TranslationCluster translation, SampleFieldInformation sampleFieldInformation, int pageIndex)
    {
      return translation.PageIndex == pageIndex && sampleFieldInformation.PageIndex == pageIndex;
    }
    #endregion
  }
}
