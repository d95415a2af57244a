using System;
using System.Xml.Serialization;
using System.Xml;


using DalmeVia.Common;
using ProjectBaseIEE;
using DrabeTix.Diagnostics.Tracing;



namespace Bob {
  /// <summary>
  /// Minimal function that returns the recognized text of the first page as one string.
  /// </summary>
  [Serializable]
  public class ExampleFunction : BobFunction {
    #region
    private static readonly ITrace trace = TraceManager.GetTracer(typeof(ExampleFunction));

    #endregion
    #region constructors
    public ExampleFunction() {
    }
    public ExampleFunction(string name) : this(name, new ExampleParams()) {
    }
    public ExampleFunction(string name, ExampleParams parameters) : base(name, parameters) {
    }
    /// <summary>
    /// Factory constructor. The base constructor may already set BobFunctionParams, so it is only
    /// replaced when it is not ExampleParams.
    /// </summary>
    public ExampleFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
      : base(nfm, dataSourceField, ap, cp, pp) {

      // bob params must be set here, since the factory is calling this constructor. However the base class constructor is also setting this property up
      if (!( BobFunctionParams is ExampleParams )) {
        BobFunctionParams = new ExampleParams();
      }
    }
    #endregion
    protected override void DefineTypes() {
      Parameters = typeof(ExampleParams);
      ResultType = typeof(BobStringResult);      
    }
    protected override void DefineUI() {
      DisplayName = "Example";
    }

    /// <summary>
    /// The fulltext engine has to exist before WorkDocument asks for it.
    /// </summary>
    public override void RegisterEngines(ApplicationData applicationData) {
      applicationData.CreateFulltextEngine();
      applicationData.CreateZENRATOREngine();
      base.RegisterEngines(applicationData);
    }

    /// <summary>
    /// Reads only page index 0 and ignores usedPages and cultures. If the OCR value node is
    /// missing, the result is an empty string.
    /// </summary>
    public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPages, string[] cultures, string parentname) {
      ExampleParams t_param = (ExampleParams)BobFunctionParams;
      XmlNode xnocrtext = applicationData.GetFulltextEngine().WorkPage(0).DseFulltext.SelectSingleNode("//drabetix/result/belravel/ocr/value");
      return new BobStringResult(base.Name, xnocrtext != null ? xnocrtext.InnerText : string.Empty);
    }

  }

  [Serializable]
  public  class ExampleParams : BobParams{
    public ExampleParams() {
      Id = typeof(ExampleFunction).FullName;
      Name = "Example";
    }
    #region " Override Methods"
 
    #endregion
  }

}
