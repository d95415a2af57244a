/*
 * Finds regular-expression matches in the OCR text of a document's used pages and returns them as
 * a list of string results. Configure reads the pattern and an optional replacement from XML into
 * RegExpParams, CheckParameters proves both compile and run within a one-second timeout, and
 * WorkDocument searches each page through RegExpSearch, turning each non-empty match into a result
 * with its page, zone, confidence and OCR quality, rewritten by the replacement when one is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Xml;
using System.Drawing;

using DalmeVia.Common;
using ProjectBaseIEE;
using FENVABEX;
using DrabeTix.Diagnostics.Tracing;
using System.Text.RegularExpressions;
using DrabeTix.Data.Xml;


namespace Bob {
  [Serializable]
  public class RegExpFunction : BobFunction {
    #region 
    private static readonly ITrace trace = TraceManager.GetTracer(typeof(RegExpFunction));
    #endregion
    #region constructors
    public RegExpFunction() {
    }
    public RegExpFunction(string name) : this(name, new RegExpParams()) {
    }
    public RegExpFunction(string name, RegExpParams parameters) : base(name, parameters) {
    }
    /// <summary>
    /// Params of another type left by the base constructor are replaced by defaults, whose Pattern
    /// is empty until Configure sets it.
    /// </summary>
    public RegExpFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
      : base(nfm, dataSourceField, ap, cp, pp) {
      // bob params must be set here, since the factory is calling this constructor. However the base class constructor is also setting this property up
      if (!(BobFunctionParams is RegExpParams)) {
        BobFunctionParams = new RegExpParams();
      }
    }
    #endregion

    #region formalities
    protected override void DefineTypes() {
      Parameters = typeof(RegExpParams);
      ResultType = typeof(BobStringsResult);
    }
    protected override void DefineUI() {
      PresentationProperties.ControlType = ControlType.MultiLineText;
      DisplayName = "RegExp";
      ResultType = typeof(BobStringsResult);
    }
    #endregion

    #region Cloud methods

    /// <summary>
    /// The pattern is the child element whose name attribute is "pattern"; a null xmlParameters or
    /// a missing element throws. The replacement is optional, and when absent the value already in
    /// the params is kept.
    /// </summary>
    public override void Configure(XmlNode xmlParameters)
    {
      RegExpParams parameters = (RegExpParams)BobFunctionParams;
      XmlNode regExpNode = xmlParameters?.SelectSingleNode("*[@name='pattern']");
      if (regExpNode == null)
      {
        trace.WriteError("missing pattern definition in RegExpFunction!");
        throw new Exception("missing pattern definition in RegExpFunction!");
      }
      parameters.Pattern = regExpNode.InnerText;

      XmlNode replacementNode = xmlParameters?.SelectSingleNode("*[@name='replacement']");
      if (replacementNode != null)
      {
        parameters.Replacement = replacementNode.InnerText;
      }
    }

    /// <summary>
    /// The cloud result must be a StringsSerializationResult, or the cast throws.
    /// </summary>
    public override BobResult ReadCloudResult(SerializationResult result)
    {
      return new BobStringsResult((StringsSerializationResult)result);
    }

    #endregion

    public override BobResult ConvertToBobResult(IField datapoolField)
    {
      return new BobStringsResult(datapoolField);
    }


    #region operator implementation
    public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPages, string[] cultures, string parentname)
    {
      RegExpParams regExpParameters = (RegExpParams)BobFunctionParams;
      List<BobStringResult> results = new List<BobStringResult>();

      // Results are collected page by page in the order GetUsedPageNumbers yields, and in match
      // order within a page.
      foreach (int pageNr in runtimeDocument.GetUsedPageNumbers(usedPages))
      {
        DateTime t0 = DateTime.Now;

        Page page = applicationData.GetFulltextEngine().WorkPage(pageNr);
        // Each page gets a new OCR page wrapper and a new RegExpSearch built from the current
        // pattern.
        DrabeTixOcrPage ocrPage = new DrabeTixOcrPage(page.DseFulltext, page.FileName, Rectangle.Empty, true);
        RegExpSearch searchField = new RegExpSearch("RegExpFunctionSearch", Rectangle.Empty, regExpParameters.Pattern);
        IEnumerable<SearchResult> srs = searchField.search(ocrPage);

        foreach (var sr in srs)
        {
          // Matches with an empty value are dropped.
          if (!string.IsNullOrEmpty(sr.Value))
          {
            BobStringResult bobResult = SearchResult2bobResult(sr, pageNr);
            // With a replacement, the pattern is applied again to the matched text only: pattern
            // "(\d+)-(\d+)" with replacement "$2/$1" turns the match "12-34" into "34/12". If that
            // takes over one second, the match is dropped with a warning rather than added
            // unchanged.
            if (!string.IsNullOrEmpty(regExpParameters.Replacement))
            {
              try
              {
                bobResult.Value = Regex.Replace(bobResult.Value, regExpParameters.Pattern, regExpParameters.Replacement, RegexOptions.None, TimeSpan.FromSeconds(1));
                results.Add(bobResult);
              }
              catch (RegexMatchTimeoutException)
              {
                trace.WriteWarning($"Regex.Replace timed out, input='{bobResult.Value}', pat='{regExpParameters.Pattern}', replacement='{regExpParameters.Replacement}'");
              }
            }
            else
            {
              results.Add(bobResult);
            }
          }
        }
      }

      return new BobStringsResult(Name, results.ToArray());
    }

    #region  datapool

    public override IEnumerable<Field> ToDataPool(BobResult result, Document doc)
    {
      return result.ToDataPool(doc);
    }

    #endregion



    #region private methods

    private BobStringResult SearchResult2bobResult(SearchResult sr, int pageNo)
    {
      // The result takes the function's Name rather than the search field's name, and its state is
      // always Ok.
      return new BobStringResult(Name, sr.Value, pageNo, sr.Zone, sr.Confidence, sr.OcrQuality, BobResultState.Ok);
    }
    #endregion

    #endregion
  }
  [Serializable]
  public class RegExpParams : BobParams {
    /// <summary>
    /// All strings start empty, so CheckParameters rejects a fresh instance until Pattern is set.
    /// </summary>
    public RegExpParams() {
      Id = typeof(RegExpFunction).FullName;
      Name = "RegExp";
      Pattern = "";
      Replacement = "";
      SampleInputText = "";
    }

    #region serialized

    public string Pattern { get; set; }
    public string Replacement { get; set; }
    public string SampleInputText { get; set; }
    
    #endregion serialized
    #region formalities
    
    #endregion

    #region " Override Methods"

    /// <summary>
    /// Throws a "Bad Request" exception unless Pattern is non-empty, compiles, and runs on a fixed
    /// sample string, together with Replacement when that is set, within one second.
    /// </summary>
    public override void CheckParameters() 
    {
      if (string.IsNullOrEmpty(Pattern))
        throw new Exception("Bad Request missing or empty pattern definition in RegExpFunction");

      try
      {
        var myregex = new Regex(Pattern, RegexOptions.Compiled|RegexOptions.Singleline, TimeSpan.FromSeconds(1));
        myregex.Matches("This is just a test");                // test for timeout and runtime exceptions
        if (!string.IsNullOrEmpty(Replacement))
        {
          Regex.Replace("This is just a test", Pattern, Replacement, RegexOptions.None, TimeSpan.FromSeconds(1));      // test for timeout and runtime exceptions
        }
      }
      catch (Exception ex)
      {
        // Errors are rewrapped by kind: a timeout asks for a simpler pattern, an ArgumentException
        // such as an invalid pattern passes its message on, and anything else is reported as
        // unknown; the original exception is not attached as an inner exception.
        if (ex is RegexMatchTimeoutException)
        {
          throw new Exception($"Bad Request regex pattern '{Pattern}' or replacement '{Replacement}' create a timeout with a simple test string, please reduce complexity!");
        }
        else if (ex is ArgumentException)
        {
          throw new Exception($"Bad Request incorrect pattern '{Pattern}' or replacement '{Replacement}':\n {ex.Message}");
        }
        else
        {
          throw new Exception($"Bad Request unknown error in RegEx test evaluation with pattern '{Pattern}' and replacement '{Replacement}': {ex.Message}");
        }
      }
    }
    
    #endregion

  }
}
