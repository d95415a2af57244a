using System;
using System.Text;
using System.Xml;
using CaptureEngines.MagellanEngine;
using DalmeVia.Common;
using ProjectBaseIEE;

namespace Bob
{
  /// <summary>
  /// Tells whether the combined text of the used pages is subjective or objective, from the text
  /// engine's sentiment analysis, as one string. Written from its caller (IESConfiguration's
  /// "subjectivity" operator) in the form of SentimentFunction.
  /// </summary>
  [Serializable]
  public class SubjectivityFunction : BobFunction
  {
    private MagellanEngine engine;

    public SubjectivityFunction()
    {
    }
    public SubjectivityFunction(string name, SubjectivityParams parameters) : base(name, parameters)
    {
    }
    public SubjectivityFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
      : base(nfm, dataSourceField, ap, cp, pp)
    {
      if (!(BobFunctionParams is SubjectivityParams))
      {
        BobFunctionParams = new SubjectivityParams();
      }
    }

    protected override void DefineTypes()
    {
      Parameters = typeof(SubjectivityParams);
      ResultType = typeof(BobStringResult);
    }
    protected override void DefineUI()
    {
      DisplayName = "Subjectivity";
    }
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
      StringBuilder text = new StringBuilder();
      foreach (int page in runtimeDocument.GetUsedPageNumbers(usedPages))
      {
        XmlNode xnocrtext = applicationData.GetFulltextEngine().WorkPage(page).DseFulltext.SelectSingleNode("//drabetix/result/belravel/ocr/value");
        text.Append(xnocrtext?.InnerText);
        text.Append(" ");
      }
      var ret = engine.PerformSentimentAnalysis(text.ToString(), LanguageHelper.GetLanguage(cultures));
      return new BobStringResult(Name, ret.DocumentResult.Subjectivity);
    }
  }

  [Serializable]
  public class SubjectivityParams : BobParams
  {
    public SubjectivityParams()
    {
      Id = typeof(SubjectivityFunction).FullName;
      Name = "Subjectivity";
      Learning = false;
    }
  }
}
