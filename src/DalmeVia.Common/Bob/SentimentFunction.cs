/*
 * Scores the sentiment of a document's used pages with a MagellanEngine. InitApplication creates
 * the engine once, and WorkDocument joins the pages' OCR text, passes it to the engine together
 * with the language taken from the first culture, and returns the document-level type value as a
 * single string result.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using CaptureEngines.MagellanEngine;

using DalmeVia.Common;
using ProjectBaseIEE;
using DrabeTix.Diagnostics.Tracing;

namespace Bob
{
  [Serializable]
  public class SentimentFunction : BobFunction
  {
    #region Serialized members
    #endregion

    #region DSK members
    #endregion

    #region Private Fields
    private MagellanEngine engine;
    #endregion

    #region constructors
    public SentimentFunction()
    {
    }
    public SentimentFunction(string name) : this(name, new SentimentParams())
    {
    }
    public SentimentFunction(string name, SentimentParams parameters) : base(name, parameters)
    {
    }
    public SentimentFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
      : base(nfm, dataSourceField, ap, cp, pp)
    {
      // bob params must be set here, since the factory is calling this constructor. However the base class constructor is also setting this property up
      if (!(BobFunctionParams is SentimentParams))
      {
        BobFunctionParams = new SentimentParams();
      }
    }
    #endregion

    protected override void DefineTypes()
    {
      Parameters = typeof(SentimentParams);
      ResultType = typeof(BobStringResult);
    }
    protected override void DefineUI()
    {
      DisplayName = "Sentiment";
    }
    /// <summary>
    /// The engine exists only after this call, so it must come before WorkDocument; later calls
    /// keep the same engine.
    /// </summary>
    public override void InitApplication(string engineBaseDir)
    {
      if (engine == null)
      {
        engine = new MagellanEngine();
      }
      base.InitApplication(engineBaseDir);
    }
    public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPages, string[] cultures, string parentname)
    {
      // The language is the first culture's part before a hyphen, or "en" when cultures is empty.
      string language = LanguageHelper.GetLanguage(cultures);
      SentimentParams parameters = (SentimentParams)BobFunctionParams;

      StringBuilder text = new StringBuilder(); // for future optimization
      // Pages are joined with a space. A page without the OCR value node adds no text.
      foreach (int page in runtimeDocument.GetUsedPageNumbers(usedPages))
      {
        XmlNode xnocrtext = applicationData.GetFulltextEngine().WorkPage(page).DseFulltext.SelectSingleNode("//drabetix/result/belravel/ocr/value");
        text.Append(xnocrtext?.InnerText);
        text.Append(" ");
      }

      var ret = engine.PerformSentimentAnalysis(text.ToString(), language);

      // Only DocumentResult.TypeValue goes into the result, named after this function.
      return new BobStringResult(Name, ret.DocumentResult.TypeValue);
    }
    
    private static readonly ITrace trace = TraceManager.GetTracer(typeof(SentimentFunction));
  }


  [Serializable]
  public class SentimentParams : BobParams
  {
    public SentimentParams()
    {
      Id = typeof(SentimentFunction).FullName;
      Name = "Sentiment";

      Learning = false;
    }
  }

}
