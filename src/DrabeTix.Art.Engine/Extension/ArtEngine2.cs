namespace DrabeTix.Art.Engine.Extension
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using DrabeTix.Data.Xml;

  /// <summary>
  /// This is the second version of DrabeTix-ART.
  /// </summary>
  public class ArtEngine2
  {
    #region Fields

    /// <summary>
    /// The key based engine used to compute document extensions.
    /// </summary>
    private KeyBasedEngine engine = new KeyBasedEngine();
    
    /// <summary>
    /// The current run time text used for extracting the runtime document.
    /// </summary>
    private OcrText runtimeText;
    #endregion

    #region Members

    /// <summary>
    /// This method is used to set the document parameters that configure the engine before extracting a runtime document.
    /// </summary>
    /// <param name="documentParameters">The list of document parameters.</param>
    public void SetDocumentParameters(List<Art.Engine.Interface.DocumentParameter> documentParameters)
    {
      // Setting this property rebuilds the fine-match field parameters, so a null list throws
      // inside that setter.
      this.engine.DocumentParameters = documentParameters;
    }

    /// <summary>
    /// This method extracts a run time document using a sample document and ART.
    /// </summary>
    /// <param name="runtimeDocument">The run time document.</param>
    /// <param name="sampleDocument">The sample document.</param>
    /// <param name="votedConfidence">The extension confidence used in the previous ART layer.</param>
    /// <returns>The data pool containing the final extracted run time document.</returns>
    public DataPool ExtractDocument(DocumentData runtimeDocument, DocumentData sampleDocument, double votedConfidence)
    {
      DrabeTix.Data.Xml.Document runtime = runtimeDocument.Doc;
      // The clone is taken before ExtractBySample clears the runtime fields, so it keeps the
      // earlier extraction results that are voted against below.
      DrabeTix.Data.Xml.Document runtimeClone = runtime.Clone() as Document;

      // The runtime text loaded by LoadRuntimeDocument is reused across calls; when none is
      // loaded, the text is built for this call only, so it never serves another document.
      OcrText runtimeText = this.runtimeText;
      if (runtimeText == null || runtimeText.Pages.Count == 0)
      {
        runtimeText = new OcrText(runtimeDocument);
      }

      OcrText sampleText = new OcrText(sampleDocument);

      this.engine.ExtractBySample(runtime, sampleDocument.Doc, runtimeText, sampleText);
      // The extracted document is swapped out of the pool for the clone; the clone then receives
      // the voted fields and is the one left in the returned pool.
      runtime.OwnerDataPool.RootNode.Documents.Remove(runtime);
      runtime.OwnerDataPool.RootNode.Documents.Add(runtimeClone);
      this.Vote(runtimeClone, runtime);
      return runtime.OwnerDataPool;
    }

    /// <summary>
    /// This methods loads a run time document in the engine. 
    /// Since the engine caches run time data ti can run faster when using the same run time document repeatedly.
    /// This method is used to load a run time document that will be extracted several times.
    /// </summary>
    /// <param name="runtimeDoc">The run time document to load in the engine.</param>
    public void LoadRuntimeDocument(Document runtimeDoc)
    {
      this.runtimeText = new OcrText(runtimeDoc);
    }

    /// <summary>
    /// Votes between two documents.
    /// </summary>
    /// <param name="runtimeDocument">The run time document.</param>
    /// <param name="art2Document">The art 2 document.</param>
    private void Vote(Document runtimeDocument, Document art2Document)
    {
      // The fields are copied to an array first because votedField may be moved between documents
      // while iterating.
      IField[] fieldsToVoteOn = ((Field)art2Document).Fields.Cast<IField>().ToArray();
      foreach (IField art2Field in fieldsToVoteOn)
      {
        // A field with no value, no source and an empty zone carries no extension result and would
        // only displace an earlier result, so it is skipped.
        if (art2Field.Value == "" && art2Field.Sources.Count == 0 && art2Field.Zone.IsEmpty)
        {
          continue;
        }

        // A field missing from the earlier results is taken over as a clone, so the art2 document
        // keeps its own instance.
        IField runtimeField = ((Field)runtimeDocument).Fields[art2Field.Name];
        if (runtimeField == null)
        {
          ((Field)runtimeDocument).Fields.Add(art2Field.Clone() as IField);
          continue;
        }

        ((Field)runtimeDocument).Fields.Remove(runtimeField);
        IField votedField = this.VoteExtensionField2RuntimeField(runtimeField, art2Field);
        ((Field)runtimeDocument).Fields.Add(votedField);
      }
    }

    /// <summary>
    /// Votes between corrisponding run time fields and extensions results.
    /// </summary>
    /// <param name="runtimeField">The run time field.</param>
    /// <param name="art2Field">The extension results.</param>
    /// <returns>The voted field.</returns>
    private IField VoteExtensionField2RuntimeField(IField runtimeField, IField art2Field)
    {
      // Each field and its alternatives are flattened into one list with the field at index 0; the
      // alternative lists are then cleared so the chosen head field can be rebuilt without
      // carrying old alternatives.
      List<IField> runtimeFieldsAlternatives = new IField[] { runtimeField }.Union(runtimeField.Alternatives.Cast<IField>()).ToList();
      runtimeField.Alternatives.Clear();
      List<IField> art2FieldsAlternatives = new IField[] { art2Field }.Union(art2Field.Alternatives.Cast<IField>()).ToList();
      art2Field.Alternatives.Clear();

      this.MergeIdenticalResults(runtimeFieldsAlternatives, art2FieldsAlternatives);

      this.InsertArt2Alternatives(runtimeFieldsAlternatives, art2FieldsAlternatives);

      // The head of the merged list becomes the voted field and every other entry becomes one of
      // its alternatives; the list is never empty because it always holds runtimeField.
      IField field = runtimeFieldsAlternatives[0];
      for (int i = 1; i < runtimeFieldsAlternatives.Count; i++)
      {
        field.Alternatives.Add(runtimeFieldsAlternatives[i]);
      }

      return field;
    }

    /// <summary>
    /// Merges identical run time and extensions results.
    /// </summary>
    /// <param name="runtimeFieldsAlternatives">The run time field alternatives.</param>
    /// <param name="art2FieldsAlternatives">The extensions field alternatives.</param>
    private void MergeIdenticalResults(List<IField> runtimeFieldsAlternatives, List<IField> art2FieldsAlternatives)
    {
      foreach (IField runtimeField in runtimeFieldsAlternatives)
      {
        for (int i = 0; i < art2FieldsAlternatives.Count; i++)
        {
          IField art2Field = art2FieldsAlternatives[i];
          if (this.ResultsAreIdentical(runtimeField, art2Field))
          {
            // Only a runtime result without a match type takes over the art2 match type, suffixed
            // with "L", and its keys; a result that already has a match type keeps its own data
            // and its duplicate is still dropped.
            string type = KeyBasedEngine.GetArtMatchType(runtimeField);
            if (type == null)
            {
              type = KeyBasedEngine.GetArtMatchType(art2Field) + "L";
              KeyBasedEngine.SetArtMatchType(runtimeField, type);
              string keys = KeyBasedEngine.GetArtKeys(art2Field);
              KeyBasedEngine.SetArtKeys(runtimeField, keys);

              // This node is read from the runtime field; despite the variable name, it holds the
              // runtime ART confidence.
              IDataNode art2ArtConfidenceNode = runtimeField.SelectSingleNode("ART/ArtConfidence");
              if (art2ArtConfidenceNode != null)
              {
                int runtimeFieldArtConfidence = int.Parse(art2ArtConfidenceNode.Text);
                int art2Confidence = GetArtConfidence(art2Field);
                int artConfidence = Math.Max(runtimeFieldArtConfidence, art2Confidence);
                int? runtimeOcrConfidence = GetOcrConfidence(runtimeField);
                if (runtimeOcrConfidence != null)
                {
                  // The combined confidence weights the ART confidence two thirds and OCR one
                  // third, e.g. ART 90 and OCR 60 give round(60.03 + 19.98) = 80.
                  runtimeField.Confidence = Algorithms.MathBase.MathFunctions.Round((0.667 * artConfidence) + (0.333 * runtimeOcrConfidence.Value));
                }
                else
                {
                  runtimeField.Confidence = artConfidence;
                }

                art2ArtConfidenceNode.Text = artConfidence.ToString();
              }
              else
              {
                runtimeField.Confidence = Math.Max(runtimeField.Confidence, art2Field.Confidence);
              }
            }

            // Each matched art2 result is removed so it is not inserted a second time; the index
            // is stepped back to stay on the shifted element.
            art2FieldsAlternatives.RemoveAt(i);
            i--;
          }
        }
      }
    }

    /// <summary>
    /// Inserts in sort order the extensions alternatives in the list of the run time field.
    /// </summary>
    /// <param name="runtimeFieldsAlternatives">The run time field alternatives.</param>
    /// <param name="art2FieldsAlternatives">The extensions field alternatives.</param>
    private void InsertArt2Alternatives(List<IField> runtimeFieldsAlternatives, List<IField> art2FieldsAlternatives)
    {
      // Each remaining art2 result is inserted before the first runtime result with a lower ART
      // confidence, keeping the list ordered by descending ART confidence; a runtime result with
      // the same value from another source is never passed, so it stays ahead.
      while (art2FieldsAlternatives.Count > 0)
      {
        IField art2Field = art2FieldsAlternatives[0];
        art2FieldsAlternatives.RemoveAt(0);
        int index;

        for (index = 0; index < runtimeFieldsAlternatives.Count; index++)
        {
          if (GetArtConfidence(runtimeFieldsAlternatives[index]) < GetArtConfidence(art2Field) &&
            !this.SameResultOnOtherPage(runtimeFieldsAlternatives[index], art2Field))
          {
            break;
          }
        }

        runtimeFieldsAlternatives.Insert(index, art2Field);
      }
    }

    /// <summary>
    /// Determines whether runtime and extensions results are identical.
    /// </summary>
    /// <param name="runTimeField">The run time field.</param>
    /// <param name="art2Field">The extensions field.</param>
    /// <returns>
    ///   <c>true</c> if results are identical; otherwise, <c>false</c>.
    /// </returns>
    private bool ResultsAreIdentical(IField runTimeField, IField art2Field)
    {
      string runtimeSourceFileName = this.GetFirstSourceFileName(runTimeField);
      string art2SourceFileName = this.GetFirstSourceFileName(art2Field);
      // Results are identical when they share value and source and their zones overlap, or when
      // they share zone and source whatever their values.
      if (runTimeField.Value == art2Field.Value && runtimeSourceFileName == art2SourceFileName)
      {
        if (runTimeField.Zone.IntersectsWith(art2Field.Zone))
        {
          return true;
        }
      }

      if (runTimeField.Zone != art2Field.Zone)
      {
        return false;
      }

      return runtimeSourceFileName == art2SourceFileName;
    }

    /// <summary>
    /// Determines whether the extensions field result is identical with a run time result on another page.
    /// </summary>
    /// <param name="runTimeField">The run time field.</param>
    /// <param name="art2Field">The extensions field.</param>
    /// <returns>
    ///   <c>true</c> if results are identical; otherwise, <c>false</c>.
    /// </returns>
    private bool SameResultOnOtherPage(IField runTimeField, IField art2Field)
    {
      string runtimeSourceFileName = this.GetFirstSourceFileName(runTimeField);
      string art2SourceFileName = this.GetFirstSourceFileName(art2Field);
      return runTimeField.Value == art2Field.Value && runtimeSourceFileName != art2SourceFileName;
    }

    /// <summary>
    /// Gets the first source file name of a field.
    /// </summary>
    /// <param name="field">The field.</param>
    /// <returns>The first source file name.</returns>
    private string GetFirstSourceFileName(IField field)
    {
      // A field without sources yields null, so two source-less fields count as being from the
      // same file.
      if (field.Sources.Count == 0)
      {
        return null;
      }

      return field.Sources[0].Guid.ToString();
    }

    /// <summary>
    /// Gets the ART confidence in a field.
    /// </summary>
    /// <param name="field">The fields.</param>
    /// <returns>
    /// The ART confidence.
    /// </returns>
    public static int GetArtConfidence(IField field)
    {
      // A missing ART confidence counts as 0, which ranks such a result below every scored one; a
      // non-numeric value throws.
      IDataNode artConfidenceNode = field.SelectSingleNode("ART/ArtConfidence");
      if (artConfidenceNode != null)
      {
        return int.Parse(artConfidenceNode.Text);
      }

      return 0;
    }

    /// <summary>
    /// Gets the OCR confidence in a field.
    /// </summary>
    /// <param name="field">The fields.</param>
    /// <returns>
    /// The OCR confidence.
    /// </returns>
    public static int? GetOcrConfidence(IField field)
    {
      // Returns null instead of 0 when absent so callers can fall back to the ART confidence
      // alone.
      IDataNode artConfidenceNode = field.SelectSingleNode("ART/OcrConfidence");
      if (artConfidenceNode != null)
      {
        return int.Parse(artConfidenceNode.Text);
      }

      return null;
    }
    #endregion
  }
}
